using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas.Example
{
    /// <summary>
    /// The host's canvas: a small-area chart drawn through a GDI context.
    /// </summary>
    public class ChartCanvas : Canvas
    {
        #region Colours

        // Colour ids of the example's palette; the canvas's pens and brushes have the same indices
        public const int RouteColor = 0;
        public const int VertexColor = 1;
        public const int HighlightColor = 2;
        public const int SnapColor = 3;
        public const int MovingColor = 4;

        private static readonly int[] _ColorIDs = new int[] { RouteColor, VertexColor, HighlightColor, SnapColor, MovingColor };

        /// <summary>
        /// Creates and selects the palette the canvas's pens and brushes are made from.
        /// </summary>
        public static void CreatePalette()
        {
            Palette.Create("Day", new int[]
            {
                Color.Navy.ToArgb(), Color.White.ToArgb(), Color.Orange.ToArgb(), Color.Red.ToArgb(), Color.LimeGreen.ToArgb()
            });
            Palette.Select("Day");
        }

        #endregion

        private readonly GdiSmallAreaContext _Context = new GdiSmallAreaContext(null);

        public ChartCanvas()
        {
            DoubleBuffered = true;
            _Context.Canvas = this;
            _Context.Size = ClientSize;
        }

        protected override void InitToolSets()
        {
            _PenSet = new PenSet(_ColorIDs);
            _BrushSet = new BrushSet(_ColorIDs);
        }

        public override IGlobeContext GetContext()
        {
            return _Context;
        }

        public override GlobePoint Center
        {
            get { return _Context.Center; }
            set { _Context.Center = value; }
        }

        public override Angle Azimuth
        {
            get { return _Context.Azimuth; }
            set { _Context.Azimuth = value; }
        }

        /// <summary>
        /// Metres per pixel.
        /// </summary>
        public override double MapScale
        {
            get { return _Context.MetersPerPixel; }
            set { _Context.MetersPerPixel = value; }
        }

        public override void Redraw()
        {
            Invalidate();
        }

        protected override void OnResize(System.EventArgs e)
        {
            _Context.Size = ClientSize;
            base.OnResize(e);
        }
    }
}
