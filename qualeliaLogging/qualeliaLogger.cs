using System;

namespace qualelia.Logging
{
    /// <summary>
    /// The process-wide log: every call goes to Logger, and does nothing while no logger is set.
    /// </summary>
    public static class qualeliaLogger
    {
        public static Logger Logger { get; set; }

        public static void Log(string message)
        {
            Log(Level.Info, message);
        }

        public static void Log(Level level, string message)
        {
            // Logger is read once, so a concurrent set to null between the check and the call
            // cannot throw.
            Logger logger = Logger;
            if (logger != null)
                logger.Submit(new Event(level, message));
        }

        public static void Log(Exception ex)
        {
            // A null exception throws here.
            Log(Level.Exception, ex.ToString());
        }

        public static void Log(Exception ex, string message, params object[] args)
        {
            // The message is used as a format only when there are arguments, so braces in a plain
            // message do not throw.
            Log(Level.Exception, (args.Length > 0 ? string.Format(message, args) : message) + ": " + ex);
        }

        public static void LogFormat(Level level, string format, params object[] args)
        {
            // When no logger is set, the string is not formatted, so a bad format string raises
            // nothing.
            if (Logger != null)
                Log(level, string.Format(format, args));
        }

        public static void DebugFormat(string format, params object[] args)
        {
            LogFormat(Level.Debug, format, args);
        }
    }
}
