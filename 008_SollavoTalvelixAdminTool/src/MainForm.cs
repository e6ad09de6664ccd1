/*
 * Lets an administrator edit two XML-backed settings stores, test the API connection with those
 * settings, send a support email and view a help page, all from one window. The constructor fills
 * the designer's controls from the shared RtdLocalConfig.Instance and AddinConfig.Instance
 * objects, wires the email control and loads the help page. Each Save button reverses that flow,
 * copying the controls back into the same instance and then writing it to file. A connection test
 * copies the form into RtdLocalConfig.Instance and runs on a fresh BackgroundWorker. The test
 * helper's events append lines to txtMessage through Invoke, and the completion handler restores
 * the buttons. The four menu buttons only switch which content panel is visible, so unsaved edits
 * survive a switch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Welmedex.RenmeTo;
using NSpring.Logging;
using Sollavo.TalvelixClientCommon;
using Sollavo.TalvelixClientCommon.Controls;
using Sollavo.TalvelixClientCommon.DataModel;
using Sollavo.TalvelixClientCommon.ErrorHandler;
using Sollavo.TalvelixComAddin;
using Sollavo.TalvelixComAddin.DataModel;
using Sollavo.TalvelixAdminTool.Properties;

namespace Sollavo.TalvelixAdminTool
{
    /// <summary>
    /// This is the main class for the CalmeTia.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Replaced by a new worker on every test click (see generateBackgroundWorker);
        /// testConnection always starts whichever worker is stored here at that moment.
        /// </summary>
        private BackgroundWorker m_backgroundWorker;

        #region Constants

        //Message to header labels in main form
        private const string RTD_CONFIG_HEADER = "RTD Local Configuration";
        /// <summary>
        /// Header and description pairs shown in the blue info bar; setContentState passes the pair
        /// for the chosen page to setInfoDetails.
        /// </summary>
        private const string RTD_CONFIG_DESCRIPTION = "Use this form to make changes to the rtdlocal_config.xml file";
        private const string ADDIN_CONFIG_HEADER = "Add-In Configuration";
        private const string ADDIN_CONFIG_DESCRIPTION = "Use this form to make changes to the addin_config.xml file";
        private const string EMAIL_HEADER = "Support Email";
        private const string EMAIL_DESCRIPTION = "Use this form to submit a support enquiry to Caldera.";
        private const string LIVE_HELP_HEADER = "Live Help";
        private const string LIVE_HELP_DESCRIPTION = "Chat online to Caldera using Live Chat";

        private const string FORM_CAPTION = "Caldera Toolkit Admin Tool";

        /// <summary>
        /// Opened by the footer link through Process.Start, which hands the URL to the shell's
        /// default handler.
        /// </summary>
        private const string TOOLKIT_INSTALL_URL = "http://www.toolkit-vendor.example/toolkitinstall";

        //tooltips
        private const string TIP_RTD_CONFIG_BUTTON = "Make and test changes to the rtdlocal_config.xml file";
        private const string TIP_ADDIN_CONFIG_BUTTONN = "Make changes to the addin_config.xml file";
        private const string TIP_EMAIL_BUTTON = "Submit a support enquiry to Caldera.";
        private const string TIP_LIVE_HELP_BUTTON = "Chat online to Caldera using Live Chat";
        private const string TIP_API_URL_TEXT = "URL for the Caldera Api";
        private const string TIP_LAN_OVERRIDE = "Enable/Disable the ability to override any default IE settings to communicate with the Caldera Api";
        private const string TIP_NO_PROXY_CHK = "Force the toolkit to ignore any proxy and default IE settings to try and communicate directly with the Caldera Api";
        private const string TIP_MANUAL_PROXY = "Clients can specify a proxy address to be used when communicating with Caldera Api. (Address:Port) ";
        private const string TIP_MANUAL_PAC = "Clients can manually specify uri of PAC file to be used when communicating with Caldera Api";
        private const string TIP_HTTP_COMPRESSION_CHK = "Enable/Disable HTTP compression when communicating with the Caldera Api";
        private const string TIP_EVENT_LOG_ENABLE_CHK = "Enable/Disable logging to windows event log";
        private const string TIP_EVENT_LOG_LEVEL_CBO = "The level of logging to event log";
        private const string TIP_LOG_FILE_ENABLE_CHK = "Enable/Disable logging to log file";
        private const string TIP_LOG_FILE_LEVEL_CBO = "The level of logging to file";
        private const string TIP_SAVE_RTD_BUTTON = "Save changes to the rtdlocal_config.xml file";
        private const string TIP_TEST_MESSAGE_TEXT = "Output log from the proxy tests";
        private const string TIP_TEST_MESSAGE_CLEAR_BUTTON = "Clear the proxy test log output";
        private const string TIP_TEST_MESSAGE_COPY_BUTTON = "Copy the proxy test log output to the clipboard";
        private const string TIP_TEST_MESSAGE_SAVE_BUTTON = "Save the proxy test log output to file";
        private const string TIP_CONNECTION_TEST_BUTTON = "Test the connection using the settings from the RTD config above";
        private const string TIP_CONNECTION_QUICK_TEST_BUTTON = "Perform a quick test of the connection using the settings from the RTD config above";
        private const string TIP_FEED_ITEMS_DVG = "List of feed items in Addin config";
        private const string TIP_ADD_FEED_ITEMS_BUTTON = "Add new feed item to Addin config";
        private const string TIP_DELETE_FEED_ITEMS_BUTTON = "Delete selected feed item from Addin config";
        private const string TIP_HELP_URL_TEXT = "URL for the livechat help functionality";
        private const string TIP_SUPPORT_EMAIL_TEXT = "Email address for the 'From' field in the support email form";
        private const string TIP_MAIL_SERVER_TEXT = "The client mail server used for sending mail";
        private const string TIP_LOADER_LOG_DIR_NAME_TEXT = "Name of the directory the loader log file is generated";
        private const string TIP_LOG_DIR_NAME_TEXT = "Name of the directory the log file is generated";
        private const string TIP_SAVE_ADDIN_BUTTON = "Save changes to the addin_config.xml file";
        private const string TIP_ONLINE_LINK = "Caldera Toolkit online";
        /// <summary>
        /// Set as a tooltip on txtClientCurrency only; the label beside that box gets no tooltip in
        /// setToolTips.
        /// </summary>
        private const string TIP_CLIENT_CURRENCY = "The client currency for monetary values";
        #endregion

        #region Enums

        /// <summary>
        /// One value per menu button; setContentState uses it to pick which of the four content
        /// panels is docked, shown and marked pressed.
        /// </summary>
        private enum AdminFunction
        {
            RTD = 0,
            Addin = 1,
            Email = 2,
            LiveHelp = 3
        }

        /// <summary>
        /// Read inside the worker to choose between the helper's RunTest(false) and RunSimpleTest.
        /// </summary>
        private enum TestType
        {
            Full,
            Quick
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Used with Control.Invoke so that work started on the background thread is carried out on
        /// the UI thread that owns the controls.
        /// </summary>
        private delegate void HandleApiCallBack(RunWorkerCompletedEventArgs e);

        private delegate void LogConnectionTestMessageCallBack(string Message, MessageType Severity);

        #endregion

        /// <summary>
        /// Written on the UI thread just before RunWorkerAsync and read later in DoWork. Because it
        /// is assigned before the worker starts, each run sees the type of the button that launched
        /// it.
        /// </summary>
        private TestType m_testType = TestType.Full;

        #region Construction & Destruction

        /// <summary>
        /// This generates an instance of the main form for the admin tool
        /// </summary>
        public MainForm()
        {
            //Manually set logging directory name as it is not persisted in the XML config
            initPreferences();
            // Every control the rest of the constructor touches is created here, so all UI setup
            // must follow this call.
            InitializeComponent();

            //UI Setup 
            Text = string.Format("{0} [Toolkit v{1}]", FORM_CAPTION, ClientInfo.Version.ToString(3));
            // Overrides the designer's 1218x632 client size; the designer's MinimumSize of 650x670
            // still applies.
            ClientSize = new Size(800, 780);
            setToolTips();
            // The window opens on the RTD page. The next call hides the spinner and disables
            // Clear, Copy and Save, since txtMessage is still empty.
            setContentState(AdminFunction.RTD);
            setConnectionTestState(false);

            //Logic Setup
            loadRtdLocalConfig();
            // The RTD config must be loaded first, because checkIntegratedMode and initialiseHelp
            // read RtdLocalConfig.Instance.IsIntegrationMode. The add-in config must be loaded
            // before setupEmailControl, which copies values out of AddinConfig.Instance.
            loadAddInConfig();

            //Child control setup
            setupEmailControl();

            //Load site into help tab
            initialiseHelp();

            //Hide controls if in integrated mode
            checkIntegratedMode();
        }
        

        #endregion

        #region Private Methods

        #region Event Handlers

        #region Button Clicks

        /// <summary>
        /// Copies every RTD control into RtdLocalConfig.Instance, then writes that instance to its
        /// file. A denied path is logged with false and then gets its own message box naming the
        /// file. Any other exception goes to the handler with true. The button is disabled for the
        /// duration and re-enabled in finally on every path. If writing throws, this method does
        /// not undo the values already copied into Instance.
        /// </summary>
        private void btnSaveRtdLocalConfig_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                btnSaveRtdLocalConfig.Enabled = false;

                populateRtdLocalConfigInstanceFromForm();

                RtdLocalConfig.saveXmlToFilePreserveFormatting();

                MessageBox.Show("RTD Config saved successfully",
                                "Saved successfully!",
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (UnauthorizedAccessException uaex)
            {
                ErrorHandler.HandleException(uaex, false);

                MessageBox.Show(this,
                                string.Format("Access to the path '{0}' is denied.", RtdLocalConfig.GetFileName()),
                                "Unauthorised Access!",
                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, true);
            }
            finally
            {
                btnSaveRtdLocalConfig.Enabled = true;

                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Follows the same pattern as the RTD save. After a successful write it also pushes the
        /// saved directories and address into the email control; when the write throws, that step
        /// is skipped, so the email control keeps the older values.
        /// </summary>
        private void btnSaveAddinConfig_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                btnSaveAddinConfig.Enabled = false;

                populateAddinConfigInstanceFromForm();

                AddinConfig.saveXmlToFilePreserveFormatting();

                updateEmailControlFromAddinConfig();

                MessageBox.Show("AddIn Config saved successfully",
                                "Saved successfully!",
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (UnauthorizedAccessException uaex)
            {
                ErrorHandler.HandleException(uaex, false);

                MessageBox.Show(this,
                                string.Format("Access to the path '{0}' is denied.", AddinConfig.GetFileName()),
                                "Unauthorised Access!",
                                MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, true);
            }
            finally
            {
                btnSaveAddinConfig.Enabled = true;

                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The order matters. The running state disables btnRunTest and shows the spinner, a fresh
        /// worker is built, the test type is set, and only then does the worker start, so DoWork
        /// reads Full.
        /// </summary>
        private void btnRunTest_Click(object sender, EventArgs e)
        {
            setConnectionTestState(true);
            generateBackgroundWorker();

            m_testType = TestType.Full;

            testConnection();
        }

        /// <summary>
        /// Same sequence as the full test, but with TestType.Quick stored before the worker starts.
        /// </summary>
        private void btnRunQuickTest_Click(object sender, EventArgs e)
        {
            setConnectionTestState(true);
            generateBackgroundWorker();

            m_testType = TestType.Quick;

            testConnection();
        }

        /// <summary>
        /// Runs on a thread-pool thread. Cancellation is checked only once, before any work starts.
        /// Copying the form marshals to the UI thread through Invoke, so the test uses the current,
        /// possibly unsaved, form values; those values are also left in RtdLocalConfig.Instance
        /// afterwards. An exception thrown here reaches handleTestConnectionAsyncCompleted as
        /// e.Error.
        /// </summary>
        private void handleTestConnectionAsyncBegin(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
            }
            else
            {
                //if we have changed any settings we would want to just run test using form settings..
                populateRtdLocalConfigInstanceFromForm();

                //Set off Rtd Test
                ConnectionTestHelper connectionTestHelper = new ConnectionTestHelper();

                // A new helper is created on each run, so these handlers are attached to that
                // run's helper only and never accumulate.
                connectionTestHelper.ConnectionTestEnd += connectionTestHelper_ConnectionTestEnd;
                connectionTestHelper.ConnectionTestFail += connectionTestHelper_ConnectionTestFail;
                connectionTestHelper.ConnectionTestStart += connectionTestHelper_ConnectionTestStart;

                switch (m_testType)
                {
                    case TestType.Full:
                        connectionTestHelper.RunTest(false);
                        break;
                    case TestType.Quick:
                        connectionTestHelper.RunSimpleTest();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The helper's start and end messages are logged as General and failures as Error. All
        /// three can arrive on the worker thread, and LogConnectionTestMessage marshals them to the
        /// UI.
        /// </summary>
        void connectionTestHelper_ConnectionTestStart(object sender, ConnectionTestStartEventArgs e)
        {
            LogConnectionTestMessage(e.Message, MessageType.General);
        }

        void connectionTestHelper_ConnectionTestFail(object sender, ConnectionTestFailEventArgs e)
        {
            LogConnectionTestMessage(e.Message, MessageType.Error);
        }

        void connectionTestHelper_ConnectionTestEnd(object sender, ConnectionTestEndEventArgs e)
        {
            LogConnectionTestMessage(e.Message, MessageType.General);
        }

        /// <summary>
        /// A BackgroundWorker normally raises RunWorkerCompleted on the thread that called
        /// RunWorkerAsync, here the UI thread, so the Invoke branch covers only the case where that
        /// does not hold.
        /// </summary>
        private void handleTestConnectionAsyncCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (InvokeRequired)
            {
                HandleApiCallBack d = new HandleApiCallBack(handleApiCompleted);
                Invoke(d, new object[] { e });
            }
            else
            {
                handleApiCompleted(e);
            }
        }

        #endregion

        #region Email Control

        /// <summary>
        /// Subscribed in setupEmailControl; the address-changed and mail-server-changed events are
        /// handled with empty bodies.
        /// </summary>
        private void supportEmailCtrl_OnEmailAddressChanged(string emailAddress)
        {
            //DON'T NEED TO DO ANYTHING
        }

        void supportEmailCtrl_OnMailSent(object sender, EventArgs e)
        {
            MessageBox.Show("Message sent succesfully");
        }

        void supportEmailCtrl_OnMailServerTextChanged(string mailServer)
        {
            //DON'T NEED TO DO ANYTHING
        }

        void supportEmailCtrl_OnLogError(Exception ex)
        {
            ErrorHandler.HandleException(ex, false);
        }

        /// <summary>
        /// The forceStandardMsgBox argument is not used; every raised error is passed on with true.
        /// </summary>
        void supportEmailCtrl_OnRaiseError(Exception ex, bool forceStandardMsgBox)
        {
            ErrorHandler.HandleException(ex, true);
        }

        #endregion

        #region Menu Clicks

        /// <summary>
        /// Switching pages does not reload or reset any config, so edits on a hidden page remain in
        /// their controls until saved or the form closes.
        /// </summary>
        private void rbRtdConfig_Click(object sender, EventArgs e)
        {
            setContentState(AdminFunction.RTD);
        }

        private void rbAddin_Click(object sender, EventArgs e)
        {
            setContentState(AdminFunction.Addin);
        }

        private void rbEmail_Click(object sender, EventArgs e)
        {
            setContentState(AdminFunction.Email);
        }

        private void rbLiveHelp_Click(object sender, EventArgs e)
        {
            setContentState(AdminFunction.LiveHelp);
        }

        #endregion

        #region webHelp Events

        /// <summary>
        /// Outside integration mode, a navigation whose URL contains "cmd=windowUnloaded" is
        /// cancelled and the help URL is loaded again, so the panel returns to the help page
        /// instead of following that request. Exceptions raised here go to the handler with true.
        /// </summary>
        private void webHelp_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            //This stops the popout help browser " windowUnloaded "
            try
            {
                if (!(RtdLocalConfig.Instance).IsIntegrationMode && e.Url.ToString().Contains("cmd=windowUnloaded"))
                {
                    e.Cancel = true;
                    webHelp.Navigate(AddinConfig.Instance.GetHelpUrl(null));
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, true);
            }
        }

        /// <summary>
        /// Every request to open a new browser window is cancelled, so nothing can leave the
        /// embedded panel as a popup.
        /// </summary>
        private void webHelp_NewWindow(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        #endregion

        #region Output Buttons

        /// <summary>
        /// Clipboard.SetText throws on an empty string. setConnectionTestState leaves this button
        /// enabled only when txtMessage has text and no test is running.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(txtMessage.Text);
        }

        /// <summary>
        /// Write happens only when the dialog returns OK with a non-empty file name.
        /// File.CreateText creates the file or overwrites an existing one.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            DialogResult result = sfdSave.ShowDialog();

            if (result == DialogResult.OK && !sfdSave.FileName.Equals(""))
            {
                //Save to the location provided in the dialog box
                using (System.IO.StreamWriter fs = System.IO.File.CreateText(sfdSave.FileName))
                {
                    fs.Write(txtMessage.Text);
                    fs.Close();
                }
            }
        }

        #endregion

        /// <summary>
        /// After clearing, the recomputed state has empty text, so Clear, Copy and Save become
        /// disabled and btnRunTest is enabled.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            txtMessage.Clear();
            setConnectionTestState(false);
        }

        private void llWebHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(TOOLKIT_INSTALL_URL);
        }

        #region Addin Config Controls

        /// <summary>
        /// The grid is bound directly to AddinConfig.Instance.FeedItems. BindingList.AddNew appends
        /// a blank FeedItem that the user fills in through the DisplayName and Url columns, while
        /// the currency manager for that source is suspended around the insert. Nothing is written
        /// to file until Save.
        /// </summary>
        private void btnAddFeed_Click(object sender, EventArgs e)
        {
            this.BindingContext[dgvFeedItems.DataSource, dgvFeedItems.DataMember].SuspendBinding();

            BindingList<FeedItem> items = dgvFeedItems.DataSource as BindingList<FeedItem>;
            items.AddNew();

            this.BindingContext[dgvFeedItems.DataSource, dgvFeedItems.DataMember].ResumeBinding();
        }

        private void btnDeleteFeed_Click(object sender, EventArgs e)
        {
            this.BindingContext[dgvFeedItems.DataSource, dgvFeedItems.DataMember].SuspendBinding();

            // Each selected row's FeedItem is removed from AddinConfig.Instance.FeedItems, the
            // grid's source, and the grid follows it. The change reaches the file only on Save.
            foreach (DataGridViewRow row in dgvFeedItems.SelectedRows)
            {
                (dgvFeedItems.DataSource as BindingList<FeedItem>).Remove(row.DataBoundItem as FeedItem);
            }

            this.BindingContext[dgvFeedItems.DataSource, dgvFeedItems.DataMember].ResumeBinding();
        }

        /// <summary>
        /// Delete starts disabled in the designer and follows the selection from then on. With no
        /// rows selected it stays disabled, so the delete handler never runs on an empty selection.
        /// </summary>
        private void dgvFeedItems_SelectionChanged(object sender, EventArgs e)
        {
            btnDeleteFeed.Enabled = (dgvFeedItems.SelectedRows.Count > 0);
        }
        #endregion

        #region Form Events

        /// <summary>
        /// Runs once as the window closes, after which the log file has been flushed.
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            //Flush logging file
            LoggingHelper.FinaliseLogging();
        }

        #endregion

        #region Radio options/Checkbox
        /// <summary>
        /// Handle the change of override LAN settings checkbox
        /// </summary>
        private void chkOverrideLanSettings_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the override disables all three proxy options and both text boxes, but
            // their Checked and Text values stay and are still saved.
            setProxyOptionState();
        }

        /// <summary>
        /// Handle change of proxy option
        /// </summary>
        private void proxyRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Switching options raises CheckedChanged twice, once for the button being cleared and
            // once for the one being set. Only the newly checked button passes this test, so the
            // state is recomputed once per switch.
            if (((RadioButton)sender).Checked)
            {
                setProxyOptionState();
            }
        }
        #endregion

        #endregion

        #region Tooltips
        /// <summary>
        /// Used to set the tooltips for the controls individually
        /// </summary>
        private void setToolTips()
        {
            //Nav buttons
            toolTip.SetToolTip(rbRtdConfig, TIP_RTD_CONFIG_BUTTON);
            toolTip.SetToolTip(rbAddin, TIP_ADDIN_CONFIG_BUTTONN);
            toolTip.SetToolTip(rbEmail, TIP_EMAIL_BUTTON);
            toolTip.SetToolTip(rbLiveHelp, TIP_LIVE_HELP_BUTTON);

            //RTD local config
            toolTip.SetToolTip(lblApiUrl, TIP_API_URL_TEXT);
            toolTip.SetToolTip(txtApiUrl, TIP_API_URL_TEXT);
            toolTip.SetToolTip(chkOverrideLanSettings, TIP_LAN_OVERRIDE);
            toolTip.SetToolTip(radNoProxy, TIP_NO_PROXY_CHK);
            toolTip.SetToolTip(radManualProxy, TIP_MANUAL_PROXY);
            toolTip.SetToolTip(txtProxyServerAddress, TIP_MANUAL_PROXY);
            toolTip.SetToolTip(radManualPac, TIP_MANUAL_PAC);
            toolTip.SetToolTip(txtPacUri, TIP_MANUAL_PAC);
            toolTip.SetToolTip(lblEnableHttpCompression, TIP_HTTP_COMPRESSION_CHK);
            toolTip.SetToolTip(chkEnableHttpCompression, TIP_HTTP_COMPRESSION_CHK);
            toolTip.SetToolTip(lblEventLogEnabled, TIP_EVENT_LOG_ENABLE_CHK);
            toolTip.SetToolTip(chkEventLogEnabled, TIP_EVENT_LOG_ENABLE_CHK);
            toolTip.SetToolTip(lblLogEventLogLevel, TIP_EVENT_LOG_LEVEL_CBO);
            toolTip.SetToolTip(cboLogEventLogLevel, TIP_EVENT_LOG_LEVEL_CBO);
            toolTip.SetToolTip(lblLogFileEnabled, TIP_LOG_FILE_ENABLE_CHK);
            toolTip.SetToolTip(chkLogFileEnabled, TIP_LOG_FILE_ENABLE_CHK);
            toolTip.SetToolTip(lblLogFileLevel, TIP_LOG_FILE_LEVEL_CBO);
            toolTip.SetToolTip(cboLogFileLevel, TIP_LOG_FILE_LEVEL_CBO);
            toolTip.SetToolTip(btnSaveRtdLocalConfig, TIP_SAVE_RTD_BUTTON);

            //Test Results/buttons
            toolTip.SetToolTip(txtMessage, TIP_TEST_MESSAGE_TEXT);
            toolTip.SetToolTip(btnClear, TIP_TEST_MESSAGE_CLEAR_BUTTON);
            toolTip.SetToolTip(btnCopy, TIP_TEST_MESSAGE_COPY_BUTTON);
            toolTip.SetToolTip(btnSaveMessage, TIP_TEST_MESSAGE_SAVE_BUTTON);
            toolTip.SetToolTip(btnRunTest, TIP_CONNECTION_TEST_BUTTON);
            toolTip.SetToolTip(btnRunQuickTest, TIP_CONNECTION_QUICK_TEST_BUTTON);
            toolTip.SetToolTip(txtClientCurrency, TIP_CLIENT_CURRENCY);

            //Addin config controls
            toolTip.SetToolTip(lblFeedItems, TIP_FEED_ITEMS_DVG);
            toolTip.SetToolTip(dgvFeedItems, TIP_FEED_ITEMS_DVG);
            toolTip.SetToolTip(btnAddFeed, TIP_ADD_FEED_ITEMS_BUTTON);
            toolTip.SetToolTip(btnDeleteFeed, TIP_DELETE_FEED_ITEMS_BUTTON);
            toolTip.SetToolTip(lblHelpUrl, TIP_HELP_URL_TEXT);
            toolTip.SetToolTip(txtHelpUrl, TIP_HELP_URL_TEXT);
            toolTip.SetToolTip(lblSupportEmail, TIP_SUPPORT_EMAIL_TEXT);
            toolTip.SetToolTip(txtSupportEmail, TIP_SUPPORT_EMAIL_TEXT);
            toolTip.SetToolTip(lblMailServer, TIP_MAIL_SERVER_TEXT);
            toolTip.SetToolTip(txtMailServer, TIP_MAIL_SERVER_TEXT);
            toolTip.SetToolTip(lblLoaderLogDirectoryName, TIP_LOADER_LOG_DIR_NAME_TEXT);
            toolTip.SetToolTip(txtLoaderLogDirectoryName, TIP_LOADER_LOG_DIR_NAME_TEXT);
            toolTip.SetToolTip(lblLogDirectoryName, TIP_LOG_DIR_NAME_TEXT);
            toolTip.SetToolTip(txtLogDirectoryName, TIP_LOG_DIR_NAME_TEXT);
            toolTip.SetToolTip(btnSaveAddinConfig, TIP_SAVE_ADDIN_BUTTON);

            //Toolkit Help Link
            toolTip.SetToolTip(llWebHelp, TIP_ONLINE_LINK);
        }
        #endregion

        #region Load Configs

        /// <summary>
        /// This loads and views the RTD Local Config data
        /// </summary>
        private void loadRtdLocalConfig()
        {
            //Load RTD local config
            bool configValid = RtdLocalConfig.init();
            // Enables or disables the whole RTD page together with its test and save buttons,
            // depending on whether init succeeded.
            setRtdConfigState(configValid);

            if (configValid)
            {
                //Populate UI from data-model
                txtApiUrl.Text = RtdLocalConfig.Instance.ApiUrl;

                chkEnableHttpCompression.Checked = RtdLocalConfig.Instance.EnableHttpCompression;
                chkEventLogEnabled.Checked = RtdLocalConfig.Instance.EventLogEnabled;

                populateLogLevel(cboLogEventLogLevel, RtdLocalConfig.Instance.LogEventLogLevel);

                chkLogFileEnabled.Checked = RtdLocalConfig.Instance.LogFileEnabled;

                populateLogLevel(cboLogFileLevel, RtdLocalConfig.Instance.LogFileLevel);

                // Radio buttons sharing tlpProxy clear each other when one is set to true. If the
                // file marks more than one option as enabled, the last true assignment here wins;
                // setting a later one to false does not re-check an earlier one.
                radManualPac.Checked = RtdLocalConfig.Instance.EnableManualPac;
                radManualProxy.Checked = RtdLocalConfig.Instance.EnableManualProxy;
                radNoProxy.Checked = RtdLocalConfig.Instance.EnableNoProxy;

                txtProxyServerAddress.Text = RtdLocalConfig.Instance.HttpProxyAddress;
                txtPacUri.Text = RtdLocalConfig.Instance.PacUri;

                // Set after the radios so the CheckedChanged it raises on a change recomputes
                // proxy state with all values loaded. If it stays false, the earlier
                // setContentState call already computed the disabled state.
                chkOverrideLanSettings.Checked = RtdLocalConfig.Instance.EnableLanOverride;

                // The designer limits both boxes to 0..1,000,000, where 0 means the server
                // default. The Value setter throws ArgumentOutOfRangeException for anything
                // outside that range, and this method does not catch it.
                numQueryBatchSize.Value = Convert.ToDecimal(RtdLocalConfig.Instance.QueryBatchSize);
                numQueryTimeout.Value = Convert.ToDecimal(RtdLocalConfig.Instance.QueryTimeout);

                txtClientCurrency.Text = RtdLocalConfig.Instance.ClientCurrencyISO;
            }
            else
            {
                // The RTD controls stay empty and disabled in this case.
                MessageBox.Show("Failed to initialise RTD Config");
            }
        }

        /// <summary>
        /// Hides compression, the proxy group and the Live Help button in integration mode. Hidden
        /// controls still hold their loaded values and are still copied back into the instance on
        /// save or test.
        /// </summary>
        private void checkIntegratedMode()
        {
            //Hide unrequired controls if integrated mode is turned on
            bool visible = !(RtdLocalConfig.Instance).IsIntegrationMode;
            lblEnableHttpCompression.Visible = visible;
            chkEnableHttpCompression.Visible = visible;
            gbProxy.Visible = visible;
            rbLiveHelp.Visible = visible;
        }

        /// <summary>
        /// This loads and views the AddIn Config data
        /// </summary>
        private void loadAddInConfig()
        {
            //Load AddIn Config
            bool configValid = AddinConfig.init();
            setAddinConfigState(configValid);

            if (configValid)
            {
                // AutoGenerateColumns is turned off before DataSource is assigned, because columns
                // are generated at binding time. That way only the designer's two columns appear,
                // bound by DataPropertyName to DisplayName and Url.
                dgvFeedItems.Rows.Clear();
                dgvFeedItems.AutoGenerateColumns = false;
                dgvFeedItems.DataSource = AddinConfig.Instance.FeedItems;

                //Populate UI from data-model
                txtHelpUrl.Text = AddinConfig.Instance.HelpUrl;
                txtSupportEmail.Text = AddinConfig.Instance.SupportEmail;
                txtMailServer.Text = AddinConfig.Instance.MailServer;
                txtLoaderLogDirectoryName.Text = AddinConfig.Instance.LoaderLogDirectoryName;
                txtLogDirectoryName.Text = AddinConfig.Instance.LogDirectoryName;
            }
            else
            {
                // The add-in page stays empty and disabled in this case.
                MessageBox.Show("Failed to initialise AddIn Config");
            }
        }
        #endregion

        /// <summary>
        /// This method manually sets preferences logging directory it is not persisted in the XML config
        /// </summary>
        private void initPreferences()
        {
            Preferences.initConfig(null);
        }

        #region Initialise Help
        /// <summary>
        /// This method initialises the help to load the support site
        /// </summary>
        private void initialiseHelp()
        {
            //Ensure help is not loaded when integrated
            if (!(RtdLocalConfig.Instance).IsIntegrationMode)
            {
                // Called from the constructor on the UI thread; if called from another thread it
                // re-enters itself through Invoke. In integration mode the browser never navigates
                // and stays blank.
                if (!InvokeRequired)
                {
                    webHelp.Navigate(AddinConfig.Instance.GetHelpUrl(null));
                }
                else
                {
                    Invoke(new ThreadStart(initialiseHelp));
                }
            }
        }
        #endregion

        /// <summary>
        /// This population the email control in the main form
        /// </summary>
        private void setupEmailControl()
        {
            // Sets the reason and status text, e.g. a version line ending in "Version: 4.2.1"
            // followed by a newline. The handlers are subscribed with +=, so calling this method a
            // second time would attach each of them twice.
            supportEmailCtrl.Reason = TalvelixClientCommon.Controls.SupportEmail.EmailReason.General;

            updateEmailControlFromAddinConfig();

            StringBuilder status = new StringBuilder();

            status.AppendFormat("Caldera Toolkit Version: {0}{1}",
                                ClientInfo.Version.ToString(3),
                                Environment.NewLine);

            supportEmailCtrl.Status = status.ToString();

            //Setup handling of errors that occur in the email class
            supportEmailCtrl.RaiseError += supportEmailCtrl_OnRaiseError;
            supportEmailCtrl.LogError += supportEmailCtrl_OnLogError;
            supportEmailCtrl.MailServerTextChanged += supportEmailCtrl_OnMailServerTextChanged;
            supportEmailCtrl.MailSent += supportEmailCtrl_OnMailSent;
            supportEmailCtrl.EmailAddressChanged += supportEmailCtrl_OnEmailAddressChanged;
        }

        /// <summary>
        /// This is used to populate the email control from the data-model
        /// </summary>
        private void updateEmailControlFromAddinConfig()
        {
            // Called at setup and after each successful add-in save, so the email control uses the
            // saved values and not unsaved text box edits.
            supportEmailCtrl.LogDirectoryName = AddinConfig.Instance.LogDirectoryName;
            supportEmailCtrl.LoaderLogDirectoryName = AddinConfig.Instance.LoaderLogDirectoryName;
            supportEmailCtrl.SupportEmailAddress = AddinConfig.Instance.SupportEmail;
        }

        /// <summary>
        /// Populates log level combo box
        /// </summary>
        /// <param name="combo"></param>
        /// <param name="levelString"></param>
        private void populateLogLevel(ComboBox combo, string levelString)
        {
            // Appends all eight levels on each call, so each combo must be filled only once;
            // loadRtdLocalConfig calls this once per combo. A null or whitespace-only level string
            // leaves nothing selected, and populateRtdLocalConfigInstanceFromForm then keeps the
            // instance's existing level string.
            combo.Items.Add(Level.All);
            combo.Items.Add(Level.Config);
            combo.Items.Add(Level.Debug);
            combo.Items.Add(Level.Exception);
            combo.Items.Add(Level.Info);
            combo.Items.Add(Level.None);
            combo.Items.Add(Level.Verbose);
            combo.Items.Add(Level.Warning);

            if (levelString != null && levelString.Trim().Length > 0)
            {
                Level level = Level.GetLevel(levelString);
                combo.SelectedItem = level;
            }
        }

        private void generateBackgroundWorker()
        {
            // Cancellation support is what lets DoWork check CancellationPending before starting.
            // Handlers are attached to this new worker only, so an earlier worker's handlers are
            // not repeated.
            m_backgroundWorker = new BackgroundWorker();
            m_backgroundWorker.WorkerReportsProgress = true;
            m_backgroundWorker.WorkerSupportsCancellation = true;
            m_backgroundWorker.DoWork += handleTestConnectionAsyncBegin;
            m_backgroundWorker.RunWorkerCompleted += handleTestConnectionAsyncCompleted;
        }

        /// <summary>
        /// Used to handle outcome of API call
        /// </summary>
        /// <param name="e"></param>
        private void handleApiCompleted(RunWorkerCompletedEventArgs e)
        {
            //Check for error
            if (e.Error != null)
            {
                // e.Error holds any exception thrown in DoWork. The Exception overload logs it and
                // then writes its full ToString text, including type, message and stack trace, to
                // the output box.
                LogConnectionTestMessage(e.Error, MessageType.Error);
            }

            //UI
            setConnectionTestState(false);
            // Moves the caret back to the start of the output once the test has finished.
            txtMessage.Select(0, 0);
        }
        #region Form Settings methods

        /// <summary>
        /// Handles the repopulating of the rtdLocalConfig instance with settings in the UI
        /// </summary>
        private void populateRtdLocalConfigInstanceFromForm()
        {
            // Control.Invoke blocks until the delegate finishes, so when called from the worker
            // the test continues only after the instance has been updated. A combo with no
            // selection keeps the level already stored in the instance.
            if (InvokeRequired)
            {
                Invoke(new ThreadStart(populateRtdLocalConfigInstanceFromForm));
            }
            else
            {
                RtdLocalConfig.Instance.ApiUrl = txtApiUrl.Text;

                RtdLocalConfig.Instance.EnableHttpCompression = chkEnableHttpCompression.Checked;
                RtdLocalConfig.Instance.EventLogEnabled = chkEventLogEnabled.Checked;
                RtdLocalConfig.Instance.LogEventLogLevel = cboLogEventLogLevel.SelectedItem != null ? ((Level)cboLogEventLogLevel.SelectedItem).Name : RtdLocalConfig.Instance.LogEventLogLevel;
                RtdLocalConfig.Instance.LogFileEnabled = chkLogFileEnabled.Checked;
                RtdLocalConfig.Instance.LogFileLevel = cboLogFileLevel.SelectedItem != null ? ((Level)cboLogFileLevel.SelectedItem).Name : RtdLocalConfig.Instance.LogFileLevel;

                RtdLocalConfig.Instance.EnableLanOverride = chkOverrideLanSettings.Checked;
                RtdLocalConfig.Instance.EnableManualPac = radManualPac.Checked;
                RtdLocalConfig.Instance.EnableManualProxy = radManualProxy.Checked;
                RtdLocalConfig.Instance.EnableNoProxy = radNoProxy.Checked;

                RtdLocalConfig.Instance.HttpProxyAddress = txtProxyServerAddress.Text.Trim();
                RtdLocalConfig.Instance.PacUri = txtPacUri.Text.Trim();

                RtdLocalConfig.Instance.QueryBatchSize = Convert.ToInt32(numQueryBatchSize.Value);
                RtdLocalConfig.Instance.QueryTimeout = Convert.ToInt32(numQueryTimeout.Value);

                RtdLocalConfig.Instance.ClientCurrencyISO = txtClientCurrency.Text;
            }
        }

        /// <summary>
        /// Handles the repopulating of the addinConfig instance with settings in the UI
        /// </summary>
        private void populateAddinConfigInstanceFromForm()
        {
            // Marshals to the UI thread the same way as the RTD copy.
            if (InvokeRequired)
            {
                Invoke(new ThreadStart(populateAddinConfigInstanceFromForm));
            }
            else
            {
                AddinConfig.Instance.HelpUrl = txtHelpUrl.Text.Trim();
                AddinConfig.Instance.SupportEmail = txtSupportEmail.Text.Trim();
                AddinConfig.Instance.MailServer = txtMailServer.Text.Trim();
                AddinConfig.Instance.LoaderLogDirectoryName = txtLoaderLogDirectoryName.Text.Trim();
                AddinConfig.Instance.LogDirectoryName = txtLogDirectoryName.Text.Trim();

                // Assigns back the list the grid is bound to. loadAddInConfig bound the grid to
                // Instance.FeedItems itself, so this is normally the same list object.
                AddinConfig.Instance.FeedItems = dgvFeedItems.DataSource as BindingList<FeedItem>;
            }
        }
        #endregion

        /// <summary>
        /// Controls the view that appears when testing a connection
        /// </summary>
        /// <param name="running"></param>
        private void setConnectionTestState(bool running)
        {
            pbRunning.Visible = running;
            btnRunTest.Enabled = !running;
            // Example: with running false and output text present, Clear, Save and Copy are all
            // enabled; with running true, or with empty text, all three are disabled.
            btnClear.Enabled = btnSaveMessage.Enabled = btnCopy.Enabled = !running && !string.IsNullOrEmpty(txtMessage.Text);
        }

        /// <summary>
        /// Sets up the state of the RTD config page
        /// </summary>
        /// <param name="enabled">whether the page should be visible/enabled</param>
        private void setRtdConfigState(bool enabled)
        {
            // The chained assignment gives all three the same value, so a failed load also
            // disables the test button and the save button.
            btnRunTest.Enabled = btnSaveRtdLocalConfig.Enabled = tlpRTD.Enabled = enabled;
        }

        /// <summary>
        /// Sets up the state of the AddIn Config page
        /// </summary>
        /// <param name="enabled">whether the page should be visible/enabled</param>
        private void setAddinConfigState(bool enabled)
        {
            btnSaveAddinConfig.Enabled = pnlAddinConfig.Enabled = enabled;
        }

        /// <summary>
        /// Sets off the connection test process
        /// </summary>
        private void testConnection()
        {
            // Both callers create a fresh worker just before this call, so the worker is never
            // busy here. RunWorkerAsync would throw InvalidOperationException on a busy worker.
            m_backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// This method changes which main content UI should be displayed
        /// </summary>
        /// <param name="func">the function to become active</param>
        private void setContentState(AdminFunction func)
        {
            // Layout is suspended while docks and visibility change so the form lays out once at
            // ResumeLayout, and Refresh then repaints immediately. Each case fills and shows one
            // panel, hides the other three and marks only its own button as pressed.
            SuspendLayout();

            switch (func)
            {
                case AdminFunction.RTD:
                    //RTD UI
                    tlpRTD.Dock = DockStyle.Fill;
                    rbRtdConfig.IsPressed = tlpRTD.Visible = true;

                    pnlAddinConfig.Visible = pnlLiveHelp.Visible = supportEmailCtrl.Visible = false;
                    rbAddin.IsPressed = rbEmail.IsPressed = rbLiveHelp.IsPressed = false;

                    setInfoDetails(RTD_CONFIG_HEADER, RTD_CONFIG_DESCRIPTION);

                    // Re-syncs the proxy option enablement whenever the RTD page is shown.
                    setProxyOptionState();

                    break;
                case AdminFunction.Addin:
                    //Addin UI
                    pnlAddinConfig.Dock = DockStyle.Fill;
                    rbAddin.IsPressed = pnlAddinConfig.Visible = true;

                    tlpRTD.Visible = pnlLiveHelp.Visible = supportEmailCtrl.Visible = false;
                    rbRtdConfig.IsPressed = rbEmail.IsPressed = rbLiveHelp.IsPressed = false;

                    setInfoDetails(ADDIN_CONFIG_HEADER, ADDIN_CONFIG_DESCRIPTION);
                    break;

                case AdminFunction.Email:
                    //Email UI
                    supportEmailCtrl.Dock = DockStyle.Fill;
                    rbEmail.IsPressed = supportEmailCtrl.Visible = true;

                    pnlAddinConfig.Visible = pnlLiveHelp.Visible = tlpRTD.Visible = false;
                    rbAddin.IsPressed = rbRtdConfig.IsPressed = rbLiveHelp.IsPressed = false;

                    setInfoDetails(EMAIL_HEADER, EMAIL_DESCRIPTION);
                    break;
                case AdminFunction.LiveHelp:
                    //Live Help UI
                    pnlLiveHelp.Dock = DockStyle.Fill;
                    rbLiveHelp.IsPressed = pnlLiveHelp.Visible = true;

                    pnlAddinConfig.Visible = tlpRTD.Visible = supportEmailCtrl.Visible = false;
                    rbAddin.IsPressed = rbEmail.IsPressed = rbRtdConfig.IsPressed = false;

                    setInfoDetails(LIVE_HELP_HEADER, TIP_LIVE_HELP_BUTTON);
                    break;
            }

            ResumeLayout();

            Refresh();
        }
        /// <summary>
        /// Sets the state of the proxy options radio group within RTD config
        /// </summary>
        private void setProxyOptionState()
        {
            //De-select radio buttons if override box is un-checked
            radNoProxy.Enabled = chkOverrideLanSettings.Checked;
            // Example: with override checked and Manual proxy selected, all three options and
            // txtProxyServerAddress are enabled and txtPacUri is disabled; with override
            // unchecked, all five controls are disabled.
            radManualProxy.Enabled = chkOverrideLanSettings.Checked;
            radManualPac.Enabled = chkOverrideLanSettings.Checked;

            //Toggle text box fields
            txtProxyServerAddress.Enabled = (radManualProxy.Checked && chkOverrideLanSettings.Checked);
            txtPacUri.Enabled = (radManualPac.Checked && chkOverrideLanSettings.Checked);
        }

        /// <summary>
        /// Populate the header and description UI in the form
        /// </summary>
        /// <param name="header"></param>
        /// <param name="description"></param>
        private void setInfoDetails(string header, string description)
        {
            lblInfoHeader.Text = header;
            lblInfoDescription.Text = description;
        }
        #region Failures
        /// <summary>
        /// This method handles the proper logging of exception
        /// </summary>
        /// <param name="exceptions"></param>
        private void LogConnectionTestMessage(Exception Message, MessageType Severity)
        {
            // The error goes to the log file first and is then shown in the output box through the
            // string overload, which handles the thread switch.
            LoggingHelper.LogError(Message);

            LogConnectionTestMessage(Message.ToString(), Severity);

        }

        /// <summary>
        /// Logging event handler for connection tester.  Writes a warning/error to log window
        /// </summary>
        /// <param name="Message">Message to display</param>
        /// <param name="Severity">Type of message (warning/error/general)</param>
        private void LogConnectionTestMessage(string Message, MessageType Severity)
        {
            // When called from the worker thread, this re-invokes itself on the UI thread and
            // blocks until the text is appended. Any exception from AppendText is discarded here
            // and goes no further.
            if (this.InvokeRequired)
            {
                var d = new LogConnectionTestMessageCallBack(LogConnectionTestMessage);
                Invoke(d, new object[] { Message, Severity });
            }
            else
            {
                try
                {
                    txtMessage.AppendText(string.Format("{0}{1}", Message, Environment.NewLine));
                }
                catch { /* do nothing */ }
            }
        }
        #endregion
        #endregion

    }
}
