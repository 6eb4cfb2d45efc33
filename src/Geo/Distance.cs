namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A distance on the globe; a cross-track distance may be negative.
    /// </summary>
    public struct Distance
    {
        #region Fields

        /// <summary>
        /// Metres in one nautical mile.
        /// </summary>
        public const double MetersPerNM = 1852.0;

        private double _Meters;

        #endregion

        #region Constructors

        private Distance(double meters)
        {
            _Meters = meters;
        }

        /// <summary>
        /// A distance of the given number of nautical miles.
        /// </summary>
        public static Distance NM(double nm)
        {
            return new Distance(nm * MetersPerNM);
        }

        /// <summary>
        /// A distance of the given number of kilometres.
        /// </summary>
        public static Distance KM(double km)
        {
            return new Distance(km * 1000.0);
        }

        /// <summary>
        /// A distance of the given number of metres.
        /// </summary>
        public static Distance Meters(double meters)
        {
            return new Distance(meters);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The distance in nautical miles.
        /// </summary>
        public double InNM
        {
            get { return _Meters / MetersPerNM; }
        }

        /// <summary>
        /// The distance in metres.
        /// </summary>
        public double InMeters
        {
            get { return _Meters; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Makes this distance non-negative, in place.
        /// </summary>
        public void Abs()
        {
            _Meters = System.Math.Abs(_Meters);
        }

        #endregion
    }
}
