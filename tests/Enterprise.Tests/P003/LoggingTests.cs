/*
 * Checks the two logging paths of the client library. RtdLogging writes ApplicationLog_*.txt files
 * into a given folder, keeping only messages at or above its level. Logging writes event-log
 * entries through NSpring, which Mono redirects into files when MONO_EVENTLOG_TYPE is set.
 */
using System;
using System.IO;
using System.Linq;
using NSpring.Logging;
using Sollavo.TalvelixClientCommon;
using Xunit;

namespace Enterprise.Tests.P003
{
	[Collection("ClientCommon")]
	public class LoggingTests
	{
		[Fact]
		public void RtdLogging_WritesApplicationLogFilteredByLevel()
		{
			using (TempDir folder = new TempDir())
			{
				// an absolute folder replaces the one under My Documents
				RtdLogging log = new RtdLogging("P003", true, "Info", false, "Exception", folder.Path);
				// With the threshold at Info, Debug falls below it and Warning above it, so only
				// the Warning message and the error reach the file.
				Assert.False(log.CanLogLevel(Level.Debug));
				Assert.True(log.CanLogLevel(Level.Warning));

				RtdLogging.LogMessage(log, Level.Debug, "hidden {0}", 1);
				RtdLogging.LogMessage(log, Level.Warning, "shown {0}", 2);
				RtdLogging.LogError(log, new InvalidOperationException("boom"));
				// A null logger is accepted without throwing.
				RtdLogging.LogMessage(null, "no logger");
				log.Close();

				string file = Directory.GetFiles(folder.Path, "ApplicationLog_*.txt").Single();
				string[] lines = File.ReadAllLines(file);
				Assert.DoesNotContain(lines, l => l.Contains("hidden"));
				Assert.Contains(lines, l => l.Contains("shown 2"));
				Assert.Contains(lines, l => l.Contains("InvalidOperationException: boom"));
				// the connection test keeps lines whose first 23 characters are a time stamp
				DateTime stamp;
				Assert.True(DateTime.TryParse(lines[0].Substring(0, 23), out stamp));
			}
		}

		[Fact]
		public void Logging_WritesEventLogEntriesThroughNSpring()
		{
			// The variable's earlier value is kept and restored in finally, because the
			// environment is shared by the whole test process.
			string type = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
			using (TempDir folder = new TempDir())
			{
				// Mono keeps event-log entries as files with this setting (Windows writes the real log)
				Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder.Path);
				try
				{
					Logging logging = new Logging("P003Test");
					logging.Log("hello event log", Level.Warning);
					logging.Close();
				}
				finally
				{
					Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", type);
				}

				string entries = string.Join("\n", Directory.GetFiles(folder.Path, "*", SearchOption.AllDirectories).Select(File.ReadAllText));
				// Around the logged message, the entries include a start entry and a stop entry
				// that Logging writes itself.
				Assert.Contains("Application Started", entries);
				Assert.Contains("hello event log", entries);
				Assert.Contains("Server Stopped", entries);
			}
		}
	}
}
