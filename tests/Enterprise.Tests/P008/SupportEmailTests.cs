/*
 * Sends one support e-mail from the admin tool to a local SMTP sink and checks its recipient,
 * subject and attached install log. The form runs inside a second application domain whose
 * configuration file sets the SMTP port, because the e-mail view fills in only the host. Sender is
 * created in that domain through CreateInstanceAndUnwrap, and the dialogs it collects come back as
 * a string array. The install log, the Preferences.xml file and the temporary config are created,
 * restored or deleted in finally.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Enterprise.Tests.P008
{
    /// <summary>
    /// The "AdminTool" collection keeps this test from running alongside MainFormTests, which uses
    /// the same config files.
    /// </summary>
    [Collection("AdminTool")]
    public class SupportEmailTests
    {
        /// <summary>
        /// Sends from the admin tool's Support Email view in an application domain whose
        /// configuration gives SMTP the sink's port (the support e-mail sets the host only).
        /// </summary>
        public class Sender : MarshalByRefObject
        {
            /// <summary>
            /// This runs inside the second domain, where a new harness copies the sample configs
            /// and writes them back when disposed. The string array it returns is copied back to
            /// the calling domain.
            /// </summary>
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
            var sink = new SmtpSink();
            string config = Path.GetTempFileName();
            string installLog = Path.Combine(Path.GetTempPath(), "TalvelixInstall.log");
            // The mail must attach an install log, so one is written only when none exists, and
            // only that one is deleted afterwards.
            bool ownLog = !File.Exists(installLog);
            if (ownLog) File.WriteAllText(installLog, "install log");
            // sending stores the address and mail server in the user's Preferences.xml: put it back afterwards
            string preferences = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Caldera Toolkit", "Preferences.xml");
            // A null value means there was no file before the test, so nothing is written back.
            string savedPreferences = File.Exists(preferences) ? File.ReadAllText(preferences) : null;
            AppDomain domain = null;
            try
            {
                // This config gives the SMTP client in the new domain the sink's host and port.
                File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><system.net><mailSettings><smtp><network host=\"127.0.0.1\" port=\""
                                          + sink.Port + "\"/></smtp></mailSettings></system.net></configuration>");
                // ApplicationBase is the assemblies' folder, so the new domain finds the tool
                // assemblies and this test assembly there.
                domain = AppDomain.CreateDomain("SupportEmail", null, new AppDomainSetup
                {
                    ApplicationBase = AdminToolHarness.Dir,
                    ConfigurationFile = config
                });
                var sender = (Sender)domain.CreateInstanceAndUnwrap(typeof(Sender).Assembly.FullName, typeof(Sender).FullName);
                string[] dialogs = sender.Send("user@127.0.0.1");

                // The dialog has an empty caption and the form's text.
                Assert.Equal(new[] { "|Message sent succesfully" }, dialogs);
                string supportAddress = XDocument.Load(AdminToolHarness.AddinConfigPath).Root.Element("SupportEmail").Value;
                // Exactly one message must reach the sink.
                string mail = Assert.Single(sink.Messages);
                Assert.Contains("RCPT TO:<" + supportAddress + ">", mail);
                Assert.Contains("Subject: Caldera Toolkit Support Enquiry", mail);
                Assert.Contains("name=TalvelixInstall.log", mail);
            }
            finally
            {
                // The domain is unloaded before the sink is disposed.
                if (domain != null) AppDomain.Unload(domain);
                sink.Dispose();
                File.Delete(config);
                if (ownLog) File.Delete(installLog);
                if (savedPreferences != null) File.WriteAllText(preferences, savedPreferences);
            }
        }
    }
}
