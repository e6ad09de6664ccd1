using System;
using System.Drawing;
using System.Windows.Forms;
using Sollavo.TalvelixClientCommon.DataModel;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// The login status line at the foot of the pane. It reads the session state the RTD server shares
    /// (SharedData) every second, hands it to AddinHelper.SharedData and raises StatusChanged when the login or
    /// connection state changes; after a login it runs the action set with SetActionOnLogin. Its links log in,
    /// log out and refresh the data.
    /// </summary>
    public class StatusBar : UserControl
    {
        private const int POLL_INTERVAL = 1000;

        private Label m_lblStatus;
        private LinkLabel m_lnkLogin;
        private LinkLabel m_lnkLogout;
        private LinkLabel m_lnkRefresh;
        private Timer m_timer;
        private Action m_actionOnLogin;
        private bool? m_loggedIn;
        private bool? m_connected;
        private string m_userName;

        public event EventHandler StatusChanged;

        public StatusBar()
        {
            m_lblStatus = new Label();
            m_lblStatus.AutoSize = false;
            m_lblStatus.Dock = DockStyle.Fill;
            m_lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            m_lnkLogin = createLink("Log in", delegate { AddinHelper.Login(); UpdateStatus(); });
            m_lnkLogout = createLink("Log out", delegate { AddinHelper.Logout(); UpdateStatus(); });
            m_lnkRefresh = createLink("Refresh", delegate { AddinHelper.Refresh(); });

            Controls.Add(m_lblStatus);
            Controls.Add(m_lnkRefresh);
            Controls.Add(m_lnkLogout);
            Controls.Add(m_lnkLogin);

            m_timer = new Timer();
            m_timer.Interval = POLL_INTERVAL;
            m_timer.Tick += delegate { UpdateStatus(); };
            showStatus();
        }

        /// <summary>
        /// The action run each time a login is seen (e.g. reload the help page).
        /// </summary>
        public void SetActionOnLogin(Action action)
        {
            m_actionOnLogin = action;
        }

        /// <summary>
        /// Reads the shared session state; a change of login or connection state is shown and raises StatusChanged.
        /// </summary>
        public void UpdateStatus()
        {
            SharedData sharedData = SharedData.DeserializeFromXml();
            AddinHelper.SharedData = sharedData;

            bool loggedIn = sharedData != null && sharedData.IsLoggedIn;
            bool connected = sharedData != null && sharedData.IsConnected;
            string userName = sharedData != null ? sharedData.UserName : null;
            if (m_loggedIn == loggedIn && m_connected == connected && m_userName == userName)
            {
                return;
            }

            bool newLogin = loggedIn && m_loggedIn != true;
            m_loggedIn = loggedIn;
            m_connected = connected;
            m_userName = userName;
            showStatus();

            if (StatusChanged != null)
            {
                StatusChanged(this, EventArgs.Empty);
            }

            if (newLogin && m_actionOnLogin != null)
            {
                m_actionOnLogin();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!DesignMode)
            {
                m_timer.Start();
                BeginInvoke(new MethodInvoker(UpdateStatus));
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            m_timer.Stop();
            base.OnHandleDestroyed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void showStatus()
        {
            if (m_loggedIn == true)
            {
                m_lblStatus.Text = string.Format("Logged in as {0}{1}", m_userName, m_connected == true ? string.Empty : " (not connected)");
                m_lblStatus.ForeColor = m_connected == true ? Color.DarkGreen : Color.DarkOrange;
            }
            else
            {
                m_lblStatus.Text = "Not logged in";
                m_lblStatus.ForeColor = Color.DarkRed;
            }
            m_lnkLogin.Visible = m_loggedIn != true;
            m_lnkLogout.Visible = m_loggedIn == true;
            m_lnkRefresh.Visible = m_loggedIn == true;
        }

        private static LinkLabel createLink(string text, LinkLabelLinkClickedEventHandler clicked)
        {
            LinkLabel link = new LinkLabel();
            link.Text = text;
            link.AutoSize = false;
            link.Width = 56;
            link.Dock = DockStyle.Right;
            link.TextAlign = ContentAlignment.MiddleCenter;
            link.LinkClicked += clicked;
            return link;
        }
    }
}
