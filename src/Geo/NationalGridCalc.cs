using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A flat local grid: metres east and north, scaled at the mean latitude of the
    /// two positions. Good for small areas only.
    /// </summary>
    internal sealed class NationalGridCalc : GlobeCalc
    {
        public override Distance Length(GlobePoint a, GlobePoint b)
        {
            double east, north;
            Offsets(a, b, out east, out north);
            return Distance.Meters(Math.Sqrt(east * east + north * north));
        }

        public override Angle Course(GlobePoint a, GlobePoint b)
        {
            double east, north;
            Offsets(a, b, out east, out north);
            return ToCourse(Math.Atan2(east, north));
        }

        public override GlobePoint Travel(GlobePoint from, Angle course, Distance distance)
        {
            double lat1 = ToRad(from.Lat);
            double lat2 = lat1 + distance.InMeters * Math.Cos(course.InRad) / EarthRadius;
            double dLon = distance.InMeters * Math.Sin(course.InRad) / (EarthRadius * Math.Cos((lat1 + lat2) / 2));
            return ToPoint(lat2, ToRad(from.Lon) + dLon);
        }

        // Metres east and north from a to b on the grid
        private static void Offsets(GlobePoint a, GlobePoint b, out double east, out double north)
        {
            north = ToRad(b.Lat - a.Lat) * EarthRadius;
            east = WrapLon(ToRad(b.Lon - a.Lon)) * EarthRadius * Math.Cos(ToRad(a.Lat + b.Lat) / 2);
        }
    }
}
