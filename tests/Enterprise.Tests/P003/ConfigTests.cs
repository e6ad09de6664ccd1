/*
 * Tests two settings stores of the client library. RtdLocalConfig is a singleton read from
 * rtdlocal_config.xml beside the library's assembly and saved back in place. Preferences lives in
 * Preferences.xml, in a temporary folder that PreferencesScope sets for the length of the test.
 * Both tests change shared state, so each restores the file or folder when it ends.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Sollavo.TalvelixClientCommon;
using Sollavo.TalvelixClientCommon.DataModel;
using Xunit;

namespace Enterprise.Tests.P003
{
	[Collection("ClientCommon")]
	public class ConfigTests
	{
		[Fact]
		public void RtdLocalConfig_InitReadsFileBesideAssembly_SaveWritesItInPlace()
		{
			// The sample ships beside TalvelixClientCommon.dll (its code base, as GetFileName reads it).
			string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(RtdLocalConfig).Assembly.CodeBase).LocalPath), "rtdlocal_config.xml");
			// The file is saved in place, so its original text is kept and written back in
			// finally, whatever the assertions do.
			string original = File.ReadAllText(file);
			try
			{
				Assert.True(RtdLocalConfig.init());
				RtdLocalConfig config = RtdLocalConfig.Instance;
				Assert.StartsWith("http://127.0.0.1:", config.ApiUrl);
				Assert.False(config.EnableHttpCompression);

				config.QueryTimeout = 1234;
				config.HttpProxyAddress = "http://127.0.0.1:3128";
				RtdLocalConfig.saveXmlToFilePreserveFormatting();

				Assert.True(RtdLocalConfig.init());
				// init replaces Instance with a new object read from disk, so reading the changed
				// values back proves the save reached the file.
				Assert.NotSame(config, RtdLocalConfig.Instance);
				Assert.Equal(1234, RtdLocalConfig.Instance.QueryTimeout);
				Assert.Equal("http://127.0.0.1:3128", RtdLocalConfig.Instance.HttpProxyAddress);
				Assert.Equal(1, RtdLocalConfig.Instance.ApiVersion.MajorVersion);

				// without the file: init reports it and Save writes nothing
				File.Delete(file);
				// With the file gone, init returns false, and the later save creates no file.
				Assert.False(RtdLocalConfig.init());
				RtdLocalConfig.saveXmlToFilePreserveFormatting();
				Assert.False(File.Exists(file));
			}
			finally
			{
				File.WriteAllText(file, original);
				RtdLocalConfig.init();
			}
		}

		[Fact]
		public void Preferences_DefaultsWritten_SavedAndReloadedOnChange()
		{
			using (PreferencesScope scope = new PreferencesScope())
			{
				string file = Path.Combine(scope.Directory, "Preferences.xml");
				// Given a mail server name, initConfig writes a default Preferences.xml when none
				// exists and sets MailServer from the argument.
				Preferences.initConfig("smtp.addin.test");
				Assert.True(File.Exists(file));
				Assert.Equal("smtp.addin.test", Preferences.getInstance().MailServer);

				Preferences.getInstance().EmailAddress = "user@talvelix.test";
				Preferences.getInstance().saveConfig();
				Assert.Equal("user@talvelix.test", XDocument.Load(file).Root.Element("EmailAddress").Value);

				// the file changes on disk (another process): the next check after the reload delay reads it
				XDocument doc = XDocument.Load(file);
				doc.Root.Element("EmailAddress").Value = "other@talvelix.test";
				doc.Save(file);
				// The write time is moved ahead and LastTimeCheck is reset to MinValue. The reload
				// delay has then passed and the file counts as changed, so the next getter reads
				// the edited address, while MailServer keeps its value.
				File.SetLastWriteTime(file, DateTime.Now.AddMinutes(1));
				Preferences.getInstance().LastTimeCheck = DateTime.MinValue;

				Assert.Equal("other@talvelix.test", Preferences.getInstance().EmailAddress);
				Assert.Equal("smtp.addin.test", Preferences.getInstance().MailServer);
			}
		}
	}
}
