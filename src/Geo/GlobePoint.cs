namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A position on the globe: latitude and longitude in degrees,
    /// north and east positive.
    /// </summary>
    public struct GlobePoint
    {
        #region Fields

        /// <summary>
        /// The position at latitude 0, longitude 0.
        /// </summary>
        public static readonly GlobePoint Zero = new GlobePoint(0, 0);

        private readonly double _Lat;
        private readonly double _Lon;

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lat">Latitude in degrees, north positive.</param>
        /// <param name="lon">Longitude in degrees, east positive.</param>
        public GlobePoint(double lat, double lon)
        {
            _Lat = lat;
            _Lon = lon;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Latitude in degrees.
        /// </summary>
        public double Lat
        {
            get { return _Lat; }
        }

        /// <summary>
        /// Longitude in degrees.
        /// </summary>
        public double Lon
        {
            get { return _Lon; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when both coordinates are the same to the last bit.
        /// </summary>
        public bool ExactlyEquals(GlobePoint other)
        {
            return _Lat == other._Lat && _Lon == other._Lon;
        }

        #endregion
    }
}
