using System;
using System.Collections;
using System.Drawing;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// Makes the pixel polygons that a globe context draws.
    /// </summary>
    public class PolygonFactory
    {
        private readonly IGlobeContext _Context;

        /// <summary>
        /// 
        /// </summary>
        public PolygonFactory(IGlobeContext context)
        {
            _Context = context;
        }

        /// <summary>
        /// The pixels of the given positions.
        /// </summary>
        public Point[] ToPointArray(GlobePoint[] positions)
        {
            Point[] points = new Point[positions.Length];
            for (int i = 0; i < positions.Length; ++i)
            {
                points[i] = _Context.ToDev(positions[i]);
            }
            return points;
        }

        /// <summary>
        /// n pixels round the circle about center, on the context's curve.
        /// </summary>
        public Point[] PseudoCircle(GlobePoint center, Distance radius, int n)
        {
            IGlobeCalc calc = GlobeCalc.Instance(_Context.Curve);
            GlobePoint[] circle = new GlobePoint[n];
            for (int i = 0; i < n; ++i)
            {
                circle[i] = calc.Travel(center, Angle.Rad(2 * Math.PI * i / n), radius);
            }
            return ToPointArray(circle);
        }

        /// <summary>
        /// The polygon with positions added along each edge (the closing one too)
        /// that is longer than the context's distortion limit.
        /// </summary>
        public GlobePoint[] RefinePolygon(GlobePoint[] polygon)
        {
            IGlobeCalc calc = GlobeCalc.Instance(_Context.Curve);
            double limit = _Context.DistortionLimit.InMeters;
            ArrayList refined = new ArrayList();
            for (int i = 0; i < polygon.Length; ++i)
            {
                GlobePoint a = polygon[i];
                GlobePoint b = polygon[(i + 1) % polygon.Length];
                refined.Add(a);
                refined.AddRange(calc.IntermediatePositions(a, b, (int)(calc.Length(a, b).InMeters / limit), false));
            }
            return (GlobePoint[])refined.ToArray(typeof(GlobePoint));
        }
    }
}
