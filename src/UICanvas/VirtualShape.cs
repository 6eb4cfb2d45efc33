using System;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas
{
public abstract class VirtualShape : IShape
	{
	// an interface to a shared structure that contains the graphics used to draw the shape
	private IShapeMediator _ShapeMed;
	private string _ID;
	// At the abstract level we allow inheritors to decide whether they want to keep track
	// of the display state of their shape. E.g. a maintainer might play a referee and only
	// pass the shape on to the Shared Layer machinery if there is something to draw.
	// There is semantically no difference between this being set to true or false.
	private bool _HasChanged;

	public VirtualShape(IShapeMediator shapeMediator, string id)
		{
		_ShapeMed= shapeMediator;
		_ID= id;
		// Starts dirty so that the first Draw hands the geometry to the mediator.
		_HasChanged= true;
		}

	protected virtual IGeometry GetGeometry()
		{
		return null;
		}

	public void SetDirty()
		{
		_HasChanged= true;
		}

	public void Draw(IGlobeContext g)
		{
		if( _ShapeMed == null )
			return;

		// The flag is cleared only once a non-null geometry has reached the mediator, so a shape
		// without geometry yet is tried again on every Draw.
		if( _HasChanged )
			{
			IGeometry geo= GetGeometry();

			if( geo != null )
				{
				_ShapeMed.Update(_ID, geo, g);
				_HasChanged= false;
				}
			}
		}

	public virtual bool Contains(IGlobeContext g, GlobePoint pos)
		{
		IGeometry geo= GetGeometry();

		return geo != null && geo.Contains(pos);
		}

	public virtual string Label
		{
		set { }
		get { return null; }
		}

	public virtual void Move(GlobePoint pos)
		{
		}

	public void OnRemove()
		{
		if( _ShapeMed != null )
			_ShapeMed.Remove(_ID);
		}
	}
}
