namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// Distances, courses and positions along one curve on the globe.
    /// </summary>
    public interface IGlobeCalc
    {
        /// <summary>
        /// The length of the curve from a to b.
        /// </summary>
        Distance Length(GlobePoint a, GlobePoint b);

        /// <summary>
        /// The true course from a towards b, clockwise from north.
        /// </summary>
        Angle Course(GlobePoint a, GlobePoint b);

        /// <summary>
        /// The position reached from 'from' along the curve with the given course.
        /// </summary>
        GlobePoint Travel(GlobePoint from, Angle course, Distance distance);

        /// <summary>
        /// n positions evenly spaced between a and b along the curve,
        /// with a and b at either end when ends is true.
        /// </summary>
        GlobePoint[] IntermediatePositions(GlobePoint a, GlobePoint b, int n, bool ends);

        /// <summary>
        /// The distance of p off the track a to b (positive to the right of it), and
        /// the distance from a along the track to the foot point (negative behind a).
        /// </summary>
        void TrackDistance(GlobePoint a, GlobePoint b, GlobePoint p, out Distance crossTrack, out Distance alongTrack);
    }
}
