namespace Torrimex.Navsuite.UICanvas
{
    /// <summary>
    /// Summary description for OP30Constants.
    /// </summary>
    public enum OP30MappingEnum : byte
    {
        /// <summary>
        /// Stored as a byte, so a zeroed value reads as Unknown.
        /// </summary>
        Unknown = 0,
        Keyboard = 1,
        Mouse	= 2,
        FullMouse = 3
    }
}
