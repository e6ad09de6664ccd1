/*
 * Checks the logging helpers in three ways. LogHelper forwards to whatever IBaseLog is assigned to
 * its static Log property and drops messages when none is set. SystemDebugLogger writes each event
 * as "category: message" to a debug TraceListener. LogConfig loads its file name, levels and email
 * pattern from log_config.xml in a given folder. LogHelper.Log is process-wide state, so the test
 * that changes it puts the old value back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NSpring.Logging;
using Sollavo.Import.DataFeed.Logging;
using Sollavo.Util.Logging;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class LoggingTests
	{
		/// <summary>The log a program hands to LogHelper (nothing in the repository implements IBaseLog).</summary>
		sealed class RecordingLog : IBaseLog
		{
			/// <summary>
			/// Each overload writes a differently shaped line, so the assertion can tell which
			/// overload ran and in what order.
			/// </summary>
			public readonly List<string> Lines = new List<string>();
			public void log(string message, string category, LogLevel level) { Lines.Add(level + " " + category + ": " + message); }
			public void log(string message, LogLevel level) { Lines.Add(level + " " + message); }
			public void log(Exception e) { Lines.Add("exception " + e.Message); }
		}

		[Fact]
		public void LogHelper_HandsMessagesToItsLog_AndDropsThemWithoutOne()
		{
			// Saved because LogHelper.Log is shared by every test in the process; the finally
			// block restores it.
			IBaseLog previous = LogHelper.Log;
			try
			{
				LogHelper.Log = null;
				// With Log null this must return without throwing, and since no log is attached it
				// leaves no trace in the later recording.
				LogHelper.log("dropped", LogLevel.INFO);
				// the debug path runs the SystemDebugLogger that LogHelper's static constructor opened
				LogHelper.debug("debug text", "Tests");

				RecordingLog log = new RecordingLog();
				LogHelper.Log = log;
				LogHelper.log("loaded", "Config", LogLevel.WARNING);
				LogHelper.log("plain", LogLevel.DEBUG);
				LogHelper.log(new InvalidOperationException("boom"));

				// The category overload gives "LEVEL category: message", so the level prints as
				// its member name.
				Assert.Equal(new[] { "WARNING Config: loaded", "DEBUG plain", "exception boom" }, log.Lines);
			}
			finally
			{
				LogHelper.Log = previous;
			}
		}

		sealed class RecordingListener : TraceListener
		{
			public readonly List<string> Lines = new List<string>();
			public override void Write(string message) { }
			public override void WriteLine(string message) { Lines.Add(message); }
		}

		[Fact]
		public void SystemDebugLogger_WritesEachEventToDebug_UnderItsCategory()
		{
			RecordingListener listener = new RecordingListener();
			// The finally block removes this listener from Debug.Listeners, so later debug output
			// stops reaching the list.
			SystemDebugLogger logger = new SystemDebugLogger(listener);
			try
			{
				logger.Open();
				logger.Log(Level.Info, "loaded", "Config");
				logger.Flush();
				logger.DefaultCategory = "Feed";
				logger.Log(Level.Info, "late");
				logger.Log(Level.Info, "parsed", "Config");
				logger.IsBufferingEnabled = false;
				logger.Log(Level.Warning, "direct");
				logger.Log(Level.Warning, "sent", "Mail");
				// Lines come out in call order. The "late" entry takes the DefaultCategory set
				// just before it, and every entry, buffered or not, has reached the listener
				// without a second Flush.
				Assert.Equal(new[] { "Config: loaded", "Feed: late", "Config: parsed", "Feed: direct", "Mail: sent" }, listener.Lines);
			}
			finally
			{
				logger.Close();
				Debug.Listeners.Remove(listener);
			}
		}

		[Fact]
		public void LogConfig_ReadsItsLevelsFromLogConfigXml()
		{
			using (TempDir dir = new TempDir())
			{
				dir.Write("log_config.xml",
					"<LogConfig><LogFileName>feed.txt</LogFileName>" +
					"<LogDatabaseLevelDescription>warning</LogDatabaseLevelDescription>" +
					"<LogReportLevelName>progress</LogReportLevelName><LogReportLevelPriority>45</LogReportLevelPriority>" +
					"<LogAbortLevelName>halt</LogAbortLevelName><LogAbortLevelPriority>70</LogAbortLevelPriority>" +
					"<EmailLogPattern>{level}: {message}</EmailLogPattern>" +
					"</LogConfig>");

				// initConfig loads log_config.xml from the folder, and getInstance then returns
				// the loaded configuration.
				LogConfig.initConfig(dir.Path);
				LogConfig config = LogConfig.getInstance();

				Assert.Equal("feed.txt", config.LogFileName);
				Assert.Same(Level.Warning, config.LogDatabaseLevel);
				// A custom level name is upper-cased ("progress" becomes "PROGRESS") and takes its
				// priority from the matching element, while the description "warning" maps onto
				// the existing Level.Warning.
				Assert.Equal("PROGRESS", config.LogReportLevel.Name);
				Assert.Equal(45, config.LogReportLevel.Priority);
				Assert.Equal("HALT", config.LogAbortLevel.Name);
				Assert.Equal(70, config.LogAbortLevel.Priority);
				// a named level already known is reused rather than made again
				Assert.Same(config.LogReportLevel, config.Clone().LogReportLevel);
				Assert.Equal("{level}: {message}", config.Clone().EmailLogPattern);
			}
		}
	}
}
