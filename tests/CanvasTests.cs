/*
 * Exercises the canvas with xUnit: dragging a frame and zooming to it, the frame's aspect modes
 * and drawing, setting the view with the timed update cycle, the product-dependent zoom factor,
 * layer diagnostics, and pixel clipping and fitting. Most tests fix the canvas's pixel size,
 * because the expected pixels and scales are worked out from it. The palette tests create and
 * select a named palette before they make any pens or brushes.
 */
using System;
using System.Drawing;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.Example;
using Xunit;

namespace Torrimex.Navsuite.UICanvas.Tests
{
    public class CanvasTests
    {
        [Fact]
        public void ZoomFrame()
        {
            ChartCanvas canvas = Harness.Chart(400, 200, Harness.Here);
            GlobePoint frameCenter = canvas.GetContext().ToGlobe(new Point(200, 75));
            Frame frame = new Frame(canvas, FrameMode.Free);
            FrameFinishedEventArgs finished = null;
            frame.FrameFinished += delegate(object sender, FrameFinishedEventArgs e) { finished = e; };
            frame.Minimum = 5;

            // The first drag moves 3 pixels across and 4 down, which is below the Minimum of 5, so
            // the frame is not yet valid.
            frame.Start(250, 100);
            frame.To(247, 96);
            Assert.False(frame.Valid());
            frame.To(150, 50);
            Assert.True(frame.Valid());
            Assert.True(frame.Contains(new Point(200, 75)));
            Assert.False(frame.Contains(new Point(100, 75)));
            // The corners arrive ordered (150,50) to (250,100) even though the drag ran from
            // bottom-right to top-left; after Finish the frame no longer contains any point.
            frame.Finish(true);
            Assert.Equal(new int[] { 150, 50, 250, 100 }, new int[] { finished.X1, finished.Y1, finished.X2, finished.Y2 });
            Assert.False(frame.Contains(new Point(200, 75)));

            canvas.Zoom(frame);
            Assert.Equal(40.0, canvas.MapScale, 9);
            Harness.Near(frameCenter, canvas.Center);

            // The same 100-pixel-wide frame on the 400-pixel-wide canvas shrinks the scale by
            // 400/100 = 4, from 40 to 10.
            frame.Start(150, 50);
            frame.To(250, 100);
            canvas.Zoom(frame);
            Assert.Equal(10.0, canvas.MapScale, 9);
        }

        [Fact]
        public void FrameModesKeepTheCanvasAspect()
        {
            Canvas canvas = new Canvas();
            canvas.Size = new Size(400, 200);
            Frame frame = new Frame(canvas, FrameMode.Standard);
            // On the 2:1 canvas, Standard grows the drag to cover that aspect: 20 by 20 becomes 40
            // by 20, and -30 by -5 becomes -30 by -15.
            frame.Start(100, 100);
            frame.To(120, 120);
            Assert.Equal(new Point(140, 120), frame.ToPoint);
            frame.To(70, 95);
            Assert.Equal(new Point(70, 85), frame.ToPoint);

            // Shrink fits the frame inside the drag instead: 20 by 20 becomes 20 by 10, and 60 by
            // 10 is also cut to 20 by 10.
            frame.Mode = FrameMode.Shrink;
            frame.To(120, 120);
            Assert.Equal(new Point(120, 110), frame.ToPoint);
            frame.To(160, 110);
            Assert.Equal(new Point(120, 110), frame.ToPoint);

            // Center treats the start point (100,100) as the middle of the frame. The drag to
            // (500,300) yields no more than the canvas's own 400 by 200.
            frame.Mode = FrameMode.Center;
            frame.To(120, 120);
            Assert.Equal(new Point(60, 80), frame.FromPoint);
            Assert.Equal(new Point(140, 120), frame.ToPoint);
            frame.To(500, 300);
            Assert.Equal(new Point(-100, 0), frame.FromPoint);
            Assert.Equal(new Point(300, 200), frame.ToPoint);
        }

