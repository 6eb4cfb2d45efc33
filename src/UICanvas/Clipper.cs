/*
 * Clips line segments to an axis-aligned rectangle using the Liang–Barsky parametric method, and
 * tests whether points lie inside that rectangle. Clip2D narrows a parameter interval [tE, tL]
 * along the segment by calling ClipT once per edge, then rewrites the endpoints in place. The
 * Point overload converts to doubles, delegates to the double overload, and rounds the results
 * back.
 */
using System.Drawing;

namespace Torrimex.Navsuite.UICanvas
{
    /// <summary>
    ///   Finds out if a point is located inside or outside a given rectangle. <br></br>
    ///   Is also clips a line against that rectangle.
    /// </summary>
    public class Clipper
    {
        private double _Xmin;
        private double _Ymin;
        private double _Xmax;
        private double _Ymax;

		/// <summary>
		/// 
		/// </summary>
        public Clipper(double xmin, double ymin, double xmax, double ymax)
        {
            // Min equal to max is accepted, which gives a zero-width or zero-height rectangle.
            if (xmin > xmax || ymin > ymax)
                throw new System.ArgumentException("invalid clipping rectangle");

            _Xmin = xmin;
            _Ymin = ymin;
            _Xmax = xmax;
            _Ymax = ymax;
        }
		/// <summary>
		/// 
		/// </summary>
		public bool Clip2D(ref Point p0, ref Point p1)
        {
            double x0 = p0.X;
            double y0 = p0.Y;
            double x1 = p1.X;
            double y1 = p1.Y;

            bool ok = Clip2D(ref x0, ref y0, ref x1, ref y1);

            // Convert.ToInt32 rounds halves to the even integer, so 2.5 becomes 2. The points are
            // written back even when the result is false, but they change only when the segment is
            // visible.
            p0.X = System.Convert.ToInt32(x0);
            p0.Y = System.Convert.ToInt32(y0);
            p1.X = System.Convert.ToInt32(x1);
            p1.Y = System.Convert.ToInt32(y1);
            return ok;
        }
		/// <summary>
		/// 
		/// </summary>
		public bool Clip2D(ref double x0, ref double y0, ref double x1, ref double y1)
        {
            double dx = x1 - x0;
            double dy = y1 - y0;
            bool lineIsVisible = false;

            // A zero-length segment cannot be parameterised, so it is visible only when its single
            // point is inside. An outside point falls through to the else branch, where ClipT
            // rejects it at the edge it lies beyond.
            if (dx == 0 && dy == 0 && IsInside(x0, y0))
            {
                lineIsVisible = true;
            }
            else
            {
                double tE = 0;
                double tL = 1;

                // Example with the box 0..10 on both axes and the segment (-5,5) to (5,5): the
                // left edge gives t = 5/10 = 0.5, which raises tE to 0.5. The right edge gives
                // 1.5, which leaves tL at 1. Both y edges have zero denominators with non-positive
                // numerators, so they pass. The result is x0 = -5 + 0.5*10 = 0.
                if (ClipT(dx, _Xmin - x0, ref tE, ref tL) &&
                    ClipT(-dx, x0 - _Xmax, ref tE, ref tL) &&
                    ClipT(dy, _Ymin - y0, ref tE, ref tL) &&
                    ClipT(-dy, y0 - _Ymax, ref tE, ref tL))
                {
                    lineIsVisible = true;

                    // The far end is clipped first because both updates read the original x0 and
                    // y0.
                    if (tL < 1)
                    {
                        x1 = x0 + tL * dx;
                        y1 = y0 + tL * dy;
                    }
                    if (tE > 0)
                    {
                        x0 = x0 + tE * dx;
                        y0 = y0 + tE * dy;
                    }
                }
            }
            return lineIsVisible;
        }

		/// <summary>
		/// 
		/// </summary>
		public bool IsInside(Point p)
        {
            return IsInside(p.X, p.Y);
        }

		/// <summary>
		/// 
		/// </summary>
		public bool IsInside(double x, double y)
        {
            return x >= _Xmin && x <= _Xmax && y >= _Ymin && y <= _Ymax;
        }

        /// <summary>
        /// Narrows [tE, tL] for one edge and returns false once the interval is empty. A positive
        /// denom means the segment enters across this edge, so the ratio raises the entry bound. A
        /// negative denom means the segment leaves, so the ratio lowers the exit bound.
        /// </summary>
        private bool ClipT(double denom, double num, ref double tE, ref double tL)
        {
            double tx;

            if (denom > 0)
            {
                tx = num / denom;
                if (tx > tL)
                    return false;
                if (tx > tE)
                    tE = tx;
            }
            else if (denom < 0)
            {
                tx = num / denom;
                if (tx < tE)
                    return false;
                if (tx < tL)
                    tL = tx;
            }
            else if (num > 0)
            {
                // A zero denom means the segment is parallel to the edge. A positive num then puts
                // the whole segment outside.
                return false;
            }
            return true;
        }
    }
}
