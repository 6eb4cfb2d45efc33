/*
 * Builds the example window: it creates the palette, fills the chart canvas with a rings layer and
 * a route layer of three waypoints, and hands editing to a PolylineIH. The view handler holds an
 * "Edit" view whose interaction handler is the editor, so input on the canvas reaches the editor
 * through that view. The route and the route layer share the same waypoint objects.
 */
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;

namespace Torrimex.Navsuite.UICanvas.Example
{
    /// <summary>
    /// A window with a chart canvas: orientation rings under a route of three
    /// waypoints, which a PolylineIH edits in the given mode.
    /// </summary>
    public class ExampleForm : Form
    {
        public const string RingsLayer = "Rings";
        public const string RouteLayer = "Route";

        private readonly ChartCanvas _Canvas;
        private readonly Route _Route;
        private readonly ViewHandler _ViewHandler;
        private readonly PolylineIH _Editor;

        public ExampleForm(PolylineEditMode mode)
        {
            Text = "UICanvas example: " + mode;
            ClientSize = new Size(800, 600);

            // The palette is created and selected before the canvas is built, because the canvas's
            // pens and brushes are made from it.
            ChartCanvas.CreatePalette();
            _Canvas = new ChartCanvas();
            _Canvas.Dock = DockStyle.Fill;
            Controls.Add(_Canvas);
            // The view's centre is the middle waypoint, so the whole route is in sight at the
            // start.
            _Canvas.SetView(250, new GlobePoint(52.0, 4.0), Angle.Zero);

            Layer rings = new Layer(RingsLayer);
            rings.Add(new OrientationRings());
            _Canvas.Add(rings);

            Layer routeLayer = new Layer(RouteLayer);
            _Canvas.Add(routeLayer);
            _Route = new Route();
            AddWaypoint(routeLayer, 51.8, 3.7);
            AddWaypoint(routeLayer, 52.0, 4.0);
            AddWaypoint(routeLayer, 52.15, 4.35);

            _ViewHandler = new ViewHandler(_Canvas);
            _Canvas.SetViewHandler(_ViewHandler);
            // The editor is told the layer by name; the route's waypoints are the shapes added to
            // that layer.
            _Editor = new PolylineIH(_Route, RouteLayer);
            _Editor.Mode = mode;
            _Editor.MouseOver = true;
            AppView view = new AppView("Edit");
            view.InteractionHandler = _Editor;
            _ViewHandler.Push(view);
        }

        /// <summary>
        /// The one Waypoint object goes both into the route's vertex list and into the layer, so
        /// moving it in the layer also moves the route's vertex.
        /// </summary>
        private void AddWaypoint(Layer layer, double lat, double lon)
        {
            IPosition waypoint = _Route.Create(new GlobePoint(lat, lon));
            _Route.Append(waypoint);
            layer.Add((IShape)waypoint);
        }

        public ChartCanvas Chart
        {
            get { return _Canvas; }
        }

        public Route Route
        {
            get { return _Route; }
        }

        public ViewHandler Views
        {
            get { return _ViewHandler; }
        }

        public PolylineIH Editor
        {
            get { return _Editor; }
        }

        protected override void Dispose(bool disposing)
        {
            // The view handler is disposed only on an explicit dispose, not from the finalizer.
            if (disposing)
                _ViewHandler.Dispose();
            base.Dispose(disposing);
        }
    }
}
