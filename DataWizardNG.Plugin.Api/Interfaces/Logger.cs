using System;
using System.Diagnostics;

namespace DataWizardNG.Plugin.Api.Interfaces
{
    /// <summary>
    /// Writes errors to the trace listeners of the running program.
    /// </summary>
    public static class Logger
    {
        public static void Error(string message, Exception exception)
        {
            Trace.TraceError("{0} {1}", message, exception);
        }

        public static void Fatal(string message, Exception exception)
        {
            Trace.TraceError("FATAL {0} {1}", message, exception);
            Trace.Flush();
        }
    }
}
