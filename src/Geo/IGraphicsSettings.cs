using System.Drawing;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// The settings that drawing on a globe context uses.
    /// </summary>
    public interface IGraphicsSettings
    {
        Curve Curve { get; set; }

        Font Font { get; set; }

        Pen Pen { get; set; }

        Brush Brush { get; set; }

        /// <summary>
        /// Arrow heads drawn at the end of lines, or null for none.
        /// </summary>
        ArrowParam Arrow { get; set; }
    }
}
