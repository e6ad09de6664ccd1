using System;
using System.IO;
using System.Text;
using NSpring.Logging;
using NSpring.Logging.Loggers;

namespace Sollavo.TalvelixClientCommon
{
    /// <summary>
    /// Application log of the add-in, the RTD server and the connection tests. Lines go to
    /// ApplicationLog_&lt;appName&gt;_&lt;yyyyMMdd&gt;.txt in &lt;My Documents&gt;\&lt;log folder&gt;, each led by a
    /// "yyyy-MM-dd HH:mm:ss.fff" timestamp, and optionally to the event log through NSpring.
    /// Levels are NSpring levels: a message is written to an output when its priority reaches the
    /// level set for that output. The static helpers accept a null logger and never throw.
    /// </summary>
    public class RtdLogging
    {
        #region Data Members

        private const string DEFAULT_LOG_DIRECTORY_NAME = "Caldera Toolkit";
        private const string LOG_FILE_PREFIX = "ApplicationLog_";
        private const string TIMESTAMP_FORMAT = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly object m_lock = new object();
        private string m_appName;
        private string m_logDirectoryName;
        /// <summary>
        /// True when the settings are read from RtdLocalConfig (again on every RefreshLoggers).
        /// </summary>
        private bool m_useLocalConfig;

        private bool m_logFileEnabled;
        private string m_logFileLevel;
        private bool m_eventLogEnabled;
        private string m_logEventLogLevel;

        private Level m_fileLevel;
        private Level m_eventLevel;
        private string m_logFilePath = null;
        private Logger m_eventLogger = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Logs to the default folder with the settings of rtdlocal_config.xml.
        /// </summary>
        public RtdLogging(string appName)
            : this(appName, DEFAULT_LOG_DIRECTORY_NAME)
        {
        }

        /// <summary>
        /// Logs to the folder given (relative to My Documents) with the settings of
        /// rtdlocal_config.xml.
        /// </summary>
        public RtdLogging(string appName, string logDirectoryName)
        {
            m_appName = appName;
            m_logDirectoryName = logDirectoryName;
            m_useLocalConfig = true;
            createLoggers();
        }

        /// <summary>
        /// Logs with the settings given; levels are level names such as "Info" or "Exception".
        /// The log folder is named after the product.
        /// </summary>
        public RtdLogging(string appName, bool logFileEnabled, string logFileLevel, bool eventLogEnabled, string logEventLogLevel, string productDisplayName)
        {
            m_appName = appName;
            m_logDirectoryName = productDisplayName;
            m_logFileEnabled = logFileEnabled;
            m_logFileLevel = logFileLevel;
            m_eventLogEnabled = eventLogEnabled;
            m_logEventLogLevel = logEventLogLevel;
            createLoggers();
        }

        #endregion

        #region Properties

        public bool LoggingEnabled
        {
            get { return (m_logFilePath != null || m_eventLogger != null); }
        }

        /// <summary>
        /// Full path of the folder that holds the log files.
        /// </summary>
        public string LogDirectoryPath
        {
            get
            {
                string directoryName = String.IsNullOrEmpty(m_logDirectoryName) ? DEFAULT_LOG_DIRECTORY_NAME : m_logDirectoryName;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), directoryName);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Whether a message of this level would be written to any output.
        /// </summary>
        public bool CanLogLevel(Level level)
        {
            return canLogToFile(level) || canLogToEventLog(level);
        }

        /// <summary>
        /// Re-creates the loggers from the current settings.
        /// </summary>
        public void RefreshLoggers()
        {
            lock (m_lock)
            {
                closeEventLogger();
                createLoggers();
            }
        }

        public void Close()
        {
            lock (m_lock)
            {
                closeEventLogger();
                m_logFilePath = null;
            }
        }

        private void log(Level level, string message)
        {
            lock (m_lock)
            {
                if (canLogToFile(level))
                {
                    writeLine(level, message);
                }
                if (canLogToEventLog(level))
                {
                    m_eventLogger.Log(level, message);
                }
            }
        }

        public static void LogError(RtdLogging logging, Exception ex)
        {
            LogMessage(logging, Level.Exception, (ex == null) ? String.Empty : ex.ToString());
        }

        public static void LogMessage(RtdLogging logging, string message)
        {
            LogMessage(logging, Level.Info, message);
        }

        public static void LogMessage(RtdLogging logging, Level level, string message)
        {
            try
            {
                if (logging != null)
                {
                    logging.log(level, message);
                }
            }
            catch
            {
                // Not much we can do on an exception as we're trying to log
            }
        }

        public static void LogMessage(RtdLogging logging, Level level, string format, params object[] args)
        {
            try
            {
                if (logging != null)
                {
                    logging.log(level, (args == null || args.Length == 0) ? format : String.Format(format, args));
                }
            }
            catch
            {
                // Not much we can do on an exception as we're trying to log
            }
        }

        private void createLoggers()
        {
            if (m_useLocalConfig)
            {
                RtdLocalConfig config = RtdLocalConfig.Instance;
                m_logFileEnabled = config.LogFileEnabled;
                m_logFileLevel = config.LogFileLevel;
                m_eventLogEnabled = config.EventLogEnabled;
                m_logEventLogLevel = config.LogEventLogLevel;
            }

            m_fileLevel = getLevel(m_logFileLevel, Level.Info);
            m_eventLevel = getLevel(m_logEventLogLevel, Level.Exception);

            m_logFilePath = null;
            if (m_logFileEnabled)
            {
                string directory = LogDirectoryPath;
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                m_logFilePath = Path.Combine(directory, String.Format("{0}{1}_{2:yyyyMMdd}.txt", LOG_FILE_PREFIX, m_appName, DateTime.Now));
            }

            if (m_eventLogEnabled)
            {
                try
                {
                    WindowsEventLogger eventLogger = Logger.CreateWindowsEventLogger(m_appName);
                    eventLogger.IsBufferingEnabled = false;
                    eventLogger.Level = m_eventLevel;
                    eventLogger.Open();
                    m_eventLogger = eventLogger;
                }
                catch
                {
                    // The event log source cannot be used (it needs to be registered); the file
                    // log still works.
                    m_eventLogger = null;
                }
            }
        }

        private void closeEventLogger()
        {
            if (m_eventLogger != null)
            {
                try
                {
                    m_eventLogger.Close();
                }
                catch { }
                m_eventLogger = null;
            }
        }

        private bool canLogToFile(Level level)
        {
            return (level != null && m_logFilePath != null && level.Priority >= m_fileLevel.Priority);
        }

        private bool canLogToEventLog(Level level)
        {
            return (level != null && m_eventLogger != null && level.Priority >= m_eventLevel.Priority);
        }

        /// <summary>
        /// Appends one line and closes the file again, so that other readers (the connection
        /// test, the support e-mail) can open it at any time.
        /// </summary>
        private void writeLine(Level level, string message)
        {
            string line = String.Format("{0} [{1}] {2}", DateTime.Now.ToString(TIMESTAMP_FORMAT), level.Name.ToUpper(), message);
            using (FileStream fs = new FileStream(m_logFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            using (StreamWriter sw = new StreamWriter(fs, new UTF8Encoding(false)))
            {
                sw.WriteLine(line);
            }
        }

        private static Level getLevel(string levelName, Level defaultLevel)
        {
            Level level = null;
            if (!String.IsNullOrEmpty(levelName))
            {
                try
                {
                    level = Level.GetLevel(levelName);
                }
                catch { }
            }
            return (level != null) ? level : defaultLevel;
        }

        #endregion
    }
}
