/*
 * Runs the admin tool's ConnectionTestHelper against a URL written into rtdlocal_config.xml and
 * checks the start, fail and end events it raises, in order. Each test saves the config file when
 * it is constructed and writes it back on Dispose, so the URL change does not outlive the test.
 * The full test starts the API server in-process on a free port and sets the remembered login in
 * the registry first. The quick test points at a port where nothing listens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Sollavo.TalvelixClientCommon;
using Welmedex.RenmeTo;
using Xunit;

namespace Enterprise.Tests.P011
{
    /// <summary>
    /// The connection tests as the admin tool runs them: rtdlocal_config.xml beside the assemblies
    /// points at the API server stand-in (or at a closed port), the events are collected in order.
    /// </summary>
    [Collection("AdminTool")]
    public class ConnectionTestHelperTests : IDisposable
    {
        private static readonly string ConfigPath =
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(RtdLocalConfig).Assembly.CodeBase).LocalPath), "rtdlocal_config.xml");
        /// <summary>
        /// This is read once per test instance, since xUnit constructs the class anew for each
        /// test, and Dispose writes this text back.
        /// </summary>
        private readonly string m_saved = File.ReadAllText(ConfigPath);
        private readonly List<string> m_events = new List<string>();

        public void Dispose()
        {
            File.WriteAllText(ConfigPath, m_saved);
        }

        /// <summary>
        /// Port 0 lets the OS pick an unused loopback port. The listener is stopped at once, so
        /// nothing is left listening on that port.
        /// </summary>
        private static int freePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private ConnectionTestHelper helperFor(string apiUrl)
        {
            // Only the ApiUrl element is replaced, so the other settings are kept. init must
            // re-read the file and succeed before the helper is created, so that the helper uses
            // the new URL.
            XDocument config = XDocument.Load(ConfigPath);
            config.Root.Element("ApiUrl").Value = apiUrl;
            config.Save(ConfigPath);
            Assert.True(RtdLocalConfig.init());

            var helper = new ConnectionTestHelper();
            // Each event is stored with its kind as a prefix, so the tests can check which events
            // came and in what order.
            helper.ConnectionTestStart += (s, e) => m_events.Add("Start " + e.Message);
            helper.ConnectionTestFail += (s, e) => m_events.Add("Fail " + e.Message);
            helper.ConnectionTestEnd += (s, e) => m_events.Add("End " + e.Message);
            return helper;
        }

        [Fact]
        public void FullTestDrivesTheRtdServerAgainstTheApiServer()
        {
            var server = new TalvelixApiServer.ApiServer();
            string url = "http://127.0.0.1:" + freePort();
            server.Start(new Uri(url).Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
            // the remembered login the RTD server starts with (else it asks in a modal dialog)
            var registry = new Sollavo.TalvelixRtdServer.RegistryHelper();
            // These are restored in finally, so a run that throws still leaves the stored login as
            // it was.
            string savedUser = registry.UserName, savedHash = registry.PasswordHash;
            try
            {
                registry.UserName = "demo";
                registry.PasswordHash = new Sollavo.TalvelixApiClient.ApiClient(url, 20000).validate("demo", "demo");
                helperFor(url).RunTest(false);
            }
            finally
            {
                registry.UserName = savedUser;
                registry.PasswordHash = savedHash;
                server.Stop();
            }
            // There must be exactly two events: a start, and an end that carries the whole debug
            // log, with no fail between them.
            Assert.Equal(2, m_events.Count);
            Assert.StartsWith("Start ----Starting", m_events[0]);
            string log = m_events[1];
            Assert.StartsWith("End [Debug] RTD rtdServer = ", log);
            Assert.Contains("RTD ServerStart(Welmedex.RenmeTo.TestUpdateEvent)", log);
            Assert.Contains("RTD ConnectData(4,GroupData||InstrumentName|||ANY|MSFT|DATATYPE|INSTRUMENT,True)", log);
            Assert.Contains("RTD Server Url = " + url, log);
            Assert.Contains("RTD Instrument Name = Microsoft Corp", log);
            Assert.Contains("RTD Exchange Rate = 1.3205", log);
            Assert.Contains("RTD ServerTerminate()", log);
            Assert.EndsWith("---Caldera Toolkit connection test completed---", log);
        }

        [Fact]
        public void QuickTestWithTheServerDownReportsTheFailure()
        {
            // The listener from freePort is already stopped, so the connection to this URL is
            // refused.
            helperFor("http://127.0.0.1:" + freePort()).RunSimpleTest();

            Assert.StartsWith("Start ----Starting", m_events[0]);
            Assert.Contains(m_events, e => e.StartsWith("Fail ") && e.Contains("Caldera server"));
            Assert.StartsWith("End ", m_events[m_events.Count - 1]);
            Assert.EndsWith("---Caldera Toolkit connection test completed---", m_events[m_events.Count - 1]);
            Assert.DoesNotContain(m_events, e => e.Contains("API Version"));
        }
    }
}
