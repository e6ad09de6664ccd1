using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using Sollavo.TalvelixClientCommon;
using Sollavo.TalvelixComAddin;
using Sollavo.TalvelixComAddin.Controls;
using Sollavo.TalvelixRtdServer;
using Xunit;
using StatusBar = Sollavo.TalvelixComAddin.Controls.StatusBar;

namespace Enterprise.Tests.P009
{
	/// <summary>
	/// The Excel stand-in with the add-in loaded as Excel loads it (window, add-in start, XLL, RTD server), run on a
	/// UI thread of its own, against the API server stand-in started in-process on a free port. rtdlocal_config.xml
	/// beside the 003 assembly points at it and the remembered login is set in the registry; the user's
	/// Preferences.xml is kept aside. All is restored on Dispose. Modal dialogs are answered (Yes or OK) and recorded.
	/// Mono posts every WindowsFormsSynchronizationContext to one static control: while Excel runs it is one of Excel's thread.
	/// Mono's Application.Idle is one for all threads (per thread on Windows): the add-in's Idle handlers, which it never
	/// removes, are removed on Dispose, else they run (on the closed pane) whenever another part's thread pumps messages.
	/// </summary>
	public sealed class ExcelAddinHost : IDisposable
	{
		public const string USER = "demo", PASSWORD = "demo";

		private readonly string m_configFile = RtdLocalConfig.GetFileName();
		private readonly string m_savedConfig, m_savedUser, m_savedHash, m_savedPreferences;
		private readonly string m_preferencesFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Caldera Toolkit", "Preferences.xml");
		private readonly string m_dataDir = Path.Combine(Path.GetTempPath(), "p009_" + Guid.NewGuid().ToString("N"));
		private readonly ManualResetEvent m_started = new ManualResetEvent(false);
		private readonly Thread m_uiThread, m_dialogThread;
		private readonly HashSet<Form> m_seen = new HashSet<Form>();
		private volatile bool m_stop;
		private Exception m_startError;
		private static readonly FieldInfo s_invokeControl = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
		private readonly object m_savedInvokeControl = s_invokeControl != null ? s_invokeControl.GetValue(null) : null;
		private readonly Delegate[] m_idleHandlers = idleHandlers();

		public readonly int Port = freePort();
		public readonly List<string> Dialogs = new List<string>();
		/// <summary>The addresses the pane's Library tab is sent to, from before the first login on.</summary>
		public readonly List<string> Library;
		public TalvelixApiServer.ApiServer Server;
		public ApplicationClass App;
		public Form Window;

		public ExcelAddinHost()
		{
			Directory.CreateDirectory(m_dataDir);
			string data = Path.Combine(Path.GetDirectoryName(new Uri(typeof(TalvelixApiServer.ApiServer).Assembly.CodeBase).LocalPath), "data");
			foreach (string file in Directory.GetFiles(data)) File.Copy(file, Path.Combine(m_dataDir, Path.GetFileName(file)));
			Server = new TalvelixApiServer.ApiServer();
			Server.Start(Port, m_dataDir);

			m_savedConfig = File.Exists(m_configFile) ? File.ReadAllText(m_configFile) : null;
			File.WriteAllText(m_configFile, "<RtdLocalConfig><ApiUrl>http://127.0.0.1:" + Port + "</ApiUrl><QueryTimeout>20000</QueryTimeout><LogFileEnabled>true</LogFileEnabled><LogFileLevel>Debug</LogFileLevel></RtdLocalConfig>");
			RtdLocalConfig.init();
			m_savedPreferences = File.Exists(m_preferencesFile) ? File.ReadAllText(m_preferencesFile) : null;
			if (m_savedPreferences != null) File.Delete(m_preferencesFile);

			RegistryHelper registry = new RegistryHelper();
			m_savedUser = registry.UserName;
			m_savedHash = registry.PasswordHash;
			Type client = Type.GetType("Sollavo.TalvelixApiClient.ApiClient, Sollavo.TalvelixApiClient", true);
			object api = Activator.CreateInstance(client, "http://127.0.0.1:" + Port, (int?)20000);
			registry.UserName = USER;
			registry.PasswordHash = (string)client.GetMethod("validate").Invoke(api, new object[] { USER, PASSWORD });

			// the assemblies Excel would load: the add-in (with its XLL module) and the RTD server
			GC.KeepAlive(typeof(AddinModule));
			GC.KeepAlive(typeof(RtdServer));

			m_dialogThread = new Thread(answerDialogs) { IsBackground = true };
			m_dialogThread.Start();
			m_uiThread = new Thread(runExcel) { IsBackground = true };
			m_uiThread.SetApartmentState(ApartmentState.STA);
			m_uiThread.Start();
			Assert.True(m_started.WaitOne(60000), "Excel stand-in did not start");
			if (m_startError != null) throw m_startError;
			Library = Ui(() => BrowserRecorder.Attach(Field<WebBrowser>(Pane, "webTemplates")));
		}

