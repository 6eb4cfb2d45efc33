using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas
{
/// <summary>
/// Handlers get no sender or arguments, so they must read any state they need from the canvas.
/// </summary>
public delegate void RefreshEventHandler();

/// <summary>
/// Common base class for concrete canvases. Hides all details of the actual display (GDI 'graphics', DirectX, etc.)
/// from applications and provides methods to display and manage Layers of GraphicShapes. It also exposes a
/// method to directly interact with the graphics displayed (perhaps in preparation for display changes and updates).
/// Conventially, to minimise the number of drawing primitives needed, all objects on a Layer use a common display
/// style. Consequently it does not support direct setting of graphic styles.
/// </summary>
public class Canvas : System.Windows.Forms.UserControl
	{
	/// <summary>
	/// This is the capacity of the layer array, so only slots 0 to 14 exist.
	/// </summary>
	public const int MaxLayers= 15;
	protected PenSet _PenSet;
	protected BrushSet _BrushSet;

	private double _ZoomFactor;
	private double _PanFactor;
	private int _PanRepeatInterval;
	private int _PanZoneSize;

	public Control PaneBaseForm;

	private IDiagnostics _Diagnostics; 

	private Guid _ID;
	/// <summary>
	/// _Layers[0.._Top] hold the layers from bottom to top with no gaps, and slots above _Top are
	/// null. _LayerMap holds the same layers by name.
	/// </summary>
	private Layer[] _Layers;
	private IDictionary _LayerMap;
	private IViewHandler _ViewHandler;
	
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Timer _UpdateCycle;
  public IShape ControlShape;

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
		{
		if( disposing && components != null )
			{
			components.Dispose();
			}
		base.Dispose( disposing );
		}

	#region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
		{
  this.components = new System.ComponentModel.Container();
  this._UpdateCycle = new System.Windows.Forms.Timer(this.components);
  this.SuspendLayout();
  // 
  // _UpdateCycle
  // 
  this._UpdateCycle.Interval = 1000;
  this._UpdateCycle.Tick += new System.EventHandler(this.UpdateCycle);
  // 
  // Canvas
  // 
  this.Name = "Canvas";
  this.ResumeLayout(false);

		}
	#endregion

	/// <summary>
	/// Instantiate a simple Pane for displaying chart. All shapes to be drawn need to be
	/// placed into layers before being drawn or manipulated.
	/// </summary>
	private int _Top = -1;
	/// <summary>
	/// _Top is already -1 here, so ClearLayers finds nothing to clear. The layer store exists
	/// before the tool sets and pens are built.
	/// </summary>
	public Canvas()
		{
		InitializeComponent();

		_ID= Guid.NewGuid();
		ClearLayers();
		InitToolSets();
		SetPalette();
		}

	public Guid ID
		{
		get {	return _ID; 	}
		set {	_ID= value;		}
		}

	/// <summary>
	/// The handler can be set only once: a second non-null handler throws, even the same one.
	/// Passing null leaves it unset.
	/// </summary>
	public void SetViewHandler(IViewHandler viewHandler)
		{
		if( _ViewHandler != null )
			throw new ApplicationException();

		_ViewHandler= viewHandler;
		}

	public IViewHandler ViewHandler
		{
		get {	return _ViewHandler;	}
		}

	public virtual void SetCursor(Cursor cursor)
		{
		this.Cursor= cursor;
		}

	public void SetDiagnosticsTool(IDiagnostics diagnostics)
		{
		_Diagnostics= diagnostics;
		}

	/// <summary>
	/// An empty colour list gives empty pen and brush sets. Overrides can supply real colour IDs.
	/// </summary>
	protected virtual void InitToolSets()
		{
		int[] colorIDs= new int[0];
		_PenSet= new PenSet(colorIDs);
		_BrushSet= new BrushSet(colorIDs);
		SetPalette();
		}

	public virtual int ResourceGroupNumber(string symbolGroup)
		{
		return 0;
		}

	public virtual void CPACheck(bool enableCPA)
		{
		}

	public PenSet PenSet
		{
		get { return _PenSet; }
		}

	public BrushSet BrushSet
		{
		get { return _BrushSet; }
		}

	public void SetPalette()
		{
		_PenSet.CreatePens();
		_BrushSet.CreateBrushes();
		}

	public void ClearLayers()
		{
		// Clear runs on every layer before the array is dropped, including layers still held
		// elsewhere.
		for( int i= _Top; i >= 0; --i )
			_Layers[i].Clear();
		_Layers= new Layer[MaxLayers];
		_LayerMap= new HybridDictionary(5);
		_Top= -1;
		}

	public virtual Point GetCanvasCenter()
		{
		// Shifting right by one halves and rounds down, so an 801 x 601 canvas gives (400, 300).
		return new Point(this.Width >> 1, this.Height >> 1);
		}


	public virtual IGlobeContext GetContext()
		{
		return null;
		}

	//! Layer store -----------------------------

	/// <summary>
	/// Switch the position of two currently displayed layers
	/// </summary>
	/// <param name="a">The index of one layer to move.</param>
	/// <param name="b">The index of the other layer to move</param>
	public void SwapLayers(int a, int b)
		{
		CheckLayerIndex(a);
		CheckLayerIndex(b);

		// Only the draw and search order changes; the name map is untouched.
		Layer temp= _Layers[a];
		_Layers[a]= _Layers[b];
		_Layers[b]= temp;
		}

	public void SwapLayers(string name1, string name2)
		{
		int a= this.GetLayerIndex(name1);
		if( a == -1 )
			throw new ArgumentException("Layer not found: "+name1);

		int b= this.GetLayerIndex(name2);
		if( b == -1 )
			throw new ArgumentException("Layer not found: "+name2);

		SwapLayers(a, b);
		}

	public int GetLayerIndex(string name)
		{
		// The scan runs over the ordered array, so the result is the current drawing position, not
		// the order of adding.
		for( int i= 0; i <= this._Top; ++i )
			if( this._Layers[i].Name == name )
				return i;
		return -1;
		}

	public void Add(Layer layer)
		{
		// The name is checked first because it is the map key.
		if( layer.Name == null )
			throw new ArgumentException("Null layer name");

		if( _LayerMap.Contains(layer.Name) )
			throw new ApplicationException("Duplicate layer name: "+layer.Name);

		// A new layer goes on top, so it is drawn last and searched first.
		_Layers[++_Top]= layer;

		_LayerMap[layer.Name]= layer;
		}


	public void Remove(string name)
		{
		// Unknown names are ignored.
		Layer del= (Layer)_LayerMap[name];

		if( del == null )
			return;

		_LayerMap.Remove(name);

		// N.B. Linear overhead of this is probably irrelevant
		int j= _Top+1;
		// Layers above the found one shift down a slot to keep the array contiguous, and the freed
		// top slot is nulled.
		while( j-- > 0 ) 
			if( _Layers[j] == del )
				{
				--_Top;
				for( int i= j; i <= _Top; ++i )
					_Layers[i]= _Layers[i+1];
				if( del != null )
					del.Clear();
				_Layers[_Top+1]= null;
				return;
				}
		}

	public int TopIndex
		{
		get {	return _Top;	}
		}

	public Layer GetLayer(string name)
		{
		return (Layer)_LayerMap[name];
		}

	public Layer TopLayer
		{
		// Throws IndexOutOfRangeException when there are no layers, as _Top is then -1.
		get {	return _Layers[_Top];	}
		}

	public Layer[] GetLayers()
		{
		// Returns a copy, so drawing and searching walk a fixed list even if layers are added or
		// removed. It is empty when there are no layers.
		Layer[] layers= new Layer[_Top+1];
		Array.Copy(_Layers, 0, layers, 0, _Top+1);
		return layers;
		}

	protected void CheckLayerIndex(int i)
		{
		if( i < 0 )
			throw new ArgumentException("Layer index negative");
		if( i > _Top )
			{
			string msg= string.Format("Layer index {0} > top={1}", i, _Top);
			throw new ArgumentException(msg);
			}
		}

	//! Paint implementation ---------------------------

	protected override void OnPaint(PaintEventArgs e)
		{
		// The base GetContext returns null, so a plain Canvas paints nothing.
		IGlobeContext g= GetContext();
		if( g == null )
			return;

		// A paint event's Graphics is valid only during that event, so it is handed to the context
		// on every paint.
		g.Graphics= e.Graphics;
		DrawLayers(g);
		}

	protected void DrawLayers(IGlobeContext g)
		{
		// The bottom layer is drawn first, so upper layers paint over lower ones.
		foreach( Layer layer in GetLayers() )
			{
			layer.Draw(g);
			}
		}

	//! Search operations ------------------------------

	public IList Find(GlobePoint pos)
		{
		IList list= new ArrayList();
		IGlobeContext g= GetContext();
		Layer[] layers= GetLayers();

		// The top layer is searched first, so results run from the topmost layer down.
		int i= layers.Length;
		while( i-- > 0 )
			{
			layers[i].Find(g, pos, list);
			}
		return list;
		}

	public IShape FindFirst(GlobePoint pos)
		{
		IGlobeContext g= GetContext();
		Layer[] layers= GetLayers();

		// The topmost layer with a hit wins.
		int i= layers.Length;
		while( i-- > 0 )
			{
			IShape shape= layers[i].FindFirst(g, pos);
			if( shape != null )
				return shape;
			}
		return null;
		}

	public IShape FindNearest(GlobePoint pos)
		{
		IGlobeContext g= GetContext();
		Layer[] layers= GetLayers();

		// The result is the nearest shape in the topmost layer that returns one; lower layers are
		// not compared.
		int i= layers.Length;
		while( i-- > 0 )
			{
			IShape shape= layers[i].FindNearest(g, pos);
			if( shape != null )
				return shape;
			}
		return null;
		}

	public IList Find(Layer.ISearch search)
		{
		IList list= new ArrayList();
		IGlobeContext g= GetContext();
		Layer[] layers= GetLayers();

		int i= layers.Length;
		while( i-- > 0 )
			layers[i].Find(search, list);
		return list;
		}

	public IShape FindFirst(Layer.ISearch search, out Layer layer)
		{
		GetContext();
		Layer[] layers= GetLayers();

		int i= layers.Length;
		while( i-- > 0 )
			if( layers[i] != null )
				{
				IShape shape= layers[i].FindFirst(search);
				if( shape != null )
					{
					layer= layers[i];
					return shape;
					}
				}

		layer= null;
		return null;
		}


	/// <summary>
	/// This needs an overriding GetContext; with the base one returning null it throws.
	/// </summary>
	public bool InCircle(GlobePoint pos, int radius, Point p)
		{
		return GetContext().InCircle(pos, radius, p);
		}

	//! Coordinate mapping -----------------------------

	public virtual double Resolution
		{
		get { return 0; }
		}

	public virtual GlobePoint Center
		{
		get	{	return GlobePoint.Zero;	}
		set {	 }
		}

	public virtual Angle Azimuth
		{
		get	{	return Angle.Zero;	}
		set {	}
		}

	public virtual double MapScale
		{
		get	{	return 0;	}
		set {	}
		}

	public virtual void SetView(double scale, GlobePoint center, Angle azimuth)
		{
		// Scale, centre and azimuth are applied in this order through the virtual setters, which
		// the base class ignores.
		MapScale= scale;
		Center= center;
		Azimuth= azimuth;
		}

	//! Update and Delta functions associated with changes to data ----------

	public virtual void Redraw()
		{
		}

	//! Zoom and Pan -------------------------------------

	public double ZoomFactor
		{
		get				{ return _ZoomFactor; }
		// The value is stored as given for Marine and as its reciprocal otherwise, so setting 2
		// stores 0.5. Setting 0 outside Marine stores infinity.
		set				{ _ZoomFactor = AppSettingsHelper.Product == ProductCode.Marine ? value : 1/value; }
		}

	public double PanFactor
		{
	  get         { return _PanFactor; }
		set         { _PanFactor = value; }
		}

	public int PanRepeatInterval
		{
		get         { return _PanRepeatInterval; }
		set         { _PanRepeatInterval = value; }
		}

	public int PanZoneSize
		{
		get         { return _PanZoneSize; }
		set         { _PanZoneSize = value; }
		}

	// current implementation to centre the Canvas on the NewCenter location to allow zoom.
	public virtual void Zoom(double factor, Point zoomCenter)
		{
		// The scale is divided by the factor: 50000 with factor 2 gives 25000, centred on
		// zoomCenter mapped to the globe.
		SetView(MapScale / factor, GetContext().ToGlobe(zoomCenter), Azimuth);
		}

	public void Zoom(Frame frame)
		{
		// Frames not moved past their Minimum are ignored.
		if( !frame.Valid() )
			return;

		int w0= frame.Width;
		int h0= frame.Height;
		int w1= this.Width;
		int h1= this.Height;

		// This factor generates a box of the same aspect ratio as the Canvas, 1 pixel higher if the sides are not equal
		// and has the same diagonal
		double factor= System.Math.Sqrt( (w1*w1+h1*h1)/(double)(w0*w0+h0*h0) );

		// An 800 x 600 canvas (diagonal 1000) and an 80 x 60 frame (diagonal 100) give factor 10.
		// A left-to-right drag zooms in by 10, a right-to-left drag zooms out by 1/10.
		bool scaleUp= frame.FromPoint.X < frame.ToPoint.X;
		ZoomFrame(scaleUp ? factor : 1/factor, frame.CenterPoint); 
		}

	public virtual void ZoomFrame(double factor, Point center)
		{
		Zoom(factor, center);
		}

	public virtual void Pan(CanvasArea area)
		{				
		}

	public virtual void BeginAutoPan()
		{
		}

	public virtual void EndPan()
		{
		}

	public virtual void Rotate(Angle deg)
		{
		}

	public virtual void HasResized()
		{
		}

	public virtual Rectangle VisibleRectangle
		{
		get {	return new Rectangle(0, 0, this.Width, this.Height);	}
		}

	public bool Contains(GlobePoint pos)
		{
		Point p= GetContext().ToDev(pos);
		return VisibleRectangle.Contains(p);
		}

	//! Diagnostics

	public string CheckConsistency()
		{
		return _Diagnostics.CheckConsistency();
		}

	public string Repair()
		{
		return _Diagnostics.Repair();
		}
	
	// Updating Cycle

	public int UpdateInterval
		{
		get	{	return _UpdateCycle.Interval; }

		set
			{
			// Zero stops updates but keeps the old Interval, which the getter still returns.
			if( value == 0 )
				{
				_UpdateCycle.Stop();
				return;
				}

			_UpdateCycle.Interval= value;
			// Start only when stopped; otherwise the new Interval applies to the running timer.
			if( !_UpdateCycle.Enabled )
				_UpdateCycle.Start(); 
			}
		}

	private void UpdateCycle(object sender, System.EventArgs e)
		{
		// The timer is stopped while updating, so further ticks cannot re-enter a slow
		// UpdateCanvas.
		_UpdateCycle.Stop();

		try 
			{	
			// A hidden canvas skips the work but keeps ticking.
			if( Visible )
				UpdateCanvas(); 
			}
		catch(Exception died)
			{
			// Errors are published, not rethrown, so one failed update does not end the cycle.
			Torrimex.Toolkit.ExceptionManagement.ExceptionManager.Publish(died);
			}
		finally
			{
			// The next tick comes one full Interval after this update ends, not after it began.
			_UpdateCycle.Start();
			}
		}

	protected virtual void UpdateCanvas()
		{
		}

  public GlobePoint CursorPosition()
    {
    IGlobeContext g= GetContext();
    // Throws with the base GetContext, which returns null.
    return g.Cursor();
    }
	}
}
