/*
 * Holds a view's name, an optional interaction handler and a dialog name, and gets its owning
 * stack through the internal ViewHandler setter. Disposing it disposes the interaction handler
 * once; later Dispose calls do nothing.
 */
using System;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// A named view on the view handler's stack.
	/// </summary>
	public class AppView : IDisposable
	{
		#region Private Members
		string _Name;
		IViewHandler _ViewHandler;
		InteractionHandler _InteractionHandler;
		string _DialogName;  // Name of the dialog to be opened
		#endregion

		public AppView(string name)
		{
			_Name = name;
		}
		
		#region Public Members

		internal IViewHandler ViewHandler
		{
			get { return _ViewHandler; }
			set	{ _ViewHandler = value;	}
		}

		public string Name
		{
			get { return _Name; }
		}
		
		public InteractionHandler InteractionHandler
		{
			get { return _InteractionHandler; }
			set { _InteractionHandler = value; }
		}

		public string DialogName
		{
			get { return _DialogName; }
			set { _DialogName = value; }
		}
		#endregion

		#region Implementation of IDisposable

		bool _Disposed = false;

		public void Dispose()
		{			
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if ( !_Disposed )
			{
				if (disposing) 
				{
					DisposeManaged();
				}
			}
			// Set outside the check, so a call with disposing false also marks the view disposed
			// and a later Dispose() then skips the handler.
			_Disposed = true;
		}

		protected virtual  void DisposeManaged()
		{
			// Free other state (managed objects).
			if ( _InteractionHandler != null ) _InteractionHandler.Dispose();
		}
		#endregion

		public override string ToString()
		{
			// Example: a view named "Main" with no handler gives "AppView(Main)"; with a handler,
			// its runtime type name follows after a comma.
			return string.Format("AppView({0}{1})", _Name, (_InteractionHandler != null ? ", " + _InteractionHandler.GetType().Name : ""));
		}
	}
}
