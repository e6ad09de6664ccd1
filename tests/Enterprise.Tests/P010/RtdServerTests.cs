using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixClientCommon.DataModel;
using Sollavo.TalvelixRtdServer;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace Enterprise.Tests.P010
{
	/// <summary>
	/// The jobs of the RTD server (010), driven as Excel drives it, against the API server stand-in.
	/// One collection: the server, its configs and the registry login are process-wide.
	/// </summary>
	[Collection("P010")]
	public class RtdServerTests
	{
		/// <summary>
		/// What a data cell reads until its query is answered; several waits below poll until a
		/// value differs from it.
		/// </summary>
		private const string PENDING = "#DX: PENDING#";
		/// <summary>
		/// The value that the command topics (Logout, Login, Refresh) return to their cell.
		/// </summary>
		private const string NON_DATA = "#DX: NON-DATA METHOD#";

		/// <summary>
		/// The InstrumentName topic for the latest data (empty date) with identifier type ANY, as
		/// most data tests use it.
		/// </summary>
		private static string[] name(string id)
		{
			return RtdTestHost.Topic("GroupData", "", "InstrumentName", "ANY", id);
		}

		[Fact]
		public void ServerStart_logs_in_with_the_remembered_login_and_ServerTerminate_logs_out()
		{
			using (RtdTestHost host = new RtdTestHost())
			{
				// driven by Excel (its stand-in): the first =RTD formula starts the server
				Excel.ApplicationClass excel = new Excel.ApplicationClass();
				excel.Workbooks.Add(Type.Missing);
				// Released once on each SheetCalculate, so the two waits below pass only after two
				// recalculations.
				SemaphoreSlim calculated = new SemaphoreSlim(0);
				excel.SheetCalculate += sheet => calculated.Release();
				Excel.Range cell = ((Excel.Worksheet)excel.ActiveSheet).get_Range("A1", Type.Missing);
				cell.Formula = "=RTD(\"CalderaRtdServer\",\"\",\"SysInfo\",\"\",\"UserName\")";
				// Read right after entering the formula: SysInfo UserName needs no wait.
				Assert.Equal(RtdTestHost.USER, cell.Value2);
				// The session file exists while the server runs; the check after the formula is
				// cleared expects it gone.
				Assert.True(File.Exists(SharedData.StoragePath));
				Assert.Empty(host.Dialogs.Texts);

				// entering it and RefreshData recalculate the sheet; deleting the last formula then brings
				// DisconnectData of its topic and ServerTerminate
				Assert.True(calculated.Wait(20000) && calculated.Wait(20000));
				// Clearing the only RTD formula on the sheet ends its topic and the server.
				cell.Formula = "";
				Assert.False(File.Exists(SharedData.StoragePath));
			}
		}

		[Fact]
		public void ServerStart_with_the_server_down_shows_the_offline_notice()
		{
			using (RtdTestHost host = new RtdTestHost(startServer: false))
			{
				host.Start();
				host.Dialogs.Expect("You are offline");
			}
		}

		[Fact]
		public void Data_cells_show_pending_then_the_values_of_one_batch_or_the_server_error()
		{
			using (RtdTestHost host = new RtdTestHost())
			{
				host.Start();
				RtdConfig.Instance.RefreshLagPendingCountOverride = 0;
				int latest, dated, unknown, other;
				// Connect gives the cell's first value and, through out, the topic id that WaitFor
				// and Values take.
				Assert.Equal(PENDING, host.Connect(out latest, name("MSFT")));
				Assert.Equal(PENDING, host.Connect(out dated, RtdTestHost.Topic("GroupData", "2020-01-30", "Price", "TICKER", "MSFT")));
				Assert.Equal(PENDING, host.Connect(out unknown, name("NOSUCH")));
				Assert.Equal(PENDING, host.Connect(out other, name("aapl")));

				// Only the first cell is waited for; the other three are read straight from
				// Values, so they must already have arrived with it.
				Assert.Equal("Microsoft Corp", host.WaitFor(latest));
				// one query answered all four: they came with the same RefreshData
				Assert.Equal(172.78, host.Values[dated]);
				Assert.Equal("#DX: NOT FOUND#", host.Values[unknown]);
				Assert.Equal("Apple Inc", host.Values[other]);
			}
		}

		[Fact]
		public void Saved_cells_reattach_without_a_query_and_latest_ones_are_asked_again()
		{
			using (RtdTestHost host = new RtdTestHost())
			{
				host.Start();
				// a workbook saved with RTD values: Excel connects its cells with getNewValues false and keeps their values
				bool getNewValues = false;
				Array latest = name("MSFT"), dated = RtdTestHost.Topic("GroupData", "2020-01-30", "Price", "TICKER", "MSFT");
				Assert.Null(host.Rtd.ConnectData(101, ref latest, ref getNewValues));
				Assert.Null(host.Rtd.ConnectData(102, ref dated, ref getNewValues));
				Assert.Equal("Microsoft Corp", host.WaitFor(101));
				Assert.False(host.Values.ContainsKey(102));
			}
		}

		[Fact]
		public void Bad_topics_show_the_validation_texts()
		{
			using (RtdTestHost host = new RtdTestHost())
			{
				host.Start();
				// Only three topic parts, where a data topic takes five.
				Assert.Equal("#DX: INSUFFICIENT PARAMETERS SPECIFIED#", host.Connect("GroupData", "", "InstrumentName"));
				Assert.Equal("#DX: INVALID FUNCTION SPECIFIED#", host.Connect(RtdTestHost.Topic("NoSuchMethod", "", "InstrumentName", "ANY", "MSFT")));
				// Month and day are both out of range.
				Assert.Equal("#DX: INVALID DATE SPECIFIED#", host.Connect(RtdTestHost.Topic("GroupData", "31/31/2020", "Price", "ANY", "MSFT")));
				Assert.Equal("#DX: NO FIELD NAME SPECIFIED#", host.Connect(RtdTestHost.Topic("GroupData", "", "", "ANY", "MSFT")));
				Assert.Equal("#DX: NO IDENTIFIER TYPE SPECIFIED#", host.Connect(RtdTestHost.Topic("GroupData", "", "InstrumentName", "", "MSFT")));
				Assert.Equal("#DX: NO IDENTIFIER SPECIFIED#", host.Connect(RtdTestHost.Topic("GroupData", "", "InstrumentName", "ANY", "")));
			}
		}

		[Fact]
		public void SysInfo_fields_answer_at_once()
		{
			using (RtdTestHost host = new RtdTestHost())
			{
				host.Start();
				// The URL the host put into the config the server reads.
				Assert.Equal(host.ApiUrl, host.Connect("SysInfo", "", "ServerUrl"));
				Assert.Equal("1.1", host.Connect("SysInfo", "", "ServerVersion"));
				Assert.Equal("1.1", host.Connect("SysInfo", "", "ClientVersion"));
				Assert.Equal(new DateTime(2020, 1, 31), host.Connect("SysInfo", "", "LatestDataDate"));
				Assert.Equal(new DateTime(2018, 1, 31), host.Connect("SysInfo", "", "EarliestDataDate"));
				Assert.IsType<string>(host.Connect("SysInfo", "", "SessionStart"));
				Assert.Equal("http://localhost/TalvelixApi/templates/PR/STANDARD/No", host.Connect("SysInfo", "", "TemplatesUrl"));
				// The field carries its argument after a semicolon; the answer is the string
				// "True" or "False".
				Assert.Equal("True", host.Connect("SysInfo", "", "HasPermission;Pricing"));
				Assert.Equal("False", host.Connect("SysInfo", "", "HasPermission;Lending"));
				Assert.Equal("#DX: INVALID SYSTEM INFO FIELD#", host.Connect("SysInfo", "", "NoSuchField"));
			}
		}

		[Fact]
		public void Logout_Login_and_Refresh_command_topics()
		{
			using (RtdTestHost host = new RtdTestHost())
			{
				host.Start();
				int cell;
				host.Connect(out cell, name("MSFT"));
				Assert.Equal("Microsoft Corp", host.WaitFor(cell));

				// The logout question is answered Yes so the logout goes ahead.
				host.Dialogs.Answer = text => DialogResult.Yes;
				Assert.Equal(NON_DATA, host.Connect("Logout", "", ""));
				host.Dialogs.Expect("You have been successfully logged out.");
				Assert.Equal("#DX: OFFLINE MODE#", host.Connect("SysInfo", "", "UserName"));
				// The remembered user name is cleared from the registry, so the later Login has to
				// ask.
				Assert.Equal(string.Empty, new RegistryHelper().UserName);

				// no remembered login any more: the Credentials dialog asks
				host.Dialogs.LoginUser = RtdTestHost.USER;
				host.Dialogs.LoginPassword = RtdTestHost.PASSWORD;
				Assert.Equal(NON_DATA, host.Connect("Login", "", ""));
				host.Dialogs.Expect("You have been successfully logged in.");
				Assert.Equal(RtdTestHost.USER, host.Connect("SysInfo", "", "UserName"));

				// the server's value changes; REFRESH asks again for every completed cell
				host.EditData("values.txt", "Microsoft Corp", "Microsoft Corporation");
				Assert.Equal(NON_DATA, host.Connect("Refresh", "", ""));
				Assert.Equal("Microsoft Corporation", host.WaitFor(cell, v => !"Microsoft Corp".Equals(v)));
			}
		}

		[Fact]
		public void Cells_of_a_date_whose_data_was_updated_on_the_server_are_asked_again()
		{
			// Deleted before and after, so the wait below sees only a file written during this
			// test.
			string archive = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Caldera Toolkit", "DataUpdateInfoData.xml");
			File.Delete(archive);
			using (RtdTestHost host = new RtdTestHost())
			{
				host.Start();
				// A 300 ms refresh so the update check runs within the waits below.
				RtdConfig.Instance.UpdateTypes.First(u => u.UpdateDataType == "Data").RefreshFrequencyInMilliseconds = 300;
				int cell;
				host.Connect(out cell, RtdTestHost.Topic("GroupData", "2020-01-30", "Price", "TICKER", "MSFT"));
				Assert.Equal(172.78, host.WaitFor(cell));
				DateTime end = DateTime.Now.AddSeconds(20);
				while (!File.Exists(archive) && DateTime.Now < end) System.Threading.Thread.Sleep(100);
				Assert.True(File.Exists(archive));

				// An update line for MSFT on 2020-01-30, stamped a minute ahead in UTC; with the
				// new value below, the cell is expected to be asked again and read 175.5.
				File.AppendAllText(Path.Combine(host.DataDir, "updates.txt"),
					"Data | 2020-01-30 | " + DateTime.UtcNow.AddMinutes(1).ToString("yyyy-MM-ddTHH:mm:ss") + " | MSFT\n");
				host.EditData("values.txt", "2020-01-30 | double | 172.78", "2020-01-30 | double | 175.5");
				Assert.Equal(175.5, host.WaitFor(cell, v => !172.78.Equals(v)));
			}
			File.Delete(archive);
		}

		[Fact]
		public void The_session_file_holds_the_login_and_permissions_and_the_field_config_is_cached()
		{
			// Deleted first, so the File.Exists check shows this run wrote the cache.
			string cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Caldera Toolkit", "field_config.bin");
			File.Delete(cache);
			using (RtdTestHost host = new RtdTestHost())
			{
				host.Start();
				// Read back from the session file the server wrote at Start.
				SharedData shared = SharedData.DeserializeFromXml();
				Assert.True(shared.IsLoggedIn);
				Assert.True(shared.IsConnected);
				Assert.Equal(RtdTestHost.USER, shared.UserName);
				Assert.True(shared.hasPermission("Pricing"));
				Assert.False(shared.hasPermission("Lending"));
				Assert.True(File.Exists(cache));
				Assert.True(FieldConfig.getInstance(false).isValidMethod("GroupData"));
			}
		}

		[Fact]
		public void An_incompatible_client_stays_offline_and_an_older_one_is_offered_the_download()
		{
			using (RtdTestHost host = new RtdTestHost())
			{
				// Both strings become 2.0, against the client version 1.1 that SysInfo
				// ClientVersion reports.
				host.EditData("server.txt", "ApiVersion = 0.0", "ApiVersion = 2.0");
				host.EditData("server.txt", "ApiVersion = 1.1", "ApiVersion = 2.0");
				// "download now?" No, "sure you do not want to install?" Yes: no browser
				host.Dialogs.Answer = text => text.Contains("Are you sure") ? DialogResult.Yes : DialogResult.No;
				host.Start();
				// A timeout of 0 makes Expect check once: the notice must already be recorded when
				// Start returns.
				host.Dialogs.Expect("You must update to the latest version to use the Caldera Toolkit.", 0);
				host.Dialogs.Expect("until the latest version is installed");
			}
			using (RtdTestHost host = new RtdTestHost())
			{
				// A newer minor version: the download is offered, yet the login still goes
				// through.
				host.EditData("server.txt", "ApiVersion = 1.1", "ApiVersion = 1.2");
				host.Start();
				host.Dialogs.Expect("A newer version of the Caldera Toolkit is available for download.", 0);
				Assert.Equal(RtdTestHost.USER, host.Connect("SysInfo", "", "UserName"));
			}
		}

		[Fact]
		public void Downtime_warning_offline_and_online_notices_and_the_usage_limit_warning()
		{
			using (RtdTestHost host = new RtdTestHost())
			{
				new RegistryHelper { UserName = "trial", PasswordHash = (string)host.Soap("validate", "trial", "trial") };
				host.Start();
				RtdConfig.Instance.RefreshLagPendingCountOverride = 0;
				foreach (string id in new[] { "MSFT", "AAPL" })
				{
					int cell;
					host.Connect(out cell, name(id));
					// Each of the two cells must leave PENDING, so two queries are made before the
					// third one, VOD, hits the limit of 2.
					Assert.NotEqual(PENDING, host.WaitFor(cell, v => !PENDING.Equals(v)));
				}
				host.Connect(name("VOD"));
				host.Dialogs.Expect("The usage limit of 2 queries has been reached");
			}
			using (RtdTestHost host = new RtdTestHost())
			{
				host.Start();
				// A 100 ms health check with no failure tolerance, so each status change in
				// server.txt shows as a dialog within the waits.
				RtdConfig.Instance.ServerHealthCheckFrequencyInMilliseconds = 100;
				RtdConfig.Instance.HeartbeatFailureTolerance = 0;
				string now = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
				// StatusStartTime is now and StatusDuration 15, which the warning reports as
				// maintenance in 15 minutes.
				host.EditData("server.txt", "Status = Running\nStatusMessage =\nStatusStartTime =\nStatusDuration =",
					"Status = Stopping\nStatusMessage = Back soon\nStatusStartTime = " + now + "\nStatusDuration = 15");
				host.Dialogs.Expect("The server will stop for maintenance in 15 minutes.");
				host.EditData("server.txt", "Status = Stopping", "Status = Stopped");
				host.Dialogs.Expect("You are now in offline mode.");
				host.EditData("server.txt", "Status = Stopped", "Status = Running");
				host.Dialogs.Expect("You are now online.");
			}
		}
	}
}
