// Stand-in for the OP30 keypad SDK of Welmelio (Welmelio.Pegasus.Keypad). The real SDK drives
// the keypad device, which is not rebuilt here: this stand-in only loads a mapping file and
// records which mapping is the keypad's active one.
using System.Xml;

namespace Welmelio.Pegasus.Keypad
{
    /// <summary>
    /// A key mapping of the OP30 keypad, loaded from a mapping file.
    /// </summary>
    public class KeyMapping
    {
        private static KeyMapping _Active;

        private readonly string _File;

        /// <summary>
        /// Loads the mapping file; a missing or malformed file throws.
        /// </summary>
        public KeyMapping(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            _File = file;
        }

        /// <summary>
        /// The mapping the keypad uses now, or null before any was activated.
        /// </summary>
        public static KeyMapping Active
        {
            get { return _Active; }
        }

        /// <summary>
        /// The file this mapping was loaded from.
        /// </summary>
        public string File
        {
            get { return _File; }
        }

        /// <summary>
        /// Makes this mapping the keypad's active mapping.
        /// </summary>
        public void UseThisMapping()
        {
            _Active = this;
        }
    }
}
