/*
 * Tests the view stack that routes mouse input from a chart canvas to interaction handlers. Views
 * pushed onto a ViewHandler give their handlers the canvas, and each event goes from the top view
 * down, skipping views without a handler, so a handler that declines lets the one below it see the
 * event. The local Recorder logs every call into a shared list and returns a fixed handled flag,
 * so the expected arrays show both order and reach. Further cases cover the simulated press after
 * a sticky down, cursor clipping to the pan zone, and CascadingIH, which offers one event to
 * several handlers in turn.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.Example;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;
using Xunit;

namespace Torrimex.Navsuite.UICanvas.Tests
{
    public class ViewTests
    {
        /// <summary>
        /// A handler that logs the events it gets and handles them or not.
        /// </summary>
        private class Recorder : InteractionHandler
        {
            private readonly string _Name;
            private readonly IList _Log;
            /// <summary>
            /// Value every override returns, deciding whether the event counts as handled.
            /// </summary>
            private readonly bool _Handles;
            /// <summary>
            /// Copied into MouseDown's sticky flag; true makes the view handler start a simulated
            /// press.
            /// </summary>
            public bool Sticky;

            public Recorder(string name, IList log, bool handles)
            {
                _Name = name;
                _Log = log;
                _Handles = handles;
            }

            /// <summary>
            /// Appends the handler name and event to the shared log and returns the fixed handled
            /// flag.
            /// </summary>
            private bool Log(string what)
            {
                _Log.Add(_Name + " " + what);
                return _Handles;
            }

            public override bool MouseEnter(object sender, EventArgs ev) { return Log("enter"); }
            public override bool MouseLeave(object sender, EventArgs ev) { return Log("leave"); }
            public override bool MouseMove(object sender, MouseEventArgs ev) { return Log("move " + ev.Button); }
            public override bool MouseUp(object sender, MouseEventArgs ev) { return Log("up"); }

            public override bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
            {
                sticky = Sticky;
                return Log("down");
            }

            public override string ToString()
            {
                return _Name;
            }
        }

        private static AppView View(string name, InteractionHandler handler)
        {
            AppView view = new AppView(name);
            view.InteractionHandler = handler;
            return view;
        }

        /// <summary>
        /// The top view "bare" has no handler, so CurrentInteractionHandler falls through to
        /// lower's. Find counts from the bottom, giving "bare" index 1. A third Pop on the emptied
        /// stack is harmless; once empty, handlers lose their canvas and a
        /// DefaultInteractionHandler takes over. Dispose also detaches the handler of a view still
        /// pushed and leaves the ViewHandler reporting IsValid false.
        /// </summary>
        [Fact]
        public void ViewStack()
        {
            ChartCanvas canvas = Harness.Chart(100, 100, GlobePoint.Zero);
            ViewHandler views = new ViewHandler(canvas);
            Recorder lower = new Recorder("lower", new ArrayList(), true);
            AppView bare = new AppView("bare");
            views.Push(View("lower", lower));
            views.Push(bare);

            Assert.Equal(2, views.Depth);
            Assert.Same(bare, views.CurrentView);
            Assert.Same(lower, views.CurrentInteractionHandler);
            Assert.Same(canvas, lower.Canvas);
            Assert.Equal(1, views.Find("bare"));
            Assert.Equal(-1, views.Find("none"));

            views.Pop();
            views.Pop();
            views.Pop();
            Assert.Equal(0, views.Depth);
            Assert.Null(views.CurrentView);
            Assert.Null(lower.Canvas);
            Assert.IsType<DefaultInteractionHandler>(views.CurrentInteractionHandler);

            Recorder last = new Recorder("last", new ArrayList(), true);
            views.Push(View("last", last));
            views.Dispose();
            Assert.Null(last.Canvas);
            Assert.False(views.IsValid());
        }

        /// <summary>
        /// upper declines every event and lower handles it, so each event is logged by upper then
        /// lower, while "bare" is skipped. After the raised leave, the next move arrives with an
        /// enter first. The leave sender's filter logs nothing while the cursor is over the canvas
        /// and sends a leave to both handlers once it is outside.
        /// </summary>
        [Fact]
        public void MouseDispatch()
        {
            using (ExampleForm form = Harness.Open(PolylineEditMode.None))
            {
                IList log = new ArrayList();
                Canvas canvas = form.Chart;
                form.Views.Push(View("lower", new Recorder("lower", log, true)));
                form.Views.Push(View("upper", new Recorder("upper", log, false)));
                form.Views.Push(new AppView("bare"));
                Point p = new Point(10, 10);

                Harness.Down(canvas, p);
                Harness.Move(canvas, p, MouseButtons.None);
                Harness.Up(canvas, p);
                Harness.Raise(canvas, "OnMouseLeave", EventArgs.Empty);
                Harness.Move(canvas, p, MouseButtons.None);

                // The mouse-move message carries no coordinates; only Cursor.Position differs
                // between the two filter calls, so the filter judges inside or outside from the
                // real cursor.
                Cursor.Position = canvas.PointToScreen(p);
                Message move = Message.Create(canvas.Handle, 0x200, IntPtr.Zero, IntPtr.Zero);
                form.Views.GetLeaveEventSender().PreFilterMessage(ref move);
                Cursor.Position = canvas.PointToScreen(new Point(-20, -20));
                form.Views.GetLeaveEventSender().PreFilterMessage(ref move);

                Assert.Equal(new object[]
                {
                    "upper down", "lower down", "upper move None", "lower move None", "upper up", "lower up",
                    "upper leave", "lower leave", "upper enter", "lower enter", "upper move None", "lower move None",
                    "upper leave", "lower leave"
                }, log);

                // With a pan zone of 10 pixels the clipping rectangle is the client area shrunk by
                // 10 on each side, in screen coordinates: a client width w spans 10 to w - 10.
                canvas.PanZoneSize = 10;
                Rectangle inner = new Rectangle(10, 10, canvas.ClientSize.Width - 20, canvas.ClientSize.Height - 20);
                Assert.Equal(canvas.RectangleToScreen(inner), form.Views.CursorClippingRectangle());
            }
        }

        /// <summary>
        /// The sticky down turns on SimDown, after which a move with no button reaches the handler
        /// as a Left-button move. The following up and down reach no handler, and that down ends
        /// SimDown; with Sticky off, a down and up then pass through normally, giving four log
        /// entries.
        /// </summary>
        [Fact]
        public void SimDownTurnsMovesIntoDragsAndSwallowsTheNextClick()
        {
            ChartCanvas canvas = Harness.Chart(100, 100, GlobePoint.Zero);
            IList log = new ArrayList();
            Recorder sticky = new Recorder("h", log, true);
            sticky.Sticky = true;
            ViewHandler views = new ViewHandler(canvas);
            views.Push(View("sticky", sticky));
            Point p = new Point(5, 5);

            Harness.Down(canvas, p);
            Assert.True(views.SimDown);
            Harness.Move(canvas, p, MouseButtons.None);
            Harness.Up(canvas, p);
            Harness.Down(canvas, p);
            Assert.False(views.SimDown);
            sticky.Sticky = false;
            Harness.Down(canvas, p);
            Harness.Up(canvas, p);

            Assert.Equal(new object[] { "h down", "h move Left", "h down", "h up" }, log);
            views.Dispose();
        }

        /// <summary>
        /// first declines and second handles. The first move goes through both, but the log shows
        /// the second move going straight to second, which took the previous one, while a down
        /// starts again from first. Pushing the cascade's view hands the canvas to its inner
        /// handlers. Get returns the first inner handler of the given type, null when none matches,
        /// and a cascade whose only handler declines returns false and offers every event to it
        /// again.
        /// </summary>
        [Fact]
        public void CascadingHandlers()
        {
            IList log = new ArrayList();
            Recorder first = new Recorder("first", log, false);
            Recorder second = new Recorder("second", log, true);
            CascadingIH cascade = new CascadingIH(new InteractionHandler[] { first, second }, false);
            ChartCanvas canvas = Harness.Chart(100, 100, GlobePoint.Zero);
            new ViewHandler(canvas).Push(View("cascade", cascade));
            MouseEventArgs ev = new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0);
            bool sticky = false;

            Assert.True(cascade.MouseMove(this, ev));
            Assert.True(cascade.MouseMove(this, ev));
            Assert.True(cascade.MouseDown(this, ev, ref sticky));
            Assert.Equal(new object[] { "first move None", "second move None", "second move None", "first down", "second down" }, log);

            Assert.Same(canvas, second.Canvas);
            Assert.Same(first, cascade.Get(typeof(Recorder)));
            Assert.Null(cascade.Get(typeof(CascadingIH)));
            Assert.Equal("CascadingIH(first,second)", cascade.ToString());

            CascadingIH declining = new CascadingIH(new InteractionHandler[] { first }, false);
            Assert.False(declining.MouseUp(this, ev));
            Assert.False(declining.MouseUp(this, ev));
            Assert.Equal("first up", log[log.Count - 1]);
            Assert.Equal("first up", log[log.Count - 2]);

            // The fallback handler reports both enter and leave as handled.
            DefaultInteractionHandler fallback = new DefaultInteractionHandler();
            Assert.True(fallback.MouseEnter(this, EventArgs.Empty) && fallback.MouseLeave(this, EventArgs.Empty));
        }
    }
}
