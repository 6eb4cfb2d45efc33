/*
 * Tests the canvas layer store and the layers themselves: naming, ordering, swapping and clearing
 * layers, adding and removing shapes with their removal notices, painting that skips disabled
 * layers and survives a throwing shape, and hit searches that honour the Enabled and Findable
 * flags. RecordingShape instances share one log list, so each test checks the order of draw and
 * remove calls by comparing that list with an expected array. Canvases that draw or search come
 * from Harness.Chart with a pixel size and a globe point. VirtualShape is tested through small
 * local mediator and geometry classes that log or answer what the shape asks of them.
 */
using System;
using System.Collections;
using System.Drawing;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.Example;
using Xunit;

namespace Torrimex.Navsuite.UICanvas.Tests
{
    public class LayerTests
    {
        /// <summary>
        /// Joins the layer names in the order GetLayers yields them, which is add order with the
        /// top layer last, so three single-letter layers read as a string such as "abc".
        /// </summary>
        private static string Names(Canvas canvas)
        {
            string names = "";
            foreach (Layer layer in canvas.GetLayers())
                names += layer.Name;
            return names;
        }

        /// <summary>
        /// Indexes follow add order, so "c", added third, sits at index 2, and an unknown name
        /// gives -1. Swapping indexes 0 and 2 turns "abc" into "cba", and swapping "a" and "c" by
        /// name restores "abc" with "c" on top again. After ClearLayers the top index is -1 and
        /// name lookups return null.
        /// </summary>
        [Fact]
        public void LayerStore()
        {
            Canvas canvas = new Canvas();
            canvas.Add(new Layer("a"));
            canvas.Add(new Layer("b"));
            canvas.Add(new Layer("c"));
            Assert.Equal("b", canvas.GetLayer("b").Name);
            Assert.Equal(2, canvas.GetLayerIndex("c"));
            Assert.Equal(-1, canvas.GetLayerIndex("x"));

            canvas.SwapLayers(0, 2);
            Assert.Equal("cba", Names(canvas));
            canvas.SwapLayers("a", "c");
            Assert.Equal("abc", Names(canvas));
            Assert.Equal("c", canvas.TopLayer.Name);

            canvas.ClearLayers();
            Assert.Equal(-1, canvas.TopIndex);
            Assert.Null(canvas.GetLayer("a"));
        }

        /// <summary>
        /// Each layer holds one RecordingShape named like the layer, so the log shows which shapes
        /// were told of removal: removing layer "b" notifies only its shape, and removing an
        /// unknown name changes nothing and does not throw. A new layer "d" lands on top, and
        /// drawing must still log "draw c", showing the layer that sat above the removed one is
        /// still painted.
        /// </summary>
        [Fact]
        public void RemovingAMiddleLayerKeepsTheLayersAboveIt()
        {
            IList log = new ArrayList();
            ChartCanvas canvas = Harness.Chart(50, 50, Harness.Here);
            foreach (string name in new string[] { "a", "b", "c" })
            {
                Layer layer = new Layer(name);
                layer.Add(new RecordingShape(name, log, Harness.Here));
                canvas.Add(layer);
            }

            canvas.Remove("b");
            canvas.Remove("unknown");

            Assert.Equal("ac", Names(canvas));
            Assert.Equal("c", canvas.TopLayer.Name);
            Assert.Equal(new object[] { "remove b" }, log);
            canvas.Add(new Layer("d"));
            Assert.Equal("acd", Names(canvas));
            canvas.DrawToBitmap(new Bitmap(50, 50), new Rectangle(0, 0, 50, 50));
            Assert.True(log.Contains("draw c"));
        }

        /// <summary>
        /// With only layer "a" present, index 1 is out of range just as -1 is, so both index swaps
        /// throw ArgumentException. A null name, or an unknown name on either side of a named swap,
        /// also gives ArgumentException, while a duplicate name gives ApplicationException.
        /// </summary>
        [Fact]
        public void LayerStoreRejectsNullDuplicateAndUnknownNames()
        {
            Canvas canvas = new Canvas();
            canvas.Add(new Layer("a"));
            Assert.Throws<ArgumentException>(delegate { canvas.Add(new Layer(null)); });
            Assert.Throws<ApplicationException>(delegate { canvas.Add(new Layer("a")); });
            Assert.Throws<ArgumentException>(delegate { canvas.SwapLayers("a", "x"); });
            Assert.Throws<ArgumentException>(delegate { canvas.SwapLayers("x", "a"); });
            Assert.Throws<ArgumentException>(delegate { canvas.SwapLayers(0, 1); });
            Assert.Throws<ArgumentException>(delegate { canvas.SwapLayers(-1, 0); });
        }

