using System.Drawing;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// Helpers for fitting and clipping points and rectangles.
	/// </summary>
	public static class RectUtils
	{
		/// <summary>
		/// Return a location for the rectangle innerPoint,innerSize to fit into 
		/// the rectangle outerPoint,outerSize. Nothing of inner is clipped.
		/// </summary>
		public static Point Fit(Size outerSize, Point innerPoint, Size innerSize)
		{
			return Fit(Point.Empty, outerSize, innerPoint, innerSize);
		}

		/// <summary>
		/// Return a location for the rectangle innerPoint,innerSize to fit into 
		/// the rectangle outerPoint,outerSize. Nothing of inner is clipped.
		/// </summary>
		public static Point Fit(Point outerPoint, Size outerSize, Point innerPoint, Size innerSize)
		{
			// Example: outer X 0 and width 100, inner width 30 at X 90, gives xMax 70, so X
			// becomes 70. If inner is wider than outer, one edge is aligned and the other
			// overhangs.
			if ( innerPoint.X < outerPoint.X )
			{
				innerPoint.X = outerPoint.X;
			}
			else
			{
				int xMax = outerPoint.X + outerSize.Width - innerSize.Width;
				if ( innerPoint.X > xMax ) innerPoint.X = xMax;
			}
			if ( innerPoint.Y < outerPoint.Y )
			{
				innerPoint.Y = outerPoint.Y;
			}
			else
			{
				int yMax = outerPoint.Y + outerSize.Height - innerSize.Height;
				if ( innerPoint.Y > yMax ) innerPoint.Y = yMax;
			}
			return innerPoint;
		}

		public static Point Fit(Rectangle outer, Rectangle inner)
		{
			return Fit(outer.Location, outer.Size, inner.Location, inner.Size);
		}

		public static Point Clip(Rectangle outer, Point point)
		{
			// Right and Bottom are X+Width and Y+Height, one past the last pixel. With outer
			// (0,0,100,50), point (120,-5) clips to (100,0).
			if ( point.X > outer.Right ) point.X = outer.Right;
			else if ( point.X < outer.Left ) point.X = outer.Left;
			if ( point.Y > outer.Bottom ) point.Y = outer.Bottom;
			else if ( point.Y < outer.Top ) point.Y = outer.Top;
			return point;
		}
	}
}
