using System.Reflection;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas.InteractionHandlers
{
	// The various states a feedback shape can be in
	//
	[Obfuscation(Feature="renaming")]
	public enum HighlightMode
	{
		Off,
		MouseOver,
		Moving,
		Selected,
		Edited,
		OwnHighlight,	// the moving shape is under the mouse itself
        Snap  // only used to delete vertices near shape verts
	};

	//
	public interface IFeedbackShape: IShape
	{
		/// <summary>
		/// ShapeInteractionHandler sets Moving on the dragged shape, sets Selected or Snap on
		/// shapes under the mouse, and sets Off when they leave.
		/// </summary>
		HighlightMode Highlight
        {
			get;
			set;
		}
	}

    // The ultimate evil wrapper
    //
    public interface IPolyline : IFeedbackShape
    {
        IPosition Create(GlobePoint pos);

        void Prepend(IPosition v);
        void Append(IPosition v);
        void Insert(int index, IPosition v);

        int Count { get; }
        void Remove(int index);

        void Reverse();

        IPosition[] Vertices { get; }
        IPosition this[int index] { get; }
        /// <summary>
        /// Gives the index of a vertex. PolylineIH.TryDelete passes that index to Remove.
        /// </summary>
        int this[IPosition v] { get; }
    }

    // Polyline state modes
    //
    [Obfuscation(Feature="renaming")]
    public enum PolylineEditMode
    {
        None,
        Prepend,     // <-------
        Insert,      //         |
        Append,      // -------->
        Modify,      // No Delete allowed, so more exact
        Delete
    }
}
