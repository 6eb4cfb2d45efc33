using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.Example;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;
using Xunit;

// WinForms controls, timers and the library's static state want one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torrimex.Navsuite.UICanvas.Tests
{
    /// <summary>
    /// Polled by PumpUntil before each pump, so it may run many times and should return quickly.
    /// </summary>
    public delegate bool Condition();

    /// <summary>
    /// What the tests share: the example's window, mouse events raised on the canvas,
    /// message pumping, captured trace output and settings changed for one test.
    /// </summary>
    public static class Harness
    {
        /// <summary>
        /// Shared position. Charts are centred on it, so it lands on the canvas's centre pixel.
        /// </summary>
        public static readonly GlobePoint Here = new GlobePoint(52.0, 4.0);

        public static void Near(GlobePoint expected, GlobePoint actual)
        {
            // Compared to six decimal places. A millionth of a degree of latitude is about 0.11 m.
            Assert.Equal(expected.Lat, actual.Lat, 6);
            Assert.Equal(expected.Lon, actual.Lon, 6);
        }

        /// <summary>
        /// The example's window, shown, in the given edit mode.
        /// </summary>
        public static ExampleForm Open(PolylineEditMode mode)
        {
            ExampleForm form = new ExampleForm(mode);
            // Show creates the handle. DoEvents then runs the queued layout and paint messages
            // before a test raises events on the window.
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// The example's canvas, w x h pixels, 10 m a pixel about the given centre.
        /// </summary>
        public static ChartCanvas Chart(int w, int h, GlobePoint center)
        {
            ChartCanvas.CreatePalette();
            ChartCanvas canvas = new ChartCanvas();
            canvas.Size = new Size(w, h);
            // 10 m a pixel with no rotation, so a 50 x 50 canvas spans about 500 m and a point 3
            // pixels off centre is 30 m away.
            canvas.SetView(10, center, Angle.Zero);
            return canvas;
        }

        public static Point Pixel(Canvas canvas, IPosition position)
        {
            // Depends on the canvas's current size and its last SetView.
            return canvas.GetContext().ToDev(position.Position);
        }

        // Mouse events enter through the canvas's own handlers, as the window hands them on
        public static void Down(Control canvas, Point p)
        {
            // Down and up carry a click count of 1 and a move carries 0, as real mouse messages
            // do.
            Raise(canvas, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        public static void Move(Control canvas, Point p, MouseButtons buttons)
        {
            // The buttons decide whether the canvas sees a plain move (None) or a drag (Left).
            Raise(canvas, "OnMouseMove", new MouseEventArgs(buttons, 0, p.X, p.Y, 0));
        }

        public static void Up(Control canvas, Point p)
        {
            Raise(canvas, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        public static void Click(Control canvas, Point p)
        {
            Down(canvas, p);
            Up(canvas, p);
        }

        /// <summary>
        /// One move only, straight to the end point, with no positions in between.
        /// </summary>
        public static void Drag(Control canvas, Point from, Point to)
        {
            Down(canvas, from);
            Move(canvas, to, MouseButtons.Left);
            Up(canvas, to);
        }

        public static void Raise(Control control, string method, EventArgs e)
        {
            // A MethodInfo taken from Control dispatches virtually, so the canvas's overrides run.
            // A misspelt name gives a null method and fails here.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// Pumps window messages until the condition holds, at most five seconds.
        /// </summary>
        public static bool PumpUntil(Condition condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is tested before the first pump, so one that already holds returns at
            // once.
            while (!condition())
            {
                // Returns false instead of throwing so the caller's assertion reports the failure.
                if (watch.ElapsedMilliseconds > 5000)
                    return false;
                Application.DoEvents();
                // Keeps the loop from spinning while timers and messages come due.
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// Runs the check in a host of its own whose config file is Unconfigured.config.
        /// </summary>
        public static void Unconfigured(CrossAppDomainDelegate check)
        {
            InHost("Unconfigured.config", check);
        }

        /// <summary>
        /// Runs the check in a host of its own with the given config file.
        /// </summary>
        public static void InHost(string configurationFile, CrossAppDomainDelegate check)
        {
            AppDomainSetup setup = new AppDomainSetup();
            // Same base folder, so the test and library assemblies load. Static state and the
            // config file are the host's own, and type initializers run again there.
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = Path.Combine(setup.ApplicationBase, configurationFile);
            AppDomain host = AppDomain.CreateDomain("Host", null, setup);
            try
            {
                // The delegate is serialized into the host, so callers pass static methods and no
                // test object has to cross.
                host.DoCallBack(check);
            }
            finally
            {
                // Unloaded in finally so a failing check does not leave the host running.
                AppDomain.Unload(host);
            }
        }

        /// <summary>
        /// Whether any pixel in the 3 x 3 box about (x, y) differs from white.
        /// </summary>
        public static bool Inked(Bitmap bitmap, int x, int y)
        {
            // Needs (x, y) at least one pixel inside every edge, or GetPixel throws.
            for (int i = x - 1; i <= x + 1; ++i)
                for (int j = y - 1; j <= y + 1; ++j)
                    if (bitmap.GetPixel(i, j).ToArgb() != Color.White.ToArgb())
                        return true;
            return false;
        }
    }

    /// <summary>
    /// Collects what is written to the trace log while it is open.
    /// </summary>
    public class TraceCapture : TraceListener
    {
        /// <summary>
        /// Trace.Listeners is global, so this takes in every trace write while registered. That is
        /// why tests must not run in parallel.
        /// </summary>
        private readonly StringBuilder _Text = new StringBuilder();

        public TraceCapture()
        {
            // Registered on construction. Use it in a using block so a failing test still removes
            // it.
            Trace.Listeners.Add(this);
        }

        public string Text
        {
            get { return _Text.ToString(); }
        }

        public override void Write(string message)
        {
            _Text.Append(message);
        }

        public override void WriteLine(string message)
        {
            _Text.AppendLine(message);
        }

        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A shape that records what is done to it; it contains the positions within its radius.
    /// </summary>
    public class RecordingShape : Waypoint, IShape
    {
        /// <summary>
        /// Shared with the test, which reads the order of draws and removals.
        /// </summary>
        private readonly IList _Log;
        private readonly string _Name;
        private bool _Throws;

        public RecordingShape(string name, IList log, GlobePoint position)
            : base(position)
        {
            _Name = name;
            _Log = log;
        }

        public bool Throws
        {
            get { return _Throws; }
            set { _Throws = value; }
        }

        /// <summary>
        /// A re-implementation of IShape with new methods. Calls through IShape reach these; calls
        /// through a Waypoint reference reach Waypoint's.
        /// </summary>
        public new void Draw(IGlobeContext g)
        {
            // Throws before logging, so a failing draw leaves no "draw" entry.
            if (_Throws)
                throw new InvalidOperationException(_Name);
            _Log.Add("draw " + _Name);
        }

        public new void OnRemove()
        {
            _Log.Add("remove " + _Name);
        }

        public override string ToString()
        {
            // Tests log and compare by this name.
            return _Name;
        }
    }
}
