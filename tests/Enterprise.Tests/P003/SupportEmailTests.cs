using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Sollavo.TalvelixClientCommon.Controls;
using Sollavo.TalvelixClientCommon.DataModel;
using Xunit;

namespace Enterprise.Tests.P003
{
	[Collection("ClientCommon")]
	public class SupportEmailTests
	{
		/// <summary>
		/// Runs the control in an application domain whose configuration names the SMTP port
		/// (system.net/mailSettings, where the control's SmtpClient takes its defaults from).
		/// </summary>
		public class Sender : MarshalByRefObject
		{
			public string Send(string preferencesDir, string logDir, string loaderLogDir)
			{
				new Preferences().ApplicationDir = preferencesDir;
				Preferences.initConfig();
				string result = "not sent";
				using (Form form = new Form())
				{
					SupportEmail email = new SupportEmail(SupportEmail.EmailReason.General, "Logged in", logDir, loaderLogDir, "support@talvelix.test", "Please help");
					email.MailSent += (sender, e) => result = "sent";
					email.RaiseError += (ex, forceStandardMsgBox) => result = ex.ToString();
					form.Controls.Add(email);
					form.Show();
					email.Controls.Find("txtEmailAddress", true)[0].Text = "user@talvelix.test";
					email.Controls.Find("txtMailServer", true)[0].Text = "127.0.0.1";
					((Button)email.Controls.Find("btnSend", true)[0]).PerformClick();
					form.Close();
				}
				return result;
			}
		}

		[Fact]
		public void SendsEnquiryWithLogFilesThroughSmtp()
		{
			using (SmtpSink sink = new SmtpSink())
			using (TempFolder folder = new TempFolder())
			{
				string logDir = Directory.CreateDirectory(Path.Combine(folder.Path, "logs")).FullName;
				string loaderDir = Directory.CreateDirectory(Path.Combine(folder.Path, "loader")).FullName;
				string prefsDir = Directory.CreateDirectory(Path.Combine(folder.Path, "prefs")).FullName;
				File.WriteAllText(Path.Combine(logDir, "ApplicationLog_RtdServer_20260101.txt"), "application log line");
				File.WriteAllText(Path.Combine(loaderDir, "adxloader.log"), "loader log line");
				string config = Path.Combine(folder.Path, "smtp.config");
				File.WriteAllText(config, "<configuration><system.net><mailSettings><smtp><network host=\"127.0.0.1\" port=\""
					+ sink.Port + "\" /></smtp></mailSettings></system.net></configuration>");

				AppDomain domain = AppDomain.CreateDomain("P003Smtp", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
				string result;
				try
				{
					Sender sender = (Sender)domain.CreateInstanceAndUnwrap(typeof(Sender).Assembly.FullName, typeof(Sender).FullName);
					result = sender.Send(prefsDir, logDir, loaderDir);
				}
				finally
				{
					AppDomain.Unload(domain);
				}
				sink.Wait();

				Assert.Equal("sent", result);
				Assert.Equal(new[] { "<support@talvelix.test>" }, sink.Recipients.ToArray());
				Assert.Contains("Subject: Caldera Toolkit Support Enquiry", sink.Data);
				Assert.Contains("Please help", sink.Data);
				Assert.Contains("ApplicationLog_RtdServer_20260101.txt", sink.Data);
				Assert.Contains("adxloader.log", sink.Data);
				// the typed address and server are kept in Preferences.xml
				XElement prefs = XDocument.Load(Path.Combine(prefsDir, "Preferences.xml")).Root;
				Assert.Equal("user@talvelix.test", prefs.Element("EmailAddress").Value);
				Assert.Equal("127.0.0.1", prefs.Element("MailServer").Value);
			}
		}
	}
}
