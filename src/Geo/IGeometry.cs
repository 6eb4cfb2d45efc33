namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// A figure on the globe that draws itself on a context.
    /// </summary>
    public interface IGeometry
    {
        void Draw(IGlobeContext g);

        bool Contains(GlobePoint pos);
    }
}
