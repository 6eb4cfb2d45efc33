using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Torrimex.Navsuite.UICanvas
{

    public class RightClickEmulator : Timer
    {
        // The 'invalid point'
        //
        private static readonly Point Null = new Point( -1, -1);

        // Center of hold down progress
        //
        private Point _MouseDown;
        private int _SqRadius;
        private int _Radius;
        public RightClickEmulator( int radius)
        {
            Radius = radius;
            // (-1,-1) marks "no press", which makes InRadius false until Start.
            _MouseDown = Null;

            // Eventualy might make this flexible
            //
            _Style = ProgressStyle.PPC;
        }

        // Radius of center for hold down check
        //
        private int _Delay = 4;
        public int Delay
        {
            get { return _Delay; }
            set { _Delay = value; }
        }
        public int Radius
        {
            get { return _Radius;}
            set
            {
                _Radius = value;
                // Cached square so InRadius compares without a square root. For example, a radius
                // of 10 stores 100.
                _SqRadius = _Radius*_Radius;
            }
        }
       
        // How long it takes to get 'there'
        //
        [Obfuscation(Feature="renaming")]
        public enum ProgressStyle
        {
            PPC,  // Mimic PPC 'growing ellipse'
            Bar   // Bar 'done' bit by blit
        }

        private ProgressStyle _Style;
        public ProgressStyle Style
        {
            get { return _Style;}
            set { _Style = value; }
        }

        // When the mouse is down.
        //
        public Point MouseDownPoint
        {
            get { return _MouseDown;}
            set { _MouseDown = value;}
        }

        // Check if I'm still 'holding'
        //
        public bool InRadius( Point p)
        {
            if( _MouseDown == Null)
            {
                return false;
            }
            int x = _MouseDown.X - p.X;
            int y = _MouseDown.Y - p.Y;
            // The boundary counts as inside. With radius 10, an offset of (6,8) gives 100 <= 100.
            return( (x*x) + (y*y) <= _SqRadius);
        }

        // Start Mimic hold down operation
        //
        private int _Progress;
        private int _CountDown;
        public virtual void Start( Point p)
        {
            _Progress  = 0;
            // Delay is counted in Step calls, that is timer ticks, not milliseconds.
            _CountDown = _Delay;
            _MouseDown = p;

            base.Start();
        }

        // Stop Mimic hold down operation
        //
        public void Stop()
        {
            _Progress  = 0;
            
            base.Stop();

            _MouseDown = Null;
        }


        // The current fill level
        //
        public int Progress
        {
            get { return _Progress; }
            set { _Progress = value; }
        }

        // Fills the ring by one sector each time called
        // Returns true when 'done'
        //
        public bool Step()
        {
            // Account for the delay after Start()
            //
            if( _CountDown > 0)
            {
                _CountDown--;
                return false;
            }

            // Test for completion & start over
            // but not infinite
            //
            if( _Progress++ == 8)
            {
                return true;
            }

            return false;
        }

        // Draw the circle
        //
        public void Draw(Graphics g)
        {
            // Account for the delay after Start()
            //
            if( _CountDown > 0)
            {
                return;
            }

            // Overlay on existing image
            //
            switch( _Style)
            {
                case ProgressStyle.PPC:
                    DrawPPC(g);
                    break;
                case ProgressStyle.Bar:
                    DrawBar(g);
                    break;
            }
        }
        private void DrawPPC(Graphics g)
        {
            DrawSensitiveArea( g);

            int r = 15;
            int x = _MouseDown.X;
            int y = _MouseDown.Y;

            for( int i = 0; i < _Progress; i++)
            {
                // x increases with cos and y with sin
                // -2 factor is match the PPC
                //
                double a  = (i - 2)*Math.PI/4;

                int x1 = Convert.ToInt32(r*Math.Cos( a));
                int y1 = Convert.ToInt32(r*Math.Sin( a));
            
                // Recenter
                //
                x1 -= 3;
                // Shift by half of the 6-pixel dot so it is centred on the computed point.
                y1 -= 3;

                g.FillEllipse( Brushes.Red, 
                    x + x1, 
                    y + y1,
                    6, 6);

                g.DrawEllipse( Pens.Black, 
                    x + x1, 
                    y + y1,
                    6, 6);
            }
        }
        private void DrawBar(Graphics g)
        {
            DrawSensitiveArea( g);

            int x = _MouseDown.X;
            int y = _MouseDown.Y - 20;

            for (int i = 0; i < 8; i++)
            {
                // Eight 5-pixel squares 7 pixels apart. i = 0 starts at x-27 and i = 7 ends at
                // x+27, so the bar is centred on the press, 20 pixels above it.
                int u = x + (i-4)*7 + 1;

                // Square i turns red once Progress exceeds i.
                Brush brush = (i + 1 > _Progress) ? Brushes.White : Brushes.Red;
                                
                g.FillRectangle(brush, u, y, 5, 5);
                g.DrawRectangle(Pens.Black, u, y, 5, 5);
            }
        }
        private void DrawSensitiveArea(Graphics g)
        {
            Rectangle r = new Rectangle(_MouseDown, Size.Empty);
            // An empty rectangle at the press, inflated by the radius, bounds exactly the circle
            // InRadius tests.
            r.Inflate( _Radius, _Radius);
            Pen pen = new Pen(Brushes.Silver);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

            g.DrawEllipse(pen, r);
            pen.Dispose();
        }
    }
}
