namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// An angle; courses are measured clockwise from true north.
    /// </summary>
    public struct Angle
    {
        #region Fields

        /// <summary>
        /// The angle 0 (north).
        /// </summary>
        public static readonly Angle Zero = new Angle(0);

        private readonly double _Rad;

        #endregion

        #region Constructors

        private Angle(double rad)
        {
            _Rad = rad;
        }

        /// <summary>
        /// An angle of the given number of radians.
        /// </summary>
        public static Angle Rad(double rad)
        {
            return new Angle(rad);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The angle in radians.
        /// </summary>
        public double InRad
        {
            get { return _Rad; }
        }

        #endregion
    }
}
