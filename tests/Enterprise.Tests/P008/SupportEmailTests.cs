using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Enterprise.Tests.P008
{
    [Collection("AdminTool")]
    public class SupportEmailTests
    {
        /// <summary>
        /// Sends from the admin tool's Support Email view in an application domain whose
        /// configuration gives SMTP the sink's port (the support e-mail sets the host only).
        /// </summary>
        public class Sender : MarshalByRefObject
        {
            public string[] Send(string from)
            {
                using (var tool = new AdminToolHarness())
                {
                    tool.Click("rbEmail");
                    var email = tool.Get<Control>("supportEmailCtrl");
                    AdminToolHarness.Field<TextBox>(email, "txtEmailAddress").Text = from;
                    AdminToolHarness.Field<TextBox>(email, "txtMailServer").Text = "127.0.0.1";
                    tool.Click(AdminToolHarness.Field<Button>(email, "btnSend"));
                    return tool.Dialogs.ToArray();
                }
            }
        }

        [Fact]
        public void SupportEmailGoesToTheSupportAddressWithTheInstallLog()
        {
            var sink = new TcpListener(IPAddress.Loopback, 0);
            sink.Start();
            int port = ((IPEndPoint)sink.LocalEndpoint).Port;
            string config = Path.GetTempFileName();
            string installLog = Path.Combine(Path.GetTempPath(), "TalvelixInstall.log");
            bool ownLog = !File.Exists(installLog);
            if (ownLog) File.WriteAllText(installLog, "install log");
            // sending stores the address and mail server in the user's Preferences.xml: put it back afterwards
            string preferences = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Caldera Toolkit", "Preferences.xml");
            string savedPreferences = File.Exists(preferences) ? File.ReadAllText(preferences) : null;
            var mail = new StringBuilder();
            var server = new Thread(() => receive(sink, mail)) { IsBackground = true };
            AppDomain domain = null;
            try
            {
                File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><system.net><mailSettings><smtp><network host=\"127.0.0.1\" port=\""
                                          + port + "\"/></smtp></mailSettings></system.net></configuration>");
                server.Start();
                domain = AppDomain.CreateDomain("SupportEmail", null, new AppDomainSetup
                {
                    ApplicationBase = AdminToolHarness.Dir,
                    ConfigurationFile = config
                });
                var sender = (Sender)domain.CreateInstanceAndUnwrap(typeof(Sender).Assembly.FullName, typeof(Sender).FullName);
                string[] dialogs = sender.Send("user@127.0.0.1");

                Assert.Equal(new[] { "|Message sent succesfully" }, dialogs);
                Assert.True(server.Join(10000));
                string supportAddress = XDocument.Load(AdminToolHarness.AddinConfigPath).Root.Element("SupportEmail").Value;
                Assert.Contains("RCPT TO:<" + supportAddress + ">", mail.ToString());
                Assert.Contains("Subject: Caldera Toolkit Support Enquiry", mail.ToString());
                Assert.Contains("name=TalvelixInstall.log", mail.ToString());
            }
            finally
            {
                if (domain != null) AppDomain.Unload(domain);
                sink.Stop();
                File.Delete(config);
                if (ownLog) File.Delete(installLog);
                if (savedPreferences != null) File.WriteAllText(preferences, savedPreferences);
            }
        }

        /// <summary>A one-message SMTP sink: the whole dialogue lands in the builder.</summary>
        private static void receive(TcpListener sink, StringBuilder mail)
        {
            try
            {
                using (TcpClient client = sink.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream()))
                using (var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                {
                    writer.WriteLine("220 sink");
                    bool data = false;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lock (mail) mail.AppendLine(line);
                        if (data)
                        {
                            if (line != ".") continue;
                            data = false;
                            writer.WriteLine("250 queued");
                        }
                        else if (line.StartsWith("DATA")) { data = true; writer.WriteLine("354 go on"); }
                        else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); return; }
                        else writer.WriteLine("250 ok");
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
