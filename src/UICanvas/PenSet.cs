/*
 * Holds one Pen per palette color id, in the order given to the constructor, and owns a
 * ResourceGroup that is handed to Palette.CreatePen. CreatePens must run before the indexer is
 * used: its first call creates the pens, and later calls only refresh their colors from
 * Palette.GetColor. Dispose disposes the group once.
 */
using System;
using System.Drawing;

namespace Torrimex.Navsuite.UICanvas
{

    // A set of pens associarted with the canvas palette
    //
    public class PenSet : IDisposable
    {

        // The local references for  pens
        //
        private ResourceGroup _Group;
        private Pen[] _Pens;
        
        // The pen id's being used
        //
        private int[] _ColorMap;
        public PenSet( int[] colorIDs)
        {
            _ColorMap = colorIDs;
            _Group = new ResourceGroup();
        }

        // Indexer
        //
        public Pen this[int i]
        {
            // Index i is the position in colorIDs; before CreatePens, _Pens is null and this
            // throws.
            get { return _Pens[i]; }
        }

        // Create
        //
        public void CreatePens()
        {
            if( _Pens == null)
            {
                // First time create so add all pens
                //
                _Pens = new Pen[ _ColorMap.Length];
                for( int k = 0; k < _Pens.Length; k++)
                {
                    _Pens[k] = Palette.CreatePen( _Group, _ColorMap[k]);
                }
            }
            else
            {
                // Otherwise update
                //
                for( int k = 0; k < _Pens.Length; k++)
                {
                    // Later calls keep the same Pen objects and only assign new colors.
                    _Pens[k].Color = Palette.GetColor( _ColorMap[k]);
                }
            }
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
            // _Group is nulled, so a second Dispose does nothing.
            if( _Group != null)
            {
                if( appCall == true)
                {
                    _Group.Dispose();
                }
                _Group = null;
            }
        }       
    }

}
