/*
 * Chains several interaction handlers so that each mouse event is offered to them in array order.
 * _Mode indexes the child currently in charge: a child that returns false moves _Mode on to the
 * next one, and past the last child the event goes to a DefaultInteractionHandler. Flag then
 * reports true if a child took the event, or resets _Mode to 0 and returns the base HandledFlag if
 * none did. MouseDown always restarts at the first child, while the other events continue from the
 * child that last took control. Initialize passes this handler's canvas to every child.
 */
using System;
using System.Reflection;
using System.Text;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas.InteractionHandlers
{
	// A baseclass CascadingIH
    //
    public class CascadingIH : InteractionHandler
	{
        #region Properties

        public override string TypeName { get { return "CascadingIH"; } }

        #endregion

        // Deafult 'no' handler
        //
        private InteractionHandler _NullHandler = new DefaultInteractionHandler();

        // The mode of the operation
        //
        private int _Mode;

        // Which handlers
        //
		private InteractionHandler[] _Handlers;

		//-------------------------------------
        // Constructors
		//
		public CascadingIH(InteractionHandler[] handlers,
                           bool                 defaultHandling) : base(defaultHandling)
		{
			_Handlers = handlers;
			// Events start with the first child.
			_Mode     = 0;
		}

        //---------------------------------------
        // Init & Free backpointers
        //
        protected override void Initialize()
        {
            // Every child shares this handler's canvas, so Initialize must run after the canvas is
            // set on this handler.
            for( int i = 0; i < _Handlers.Length; i++)
            {
                _Handlers[i].SetCanvas(this.Canvas);
            }
        }

        //---------------------------------------
        // Mode switching
        //
        public InteractionHandler CurrentHandler()
        {
            // With three children, a _Mode of 3 (all declined) or -1 (Off) routes the event to the
            // null handler.
            if( _Mode < 0 || _Mode >= _Handlers.Length)
            {
                // Invalid mode so effectively switch off mouse events
                return _NullHandler;
            }
            return _Handlers[_Mode];
        }
        public void Next()
        {
            // Throws when the null handler has also declined, since there is no further handler to
            // try.
            if( _Mode >= _Handlers.Length)
            {
                throw new ApplicationException();
            }
            _Mode++;
        }
        public void Default()
        {
            _Mode = 0;
        }

        /// <summary>
        /// Not used for the moment, but keep it here in case code wants
        /// to not use IH's just temporarily
        /// </summary>
        public void Off()
        {
            _Mode = -1;
        }

        //---------------------------------------
        // Standard callbacks
        //
		public override bool MouseEnter(object sender, EventArgs ev)
        {
			// Children receive this cascading handler as the sender, not the original sender.
			while( ! CurrentHandler().MouseEnter(this, ev))
            {
                Next();
            }
            return Flag();
		}
		public override bool MouseLeave(object sender, EventArgs ev)
        {
			while( ! CurrentHandler().MouseLeave(this, ev))
            {
                Next();
            }
            return Flag();
		}
        public override bool MouseMove(object sender, System.Windows.Forms.MouseEventArgs ev)
        {
            while( ! CurrentHandler().MouseMove(this, ev))
            {
                Next();
            }
            return Flag();
        }
        public override bool MouseDown(object sender, System.Windows.Forms.MouseEventArgs ev, ref bool sticky)
        {
            // Each press starts again at the first child, and sticky goes by ref to whichever
            // child accepts it.
            Default();
            while( ! CurrentHandler().MouseDown(this, ev, ref sticky))
            {
                Next();
            }
            return Flag();
        }
        public override bool MouseUp(object sender, System.Windows.Forms.MouseEventArgs ev)
        {
            while( !CurrentHandler().MouseUp(this, ev))
            {
                Next();
            }
            return Flag();
        }

		//---------------------------------------
		private bool Flag()
		{
			// _Mode only equals Length when every child declined, so this is the single place that
			// resets the cascade.
			if( _Mode == _Handlers.Length)
			{
                _Mode = 0;
				return HandledFlag;
			}
			return true;
		}

		// Utility, aka RTTI, to find components
		//
		public override Torrimex.Navsuite.UICanvas.InteractionHandler Get(Type type)
		{
			// Returns the first direct child in array order that is assignable to type, or null;
			// the children's own Get is not called, so nested handlers are not searched.
			for( int i = 0; i < _Handlers.Length; i++)
            {
				if( type.IsAssignableFrom(_Handlers[i].GetType()))
				{
					return _Handlers[i];
				}
			}
			return null;
		}
				
		//---------------------------------------
		// Source Representation
		//
		public override string ToString()
		{
			StringBuilder buf = new StringBuilder();
			for( int i = 0; i < _Handlers.Length; i++)
			{
                buf.Append( _Handlers[i].ToString() ).Append(',');
			}
            if (buf.Length > 0)
            {
                // Drops the trailing comma, e.g. "CascadingIH(A,B)"; an empty array gives
                // "CascadingIH()".
                buf.Length -= 1;   // remove extra , appended above
            }
			return "CascadingIH(" + buf.ToString() + ")";
		}
	}
}
