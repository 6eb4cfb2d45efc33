namespace Torrimex.Navsuite.Logging
{
    /// <summary>
    /// The trace log filters of the Navsuite's parts.
    /// </summary>
    public static class TraceLoggingFilters
    {
        /// <summary>
        /// Each filter is one shared static instance, created when this class is first used.
        /// </summary>
        public static class TraceLogFilters
        {
            /// <summary>
            /// The filter the view handler and the layers log to.
            /// </summary>
            public static readonly TraceLogFilter ViewHandler = new TraceLogFilter("ViewHandler", "View handler and layers");
        }
    }
}
