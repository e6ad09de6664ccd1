/*
 * Runs the add-in's installer the way a setup host does, then checks what commit and uninstall
 * leave on disk and in the install log. The user's two profile folders are moved aside first and
 * put back in the finally block, so the assertions see only what the installer and the test
 * create. Only log text written after the length recorded at the start is checked, because the log
 * file can already hold earlier runs.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Installer = Sollavo.TalvelixAddin.Installer;
using Xunit;

namespace Enterprise.Tests.P007
{
	[Collection("ClientCommon")]
	public class InstallerTests
	{
		/// <summary>
		/// These are the two folders under the user's documents folder that uninstall must remove;
		/// while the test runs, it owns both paths.
		/// </summary>
		private static readonly string s_toolkit = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Caldera Toolkit");
		private static readonly string s_addinExpress = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Add-in Express");

		/// <summary>
		/// The host's part: install and commit, later uninstall with the saved state, with
		/// "assemblypath" naming the installed assembly. The user's own folders are moved aside meanwhile.
		/// </summary>
		[Fact]
		public void CommitCreatesUserFolder_UninstallCleansUp()
		{
			string installDir = Path.Combine(Path.GetTempPath(), "p007_" + Guid.NewGuid().ToString("N"));
			string log = Path.Combine(Path.GetTempPath(), "TalvelixInstall.log");
			// The current length marks where this run's text will begin. A zero here also means
			// the test may delete the log afterwards, since it held nothing worth keeping.
			long logStart = File.Exists(log) ? new FileInfo(log).Length : 0;
			string[] aside = { s_toolkit + ".p007", s_addinExpress + ".p007" };
			string[] folders = { s_toolkit, s_addinExpress };
			for (int i = 0; i < folders.Length; i++)
			{
				// An existing folder is renamed to its ".p007" sibling, so the later checks that
				// the folder is gone test the installer and not the user's data.
				if (Directory.Exists(folders[i])) Directory.Move(folders[i], aside[i]);
			}
			try
			{
				Directory.CreateDirectory(installDir);
				// Uninstall must delete the .TMP file and must leave the other file in place.
				File.WriteAllText(Path.Combine(installDir, "A1B2C3.TMP"), "x");
				File.WriteAllText(Path.Combine(installDir, "keep.txt"), "x");

				Hashtable savedState = new Hashtable();
				Installer installer = new Installer();
				// The context gets no log file and no arguments, so the only parameter the
				// installer sees is the one set on the next line.
				installer.Context = new InstallContext(null, new string[0]);
				// The assembly file is never written. What matters is its folder, installDir,
				// which is where uninstall is expected to look for .TMP files.
				installer.Context.Parameters["assemblypath"] = Path.Combine(installDir, "Sollavo.TalvelixAddin.dll");
				installer.Install(savedState);
				installer.Commit(savedState);
				Assert.True(Directory.Exists(s_toolkit));

				// Both are created after commit, so uninstall must remove a folder it did not
				// create and a folder that holds a file.
				Directory.CreateDirectory(s_addinExpress);
				File.WriteAllText(Path.Combine(s_toolkit, "Preferences.xml"), "<Preferences />");
				installer.Uninstall(savedState);

				Assert.False(Directory.Exists(s_toolkit));
				Assert.False(Directory.Exists(s_addinExpress));
				Assert.False(File.Exists(Path.Combine(installDir, "A1B2C3.TMP")));
				Assert.True(File.Exists(Path.Combine(installDir, "keep.txt")));

				string written;
				// FileShare.ReadWrite lets this read open the log even while another handle still
				// has it open for writing.
				using (FileStream fs = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					fs.Position = logStart;
					written = new StreamReader(fs).ReadToEnd();
				}
				Assert.Contains("Installation completed", written);
				Assert.Contains("Removed folder: '" + s_toolkit + "'", written);
				Assert.Contains("Removed file: '" + Path.Combine(installDir, "A1B2C3.TMP") + "'", written);
				Assert.Contains("Uninstallation completed", written);
			}
			finally
			{
				if (logStart == 0) File.Delete(log);
				if (Directory.Exists(installDir)) Directory.Delete(installDir, true);
				for (int i = 0; i < folders.Length; i++)
				{
					// Anything the installer left behind is deleted first, because Directory.Move
					// would fail if the target folder still existed.
					if (Directory.Exists(folders[i])) Directory.Delete(folders[i], true);
					if (Directory.Exists(aside[i])) Directory.Move(aside[i], folders[i]);
				}
			}
		}
	}
}
