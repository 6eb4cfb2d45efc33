/*
 * Checks the geodesy and drawing code on fixed numbers. GlobeCalc's three curve types are checked
 * for lengths, courses, travel, intermediate positions and cross-track distances. A
 * GdiSmallAreaContext at 10 m a pixel around Harness.Here is checked for projection, for where its
 * drawing calls put ink on a white bitmap, and for saving and restoring its settings.
 * PolylineHelper and PolygonFactory are tested on small hand-traced inputs. Most expected pixels
 * come from the scale: 1 km is 100 px from the bitmap centre.
 */
using System;
using System.Drawing;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.Example;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;
using Xunit;

namespace Torrimex.Navsuite.UICanvas.Tests
{
    public class GeoTests
    {
        /// <summary>
        /// Each curve-independent test runs over this set of curve types.
        /// </summary>
        private static readonly Curve[] Curves = new Curve[] { Curve.RhumbLine, Curve.GreatCircle, Curve.NationalGrid };

        /// <summary>
        /// Angles are compared in degrees; for example π/2 rad gives 90.
        /// </summary>
        private static double Degrees(Angle angle)
        {
            return angle.InRad * 180 / Math.PI;
        }

        /// <summary>
        /// The bitmap is cleared to white so that Harness.Inked can tell drawn pixels apart; its
        /// centre pixel maps to Harness.Here, and canvas may be null.
        /// </summary>
        private static GdiSmallAreaContext Context(Bitmap bitmap, Canvas canvas)
        {
            GdiSmallAreaContext context = new GdiSmallAreaContext(Graphics.FromImage(bitmap));
            context.Graphics.Clear(Color.White);
            context.Size = bitmap.Size;
            context.Center = Harness.Here;
            context.MetersPerPixel = 10;
            context.Canvas = canvas;
            return context;
        }

        [Fact]
        public void SmallAreaProjection()
        {
            // A 400 x 300 bitmap centres Here on (200, 150), and 1 km at 10 m a pixel is 100 px.
            GdiSmallAreaContext context = Context(new Bitmap(400, 300), null);
            IGlobeCalc grid = GlobeCalc.Instance(Curve.NationalGrid);
            GlobePoint north = grid.Travel(Harness.Here, Angle.Zero, Distance.KM(1));
            GlobePoint east = grid.Travel(Harness.Here, Angle.Rad(Math.PI / 2), Distance.KM(1));

            Assert.Equal(new Point(200, 150), context.ToDev(Harness.Here));
            Assert.Equal(new Point(200, 50), context.ToDev(north));
            Assert.Equal(new Point(300, 150), context.ToDev(east));
            Assert.Equal(100, context.LatPixels(Harness.Here, Distance.KM(1)));
            Assert.Equal(100, context.LonPixels(Harness.Here, Distance.KM(1)));
            // Device to globe and back must return the same pixel.
            GlobePoint back = context.ToGlobe(new Point(123, 45));
            Assert.Equal(new Point(123, 45), context.ToDev(back));

            context.Azimuth = Angle.Rad(Math.PI / 2);
            context.Zoom = 2;
            // Zoom 2 makes 1 km 200 px, and a quarter-turn azimuth turns east to straight up: 150
            // − 200 gives y −50.
            Assert.Equal(new Point(200, -50), context.ToDev(east));
            Assert.Equal(new Point(123, 45), context.ToDev(context.ToGlobe(new Point(123, 45))));
        }