        /// <summary>
        /// Removing by type drops every RecordingShape still in the layer, here only a, and leaves
        /// the Waypoint, which FindAll then returns alone. Removal by instance, by type and by
        /// Clear each send the shape its remove notice, which is why "remove a" appears twice once
        /// a is re-added and cleared; c has no log, so it adds no entries.
        /// </summary>
        [Fact]
        public void ShapesInALayer()
        {
            IList log = new ArrayList();
            Layer layer = new Layer("shapes");
            RecordingShape a = new RecordingShape("a", log, Harness.Here);
            RecordingShape b = new RecordingShape("b", log, Harness.Here);
            Waypoint c = new Waypoint(Harness.Here);
            layer.Add(a);
            layer.Add(b);
            layer.Add(c);
            Assert.Equal(3, layer.Count);
            Assert.True(layer.Contains(b));

            layer.Remove(b);
            Assert.False(layer.Contains(b));
            Assert.Equal(new object[] { "remove b" }, log);

            layer.Remove(typeof(RecordingShape));
            Assert.Equal(new object[] { c }, layer.FindAll());

            layer.Add(a);
            layer.Clear();
            Assert.Equal(0, layer.Count);
            Assert.Equal(new object[] { "remove b", "remove a", "remove a" }, log);

            layer.Enabled = false;
            layer.Findable = false;
            Assert.False(layer.Enabled || layer.Findable);
        }

        /// <summary>
        /// Null shapes are never stored: Add and Remove each write a trace line naming the layer,
        /// and the count stays 0. The cast selects the shape overload of Remove rather than the one
        /// taking a Type.
        /// </summary>
        [Fact]
        public void NullShapesAreLoggedAndIgnored()
        {
            Layer layer = new Layer("shapes");
            using (TraceCapture trace = new TraceCapture())
            {
                layer.Add(null);
                layer.Remove((IShape)null);
                Assert.Contains("Layer 'shapes': add null", trace.Text);
                Assert.Contains("Layer 'shapes': remove null", trace.Text);
            }
            Assert.Equal(0, layer.Count);
        }

        /// <summary>
        /// Layers paint bottom to top; "hidden" is disabled so h1 never draws, and t2 throws while
        /// drawing. The log still shows t3, so one failing shape does not stop the rest of its
        /// layer. The layer keeps the failure in Error, with Index 1 being t2's position in "top"
        /// and the message being t2's name; a layer whose shapes all drew keeps Error null.
        /// </summary>
        [Fact]
        public void Painting()
        {
            IList log = new ArrayList();
            ChartCanvas canvas = Harness.Chart(50, 50, Harness.Here);
            Layer bottom = new Layer("bottom");
            bottom.Add(new RecordingShape("b1", log, Harness.Here));
            Layer hidden = new Layer("hidden");
            hidden.Add(new RecordingShape("h1", log, Harness.Here));
            hidden.Enabled = false;
            Layer top = new Layer("top");
            RecordingShape broken = new RecordingShape("t2", log, Harness.Here);
            broken.Throws = true;
            top.Add(new RecordingShape("t1", log, Harness.Here));
            top.Add(broken);
            top.Add(new RecordingShape("t3", log, Harness.Here));
            canvas.Add(bottom);
            canvas.Add(hidden);
            canvas.Add(top);

            canvas.DrawToBitmap(new Bitmap(50, 50), new Rectangle(0, 0, 50, 50));

            Assert.Equal(new object[] { "draw b1", "draw t1", "draw t3" }, log);
            Assert.Null(bottom.Error);
            Assert.Equal(1, top.Error.Index);
            Assert.Equal("t2", top.Error.Exception.Message);
        }

