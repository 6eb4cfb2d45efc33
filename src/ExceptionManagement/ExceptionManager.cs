using System;
using System.Diagnostics;

namespace Torrimex.Toolkit.ExceptionManagement
{
    /// <summary>
    /// Publishes exceptions that nothing else handles.
    /// </summary>
    public static class ExceptionManager
    {
        /// <summary>
        /// Writes the exception to the trace log as an error.
        /// </summary>
        public static void Publish(Exception exception)
        {
            Trace.TraceError(exception.ToString());
        }
    }
}
