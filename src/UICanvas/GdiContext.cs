/*
 * Draws geographic shapes with GDI+ by projecting globe positions to device pixels and drawing the
 * results through the current Graphics. Subclasses supply the projection (ToDev, ToGlobe and the
 * pixel-size methods). The drawing methods read pen, brush, font, curve and arrow from the
 * swappable _Settings object, so Save and Restore bracket temporary style changes. Long lines and
 * large circles are split into intermediate positions based on the curve type and
 * _DistortionLimit, and every segment is clipped against a fixed pixel rectangle before drawing.
 * The Canvas and Size properties must be set before shared pens, wrapped lines or Cursor are used.
 */
using System;
using System.Drawing;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas
{
public abstract class GdiContext: IGlobeContext, IGraphicsSettings
	{
	protected static Font _StaticFont= new Font("Arial", 10);
	private static Clipper _MaxArea= new Clipper(-1000, -1000, 1000, 1000); // A big number
	
	
	/// <summary>
	/// Length in nautical miles above which lines are subdivided and non-rhumb circles are drawn as
	/// polygons.
	/// </summary>
	protected double _DistortionLimit= 100; // NM
	protected double _Zoom= 1;
	protected Graphics _Gdi;
	protected Canvas _Canvas;
	protected bool _AutoRefine;
	/// <summary>
	/// Device size in pixels; DrawLineSegmentsWrapped takes its long-segment threshold from this
	/// width.
	/// </summary>
	private Size _Size;
	protected IGraphicsSettings _Settings;

	public GdiContext(Graphics graphics)
		{
		_Gdi = graphics;
		// Default style: rhumb-line curve, the shared static font and a black pen, with the
		// remaining two settings left null.
		_Settings= new GraphicsSettings(Curve.RhumbLine, _StaticFont, Pens.Black, null, null);
		}

	public IGraphicsSettings Save()
		{
		// Builds a new settings object from this context's current values, so a caller can change
		// Pen or Font and later hand it back to Restore.
		return new GraphicsSettings(this);
		}

	public void Restore(IGraphicsSettings settings)
		{
		_Settings= settings;
		}

	public bool AutoRefine
		{
		get { return _AutoRefine; }
		set { _AutoRefine= value; }
		}

	public Distance DistortionLimit
		{
		get { return Distance.NM(_DistortionLimit); }
		set { _DistortionLimit= value.InNM; }
		}

	public double Zoom
		{
		get { return _Zoom; }
		set { _Zoom= value; }
		}

	public Curve Curve
		{
		get { return _Settings.Curve;	}
		set { _Settings.Curve= value;	}
		}

	public Font Font
		{
		get { return _Settings.Font;	}
		set { _Settings.Font= value;	}
		}

	public Pen Pen
		{
		get	{ return _Settings.Pen;		}
		set	{ _Settings.Pen= value;		}
		}

	public Brush Brush
		{
		get	{ return _Settings.Brush;	}
		set	{ _Settings.Brush= value;	}
		}

	public ArrowParam Arrow
		{
		get	{ return _Settings.Arrow;	}
		set	{ _Settings.Arrow= value;	}
		}

	/// <summary>
	/// Reads from the owning Canvas, so the Canvas property must be assigned first.
	/// </summary>
	public Pen GetSharedPen(int i)
		{
		return _Canvas.PenSet[i];
		}

	public Brush GetSharedBrush(int i)
		{
		return _Canvas.BrushSet[i];
		}

	public abstract Point ToDev(GlobePoint pos);
	public abstract GlobePoint ToGlobe(Point p);
	public abstract int LatPixels(GlobePoint pos, Distance dist);
	public abstract int LonPixels(GlobePoint pos, Distance dist);


	public void Draw(IGeometry g)
		{
		g.Draw(this);
		}

	public void DrawPoint(GlobePoint pos)
		{
		Point center= ToDev(pos);
		PointF p0= new PointF(center.X, center.Y);
		PointF p1= new PointF(center.X+0.01f, center.Y+0.01f);
		_Gdi.DrawLine(Pen, p0, p1);
		}

	public void DrawLine(GlobePoint pos1, Angle angle, Distance dist)
		{
		IGlobeCalc geo= GlobeCalc.Instance(Curve);
		GlobePoint pos2= geo.Travel(pos1, angle, dist);
		// One subdivision per DistortionLimit of length, truncated: 250 NM with the default 100 NM
		// limit gives n=2, while anything under the limit gives 0 and a straight line.
		int n= (int)(dist.InNM / _DistortionLimit);
		DrawLine(pos1, pos2, n);
		}

	public void DrawLine(GlobePoint pos1, GlobePoint pos2, int n)
		{
		Point p1= ToDev(pos1);
		Point p2= ToDev(pos2);

		IGlobeCalc geo= GlobeCalc.Instance(Curve);
		// An n of -1 asks for an automatic count, computed from the curve length, but only for
		// non-rhumb curves; a rhumb line with -1 still goes down the subdivided branch.
		if( Curve != Curve.RhumbLine && n == -1 )
			n= (int)(geo.Length(pos1, pos2).InNM / 300);

		if( n != 0 )
			{
			GlobePoint[] pos= geo.IntermediatePositions(pos1, pos2, n, true);
			PolygonFactory poly= new PolygonFactory(this);
			Point[] points= poly.ToPointArray(pos);

			if( Pen != null )
				DrawLineSegmentsWrapped(false, points); // open lines
			}
		else
			{
			if( Pen != null )
				DrawLineSegments(false, new Point[] {p1, p2}); // open lines
			}
		}

	public void DrawCross(GlobePoint center, int size, bool x)
		{
		DrawCross(ToDev(center), size, x);
		}

	public void DrawCross(Point center, int size, bool x)
		{
		int x0= center.X;
		int y0= center.Y;
		if( x )
			{
			_Gdi.DrawLine(Pen, x0-size, y0-size, x0+size, y0+size);
			_Gdi.DrawLine(Pen, x0-size, y0+size, x0+size, y0-size);	
			}
		else
			{
			_Gdi.DrawLine(Pen, x0-size, y0, x0+size, y0);
			_Gdi.DrawLine(Pen, x0, y0-size, x0, y0+size);	
			}
		}

	public void DrawCircle(GlobePoint center, int radiusPixels)
		{
		DrawCircle(ToDev(center), radiusPixels);
		}

	public void DrawCircle(Point center, int radiusPixels)
		{
		// A zero-size rectangle at the centre inflated by the radius on each side: centre (10,10),
		// radius 5 gives the box (5,5) to (15,15).
		Rectangle rect= new Rectangle(center, Size.Empty);
		rect.Inflate(radiusPixels, radiusPixels);

		// Fill first so the outline is drawn on top of it.
		if( Brush != null )
			_Gdi.FillEllipse(Brush, rect);
		if( Pen != null )
			_Gdi.DrawEllipse(Pen, rect);
		}

	public void DrawCircle(GlobePoint center, Distance radius)
		{
		IGlobeCalc geo= GlobeCalc.Instance(Curve.NationalGrid);
		// Finds a point on the circle by travelling the radius at angle zero, so the pixel radius
		// can be measured on screen.
		GlobePoint circleExtent= geo.Travel(center, Angle.Zero, radius);
		DrawCircle(center, circleExtent, radius);
		}

	public void DrawCircle(GlobePoint center, GlobePoint pointOnCircle)
		{
		IGlobeCalc geo= GlobeCalc.Instance(Curve.NationalGrid);
		Distance radius= geo.Length(center, pointOnCircle);
		DrawCircle(center, pointOnCircle, radius);
		}

	private void DrawCircle(GlobePoint center, GlobePoint pointOnCircle, Distance radius)
		{
		// Small circles, or any circle on a rhumb-line curve, are drawn as true ellipses using the
		// pixel distance between centre and edge; e.g. dx=3, dy=4 gives r=5.
		if( Curve == Curve.RhumbLine || radius.InNM < _DistortionLimit )
			{
			Point centerPix= this.ToDev(center);
			Point circlePix= this.ToDev(pointOnCircle);

			double dx= centerPix.X - circlePix.X;
			double dy= centerPix.Y - circlePix.Y;
			double r= System.Math.Sqrt(dx*dx + dy*dy);

			// Radii at or above this bound fall through to the polygon path instead of converting
			// to a pixel ellipse.
			if( r < 1000000.0 )
				{
				DrawCircle(centerPix, System.Convert.ToInt32(r));
				return;
				}
			}

		DrawCircleAsPolygon(center, radius);
		}

	private void DrawCircleAsPolygon(GlobePoint center, Distance radius)
		{
		IGlobeCalc geo= GlobeCalc.Instance(Curve);	// restore - this is for planniing, so curve should be maintained
		PolygonFactory factory= new PolygonFactory(this);

		// Approximates the circle with 38 projected points built from the current curve.
		Point[] polygon= factory.PseudoCircle(center, radius, 38);
		DrawPolygon(polygon);
		}

	public void DrawPolygon(GlobePoint[] polygon)
		{
		PolygonFactory factory= new PolygonFactory(this);

		if( _AutoRefine )
			polygon= factory.RefinePolygon(polygon);

		Point[] points= factory.ToPointArray(polygon);
		DrawPolygon(points);
		}

	public void DrawPolygon(Point[] polygon)
		{
		// Fewer than two points cannot form an edge, so nothing is drawn.
		if( polygon.Length < 2 )
			return;

		if( Brush != null )
			_Gdi.FillPolygon(Brush, polygon, System.Drawing.Drawing2D.FillMode.Alternate);

		if( Pen != null )
			DrawLineSegmentsWrapped(true, polygon); // closed lines
		}

	public void DrawSymbol(Point[] polygon)
		{
		// Uses the unwrapped path, so no segment is dropped for length; a set Brush also fills the
		// shape.
		DrawLineSegments(true, polygon); // closed lines; no artificial pole wrapping
		}

	public void DrawImage(GlobePoint center, Image img)
		{
		Point p= ToDev(center);
		p.Offset(-img.Width/2, -img.Height/2);

		// The image is drawn only if its top-left corner lies inside the fixed clipping rectangle.
		if( _MaxArea.IsInside(p) )
			_Gdi.DrawImageUnscaled(img, p);
		}

	public void DrawImage(GlobePoint center, Angle azimuth, float scale, Image img)
		{
		Point p= ToDev(center);
		p.Offset(-img.Width/2, -img.Height/2);

		if( _MaxArea.IsInside(p) )
			_Gdi.DrawImage(img, p);
		}

	/// <summary>
	/// Draws text at the given position in the canvas, with the text at the
	/// requested horizontal and/or vertical alignment with respect to the position.
	/// NOTE: Text is drawn from the left to right.
	/// NOTE: The Font and Brush are retrieved from the GraphicsSettings.
	/// </summary>
	/// <param name="pos">The position to draw the text</param>
	/// <param name="text">The string to draw</param>
	/// <param name="hAlign">-1, 0 or 1. 0 to centre, 1 to position text to the right of pos, -1 to position text to the left of pos.</param>
	/// <param name="vAlign">-1, 0 or 1. 0 to centre, -1 to position text above pos, 1 to position text below pos.</param>
	public void DrawText(GlobePoint pos, string text, int hAlign, int vAlign)
		{
		Point p= ToDev(pos);

		int x, y;

		SizeF size= _Gdi.MeasureString(text, Font);
		int w= (int)size.Width;
		int h= (int)size.Height;

		// With a measured width of 40, hAlign 0 puts x at p.X-20 so the text is centred on the
		// point.
		if( hAlign == 0 )
			x= p.X - w/2;
		else if( hAlign > 0 )
			x= p.X;
		else
			x= p.X - w;

		if( vAlign == 0 )
			y= p.Y - h/2;
		else if( vAlign > 0 )
			y= p.Y;
		else
			y= p.Y - h;

		// Adding the alignment values nudges the text one further pixel away from the anchor in
		// the chosen direction.
		_Gdi.DrawString(text, Font, Brush, x+hAlign, y+vAlign);
		}

	//! Internal stuff

	private void DrawLineSegments(bool closed, params Point[] points)
		{
		// Open: Fill attempts to enclose open set
		// Closed: Fill closes the loop itself.
		if( closed && Brush != null )	
			_Gdi.FillPolygon(Brush, points);

		if( Pen != null )
			{
			// Appends the first point so the outline returns to its start.
			if( closed )
				points= CloseLoop(points);

			Point p0= points[0];
			for( int i= 1; i < points.Length; ++i )
				{
				Point p1= points[i];
				DrawClippedLine(Pen, p0, p1);
				p0= p1;
				}
			}
		}

	private void DrawLineSegmentsWrapped(bool closed, params Point[] points)
		{
		if( closed )
			points= CloseLoop(points);

		// Squared threshold of three quarters of the width: an 800-pixel width gives 600, so
		// segments with squared length of 360000 or more are skipped; a zero width skips every
		// segment unless noClip holds.
		int clipLen= 3*_Size.Width/4;
		clipLen *= clipLen;

		//!!! Normally lines are discarded if they are too long (going round the pole)
		// - espeically when completing artificial loops.
		//But this is not always the case - esp. for meridian pole calibration points.
		//Hence conditionally disable this behaviour:
		bool noClip= this._Canvas.MapScale / this._DistortionLimit < 50000;

		Point p0= points[0];
		for( int i= 1; i < points.Length; ++i )
			{
			Point p1= points[i];

			int dx= p0.X - p1.X;
			int dy= p0.Y - p1.Y;
			if( noClip || dx*dx+dy*dy < clipLen )
				DrawClippedLine(Pen, p0, p1);

			p0= p1;
			}
		}

	private void DrawClippedLine(Pen pen, Point p1, Point p2)
		{
		// Clip2D trims both ends to the fixed rectangle in place; when it returns false the
		// segment is not drawn at all.
		if( _MaxArea.Clip2D(ref p1, ref p2) )
			{
			if(_Settings.Arrow == null)				
				_Gdi.DrawLine(pen, p1, p2);
			else
				_Settings.Arrow.Draw(_Gdi, pen, p1, p2);
			}
		}

	private Point[] CloseLoop(Point[] points)
		{
		// Example: [A,B,C] becomes [A,B,C,A].
		Point[] extended= new Point[points.Length+1];
		System.Array.Copy( points, 0, extended, 0, points.Length);
		extended[points.Length]= points[0];
		return extended;
		}

	public System.Drawing.Graphics Graphics
		{
		get { return _Gdi; }

		set { _Gdi= value; }
		}

	public System.Drawing.Size Size
		{
		get	{ return _Size; }
		set	{ _Size= value; }
		}

	public Canvas Canvas
		{
		get	{ return _Canvas; }
		set	{ _Canvas= value; }
		}

	public virtual GlobePoint Cursor() 
		{
		// Converts the screen cursor position into the canvas's client coordinates before
		// unprojecting, so Canvas must be set.
		Point p= _Canvas.PointToClient(System.Windows.Forms.Cursor.Position);
		return ToGlobe(p);
		}

	public bool InCircle(GlobePoint pos, int radius, Point p)
		{
		// Compares squared pixel distances, so a point exactly on the radius counts as outside.
		Point pos2= ToDev(pos);
		double dx= p.X - pos2.X;
		double dy= p.Y - pos2.Y;
		return dx*dx+dy*dy < radius*radius;
		}
	}

}