        [Fact]
        public void GdiDrawing()
        {
            ChartCanvas canvas = Harness.Chart(400, 300, Harness.Here);
            Bitmap bitmap = new Bitmap(400, 300);
            GdiSmallAreaContext g = Context(bitmap, canvas);

            // A 1000 m line north from the centre runs up to (200, 50), so (200, 100) is inked and
            // (200, 45), past its end, is not.
            g.DrawLine(Harness.Here, Angle.Zero, Distance.Meters(1000));
            g.DrawLine(g.ToGlobe(new Point(20, 280)), g.ToGlobe(new Point(180, 280)), 3);
            g.DrawCross(new Point(50, 250), 5, false);
            // Inked pixels 4 px straight out on the false cross, and 4 px diagonal but not
            // straight on the true cross, show it draws an upright plus for false and an X for
            // true.
            g.DrawCross(new Point(350, 250), 5, true);
            g.DrawCircle(new Point(100, 100), 20);
            // 1200 m is 120 px, so the circle passes (320, 150) and (200, 30).
            g.DrawCircle(Harness.Here, Distance.Meters(1200));
            // A circle through a second position has radius 30 px here, inking (300, 280) but not
            // its centre.
            g.DrawCircle(g.ToGlobe(new Point(300, 250)), g.ToGlobe(new Point(330, 250)));
            g.DrawPoint(g.ToGlobe(new Point(20, 20)));
            g.Brush = g.GetSharedBrush(ChartCanvas.SnapColor);
            g.DrawText(g.ToGlobe(new Point(60, 180)), "Text", 1, 1);
            // The pixel at (370, 30) lies inside this triangle, whose slanted edge passes y 55 at
            // x 370, so the red pixel there shows the polygon is filled.
            g.DrawPolygon(new GlobePoint[] { g.ToGlobe(new Point(300, 20)), g.ToGlobe(new Point(380, 20)), g.ToGlobe(new Point(380, 60)) });
            Bitmap image = new Bitmap(3, 3);
            image.SetPixel(1, 1, Color.Blue);
            // The blue centre pixel of the 3 x 3 image lands on (250, 150), so the image is
            // centred on the position.
            g.DrawImage(g.ToGlobe(new Point(250, 150)), image);

            Assert.True(Harness.Inked(bitmap, 200, 100) && !Harness.Inked(bitmap, 200, 45));
            Assert.True(Harness.Inked(bitmap, 100, 280));
            Assert.True(Harness.Inked(bitmap, 54, 250) && Harness.Inked(bitmap, 50, 246));
            Assert.True(Harness.Inked(bitmap, 354, 254) && !Harness.Inked(bitmap, 354, 250));
            Assert.True(Harness.Inked(bitmap, 120, 100) && !Harness.Inked(bitmap, 100, 100));
            Assert.True(Harness.Inked(bitmap, 320, 150) && Harness.Inked(bitmap, 200, 30));
            Assert.True(Harness.Inked(bitmap, 300, 280) && !Harness.Inked(bitmap, 300, 250));
            Assert.True(Harness.Inked(bitmap, 20, 20));
            Assert.True(Harness.Inked(bitmap, 65, 187));
            Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(370, 30).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(250, 150).ToArgb());
            // The context hands out the canvas's own pen object for a colour rather than a new
            // one.
            Assert.Same(canvas.PenSet[ChartCanvas.RouteColor], g.GetSharedPen(ChartCanvas.RouteColor));
        }

        [Fact]
        public void ContextSettingsAreSavedAndRestored()
        {
            GdiSmallAreaContext g = Context(new Bitmap(10, 10), null);
            // Restore brings back the state at Save: black pen, the NationalGrid curve and no
            // arrow.
            IGraphicsSettings saved = g.Save();
            g.Pen = Pens.Red;
            g.Curve = Curve.GreatCircle;
            g.Arrow = new ArrowParam();
            g.Restore(saved);
            Assert.Same(Pens.Black, g.Pen);
            Assert.Equal(Curve.NationalGrid, g.Curve);
            Assert.Null(g.Arrow);
        }

        [Fact]
        public void AContextHandedItsCanvasDrawsArrowsAndLargeCirclesAndReportsTheCursor()
        {
            using (ExampleForm form = Harness.Open(PolylineEditMode.None))
            {
                Bitmap bitmap = new Bitmap(400, 300);
                GdiSmallAreaContext g = Context(bitmap, form.Chart);
                // At 2000 m a pixel, 120 NM (222,240 m) is about 111 px, so the circle passes
                // (200, 39) and (89, 150).
                g.MetersPerPixel = 2000;
                g.Curve = Curve.GreatCircle;
                g.Arrow = new ArrowParam();

                g.DrawLine(Harness.Here, g.ToGlobe(new Point(300, 150)), 0);
                g.DrawCircle(Harness.Here, Distance.NM(120));
                g.DrawPolygon(new GlobePoint[] { g.ToGlobe(new Point(20, 20)), g.ToGlobe(new Point(20, 280)) });

                // The arrowhead at the line's end at (300, 150) inks pixels 9 px back and 4 px
                // either side of the line.
                Assert.True(Harness.Inked(bitmap, 291, 146) && Harness.Inked(bitmap, 291, 154));
                Assert.True(Harness.Inked(bitmap, 200, 39) && Harness.Inked(bitmap, 89, 150));
                Assert.True(Harness.Inked(bitmap, 20, 150));

                // Context.Cursor maps the current screen cursor back through the canvas, so the
                // pixel set here must come out again.
                System.Windows.Forms.Cursor.Position = form.Chart.PointToScreen(new Point(250, 120));
                IGlobeContext context = form.Chart.GetContext();
                Assert.Equal(new Point(250, 120), context.ToDev(context.Cursor()));
            }
        }

