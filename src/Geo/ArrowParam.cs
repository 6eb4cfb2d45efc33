using System;
using System.Drawing;

namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// Draws lines with an arrow head at their end.
    /// </summary>
    public class ArrowParam
    {
        private const double HeadLength = 10.0;         // pixels
        private const double HeadAngle = Math.PI / 8;   // between the line and each barb

        /// <summary>
        /// Draws the line from 'from' to 'to' with an arrow head at 'to'.
        /// </summary>
        public void Draw(Graphics g, Pen pen, Point from, Point to)
        {
            g.DrawLine(pen, from, to);

            double back = Math.Atan2(from.Y - to.Y, from.X - to.X);
            DrawBarb(g, pen, to, back + HeadAngle);
            DrawBarb(g, pen, to, back - HeadAngle);
        }

        private static void DrawBarb(Graphics g, Pen pen, Point tip, double angle)
        {
            Point end = new Point(tip.X + (int)Math.Round(HeadLength * Math.Cos(angle)),
                                  tip.Y + (int)Math.Round(HeadLength * Math.Sin(angle)));
            g.DrawLine(pen, tip, end);
        }
    }
}
