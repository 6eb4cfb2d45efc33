/*
 * Holds the curve, font, pen, brush and arrow used for drawing, as a plain record of properties
 * that can be read and set.
 */
using System.Drawing;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A set of drawing settings, e.g. saved from a context to be restored later.
    /// </summary>
    public class GraphicsSettings : IGraphicsSettings
    {
        #region Fields

        private Curve _Curve;
        private Font _Font;
        private Pen _Pen;
        private Brush _Brush;
        private ArrowParam _Arrow;

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        public GraphicsSettings(Curve curve, Font font, Pen pen, Brush brush, ArrowParam arrow)
        {
            // Only references are stored, so the Font, Pen, Brush and ArrowParam objects are
            // shared with the caller.
            _Curve = curve;
            _Font = font;
            _Pen = pen;
            _Brush = brush;
            _Arrow = arrow;
        }

        /// <summary>
        /// A copy of the given settings.
        /// </summary>
        public GraphicsSettings(IGraphicsSettings settings)
            : this(settings.Curve, settings.Font, settings.Pen, settings.Brush, settings.Arrow)
        {
        }

        #endregion

        #region IGraphicsSettings properties

        public Curve Curve
        {
            get { return _Curve; }
            set { _Curve = value; }
        }

        public Font Font
        {
            get { return _Font; }
            set { _Font = value; }
        }

        public Pen Pen
        {
            get { return _Pen; }
            set { _Pen = value; }
        }

        public Brush Brush
        {
            get { return _Brush; }
            set { _Brush = value; }
        }

        public ArrowParam Arrow
        {
            get { return _Arrow; }
            set { _Arrow = value; }
        }

        #endregion
    }
}
