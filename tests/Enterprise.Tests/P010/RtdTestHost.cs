using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Office.Interop.Excel;
using Sollavo.TalvelixClientCommon;
using Sollavo.TalvelixRtdServer;
using Xunit;

namespace Enterprise.Tests.P010
{
	/// <summary>
	/// Drives 010's RtdServer as Excel does (ServerStart with this IRTDUpdateEvent, ConnectData,
	/// RefreshData after UpdateNotify) against the API server stand-in started in-process on a free
	/// port, with a copy of its data. rtdlocal_config.xml beside the 003 assembly is pointed at that
	/// port and the remembered login is set in the registry; both are restored on Dispose.
	/// </summary>
	internal sealed class RtdTestHost : IRTDUpdateEvent, IDisposable
	{
		public const string USER = "demo", PASSWORD = "demo";

		private readonly AutoResetEvent m_notified = new AutoResetEvent(false);
		private readonly string m_configFile = RtdLocalConfig.GetFileName();
		private readonly string m_savedConfig;
		private readonly string m_savedUser, m_savedHash;
		private int m_nextTopicId;

		public readonly string DataDir = Path.Combine(Path.GetTempPath(), "p010_" + Guid.NewGuid().ToString("N"));
		public readonly int Port = freePort();
		public readonly Dictionary<int, object> Values = new Dictionary<int, object>();
		public readonly DialogWatcher Dialogs = new DialogWatcher();
		/// <summary>The API server stand-in, run as its own program (as users start it).</summary>
		public Process Server;
		public RtdServer Rtd;

		static RtdTestHost()
		{
			// Mono counts a connection that failed against a stopped listener as busy; with the
			// default limit of 2 per host the next requests wait for a free one until they time out
			ServicePointManager.DefaultConnectionLimit = 100;
			// A message box shown from a ThreadPool thread (the RTD server's notices) would leave
			// WinForms' synchronization context on that thread; Mono's synchronous web requests then
			// post their continuations to it, where nothing runs them
			System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
		}

		/// <param name="startServer">false: nothing listens on the port (the server is down)</param>
		public RtdTestHost(bool startServer = true)
		{
			copyDirectory(Path.Combine(Path.GetDirectoryName(serverExe), "data"), DataDir);
			m_savedConfig = File.Exists(m_configFile) ? File.ReadAllText(m_configFile) : null;
			File.WriteAllText(m_configFile, "<RtdLocalConfig><ApiUrl>" + ApiUrl + "</ApiUrl><QueryTimeout>20000</QueryTimeout></RtdLocalConfig>");
			RtdLocalConfig.init();

			RegistryHelper registry = new RegistryHelper();
			m_savedUser = registry.UserName;
			m_savedHash = registry.PasswordHash;
			if (startServer)
			{
				Server = Process.Start(new ProcessStartInfo("mono", "\"" + serverExe + "\" " + Port + " \"" + DataDir + "\"") { UseShellExecute = false });
				waitForPort();
			}
			registry.UserName = startServer ? USER : string.Empty;
			registry.PasswordHash = startServer ? (string)Soap("validate", USER, PASSWORD) : string.Empty;
		}

		public string ApiUrl
		{
			get { return "http://127.0.0.1:" + Port; }
		}

		/// <summary>Creates the RTD server and starts it as Excel does for the first =RTD formula.</summary>
		public RtdServer Start()
		{
			Rtd = new RtdServer();
			Assert.Equal(1, Rtd.ServerStart(this));
			return Rtd;
		}

		/// <summary>ConnectData for a new topic with the strings of =RTD("CalderaRtdServer","",strings...).</summary>
		public object Connect(out int id, params string[] strings)
		{
			id = Interlocked.Increment(ref m_nextTopicId);
			Array topic = strings;
			bool getNewValues = true;
			return Rtd.ConnectData(id, ref topic, ref getNewValues);
		}

		public object Connect(params string[] strings)
		{
			int id;
			return Connect(out id, strings);
		}

		/// <summary>Calls RefreshData after each UpdateNotify until the topic's value passes the check.</summary>
		public object WaitFor(int id, Func<object, bool> done = null, int timeoutMs = 20000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
			while (true)
			{
				object value;
				if (Values.TryGetValue(id, out value) && (done == null || done(value))) return value;
				if (DateTime.Now > end) return value;
				m_notified.WaitOne(200);
				Refresh();
			}
		}

		public int Refresh()
		{
			int count = 0;
			Array data = Rtd.RefreshData(ref count);
			for (int i = 0; i < count; i++)
			{
				Values[(int)data.GetValue(0, i)] = data.GetValue(1, i);
			}
			return count;
		}

		/// <summary>Calls the API server through 001's ApiClient (late-bound: the test project has no System.Web.Services).</summary>
		public object Soap(string method, params object[] args)
		{
			Type client = Type.GetType("Sollavo.TalvelixApiClient.ApiClient, Sollavo.TalvelixApiClient", true);
			object api = Activator.CreateInstance(client, ApiUrl, (int?)20000);
			if (method != "validate") client.GetMethod("login").Invoke(api, new object[] { USER, PASSWORD });
			return client.GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(api, args);
		}

		/// <summary>Edits a data file of the API server and makes it read its data again.</summary>
		public void EditData(string file, string from, string to)
		{
			string path = Path.Combine(DataDir, file);
			File.WriteAllText(path, File.ReadAllText(path).Replace(from, to));
			Soap("clearDataCache");
		}

		public static string[] Topic(string method, string date, string field, string idType, string id)
		{
			return new[] { method, date, field, "", "", idType, id };
		}

		#region IRTDUpdateEvent

		public int UpdateNotifyCount;

		public void UpdateNotify()
		{
			Interlocked.Increment(ref UpdateNotifyCount);
			m_notified.Set();
		}

		public int HeartbeatInterval { get; set; }

		public void Disconnect() { }

		#endregion

		public void Dispose()
		{
			try { if (Rtd != null) Rtd.ServerTerminate(); } catch { }
			if (Server != null) { Server.Kill(); Server.WaitForExit(5000); Server.Dispose(); }
			Dialogs.Dispose();
			RegistryHelper registry = new RegistryHelper();
			registry.UserName = m_savedUser;
			registry.PasswordHash = m_savedHash;
			if (m_savedConfig != null) File.WriteAllText(m_configFile, m_savedConfig); else File.Delete(m_configFile);
			RtdLocalConfig.init();
			try { Directory.Delete(DataDir, true); } catch { }
		}

		private static string serverExe
		{
			get { return new Uri(typeof(TalvelixApiServer.ApiServer).Assembly.CodeBase).LocalPath; }
		}

		private void waitForPort()
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (true)
			{
				try { using (new TcpClient("127.0.0.1", Port)) return; }
				catch (SocketException) { if (DateTime.Now > end) throw; Thread.Sleep(100); }
			}
		}

		private static readonly HashSet<int> s_usedPorts = new HashSet<int>();

		/// <summary>A free loopback port not used by an earlier test of this run.</summary>
		private static int freePort()
		{
			while (true)
			{
				TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
				listener.Start();
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				listener.Stop();
				if (s_usedPorts.Add(port)) return port;
			}
		}

		private static void copyDirectory(string source, string target)
		{
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
			{
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
			}
		}
	}
}
