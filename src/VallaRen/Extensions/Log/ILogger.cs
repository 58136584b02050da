/*
 * Declares the logging contracts: ILogger offers one format-plus-arguments method per severity,
 * Level ranks severities, and LoggerCore receives the calling type and method name with each
 * message.
 */
namespace VallaRen.Extensions.Log
{
    public interface ILogger
    {
        void debug(string format, params object[] args);

        void trace(string format, params object[] args);

        void info(string format, params object[] args);

        void warn(string format, params object[] args);

        void error(string format, params object[] args);

        void fatal(string format, params object[] args);
    }

    public enum Level
    {
        /// <summary>
        /// Values rise from Trace at 0 to Fatal at 5, so Trace ranks below Debug here.
        /// </summary>
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    public interface LoggerCore
    {
        /// <summary>
        /// Messages below this level are dropped.
        /// </summary>
        Level Threshold { get; set; }
        void log(System.Type containingObject, string methodName, Level level, string format, params object[] args);
    }
}