		public AddinModule Module
		{
			get { return Sollavo.TalvelixComAddin.AddinHelper.AddinModule; }
		}

		public ActionPane Pane
		{
			get { return Ui(() => (ActionPane)Module.adxExcelTaskPanesCollectionItem1.TaskPaneInstance); }
		}

		public Worksheet Sheet
		{
			get { return Ui(() => (Worksheet)App.ActiveSheet); }
		}

		/// <summary>Runs the action on Excel's UI thread (a minute at most: a test never blocks on Excel).</summary>
		public T Ui<T>(Func<T> action)
		{
			if (!Window.InvokeRequired)
			{
				return action();
			}
			IAsyncResult call = Window.BeginInvoke(action);
			if (!call.AsyncWaitHandle.WaitOne(60000))
			{
				throw new TimeoutException("Excel's UI thread is busy: " + string.Join("|", Dialogs) + " open: "
					+ string.Join(",", System.Windows.Forms.Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + (f.Visible ? "+v" : "") + (f.Modal ? "+m" : "") + (f.TopLevel ? "+t" : ""))));
			}
			return (T)Window.EndInvoke(call);
		}

		public void Ui(System.Action action)
		{
			Ui<object>(() => { action(); return null; });
		}

		/// <summary>A private field of the object (the pane's controls).</summary>
		public static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		/// <summary>Calls a private method of the object.</summary>
		public static object Call(object target, string name, params object[] args)
		{
			return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}

		/// <summary>Waits (letting Excel work) until the check passes; false on timeout.</summary>
		public bool WaitUntil(Func<bool> check, int timeoutMs = 20000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
			while (DateTime.Now < end)
			{
				if (Ui(check)) return true;
				Thread.Sleep(100);
			}
			return Ui(check);
		}

		public string CellText(string address)
		{
			return Ui(() => (string)((Worksheet)App.ActiveSheet).get_Range(address, Type.Missing).Text);
		}

		/// <summary>Logs in through the pane's status bar (as its Log in link does) and waits for the pane to show it.</summary>
		public void Login()
		{
			Ui(() => Sollavo.TalvelixComAddin.AddinHelper.Login());
			Ui(() => Field<StatusBar>(Pane, "pnlStatus").UpdateStatus());
			Assert.True(WaitUntil(() => Sollavo.TalvelixComAddin.AddinHelper.IsLoggedIn && Field<ComboBox>(Pane, "cmbFunctions").Items.Count > 0), "not logged in: " + string.Join("|", Dialogs) + " user=" + Ui(() => App.Evaluate("=dxsi(\"UserName\")")) + " shared=" + (File.Exists(Sollavo.TalvelixClientCommon.DataModel.SharedData.StoragePath) ? File.ReadAllText(Sollavo.TalvelixClientCommon.DataModel.SharedData.StoragePath) : "none"));
		}

		public bool SawDialog(string part)
		{
			lock (Dialogs) return Dialogs.Any(d => d.Contains(part));
		}