        /// <summary>
        /// over sits at the globe point of pixel (103, 100), which the InCircle checks place within
        /// radius 4 but not 2 of Harness.Here, yet a search at Harness.Here still hits it. Find
        /// lists the top layer first and, within it, the later-added over before under; FindFirst
        /// takes the first hit, while FindNearest picks under, lying exactly on the point. Turning
        /// off Findable on upper, then Enabled on lower, empties position searches, but a
        /// TypeSearch still counts all three waypoints.
        /// </summary>
        [Fact]
        public void FindingShapes()
        {
            ChartCanvas canvas = Harness.Chart(200, 200, Harness.Here);
            GlobePoint near = canvas.GetContext().ToGlobe(new Point(103, 100));
            Waypoint low = new Waypoint(Harness.Here);
            Waypoint under = new Waypoint(Harness.Here);
            Waypoint over = new Waypoint(near);
            Layer lower = new Layer("lower");
            lower.Add(low);
            Layer upper = new Layer("upper");
            upper.Add(under);
            upper.Add(over);
            upper.Add(new OrientationRings());
            canvas.Add(lower);
            canvas.Add(upper);

            Assert.Equal(new object[] { over, under, low }, canvas.Find(Harness.Here));
            Assert.Same(over, canvas.FindFirst(Harness.Here));
            Assert.Same(under, canvas.FindNearest(Harness.Here));
            Assert.Equal(3, canvas.Find(new Layer.TypeSearch(typeof(Waypoint))).Count);
            Layer found;
            Assert.IsType<OrientationRings>(canvas.FindFirst(new Layer.TypeSearch(typeof(OrientationRings)), out found));
            Assert.Same(upper, found);
            Assert.True(canvas.Contains(near));
            Assert.False(canvas.Contains(new GlobePoint(53.0, 4.0)));
            Assert.True(canvas.InCircle(Harness.Here, 4, new Point(103, 100)));
            Assert.False(canvas.InCircle(Harness.Here, 2, new Point(103, 100)));

            upper.Findable = false;
            Assert.Equal(new object[] { low }, canvas.Find(Harness.Here));
            lower.Enabled = false;
            Assert.Null(canvas.FindFirst(Harness.Here));
            Assert.Null(canvas.FindNearest(Harness.Here));
            Assert.Equal(3, canvas.Find(new Layer.TypeSearch(typeof(Waypoint))).Count);
        }

        /// <summary>
        /// Logs only the remove and update calls a VirtualShape makes, keyed by the shape's id; the
        /// other members do nothing.
        /// </summary>
        private class Mediator : IShapeMediator
        {
            public IList Log = new ArrayList();

            public void Initialize(object implementation) { }
            public void Remove(string id) { Log.Add("remove " + id); }
            public void Update(string id, IGeometry geom, IGlobeContext ctx) { Log.Add("update " + id); }
            public void Show(string id, bool visible) { }
            public void RemoveAll() { }
        }

        /// <summary>
        /// Hit test that matches only a point exactly equal to Harness.Here, so GlobePoint.Zero
        /// misses.
        /// </summary>
        private class Geometry : IGeometry
        {
            public void Draw(IGlobeContext g) { }
            public bool Contains(GlobePoint pos) { return pos.ExactlyEquals(Harness.Here); }
        }

        /// <summary>
        /// Virtual shape with id "buoy" that reports to the given mediator and supplies the
        /// geometry above.
        /// </summary>
        private class Buoy : VirtualShape
        {
            public Buoy(IShapeMediator mediator) : base(mediator, "buoy") { }
            protected override IGeometry GetGeometry() { return new Geometry(); }
        }

        /// <summary>
        /// Has no mediator and no GetGeometry override; the test shows its Contains is false even
        /// at Harness.Here.
        /// </summary>
        private class Unshaped : VirtualShape
        {
            public Unshaped() : base(null, "unshaped") { }
        }

        /// <summary>
        /// The first Draw sends an update and the second, with nothing changed, does not; SetDirty
        /// makes the third Draw update again, giving two "update buoy" entries. Removing the shape
        /// from its layer then sends "remove buoy" to the mediator.
        /// </summary>
        [Fact]
        public void VirtualShapes()
        {
            Mediator mediator = new Mediator();
            Buoy buoy = new Buoy(mediator);
            Layer layer = new Layer("virtual");
            layer.Add(buoy);

            layer.Draw(null);
            layer.Draw(null);
            buoy.SetDirty();
            layer.Draw(null);
            Assert.True(buoy.Contains(null, Harness.Here));
            Assert.False(buoy.Contains(null, GlobePoint.Zero));
            Assert.False(new Unshaped().Contains(null, Harness.Here));
            layer.Remove(buoy);

            Assert.Equal(new object[] { "update buoy", "update buoy", "remove buoy" }, mediator.Log);
        }
    }
}
