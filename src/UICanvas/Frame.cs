using System.Drawing;
using System.Reflection;
using System.Xml.Schema;
using System;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// A rectangle (frame)  drawn on the canvas as a feedback to the user.
	/// <br></br>Frame works in conjunction with a PenSet.
	/// 
	/// </summary>
	public class Frame
	{
		// An event to broadcast when the frame has finished (committed).
		//
		public event FrameFinishedEventHandler FrameFinished;

		// This enumeration order is important! The enumeration values contained
		// in the names of the colors in the xml configuration file must
		// be exactly the same and in the same order. Do not obfuscate.
		//
		[Obfuscation( Feature = "renaming")]
		protected enum FrameColor
		{
			/// <summary>
			/// Values 0 to 6 are added to _PenOffset and _BrushOffset to pick each pen and brush.
			/// </summary>
			FrameBorder,
			FrameLengthLabel,
			FrameFactorLabel,
			FrameContext,
			FrameCrossHair,
			FramePos,
			FrameNeg,
		}
		
		// The public interface.
		public Frame(Canvas c, FrameMode mode)
		{
			// The canvas supplies its size, used for the aspect ratio in To and the outside area
			// in Draw.
			_Canvas = c;
			_Mode = mode;
		}
		
		// Set the palette to be used for drawing the frame. PenSet must have at least 7
		// pens defined in the order (and the enumeration order of FrameColor):
		//	0 = border
		//  1 = length label background
		//	2 = factor label background
		//	3 = context colour
		//	4 = crosshair lines
		//  5 = +ve spaces
		//  6 = -ve spaces
		//
		// The pens are accessed starting at the nominated offsets where pens have a
		// set structure like the above, one pen per colour This allows the client
		// to intersperse sets of colours when more than one frame is being used
		// on the canvas (used by thumb view).
		//
		public void SetPalette(PenSet penSet, int penOffset, BrushSet brushSet, int brushOffset)
		{
			_PenSet = penSet;
			_PenOffset = penOffset;
			_BrushSet = brushSet;
			_BrushOffset = brushOffset;
		}

		public void Start(int x, int y)
		{
			// All three points coincide, so the frame has zero size and is not Valid until moved
			// past Minimum.
			_FromX = _ToX = _StartX = x;
			_FromY = _ToY = _StartY = y;
			_Active = true;
		}

		// Compute a 'to' point that will give us the proper frame depending on the mode.
		//
		public void To(int x, int y)
		{
			// Free mode takes the cursor as it is; the other modes force the canvas aspect ratio.
			if ( _Mode == FrameMode.Free )
			{
				_ToX = x;
				_ToY = y;
			}
			else
			{
				int canvasWidth = _Canvas.Width;
				int canvasHeight = _Canvas.Height;

				int w = Math.Abs(_StartX - x);	// Magnitude of width
				int h = Math.Abs(_StartY - y);	// Magnitude of height

				if ( _Mode == FrameMode.Center )
				{
					// Center mode grows both ways from the start point, so each half is capped at
					// half the canvas.
					w = Math.Min(w, canvasWidth/2);
					h = Math.Min(h, canvasHeight/2);
				}

				int width;
				int height;

				// Cross-multiplying compares the drag's aspect with the canvas's. On 800 x 600
				// with w=100, h=30, 24000 < 60000 selects the else branch. Shrink gives 40 x 30
				// inside the drag; other modes give 100 x 75 around it.
				if ( ((h*canvasWidth) > (canvasHeight*w)) )
				{
					if ( _Mode == FrameMode.Shrink )
					{
						width = w;
						height = (w*canvasHeight)/canvasWidth;
					}
					else
					{
						width = (h*canvasWidth)/canvasHeight;
						height = h;
					}
				}
				else
				{
					if ( _Mode == FrameMode.Shrink )
					{
						width = (h*canvasWidth)/canvasHeight;
						height = h;
					}
					else
					{
						width = w;
						height = (w*canvasHeight)/canvasWidth;
					}
				}

				// This restores the drag direction. A drag straight along one axis gives sign 0,
				// which collapses that side to zero.
				width *= Math.Sign(x-_StartX);
				height *= Math.Sign(y-_StartY);

				_ToX = _StartX + width;
				_ToY = _StartY + height;

				// Only Center mode moves From, mirroring To about the start point; in the other
				// modes From stays where Start put it.
				if ( _Mode == FrameMode.Center )
				{
					_FromX = _StartX - width;
					_FromY = _StartY - height;
				}
			}
		}

		/// <summary>
		/// Actual starting (left hand) point.
		/// </summary>
		public Point FromPoint
		{
			get { return new Point(_FromX, _FromY); }
		}

		/// <summary>
		/// Actual finishing (right hand) point.
		/// </summary>
		public Point ToPoint
		{
			get { return new Point(_ToX, _ToY); }
		}

		/// <summary>
		/// Centre point of the frame.
		/// </summary>
		public Point CenterPoint
		{
			// Integer halves, rounded toward zero.
			get { return new Point((_FromX + _ToX) / 2, (_FromY + _ToY) / 2); }
		}
		
		/// <summary>
		/// Width dimension of the frame.
		/// </summary>
		public int Width
		{
			get	{ return Math.Abs(_FromX - _ToX); }
		}

		/// <summary>
		/// Height dimension of the frame.
		/// </summary>
		public int Height
		{
			get	{ return Math.Abs(_FromY - _ToY); }
		}

		/// <summary>
		/// Mode for drawing the frame.
		/// </summary>
		public FrameMode Mode
		{
			get	{ return _Mode; }
			set { _Mode = value; }
		}

		public bool Valid()
		{
			// Travel is measured from the start point on either axis and must be strictly beyond
			// Minimum. With Minimum 0, one pixel is enough.
			return Math.Abs(_ToX-_StartX) > _Minimum || Math.Abs(_ToY-_StartY) > _Minimum;
		}

		public bool ZoomingIn()
		{
			// A left-to-right drag means zoom in, matching Canvas.Zoom(Frame).
			return _FromX < _ToX; 
		}

		public virtual void Draw(Graphics g)
		{
			if ( !Valid() ) return;

			int x = Math.Min(_FromX, _ToX);
			int y = Math.Min(_FromY, _ToY);
			int width = Width;
			int height = Height;
			
			bool drawContext = _PenSet[_PenOffset+(int)FrameColor.FrameContext].Color.A == 1;

			// The drag direction and drawContext together decide whether the frame or the area
			// outside it is filled, and with which brush.
			if ( ZoomingIn() )
			{
				if ( drawContext ) // is context tinted?
				{
					Brush brush = _BrushSet[_BrushOffset+(int)FrameColor.FrameNeg];
					foreach ( Rectangle r in GetNegativeSpace(x, y, width, height))
					{
						g.FillRectangle(brush, r);
					}
				}
				else
				{
					g.FillRectangle(_BrushSet[_BrushOffset+(int)FrameColor.FramePos], x, y, width, height);
				}
			}
			else
			{
				if ( drawContext )
				{
					g.FillRectangle(_BrushSet[_BrushOffset+(int)FrameColor.FrameNeg], x, y, width, height);
				}
				else
				{
					Brush brush = _BrushSet[_BrushOffset+(int)FrameColor.FramePos];
					foreach ( Rectangle r in GetNegativeSpace(x, y, width, height))
					{
						g.FillRectangle(brush, r);
					}
				}
			}
			
			Pen pen = _PenSet[_PenOffset+(int)FrameColor.FrameBorder];
			g.DrawRectangle(pen, x, y, width, height);
			
			if ( _DrawCenter )
			{
				// Shifting right by one halves; the crosshair spans the whole frame through its
				// centre.
				int cw = width >> 1;
				int ch = height >> 1;
				Pen cpen = _PenSet[_PenOffset+(int)FrameColor.FrameCrossHair];

				int yb = y+height;
				int xr = x+width;
			
				g.DrawLine(cpen, x+cw, y, x+cw, yb);
				g.DrawLine(cpen, x, y+ch, xr, y+ch);
			}
		}

		public void Finish(bool commit)
		{
			// The event fires while the frame is still active, so handlers see IsActive and
			// Contains as during the drag.
			if ( commit ) OnFrameFinished();
			_Active = false;
		}

		/// <summary>
		/// Top left point of the finished frame.
		/// </summary>
		public Point TopLeft
		{
			get
			{
				int left = Math.Min(_FromX, _ToX);
				int top = Math.Min(_FromY, _ToY);
				return new Point(left, top);
			}
		}

		/// <summary>
		/// Bottom right point of the finished frame.
		/// </summary>
		public Point BottomRight
		{
			get
			{
				int right = Math.Max(_FromX, _ToX);
				int bottom = Math.Max(_FromY, _ToY);
				return new Point(right, bottom);
			}
		}

		/// <summary>
		/// Does the finished frame contain the given point.
		/// </summary>
		public bool Contains(Point p)
		{
			if ( _Active && Valid() )
			{
				Point tl = TopLeft;
				Point br = BottomRight;
				// The comparisons are strict, so points on the border count as outside.
				return ( p.X > tl.X && p.X < br.X && p.Y > tl.Y && p.Y < br.Y );
			}

			return false;
		}

		#region Accessors

		public bool IsActive
		{
			get { return _Active; }
		}

		/// <summary>
		/// Should we draw exploded center.
		/// </summary>
		public bool DrawCenter
		{
			get { return _DrawCenter; }
			set { _DrawCenter = value; }
		}

		/// <summary>
		/// Minimum cursor travel distance required before the frame
		/// becomes valid.
		/// </summary>
		public int Minimum
		{
			get { return _Minimum; }
			set { _Minimum = value; }
		}

		#endregion
		
		protected bool _Active;
		protected int _StartX = 0;
		protected int _StartY = 0;
		protected int _FromX = 0;
		protected int _FromY = 0;
		protected int _ToX = 0;
		protected int _ToY = 0;
		protected Canvas _Canvas;
		protected FrameMode _Mode;
		protected bool _DrawCenter = false;
		protected int _Minimum = 0;
		protected bool _Valid;
		protected PenSet _PenSet;
		protected BrushSet _BrushSet;
		protected int _PenOffset;
		protected int _BrushOffset;
		
		protected Rectangle[] _Negative = new Rectangle[4];
		
		protected virtual void OnFrameFinished()
		{
			if ( FrameFinished != null )
			{
				// Corners are normalised, so handlers get top-left and bottom-right whatever the
				// drag direction.
				Point tl = TopLeft;
				Point br = BottomRight;
				FrameFinishedEventArgs ea = new FrameFinishedEventArgs(tl.X, tl.Y, br.X, br.Y);
				FrameFinished(this, ea);
			}
		}

		// The negative space is the area of the canvas outside the frame.
		//
		private Rectangle[] GetNegativeSpace(int x, int y, int w, int h)
		{
			// One shared array is refilled on each call with strips above, left, right and below
			// the frame. On an 800 x 600 canvas with a 200 x 100 frame at (100,50), the right
			// strip is 500 x 100 at (300,50).
			_Negative[0] = new Rectangle(0, 0, _Canvas.Width, y);
			_Negative[1] = new Rectangle(0, y, x, h);
			_Negative[2] = new Rectangle(x+w, y, _Canvas.Width-x-w, h);
			_Negative[3] = new Rectangle(0, y+h, _Canvas.Width, _Canvas.Height-y-h);
			return _Negative;
		}
	}

	/// <summary>
	/// X1,Y1 is the top-left and X2,Y2 the bottom-right pixel corner of the frame on the canvas.
	/// </summary>
	public class FrameFinishedEventArgs : EventArgs
	{
		public int X1 { get { return _X1; } }
		public int Y1 { get { return _Y1; } }
		public int X2 { get { return _X2; } }
		public int Y2 { get { return _Y2; } }

		public FrameFinishedEventArgs(int x1, int y1, int x2, int y2)
		{
			_X1 = x1; _Y1 = y1; _X2 = x2; _Y2 = y2;
		}

		private int _X1;
		private int _Y1;
		private int _X2;
		private int _Y2;
	}
}
