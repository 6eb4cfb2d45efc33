namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// The products built on the Navsuite.
    /// </summary>
    public enum ProductCode
    {
        Unknown,
        Marine
    }
}
