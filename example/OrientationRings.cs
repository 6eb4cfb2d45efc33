/*
 * Draws the small-area context's orientation rings as a shape that can never be picked, moved or
 * renamed.
 */
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas.Example
{
    /// <summary>
    /// Draws the small-area context's orientation rings about its centre.
    /// </summary>
    public class OrientationRings : IShape
    {
        /// <summary>
        /// Works only on a GdiSmallAreaContext; any other context throws an InvalidCastException.
        /// </summary>
        public void Draw(IGlobeContext g)
        {
            ((GdiSmallAreaContext)g).DrawOrientation();
        }

        public bool Contains(IGlobeContext g, GlobePoint pos)
        {
            return false;
        }

        public string Label
        {
            get { return "Orientation"; }
            // The label is fixed and assigned values are dropped.
            set { }
        }

        public void Move(GlobePoint pos)
        {
        }

        public void OnRemove()
        {
        }
    }
}