		private void runExcel()
		{
			try
			{
				SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
				Control invokeControl = new Control();
				invokeControl.CreateControl();
				if (s_invokeControl != null) s_invokeControl.SetValue(null, invokeControl);
				App = new ApplicationClass();
				App.Workbooks.Add(Type.Missing);
				ExcelWindow window = new ExcelWindow(App);
				AddinWindowHooks.Attach(App, window);
				Window = window;
				window.Shown += delegate { window.BeginInvoke(new System.Action(() => m_started.Set())); };
				System.Windows.Forms.Application.Run(window);
			}
			catch (Exception ex)
			{
				m_startError = ex;
				m_started.Set();
			}
		}

		/// <summary>Answers each modal dialog (message box, e-mail form ...) with Yes or OK and records its texts.</summary>
		private void answerDialogs()
		{
			while (!m_stop)
			{
				Thread.Sleep(100);
				Form[] forms;
				try { forms = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray(); }
				catch (InvalidOperationException) { continue; }
				foreach (Form form in forms)
				{
					if (form == Window || !form.TopLevel || !form.IsHandleCreated || !form.Visible || !form.Modal) continue;
					if (m_seen.Add(form))
					{
						lock (Dialogs) Dialogs.Add(form.GetType().Name + ": " + describe(form));
					}
					if (form.GetType().Name == "Credentials")
					{
						// the RTD server's login dialog (after an explicit logout the login is no longer remembered)
						try { form.BeginInvoke(new System.Action(() => login(form))); }
						catch (Exception) { }
						continue;
					}
					// a question (Yes/No) is answered Yes, anything else OK
					DialogResult answer = form.Controls.OfType<Button>().Any(b => b.Text.Replace("&", "") == "Yes") ? DialogResult.Yes : DialogResult.OK;
					try { form.BeginInvoke(new System.Action(() => { if (!form.IsDisposed) form.DialogResult = answer; })); }
					catch (Exception) { }
				}
			}
		}

		private static void login(Form credentials)
		{
			if (credentials.IsDisposed) return;
			credentials.Controls["userName"].Text = USER;
			credentials.Controls["password"].Text = PASSWORD;
			((Button)credentials.Controls["ok"]).PerformClick();
		}

		private static string describe(Control control)
		{
			FieldInfo message = control.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			return string.Join(" ", new[] { control.Text, message != null ? (string)message.GetValue(control) : null }.Concat(control.Controls.Cast<Control>().Select(describe)).Where(t => !string.IsNullOrEmpty(t)));
		}

		public void Dispose()
		{
			try { Ui(() => Window.Close()); } catch { }
			m_uiThread.Join(30000);
			if (s_invokeControl != null) s_invokeControl.SetValue(null, m_savedInvokeControl);
			foreach (EventHandler handler in idleHandlers().Except(m_idleHandlers)) System.Windows.Forms.Application.Idle -= handler;
			m_stop = true;
			try { Server.Stop(); } catch { }
			RegistryHelper registry = new RegistryHelper();
			registry.UserName = m_savedUser;
			registry.PasswordHash = m_savedHash;
			if (m_savedConfig != null) File.WriteAllText(m_configFile, m_savedConfig); else File.Delete(m_configFile);
			RtdLocalConfig.init();
			if (m_savedPreferences != null) File.WriteAllText(m_preferencesFile, m_savedPreferences); else if (File.Exists(m_preferencesFile)) File.Delete(m_preferencesFile);
			try { Directory.Delete(m_dataDir, true); } catch { }
		}

		/// <summary>The handlers of Mono's Application.Idle (kept by the windowing driver); none found elsewhere.</summary>
		private static Delegate[] idleHandlers()
		{
			FieldInfo driverField = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetField("driver", BindingFlags.NonPublic | BindingFlags.Static);
			object driver = driverField != null ? driverField.GetValue(null) : null;
			FieldInfo idle = driver != null ? driver.GetType().GetField("Idle", BindingFlags.NonPublic | BindingFlags.Instance) : null;
			EventHandler handlers = idle != null ? (EventHandler)idle.GetValue(driver) : null;
			return handlers != null ? handlers.GetInvocationList() : new Delegate[0];
		}

		private static int freePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	[CollectionDefinition("P009")]
	public class ExcelAddinCollection : ICollectionFixture<ExcelAddinHost>
	{
	}
}
