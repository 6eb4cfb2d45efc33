using System.Drawing;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A drawing surface that shows part of the globe: it maps positions to pixels and back.
    /// </summary>
    public interface IGlobeContext
    {
        /// <summary>
        /// The graphics drawn on; the canvas sets it for each paint.
        /// </summary>
        Graphics Graphics { get; set; }

        /// <summary>
        /// The curve that joins positions drawn on this context.
        /// </summary>
        Curve Curve { get; }

        /// <summary>
        /// Edges longer than this are drawn through intermediate positions.
        /// </summary>
        Distance DistortionLimit { get; }

        Point ToDev(GlobePoint pos);

        GlobePoint ToGlobe(Point p);

        /// <summary>
        /// The position under the mouse cursor.
        /// </summary>
        GlobePoint Cursor();

        /// <summary>
        /// True when pixel p lies within radius pixels of pos.
        /// </summary>
        bool InCircle(GlobePoint pos, int radius, Point p);
    }
}
