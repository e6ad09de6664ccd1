/*
 * Drives ProxyHelper against LoopbackHttp endpoints that act either as the API server or as an
 * HTTP proxy. Each test checks which proxy type the helper settles on and which requests reach
 * each endpoint. Every helper is built from an RtdLocalConfig parsed from XML, plus a connect
 * action that sends one GET through helper.Proxy, so failover and credential handling are judged
 * by that action's outcome. Credential dialogs are answered by DialogDriver. Tests that can leave
 * credentials behind clear the PROXY_CREDENTIALS AppDomain slot in finally.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Caldera.ShellHandler;
using Sollavo.TalvelixClientCommon;
using Xunit;

namespace Enterprise.Tests.P003
{
	[Collection("ClientCommon")]
	public class ProxyHelperTests
	{
		// The proxies answer for any host, so the API server need not exist.
		private const string API_SERVER = "http://api.talvelix.test";
		/// <summary>
		/// Used as the target when a proxy is in play; the proxy's reply is all that matters.
		/// </summary>
		private const string API_URL = API_SERVER + "/TalvelixApi/Api.asmx";

		/// <summary>
		/// A config as rtdlocal_config.xml gives it (a separate instance, the shared one stays as it is).
		/// </summary>
		private static RtdLocalConfig config(string elements)
		{
			// Every config gets the API URL and LAN override; the caller appends the
			// connection-mode elements.
			string xml = "<RtdLocalConfig><ApiUrl>" + API_SERVER + "</ApiUrl><EnableLanOverride>true</EnableLanOverride>" + elements + "</RtdLocalConfig>";
			return (RtdLocalConfig)new XmlSerializer(typeof(RtdLocalConfig)).Deserialize(new StringReader(xml));
		}

		private static string manualProxy(string addresses)
		{
			// Switches off the no-proxy option and sets the manual proxy list. The failover test
			// passes two addresses joined by ';'.
			return "<EnableNoProxy>false</EnableNoProxy><EnableManualProxy>true</EnableManualProxy><HttpProxyAddress>" + addresses + "</HttpProxyAddress>";
		}

		/// <summary>
		/// Connects the way the RTD server's action does: a web request through the helper's proxy.
		/// </summary>
		private static ProxyHelper helperFor(RtdLocalConfig config)
		{
			// helper is declared before the delegate so the closure reads helper.Proxy at call
			// time, after construction. The URL arrives as the data argument. An HTTP error status
			// makes GetResponse throw a WebException, which the helper sees as a failed attempt.
			ProxyHelper helper = null;
			helper = new ProxyHelper(delegate(object data)
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create((string)data);
				request.Proxy = helper.Proxy;
				request.Timeout = 20000;
				using (request.GetResponse()) { }
			}, config);
			return helper;
		}

		private static string basic(string head)
		{
			foreach (string line in head.Split(new[] { "\r\n" }, StringSplitOptions.None))
			{
				if (line.StartsWith("Proxy-Authorization: Basic ", StringComparison.OrdinalIgnoreCase))
				{
					// The offset 27 is the length of the "Proxy-Authorization: Basic " prefix. The
					// result is the decoded user:password, or null when the header is absent.
					return Encoding.ASCII.GetString(Convert.FromBase64String(line.Substring(27).Trim()));
				}
			}
			return null;
		}

		private static string requireBasicAuth(string head)
		{
			// Acts as an authenticating proxy: it answers 407 with a Basic challenge until a
			// request carries credentials, then answers 200.
			return basic(head) == null ? "407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"p003\"" : "200 OK";
		}

		[Fact]
		public void Direct_NoProxyReachesServer()
		{
			using (LoopbackHttp server = new LoopbackHttp(head => "200 OK"))
			{
				ProxyHelper helper = helperFor(config("<EnableNoProxy>true</EnableNoProxy>"));
				helper.InitialiseConnection(server.Url + "/TalvelixApi/Api.asmx");

				// A direct connection leaves Proxy null, and the server sees a path-only request
				// line.
				Assert.Equal(ProxyHelper.ApiWebServiceProxyType.ForceNoProxy, helper.CurrentProxyType);
				Assert.Null(helper.Proxy);
				Assert.StartsWith("GET /TalvelixApi/Api.asmx ", server.Requests[0]);
			}
			// an error outside the failover and proxy-authentication lists fails the connection
			using (LoopbackHttp server = new LoopbackHttp(head => "401 Unauthorized"))
			{
				ProxyHelper helper = helperFor(config("<EnableNoProxy>true</EnableNoProxy>"));
				// A 401 answer from the server ends in ProxyConnectionException.
				Assert.Throws<ProxyConnectionException>(() => helper.InitialiseConnection(server.Url + "/TalvelixApi/Api.asmx"));
			}
		}

		[Fact]
		public void ManualProxy_RequestGoesThroughProxy()
		{
			using (LoopbackHttp proxy = new LoopbackHttp(head => "200 OK"))
			{
				ProxyHelper helper = helperFor(config(manualProxy(proxy.Url)));
				helper.InitialiseConnection(API_URL);

				Assert.Equal(ProxyHelper.ApiWebServiceProxyType.ManualHttpProxy, helper.CurrentProxyType);
				Assert.Single(proxy.Requests);
				// Through a proxy the request line carries the absolute URL, which shows the
				// request went via the proxy.
				Assert.StartsWith("GET " + API_URL + " ", proxy.Requests[0]);
			}
		}

		[Fact]
		public void Failover_BadGatewayMovesToNextProxy()
		{
			using (LoopbackHttp first = new LoopbackHttp(head => "502 Bad Gateway"))
			using (LoopbackHttp second = new LoopbackHttp(head => "200 OK"))
			{
				ProxyHelper helper = helperFor(config(manualProxy(first.Url + ";" + second.Url)));
				int errors = 0;
				// The first proxy's 502 is logged once, the second proxy is tried, and
				// ProxyAddress ends up on the second proxy.
				helper.LogError += ex => errors++;
				helper.InitialiseConnection(API_URL);

				Assert.Single(first.Requests);
				Assert.Single(second.Requests);
				Assert.Equal(1, errors);
				Assert.StartsWith(second.Url, helper.ProxyAddress);
			}
		}

		[Fact]
		public void ProxyAuthenticationRequired_AsksForCredentialsAndRetries()
		{
			using (LoopbackHttp proxy = new LoopbackHttp(requireBasicAuth))
			{
				ProxyHelper helper = helperFor(config(manualProxy(proxy.Url)));
				try
				{
					// The first 407 brings up the dialog, which is filled and confirmed. It must
					// appear only once, and the retried request must carry puser:psecret while the
					// helper keeps the user and domain.
					using (DialogDriver<ProxyCredentials> driver = new DialogDriver<ProxyCredentials>(dialog =>
					{
						DialogDriver<ProxyCredentials>.Find(dialog, "txtUserName").Text = "puser";
						DialogDriver<ProxyCredentials>.Find(dialog, "txtPassword").Text = "psecret";
						DialogDriver<ProxyCredentials>.Find(dialog, "txtDomain").Text = "pdomain";
						((Button)DialogDriver<ProxyCredentials>.Find(dialog, "btnOK")).PerformClick();
					}))
					{
						helper.InitialiseConnection(API_URL);
						Assert.Equal(1, driver.Shown);
						Assert.Null(driver.Error);
					}

					Assert.Equal("puser", helper.ProxyUser);
					Assert.Equal("pdomain", helper.ProxyDomain);
					Assert.Equal("puser:psecret", basic(proxy.Requests[proxy.Requests.Count - 1]));
				}
				finally
				{
					// Clears the credentials kept for the process so later tests start without
					// them.
					AppDomain.CurrentDomain.SetData("PROXY_CREDENTIALS", null);
				}
			}
		}

		[Fact]
		public void ProxyAuthenticationCancelled_FailsTheConnection()
		{
			using (LoopbackHttp proxy = new LoopbackHttp(requireBasicAuth))
			using (new DialogDriver<ProxyCredentials>(dialog => dialog.DialogResult = DialogResult.Cancel))
			{
				ProxyHelper helper = helperFor(config(manualProxy(proxy.Url)));
				Assert.Throws<ProxyConnectionException>(() => helper.InitialiseConnection(API_URL));
			}
		}

		[Fact]
		public void IntegrationMode_ProxyAndCredentialsFromLastKnownLogin()
		{
			using (LoopbackHttp server = new LoopbackHttp(head => "200 OK"))
			{
				// before any platform login the connection goes through the default proxy
				helperFor(config("<IsIntegrationMode>true</IsIntegrationMode>")).InitialiseConnection(server.Url + "/TalvelixApi/Api.asmx");
				Assert.Single(server.Requests);
			}
			// The test overwrites the login details file, so its previous content is saved and
			// restored in finally.
			string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Caldera", "logindetails.xml");
			string saved = File.Exists(file) ? File.ReadAllText(file) : null;
			using (LoopbackHttp proxy = new LoopbackHttp(requireBasicAuth))
			{
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(file));
					// Login details that name the proxy and its credentials. After Login, an
					// integration-mode helper is expected to use them without a dialog (Shown
					// stays 0), and the last proxy request carries them.
					File.WriteAllText(file, "<LoginDetails><UserName>demo</UserName><ManualProxyEnabled>true</ManualProxyEnabled><Proxy>" + proxy.Url
						+ "</Proxy><ProxyDomain>pdomain</ProxyDomain><ProxyUserName>puser</ProxyUserName><ProxyPassword>psecret</ProxyPassword></LoginDetails>");
					using (RtdLoginFactory platform = new RtdLoginFactory())
					{
						platform.Login(default(CalderaApplication), IntPtr.Zero);
					}

					ProxyHelper helper = helperFor(config("<IsIntegrationMode>true</IsIntegrationMode>"));
					using (DialogDriver<ProxyCredentials> driver = new DialogDriver<ProxyCredentials>(dialog => dialog.DialogResult = DialogResult.Cancel))
					{
						helper.InitialiseConnection(API_URL);
						Assert.Equal(0, driver.Shown);
					}

					Assert.Equal(ProxyHelper.ApiWebServiceProxyType.ManualHttpProxy, helper.CurrentProxyType);
					Assert.Equal("puser:psecret", basic(proxy.Requests[proxy.Requests.Count - 1]));
				}
				finally
				{
					using (RtdLoginFactory platform = new RtdLoginFactory())
					{
						// Resets the login state before restoring the file, so later helpers do
						// not pick up this proxy.
						platform.ResetLoginState();
					}
					AppDomain.CurrentDomain.SetData("PROXY_CREDENTIALS", null);
					if (saved != null)
					{
						File.WriteAllText(file, saved);
					}
					else
					{
						File.Delete(file);
					}
				}
			}
		}
	}
}
