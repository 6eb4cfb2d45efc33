using System;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// Calculations on a spherical earth on which a minute of arc of a great circle
    /// is one nautical mile. Instance(curve) gives the calculator of each curve.
    /// </summary>
    public abstract class GlobeCalc : IGlobeCalc
    {
        #region Fields

        /// <summary>
        /// Radius of the sphere in metres.
        /// </summary>
        protected const double EarthRadius = Distance.MetersPerNM * 60.0 * 180.0 / Math.PI;

        // One calculator per curve, in the order of the Curve enumeration
        private static readonly IGlobeCalc[] _Calcs = new IGlobeCalc[]
        {
            new RhumbLineCalc(),
            new GreatCircleCalc(),
            new NationalGridCalc()
        };

        #endregion

        #region Instances

        /// <summary>
        /// The calculator of the given curve.
        /// </summary>
        public static IGlobeCalc Instance(Curve curve)
        {
            return _Calcs[(int)curve];
        }

        #endregion

        #region IGlobeCalc methods

        public abstract Distance Length(GlobePoint a, GlobePoint b);

        public abstract Angle Course(GlobePoint a, GlobePoint b);

        public abstract GlobePoint Travel(GlobePoint from, Angle course, Distance distance);

        /// <summary>
        /// Travels from a towards b on its course; n of 0 or less gives no inner points.
        /// </summary>
        public GlobePoint[] IntermediatePositions(GlobePoint a, GlobePoint b, int n, bool ends)
        {
            if (n < 0)
                n = 0;

            int first = ends ? 1 : 0;
            GlobePoint[] result = new GlobePoint[n + 2 * first];
            Angle course = Course(a, b);
            double length = Length(a, b).InMeters;
            for (int i = 1; i <= n; ++i)
            {
                result[first + i - 1] = Travel(a, course, Distance.Meters(length * i / (n + 1)));
            }
            if (ends)
            {
                result[0] = a;
                result[n + 1] = b;
            }
            return result;
        }

        /// <summary>
        /// Track distances in the plane of the curve's length and course from a.
        /// </summary>
        public virtual void TrackDistance(GlobePoint a, GlobePoint b, GlobePoint p, out Distance crossTrack, out Distance alongTrack)
        {
            double d = Length(a, p).InMeters;
            double angle = Course(a, p).InRad - Course(a, b).InRad;
            crossTrack = Distance.Meters(d * Math.Sin(angle));
            alongTrack = Distance.Meters(d * Math.Cos(angle));
        }

        #endregion

        #region Helpers

        protected static double ToRad(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        protected static double ToDeg(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        /// <summary>
        /// A longitude difference in radians, brought into -pi..pi.
        /// </summary>
        protected static double WrapLon(double radians)
        {
            return Math.IEEERemainder(radians, 2 * Math.PI);
        }

        /// <summary>
        /// A course from the radians of atan2, brought into 0..2pi.
        /// </summary>
        protected static Angle ToCourse(double radians)
        {
            return Angle.Rad(radians < 0 ? radians + 2 * Math.PI : radians);
        }

        /// <summary>
        /// A position from radians, the longitude brought into -180..180.
        /// </summary>
        protected static GlobePoint ToPoint(double lat, double lon)
        {
            return new GlobePoint(ToDeg(lat), ToDeg(WrapLon(lon)));
        }

        #endregion
    }
}
