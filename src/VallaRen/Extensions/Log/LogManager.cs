using System.Diagnostics;
using VallaRen.Configuration;

namespace VallaRen.Extensions.Log
{
    public class LogManager
    {
        /// <summary>
        /// One core shared by every logger, so SetThreshold affects all of them; starts at Trace,
        /// letting everything through.
        /// </summary>
        public static LoggerCore loggerCore = new LoggerCoreImpl(Level.Trace);

        /// <summary>
        /// Set the threshold below which all logs will be suppressed.
        /// </summary>
        /// <param name="threshold"></param>
        public static void SetThreshold(Level threshold)
        {
            loggerCore.Threshold = threshold;
        }

        /// <summary>
        /// Creates a logger for the type declaring the calling method,
        /// found through the stack trace.
        /// </summary>
        /// <returns>The logger.</returns>
        public static ILogger GetLogger()
        {
            // Frame 1 is the caller of GetLogger, so this must be called directly from the class
            // that owns the logger.
            var containingObject = new StackTrace().GetFrame(1).GetMethod().DeclaringType;
            return new LoggerImpl(containingObject, loggerCore);
        }
    }
}
