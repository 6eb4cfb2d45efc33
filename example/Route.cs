/*
 * Keeps waypoints in an ordered list that the polyline editor changes through the insert, remove
 * and reverse methods. It draws one leg for each pair of neighbouring vertices, and because it is
 * never picked, clicks fall through to the waypoints.
 */
using System.Collections;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.UICanvas.InteractionHandlers;

namespace Torrimex.Navsuite.UICanvas.Example
{
    /// <summary>
    /// A route: a polyline of waypoints whose legs are drawn through the context.
    /// </summary>
    public class Route : IPolyline
    {
        /// <summary>
        /// Holds IPosition items in route order; every index in the indexers and edit methods is a
        /// position in this list.
        /// </summary>
        private readonly ArrayList _Vertices = new ArrayList();
        private HighlightMode _Highlight;
        private string _Label;

        public IPosition Create(GlobePoint pos)
        {
            return new Waypoint(pos);
        }

        public void Prepend(IPosition v)
        {
            _Vertices.Insert(0, v);
        }

        public void Append(IPosition v)
        {
            _Vertices.Add(v);
        }

        public void Insert(int index, IPosition v)
        {
            _Vertices.Insert(index, v);
        }

        public int Count
        {
            get { return _Vertices.Count; }
        }

        public void Remove(int index)
        {
            _Vertices.RemoveAt(index);
        }

        public void Reverse()
        {
            _Vertices.Reverse();
        }

        public IPosition[] Vertices
        {
            // Returns a new array, so changing it leaves the route as it is.
            get { return (IPosition[])_Vertices.ToArray(typeof(IPosition)); }
        }

        public IPosition this[int index]
        {
            get { return (IPosition)_Vertices[index]; }
        }

        public int this[IPosition v]
        {
            // Gives -1 when v is not a vertex of this route.
            get { return _Vertices.IndexOf(v); }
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
            // The context's settings are saved before the pen is changed and restored after
            // drawing, so later shapes keep their own pen.
            IGraphicsSettings settings = gdi.Save();
            gdi.Pen = gdi.GetSharedPen(ChartCanvas.RouteColor);
            // Starts at 1 to draw the leg from each vertex's predecessor: three waypoints give two
            // legs, and zero or one give none.
            for (int i = 1; i < _Vertices.Count; ++i)
            {
                gdi.DrawLine(this[i - 1].Position, this[i].Position, -1);
            }
            gdi.Restore(settings);
        }

        // The legs are not picked: a click near one is for inserting a vertex
        public bool Contains(IGlobeContext g, GlobePoint pos)
        {
            return false;
        }

        public void Move(GlobePoint pos)
        {
        }

        public void OnRemove()
        {
        }
    }
}