        [Fact]
        public void FrameDrawsBorderTintAndCrosshair()
        {
            Canvas canvas = new Canvas();
            canvas.Size = new Size(400, 200);
            // Index 0 is the border colour, index 4 the crosshair and index 5 the tint. The grays
            // stand at indices the asserts never read.
            Color[] colors = new Color[] { Color.Black, Color.Gray, Color.Gray, Color.Gray, Color.Blue, Color.Yellow, Color.Green };
            int[] ids = new int[colors.Length];
            for (int i = 0; i < colors.Length; ++i)
            {
                ids[i] = colors[i].ToArgb();
            }
            Palette.Create("Frame", ids);
            Palette.Select("Frame");
            // Once the palette exists, the ids are reused as palette indices, the form the pen and
            // brush sets take.
            for (int i = 0; i < colors.Length; ++i)
            {
                ids[i] = i;
            }
            PenSet pens = new PenSet(ids);
            pens.CreatePens();
            BrushSet brushes = new BrushSet(ids);
            brushes.CreateBrushes();
            Frame frame = new Frame(canvas, FrameMode.Free);
            frame.SetPalette(pens, 0, brushes, 0);
            frame.DrawCenter = true;

            Bitmap inward = new Bitmap(400, 200);
            frame.Start(150, 50);
            frame.To(250, 100);
            frame.Draw(Graphics.FromImage(inward));
            Bitmap outward = new Bitmap(400, 200);
            frame.Start(250, 100);
            frame.To(150, 50);
            frame.Draw(Graphics.FromImage(outward));

            // Dragging down-right tints inside the frame, with the crosshair on the centre column
            // x = 200. Dragging up-left tints outside and leaves the inside clear.
            Assert.Equal(Color.Black.ToArgb(), inward.GetPixel(150, 60).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), inward.GetPixel(200, 60).ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), inward.GetPixel(170, 60).ToArgb());
            Assert.Equal(0, inward.GetPixel(50, 50).ToArgb());
            Assert.Equal(Color.Yellow.ToArgb(), outward.GetPixel(50, 50).ToArgb());
            Assert.Equal(0, outward.GetPixel(170, 60).ToArgb());
        }

        /// <summary>
        /// Fails on its first update only, so the test can check that the cycle carries on after an
        /// exception and that the message reaches the trace log.
        /// </summary>
        private class UpdatingCanvas : ChartCanvas
        {
            public int Updates;

            protected override void UpdateCanvas()
            {
                if (++Updates == 1)
                    throw new InvalidOperationException("update failed");
            }
        }

        [Fact]
        public void ViewSettingAndUpdateCycle()
        {
            ChartCanvas.CreatePalette();
            UpdatingCanvas canvas = new UpdatingCanvas();
            canvas.Size = new Size(200, 200);
            // Scale 20 metres per pixel, centred on the sample position, and turned 1 radian.
            canvas.SetView(20, Harness.Here, Angle.Rad(1));
            Assert.Equal(20.0, canvas.MapScale);
            Assert.Equal(1.0, canvas.Azimuth.InRad);

            GlobePoint zoomPoint = canvas.GetContext().ToGlobe(new Point(150, 100));
            // Zooming by 2 at pixel (150,100) halves the scale and moves the centre to the
            // position that was under that pixel.
            canvas.Zoom(2, new Point(150, 100));
            Assert.Equal(10.0, canvas.MapScale, 9);
            Harness.Near(zoomPoint, canvas.Center);

            using (TraceCapture trace = new TraceCapture())
            {
                canvas.UpdateInterval = 10;
                Assert.True(Harness.PumpUntil(delegate { return canvas.Updates >= 2; }));
                // Setting the interval to 0 stops the timed updates before the trace capture is
                // disposed.
                canvas.UpdateInterval = 0;
                Assert.Contains("update failed", trace.Text);
            }
        }

        private static double ZoomFactorOfFour()
        {
            Canvas canvas = new Canvas();
            canvas.ZoomFactor = 4;
            return canvas.ZoomFactor;
        }

        /// <summary>
        /// With no product configured, AppSettingsHelper.Product returns Unknown, and the test
        /// expects a factor of 4 to read back as its inverse, 0.25.
        /// </summary>
        private static void UnknownProductInvertsTheZoomFactor()
        {
            Assert.Equal(0.25, ZoomFactorOfFour());
        }

        [Fact]
        public void ZoomFactorIsInvertedUnlessTheProductIsMarine()
        {
            Assert.Equal(4.0, ZoomFactorOfFour());
            Harness.Unconfigured(UnknownProductInvertsTheZoomFactor);
        }

        private class RouteDiagnostics : CanvasDiagnostics, IDiagnostics
        {
            public RouteDiagnostics(Canvas canvas) : base(canvas) { }

            /// <summary>
            /// Each Assert call adds numbered lines to the report between StartReport and
            /// EndReport. The Route layer holds three Waypoints against an expected count of 1 to
            /// 2.
            /// </summary>
            public string CheckConsistency()
            {
                StartReport();
                AssertLayerSettings("Extra", LayerSetting.Off, LayerSetting.DontCare, LayerSetting.DontCare);
                AssertDefaultLayerSettings("Missing");
                Layer route = AssertLayerSettings(ExampleForm.RouteLayer, LayerSetting.On, LayerSetting.Off, LayerSetting.On);
                AssertShapeType(route, typeof(Waypoint));
                AssertShapeCount(route, typeof(Waypoint), 1, 2);
                return EndReport();
            }

            /// <summary>
            /// Making Route unfindable should clear the 105 line that the test checks for after
            /// Repair.
            /// </summary>
            public string Repair()
            {
                _Canvas.GetLayer(ExampleForm.RouteLayer).Findable = false;
                return CheckConsistency();
            }
        }

        [Fact]
        public void Diagnostics()
        {
            using (ExampleForm form = Harness.Open(Torrimex.Navsuite.UICanvas.InteractionHandlers.PolylineEditMode.None))
            {
                form.Chart.Add(new Layer("Extra"));
                form.Chart.GetLayer(ExampleForm.RouteLayer).Enabled = false;
                form.Chart.SetDiagnosticsTool(new RouteDiagnostics(form.Chart));

                string report = form.Chart.CheckConsistency();
                Assert.Contains("103: Layer Extra: exists", report);
                Assert.Contains("104: Layer Missing: does not exist", report);
                Assert.Contains("105: Layer Route: findable", report);
                Assert.Contains("108: Layer Route: disabled", report);
                Assert.Contains("109: Layer Route: expected Torrimex.Navsuite.UICanvas.Example.Waypoint but found Torrimex.Navsuite.UICanvas.Example.Route", report);
                Assert.Contains("102: Layer Route: count Waypoint = 3", report);

                Assert.DoesNotContain("105:", form.Chart.Repair());
            }
        }

        [Fact]
        public void ClippingAndFitting()
        {
            Clipper clipper = new Clipper(0, 0, 100, 50);
            Point p0 = new Point(-50, 25);
            Point p1 = new Point(150, 75);
            // The segment rises 1 in 4, so at x = 0 its y is 37.5, rounded to 38. It reaches y =
            // 50 at x = 50.
            Assert.True(clipper.Clip2D(ref p0, ref p1));
            Assert.Equal(new Point(0, 38), p0);
            Assert.Equal(new Point(50, 50), p1);
            Point q0 = new Point(-10, -10);
            Point q1 = new Point(-5, 60);
            // This segment lies wholly left of x = 0, so nothing is left after clipping.
            Assert.False(clipper.Clip2D(ref q0, ref q1));
            Point r = new Point(10, 10);
            Assert.True(clipper.Clip2D(ref r, ref r));
            // The clip rectangle's far edges are inclusive. Corners given in reverse order throw.
            Assert.True(clipper.IsInside(new Point(100, 50)));
            Assert.False(clipper.IsInside(new Point(101, 50)));
            Assert.Throws<ArgumentException>(delegate { new Clipper(1, 0, 0, 1); });

            // A 20 by 10 box at (90,45) would reach (110,55), so it is pushed back to (80,40). A
            // box starting left of the container goes to the container's top-left corner.
            Assert.Equal(new Point(80, 40), RectUtils.Fit(new Size(100, 50), new Point(90, 45), new Size(20, 10)));
            Assert.Equal(new Point(10, 20), RectUtils.Fit(new Rectangle(10, 20, 100, 50), new Rectangle(-5, 0, 20, 10)));
            // Points outside are clamped onto the edge, the far edges included: (150,-5) becomes
            // (100,0).
            Assert.Equal(new Point(100, 0), RectUtils.Clip(new Rectangle(0, 0, 100, 50), new Point(150, -5)));
            Assert.Equal(new Point(0, 50), RectUtils.Clip(new Rectangle(0, 0, 100, 50), new Point(-1, 51)));
        }
    }
}
