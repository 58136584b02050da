/*
 * Per-class logger handed out by LogManager. Each level method looks up the name of the calling
 * method and forwards it, with its own fixed level, to the shared LoggerCore. The class name is
 * fixed when the logger is created.
 */
using System;
using System.Diagnostics;

namespace VallaRen.Extensions.Log
{
    public class LoggerImpl : ILogger
    {
        private Type containingObject;
        private LoggerCore loggerCore;

        public LoggerImpl(Type containingObject, LoggerCore loggerCore)
        {
            this.containingObject = containingObject;
            this.loggerCore = loggerCore;
        }

        public void debug(string format, params object[] args)
        {
            // Frame 1 is the method that called debug, so its name becomes the method name in the
            // log line; the other level methods work the same way. Inlining, or a call from inside
            // an async method, can report a different name such as MoveNext. The stack trace is
            // built before LoggerCore checks the threshold, so calls that get filtered out still
            // pay for it.
            var methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            loggerCore.log(containingObject, methodName, Level.Debug, format, args);
        }

        public void error(string format, params object[] args)
        {
            var methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            loggerCore.log(containingObject, methodName, Level.Error, format, args);
        }

        public void fatal(string format, params object[] args)
        {
            var methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            loggerCore.log(containingObject, methodName, Level.Fatal, format, args);
        }

        public void info(string format, params object[] args)
        {
            var methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            loggerCore.log(containingObject, methodName, Level.Info, format, args);
        }

        public void trace(string format, params object[] args)
        {
            var methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            loggerCore.log(containingObject, methodName, Level.Trace, format, args);
        }

        public void warn(string format, params object[] args)
        {
            var methodName = new StackTrace().GetFrame(1).GetMethod().Name;
            loggerCore.log(containingObject, methodName, Level.Warn, format, args);
        }
    }

}
