using System.Diagnostics;

namespace Torrimex.Navsuite.Logging
{
    /// <summary>
    /// A named filter on the trace log: it writes the lines whose level passes its
    /// level, which the TraceSwitch of the same name sets in the config file.
    /// </summary>
    public class TraceLogFilter
    {
        #region Fields

        private static readonly TraceLogFilter _Default = new TraceLogFilter("Default", "Default trace log filter");

        private readonly TraceSwitch _Switch;

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name">The name of the filter and of its switch.</param>
        /// <param name="description">What the filter logs.</param>
        public TraceLogFilter(string name, string description)
        {
            _Switch = new TraceSwitch(name, description);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The filter of whatever has none of its own.
        /// </summary>
        public static TraceLogFilter Default
        {
            get { return _Default; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the formatted line when level passes the filter; without
        /// arguments the text is written as it is.
        /// </summary>
        public void WriteLine(TraceLevel level, string format, params object[] args)
        {
            if (level == TraceLevel.Off || level > _Switch.Level)
                return;

            string message = args.Length == 0 ? format : string.Format(format, args);
            Trace.WriteLine(message, _Switch.DisplayName);
        }

        /// <summary>
        /// Writes the message at level Info.
        /// </summary>
        public void WriteLine(string message)
        {
            WriteLine(TraceLevel.Info, message);
        }

        #endregion
    }
}
