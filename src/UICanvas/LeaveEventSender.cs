using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.UICanvas
{
    // Control the re-caculation of Leave events on the canvas

    // Background: In the PPC the mouse always seems to be 'down' and never really 'up' as such
    // even after a call to GetCursorCaptureWindow(). ie Its not a real mouse with a left mouse
    // button, but a real mouse would have a mouse up so we must simulate one.

    // So the mouse down happens and the MouseDown callback happens but never a mouse up,
    // event, just continually mouse moves. So the 'synthesise' mouse over and mouse leave
    // events are not processed. It's the canvas that does this.

    // So to flag to the canvas code that we must re-examine all the shapes of the canvas
    // to see if there has been a Leave event (they are not actually kept in the canvas)
    // for every mouse move so they are not missed due to the mouse going through them so fast.

    // Similarly, sometimes the Mouse Leave event is sent before the shape is
    // repositioned. Leading to the case in the pushpin example where the pin is only partially
    // visible.

    
    // Extending this: The idea is to have a similar class that checks for more than the mouse leave event
    // and Mouse Over events or 'IsInside' events
    // IsValid() - Whether the receiver object is still valid. If not (for example, the shape was moved by the user)
    //     then we want to stop checking and remove the item from the Collection.
    // Rectangle - The corresponding rectangle. Positions of rectangles on the screen are checked on Mouse 
    //     Move operations and object entered or left.


    public class LeaveEventSender : IMessageFilter
    {
        private ILeaveEventReceiver _Control;
        /// <summary>
        /// Starts false, so the first mouse move never raises an exit, even if the cursor begins
        /// inside.
        /// </summary>
        private bool _IsInside = false;

        // construct
        public LeaveEventSender( ILeaveEventReceiver control )
        {
            _Control = control;
        }


        // Intercept so we can generat a mouse leav event on all shapes
        //
        public bool PreFilterMessage(ref Message m)
        {
            // This filter sees every message on the thread, so only mouse moves are examined.
            if (m.Msg == 0x200) // WM_MOUSEMOVE
            {
                // We just check the validity of the object even if the mouse is outside to avoid unnecessary checks
                if ( _Control.IsValid() )
                {
                    // Cursor.Position is in screen coordinates, which fixes the coordinate space
                    // of Rectangle.
                    bool nowIsInside = _Control.Rectangle.Contains( Cursor.Position );

                    // Only an inside-to-outside transition fires, so there is one MouseExit per
                    // leave and entering causes no call.
                    if ( _IsInside && !nowIsInside )
                    {
                        _Control.MouseExit();
                    }

                    // Not updated while the receiver is invalid, so the last known state carries
                    // over until it becomes valid again.
                    _IsInside = nowIsInside;
                }
            }
            // Returning false lets the message continue to normal dispatch, so the filter only
            // observes.
            return false;
        }

    }

}
