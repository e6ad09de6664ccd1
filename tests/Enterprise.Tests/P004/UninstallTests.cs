/*
 * Runs the uninstaller under mono with a lower-case /u switch carrying a product code and an
 * upper-case /U switch carrying quoted text. It checks that each switch led to one msiexec
 * /uninstall call. A shell script placed as msiexec appends its arguments to a log file, which is
 * then read.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Sollavo.TalvelixUninstaller;
using Xunit;

namespace Enterprise.Tests.P004
{
	public class UninstallTests
	{
		/// <summary>
		/// Runs the uninstaller as its users do. Mono starts its "\msiexec.exe" as /msiexec.exe, and only
		/// when the working folder holds an executable of that name: the stand-in stubs/msiexec goes in both.
		/// </summary>
		[Fact]
		public void EachUSwitchStartsWindowsInstallerUninstall()
		{
			string repo = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test output folder, one parent at a time, until the stub script is
			// found.
			while (!File.Exists(Path.Combine(repo, "stubs", "msiexec", "msiexec.sh")))
			{
				repo = Path.GetDirectoryName(repo.TrimEnd('/'));
			}
			string stub = Path.Combine(repo, "stubs", "msiexec", "msiexec.sh");
			string work = Path.Combine(Path.GetTempPath(), "p004-" + Guid.NewGuid().ToString("N"));
			string log = Path.Combine(work, "msiexec.log");
			Directory.CreateDirectory(work);
			// An existing /msiexec.exe is used as it is and left alone. Only a file that the test
			// placed itself is deleted in finally.
			bool placed = !File.Exists("/msiexec.exe");
			try
			{
				if (placed)
				{
					Install(stub, "/msiexec.exe");
				}
				Install(stub, work + "/\\msiexec.exe");

				ProcessStartInfo info = new ProcessStartInfo("mono",
					"\"" + typeof(Uninstall).Assembly.Location + "\" /u={6F9E1A2B-0000-4000-8000-000000000001} /x \"/U=A\\\"B\"");
				info.UseShellExecute = false;
				info.RedirectStandardError = true;
				info.WorkingDirectory = work;
				// The stub appends its arguments to the path in MSIEXEC_LOG. Processes the
				// uninstaller starts inherit this environment.
				info.EnvironmentVariables["MSIEXEC_LOG"] = log;
				using (Process p = Process.Start(info))
				{
					string err = p.StandardError.ReadToEnd();
					p.WaitForExit();
					// Standard error is read to the end before WaitForExit, so a full pipe cannot
					// stall the child. It becomes the assertion message if the exit code is not
					// zero.
					Assert.True(p.ExitCode == 0, err);
				}

				// the uninstaller does not wait for msiexec
				string[] lines = new string[0];
				// Polls up to 100 times, 100 ms apart, for about ten seconds in all, until both
				// calls are logged.
				for (int i = 0; i < 100 && lines.Length < 2; i++)
				{
					Thread.Sleep(100);
					lines = File.Exists(log) ? File.ReadAllLines(log) : lines;
				}
				// The two msiexec processes may write in either order, so the lines are sorted
				// before comparing.
				Array.Sort(lines, StringComparer.Ordinal);
				Assert.Equal(new[] { "/uninstall AB", "/uninstall {6F9E1A2B-0000-4000-8000-000000000001}" }, lines);
			}
			finally
			{
				if (placed)
				{
					File.Delete("/msiexec.exe");
				}
				Directory.Delete(work, true);
			}
		}

		/// <summary>
		/// install copies the file with mode 755 so it can be executed.
		/// </summary>
		private static void Install(string from, string to)
		{
			using (Process p = Process.Start("install", "-m 755 \"" + from + "\" \"" + to + "\""))
			{
				p.WaitForExit();
			}
		}
	}
}
