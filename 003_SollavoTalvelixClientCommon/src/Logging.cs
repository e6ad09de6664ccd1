/*
 * Wraps an NSpring logger that writes to the Windows event log under the source name given at
 * construction. The constructor calls createLogger, which builds the event logger once per
 * instance, opens it and writes a start entry. Every Log overload forwards to that logger when one
 * exists and swallows any exception. RefreshLoggers calls createLogger again, keeps the existing
 * logger when nothing new comes back, and resets logger levels to Level.All. Close writes a stop
 * entry and closes the logger.
 */
using System;
using System.Diagnostics;
using NSpring.Logging;
using NSpring.Logging.Loggers;

namespace Sollavo.TalvelixClientCommon
{
    public class Logging
    {
        #region Data Members

        /// <summary>
        /// Null when no logger was set up, and every Log overload and Close check it first.
        /// </summary>
        private Logger m_logger = null;
        /// <summary>
        /// Set once the event logger has been built, so later createLogger calls never build a
        /// second one.
        /// </summary>
        private bool m_eventLoggerCreated = false;
        private EventLog m_log = new EventLog();
        private string m_logName = String.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// Level.All is applied to the event logger on creation and again by RefreshLoggers.
        /// </summary>
        private Level LogEventLogLevel
        {
            get 
            {
                return Level.All;
            }
        }

        public bool LoggingEnabled
        {
            get 
            {
                return (m_logger != null);
            }
        }
        #endregion

        #region Constructors and initialisation
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logName">The name of the event log source to write to</param>
        public Logging(string logName)
        {
            m_logName = logName;           
            m_logger = createLogger();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Log a message to the current logger.
        /// </summary>
        /// <param name="message">A message to be logged</param>
        public void Log(string message)
        {
            Log(message, Level.Info);
        }

        /// <summary>
        /// Exceptions from the logger are swallowed so that a logging failure never reaches the
        /// caller.
        /// </summary>
        public void Log(string message, Level logLevel)
        {
            try
            {
                if (m_logger != null)
                {
                    m_logger.Log(logLevel, message);
                }
            }
            catch (Exception )
            {
                //Not much we can do on an exception as we're trying to log
            }
        }

        /// <summary>
        /// Logs an exception to the underlying logger.
        /// </summary>
        /// <param name="ex">The exception to be logged.</param>
        public void Log(Exception ex)
        {
            try
            {
                if (m_logger != null)
                {
                    m_logger.Log(ex);
                }
            }
            catch (Exception )
            {
                //Not much we can do on an exception as we're trying to log
            }
        }

        /// <summary>
        /// After the constructor, createLogger returns null because the flag is set and m_logger is
        /// non-null, so ?? keeps the current logger. The composite branch covers loggers returned
        /// by an override of createLogger.
        /// </summary>
        public void RefreshLoggers()
        {
            m_logger = createLogger() ?? m_logger;

            if (m_logger != null)
            {
                CompositeLogger compLogger = m_logger as CompositeLogger;
                if (compLogger != null)
                {
                    foreach (Logger logger in compLogger.Children)
                    {
                        logger.Level = LogEventLogLevel;
                    }
                }
                else
                {
                    if (m_logger is WindowsEventLogger)
                    {
                        m_logger.Level = LogEventLogLevel;
                    }
                }
            }
        }
        /// <summary>
        /// Flushes and closes the log stream.
        /// </summary>
        public void Close()
        {
            try
            {
                if (m_logger != null)
                {
                    // The closing entry is written before Close, while the logger is still open.
                    m_logger.Log("Server Stopped");
                    m_logger.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the event logger only on the first call and returns it only while m_logger is
        /// null; otherwise it returns null. The flag is set before Open, so a failure in Open or in
        /// the first write still marks the logger as created. Any failure is rethrown as an
        /// ApplicationException, which makes the constructor throw.
        /// </summary>
        protected virtual Logger createLogger()
        {
            Logger logger = null;

            try
            {
                WindowsEventLogger eventLogger = null;
                if (!m_eventLoggerCreated)
                {
                    eventLogger = Logger.CreateWindowsEventLogger(m_logName);
                    eventLogger.IsBufferingEnabled = false;
                    eventLogger.Level = LogEventLogLevel;
                    m_eventLoggerCreated = true;
                }
                if (m_logger == null)
                {
                    if (eventLogger != null)
                    {
                        logger = eventLogger;
                    }
                    
                    if (logger != null)
                    {
                        logger.Open();
                        logger.Log("Application Started");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to create logger ", ex);
            }
            return logger;
        }

        #endregion
    }
}
