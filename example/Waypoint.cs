/*
 * Draws a route vertex as a circle of fixed pixel size, with its outline and fill chosen by its
 * highlight mode. Its hit test is done in pixels, and Move replaces its position. A route that
 * holds this same object follows that move.
 */
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;

namespace Torrimex.Navsuite.UICanvas.Example
{
    /// <summary>
    /// A vertex of a route: a small circle, drawn after its highlight.
    /// </summary>
    public class Waypoint : IFeedbackShape, IPosition
    {
        public const int Radius = 6; // pixels

        private GlobePoint _Position;
        private HighlightMode _Highlight;
        private string _Label;

        public Waypoint(GlobePoint position)
        {
            _Position = position;
        }

        public GlobePoint Position
        {
            get { return _Position; }
        }

        public HighlightMode Highlight
        {
            get { return _Highlight; }
            set { _Highlight = value; }
        }

        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }

        public void Draw(IGlobeContext g)
        {
            GdiContext gdi = (GdiContext)g;
            IGraphicsSettings settings = gdi.Save();
            // These are the defaults for every highlight mode that the switch does not name:
            // highlight outline, vertex fill.
            int pen = ChartCanvas.HighlightColor;
            int brush = ChartCanvas.VertexColor;
            switch (_Highlight)
            {
                // When it is not highlighted, the outline takes the route's colour, so it matches
                // the legs.
                case HighlightMode.Off:
                    pen = ChartCanvas.RouteColor;
                    break;
                case HighlightMode.Snap:
                    pen = ChartCanvas.SnapColor;
                    break;
                // A vertex that is moving or highlighting itself keeps the highlight outline and
                // takes the moving fill.
                case HighlightMode.Moving:
                case HighlightMode.OwnHighlight:
                    brush = ChartCanvas.MovingColor;
                    break;
            }
            gdi.Pen = gdi.GetSharedPen(pen);
            gdi.Brush = gdi.GetSharedBrush(brush);
            gdi.DrawCircle(_Position, Radius);
            gdi.Restore(settings);
        }

        public bool Contains(IGlobeContext g, GlobePoint pos)
        {
            // Converts pos to a pixel and tests it against the circle, so a vertex can be picked
            // within 6 pixels at any map scale.
            return g.InCircle(_Position, Radius, g.ToDev(pos));
        }

        public void Move(GlobePoint pos)
        {
            _Position = pos;
        }

        public void OnRemove()
        {
        }
    }
}
