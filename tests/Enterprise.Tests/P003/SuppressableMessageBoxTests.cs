/*
 * Shows a SuppressableMessageBox and lets a DialogDriver tick its suppress box and click its first
 * button. The test then checks the button texts, the returned result, and that Preferences.xml in
 * a temporary folder records the message as suppressed, together with the chosen answer.
 */
using System.Windows.Forms;
using Sollavo.TalvelixClientCommon.DataModel;
using Sollavo.TalvelixClientCommon.Forms;
using Xunit;

namespace Enterprise.Tests.P003
{
	[Collection("ClientCommon")]
	public class SuppressableMessageBoxTests
	{
		[Fact]
		public void TickedAnswerIsSavedAndTheMessageCountsAsSuppressed()
		{
			using (PreferencesScope scope = new PreferencesScope())
			{
				Preferences.initConfig();
				// the RTD server's name for the stored id NewVersionModification
				MessageHelper.SuppressableMessages id = MessageHelper.SuppressableMessages.VersionChange;
				// A freshly initialised Preferences has nothing suppressed.
				Assert.False(MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, id));

				string buttons = null;
				DialogResult result;
				using (SuppressableMessageBox box = new SuppressableMessageBox("A newer version is available.", "Caldera Toolkit", id, SuppressableMessageBoxButtons.YesNo))
				using (DialogDriver<SuppressableMessageBox> driver = new DialogDriver<SuppressableMessageBox>(dialog =>
				{
					Control one = DialogDriver<SuppressableMessageBox>.Find(dialog, "btnOne");
					Control two = DialogDriver<SuppressableMessageBox>.Find(dialog, "btnTwo");
					CheckBox suppress = (CheckBox)DialogDriver<SuppressableMessageBox>.Find(dialog, "chkSuppress");
					buttons = one.Text + "/" + two.Text + "/" + suppress.Text;
					suppress.Checked = true;
					((Button)one).PerformClick();
				}))
				{
					// ShowDialog blocks in its modal loop. The driver's timer fires inside that
					// loop and closes the box through the click. driver.Error holds any exception
					// thrown by the action.
					result = box.ShowDialog();
					Assert.Null(driver.Error);
				}

				Assert.Equal("Yes/No/Don't ask me this again", buttons);
				Assert.Equal(DialogResult.Yes, result);

				// read back from Preferences.xml
				Preferences.initConfig();
				Assert.True(MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.NewVersionModification));
				// The answer is stored as the int value of DialogResult, looked up by the same id.
				Assert.Equal((int)DialogResult.Yes, MessageHelper.GetSuppressedResult(Preferences.getInstance().SuppressedMessages, id));
			}
		}
	}
}
