/*
 * Does great-circle calculations on the sphere of GlobeCalc's EarthRadius. Length and cross-track
 * distance come from the central angle of Arc, scaled by that radius. Course and Travel use the
 * spherical forward-azimuth and destination formulas. Travel's longitude is wrapped by ToPoint.
 */
using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// The great circle: the shortest way between two positions on the sphere.
    /// </summary>
    internal sealed class GreatCircleCalc : GlobeCalc
    {
        public override Distance Length(GlobePoint a, GlobePoint b)
        {
            // Example: two positions 1° apart on a meridian give an arc of 1° in radians, and the
            // length is 1852 × 60 = 111120 m.
            return Distance.Meters(Arc(a, b) * EarthRadius);
        }

        public override Angle Course(GlobePoint a, GlobePoint b)
        {
            double lat1 = ToRad(a.Lat);
            double lat2 = ToRad(b.Lat);
            double dLon = ToRad(b.Lon - a.Lon);
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            // ToCourse brings atan2's -pi..pi into 0..2pi. Going due east on the equator gives y >
            // 0 and x = 0, so the course is pi/2.
            return ToCourse(Math.Atan2(y, x));
        }

        public override GlobePoint Travel(GlobePoint from, Angle course, Distance distance)
        {
            double lat1 = ToRad(from.Lat);
            double arc = distance.InMeters / EarthRadius;
            double c = course.InRad;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(arc) + Math.Cos(lat1) * Math.Sin(arc) * Math.Cos(c));
            double dLon = Math.Atan2(Math.Sin(c) * Math.Sin(arc) * Math.Cos(lat1),
                                     Math.Cos(arc) - Math.Sin(lat1) * Math.Sin(lat2));
            return ToPoint(lat2, ToRad(from.Lon) + dLon);
        }

        /// <summary>
        /// Spherical cross-track and along-track distances.
        /// </summary>
        public override void TrackDistance(GlobePoint a, GlobePoint b, GlobePoint p, out Distance crossTrack, out Distance alongTrack)
        {
            double arc = Arc(a, p);
            double angle = Course(a, p).InRad - Course(a, b).InRad;
            // The sign follows angle: it is positive when p lies clockwise of b seen from a, that
            // is, to the right of the track.
            crossTrack = Distance.Meters(Math.Asin(Math.Sin(arc) * Math.Sin(angle)) * EarthRadius);
            // This is measured from a along the great circle to b. Atan2 keeps the sign, so it is
            // negative when p lies behind a.
            alongTrack = Distance.Meters(Math.Atan2(Math.Sin(arc) * Math.Cos(angle), Math.Cos(arc)) * EarthRadius);
        }

        // The central angle between a and b (haversine)
        private static double Arc(GlobePoint a, GlobePoint b)
        {
            double sinLat = Math.Sin(ToRad(b.Lat - a.Lat) / 2);
            double sinLon = Math.Sin(ToRad(b.Lon - a.Lon) / 2);
            double h = sinLat * sinLat + Math.Cos(ToRad(a.Lat)) * Math.Cos(ToRad(b.Lat)) * sinLon * sinLon;
            // The atan2 form of the haversine formula gives the central angle in radians from h.
            return 2 * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
        }
    }
}
