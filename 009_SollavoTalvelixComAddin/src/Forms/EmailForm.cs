using System;
using System.Drawing;
using System.Windows.Forms;
using Sollavo.TalvelixClientCommon.Controls;

namespace Sollavo.TalvelixComAddin.Forms
{
    /// <summary>
    /// The support e-mail dialog for an error: the support e-mail control with the exception as its text.
    /// </summary>
    public class EmailForm : Form
    {
        private SupportEmail m_supportEmail;

        public EmailForm(Exception ex)
        {
            // Instance may be null, and then empty log directories and an empty support address
            // are passed.
            AddinConfig config = AddinConfig.Instance;
            m_supportEmail = new SupportEmail(ex,
                config != null ? config.LogDirectoryName : string.Empty,
                config != null ? config.LoaderLogDirectoryName : string.Empty,
                config != null ? config.SupportEmail : string.Empty);
            m_supportEmail.Dock = DockStyle.Fill;
            m_supportEmail.LogError += AddinHelper.LogError;
            m_supportEmail.RaiseError += AddinHelper.RaiseError;
            // Both cancelling and sending close the form.
            m_supportEmail.Cancel += delegate { Close(); };
            m_supportEmail.MailSent += delegate { Close(); };

            Text = "Caldera Toolkit - Report a problem";
            ClientSize = new Size(520, 460);
            // CenterParent takes effect when the form is shown with an owner, as with
            // ShowDialog(owner).
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Controls.Add(m_supportEmail);
        }

        /// <summary>
        /// The support e-mail control shown.
        /// </summary>
        public SupportEmail SupportEmail
        {
            get { return m_supportEmail; }
        }
    }
}
