using System;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.UICanvas
{
    /// <summary>
    /// 
    /// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", 
        "CA1063:ImplementIDisposableCorrectlySuppressFinalize")]
    public class InteractionHandler : IDisposable, IObfuscatedType
    {
        #region Fields

        /// <summary>
        /// Set once any Dispose call has run; a later call finds it set and does nothing more.
        /// </summary>
        private bool _Disposed;
        private Canvas _Canvas;
        /// <summary>
        /// Value that MouseMove, MouseDown and MouseUp return unless a subclass overrides them. It
        /// is fixed at construction.
        /// </summary>
        private bool _Handled;

        #endregion

        #region Constructor, destructor

        /// <summary>
        /// Initializes an object that performs passive mouse tracking.
        /// </summary>
        public InteractionHandler()
            : this(true)
        {
        }

		/// <summary>
		/// Initialize() is only called after an InteractionHandler has been added to a Canvas via AddInteractionHandler()
		/// I.e. not when constructed.
		/// </summary>
		protected virtual void Initialize()
		{
		}

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public virtual string TypeName
        {
            get { return "InteractionHandler"; }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected GlobePoint CursorPosition()
        {
            // _Canvas is null until SetCanvas runs and null again after disposal, so this call
            // throws outside that window.
            return _Canvas.CursorPosition();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="defaultHandling"></param>
        public InteractionHandler(bool defaultHandling)
        {
            // With true, the base move, down and up handlers report events as handled. The
            // parameterless constructor passes true.
            _Handled = defaultHandling;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual InteractionHandler Get(Type type)
        {
            // Returns this when the requested type is the runtime type, one of its base types or
            // one of its interfaces. Otherwise returns null. CascadingIH overrides this to search
            // its children instead.
            if (type.IsAssignableFrom(GetType()))
                return this;

            return null;
        }
        /// <summary>
        /// 
        /// </summary>
        protected bool HandledFlag
        {
            get { return _Handled; }
        }
        /// <summary>
        /// 
        /// </summary>
        public Canvas Canvas
        {
            get { return _Canvas; }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="canvas"></param>
		protected internal void SetCanvas(Canvas canvas)
		{
			// The canvas is stored before Initialize runs because overrides use Canvas there:
			// PolylineIH adds its polyline to a layer, and CascadingIH passes the canvas to its
			// children.
			_Canvas = canvas;
			Initialize();
		}

        #endregion

        #region Mouse methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <returns></returns>
        public virtual bool MouseEnter(object sender, EventArgs ev)
        {
            // Enter and leave return false whatever defaultHandling is, so inside a CascadingIH
            // they move on to the next handler.
            return false;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <returns></returns>
        public virtual bool MouseLeave(object sender, EventArgs ev)
        {
            return false;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <returns></returns>
        public virtual bool MouseMove(object sender, MouseEventArgs ev)
        {
            return _Handled;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <param name="sticky"></param>
        /// <returns></returns>
        public virtual bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
        {
            return _Handled;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <returns></returns>
        public virtual bool MouseUp(object sender, MouseEventArgs ev)
        {
            return _Handled;
        }

        #endregion

        #region IDisposable methods

#pragma warning disable 168
        /// <summary>
        /// 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue 
            // and prevent finalization code for this object
            // from executing a second time.

            if (!_Disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    DisposeManaged();
                }
                // Runs on both the Dispose and the finalizer paths. Managed cleanup runs only when
                // disposing is true.
                DisposeUnmanaged();
            }
            _Disposed = true;
        }

	    /// <summary>
	    /// 
	    /// </summary>
	    protected virtual void DisposeManaged()
	    {
		    try
		    {
			    // Only clears the back-pointer, so Canvas and CursorPosition stop working after
			    // disposal.
			    _Canvas = null;
		    }
		    catch
		    {
		    }
	    }

	    /// <summary>
	    /// 
	    /// </summary>
	    protected virtual void DisposeUnmanaged()
	    {
	    }

	    #endregion

        public virtual bool InitialSimDownValue
        {
            get { return false; }
        }
    }
}
