namespace Torrimex.Navsuite.Geo
{
    /// <summary>
    /// The curves along which positions on the globe are joined.
    /// </summary>
    public enum Curve
    {
        RhumbLine,      // constant course (loxodrome)
        GreatCircle,    // shortest way on the sphere
        NationalGrid    // straight line on a flat local grid, for small areas
    }
}
