using System.Diagnostics;

namespace Zenvelia.Data.Logging
{
    /// <summary>
    /// The add-in's log lines, written to the trace listeners (the log file in debug mode).
    /// </summary>
    public static class Logger
    {
        public static void TraceLine(string message)
        {
            Trace.WriteLine(message);
        }

        public static void ForceFlush()
        {
            Trace.Flush();
        }
    }
}
