using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// The rhumb line (loxodrome): the way that keeps a constant course.
    /// </summary>
    internal sealed class RhumbLineCalc : GlobeCalc
    {
        public override Distance Length(GlobePoint a, GlobePoint b)
        {
            double dLat = ToRad(b.Lat - a.Lat);
            double dLon = WrapLon(ToRad(b.Lon - a.Lon));
            double q = Stretch(ToRad(a.Lat), ToRad(b.Lat));
            return Distance.Meters(Math.Sqrt(dLat * dLat + q * q * dLon * dLon) * EarthRadius);
        }

        public override Angle Course(GlobePoint a, GlobePoint b)
        {
            double dLon = WrapLon(ToRad(b.Lon - a.Lon));
            return ToCourse(Math.Atan2(dLon, Mercator(ToRad(b.Lat)) - Mercator(ToRad(a.Lat))));
        }

        public override GlobePoint Travel(GlobePoint from, Angle course, Distance distance)
        {
            double arc = distance.InMeters / EarthRadius;
            double lat1 = ToRad(from.Lat);
            double lat2 = lat1 + arc * Math.Cos(course.InRad);
            double dLon = arc * Math.Sin(course.InRad) / Stretch(lat1, lat2);
            return ToPoint(lat2, ToRad(from.Lon) + dLon);
        }

        // The Mercator ordinate of a latitude
        private static double Mercator(double lat)
        {
            return Math.Log(Math.Tan(Math.PI / 4 + lat / 2));
        }

        // The ratio of latitude change to Mercator change; cos(lat) on an east-west line
        private static double Stretch(double lat1, double lat2)
        {
            double dPsi = Mercator(lat2) - Mercator(lat1);
            return Math.Abs(dPsi) > 1e-12 ? (lat2 - lat1) / dPsi : Math.Cos(lat1);
        }
    }
}
