/*
 * Logging settings read from log_config.xml through the Config base class and shared as a single
 * static instance. initConfig creates an instance for a directory and keeps the object returned by
 * load. getInstance passes the stored instance through Config.checkInstance and keeps whatever
 * that returns. Most properties are plain stored values, while the Level properties derive NSpring
 * Level objects from level names, priorities and a description.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using NSpring.Logging;
using Sollavo.Util;
using Sollavo.Util.Configuration;

namespace Sollavo.Import.DataFeed.Logging
{
    public class LogConfig : Config
    {
        public LogConfig()
		{
			return;
		}

		public LogConfig( string dirName ) : base( dirName, "log_config.xml", false )
		{
			return;
		}

		//**********************************************************************

		public static void initConfig( string dirName )
		{
			m_instance = new LogConfig( dirName );
			// The loaded object is cast to LogConfig, so an InvalidCastException is thrown if load
			// returns any other type.
			m_instance = ( LogConfig )m_instance.load();

			return;
		}

		//**********************************************************************

		public static LogConfig getInstance()
		{
			m_instance = ( LogConfig )Config.checkInstance( m_instance );

			return( m_instance );
		}

		//**********************************************************************

		public LogConfig Clone()
		{
			// Only stored settings are copied. The cached abort and report Level objects are not,
			// so the clone rebuilds them from the copied names and priorities on first read.
			LogConfig logConfig = new LogConfig();

			logConfig.LogAbortLevelName		= LogAbortLevelName;
			logConfig.LogAbortLevelPriority	= LogAbortLevelPriority;
			// Going through this setter also rebuilds the clone's LogDatabaseLevel from the copied
			// description.
			logConfig.LogDatabaseLevelDescription		= LogDatabaseLevelDescription;
			logConfig.LogDatabaseMachineName	= LogDatabaseMachineName;
			logConfig.LogDatabaseName			= LogDatabaseName;
			logConfig.LogDirectory				= LogDirectory;
			// The clone gets its own list, so adding or removing filters on it leaves the original
			// alone, although the filter objects themselves are shared.
			logConfig.LogEmailFilterList		= new ArrayList( LogEmailFilterList );
			logConfig.LogEmailLevel				= LogEmailLevel;
			logConfig.LogEventLogApplicationName = LogEventLogApplicationName;
			logConfig.LogEventLogLevel			= LogEventLogLevel;
			logConfig.LogFileName				= LogFileName;
			logConfig.LogFromEmailAddress		= LogFromEmailAddress;
			logConfig.LogReportLevelName		= LogReportLevelName;
			logConfig.LogReportLevelPriority	= LogReportLevelPriority;
			logConfig.LogSMTPServer				= LogSMTPServer;
			logConfig.LogToEmailAddress			= LogToEmailAddress;
			logConfig.LogUseEnvNewLine			= LogUseEnvNewLine;
			logConfig.EmailLogPattern			= EmailLogPattern;

			return( logConfig );
		}

		//**********************************************************************

		public string LogDatabaseMachineName
		{
			get
			{
				return( m_logDatabaseMachineName );
			}
			set
			{
				m_logDatabaseMachineName = value;
			}
		}

		//**********************************************************************

		public string LogDatabaseName
		{
			get
			{
				return( m_logDatabaseName );
			}
			set
			{
				m_logDatabaseName = value;
			}
		}

		//**********************************************************************

		public string LogDirectory
		{
			get
			{
				return( m_logDirectory );
			}
			set
			{
				m_logDirectory = value;
			}
		}

		//**********************************************************************

		public string LogFileName
		{
			get
			{
				return( m_logFileName );
			}
			set
			{
				m_logFileName = value;
			}
		}

		//**********************************************************************

		public string LogSMTPServer
		{
			get
			{
				return( m_logSMTPServer );
			}
			set
			{
				m_logSMTPServer = value;
			}
		}

		//**********************************************************************

		public string LogToEmailAddress
		{
			get
			{
				return( m_logToEmailAddress );
			}
			set
			{
				m_logToEmailAddress = value;
			}
		}

		//**********************************************************************

		public string LogFromEmailAddress
		{
			get
			{
				return( m_logFromEmailAddress );
			}
			set
			{
				m_logFromEmailAddress = value;
			}
		}

		//**********************************************************************

		public string LogEmailLevel
		{
			get
			{
				return( m_logEmailLevel );
			}
			set
			{
				m_logEmailLevel = value;
			}
		}

		//**********************************************************************

		public ArrayList LogEmailFilterList 
		{
			get
			{
                // Returns the live list, so changes made by a caller alter this configuration
                // directly.
                return m_emailLogFilters;
			}
			set
			{
				m_emailLogFilters = value;
			}
		}

		//**********************************************************************

		public bool LogUseEnvNewLine
		{
			get
			{
				return( m_logUseEnvNewLine );
			}
			set
			{
				m_logUseEnvNewLine = value;
			}
		}

		//**********************************************************************

		public string LogEventLogApplicationName
		{
			get
			{
				return( m_logEventLogApplicationName );
			}
			set
			{
				m_logEventLogApplicationName = value;
			}
		}

		//**********************************************************************

		public string LogEventLogLevel
		{
			get
			{
				return( m_logEventLogLevel );
			}
			set
			{
				m_logEventLogLevel = value;
			}
		}

		//**********************************************************************

		[XmlIgnore]
		public Level LogDatabaseLevel
		{
			get
			{
				// Excluded from XML and only derived. It stays Verbose until a non-null
				// description is set.
				return m_databaseLogLevel;
			}
		}

		public string LogDatabaseLevelDescription
		{
			get
			{
				return this.m_databaseLogLevelDescription;
			}
			set
			{
				this.m_databaseLogLevelDescription = value;
				// A null description keeps the previous level. Otherwise whatever Level.GetLevel
				// returns for the text is stored.
				if ( this.m_databaseLogLevelDescription != null ) {
					this.m_databaseLogLevel = Level.GetLevel( m_databaseLogLevelDescription );
				}
			}
		}

		//**********************************************************************

		public int LogAbortLevelPriority
		{
			get
			{
				return( m_logAbortLevelPriority );
			}
			set
			{
				m_logAbortLevelPriority = value;
			}
		}

		//**********************************************************************

		public Level LogAbortLevel
		{
			get
			{
				// Lazy initialisation
				if ( m_logAbortLevel == null ) {
					// Built once, on first read, from the priority and name at that moment. Later
					// changes to either have no effect on the cached level.
					m_logAbortLevel = Level.CreateLevel ( LogAbortLevelPriority, LogAbortLevelName  );
				}
				return( m_logAbortLevel );
			}
		}

		//**********************************************************************

		public string LogReportLevelName
		{
			get
			{
				return( m_logReportLevelName );
			}
			set
			{
				// Null is ignored and keeps the previous name. Other names are stored upper-cased,
				// so "report" is read back, and serialized, as "REPORT".
				if ( value != null ) {
					m_logReportLevelName = value.ToUpper();
				}
			}
		}

		//**********************************************************************

		public int LogReportLevelPriority
		{
			get
			{
				return( m_logReportLevelPriority );
			}
			set
			{
				m_logReportLevelPriority = value;
			}
		}

		//**********************************************************************

		public Level LogReportLevel
		{
			get
			{
				// Lazy initialisation
				if ( m_logReportLevel == null ) {
					// An existing level with this name is reused, and its priority wins over
					// LogReportLevelPriority. A new level is created only when none is found, as
					// with the default "REPORT" and priority 0.
					m_logReportLevel = Level.GetLevel( LogReportLevelName );
					// The value is cached after the first read, so changing the name or priority
					// afterwards leaves LogReportLevel unchanged.
					if ( m_logReportLevel == null ) {
						m_logReportLevel = Level.CreateLevel( LogReportLevelPriority, LogReportLevelName );
					}
				}

				return( m_logReportLevel );
			}
		}

		//**********************************************************************

		public string LogAbortLevelName
		{
			get
			{
				return( m_logAbortLevelName );
			}
			set
			{
				// Same rule as the report name: null is ignored and values are upper-cased, for
				// example "abort" becomes "ABORT".
				if ( value != null ) {
					m_logAbortLevelName = value.ToUpper();
				}
			}
		}

		//**********************************************************************

        public string EmailLogPattern
        {
            get;
            set;
        }

        private string m_logDatabaseMachineName;
		private string m_logDatabaseName;
		private string m_logDirectory;
		private string m_logSMTPServer;
		private string m_logToEmailAddress;
		private string m_logFromEmailAddress;
		private string m_logEmailLevel;
		private bool m_logUseEnvNewLine;
		private int  m_logReportLevelPriority;
		private Level m_logReportLevel;
		private int m_logAbortLevelPriority;
		private Level m_logAbortLevel;
		private string m_logEventLogApplicationName;
		private string m_logEventLogLevel;
		private string m_databaseLogLevelDescription;
		/// <summary>
		/// Defaults apply until the XML or a setter replaces them, and EmailLogPattern has no
		/// default, so it stays null.
		/// </summary>
		private Level m_databaseLogLevel = NSpring.Logging.Level.Verbose;
		private string m_logFileName = "import.txt";
		private string m_logReportLevelName = "REPORT";
		private string m_logAbortLevelName = "ABORT";
		private ArrayList m_emailLogFilters = new ArrayList();
		/// <summary>
		/// Static and shared by every caller. initConfig overwrites it each time it is called.
		/// </summary>
		private static LogConfig m_instance = null;
    }
}
