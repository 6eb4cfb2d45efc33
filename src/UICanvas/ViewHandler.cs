/*
 * Keeps a fixed-size stack of AppView objects for one Canvas and routes the canvas mouse events to
 * the views' interaction handlers, starting at the top of the stack and moving down until a
 * handler returns true. Push and Pop change the stack; Pop disposes each view it removes, and
 * Dispose pops every view after unhooking the canvas events and the message filter. A
 * LeaveEventSender message filter calls MouseExit, which is handled as a mouse leave. The _Outside
 * and _SimDown flags carry state between events, so a move after a leave replays an enter and a
 * simulated press turns later moves into left-button drags.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// Manages the application's user interface.
	/// </summary>
	public class ViewHandler : IViewHandler, IDisposable, ILeaveEventReceiver, IObfuscatedType
	{
		#region Grubby Inner Bits
		/// <summary>
		/// Capacity of _ViewStack; Push writes to the array without a check, so the stack depth
		/// must stay at or below this.
		/// </summary>
		public const int MaxDepth = 20;

		private bool _Disposed = false;
		private Canvas _Canvas;

		// View Stack
		//
		private AppView[] _ViewStack;
		/// <summary>
		/// Number of views on the stack; the top view is at _Count - 1.
		/// </summary>
		private int _Count = 0;

		// InteractionHandlers
		//
		private InteractionHandler _CurrentIH;
		public static readonly TraceLogFilter TraceLogFilter = TraceLoggingFilters.TraceLogFilters.ViewHandler;
		/// <summary>
		/// Static, so every ViewHandler shares it; FindInteractionHandler returns it when no view
		/// at or below the search level has a handler.
		/// </summary>
		private static readonly InteractionHandler _DefaultInteractionHandler = new Torrimex.Navsuite.UICanvas.InteractionHandlers.DefaultInteractionHandler();

		// Leave event handling - for detecting mouse leaving Canvas under wine
		//
		private IMessageFilter _LeaveEventSender;
		/// <summary>
		/// Set by MouseLeave and cleared by MouseEnter; MouseMove uses it to replay an enter when a
		/// move arrives after a leave.
		/// </summary>
		private bool _Outside;
		/// <summary>
		/// Comes from the ref result of a handler's MouseDown; while set, moves are rewritten as
		/// left-button moves, MouseUp is ignored and the next MouseDown only clears it.
		/// </summary>
		private bool _SimDown;

		#endregion
		
		#region Construction/Destruction

		public ViewHandler(Canvas canvas)
		{
			_Canvas = canvas;
			_ViewStack = new AppView[MaxDepth];
			_CurrentIH = new InteractionHandler();
			_CurrentIH.SetCanvas(_Canvas);
			RegisterEvents();
			
			// The filter stays registered with the application until DisposeManaged removes it.
			Application.AddMessageFilter(GetLeaveEventSender());
		}
		
		/// <summary>
		/// Returns this view handler's IMessageFilter object for WM_MOUSELEAVE event forwarding.
		/// If the object is not created, it is created.
		/// </summary>
		/// <returns>MessageFilter that forwards WM_MOUSELEAVE events to this view handler.</returns>
		public IMessageFilter GetLeaveEventSender()
		{
			if (_LeaveEventSender == null) _LeaveEventSender = new LeaveEventSender(this);
			return _LeaveEventSender;
		}
		
		private void RegisterEvents()
		{
			_Canvas.MouseEnter += new EventHandler(MouseEnter);
			_Canvas.MouseLeave += new EventHandler(MouseLeave);
			_Canvas.MouseMove += new MouseEventHandler(MouseMove);
			_Canvas.MouseDown += new MouseEventHandler(MouseDown);
			_Canvas.MouseUp += new MouseEventHandler(MouseUp);
			_Canvas.Resize += new EventHandler(ResizeEvent);
		}

		private void UnregisterEvents()
		{
			_Canvas.MouseEnter -= new EventHandler(MouseEnter);
			_Canvas.MouseLeave -= new EventHandler(MouseLeave);
			_Canvas.MouseMove -= new MouseEventHandler(MouseMove);
			_Canvas.MouseDown -= new MouseEventHandler(MouseDown);
			_Canvas.MouseUp -= new MouseEventHandler(MouseUp);
			_Canvas.Resize -= new EventHandler(ResizeEvent);	
		}

		public void MouseEnter(object sender, EventArgs ev)
		{
			try
			{
				_Outside = false;

				// This is a bit unusual  but I want to allow the view to use the most appropriate interaction handler
				// So I want to loop through all views until one of them returns true.
				// Views without a handler of their own are skipped, so each handler is tried once.
				//
				bool handled = false;
				// With an empty stack the loop body never runs, so no handler is asked, not even
				// the default one.
				int depth = _Count;
				while ( depth > 0 && !handled )
				{
					// Example with three views, handlers at indices 0 and 1 and none at 2:
					// FindInteractionHandler(3) skips index 2 and returns index 1's handler, and
					// depth drops to 2, then to 1 at the null view. If that handler returns false,
					// FindInteractionHandler(1) returns index 0's handler.
					InteractionHandler ih = FindInteractionHandler(depth--);
					while ( depth > 0 && _ViewStack[depth].InteractionHandler == null ) depth--;
					handled = ih.MouseEnter(sender, ev);
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and not rethrown, so a failing handler does not escape the
				// WinForms event.
				MouseHandlingError(ex);
			}
		}

		public void MouseLeave(object sender, EventArgs ev)
		{
			try
			{
				// See comments in MouseEnter()
				//
				bool handled = false;
				int depth = _Count;
				while ( depth > 0 && !handled )
				{
					InteractionHandler ih = FindInteractionHandler(depth--);
					while ( depth > 0 && _ViewStack[depth].InteractionHandler == null ) depth--;
					handled = ih.MouseLeave(sender, ev);
				}
				
				// Set after the handlers run, and any simulated press is dropped, since the
				// pointer has left the canvas.
				_Outside = true;
				_SimDown = false;
				UpdatePositionInfo();
			}
			catch (Exception ex)
			{
				MouseHandlingError(ex);
			}
		}

		public void MouseMove(object sender, MouseEventArgs ev)
		{
			try
			{
				if ( _SimDown )
				{
					// Only the button changes; clicks, position and delta are kept so handlers see
					// a left-button move.
					ev = new MouseEventArgs(MouseButtons.Left, ev.Clicks, ev.X, ev.Y, ev.Delta);
				}
				if ( _Outside )
				{
					// MouseEnter clears _Outside, so the enter is replayed only once per leave.
					MouseEnter(sender, ev);
				}
				
				// See comments in MouseEnter()
				//
				bool handled = false;
				int depth = _Count;
				while ( depth > 0 && !handled )
				{
					InteractionHandler ih = FindInteractionHandler(depth--);
					while ( depth > 0 && _ViewStack[depth].InteractionHandler == null ) depth--;
					handled = ih.MouseMove(sender, ev);
				}

				UpdatePositionInfo();
			}
			catch (Exception ex)
			{
				MouseHandlingError(ex);
			}
		}

		public void MouseDown(object sender, MouseEventArgs ev)
		{
			if ( _SimDown ) // This can happen when VE is switching from menu mode back to normal mode.
			{
				_SimDown = false;
				return;
			}
			try
			{
				// See comments in MouseEnter()
				//
				bool handled = false;
				int depth = _Count;
				bool simDown = false;
				while ( depth > 0 && !handled )
				{
					InteractionHandler ih = FindInteractionHandler(depth--);
					while ( depth > 0 && _ViewStack[depth].InteractionHandler == null ) depth--;
					// Reset before each handler, so the stored value comes from the last handler
					// asked: the one that returned true, or the lowest one if none did.
					simDown = false;
					handled = ih.MouseDown(sender, ev, ref simDown);
				}
				_SimDown = simDown;

				UpdatePositionInfo();
			}
			catch (Exception ex)
			{
				MouseHandlingError(ex);
			}
		}

		public void MouseUp(object sender, MouseEventArgs ev)
		{
			if ( _SimDown ) return;
			
			try
			{
				// See comments in MouseEnter()
				//
				bool handled = false;
				int depth = _Count;
				while ( depth > 0 && !handled )
				{
					InteractionHandler ih = FindInteractionHandler(depth--);
					while ( depth > 0 && _ViewStack[depth].InteractionHandler == null ) depth--;
					handled = ih.MouseUp(sender, ev);
				}

				UpdatePositionInfo();
			}
			catch (Exception ex)
			{
				MouseHandlingError(ex);
			}
		}

		public virtual void SetMenuMode(bool menuMode)
		{
		}
		
		protected virtual void UpdatePositionInfo()
		{
		}

		public string TypeName
		{
			get { return "ViewHandler"; }
		}

		static void MouseHandlingError(Exception ex)
		{
			TraceLogFilter.WriteLine(System.Diagnostics.TraceLevel.Error, ex.ToString());
		}

		#endregion

		#region Implementation of IViewHandler
		/// <summary>
		/// Gets the 'global' drawing surface.
		/// </summary>
		public UICanvas.Canvas Canvas
		{
			get { return _Canvas; }
		}

		public InteractionHandler CurrentInteractionHandler
		{
			// Searches from the top of the stack, falling back to the shared default handler.
			get { return this.FindInteractionHandler(_Count); }
		}

		/// <summary>
		/// Find the first none null instance of IH going down the hierarchy.
		/// </summary>
		private InteractionHandler FindInteractionHandler(int level)
		{
			int i = level;
			// The post-decrement means indices level - 1 down to 0 are checked.
			while ( i-- > 0 )
			{
				AppView view = _ViewStack[i];
				InteractionHandler ih = view.InteractionHandler;
				if ( ih != null ) return ih;
			}
			
			return _DefaultInteractionHandler;
		}
		
		public AppView CurrentView
		{
			get
			{
				return _Count > 0 ? _ViewStack[_Count - 1] : null;
			}
		}

		public void Push(AppView view)
		{
			view.ViewHandler = this;
			if (view.InteractionHandler != null)
			{
				_CurrentIH = view.InteractionHandler;
				_CurrentIH.SetCanvas(_Canvas);
			}
			// The view is stored after its handler has been given the canvas.
			_ViewStack[_Count++] = view;
		}

		public void Pop()
		{
			// Popping an empty stack does nothing.
			if ( _Count <= 0 ) return;

			_Count--;
			
			AppView appView = _ViewStack[_Count];
			if (appView.InteractionHandler != null)
			{
				// Runs after _Count is decreased, so the search covers only the remaining views
				// and falls back to the default handler.
				_CurrentIH = this.CurrentInteractionHandler;
			}
			_ViewStack[_Count] = null;
			// The stack owns its views: the popped view is disposed, which also disposes its
			// interaction handler.
			appView.Dispose();
		}

		public virtual void ReturnToMainMenu()
		{
		}
		
		public int Depth
		{
			get { return _Count; }
		}

		public int Find(string name)
		{
			// Searches from the bottom, so with duplicate names the lowest index is returned; -1
			// when none matches.
			for ( int i = 0; i < _Count; i++ )
			{
				if ( _ViewStack[i].Name == name ) return i;
			}
			return -1;
		}

		#endregion

		#region Implementation Of IDisposable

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
			_Disposed = true;
		}

		protected virtual  void DisposeManaged()
		{
			Application.RemoveMessageFilter(_LeaveEventSender);
			// Free other state (managed objects).
			UnregisterEvents();

			// Pop does not use the canvas, so clearing it before the loop does not affect popping.
			_Canvas = null;
			
			while ( _Count > 0 )
			{
				this.Pop();
			}
			
			_ViewStack = null;
			_CurrentIH = null;
		}
		#endregion

		#region Implementation of ILeaveEventReceiver
		public virtual void MouseExit()
		{
			// Routes the filter's leave notification through the same path as the canvas
			// MouseLeave event.
			MouseLeave(_Canvas, EventArgs.Empty);
		}

		public Rectangle Rectangle
		{
			get
			{
				if (_Canvas == null || _Canvas.IsDisposed)
				{
					return Rectangle.Empty;
				}
				Rectangle rc = _Canvas.ClientRectangle;
				// Screen coordinates, for comparison with cursor positions outside the control.
				rc = _Canvas.RectangleToScreen(rc);
				return rc;
			}
		}
		#endregion

		#region IViewHandler Members

		public bool IsValid()
		{
			return !_Disposed;
		}

		#endregion

		#region Resize handling

		private void ResizeEvent(object sender, EventArgs e)
		{
			Resized();
		}

		protected virtual void Resized()
		{
		}
		#endregion

		#region Debugging

		protected string StackToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("VH(");
			for ( int i = 0; i < _Count; i++ )
			{
				sb.Append(_ViewStack[i].ToString()).Append(' ');
			}
			sb.Append(')');
			return sb.ToString();
		}
		#endregion

		#region Cursor Clipping

		public Rectangle CursorClippingRectangle()
		{
			Rectangle rc = this.Canvas.ClientRectangle;
			// A negative inflation shrinks each side; for an 800x600 client area and PanZoneSize
			// 10 the result is 780x580 at (10,10) before conversion to screen coordinates.
			int inflation = -this.Canvas.PanZoneSize;
			rc.Inflate(inflation, inflation);
			return this.Canvas.RectangleToScreen(rc);
		}
		#endregion

		#region Simulated mouse down for use with wine
		public bool SimDown
		{
			get { return _SimDown; }
			set { _SimDown = value; }
		}
		#endregion

		public override string ToString()
		{
			// Example: with one view named "Main" and no handler this gives "ViewHandler(
			// VH(AppView(Main) ) )".
			return string.Format("{0}( {1} )", GetType().Name, StackToString());
		}
	}
}
