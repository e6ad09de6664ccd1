using System;
using NSpring.Logging;
using System.Windows.Forms;

namespace Sollavo.TalvelixClientCommon
{
    /// <summary>
    /// Static entry point to one shared Logging instance. Every call swallows its own failures.
    /// </summary>
    public static class LoggingHelper
    {
        private static Logging m_logging;

        /// <summary>
        /// Logs an exception to the underlying logging mechanism.
        /// </summary>
        /// <param name="ex"></param>
        public static void LogError(Exception ex)
        {
            try
            {
                Logger.Log(ex);
            }
            catch { }
        }

        /// <summary>
        /// Log message including string formatting.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public static void LogMessage(Level logLevel, string format, params object[] args)
        {
            try
            {
                // A format string whose placeholders do not match args throws here. That message
                // is dropped.
                string message = String.Format(format, args);
                Logger.Log(message, logLevel);
            }
            catch { }
        }

        public static void LogMessage(Level logLevel, string message)
        {
            try
            {
                Logger.Log(message, logLevel);
            }
            catch { }
        }

        public static void LogMessage(string message)
        {
            LogMessage(Level.Info, message);
        }

        public static Logging Logger
        {
            get
            {
                // The first access creates the logger with source "TALVELIX" unless InitialiseLogging()
                // ran first. If construction fails, this stays null and the callers' catch blocks
                // absorb the result.
                if (m_logging == null)
                {
                    InitialiseLogging("TALVELIX");
                }

                return m_logging;
            }
        }

        public static void InitialiseLogging(string logName)
        {
            try
            {
                m_logging = new Logging(logName);
                Boolean loggingEnabled = Logger.LoggingEnabled;
            }
            catch { }
        }

        /// <summary>
        /// Writes the closing entry only if logging was started.
        /// </summary>
        public static void FinaliseLogging()
        {
            if (m_logging != null)
            {
                m_logging.Close();
            }
        }
    }
}
