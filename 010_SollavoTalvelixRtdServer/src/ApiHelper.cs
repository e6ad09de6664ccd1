/*
 * Wraps an API client for a real-time data server running inside Excel. It logs in, checks the
 * client version against the server, watches connection health, fetches query data, and mirrors
 * login and connection state into a SharedData object. start() runs in a fixed order: platform
 * login in integration mode, logging, configs, a fresh SharedData, the version check, then login
 * and a heartbeat; stop() deletes the shared file and logs out. Each data call sends a heartbeat
 * first, and server failures are turned into ServerConnected, IsLoggedIn or a version prompt. In
 * integration mode credentials come from an RtdLoginFactory and most message boxes are skipped;
 * otherwise they come from the registry or a dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Caldera.ShellHandler;
using Microsoft.Office.Interop.Excel;
using NSpring.Logging;
using Sollavo.TalvelixApiClient;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.Exceptions;
using Sollavo.TalvelixClientCommon;
using Sollavo.TalvelixClientCommon.DataModel;
using Sollavo.TalvelixClientCommon.Forms;
using Sollavo.Util;

namespace Sollavo.TalvelixRtdServer
{
    /// <summary>
    /// One instance holds one ApiClient session plus the flags that describe it; m_stopping,
    /// m_versionValid and m_sharedData gate most calls, so changes must keep them in step with
    /// start, stop and login.
    /// </summary>
    public class ApiHelper : Sollavo.TalvelixClientCommon.IProxyHelper
    {
        const string LOG_APP_NAME = "RtdServer";
        private const string CLIENT_TYPE_NONE = "None";
        private const string BUILD_VERSION_UNKNOWN = "Unknown";
        /// <summary>
        /// Shown after the server's status message when an offline notice falls inside scheduled
        /// downtime.
        /// </summary>
        const string OFFLINE_SAVE_WARNING_MESSAGE = "Any changes made whilst offline may be lost. You will be notified once the connection has been re-established.";

        #region Members
        RegistryHelper m_registryHelper = new RegistryHelper();
        ApiClient m_client;
        Sollavo.TalvelixClientCommon.ProxyHelper m_proxyHelper;
        RtdLoginFactory m_loginFactory;
        RtdLogging m_logging;
        /// <summary>
        /// Set from RtdConfig.init during initialiseConfigs and read by IsStarted.
        /// </summary>
        bool m_rtdConfigInitialised = false;
        bool m_fieldConfigInitialised = false;
        /// <summary>
        /// login() decides on this flag, not on the return value of checkCredentials, so every path
        /// that gives up must clear it.
        /// </summary>
        bool m_hasCredentials = false;
        /// <summary>
        /// Write it through IsLoggedIn so that SharedData follows the change.
        /// </summary>
        bool m_isLoggedIn;
        bool m_isEmulated;
        bool m_serverConnected;
        /// <summary>
        /// True only while stop() runs; it blocks heartbeats and keeps the state setters from
        /// touching SharedData after its file is deleted.
        /// </summary>
        bool m_stopping;
        /// <summary>
        /// Set by every logout and cleared by start(); loginFactory_Changed uses it to log in again
        /// when the platform reports a new login.
        /// </summary>
        bool m_isReconnected;
        /// <summary>
        /// Starts true and becomes false only when handleVersionChange finds the server
        /// incompatible; heartBeat then does nothing.
        /// </summary>
        bool m_versionValid = true;
        string m_userName = string.Empty;
        /// <summary>
        /// Holds the hash returned by validate, never the plain password; clientLogin sends it to
        /// loginHashed.
        /// </summary>
        string m_passwordHash = string.Empty;
        string m_proxyUser;
        string m_proxyPassword;
        string m_proxyDomain;
        /// <summary>
        /// MinValue makes the first limit warning always show, because the gap to now is far larger
        /// than any configured minute limit.
        /// </summary>
        DateTime m_lastLimitWarning = DateTime.MinValue;
        DateTime? m_sessionStartTime = null;
        /// <summary>
        /// Null until start() runs, and replaced on each start or platform re-login so that
        /// permissions from an earlier session are not carried over.
        /// </summary>
        SharedData m_sharedData;
        string m_scheduledDowntimeMessage = string.Empty;
        /// <summary>
        /// Minutes-remaining value of the last shutdown warning, so the same warning shows only
        /// once; reset to 0 whenever the status is not Stopping.
        /// </summary>
        int m_lastShownShutdownMessageMinutes = 0;
        /// <summary>
        /// Set by a Stopping or Stopped status and cleared by showOnlineMessage; while set, the
        /// offline and online notices use server and config texts.
        /// </summary>
        bool m_scheduledDowntime;

        private string m_userEmail = string.Empty;

        #endregion

        /// <summary>
        /// Builds the client, its SOAP header and the proxy helper, and loads stored credentials;
        /// start() must follow before any data call.
        /// </summary>
        public ApiHelper()
        {
            // A positive local timeout wins; for example, local 0 and shared 30 gives 30, while
            // local 15 gives 15.
            int timeout = RtdLocalConfig.Instance.QueryTimeout > 0 ? RtdLocalConfig.Instance.QueryTimeout : RtdConfig.Instance.QueryTimeout;

            // The header carries the client id, API version, build and currency on every call;
            // processApplicationStatus later reads the server's status fields from the same
            // object.
            m_client = new ApiClient(RtdLocalConfig.Instance.ApiUrl, timeout);
            m_client.ApiHeader = new ApiSoapHeader
            {
                ClientApplicationId = RtdLocalConfig.Instance.ClientApplicationId,
                ApiVersion = RtdLocalConfig.Instance.ApiVersion,
                ClientBuildVersion = this.getClientBuildVersion(),
                ClientCurrencyISO = RtdLocalConfig.Instance.ClientCurrencyISO
            };
            // A stored user name makes checkCredentials skip both the dialog and the platform
            // login.
            m_userName = m_registryHelper.UserName;
            m_passwordHash = m_registryHelper.PasswordHash;

            // testGetApiVersion is passed in as the probe the proxy helper can use to test a
            // connection.
            m_proxyHelper = new Sollavo.TalvelixClientCommon.ProxyHelper(testGetApiVersion, RtdLocalConfig.Instance);
            m_proxyHelper.LogError += new Sollavo.TalvelixClientCommon.ProxyHelper.LogErrorEventHandler(proxyHelper_LogError);
            m_proxyHelper.LogMessage += new Sollavo.TalvelixClientCommon.ProxyHelper.LogMessageEventHandler(proxyHelper_LogMessage);

            // The login factory exists only in integration mode; if creating it throws, the error
            // is logged and m_loginFactory stays null.
            if (RtdLocalConfig.Instance.IsIntegrationMode)
            {
                try
                {
                    this.m_loginFactory = new RtdLoginFactory();
                    this.m_loginFactory.Changed += new EventHandler<ChangedEventArgs>(loginFactory_Changed);

                    RtdLogging.LogMessage(this.Logger, string.Format("Starting Rtd in CaldeRa Integration mode"));
                }
                catch (Exception exception)
                {
                    RtdLogging.LogError(Logger, exception);
                }
            }

            // Network changes feed straight into the connection state, so ServerConnected can
            // change between data calls.
            System.Net.NetworkInformation.NetworkChange.NetworkAvailabilityChanged +=
                            new System.Net.NetworkInformation.NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
        }

        /// <summary>
        /// The mode check comes first so the factory is never touched outside integration mode,
        /// where it is not created.
        /// </summary>
        private bool LoggedInToCaldera
        {
            get
            {
                return RtdLocalConfig.Instance.IsIntegrationMode && this.m_loginFactory.LastKnownLoginDetails != null;
            }
        }

        #region Network Availability

        /// <summary>
        /// Regaining the network tests the server with a heartbeat; losing it marks the server
        /// disconnected at once without a call.
        /// </summary>
        void NetworkChange_NetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                this.checkServerConnectionHealth();
            }
            else
            {
                this.ServerConnected = false;
            }
        }

        #endregion

        #region Log event handlers

        /// <summary>
        /// Forwards the proxy helper's log messages, with their level, to this class's logger.
        /// </summary>
        void proxyHelper_LogMessage(Level logLevel, string message)
        {
            RtdLogging.LogMessage(Logger, logLevel, message);
        }

        void proxyHelper_LogError(Exception ex)
        {
            RtdLogging.LogError(Logger, ex);
        }

        #endregion

        /// <summary>
        /// Reacts to platform login changes: a logout or a different user ends this session, and a
        /// new login after a logout starts a fresh one.
        /// </summary>
        private void loginFactory_Changed(object sender, ChangedEventArgs e)
        {
            //On login, e.LoginDetails will be populated with the logged in user's credentials.
            //If the user logs out of XL, e.LoginDetails will be null.  Handle both these responses.
            if (this.IsLoggedIn || e.LoginDetails == null)
            {
                //Setting isExplicit to false if the CaldeRa Logins have changed as the user logged out.
                if (e.LoginDetails == null || e.LoginDetails.UserName != m_userName)
                {
                    // isExplicit is false so the platform's own login state is kept; clearing the
                    // names below makes the next checkCredentials ask the platform again.
                    this.logout(false);
                    m_userName = string.Empty;
                    m_passwordHash = string.Empty;
                }
            }
            else if (RtdLocalConfig.Instance.IsIntegrationMode && this.IsReconnected)
            {
                //This means the user has reconnected after being logged out of XLTrading
                SharedData.HouseKeep();
                // A new SharedData is created after HouseKeep, as start() does, before login
                // writes the user, permissions and flags into it.
                m_sharedData = new SharedData();
                this.login();
            }
        }

        /// <summary>
        /// Errors are logged, not rethrown, so callers learn the outcome from IsStarted,
        /// IsConnected and VersionValid.
        /// </summary>
        public void start()
        {
            try
            {
                // The first call prompts or registers with the shared platform. The details it
                // returns feed LoggedInToCaldera below, so it must run before the login decision.
                if(RtdLocalConfig.Instance.IsIntegrationMode) {
                    IntPtr xlHandle = findXLWindowHandle();
                    m_loginFactory.Login(CalderaApplication.XLTrading, xlHandle);
                }

                // Logging and configs are set up only after the platform login, which may show its
                // own prompt.
                this.initialiseLogging();
                // This can throw an ApiConnectionException, which skips everything below;
                // m_sharedData then stays null, so the state setters do not mirror into it.
                this.initialiseConfigs();
                // Cleared here, so a later platform login event re-logs in only after a logout has
                // set the flag again.
                IsReconnected = false;

                SharedData.HouseKeep();
                m_sharedData = new SharedData();

                //Refresh the logger so that it picks up the
                //  RtdConfig.LogLevel value.
                if (Logger != null)
                {
                    // Called after initialiseConfigs has loaded RtdConfig.
                    Logger.RefreshLoggers();
                }

                this.logConfigs();
                // May prompt the user and set m_versionValid to false, which blocks login and
                // every heartbeat.
                this.checkVersion();
                if (m_versionValid)
                {
                    // Outside integration mode login is always tried; inside it, only when the
                    // platform returned login details.
                    if (!RtdLocalConfig.Instance.IsIntegrationMode || LoggedInToCaldera)
                    {
                        // login() already runs a health check on success, so this sends a second
                        // heartbeat.
                        if (login())
                            checkServerConnectionHealth();
                    }
                }
            }
            catch (Exception ex)
            {
                RtdLogging.LogError(Logger, ex);
            }
        }

        /// <summary>
        /// Order matters: the shared file goes first, logout runs while m_stopping keeps the
        /// setters off SharedData, and the logger closes last.
        /// </summary>
        public void stop()
        {
            m_stopping = true;
            try
            {
                SharedData.DeleteFile();
                this.logout();
                Logger.Close();
            }
            finally
            {
                m_stopping = false;
            }
        }

        /// <summary>
        /// Any exception from the heartbeat, including the one thrown for a Stopped server status,
        /// marks the server disconnected.
        /// </summary>
        public void checkServerConnectionHealth()
        {
            try
            {
                this.heartBeat();
                ServerConnected = true;
            }
            catch (Exception)
            {
                ServerConnected = false;
            }
        }

        /// <summary>
        /// validate checks the password with the server and returns its hash; only on success are
        /// the name and hash kept.
        /// </summary>
        public bool updateCredentials(string username, string password, bool rememberMe)
        {
            try
            {
                var newPasswordHash = m_client.validate(username, password);
                m_userName = username;
                m_passwordHash = newPasswordHash;
                // With rememberMe the name and hash go to the registry; without it the stored
                // values are erased, so the next start prompts again.
                if (rememberMe)
                {
                    m_registryHelper.UserName = username;
                    m_registryHelper.PasswordHash = newPasswordHash;
                }
                else
                {
                    m_registryHelper.UserName = string.Empty;
                    m_registryHelper.PasswordHash = string.Empty;
                }
                m_hasCredentials = true;
                return true;
            }
            catch (AuthenticationException)
            {
                //In integration mode, this isn't a problem as it means the user has logged off from Caldera.
                if (!RtdLocalConfig.Instance.IsIntegrationMode)
                    throw;
                else
                {
                    // In integration mode an authentication failure returns false instead of
                    // throwing.
                    m_hasCredentials = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Other failures are shown to the user and reported as false.
                raiseError(ex);
                m_hasCredentials = false;
                return false;
            }
        }

        /// <summary>
        /// Returns null when a limit is exceeded or an unexpected error is shown; three exception
        /// types update state and are rethrown for the caller.
        /// </summary>
        public Query getData(Query query)
        {
            Query result = null;
            try
            {
                // The heartbeat may log in again on an expired session, or throw when the server
                // reports Stopped.
                this.heartBeat();
                result = m_client.getData(query);
            }
            catch (LimitExceededException lEx)
            {
                // The warning is throttled by reportLimitsExceeded, and the result stays null.
                reportLimitsExceeded(lEx);
            }
            catch (ApiConnectionException)
            {
                ServerConnected = false;
                throw;
            }
            catch (NoApiPermissionException)
            {
                // A lost permission marks the session logged out, so SharedData shows it.
                IsLoggedIn = false;
                throw;
            }
            catch (IncompatibleVersionException) // Is an approved exception so the client can handle separately
            {
                // This asks the server for its version again and may prompt the user before the
                // exception is rethrown.
                this.handleVersionChange(ServerVersion, RtdLocalConfig.Instance.ApiVersion);
                ServerConnected = false;
                throw;
            }
            catch (Exception ex)
            {
                raiseError(ex);
            }
            return result;
        }
        #region ApiHelper

        /// <summary>
        /// Proxy probe: a non-empty user name triggers a version call through the current proxy; an
        /// exception from getApiVersion propagates to the proxy helper.
        /// </summary>
        private void testGetApiVersion(object data)
        {
            string username = data as string;
            ApiVersion version = null;
            if (!string.IsNullOrEmpty(username))
            {
                // The client takes the helper's proxy only when a proxy type is set; otherwise it
                // keeps its existing setting.
                if (this.m_proxyHelper.CurrentProxyType != Sollavo.TalvelixClientCommon.ProxyHelper.ApiWebServiceProxyType.None)
                    m_client.Proxy = this.m_proxyHelper.Proxy;
                version = m_client.getApiVersion();

                RtdLogging.LogMessage(Logger, string.Format("testGetApiVersion - API Version {0}:{1}", version.MajorVersion, version.MinorVersion));
            }
        }

        /// <summary>
        /// ToString(3) keeps the first three version parts joined by dots; any failure returns
        /// "Unknown" rather than throwing.
        /// </summary>
        public string getClientBuildVersion()
        {
            try
            {
                return ClientInfo.Version.ToString(3);
            }
            catch
            {
                return BUILD_VERSION_UNKNOWN;
            }
        }

        public bool getClientHasPermission(string category)
        {
            return m_client.getHasPermission(category);
        }

        public List<string> getPermissionedCategories(List<string> categories)
        {
            // The server's array is copied into a new list.
            return new List<string>(m_client.getPermissionedCategories(categories.ToArray()));
        }

        public string emulateUserAccount(string authenticatedUsername, string emulatedUsername, bool refresh)
        {
            return m_client.emulateUserAccount(authenticatedUsername, emulatedUsername, refresh);
        }

        private bool canEmulateFromLocation()
        {
            return m_client.canEmulateFromCurrentLocation();
        }

        public List<string> getEmulatedUsernames()
        {
            return m_client.getEmulatedUsernames();
        }

        /// <summary>
        /// Errors are logged, and a null or empty answer and any failure both become "None".
        /// </summary>
        public String getClientType()
        {
            string result = null;
            try
            {
                result = m_client.getClientType();
            }
            catch (Exception ex)
            {
                RtdLogging.LogError(this.Logger, ex);
            }
            return (string.IsNullOrEmpty(result) ? CLIENT_TYPE_NONE : result);
        }

        /// <summary>
        /// Each read is a server call.
        /// </summary>
        public bool ClientDataVisibility
        {
            get
            {
                return m_client.getClientDataVisibility();
            }
        }

        /// <summary>
        /// Same pattern as getData: a heartbeat first, rethrow for connection and version errors,
        /// and null after any other shown error.
        /// </summary>
        public DataUpdateInfoList getDataUpdateInfo(DataUpdateQuery updateQuery)
        {
            DataUpdateInfoList result = null;
            try
            {
                this.heartBeat();
                result = m_client.getDataUpdateDatesFromQuery(updateQuery);
            }
            catch (ApiConnectionException)
            {
                ServerConnected = false;
                throw;
            }
            catch (IncompatibleVersionException)  // Is an approved exception so the client can handle separately
            {
                this.handleVersionChange(ServerVersion, RtdLocalConfig.Instance.ApiVersion);
                ServerConnected = false;
                throw;
            }
            catch (Exception ex)
            {
                raiseError(ex);
            }
            return result;
        }

        public DialogResult askUserQuestion(string message)
        {
            // Blocking Yes/No box owned by the current process window, titled with the product
            // name.
            return MessageBox.Show(WindowWrapper.FromCurrentProcess, message, RtdConfig.Instance.ProductDisplayName, MessageBoxButtons.YesNo);
        }

        #endregion


        #region Client management

        /// <summary>
        /// Ends the server session; isExplicit also resets the platform's login state in
        /// integration mode.
        /// </summary>
        public void logout(bool isExplicit = false)
        {
            // Set even when not logged in, so a later platform login event still triggers a login.
            this.IsReconnected = true;
            if (m_isLoggedIn)
            {
                // The flag is cleared before the server call, so the session counts as ended even
                // if the server logout fails.
                this.IsLoggedIn = false;

                try
                {
                    m_client.logout();
                    if (RtdLocalConfig.Instance.IsIntegrationMode)
                    {
                        if (isExplicit)
                        {
                            //This unset any logins registered in Caldera Login Handling.
                            m_loginFactory.ResetLoginState();
                        }
                    }
                    // Cleared only when the server logout succeeds.
                    m_sessionStartTime = null;
                }
                catch (Exception ex)
                {
                    raiseError(ex);
                }
            }
        }

        /// <summary>
        /// Always logs; the box appears outside integration mode, or in it only when forced.
        /// </summary>
        public void showMessage(string message, bool isForced = false)
        {
            RtdLogging.LogMessage(Logger, message);
            if (!RtdLocalConfig.Instance.IsIntegrationMode || isForced)
            {
                MessageBox.Show(WindowWrapper.FromCurrentProcess, message, RtdConfig.Instance.ProductDisplayName);
            }
        }

        /// <summary>
        /// During scheduled downtime the caller's text is replaced by the server's status message
        /// plus the offline save warning.
        /// </summary>
        public void showOfflineMessage(string message)
        {
            if (m_scheduledDowntime)
            {
                message = string.Format("{0}{1}{2}{3}", ReplaceCharsWithNewLines(this.m_client.ApiHeader.StatusMessage), Environment.NewLine, Environment.NewLine, OFFLINE_SAVE_WARNING_MESSAGE);
            }
            if (!RtdLocalConfig.Instance.IsIntegrationMode)
            {
                showMessage(message);
            }
        }

        /// <summary>
        /// The first online notice after downtime clears the flag and uses the shutdown-finished
        /// text instead.
        /// </summary>
        public void showOnlineMessage(string message)
        {
            if (m_scheduledDowntime)
            {
                m_scheduledDowntime = false;
                message = ReplaceCharsWithNewLines(RtdConfig.Instance.ShutdownFinishedMessage);
            }
            if (!RtdLocalConfig.Instance.IsIntegrationMode)
            {
                showMessage(message);
            }
        }

        /// <summary>
        /// Turns escaped line breaks in server or config text into real ones: the two characters
        /// backslash-n become Environment.NewLine, while backslash-r pairs and carriage returns are
        /// removed, so "Back soon\r\nSave work" in literal form becomes two lines.
        /// </summary>
        public string ReplaceCharsWithNewLines(string message)
        {
            message = message.Replace(@"\r", string.Empty);
            message = message.Replace("\r", string.Empty);
            message = message.Replace(@"\n", Environment.NewLine);
            return message;
        }

        public DialogResult showSuppressableMessage(string message, MessageHelper.SuppressableMessages smessage)
        {
            return showSuppressableMessage(message, smessage, SuppressableMessageBoxButtons.None);
        }

        /// <summary>
        /// Logs the message; in integration mode nothing is shown and None is returned, which
        /// callers treat as no answer.
        /// </summary>
        public DialogResult showSuppressableMessage(string message, MessageHelper.SuppressableMessages smessage, SuppressableMessageBoxButtons buttons)
        {
            RtdLogging.LogMessage(Logger, message);


            SuppressableMessageBox messageBox = new SuppressableMessageBox(message, RtdConfig.Instance.ProductDisplayName, smessage, buttons);

            if (!RtdLocalConfig.Instance.IsIntegrationMode)
                return messageBox.ShowDialog(WindowWrapper.FromCurrentProcess);
            else
                return DialogResult.None;
        }

        /// <summary>
        /// Clears the name and hash both in memory and in the registry, so the next
        /// checkCredentials must ask again.
        /// </summary>
        public void clearCredentials()
        {
            m_userName = string.Empty;
            m_passwordHash = string.Empty;
            m_registryHelper.PasswordHash = string.Empty;
            m_registryHelper.UserName = string.Empty;
        }

        /// <summary>
        /// Logs the exception and shows its message, subject to showMessage's integration-mode rule
        /// unless forced.
        /// </summary>
        public void raiseError(Exception ex, bool isForced = false)
        {
            RtdLogging.LogError(Logger, ex);
            showMessage(ex.Message, isForced);
        }

        #endregion

        /// <summary>
        /// Created on first read; if creation failed earlier, each read tries again and may still
        /// return null, hence the null checks in start and logConfigs.
        /// </summary>
        public RtdLogging Logger
        {
            get
            {
                if (m_logging == null)
                {
                    initialiseLogging();
                }
                return m_logging;
            }
        }

        #region Initialisation
        /// <summary>
        /// Writes the loaded config values at Config level so a log file shows the settings the
        /// session ran with.
        /// </summary>
        private void logConfigs()
        {
            if (Logger != null && Logger.LoggingEnabled)
            {

                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.DownloadUrl : " + RtdConfig.Instance.DownloadUrl);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.LimitWarningTimeLimitMinutes : " + RtdConfig.Instance.LimitWarningTimeLimitMinutes);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.LookupTimerFrequencyInMilliseconds : " + RtdConfig.Instance.LookupTimerFrequencyInMilliseconds);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.OfflineReminderFrequencyInMilliseconds : " + RtdConfig.Instance.OfflineReminderFrequencyInMilliseconds);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.ProductDisplayName : " + RtdConfig.Instance.ProductDisplayName);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.QueryBatchSize : " + RtdConfig.Instance.QueryBatchSize);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.RefreshLagInMilliseconds : " + RtdConfig.Instance.RefreshLagInMilliseconds);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.RefreshLagPendingCountOverride : " + RtdConfig.Instance.RefreshLagPendingCountOverride);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.RefreshTimerFrequencyInMilliseconds : " + RtdConfig.Instance.RefreshTimerFrequencyInMilliseconds);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.RetryServerStartFrequencyInMilliseconds : " + RtdConfig.Instance.RetryServerStartFrequencyInMilliseconds);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.ServerHealthCheckFrequencyInMilliseconds : " + RtdConfig.Instance.ServerHealthCheckFrequencyInMilliseconds);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.ShowOfflineReminder : " + RtdConfig.Instance.ShowOfflineReminder);
                RtdLogging.LogMessage(Logger, Level.Config, "RtdConfig.UnresolvedRetryFrequencyInMilliseconds : " + RtdConfig.Instance.UnresolvedRetryFrequencyInMilliseconds);


                RtdLogging.LogMessage(Logger, Level.Config, "RtdLocalConfig.ApiUrl : " + RtdLocalConfig.Instance.ApiUrl);
            }
        }

        /// <summary>
        /// Any failure is swallowed, leaving m_logging null.
        /// </summary>
        private void initialiseLogging()
        {
            try
            {
                m_logging = new RtdLogging(LOG_APP_NAME, RtdConfig.Instance.LogFileEnabled, RtdConfig.Instance.LogFileLevel, RtdConfig.Instance.EventLogEnabled, RtdConfig.Instance.LogEventLogLevel, RtdConfig.Instance.ProductDisplayName);
                if (Logger.LoggingEnabled)
                {
                    RtdLogging.LogMessage(Logger, Level.Info, "Operation System: {0}", Environment.OSVersion);
                    RtdLogging.LogMessage(Logger, Level.Info, "AppDomain: {0}", AppDomain.CurrentDomain.ToString());
                    // The Excel version comes from the registry and is logged only when present.
                    string excelPath = RegistryHelper.ExcelVersion;
                    if (!string.IsNullOrEmpty(excelPath))
                    {
                        RtdLogging.LogMessage(Logger, Level.Info, "Excel Version: {0}", excelPath);
                    }

                    RtdLogging.LogMessage(Logger, Level.Info, "User: {0}", Environment.UserName);
                    RtdLogging.LogMessage(Logger, Level.Info, "Machine: {0}", Environment.MachineName);
                    RtdLogging.LogMessage(Logger, Level.Info, "Domain: {0}", Environment.UserDomainName);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the top-level XLMAIN window that belongs to this process, or the desktop window
        /// if none does; the platform login uses it as its owner window.
        /// </summary>
        static IntPtr findXLWindowHandle()
        {
            IntPtr hWnd = IntPtr.Zero;
            IntPtr hwndDesktop = NativeMethods.GetDesktopWindow();
            int currentProcessId = Process.GetCurrentProcess().Id;
            uint pid;

            // get all windows in XLMAIN that match the class
            do
            {
                // Reset on each pass, so a final pass that finds no window leaves pid at 0, fails
                // the match below and selects the desktop.
                pid = 0;

                // get window in XLMAIN that match the class
                hWnd = NativeMethods.FindWindowEx(hwndDesktop, hWnd, "XLMAIN", null);
                // Each FindWindowEx call starts after the previous handle, so the loop walks every
                // XLMAIN window until one has this process id.
                if (hWnd != IntPtr.Zero)
                    NativeMethods.GetWindowThreadProcessId(hWnd, out pid);

            } while (hWnd != IntPtr.Zero && pid != currentProcessId);

            // couldn't find a window for the correct process id, so use default, which is desktop
            if (pid != currentProcessId)
                hWnd = hwndDesktop;

            return hWnd;
        }

        /// <summary>
        /// Points the AppDomain at the shared config file, then loads preferences, proxy settings
        /// and RtdConfig; a connection-stage failure is shown and rethrown.
        /// </summary>
        private void initialiseConfigs()
        {
            try
            {
                RtdLogging.LogMessage(Logger, String.Format("Loading the shared app config file: {0}", ClientInfo.ConfigName));
                AppDomain adomain = AppDomain.CurrentDomain;
                // Errors here are only logged, so the connection stage still runs.
                adomain.SetData("APP_CONFIG_FILE", ClientInfo.ConfigName);
            }
            catch (Exception ex)
            {
                RtdLogging.LogError(this.Logger, ex);
            }

            //initialise connection
            try
            {
                // The user's preferences are local: they are read even when the server cannot be
                // reached, so the offline notices can check for suppressed messages.
                Sollavo.TalvelixClientCommon.DataModel.Preferences.initConfig();
                // Proxy settings must be in place before RtdConfig.init, which receives this
                // helper.
                this.m_proxyHelper.InitialiseConnection(RtdLocalConfig.Instance.ApiUrl);

                this.m_rtdConfigInitialised = RtdConfig.init(this);
                // In integration mode compression depends on the platform login details, which
                // start() fetched before this call.
                m_client.EnableHttpCompression = this.HttpCompressionEnabled;

            }
            catch (Exception ex)
            {
                // Any failure is wrapped as a connection error, shown, then thrown to start().
                ApiConnectionException apiConnectionEx = new ApiConnectionException(ex);
                raiseError(apiConnectionEx);
                throw apiConnectionEx;
            }
        }
        #endregion

        /// <summary>
        /// Sends the stored hash; the logged-in flag and session start time are set only if the
        /// server call returns.
        /// </summary>
        public void clientLogin()
        {
            m_client.loginHashed(m_userName, m_passwordHash);
            this.IsLoggedIn = true;
            m_sessionStartTime = DateTime.Now;
        }

        /// <summary>
        /// Only grants; a missing permission never clears a value already in SharedData.
        /// </summary>
        private void checkPermission(string permissionType)
        {
            bool hasPermission = getClientHasPermission(permissionType);

            if (hasPermission)
            {
                m_sharedData.setPermission(permissionType, true);
            }
        }

        /// <summary>
        /// Asks the server which configured categories the user holds and marks each returned one
        /// in SharedData.
        /// </summary>
        private void getPermissions()
        {
            List<string> permissionCategories = RtdConfig.Instance.PermissionCategoryNames;

            // Always add an empty permission category, this ensures 
            // the client can see based on just their username.
            permissionCategories.Add(string.Empty);

            string[] hasPermission = new string[0];
            if (permissionCategories.Count > 0)
            {
                hasPermission = m_client.getPermissionedCategories(permissionCategories.ToArray());
            }

            // Only returned categories are set; SharedData is recreated before each login, so
            // earlier grants do not remain.
            foreach (string permission in hasPermission)
            {
                m_sharedData.setPermission(permission, true);
            }
        }

        /// <summary>
        /// Resolves credentials, logs in, then fills SharedData with the user, permissions, data
        /// visibility, client type and email, and loads the field config.
        /// </summary>
        private bool login()
        {
            bool loginResult = false;
            this.IsLoggedIn = false;
            // The return value is ignored; the decision below uses m_hasCredentials.
            this.checkCredentials(false);

            if (m_hasCredentials)
            {
                try
                {
                    this.clientLogin();

                    m_sharedData.UserName = m_userName;
                    RtdLogging.LogMessage(Logger, Level.Debug, "Authenticated User: " + m_userName);

                    this.getPermissions();

                    m_sharedData.HasClientDataVisibility = this.ClientDataVisibility;
                    RtdLogging.LogMessage(Logger, Level.Debug, "Has Client Data Visibility: " + m_sharedData.HasClientDataVisibility.ToString());


                    m_sharedData.ClientType = this.getClientType();
                    RtdLogging.LogMessage(Logger, Level.Debug, "Client Type: " + m_sharedData.ClientType);

                    m_sharedData.LoggedInUserEmail = this.LoggedInUserEmail;
                    RtdLogging.LogMessage(Logger, Level.Debug, "User Email: " + m_sharedData.LoggedInUserEmail);

                    //No exception, set as success
                    loginResult = true;
                    // loginResult is already true here, so a failure in the field config load is
                    // shown but still counts as a login and is followed by a health check.
                    this.m_fieldConfigInitialised = FieldConfig.initConfigFromWeb(RtdLocalConfig.Instance.ApiUrl, RtdConfig.Instance.ProductDisplayName, this.HttpCompressionEnabled, this.ProxyHelper.CurrentProxyType != Sollavo.TalvelixClientCommon.ProxyHelper.ApiWebServiceProxyType.None, this.WebProxy, this.m_client.CookieContainer);
                    RtdLogging.LogMessage(Logger, Level.Config, "Field Config Initialised: " + this.m_fieldConfigInitialised);

                }
                catch (AuthenticationException AEx)
                {
                    // Bad credentials are erased from the registry too; in integration mode a
                    // forced message is shown and false returned, otherwise the exception goes to
                    // start().
                    clearCredentials();
                    if (RtdLocalConfig.Instance.IsIntegrationMode)
                    {
                        this.raiseError(AEx, true);
                        m_hasCredentials = false;
                        m_userName = string.Empty;
                        m_passwordHash = string.Empty;
                        return false;
                    }
                    else
                        throw;
                }
                catch (Exception ex)
                {
                    // Other failures are shown, and loginResult stays false unless the failure
                    // came after it was set.
                    raiseError(ex);
                }

                if (loginResult)
                    this.checkServerConnectionHealth();
            }

            return loginResult;
        }

        /// <summary>
        /// Logs the platform's login fields for diagnosis; the password is not among them.
        /// </summary>
        private void logLoginDetails(ILoginDetails loginDetails)
        {
            RtdLogging.LogMessage(this.Logger, "*** LoginFactory Result Begin ***");
            RtdLogging.LogMessage(this.Logger, "AccountId: " + loginDetails.AccountId);
            RtdLogging.LogMessage(this.Logger, "Proxy: " + loginDetails.Proxy);
            RtdLogging.LogMessage(this.Logger, "ProxyDomain: " + loginDetails.ProxyDomain);
            RtdLogging.LogMessage(this.Logger, "ProxyUserName: " + loginDetails.ProxyUserName);
            RtdLogging.LogMessage(this.Logger, "Server: " + loginDetails.Server);
            RtdLogging.LogMessage(this.Logger, "UserName: " + loginDetails.UserName);
            RtdLogging.LogMessage(this.Logger, "Version: " + loginDetails.Version);
            RtdLogging.LogMessage(this.Logger, "*** LoginFactory Result End ***");
        }

        /// <summary>
        /// Fills m_userName and m_passwordHash when they are empty, from the platform in
        /// integration mode or from the Credentials dialog otherwise.
        /// </summary>
        private bool checkCredentials(bool loginFailure)
        {
            // Emulation is re-decided on each call.
            m_isEmulated = false;

            // A stored name counts as credentials without any server check; a wrong hash surfaces
            // later as an AuthenticationException in login().
            if (String.IsNullOrEmpty(m_userName))
            {
                // Asked before the mode branch; only the dialog uses the answer.
                bool canEmulate = canEmulateFromLocation();
                if (RtdLocalConfig.Instance.IsIntegrationMode)
                {
                    IntPtr xlHandle = findXLWindowHandle();

                    //Try to get a valid login from Caldera libs.
                    ILoginDetails loginDetails = this.m_loginFactory.Login(CalderaApplication.XLTrading, xlHandle);
                    // A null result means no platform login, so there is nothing to log in with.
                    if (loginDetails == null)
                    {
                        //User has logged out of Caldera so we can't do anything.
                        m_hasCredentials = false;
                        return false;
                    }

                    this.logLoginDetails(loginDetails);

                    if (loginDetails.EmulatedSession == true)
                    {
                        //We need to emulate the user that we get back
                        try
                        {
                            //UserName must end in []
                            int emulatedUserNameStart = loginDetails.UserName.IndexOf('[');
                            // The name must look like user[target]; a missing bracket (-1) or one
                            // at position 0 is rejected.
                            if (emulatedUserNameStart <= 0)
                            {
                                m_hasCredentials = false;
                                return false;
                            }
                            // For "ops[desk1]", '[' is at 3, so the user is "ops" and the target
                            // is Substring(4, 10 - 5) = "desk1"; the last character is dropped as
                            // the closing bracket.
                            string username = loginDetails.UserName.Substring(0, emulatedUserNameStart);
                            string emulatedUserName = loginDetails.UserName.Substring(emulatedUserNameStart + 1, loginDetails.UserName.Length - (emulatedUserNameStart + 2));

                            //Need to be logged in as the target user before emulating.
                            if (!RtdLocalConfig.Instance.IsIntegrationMode)
                            {
                                this.updateCredentials(username, loginDetails.Password, false);
                                this.clientLogin();
                                m_client.logout();
                            }

                            //Now we can emulate
                            string emulatedUser = emulateUserAccount(username, emulatedUserName, true);

                            //Now we can login as the user
                            this.updateCredentials(emulatedUser, loginDetails.Password, false);
                            // updateCredentials above stored the account returned by
                            // emulateUserAccount, so login() signs in as that account.
                            m_isEmulated = true;
                            m_hasCredentials = true;
                        }
                        catch (EmulationException eEx)
                        {
                            // An emulation failure is forced onto the screen, the names are
                            // cleared and the platform login is reset, so the next attempt starts
                            // over.
                            raiseError(eEx, true);
                            m_hasCredentials = false;
                            m_userName = string.Empty;
                            m_passwordHash = string.Empty;
                            this.m_loginFactory.ResetLoginState();
                            return false;
                        }
                    }
                    else
                    {
                        // updateCredentials then sets the flag again from its own result, which is
                        // also returned.
                        m_hasCredentials = true;
                        return updateCredentials(loginDetails.UserName, loginDetails.Password, false);
                    }
                }
                else
                {
                    // The dialog receives this helper, the earlier-failure flag and the emulation
                    // answer; cancelling leaves no credentials.
                    Credentials credentials = new Credentials(this, loginFailure, canEmulate)
                    {
                        Text = RtdConfig.Instance.ProductDisplayName
                    };
                    // On OK this returns true without setting m_hasCredentials here.
                    if (credentials.ShowDialog() != DialogResult.OK)
                    {
                        m_hasCredentials = false;
                        return false;
                    }
                }
            }
            else
            {
                // Credentials loaded from the registry or set earlier.
                m_hasCredentials = true;
            }
            return true;
        }

        /// <summary>
        /// Logs client and server versions and prompts when the client is older; the server version
        /// call is the first server contact in start().
        /// </summary>
        private void checkVersion()
        {
            ApiVersion serverVersion = null;
            try
            {
                serverVersion = ServerVersion;
                ApiVersion clientVersion = RtdLocalConfig.Instance.ApiVersion;
                string clientBuild = getClientBuildVersion();

                RtdLogging.LogMessage(Logger, "Client API Version: " + clientVersion);
                RtdLogging.LogMessage(Logger, "Server API Version: " + serverVersion);
                RtdLogging.LogMessage(Logger, "Client Version: " + clientBuild);
                RtdLogging.LogMessage(this.Logger, "Client Currency: " + RtdLocalConfig.Instance.ClientCurrencyISO);

                // Reset before the comparison, so a passed check restores validity.
                m_versionValid = true;
                if (clientVersion.isOlderThan(serverVersion))
                {
                    handleVersionChange(serverVersion, clientVersion);
                }
            }
            catch (Exception ex)
            {
                // A failed check, for example with the server unreachable, is shown but leaves
                // m_versionValid true, so login is still tried.
                raiseError(ex);
            }
        }

        /// <summary>
        /// Builds the upgrade prompt; an incompatible server also sets m_versionValid to false.
        /// </summary>
        private void handleVersionChange(ApiVersion serverVersion, ApiVersion clientVersion)
        {
            string message = string.Format("A newer version of the {0} is available for download.", RtdConfig.Instance.ProductDisplayName);
            // An older but compatible client only gets the optional prompt.
            if (!serverVersion.isCompatible(clientVersion))
            {
                message = string.Format("{0}{1}{2}You must update to the latest version to use the {3}.", message, Environment.NewLine, Environment.NewLine, RtdConfig.Instance.ProductDisplayName);
                m_versionValid = false;
            }

            // Add a question to message
            message = string.Format("{0}{1}{2}Would you like to download this now?", message, Environment.NewLine, Environment.NewLine, RtdConfig.Instance.ProductDisplayName);

            bool openBrowser = false;
            DialogResult result;

            // The optional prompt can be suppressed and then reuses the saved answer; in
            // integration mode it returns None, so no browser opens.
            if (m_versionValid)
            {
                if (!MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.VersionChange))
                {
                    result = this.showSuppressableMessage(message, MessageHelper.SuppressableMessages.VersionChange, SuppressableMessageBoxButtons.YesNo);
                }
                else
                {
                    result = (DialogResult)MessageHelper.GetSuppressedResult(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.VersionChange);
                }
            }
            else
            {
                // A required update always asks, even in integration mode, because askUserQuestion
                // shows its box directly.
                result = askUserQuestion(message);
            }

            if (result == DialogResult.Yes)
            {
                openBrowser = true;
            }
            else if (!m_versionValid)
            {
                message = "Are you sure you do not want to install the " + RtdConfig.Instance.ProductDisplayName + "?";

                if (askUserQuestion(message) == DialogResult.No)
                {
                    openBrowser = true;
                }
            }

            if (openBrowser)
            {
                // Opens the download URL with the default handler.
                Process.Start(RtdConfig.Instance.DownloadUrl);
                RtdLogging.LogMessage(Logger, "Downloading new client version");
            }
        }

        /// <summary>
        /// Shows at most one limit warning per configured period: with a 10-minute limit, a second
        /// limit hit 4 minutes later is only dropped, and one 11 minutes later is shown.
        /// </summary>
        private void reportLimitsExceeded(LimitExceededException ex)
        {
            TimeSpan sinceLast = DateTime.Now.Subtract(m_lastLimitWarning);

            if (sinceLast.TotalMinutes > RtdConfig.Instance.LimitWarningTimeLimitMinutes)
            {
                m_lastLimitWarning = DateTime.Now;
                raiseError(ex);
            }
        }

        /// <summary>
        /// Keeps the session alive and reads the server status; it does nothing when the version is
        /// invalid or the server is stopping.
        /// </summary>
        private void heartBeat()
        {
            if (!m_versionValid)
                return;

            try
            {
                if (!m_stopping)
                {
                    m_client.heartBeat();
                    this.processApplicationStatus();
                }
            }
            catch (LoginExpiredException)
            {
                // An expired session triggers a full login; other heartbeat exceptions reach the
                // caller.
                login();
            }
        }

        /// <summary>
        /// Reads the status fields the server set in the header by the last call and acts on
        /// "Stopping" and "Stopped", matched without regard to case.
        /// </summary>
        private void processApplicationStatus()
        {
            ApiSoapHeader header = m_client.ApiHeader;
            string statusType = header.StatusType;
            if (string.Compare(statusType, "Stopping", true) == 0)
            {
                RtdLogging.LogMessage(Logger, "Application Server is stopping");


                this.m_scheduledDowntime = true;
                // The Stopping branch uses .Value, so it needs the server to send a duration and a
                // start time.
                int statusDuration = header.StatusDuration.Value;
                string statusMessage = header.StatusMessage;
                DateTime statusStartTime = header.StatusStartTime.Value;

                TimeSpan elapsed = DateTime.Now - statusStartTime;
                // With a 30-minute duration that began 12.7 minutes ago, the cast drops the
                // fraction and gives 30 - 12 = 18 minutes remaining.
                int minrRemaining = statusDuration - (int)elapsed.TotalMinutes;

                // A warning shows only when the remaining minutes match a configured trigger, and
                // only once for that value.
                if (RtdConfig.Instance.ShutdownWarningTriggers.Contains(minrRemaining) && m_lastShownShutdownMessageMinutes != minrRemaining)
                {
                    showMessage(string.Format(RtdConfig.Instance.ShutdownWarningMessage, minrRemaining));
                    m_lastShownShutdownMessageMinutes = minrRemaining;
                }
            }
            else
            {
                // Any other status clears the last warning, so a later shutdown can repeat the
                // same warning.
                this.m_lastShownShutdownMessageMinutes = 0;

                if (string.Compare(statusType, "Stopped", true) == 0)
                {
                    this.m_scheduledDowntime = true;
                    string statusMessage = header.StatusMessage;

                    // Throwing here makes checkServerConnectionHealth mark the server
                    // disconnected, and getData rethrow it as a connection error.
                    throw new ApiConnectionException(statusMessage);
                }
            }
        }

        #region Public Accessors
        /// <summary>
        /// Null before start() has run.
        /// </summary>
        public SharedData SharedData
        {
            get { return m_sharedData; }
        }

        public Sollavo.TalvelixClientCommon.ProxyHelper ProxyHelper
        {
            get { return this.m_proxyHelper; }
        }

        public string LoggedInUserName
        {
            get { return m_userName; }
        }

        /// <summary>
        /// Each read is a server call; errors are logged and give null.
        /// </summary>
        public string LoggedInUserEmail
        {
            get
            {

                try
                {
                    return this.m_client.getUserEmail();
                }
                catch (Exception ex)
                {
                    RtdLogging.LogError(Logger, ex);
                }

              return null;
            }

        }

        /// <summary>
        /// Set by clientLogin and cleared by a successful logout.
        /// </summary>
        public DateTime? SessionStartTime
        {
            get { return m_sessionStartTime; }
        }

        /// <summary>
        /// These date properties each make a server call on every read.
        /// </summary>
        public DateTime? LatestDataDate
        {
            get { return m_client.getLatestDataDate(); }
        }
        public DateTime? EarliestDataDate
        {
            get { return m_client.getEarliestDataDate(); }
        }
        public DateTime? LatestIntradayDataDate
        {
            get { return m_client.getLatestIntradayDataDate(); }
        }
        public DateTime? LatestDataPublishDate
        {
            get { return m_client.getLatestDataPublishDate(); }
        }
        public bool IsLoggedIn
        {
            get { return m_isLoggedIn; }
            // Mirrors the value into SharedData under its lock, except while stopping or before
            // SharedData exists.
            set
            {
                this.m_isLoggedIn = value;
                if (!m_stopping && m_sharedData != null)
                {
                    lock (m_sharedData)
                    {

                        m_sharedData.IsLoggedIn = value;
                    }
                }
            }
        }
        /// <summary>
        /// True once RtdConfig loaded and the version check has not blocked the client.
        /// </summary>
        public bool IsStarted
        {
            get { return this.m_rtdConfigInitialised && m_versionValid; }
        }
        /// <summary>
        /// Needs both a working server and an active session.
        /// </summary>
        public bool IsConnected
        {
            get { return this.m_serverConnected && this.m_isLoggedIn; }
        }
        /// <summary>
        /// Mirrors into SharedData under the same rules as IsLoggedIn.
        /// </summary>
        public bool ServerConnected
        {
            get { return m_serverConnected; }
            set
            {
                this.m_serverConnected = value;
                if (!m_stopping && m_sharedData != null)
                {
                    lock (m_sharedData)
                    {
                        m_sharedData.IsConnected = value;
                    }
                }
            }
        }
        public bool IsReconnected
        {
            get { return m_isReconnected; }
            set { this.m_isReconnected = value; }
        }
        public bool VersionValid
        {
            get { return m_versionValid; }
        }
        /// <summary>
        /// Each read calls the server.
        /// </summary>
        public ApiVersion ServerVersion
        {
            get
            {
                return m_client.getApiVersion();
            }
        }
        /// <summary>
        /// The proxy currently set on the client, passed to the field config load.
        /// </summary>
        public System.Net.IWebProxy WebProxy
        {
            get { return this.m_client.Proxy; }
        }

        /// <summary>
        /// Compression needs two switches: the platform login details, or the local config outside
        /// integration mode, and the shared RtdConfig; for example, local true with shared false
        /// gives false.
        /// </summary>
        public bool HttpCompressionEnabled
        {
            get
            {
                bool compression = false;
                if (RtdLocalConfig.Instance.IsIntegrationMode)
                {
                    // This requires login details from the platform. With no platform login,
                    // LastKnownLoginDetails is null and compression stays off.
                    compression = LoggedInToCaldera && this.m_loginFactory.LastKnownLoginDetails.HttpCompressionEnabled == true;
                }
                else
                {
                    compression = RtdLocalConfig.Instance.EnableHttpCompression;
                }

                return compression && RtdConfig.Instance.EnableHttpCompression;
            }
        }

        public string ProxyUser
        {
            get { return this.m_proxyUser; }
        }

        public string ProxyDomain
        {
            get { return this.m_proxyDomain; }
        }

        #endregion
    }
}
