namespace Torrimex.Navsuite.Common
{
    /// <summary>
    /// Marks a type whose name is obfuscated; such types give their name through TypeName.
    /// </summary>
    public interface IObfuscatedType
    {
    }
}
