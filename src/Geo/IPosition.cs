namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// Something that stands at one position on the globe.
    /// </summary>
    public interface IPosition
    {
        GlobePoint Position { get; }
    }
}
