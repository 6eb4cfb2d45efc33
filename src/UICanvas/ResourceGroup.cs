/*
 * Keeps a list of IDisposable objects and disposes all of them, in insertion order, when the group
 * is disposed; after that the group can no longer be used.
 */
using System;
using System.Collections;

namespace Torrimex.Navsuite.UICanvas
{
    // Manage resources
    //
    public class ResourceGroup : IDisposable
    {

        // The resource list
        //
        private IList _List;
        public ResourceGroup()
        {
            _List = new ArrayList();
        }

        // Add & remove
        //
        public int Add(IDisposable obj)
        {
            _List.Add(obj);
            // Returns the new entry's index, e.g. the third Add returns 2; a later Remove of an
            // earlier entry shifts that index.
            return _List.Count - 1;
        }
        public void Remove(IDisposable obj)
        {
            // Removes the first equal entry without disposing it.
            _List.Remove(obj);
        }

        // Dispose
        //
        public void Dispose()
        {
            Dispose( true);
            GC.SuppressFinalize( this );
        }
        private void Dispose( bool appCall)
        {
            if( _List != null)
            {
                if( appCall == true)
                {
                    int n = _List.Count;
                    for( int i = 0; i < n; i++)
                    {
                        IDisposable obj = (IDisposable) _List[i];
                        obj.Dispose();

                        _List[i] = null;
                    }
                }
                // The list is dropped, so a repeated Dispose does nothing, and an Add after
                // Dispose throws.
                _List = null;
            }
        }       
    }

}
