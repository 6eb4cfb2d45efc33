/*
 * Drives the canvas's shape picking and the example form's polyline editor through mouse events
 * raised by Harness, then checks the results. The picking tests share one setup: three recording
 * shapes on a 200 x 200 canvas, with a logging handler pushed as the active view. The handler's
 * log shows which callbacks fired, in what order and with what arguments. The editing tests open
 * the example window in a chosen edit mode, switch modes between gestures and read vertex pixels
 * back through the canvas context.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.Example;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;
using Xunit;

namespace Torrimex.Navsuite.UICanvas.Tests
{
    public class EditingTests
    {
        /// <summary>
        /// A caller's shape handler that logs the aspects called.
        /// </summary>
        private class Picker : ShapeInteractionHandler
        {
            public IList Log = new ArrayList();

            public override void ShapeSelect(IShape shape, IList queryResult, bool hold)
            {
                Log.Add("select " + shape + (hold ? " hold" : "") + (queryResult == null ? "" : " of " + queryResult.Count));
            }

            public override void ShapeMove(IShape shape, GlobePoint newPosition)
            {
                Log.Add("move " + shape);
            }

            public override void ShapeDrop(IShape droppingShape, IList receivingShapes)
            {
                Log.Add("drop " + droppingShape + " on " + receivingShapes.Count);
            }

            /// <summary>
            /// Returning true reports the empty click as handled after logging "none".
            /// </summary>
            public override bool SelectNone(Point pt)
            {
                Log.Add("none");
                return true;
            }
        }

        // Shapes a at (100, 100), b at (150, 100) and c over it at (150, 103), on a picker's canvas
        private static Picker Setup(out Canvas canvas, out RecordingShape a, out RecordingShape b, out RecordingShape c)
        {
            // Harness.Chart uses 10 m a pixel, so the 3-pixel gap between b and c is 30 m on the
            // ground.
            canvas = Harness.Chart(200, 200, Harness.Here);
            IGlobeContext g = canvas.GetContext();
            // The shapes log into this list, not into the picker's Log, so only handler callbacks
            // reach the asserted sequence.
            IList log = new ArrayList();
            a = new RecordingShape("a", log, g.ToGlobe(new Point(100, 100)));
            b = new RecordingShape("b", log, g.ToGlobe(new Point(150, 100)));
            c = new RecordingShape("c", log, g.ToGlobe(new Point(150, 103)));
            Layer layer = new Layer("shapes");
            layer.Add(a);
            layer.Add(b);
            layer.Add(c);
            canvas.Add(layer);
            Picker picker = new Picker();
            AppView view = new AppView("pick");
            view.InteractionHandler = picker;
            // Pushing the view makes the picker receive the canvas's mouse events.
            new ViewHandler(canvas).Push(view);
            return picker;
        }

        [Fact]
        public void SelectMoveAndDropShapes()
        {
            Canvas canvas;
            RecordingShape a, b, c;
            Picker picker = Setup(out canvas, out a, out b, out c);
            // With ClickHold on, a press shows the ClickFeedback layer until release.
            picker.ClickHold = true;

            Harness.Down(canvas, new Point(100, 100));
            Assert.NotNull(canvas.GetLayer("ClickFeedback"));
            Harness.Up(canvas, new Point(100, 100));
            Assert.Null(canvas.GetLayer("ClickFeedback"));
            // Dropping at (150, 101) is within a few pixels of both b and c, so the drop reports
            // two receiving shapes.
            Harness.Drag(canvas, new Point(100, 100), new Point(150, 101));
            Harness.Click(canvas, new Point(20, 20));
            picker.ClickHold = false;
            picker.SelectMultiple = true;
            // With SelectMultiple, one click over b and c passes both as the query result and logs
            // c as the selected shape.
            Harness.Click(canvas, new Point(150, 101));
            picker.PreferNearest = true;
            picker.SelectMultiple = false;
            // With PreferNearest, the nearer shape wins: b at 1 pixel beats c at 2 pixels, and no
            // query result is passed.
            Harness.Click(canvas, new Point(150, 101));

            // The first selection of a carries neither " hold" nor a count, so it came with a null
            // query result.
            Assert.Equal(new object[] { "select a", "move a", "drop a on 2", "none", "select c of 2", "select b" }, picker.Log);
        }

        [Fact]
        public void MouseOverHighlightsTheShapesUnderTheMouse()
        {
            Canvas canvas;
            RecordingShape a, b, c;
            Picker picker = Setup(out canvas, out a, out b, out c);
            picker.MouseOver = true;
            picker.ClickHold = true;
            // Radius 2 puts b (1 px) and c (2 px) both under the mouse at (150, 101).
            picker.Radius = 2;

            Harness.Move(canvas, new Point(150, 101), MouseButtons.None);
            Assert.Equal(HighlightMode.Selected, b.Highlight);
            Assert.Equal(HighlightMode.Selected, c.Highlight);
            picker.Snap = true;
            // With Snap on, b, 4 px away, shows the Snap highlight, while c, 7 px away, is
            // cleared.
            Harness.Move(canvas, new Point(150, 96), MouseButtons.None);
            Assert.Equal(HighlightMode.Snap, b.Highlight);
            Assert.Equal(HighlightMode.Off, c.Highlight);

            Harness.Move(canvas, new Point(100, 100), MouseButtons.None);
            Harness.Down(canvas, new Point(100, 100));
            // While a is dragged by 4 px, it shows its own highlight and b is no longer
            // highlighted.
            Harness.Move(canvas, new Point(104, 100), MouseButtons.Left);
            Assert.Equal(HighlightMode.OwnHighlight, a.Highlight);
            Assert.Equal(HighlightMode.Off, b.Highlight);
            // Once the drag reaches 30 px, a's highlight is off.
            Harness.Move(canvas, new Point(130, 100), MouseButtons.Left);
            Assert.Equal(HighlightMode.Off, a.Highlight);
        }

        [Fact]
        public void HoldingStillShowsTheProgressThenSelectsWithHold()
        {
            Canvas canvas;
            RecordingShape a, b, c;
            Picker picker = Setup(out canvas, out a, out b, out c);
            picker.ClickHold = true;

            Harness.Down(canvas, new Point(100, 100));
            // The picker itself sits in the feedback layer while the button is held.
            Assert.True(canvas.GetLayer("ClickFeedback").Contains(picker));
            // The hold selection arrives from pumped window messages rather than from a mouse
            // event, so the test pumps for up to five seconds.
            Assert.True(Harness.PumpUntil(delegate { return picker.Log.Count > 0; }));

            // Holding still selects with the hold flag and no query result, and the feedback layer
            // goes away afterwards.
            Assert.Equal(new object[] { "select a hold" }, picker.Log);
            Assert.Null(canvas.GetLayer("ClickFeedback"));
        }

        [Fact]
        public void PolylineEditing()
        {
            using (ExampleForm form = Harness.Open(PolylineEditMode.Append))
            {
                Canvas canvas = form.Chart;
                Route route = form.Route;
                Layer layer = canvas.GetLayer(ExampleForm.RouteLayer);

                // The example route starts with three vertices, so an append drag makes index 3
                // the new end, placed at the release point.
                Harness.Drag(canvas, new Point(700, 100), new Point(710, 110));
                Assert.Equal(4, route.Count);
                Assert.Equal(new Point(710, 110), Harness.Pixel(canvas, route[3]));
                // The new vertex is also added to the route layer as a shape.
                Assert.True(layer.Contains((IShape)route[3]));

                form.Editor.Mode = PolylineEditMode.Prepend;
                Harness.Click(canvas, new Point(50, 500));
                Assert.Equal(new Point(50, 500), Harness.Pixel(canvas, route[0]));

                form.Editor.Mode = PolylineEditMode.Insert;
                Point p1 = Harness.Pixel(canvas, route[1]);
                Point p2 = Harness.Pixel(canvas, route[2]);
                // The click lands 2 px right of the midpoint of segment 1 to 2, so the insert goes
                // between them and becomes index 2.
                Point middle = new Point((p1.X + p2.X) / 2 + 2, (p1.Y + p2.Y) / 2);
                Harness.Click(canvas, middle);
                Assert.Equal(6, route.Count);
                Assert.Equal(middle, Harness.Pixel(canvas, route[2]));

                form.Editor.Mode = PolylineEditMode.Modify;
                // Modify drags the vertex at the press point, here the one just prepended, to the
                // release point.
                Harness.Drag(canvas, new Point(50, 500), new Point(60, 450));
                Assert.Equal(new Point(60, 450), Harness.Pixel(canvas, route[0]));

                form.Editor.Mode = PolylineEditMode.Delete;
                IShape first = (IShape)route[0];
                // Deleting the first vertex leaves five and removes its shape from the layer.
                Harness.Click(canvas, new Point(60, 450));
                Assert.Equal(5, route.Count);
                Assert.False(layer.Contains(first));

                form.Editor.Mode = PolylineEditMode.None;
                // In None mode, clicks on empty space or on a vertex change nothing.
                Harness.Click(canvas, new Point(400, 50));
                Harness.Click(canvas, Harness.Pixel(canvas, route[0]));
                Assert.Equal(5, route.Count);

                form.Editor.Mode = PolylineEditMode.Delete;
                Harness.Move(canvas, new Point(400, 50), MouseButtons.None);
                // Each mode sets its own cursor on a plain mouse move: Delete shows the delete
                // cursor and Modify shows the move cursor.
                Assert.Same(CursorManager.Instance.DeleteCursor, canvas.Cursor);
                form.Editor.Mode = PolylineEditMode.Modify;
                Harness.Move(canvas, new Point(400, 50), MouseButtons.None);
                Assert.Same(CursorManager.Instance.MoveCursor, canvas.Cursor);
            }
        }

        [Fact]
        public void AppendAndPrependNeverRepeatTheirEnd()
        {
            using (ExampleForm form = Harness.Open(PolylineEditMode.Append))
            {
                Route route = form.Route;
                // Clicking the last vertex in Append mode adds nothing.
                Harness.Click(form.Chart, Harness.Pixel(form.Chart, route[2]));
                Assert.Equal(3, route.Count);
                // Clicking the first vertex appends an exact copy of its position, closing the
                // route.
                Harness.Click(form.Chart, Harness.Pixel(form.Chart, route[0]));
                Assert.Equal(4, route.Count);
                Assert.True(route[3].Position.ExactlyEquals(route[0].Position));

                form.Editor.Mode = PolylineEditMode.Prepend;
                // After closing, route[0] is also the end, so a Prepend click on it adds nothing.
                Harness.Click(form.Chart, Harness.Pixel(form.Chart, route[0]));
                Assert.Equal(4, route.Count);
            }
        }

        [Fact]
        public void WithSnapADropSnapsToAVertexAndADeleteTakesAllUnderTheMouse()
        {
            using (ExampleForm form = Harness.Open(PolylineEditMode.Modify))
            {
                Canvas canvas = form.Chart;
                Route route = form.Route;
                form.Editor.Snap = true;
                Point target = Harness.Pixel(canvas, route[1]);

                // Releasing 3 px right of route[1] with Snap on places route[0] exactly on
                // route[1].
                Harness.Drag(canvas, Harness.Pixel(canvas, route[0]), new Point(target.X + 3, target.Y));
                Assert.True(route[0].Position.ExactlyEquals(route[1].Position));
                Point pair = new Point(target.X, target.Y + 40);
                // Dragging the shared pixel 40 px down leaves the two vertices still stacked,
                // which the check after the next drag confirms.
                Harness.Drag(canvas, target, pair);

                form.Editor.Mode = PolylineEditMode.Append;
                Harness.Drag(canvas, pair, new Point(650, 420));
                Assert.True(route[0].Position.ExactlyEquals(route[1].Position));

                form.Editor.Mode = PolylineEditMode.Delete;
                // One Delete click at the stacked pixel removes every vertex under it, and the
                // Waypoint search shows the canvas keeps no more waypoints than the route.
                Harness.Click(canvas, pair);
                Assert.Equal(2, route.Count);
                Assert.Equal(2, canvas.Find(new Layer.TypeSearch(typeof(Waypoint))).Count);
            }
        }
    }
}
