using System;
using System.Diagnostics;

namespace ReflectionStudio.Core.Events
{
    /// <summary>
    /// Writes the program's errors to the trace listeners.
    /// </summary>
    public static class Tracer
    {
        public static void Error(string message, Exception ex)
        {
            Trace.TraceError("{0}{1}{2}", ex.Message, Environment.NewLine, message);
        }
    }
}
