/*
 * Formats log lines and writes them to the console, dropping any whose level is below a threshold
 * that can be changed. LoggerImpl supplies the class and method name of each call, and this core
 * adds the time, level and thread.
 */
using System;
using System.Threading;

namespace VallaRen.Extensions.Log
{
    public class LoggerCoreImpl : LoggerCore
    {
        public Level threshold;

        public LoggerCoreImpl(Level threshold)
        {
            Threshold = threshold;
        }

        public Level Threshold
        {
            get => threshold;
            set => threshold = value;
        }

        private string LevelString(Level level)
        {
            switch (level)
            {
                case Level.Trace:
                    return "TRACE";

                case Level.Debug:
                    return "DEBUG";

                case Level.Info:
                    return "INFO";

                case Level.Warn:
                    return "WARN";

                case Level.Error:
                    return "ERROR";

                case Level.Fatal:
                    return "FATAL";

                default:
                    return "UNKNOWN";
            }
        }

        public void log(Type containingObject, string methodName, Level level, string format, params object[] args)
        {
            // Compares enum values, so filtering follows the numeric order of Level.
            if (level < Threshold)
            {
                return;
            }

            var message = format;
            var levelString = LevelString(level);
            // A format that does not fit its arguments, such as "{1}" with one argument, makes
            // string.Format throw. The caller then gets a line naming the exception type and the
            // raw format, and nothing is thrown back to it.
            try
            {
                message = string.Format(format, args);
            }
            catch (Exception e)
            {
                message =
                  "log message evaluation caused " + e.GetType().Name + " - log message was \"" + format + "\"";
            }

            // Line layout: local timestamp to seven fractional-second digits, level, managed
            // thread id in brackets, class name, method name, then the message.
            var logLine = String.Format(
              "{0:yyyy-MM-dd HH:mm:ss.fffffff} {1} [{2}] {3} {4} {5}",
              DateTime.Now, levelString, Thread.CurrentThread.ManagedThreadId, containingObject.Name, methodName, message);
            Console.WriteLine(logLine);
        }
    }
}
