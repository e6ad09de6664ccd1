/*
 * Drives the admin tool's main form through AdminToolHarness and checks several areas: the view
 * switching, the proxy controls, saving both XML config files, the quick and full connection tests
 * against an API server started on a free loopback port, the test log's copy and clear buttons,
 * and the live-help navigation handler. xUnit builds a fresh harness for each test through the
 * field initializer and disposes it in Dispose. Disposing writes the config files back, so edits
 * made by one test never reach the next. Message boxes are closed by the harness and checked
 * through its Dialogs list, each entry recorded as caption|text.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml.Linq;
using NSpring.Logging;
using Sollavo.TalvelixClientCommon.Controls;
using Sollavo.TalvelixComAddin.DataModel;
using Xunit;

namespace Enterprise.Tests.P008
{
    /// <summary>
    /// These tests share the "AdminTool" collection with the support e-mail tests, so xUnit runs
    /// them one after another. Both edit the same config files beside the assemblies and use the
    /// same static invoke control.
    /// </summary>
    [Collection("AdminTool")]
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// The harness constructor copies the sample configs and shows the form, so each test
        /// starts from the same file contents.
        /// </summary>
        private readonly AdminToolHarness m_tool = new AdminToolHarness();

        public void Dispose()
        {
            m_tool.Dispose();
        }

        /// <summary>
        /// Binding to port 0 lets the operating system choose an unused loopback port. The listener
        /// is then stopped, so the port is only likely, not certain, to be free when the caller
        /// binds it.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void TheFourViewsSwitchFromTheMenuButtons()
        {
            // Each entry pairs a menu button with the view it shows and the header it sets.
            // Entries are anonymous class instances, so == in the loop compares them by reference
            // and is true only for the clicked entry.
            var views = new[]
            {
                new { Button = "rbAddin", View = "pnlAddinConfig", Header = "Add-In Configuration" },
                new { Button = "rbEmail", View = "supportEmailCtrl", Header = "Support Email" },
                new { Button = "rbLiveHelp", View = "pnlLiveHelp", Header = "Live Help" },
                new { Button = "rbRtdConfig", View = "tlpRTD", Header = "RTD Local Configuration" },
            };
            // Opening the form must not raise any message box.
            Assert.Empty(m_tool.Dialogs);
            foreach (var shown in views)
            {
                m_tool.Click(shown.Button);
                foreach (var view in views)
                {
                    // After each click, only the clicked entry's view is visible and only its
                    // button is pressed; all three others are hidden and released.
                    Assert.Equal(view == shown, m_tool.Get<Control>(view.View).Visible);
                    Assert.Equal(view == shown, m_tool.Get<RibbonButton>(view.Button).IsPressed);
                }
                Assert.Equal(shown.Header, m_tool.Get<Label>("lblInfoHeader").Text);
            }
        }

        [Fact]
        public void RtdSettingsShowTheFileAndSaveWritesThemBack()
        {
            // Before any edit, the form's controls must show what the freshly copied sample file
            // holds.
            XElement file = XDocument.Load(AdminToolHarness.RtdConfigPath).Root;
            Assert.Equal(file.Element("ApiUrl").Value, m_tool.Get<TextBox>("txtApiUrl").Text);
            Assert.Equal(file.Element("QueryTimeout").Value, m_tool.Get<NumericUpDown>("numQueryTimeout").Value.ToString());
            Assert.Equal(file.Element("LogFileLevel").Value, m_tool.Get<ComboBox>("cboLogFileLevel").SelectedItem.ToString());
            Assert.Equal(file.Element("LogEventLogLevel").Value, m_tool.Get<ComboBox>("cboLogEventLogLevel").SelectedItem.ToString());

            m_tool.Get<TextBox>("txtApiUrl").Text = "http://127.0.0.1:9/";
            m_tool.Get<NumericUpDown>("numQueryBatchSize").Value = 250;
            m_tool.Get<ComboBox>("cboLogFileLevel").SelectedItem = Level.Debug;
            m_tool.Get<CheckBox>("chkOverrideLanSettings").Checked = true;
            m_tool.Get<RadioButton>("radManualProxy").Checked = true;
            // The spaces around the address check that saving trims it: the file gets
            // "proxy.local:8080".
            m_tool.Get<TextBox>("txtProxyServerAddress").Text = " proxy.local:8080 ";
            m_tool.Click("btnSaveRtdLocalConfig");

            Assert.Equal(new[] { "Saved successfully!|RTD Config saved successfully" }, m_tool.Dialogs);
            file = XDocument.Load(AdminToolHarness.RtdConfigPath).Root;
            Assert.Equal("http://127.0.0.1:9/", file.Element("ApiUrl").Value);
            Assert.Equal("250", file.Element("QueryBatchSize").Value);
            Assert.Equal("Debug", file.Element("LogFileLevel").Value);
            // Choosing the manual proxy writes EnableManualProxy as true and EnableNoProxy as
            // false.
            Assert.Equal("true", file.Element("EnableManualProxy").Value);
            Assert.Equal("false", file.Element("EnableNoProxy").Value);
            Assert.Equal("proxy.local:8080", file.Element("HttpProxyAddress").Value);
        }

        [Fact]
        public void ProxyOptionsEnableWithTheOverrideAndTheProxyType()
        {
            var overrideLan = m_tool.Get<CheckBox>("chkOverrideLanSettings");
            var radios = new[] { "radNoProxy", "radManualProxy", "radManualPac" }.Select(m_tool.Get<RadioButton>).ToArray();
            var proxyBox = m_tool.Get<TextBox>("txtProxyServerAddress");
            var pacBox = m_tool.Get<TextBox>("txtPacUri");

            // Checking the box and then unchecking it makes the change handler run and disable the
            // controls, whatever the sample file set.
            overrideLan.Checked = true;
            overrideLan.Checked = false;
            Assert.False(radios.Any(r => r.Enabled) || proxyBox.Enabled || pacBox.Enabled);

            overrideLan.Checked = true;
            Assert.True(radios.All(r => r.Enabled));
            // The radios are in order no proxy, manual, PAC. Manual enables only the address box,
            // PAC enables only the PAC box, and no proxy enables neither box.
            radios[1].Checked = true;
            Assert.True(proxyBox.Enabled && !pacBox.Enabled);
            radios[2].Checked = true;
            Assert.True(!proxyBox.Enabled && pacBox.Enabled);
            radios[0].Checked = true;
            Assert.False(proxyBox.Enabled || pacBox.Enabled);
        }

        [Fact]
        public void QuickTestShowsTheApiVersionOfTheServer()
        {
            var server = new TalvelixApiServer.ApiServer();
            int port = FreePort();
            server.Start(port, Path.Combine(AdminToolHarness.Dir, "data"));
            try
            {
                // an unsaved URL is what the test uses
                m_tool.Get<TextBox>("txtApiUrl").Text = "http://127.0.0.1:" + port;
                // Run keeps pumping messages until btnRunTest is enabled again, which marks the
                // end of the background test, or until the default 60 seconds run out.
                m_tool.Run(() => m_tool.Click("btnRunQuickTest"), () => m_tool.Get<Button>("btnRunTest").Enabled);
            }
            finally
            {
                // The server is stopped before the log is read; the wait above has already let the
                // test write its output.
                server.Stop();
            }
            string log = m_tool.Get<TextBox>("txtMessage").Text;
            Assert.Contains("Caldera Toolkit connection test---", log);
            // The version number comes from the running server, so only its digit.digit form is
            // checked.
            Assert.Matches(@"API Version \d+\.\d+", log);
            Assert.Contains("---Caldera Toolkit connection test completed---", log);
            Assert.False(m_tool.Get<PictureBox>("pbRunning").Visible);
        }

        [Fact]
        public void FullTestShowsTheValuesOfTheServer()
        {
            var server = new TalvelixApiServer.ApiServer();
            string url = "http://127.0.0.1:" + FreePort();
            server.Start(new Uri(url).Port, Path.Combine(AdminToolHarness.Dir, "data"));
            // the remembered login the RTD server starts with (else it asks in a modal dialog)
            var registry = new Sollavo.TalvelixRtdServer.RegistryHelper();
            // The user's real login is kept here so the finally block can restore it.
            string savedUser = registry.UserName, savedHash = registry.PasswordHash;
            try
            {
                registry.UserName = "demo";
                // validate returns the hash for the demo login. Stored beside the user name, it is
                // the remembered login that the RTD server starts with.
                registry.PasswordHash = new Sollavo.TalvelixApiClient.ApiClient(url, 20000).validate("demo", "demo");
                // the RTD server reads the saved settings
                m_tool.Get<TextBox>("txtApiUrl").Text = url;
                // Unlike the quick test, the full test reads the saved settings, so the URL is
                // saved first. The harness closes the saved dialog that this raises.
                m_tool.Click("btnSaveRtdLocalConfig");
                m_tool.Run(() => m_tool.Click("btnRunTest"), () => m_tool.Get<Button>("btnRunTest").Enabled);
            }
            finally
            {
                registry.UserName = savedUser;
                registry.PasswordHash = savedHash;
                server.Stop();
            }
            string log = m_tool.Get<TextBox>("txtMessage").Text;
            // These values come from the data folder the server was started with.
            Assert.Contains("RTD Instrument Name = Microsoft Corp", log);
            Assert.Contains("RTD Exchange Rate = 1.3205", log);
            Assert.Contains("---Caldera Toolkit connection test completed---", log);
        }

        [Fact]
        public void TestLogCopiesToTheClipboardAndClears()
        {
            var log = m_tool.Get<TextBox>("txtMessage");
            // Nothing listens on this port, so the quick test fails. It still writes to the log,
            // which is all this test needs.
            m_tool.Get<TextBox>("txtApiUrl").Text = "http://127.0.0.1:" + FreePort();
            m_tool.Run(() => m_tool.Click("btnRunQuickTest"), () => m_tool.Get<Button>("btnRunTest").Enabled);
            Assert.NotEqual("", log.Text);
            Assert.True(m_tool.Get<Button>("btnCopy").Enabled && m_tool.Get<Button>("btnClear").Enabled);

            m_tool.Click("btnCopy");
            Assert.Equal(log.Text, Clipboard.GetText());

            m_tool.Click("btnClear");
            Assert.Equal("", log.Text);
            // Clearing the log disables all three buttons that act on its text.
            Assert.False(m_tool.Get<Button>("btnCopy").Enabled || m_tool.Get<Button>("btnClear").Enabled
                         || m_tool.Get<Button>("btnSaveMessage").Enabled);
        }

        [Fact]
        public void AddinSettingsAndFeedsShowTheFileAndSaveWritesThemBack()
        {
            XElement file = XDocument.Load(AdminToolHarness.AddinConfigPath).Root;
            Assert.Equal(file.Element("HelpUrl").Value, m_tool.Get<TextBox>("txtHelpUrl").Text);
            Assert.Equal(file.Element("SupportEmail").Value, m_tool.Get<TextBox>("txtSupportEmail").Text);
            Assert.Equal(file.Element("MailServer").Value, m_tool.Get<TextBox>("txtMailServer").Text);
            var grid = m_tool.Get<DataGridView>("dgvFeedItems");
            // The grid is bound to a BindingList, so any feed added to or removed from the list
            // must show up as a matching change in the grid's rows.
            var feeds = (BindingList<FeedItem>)grid.DataSource;
            Assert.Equal(file.Element("FeedItems").Elements().Select(f => (string)f.Attribute("url")), feeds.Select(f => f.Url));
            Assert.Equal(feeds.Count, grid.Rows.Count);

            m_tool.Click("rbAddin");
            // Adding a feed appends a new item at the end of the list; the test then fills in its
            // name and URL.
            m_tool.Click("btnAddFeed");
            Assert.Equal(feeds.Count, grid.Rows.Count);
            FeedItem added = feeds.Last();
            added.DisplayName = "Added feed";
            added.Url = "http://127.0.0.1:9/added.rss";
            grid.ClearSelection();
            // With only the first row selected, delete must remove exactly feeds[0] and enable its
            // button.
            grid.Rows[0].Selected = true;
            Assert.True(m_tool.Get<Button>("btnDeleteFeed").Enabled);
            FeedItem first = feeds[0];
            m_tool.Click("btnDeleteFeed");
            Assert.DoesNotContain(first, feeds);
            Assert.Equal(feeds.Count, grid.Rows.Count);

            // The padded help URL checks that saving trims it.
            m_tool.Get<TextBox>("txtHelpUrl").Text = " http://127.0.0.1:9/help ";
            m_tool.Get<TextBox>("txtMailServer").Text = "mail.local";
            m_tool.Get<TextBox>("txtLogDirectoryName").Text = "Caldera Logs";
            m_tool.Click("btnSaveAddinConfig");

            Assert.Equal(new[] { "Saved successfully!|AddIn Config saved successfully" }, m_tool.Dialogs);
            file = XDocument.Load(AdminToolHarness.AddinConfigPath).Root;
            Assert.Equal("http://127.0.0.1:9/help", file.Element("HelpUrl").Value);
            Assert.Equal("mail.local", file.Element("MailServer").Value);
            Assert.Equal("Caldera Logs", file.Element("LogDirectoryName").Value);
            // The saved feeds must keep the list's order after the add and the delete.
            Assert.Equal(feeds.Select(f => f.Url), file.Element("FeedItems").Elements().Select(f => (string)f.Attribute("url")));
            Assert.Contains("Added feed", file.Element("FeedItems").Elements().Select(f => (string)f.Attribute("displayName")));
        }

        [Fact]
        public void LiveHelpShowsTheHelpPageAndKeepsItsWindow()
        {
            m_tool.Click("rbLiveHelp");
            var browser = m_tool.Get<WebBrowser>("webHelp");
            Assert.True(browser.Visible);

            // the help site's unload call is cancelled and the pane goes back to the help page
            var unload = new WebBrowserNavigatingEventArgs(new Uri("http://127.0.0.1:9/chat?cmd=windowUnloaded"), "");
            // The handler is private, so it is invoked by reflection with the browser as sender
            // and a navigation carrying cmd=windowUnloaded.
            m_tool.Form.GetType().GetMethod("webHelp_Navigating", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                  .Invoke(m_tool.Form, new object[] { browser, unload });
            Assert.True(unload.Cancel);
            Assert.Empty(m_tool.Dialogs);
        }
    }
}