        [Fact]
        public void OrientationRings()
        {
            Bitmap bitmap = new Bitmap(400, 300);
            GdiSmallAreaContext g = Context(bitmap, null);
            // At 200 m a pixel, the rings are inked at 50 and 100 px right of the centre with a
            // gap at 75 px.
            g.MetersPerPixel = 200;
            Pen pen = new Pen(Color.Green);
            g.Pen = pen;

            g.DrawOrientation();

            Assert.True(Harness.Inked(bitmap, 250, 150));
            Assert.True(Harness.Inked(bitmap, 300, 150));
            Assert.False(Harness.Inked(bitmap, 275, 150));
            Assert.Equal(Color.Brown.ToArgb(), bitmap.GetPixel(200, 75).ToArgb());
            // DrawOrientation draws in its own colours, such as the brown at (200, 75), yet leaves
            // the caller's pen set afterwards.
            Assert.Same(pen, g.Pen);
        }

        [Fact]
        public void PolylineHelpers()
        {
            // GlobePoint takes latitude first, so segment 0 runs east along the equator and
            // segment 1 runs north from longitude 1.
            Route route = new Route();
            route.Append(route.Create(new GlobePoint(0, 0)));
            route.Append(route.Create(new GlobePoint(0, 1)));
            route.Append(route.Create(new GlobePoint(1, 1)));
            Distance far = Distance.NM(100);

            // (0.1, 0.5) is 0.1° (6 NM) from segment 0; points on either side of a segment count.
            Assert.Equal(0, PolylineHelper.NearestLine(route, new GlobePoint(0.1, 0.5), far));
            Assert.Equal(0, PolylineHelper.NearestLine(route, new GlobePoint(-0.1, 0.5), far));
            Assert.Equal(1, PolylineHelper.NearestLine(route, new GlobePoint(0.5, 1.1), far));
            Assert.Equal(1, PolylineHelper.NearestLine(route, new GlobePoint(0.5, 0.95), far));
            // (-0.5, -0.5) gets −1 even though vertex 0 is about 42 NM away, within the 100 NM
            // limit.
            Assert.Equal(-1, PolylineHelper.NearestLine(route, new GlobePoint(-0.5, -0.5), far));
            // With a 5 NM limit, the 6 NM point is too far and gives −1.
            Assert.Equal(-1, PolylineHelper.NearestLine(route, new GlobePoint(0.1, 0.5), Distance.NM(5)));
            Assert.Equal(2, PolylineHelper.NearestVertex(route, new GlobePoint(0.9, 1.0), far));
            Assert.Equal(-1, PolylineHelper.NearestVertex(route, new GlobePoint(0.5, 0.5), Distance.NM(5)));
        }

        [Fact]
        public void EachCurveMeasuresAMeridianDegreeAsSixtyMiles()
        {
            foreach (Curve curve in Curves)
            {
                IGlobeCalc calc = GlobeCalc.Instance(curve);
                // Every curve must give 60 NM for one degree of latitude, course 0 northward and
                // 180 southward.
                Assert.Equal(60.0, calc.Length(new GlobePoint(10, 20), new GlobePoint(11, 20)).InNM, 6);
                Assert.Equal(0.0, Degrees(calc.Course(new GlobePoint(10, 20), new GlobePoint(11, 20))), 6);
                Assert.Equal(180.0, Degrees(calc.Course(new GlobePoint(11, 20), new GlobePoint(10, 20))), 6);
                Harness.Near(new GlobePoint(11, 20), calc.Travel(new GlobePoint(10, 20), Angle.Zero, Distance.NM(60)));
            }
        }

        [Fact]
        public void GreatCircleAndRhumbLineDifferAwayFromTheEquator()
        {
            IGlobeCalc gc = GlobeCalc.Instance(Curve.GreatCircle);
            IGlobeCalc rhumb = GlobeCalc.Instance(Curve.RhumbLine);
            GlobePoint a = new GlobePoint(50, -5);
            GlobePoint b = new GlobePoint(50, 5);

            // 90° along the equator is 5400 NM on both curves.
            Assert.Equal(5400.0, gc.Length(GlobePoint.Zero, new GlobePoint(0, 90)).InNM, 6);
            Assert.Equal(5400.0, rhumb.Length(GlobePoint.Zero, new GlobePoint(0, 90)).InNM, 6);
            Assert.Equal(90.0, Degrees(rhumb.Course(a, b)), 6);
            // Along the 50° parallel, the rhumb line keeps course 90 and spans 10° × 60 × cos 50°
            // NM, about 385.7 NM.
            Assert.Equal(600 * Math.Cos(50 * Math.PI / 180), rhumb.Length(a, b).InNM, 6);
            Assert.True(gc.Length(a, b).InNM < rhumb.Length(a, b).InNM);
            // The great circle is shorter and starts north of east.
            Assert.True(Degrees(gc.Course(a, b)) < 90);
            // Travelling 600 NM (10°) east from longitude 175 wraps to −175.
            Assert.Equal(-175.0, rhumb.Travel(new GlobePoint(0, 175), Angle.Rad(Math.PI / 2), Distance.NM(600)).Lon, 6);
            foreach (Curve curve in Curves)
            {
                IGlobeCalc calc = GlobeCalc.Instance(curve);
                GlobePoint there = new GlobePoint(51.3, 6.1);
                // Travelling the computed course and length from Here must reach the target for
                // each curve.
                Harness.Near(there, calc.Travel(Harness.Here, calc.Course(Harness.Here, there), calc.Length(Harness.Here, there)));
            }
        }

