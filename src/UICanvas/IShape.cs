using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas
{
	//
	// The operations that can be performed on a shape
	//

	//
	// After a shape has been created a shape object is then inserted into the
	// canvas. The canvas makes the shape aware of the graphics [globe] coordinate
	// context because many operations require it.
	//
	// Note: A shape defines only the geometry, it does not perform any click tests
	//

	//
	// Any particular shape representation will provide
	//
	public interface IShape
	{
		/// <summary>
		/// The globe context is passed on each call, so a shape can map its globe geometry to the
		/// screen.
		/// </summary>
		void Draw(IGlobeContext g);

		/// <summary>
		/// This is a geometric containment test only, evaluated in the given context.
		/// </summary>
		bool Contains(IGlobeContext g, GlobePoint pos);

		//
		// A user level text label
		//
		string Label
        {
			get;
			set;
		}

		//
		// Called when we need to 'cursor-drag' the shape from one place to another,
		// typically in response to an arrow key press.
		//
		void Move(GlobePoint pos);

		//
		// Called when being being removed from canvas (for cleanup, e.g.ked graphics context etc)
		//
		void OnRemove();

    }

    //
    // Shape mediators provide an abstraction to represent any underlying aim tool
    // object so we can have shapes which represent a configuration object for instance
    // and we can type erase them in some C++ to get the natural language around this
    // C# code
    //
    public interface IShapeMediator
    {
        /// <summary>
        /// Receives the underlying object once. Later calls address individual items by string id.
        /// </summary>
        void Initialize(object implementation);
        void Remove(string id);
        /// <summary>
        /// The geometry arrives together with the context needed to project it.
        /// </summary>
        void Update( string id,  IGeometry geom, IGlobeContext ctx);
        void Show( string id, bool visible);
        void RemoveAll();
    }
}
