using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas.InteractionHandlers
{
	/// <summary>
	/// Helpers to find the parts of a polyline nearest to a position.
	/// </summary>
	public abstract class PolylineHelper
	{
		/// <summary>
		/// NearestLine
		/// Find the line that is nearest.
		/// </summary>
		public static int NearestLine(IPolyline polyline, GlobePoint pos, Distance min)
		{
			int nearest = -1;
			// Segment i joins vertices i and i+1, so there are Count-1 segments. Fewer than two
			// vertices give -1.
			int count = polyline.Count - 1;
			IGlobeCalc calc = GlobeCalc.Instance(Curve.GreatCircle);
			for ( int i = 0; i < count; ++i )
			{
				GlobePoint p1 = polyline[i].Position;
				GlobePoint p2 = polyline[i+1].Position;

				// Find nearest vertex
				//
				Distance distance;
				Distance along;
				calc.TrackDistance(p1, p2, pos, out distance, out along);
				
				Distance trackLength = calc.Length(p1, p2);
				
				distance.Abs();

				// Only segments whose projected point lies strictly between their ends count. min
				// shrinks to the best distance found, so it is both the cut-off and the running
				// best.
				if ( along.InNM > 0.0 && along.InNM < trackLength.InNM && distance.InNM < min.InNM )
				{
					nearest = 	i;
					min = 		distance;
				}
			}

			return nearest;
		}

		/// <summary>
		/// NearestVertex
		/// Find the vertex that is nearest.
		/// </summary>
		public static int NearestVertex(IPolyline polyline, GlobePoint pos, Distance min)
		{
			int nearest = -1;
			int	count = polyline.Count;
			IGlobeCalc calc = GlobeCalc.Instance(Curve.GreatCircle);
			for ( int i = 0; i < count; ++i )
			{
				GlobePoint p = polyline[i].Position;

				Distance d = calc.Length(pos, p);
				// Strict less-than: on a tie the lower index wins. -1 is returned if no vertex is
				// nearer than min.
				if ( d.InNM < min.InNM )
				{
					nearest = i;
					min = d;
				}
			}
			return nearest;
		}
	}
}
