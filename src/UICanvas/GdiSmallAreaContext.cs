/*
 * Projects positions around a chosen centre: each position's distance and bearing from _Center are
 * computed with the national-grid calculator, scaled by Zoom over _MetersPerPixel, rotated by
 * _Azimuth and placed relative to the middle of Size, with y growing upward on screen. ToGlobe
 * runs the same steps in reverse, and LatPixels uses the same scale in every direction.
 * DrawOrientation draws range rings and a bearing line over this projection.
 */
using System;
using System.Drawing;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas
{
public class GdiSmallAreaContext: GdiContext
	{
	private double _MetersPerPixel=1.0;
	private GlobePoint _Center;
	private Angle _Azimuth;

	public GdiSmallAreaContext(Graphics graphics): base(graphics)
		{
		_Settings= new GraphicsSettings(Curve.NationalGrid, GdiContext._StaticFont, Pens.Black, null, null);
		}

	public double MetersPerPixel
		{
		get { return _MetersPerPixel; }
		set { _MetersPerPixel= value; }
		}

	public GlobePoint Center
		{
		set { _Center= value; }
		get { return _Center; }
		}

	public Angle Azimuth
		{
		set { _Azimuth= value; }
		get { return _Azimuth; }
		}

	public void DrawOrientation()
		{
		IGraphicsSettings settings= this.Save();
		try
			{
			if( this.Graphics == null )
				return;

			// Rings every 10 km from 0 to 90; at 100 km (about 54 NM) the bearing line stays under
			// the default 100 NM limit, so it is drawn straight.
			int MaxRange= 100; // km

			for( int km = 0; km < MaxRange; km+= 10)
				{
				int pixels= System.Convert.ToInt32(km * 1000 * Zoom / _MetersPerPixel);
				DrawCircle(_Center, pixels);
				}

			Pen= Pens.Brown;
			DrawLine(_Center, Angle.Zero, Distance.KM(MaxRange));
			}
		finally
			{
			// Restores the saved style even after the early return when no Graphics is attached.
			Restore(settings);
			}
		}

	public override Point ToDev(GlobePoint pos)
		{
		double scale;
		int atCenterX, atCenterY;
		double dist, bearing, bearingRelHeading, fromCenterX, fromCenterY;
		IGlobeCalc geo= GlobeCalc.Instance(Curve.NationalGrid);
		dist= geo.Length(_Center, pos).InMeters;
		bearing= geo.Course(_Center, pos).InRad;
		// Pixels from centre: 1000 m with 10 m per pixel and Zoom 2 gives 200.
		scale= dist  / this._MetersPerPixel*Zoom; 
		bearingRelHeading= bearing - _Azimuth.InRad;

		// Without a positive Size there is no screen centre, so every position maps to the origin.
		if( (Size.Width > 0) && (Size.Height > 0) )
			{
			atCenterX= Size.Width>>1;
			atCenterY= Size.Height>>1;
			
			fromCenterX= System.Math.Sin(bearingRelHeading)*scale;
			// Sine gives the horizontal and cosine the vertical offset, so a bearing equal to the
			// azimuth lands straight above the centre.
			fromCenterY= System.Math.Cos(bearingRelHeading)*scale;

			return new Point(
				atCenterX+System.Convert.ToInt32(fromCenterX), 
				atCenterY-System.Convert.ToInt32(fromCenterY));
			}

		return new Point(0, 0);
		}

	public override GlobePoint ToGlobe(Point p)
		{
		IGlobeCalc geo= GlobeCalc.Instance(Curve.NationalGrid);
		int atCenterX, atCenterY;
		double fromCenterX, fromCenterY;
		double dist, bearingRelHeading, bearing;
		
		atCenterX= Size.Width>>1;
		atCenterY= Size.Height>>1;

		fromCenterX= p.X - atCenterX;
		fromCenterY= atCenterY - p.Y;
		
		dist= System.Math.Sqrt( fromCenterX*fromCenterX + fromCenterY*fromCenterY )*_MetersPerPixel/Zoom;
		// Atan2 with x first gives a bearing measured clockwise from screen up, matching the
		// sine/cosine split in ToDev.
		bearingRelHeading= System.Math.Atan2( fromCenterX, fromCenterY );
		bearing= bearingRelHeading + _Azimuth.InRad;

		return geo.Travel(_Center, Angle.Rad(bearing), Distance.Meters(dist));
		}

	public override int LatPixels(GlobePoint pos, Distance dist)
		{  // For now assume equal in all directions
		return System.Convert.ToInt32(dist.InMeters/_MetersPerPixel*Zoom);
		}

	public override int LonPixels(GlobePoint pos, Distance dist)
		{  // For now assume equal in all directions
		return LatPixels(pos, dist);
		}

	}
}
