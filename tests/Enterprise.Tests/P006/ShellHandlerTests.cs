/*
 * Calls Caldera.ShellHandler's Main through reflection, with stdout captured and XDG_DATA_HOME
 * pointed at a new temp folder, so each switch can be checked by its printed lines, its exit code
 * and the files it leaves under {root}. xUnit builds the class anew for each test: the constructor
 * sets the variable, and Dispose clears the process-wide login state, restores the variable and
 * deletes the folder. The collection keeps these tests from running in parallel with others that
 * touch the same process-wide state. The last two tests call the argument parser and the socket
 * command reader directly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Caldera.Desktop.Client.ShellHandler;
using Caldera.ShellHandler;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests.P006
{
	/// <summary>
	/// Runs Caldera.ShellHandler's Main in this process with a user-data root of its own: XDG_DATA_HOME
	/// (Mono's LocalApplicationData) points at a temp folder, so {root} is that folder + \Caldera and the
	/// CalderaPlatform sign-in reads {root}\logindetails.xml. Needs MONO_IOMAP=all and a display.
	/// </summary>
	[Collection("CalderaUserData")]
	public class ShellHandlerTests : IDisposable
	{
		/// <summary>
		/// m_data is the value given to XDG_DATA_HOME; m_root is {root}, that folder plus Caldera.
		/// </summary>
		private readonly string m_data;
		private readonly string m_root;
		/// <summary>
		/// The previous value, possibly null, which Dispose puts back.
		/// </summary>
		private readonly string m_oldXdg;

		public ShellHandlerTests()
		{
			m_data = Path.Combine(Path.GetTempPath(), "p006-" + Guid.NewGuid().ToString("N"));
			m_root = Path.Combine(m_data, "Caldera");
			Directory.CreateDirectory(m_root);
			m_oldXdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_data);
		}

		public void Dispose()
		{
			// The login outcome is kept in the process across Main calls, so it is cleared before
			// the next test.
			using (RtdLoginFactory f = new RtdLoginFactory())
			{
				f.ResetLoginState();
			}
			AppDomain.CurrentDomain.SetData("bootstrap:application", null);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_oldXdg);
			Environment.ExitCode = 0;
			Directory.Delete(m_data, true);
		}

		private void WriteLogin(string businessLogicPath, params string[] components)
		{
			LoginDetails d = new LoginDetails { UserName = "demo", BusinessLogicPath = businessLogicPath, SoftwareComponents = components };
			// The file the CalderaPlatform sign-in reads.
			File.WriteAllText(Path.Combine(m_root, "logindetails.xml"), SharedUtils.Serialize(d));
		}

		private static string Lines(params string[] lines)
		{
			// Matches output written with Console.WriteLine: ("a","b") gives "a" NewLine "b"
			// NewLine, and no lines gives "".
			return lines.Length == 0 ? "" : string.Join(Environment.NewLine, lines) + Environment.NewLine;
		}

		/// <summary>Main's stdout and exit code.</summary>
		private static Tuple<string, int> Run(params string[] args)
		{
			// Main is static and non-public, so it is found by name in the assembly that holds
			// SharedUtils.
			MethodInfo main = typeof(SharedUtils).Assembly.GetType("Caldera.ShellHandler.Program")
				.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
			TextWriter stdout = Console.Out;
			StringWriter sw = new StringWriter();
			Console.SetOut(sw);
			try
			{
				// Main reports failure through Environment.ExitCode, so it is cleared before the
				// call and again after, so the test run does not inherit a failure code.
				Environment.ExitCode = 0;
				main.Invoke(null, new object[] { args });
				return Tuple.Create(sw.ToString(), Environment.ExitCode);
			}
			finally
			{
				Console.SetOut(stdout);
				Environment.ExitCode = 0;
			}
		}

		[Fact]
		public void BusinessLogicPathPrintsPathAndComponentsOrFailsWithoutLogin()
		{
			// With no login file the switch prints nothing and exits 1.
			Assert.Equal(Tuple.Create("", 1), Run("/businessLogicPath:x"));

			WriteLogin("/opt/bl", "ExcelAddin", "Rtd");
			// Prints the path, then one component per line.
			Assert.Equal(Tuple.Create(Lines("/opt/bl", "ExcelAddin", "Rtd"), 0), Run("/businessLogicPath", "/parent:0"));
		}

		[Fact]
		public void SoftwareComponentsAreStoredAndCheckOnlyReadsLastLoginElseFile()
		{
			string file = Path.Combine(m_root, "Rtd", "lastknownuicomponents.txt");
			WriteLogin("/opt/bl", "ExcelAddin", "Rtd");
			Assert.Equal(Tuple.Create(Lines("ExcelAddin", "Rtd"), 0), Run("/softwareComponents"));
			// Running /softwareComponents stores the components in this file, one per line.
			Assert.Equal(new[] { "ExcelAddin", "Rtd" }, File.ReadAllLines(file));

			File.Delete(Path.Combine(m_root, "logindetails.xml"));
			File.WriteAllLines(file, new[] { "FromFile" });
			// the last login of this process first, without logging in again
			Assert.Equal(Tuple.Create(Lines("ExcelAddin", "Rtd"), 0), Run("/softwareComponents", "/checkOnly:true"));

			using (RtdLoginFactory f = new RtdLoginFactory())
			{
				f.ResetLoginState();
			}
			// Once the state is reset, checkOnly falls back to the file.
			Assert.Equal(Tuple.Create(Lines("FromFile"), 0), Run("/softwareComponents", "/checkOnly:true"));
			// Without checkOnly a login is needed, and with the login file deleted it fails.
			Assert.Equal(Tuple.Create("", 1), Run("/softwareComponents"));
		}

		[Fact]
		public void ExcelPlugInLogFileIsPrintedAndOldLogsDeleted()
		{
			string dir = Path.Combine(m_root, "Rtd", "ExcelAddin3Log");
			Directory.CreateDirectory(dir);
			string old = Path.Combine(dir, "1.txt"), recent = Path.Combine(dir, "2.txt");
			File.WriteAllText(old, "");
			File.WriteAllText(recent, "");
			// The old file's last access was 3 days ago and the recent one's 1 day ago; only the
			// old one is deleted.
			File.SetLastAccessTime(old, DateTime.Now.AddDays(-3));
			File.SetLastAccessTime(recent, DateTime.Now.AddDays(-1));

			// The printed path uses backslashes, and the number given becomes the file name
			// 1234.txt.
			Assert.Equal(Tuple.Create(Lines(m_data + @"\Caldera\Rtd\ExcelAddin3Log\1234.txt"), 0), Run("/excelPlugInLogFile:1234"));
			Assert.False(File.Exists(old));
			Assert.True(File.Exists(recent));
		}

		[Fact]
		public void AppSwitchPicksTheUserDataRootFromTheRegistry()
		{
			string other = Path.Combine(m_data, "other");
			// With /app:TestDaemon, userDataPath under this key becomes the user-data root in
			// place of {root}.
			using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Caldera\TestDaemon\Launcher\AdvancedSettings"))
			{
				k.SetValue("userDataPath", other);
			}
			try
			{
				Assert.Equal(Tuple.Create(Lines(other + @"\Rtd\ExcelAddin3Log\7.txt"), 0), Run("/excelPlugInLogFile:7", "/app:TestDaemon"));
				// The log is written in the selected root and records the command line.
				Assert.Contains("/app:TestDaemon", File.ReadAllText(Path.Combine(other, "shellhandler.log")));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Caldera\TestDaemon");
				// SOFTWARE\Caldera is removed only if the test left it empty, so existing entries
				// are kept.
				using (RegistryKey c = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Caldera"))
				{
					if (c.SubKeyCount == 0 && c.ValueCount == 0)
					{
						Registry.CurrentUser.DeleteSubKey(@"SOFTWARE\Caldera");
					}
				}
			}
		}

		[Fact]
		public void OtherCommandLinesShowTheUsageAndLogIt()
		{
			string caption = null;
			Tuple<string, int> result = null;
			// STA is required for the WinForms message box; IsBackground means a stuck thread
			// cannot keep the process alive.
			Thread t = new Thread(() =>
			{
				// MessageBox.Show runs a modal loop on this thread, which also ticks this timer
				using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
				{
					timer.Tick += delegate
					{
						// Records the caption of the first open form, closes it, and stops for
						// this tick.
						foreach (Form f in Application.OpenForms)
						{
							caption = f.Text;
							f.Close();
							return;
						}
					};
					timer.Start();
					result = Run("a", "b");
				}
			});
			t.IsBackground = true;
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			Assert.True(t.Join(60000), "the message box was not closed");

			// The usage path prints nothing and exits 0.
			Assert.Equal(Tuple.Create("", 0), result);
			Assert.Equal("Caldera ShellHandler", caption);
			string log = File.ReadAllText(Path.Combine(m_root, "shellhandler.log"));
			Assert.Contains("ERROR Caldera.ShellHandler.Program - Caldera.Desktop.ShellHandler", log);
			Assert.Contains("Caldera.Desktop.ShellHandler [workbook] [/red:redcode]", log);
		}

		[Fact]
		public void ArgumentsReadTheSwitchForms()
		{
			// A colon value is split at its first colon, "-parent 42" takes the next token as its
			// value, a bare switch becomes "true", quotes are removed, names ignore case, the
			// first of two "app" switches wins, and a token with no prefix is not a key.
			Arguments a = new Arguments(new[] { "/red:C:\\x:y", "-parent", "42", "/checkOnly", "/App:'Rtd'", "/app:Desktop", "stray" });
			Assert.Equal("C:\\x:y", a["red"]);
			Assert.Equal("42", a["parent"]);
			Assert.Equal("true", a["CHECKONLY"]);
			Assert.Equal("Rtd", a["app"]);
			Assert.Null(a["stray"]);
		}

		[Fact]
		public void SocketMessagesReadBackOnlyAsCommands()
		{
			// 10 is the last constructor argument, read back as RepeatTimeoutMinutes.
			byte[] message = Encoding.UTF8.GetBytes(SharedUtils.SerializeToSoap(new SocketPlayTapeCommand(new byte[] { 1, 2, 3 }, 5, 2, 1, 10)));
			SocketPlayTapeCommand command = (SocketPlayTapeCommand)SocketCommandBase.GetCommand(message);
			Assert.Equal(new byte[] { 1, 2, 3 }, command.Tape);
			Assert.Equal(10, command.RepeatTimeoutMinutes);

			// A SOAP message that holds something other than a command is rejected.
			message = Encoding.UTF8.GetBytes(SharedUtils.SerializeToSoap(new Uri("http://127.0.0.1/")));
			Assert.Throws<SerializationException>(() => SocketCommandBase.GetCommand(message));
		}
	}
}