        [Fact]
        public void IntermediatePositionsLieEvenlyAlongTheCurve()
        {
            GlobePoint a = new GlobePoint(50, -5);
            GlobePoint b = new GlobePoint(50, 5);
            foreach (Curve curve in Curves)
            {
                IGlobeCalc calc = GlobeCalc.Instance(curve);
                // The flag adds the two end positions: three inner positions become five in all.
                GlobePoint[] inner = calc.IntermediatePositions(a, b, 3, false);
                GlobePoint[] all = calc.IntermediatePositions(a, b, 3, true);

                Assert.Equal(3, inner.Length);
                Assert.Equal(5, all.Length);
                Assert.True(all[0].ExactlyEquals(a) && all[4].ExactlyEquals(b));
                Harness.Near(inner[1], all[2]);
                // With three inner positions the gaps are quarters, so the first lies a quarter of
                // the length from a.
                Assert.Equal(calc.Length(a, b).InNM / 4, calc.Length(a, inner[0]).InNM, 3);
                // A negative count with ends gives only the two ends; zero without ends gives an
                // empty array.
                Assert.Equal(2, calc.IntermediatePositions(a, b, -1, true).Length);
                Assert.Empty(calc.IntermediatePositions(a, b, 0, false));
            }
            // The great-circle midpoint bulges north of the 50° parallel while the rhumb-line
            // midpoint stays on it.
            Assert.True(GlobeCalc.Instance(Curve.GreatCircle).IntermediatePositions(a, b, 1, false)[0].Lat > 50.1);
            Assert.Equal(50.0, GlobeCalc.Instance(Curve.RhumbLine).IntermediatePositions(a, b, 1, false)[0].Lat, 9);
        }

        [Fact]
        public void TrackDistanceIsSignedToTheRightAndAlongFromTheStart()
        {
            foreach (Curve curve in Curves)
            {
                IGlobeCalc calc = GlobeCalc.Instance(curve);
                Distance cross, along;
                // On an eastward track, a point 0.1° south lies 6 NM to the right and gets a
                // positive cross distance; 0.4° along gives 24 NM.
                calc.TrackDistance(GlobePoint.Zero, new GlobePoint(0, 1), new GlobePoint(-0.1, 0.4), out cross, out along);
                Assert.Equal(6.0, cross.InNM, 2);
                Assert.Equal(24.0, along.InNM, 1);

                calc.TrackDistance(GlobePoint.Zero, new GlobePoint(0, 1), new GlobePoint(0.1, -0.2), out cross, out along);
                Assert.Equal(-6.0, cross.InNM, 2);
                // A point north and before the start gives −6 NM cross and −12 NM along.
                Assert.Equal(-12.0, along.InNM, 1);
                // Abs changes the distance in place, so the next check reads +6 NM.
                cross.Abs();
                Assert.Equal(6.0, cross.InNM, 2);
            }
        }

        [Fact]
        public void PolygonFactoryProjectsCirclesAndRefinesLongEdges()
        {
            GdiSmallAreaContext g = Context(new Bitmap(400, 300), null);
            g.DistortionLimit = Distance.Meters(100);
            PolygonFactory factory = new PolygonFactory(g);

            Assert.Equal(new Point[] { new Point(200, 150), new Point(200, 50) },
                factory.ToPointArray(new GlobePoint[] { Harness.Here, g.ToGlobe(new Point(200, 50)) }));
            // 500 m is 50 px, and the four points start due north and go clockwise.
            Point[] circle = factory.PseudoCircle(Harness.Here, Distance.Meters(500), 4);
            Assert.Equal(new Point[] { new Point(200, 100), new Point(250, 150), new Point(200, 200), new Point(150, 150) }, circle);

            // Edges of 550, 604 and 250 m get 5, 6 and 2 positions
            GlobePoint[] refined = factory.RefinePolygon(new GlobePoint[] { Harness.Here, g.ToGlobe(new Point(255, 150)), g.ToGlobe(new Point(200, 175)) });
            // Three vertices plus 5 + 6 + 2 inserted positions make 16, putting the second vertex
            // at index 6 and the third at 13; the first inserted position lies 550 / 6 ≈ 92 m,
            // about 9 px, from the start, giving x 209.
            Assert.Equal(16, refined.Length);
            Assert.Equal(new Point(209, 150), g.ToDev(refined[1]));
            Assert.Equal(new Point(255, 150), g.ToDev(refined[6]));
            Assert.Equal(new Point(200, 175), g.ToDev(refined[13]));
        }
    }
}
