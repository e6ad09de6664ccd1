/*
 * Implements an Excel real-time-data server that answers worksheet topics with values fetched in
 * batches from a remote data API through ApiHelper. ConnectData sorts each topic into one of three
 * kinds: a control command (LOGIN, LOGOUT, REFRESH), a system-information query answered at once,
 * or a data topic queued in m_pendingTopics. A thread-pool timer in onLookupTimer drains those
 * queues one batch per tick, stores the results in m_availableResults and calls UpdateNotify, and
 * Excel then pulls the values through RefreshData. Completed topics are indexed by update type and
 * data date, and periodic update checks compare server update times with an XML archive so that
 * stale topics are requeued as refreshes. DisconnectData only queues IDs for the timer to purge,
 * and m_timerLock keeps timer ticks apart from start, login, logout and termination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using NSpring.Logging;
using Sollavo.TalvelixApiClient;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.DataModel;
using Sollavo.TalvelixApiCommon.Exceptions;
using Sollavo.TalvelixClientCommon;
using Sollavo.TalvelixClientCommon.DataModel;
using Sollavo.TalvelixRtdServer.TopicMap;
using Sollavo.Util.Serialization;
using Timer = System.Threading.Timer;

namespace Sollavo.TalvelixRtdServer
{
    /// <summary>
    /// The attributes register the class for COM under a fixed GUID and ProgId, which is how
    /// Excel's RTD worksheet function locates and creates the server.
    /// </summary>
    [ComVisible(true), Guid("5D861C57-D326-441E-9D97-4DCE88B6A175"), ProgId("CalderaRtdServer")]
    public class RtdServer : IRtdServer
    {
        #region Constants

        private const string METHOD_GET_GROUP_DATA = "GROUPDATA";

        #region Messages

        /// <summary>
        /// Offline texts shown to the user. In the variants with placeholders {0} to {3},
        /// initialiseOfflineMessages inserts three contact phone numbers and a contact email. The
        /// _NO_SERVER variants are used instead when any of those four settings is empty.
        /// </summary>
        private const string INITIAL_OFFLINE_MESSAGE = "An error occurred while attempting to connect to the server.\n\nYou are now in offline mode. Any changes made whilst offline may be lost.\n\nYou will be notified once the connection has been re-established.\n\nFor further information, please call {0}, {1} or {2} or email {3}.";
        private const string INITIAL_OFFLINE_MESSAGE_NO_SERVER = "An error occurred while attempting to connect to the server.\n\nYou are now in offline mode. Any changes made whilst offline may be lost.\n\nYou will be notified once the connection has been re-established.\n\nFor further information, please go to www.caldera.com and click Contact Support for contact numbers.";
        private const string OFFLINE_MESSAGE = "You are offline. Any changes made whilst offline may be lost.\n\nFor further information, please call {0}, {1} or {2} or email {3}.";
        private const string OFFLINE_MESSAGE_NO_SERVER = "You are offline. Any changes made whilst offline may be lost.\n\nFor further information, please go to www.caldera.com and click Contact Support for contact numbers.";

        /// <summary>
        /// Shown instead of the other offline texts when ApiHelper reports VersionValid as false;
        /// unlike them it goes through showMessage, so preferences cannot suppress it.
        /// </summary>
        private const string INVALID_VERSION_OFFLINE_MESSAGE = "You are now in offline mode and will be unable to use the Caldera Toolkit until the latest version is installed.\n\nAny changes made whilst offline may be lost.\n\nFor further information, please call {0}, {1} or {2} or email {3}.";
        private const string INVALID_VERSION_OFFLINE_MESSAGE_NO_SERVER = "You are now in offline mode and will be unable to use the Caldera Toolkit until the latest version is installed.\n\nAny changes made whilst offline may be lost.\n\nFor further information, please go to www.caldera.com and click Contact Support for contact numbers.";

        /// <summary>
        /// Shown once when the connection returns after an offline message has been displayed;
        /// showOnlineMessage decides when.
        /// </summary>
        private const string ONLINE_MESSAGE = "You are now online.";

        #endregion

        /// <summary>
        /// Prefix of the per-update-type archive file; checkForUpdates appends the update data type
        /// and ".xml", so a type named Data is stored as DataUpdateInfoData.xml.
        /// </summary>
        private const string DATA_UPDATE_INFO_FILE_NAME = "DataUpdateInfo";

        /// <summary>
        /// First-argument values that turn a topic into a command rather than a data request;
        /// checkForRefresh, checkForLogout and checkForLogin match them case-insensitively.
        /// </summary>
        private const string REFRESH = "REFRESH";
        private const string LOGOUT = "LOGOUT";
        private const string LOGIN = "LOGIN";

        /// <summary>
        /// First argument of a system-information topic; the requested field is read from the third
        /// argument, upper-cased and matched against the field names below.
        /// </summary>
        private const string SYSINFO = "SYSINFO";

        private const string SERVER_VERSION = "SERVERVERSION";
        private const string CLIENT_VERSION = "CLIENTVERSION";
        private const string SERVER_URL = "SERVERURL";
        private const string SESSION_START = "SESSIONSTART";
        private const string LATEST_DATA_DATE = "LATESTDATADATE";
        private const string EARLIEST_DATA_DATE = "EARLIESTDATADATE";
        private const string LATEST_INTRADAY_DATA_DATE = "LATESTINTRADAYDATADATE";
        private const string USERNAME = "USERNAME";
        private const string CLIENT_BUILD_VERSION = "CLIENTBUILDVERSION";
        private const string CLIENT_DATA_VISIBILITY = "CLIENTDATAVISIBILITY";
        private const string CLIENT_TYPE = "CLIENTTYPE";
        /// <summary>
        /// Matched as a prefix rather than exactly: the field must have the form
        /// HASPERMISSION;name, and the part after the semicolon is the permission checked.
        /// </summary>
        private const string HAS_PERMISSION = "HASPERMISSION";
        private const string TEMPLATES_URL = "TEMPLATESURL";

        #region Message Exception

        /// <summary>
        /// Texts of the exceptions updateExcel throws when Excel's UpdateNotify keeps failing with
        /// COM errors or fails with any other exception; onLookupTimer hands them to
        /// ApiHelper.raiseError.
        /// </summary>
        private const string RECOVERABLE_UPDATENOTIFY_FAILURE_MESSAGE = "Excel failed to respond in a timely fashion to the Caldera Server. Please try again later.";
        private const string UNRECOVERABLE_UPDATENOTIFY_FAILURE_MESSAGE = "An unrecoverable failure has occurred. Please check your installation.";

        #endregion
        /// <summary>
        /// Answered from local configuration, so unlike most system-information fields it works
        /// offline.
        /// </summary>
        private const string CLIENT_CURRENCY = "CLIENTCURRENCY";

        /// <summary>
        /// Used both as the URL segment written when no template permissions apply and as the
        /// client type value that the templates URL replaces with N.
        /// </summary>
        private const string CLIENT_TYPE_NONE = "None";

        /// <summary>
        /// Name of the template-URL entry looked up in RtdConfig to form the base of the
        /// TEMPLATESURL answer.
        /// </summary>
        private const string TEMPLATES_URL_DEFAULT = "Default";

        #endregion

        #region Private Fields

        /// <summary>
        /// Excel's callback, stored by ServerStart; calling UpdateNotify on it tells Excel that
        /// RefreshData has values waiting.
        /// </summary>
        private IRTDUpdateEvent m_rtdUpdateEvent = null;

        /// <summary>
        /// Filled once by the constructor from the RtdConfig contact settings and shown by
        /// showOfflineMessage.
        /// </summary>
        private string m_initialOfflineMessage = string.Empty;
        private string m_offlineMessage = string.Empty;
        private string m_invalidVersionOfflineMessage = string.Empty;

        /// <summary>
        /// New data topics waiting for their first lookup; each timer tick serves this list before
        /// any other.
        /// </summary>
        private TopicList m_pendingTopics = new TopicList();
        /// <summary>
        /// Topics that already have a value. REFRESH calls and server update checks move them to
        /// m_pendingRefreshTopics, and updateExcel moves a batch back to its pending list when
        /// Excel could not be notified.
        /// </summary>
        private TopicList m_completedTopics = new TopicList();
        /// <summary>
        /// Topics to re-query with QueryType.Refresh; they are served only once m_pendingTopics is
        /// empty.
        /// </summary>
        private TopicList m_pendingRefreshTopics = new TopicList();
        /// <summary>
        /// Topic values waiting to be handed to Excel; RefreshData empties the list on every call,
        /// so each value is delivered once.
        /// </summary>
        private TopicList m_availableResults = new TopicList();
        /// <summary>
        /// System-information answers computed in ConnectData or checkForUpdates; the timer moves
        /// them into m_availableResults.
        /// </summary>
        private TopicList m_sysInfoResults = new TopicList();
        /// <summary>
        /// System-information topics on latest-date fields, recomputed after every server update
        /// check so their cells follow new data.
        /// </summary>
        private TopicList m_sysInfoRefreshTopics = new TopicList();
        /// <summary>
        /// Topics whose batch returned no result for them, or whose lookup threw; they are retried
        /// no more often than UnresolvedRetryFrequencyInMilliseconds.
        /// </summary>
        private TopicList m_unresolvedTopics = new TopicList();

        /// <summary>
        /// Topic IDs that Excel has disconnected. DisconnectData only queues them, and
        /// checkForDeletions removes them from the topic lists on the timer thread.
        /// </summary>
        private List<int> m_pendingDisconnects = new List<int>();
        /// <summary>
        /// Time of the latest accepted data topic; onLookupTimer uses it to hold back lookups while
        /// many topics are still arriving.
        /// </summary>
        private DateTime m_lastConnectTime = DateTime.Now;
        /// <summary>
        /// Last update check per update type. The entry is created the first time a type has
        /// indexed dates, so that type's first check waits one full refresh interval.
        /// </summary>
        private Dictionary<UpdateType, DateTime> m_lastRefreshCheckTimes = new Dictionary<UpdateType, DateTime>();
        /// <summary>
        /// Time topics were last added to m_unresolvedTopics; the retry interval is measured from
        /// this time.
        /// </summary>
        private DateTime m_lastUnresolvedUpdateTime = DateTime.Now;

        private DateTime m_lastServerStartAttemptTime = DateTime.Now;
        /// <summary>
        /// Time the last offline message was shown. Null means no offline message is outstanding,
        /// which is how showOnlineMessage knows to announce recovery only after an offline message.
        /// </summary>
        private DateTime? m_lastOfflineReminderTime = null;
        private DateTime m_lastServerHealthCheckTime = DateTime.Now;

        /// <summary>
        /// Records which topics each outgoing Query covers, so processBatch can map result items,
        /// fields and dates back to topics; the entry is removed once the query is handled.
        /// </summary>
        private QueryTopicMap m_queryTopicMap = new QueryTopicMap();

        /// <summary>
        /// Holds the API connection, login state, user messaging and shared data that most methods
        /// here rely on.
        /// </summary>
        private ApiHelper m_apiHelper;

        /// <summary>
        /// Index of topics that have values, keyed by update data type, then data date, then topic
        /// IDs; update checks and dated REFRESH calls use it to find the topics to requeue.
        /// </summary>
        private Dictionary<string, Dictionary<DateTime, List<int>>> m_dateTopicsByUpdateType = new Dictionary<string, Dictionary<DateTime, List<int>>>();

        #region Threading

        /// <summary>
        /// Cleared by logout, termination and an incompatible-version error; while it is false, a
        /// timer tick stops the timer without doing work or re-arming it.
        /// </summary>
        private bool m_isRunning;
        private Timer m_lookupTimer;
        /// <summary>
        /// Held by every timer tick and by start, login, logout and stop, so none of those runs at
        /// the same time as a tick.
        /// </summary>
        private object m_timerLock = new object();

        #endregion
        /// <summary>
        /// Consecutive COM failures of UpdateNotify; reset on success and when the retry limit is
        /// reached.
        /// </summary>
        private int m_failedAttemptCount;
        /// <summary>
        /// Consecutive offline ticks; an offline message is shown only once this count exceeds
        /// HeartbeatFailureTolerance.
        /// </summary>
        private int m_heartbeatFailureCount;

        /// <summary>
        /// Maps each method name to its update data type; getUpdateType builds it on first use.
        /// </summary>
        private Dictionary<string, string> m_updateTypesByMethod;

        #endregion

        #region Constructor

        /// <summary>
        /// Loads local configuration and prepares the helper and the offline texts; the API
        /// connection itself starts only when Excel calls ServerStart or a LOGIN topic arrives.
        /// </summary>
        public RtdServer()
        {
            RtdLocalConfig.init();

            m_apiHelper = new ApiHelper();
            initialiseOfflineMessages();
        }

        /// <summary>
        /// The formatted texts are used only when the email and all three phone numbers are
        /// non-empty. If any of them is empty, all three messages fall back to the fixed texts
        /// without contact details.
        /// </summary>
        private void initialiseOfflineMessages()
        {
            string contactEmail = RtdConfig.Instance.ContactEmail;
            string contactNumberUK = RtdConfig.Instance.ContactNumberUK;
            string contactNumberUS = RtdConfig.Instance.ContactNumberUS;
            string contactNumberHK = RtdConfig.Instance.ContactNumberHK;

            if (!contactEmail.Equals(string.Empty) && !contactNumberUK.Equals(string.Empty) &&
                !contactNumberUS.Equals(String.Empty) && !contactNumberHK.Equals(String.Empty))
            {
                m_initialOfflineMessage = String.Format(INITIAL_OFFLINE_MESSAGE,
                    contactNumberUK, contactNumberUS, contactNumberHK, contactEmail);

                m_invalidVersionOfflineMessage = String.Format(INVALID_VERSION_OFFLINE_MESSAGE,
                    contactNumberUK, contactNumberUS, contactNumberHK, contactEmail);

                m_offlineMessage = String.Format(OFFLINE_MESSAGE,
                    contactNumberUK, contactNumberUS, contactNumberHK, contactEmail);
            }
            else
            {
                m_initialOfflineMessage = INITIAL_OFFLINE_MESSAGE_NO_SERVER;
                m_invalidVersionOfflineMessage = INVALID_VERSION_OFFLINE_MESSAGE_NO_SERVER;
                m_offlineMessage = OFFLINE_MESSAGE_NO_SERVER;
            }
        }

        #endregion

        #region IRTDServer Methods

        /// <summary>
        /// Called by Excel for each new topic; the return value is the cell's immediate value. It
        /// is an error text of the form #DX: ...# for bad input, a marker for command topics, or a
        /// system-information answer. Queued data topics get a PENDING or OFFLINE MODE placeholder,
        /// and null is returned when Excel does not ask for new values.
        /// </summary>
        public object ConnectData(int TopicID,
            ref Array Strings,
            ref bool GetNewValues)
        {
            string errorMessage = null;
            DateTime queryDate = DateTime.MaxValue;

            // Only one of the three checks can match, because each compares the first argument
            // with a different keyword; the || stops at the first match, and only checkForRefresh
            // can set an error message.
            if (checkForLogout(ref Strings) ||
                 checkForRefresh(ref Strings, ref errorMessage) ||
                 checkForLogin(ref Strings))
            {
                // deal with errors from above checks
                if (!String.IsNullOrEmpty(errorMessage)) return errorMessage;

                // Command topics get this marker as their cell value unless the refresh check
                // reported an invalid date.
                return "#DX: NON-DATA METHOD#";
            }

            //For System Information direct it to System Information Handling
            object systemInfo = string.Empty;
            // System-information topics are answered here without being queued for lookup, and
            // their answer is also queued for the next RefreshData.
            if (checkForSystemInfo(TopicID, ref Strings, out systemInfo))
            {
                return systemInfo;
            }


            // Normal Processing of Data
            if (!validateNewTopic(Strings, ref errorMessage, ref queryDate))
            {
                return errorMessage;
            }

            // Recorded only for valid data topics, so invalid or command topics never delay the
            // timer's lookups.
            m_lastConnectTime = DateTime.Now;

            Topic topic = new Topic(TopicID, Strings);

            // When Excel asks for a fresh value the topic is queued for lookup. Offline it is
            // still queued, and the timer looks it up once it finds the connection restored.
            if (GetNewValues)
            {
                if (m_apiHelper.IsStarted && m_apiHelper.IsConnected)
                {
                    lock (m_pendingTopics)
                    {
                        m_pendingTopics.Add(new Topic(TopicID, Strings));
                    }
                    lock (m_pendingDisconnects)
                    {
                        // A topic ID that is reconnected before the timer handled its disconnect
                        // is taken out of the queue, so checkForDeletions does not delete the new
                        // topic.
                        m_pendingDisconnects.Remove(TopicID);
                    }

                    return "#DX: PENDING#";
                }
                else
                {
                    lock (m_pendingTopics)
                    {
                        m_pendingTopics.Add(new Topic(TopicID, Strings));
                    }

                    return "#DX: OFFLINE MODE#";
                }
            }

            // With GetNewValues false the topic is only tracked and null is returned. Latest-date
            // topics go straight to the refresh queue so they are re-queried, while dated topics
            // are filed as completed and indexed so that update checks can requeue them.
            if (queryDate.Equals(Sollavo.TalvelixApiCommon.QueryDate.DATE_LATEST))
            {
                lock (m_pendingRefreshTopics)
                {
                    m_pendingRefreshTopics.Add(topic);
                }
            }
            else
            {
                lock (m_completedTopics)
                {
                    m_completedTopics.Add(topic);
                }

                lock (m_dateTopicsByUpdateType)
                {
                    addTopicToDateTopicHash(topic);
                }
            }
            return null;

        }

        /// <summary>
        /// Removal is deferred to the timer thread: the ID is queued here and purged by
        /// checkForDeletions at the end of the next online tick.
        /// </summary>
        public void DisconnectData(int TopicID)
        {
            lock (m_pendingDisconnects)
            {
                m_pendingDisconnects.Add(TopicID);
            }
        }

        /// <summary>
        /// Always reports the server as alive to Excel.
        /// </summary>
        public int Heartbeat()
        {
            return 1;
        }

        /// <summary>
        /// Hands Excel every waiting value as a 2 × N array, with topic IDs in row 0 and values in
        /// row 1; with three results the array is 2 × 3 and TopicCount becomes 3. The list is
        /// cleared under its lock, so each value is delivered once; with nothing waiting it returns
        /// null and a count of 0.
        /// </summary>
        public Array RefreshData(ref int TopicCount)
        {
            lock (m_availableResults)
            {
                if (m_availableResults.Count == 0)
                {
                    TopicCount = 0;
                    return null;
                }

                Array data = Array.CreateInstance(typeof(object), 2, m_availableResults.Count);

                int i = 0;

                foreach (Topic topic in m_availableResults)
                {
                    data.SetValue(topic.ID, 0, i);
                    data.SetValue(topic.Result, 1, i);
                    ++i;
                }

                TopicCount = m_availableResults.Count;

                m_availableResults.Clear();

                return data;
            }
        }

        /// <summary>
        /// Stores Excel's callback and starts the API connection. It returns 1 even when the start
        /// fails, leaving the server in offline mode; in that case no lookup timer is created, so
        /// lookups begin only after a LOGIN topic creates one. It returns 0 only when an exception
        /// escapes.
        /// </summary>
        public int ServerStart(IRTDUpdateEvent CallbackObject)
        {
            lock (m_timerLock)
            {
                try
                {
                    RtdLogging.LogMessage(Logger, Level.Verbose, "RTD Server started");
                    m_rtdUpdateEvent = CallbackObject;
                    if (!startApiHelper())
                    {
                        showOfflineMessage();
                    }
                    else
                    {
                        initialiseLookupTimer();
                    }
                    return 1;
                }
                catch (Exception exception)
                {
                    RtdLogging.LogError(Logger, exception);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Excel calls this when it releases the server; stopServer takes the timer lock, so it
        /// waits for a running tick to finish.
        /// </summary>
        public void ServerTerminate()
        {
            RtdLogging.LogMessage(Logger, Level.Verbose, "RTD Server terminated");

            stopServer();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a periodic timer whose first tick and period are equal. Each tick stops it with
        /// Change(-1, -1) and re-arms it in its finally block, so ticks never overlap.
        /// </summary>
        private void initialiseLookupTimer()
        {
            m_lookupTimer = new Timer(onLookupTimer,
                   null,
                   RtdConfig.Instance.LookupTimerFrequencyInMilliseconds,
                   RtdConfig.Instance.LookupTimerFrequencyInMilliseconds);
            m_isRunning = true;
        }

        /// <summary>
        /// Handles a topic whose first argument is SYSINFO, in any letter case. The answer becomes
        /// both the cell's immediate value and a queued result, and error-free topics are also
        /// indexed by date so that dated REFRESH calls can find them. It returns false for any
        /// other topic, so ConnectData carries on.
        /// </summary>
        private bool checkForSystemInfo(int TopicID,
            ref Array strings,
            out object systemInfo)
        {
            var res = false;
            systemInfo = string.Empty;
            string methodType = strings.GetValue(0) as string;
            if (string.Compare(methodType, SYSINFO, true) == 0)
            {
                Topic topic = new Topic(TopicID, strings);
                // With fewer than two arguments the insufficient-parameters text is returned
                // instead of an answer.
                if (strings.Length >= 2)
                {
                    systemInfo = getSystemInfoResult(topic);
                }
                else
                {
                    systemInfo = "#DX: INSUFFICIENT PARAMETERS SPECIFIED#";
                }

                topic.Result = systemInfo;

                m_sysInfoResults.Add(topic);
                lock (m_dateTopicsByUpdateType)
                {
                    if (!topic.HasErrors)
                    {
                        addTopicToDateTopicHash(topic);
                    }
                }

                res = true;
            }

            return res;

        }

        /// <summary>
        /// Computes one system-information answer from the field name in the third argument,
        /// upper-cased before matching. Session-dependent fields give the OFFLINE MODE text unless
        /// the helper is both started and connected, values the helper cannot supply give SYSTEM
        /// INFO UNAVAILABLE, and unknown names give INVALID SYSTEM INFO FIELD. checkForUpdates also
        /// calls it to recompute tracked topics.
        /// </summary>
        private object getSystemInfoResult(Topic siTopic)
        {
            var result = siTopic.Values.GetValue(2) as string;
            var clientIsConnected = m_apiHelper.IsStarted && m_apiHelper.IsConnected;
            object toReturn = string.Empty;
            switch (result.ToUpper())
            {
                case CLIENT_VERSION:
                    toReturn = RtdLocalConfig.Instance.ApiVersion.ToString();
                    break;
                case CLIENT_BUILD_VERSION:
                    toReturn = m_apiHelper.getClientBuildVersion();
                    break;
                case CLIENT_DATA_VISIBILITY:
                    toReturn = clientIsConnected ? m_apiHelper.ClientDataVisibility.ToString() : "#DX: OFFLINE MODE#";
                    break;
                case CLIENT_TYPE:
                    toReturn = clientIsConnected ? m_apiHelper.getClientType() : "#DX: OFFLINE MODE#";
                    break;
                case SERVER_URL:
                    toReturn = clientIsConnected ? RtdLocalConfig.Instance.ApiUrl : "#DX: OFFLINE MODE#";
                    break;
                case SERVER_VERSION:
                    toReturn = clientIsConnected ? m_apiHelper.ServerVersion.ToString() : "#DX: OFFLINE MODE#";
                    break;
                case SESSION_START:
                    if (!clientIsConnected)
                    {
                        toReturn = "#DX: OFFLINE MODE#";
                    }
                    else
                    {
                        DateTime? sessionStartTime = m_apiHelper.SessionStartTime;
                        toReturn = sessionStartTime == null ? "#DX: SYSTEM INFO UNAVAILABLE#" : sessionStartTime.Value.ToString();
                    }
                    break;
                case LATEST_DATA_DATE:
                    if (clientIsConnected)
                    {
                        if (m_apiHelper.LatestDataDate == null)
                        {
                            toReturn = "#DX: SYSTEM INFO UNAVAILABLE#";
                        }
                        else
                        {
                            toReturn = m_apiHelper.LatestDataDate.Value;
                            // The topic is registered once, so checkForUpdates recomputes this
                            // cell after each update check and the latest date follows new data.
                            lock (m_sysInfoRefreshTopics)
                            {
                                if (m_sysInfoRefreshTopics.Find(siTopic.ID) == null)
                                {
                                    m_sysInfoRefreshTopics.Add(siTopic);
                                }
                            }
                        }
                    }
                    else
                    {
                        toReturn = "#DX: OFFLINE MODE#";
                    }
                    break;
                // The earliest data date is not registered for recomputation, so its cell keeps
                // the value from connect time until Excel reconnects it.
                case EARLIEST_DATA_DATE:
                    if (clientIsConnected)
                    {
                        if (m_apiHelper.EarliestDataDate == null)
                        {
                            toReturn = "#DX: SYSTEM INFO UNAVAILABLE#";
                        }
                        else
                        {
                            toReturn = m_apiHelper.EarliestDataDate.Value;
                        }
                    }
                    else
                    {
                        toReturn = "#DX: OFFLINE MODE#";
                    }
                    break;
                case LATEST_INTRADAY_DATA_DATE:
                    if (clientIsConnected)
                    {
                        if (m_apiHelper.LatestIntradayDataDate == null)
                        {
                            toReturn = "#DX: SYSTEM INFO UNAVAILABLE#";
                        }
                        else
                        {
                            toReturn = m_apiHelper.LatestIntradayDataDate.Value;
                            // Registered in the same way as the latest data date, so intraday
                            // updates also reach the cell.
                            lock (m_sysInfoRefreshTopics)
                            {
                                if (m_sysInfoRefreshTopics.Find(siTopic.ID) == null)
                                {
                                    m_sysInfoRefreshTopics.Add(siTopic);
                                }
                            }
                        }
                    }
                    else
                    {
                        toReturn = "#DX: OFFLINE MODE#";
                    }
                    break;
                case USERNAME:
                    toReturn = clientIsConnected ? m_apiHelper.LoggedInUserName : "#DX: OFFLINE MODE#";
                    break;
                case TEMPLATES_URL:
                    if (!clientIsConnected)
                    {
                        toReturn = "#DX: OFFLINE MODE#";
                    }
                    else
                    {
                        // A session that is connected but logged out also gets the OFFLINE MODE
                        // text.
                        if (!m_apiHelper.IsLoggedIn)
                        {
                            toReturn = "#DX: OFFLINE MODE#";
                        }
                        else
                        {
                            // The URL is built as base/permissions/clientType/visibility. For
                            // example, base B, permission short names A and C, client type T and
                            // visibility true give B/A_C/T/Yes. Without a Default template entry
                            // the field is unavailable.
                            var defaultTemplatesUrl = RtdConfig.Instance.FindTemplateUrlByName(TEMPLATES_URL_DEFAULT);

                            if (defaultTemplatesUrl == null)
                            {
                                toReturn = "#DX: SYSTEM INFO UNAVAILABLE#";
                            }
                            else
                            {

                                StringBuilder templatesUrlBuilder = new StringBuilder(defaultTemplatesUrl.Url);

                                // Append things that the client is permissioned for
                                string concatenator = "_";

                                var permissions = getPermissionsForTemplateURL();

                                templatesUrlBuilder.Append("/");

                                // Short names are joined with underscores and no trailing
                                // separator; when no permission applies, None is written in that
                                // segment.
                                if (permissions.Count > 0)
                                {
                                    for (int i = 0; i < permissions.Count; i++)
                                    {

                                        templatesUrlBuilder.AppendFormat("{0}{1}", permissions[i], i < permissions.Count - 1 ? concatenator : string.Empty);
                                    }
                                }
                                else
                                {

                                    templatesUrlBuilder.Append(CLIENT_TYPE_NONE);
                                }

                                //added for Client Type
                                var clientType = m_apiHelper.getClientType();
                                // A client type of None is written as N and any other type as it
                                // is; the visibility flag becomes Yes or No.
                                templatesUrlBuilder.AppendFormat("/{0}", clientType != CLIENT_TYPE_NONE ? clientType : "N");

                                //added for Client Data Visibility
                                templatesUrlBuilder.AppendFormat("/{0}", m_apiHelper.ClientDataVisibility ? "Yes" : "No");

                                // Put it all together
                                toReturn = templatesUrlBuilder.ToString();
                            }
                        }

                    }
                    break;
                case CLIENT_CURRENCY:
                    toReturn = RtdLocalConfig.Instance.ClientCurrencyISO.ToString();
                    break;
                default:
                    // Matching is by case-insensitive prefix on the original text. HasPermission;X
                    // splits into two parts and checks X. HasPermission, HasPermission; or a value
                    // with a second semicolon gives the wrong part count or an empty name, and so
                    // yields insufficient parameters.
                    if (result.StartsWith(HAS_PERMISSION, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string[] permissionList = result.Split(new char[] { ';' });
                        if (permissionList.Length == 2 && !string.IsNullOrEmpty(permissionList[1]))
                        {
                            toReturn = clientIsConnected ? m_apiHelper.getClientHasPermission(permissionList[1]).ToString() : "#DX: OFFLINE MODE#";
                        }
                        else
                        {
                            toReturn = "#DX: INSUFFICIENT PARAMETERS SPECIFIED#";
                        }
                    }
                    else
                    {
                        toReturn = "#DX: INVALID SYSTEM INFO FIELD#";
                    }
                    break;
            }

            return toReturn;
        }

        /// <summary>
        /// Returns the short names of the categories the client is permissioned for, deduplicated
        /// and sorted by the SortedDictionary's default string comparer, so the templates URL does
        /// not depend on the order of permissions. When shared data lists permissions, each is
        /// matched case-insensitively to a configured category by name; otherwise the helper is
        /// asked which configured short names are permissioned.
        /// </summary>
        private ArrayList getPermissionsForTemplateURL()
        {
            var orderedResult = new SortedDictionary<string, string>();

            //this code is to minimise the changes to handle falling back to config static permissions. 
            if (m_apiHelper.SharedData.Permissions != null)
            {
                foreach (var permission in m_apiHelper.SharedData.Permissions)
                {
                    if (!String.IsNullOrEmpty(permission))
                    {
                        // FirstOrDefault returns null when no category matches the permission name,
                        // and the null check below skips that permission.
                        PermissionCategory desiredPermissionCat = RtdConfig.Instance.PermissionCategoriesExt.FirstOrDefault(x => x.PermissionName.Equals(permission, StringComparison.InvariantCultureIgnoreCase));
                        if (desiredPermissionCat != null)
                        {
                            string shortName = desiredPermissionCat.ShortName;
                            // Empty short names are skipped, and a short name shared by several
                            // permissions appears once.
                            if (!String.IsNullOrEmpty(shortName) && !orderedResult.ContainsKey(shortName))
                            {
                                orderedResult.Add(shortName, shortName);
                            }
                        }
                    }

                }
            }
            else
            {
                var permissionedList = m_apiHelper.getPermissionedCategories(RtdConfig.Instance.PermissionCategoryShortNames);

                foreach (var shortName in permissionedList)
                {
                    orderedResult.Add(shortName, shortName);
                }
            }


            return new ArrayList(orderedResult.Values);
        }

        /// <summary>
        /// Handles a LOGIN topic and returns true for it, so ConnectData answers with the non-data
        /// marker. When the user is already logged in it only informs them.
        /// </summary>
        private bool checkForLogin(ref Array strings)
        {
            var res = false;
            var methodType = strings.GetValue(0) as string;
            if (string.Compare(methodType, LOGIN, true) == 0)
            {
                if (m_apiHelper.IsLoggedIn)
                {
                    if (!MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.LoginAlreadyLoggedIn))
                    {
                        m_apiHelper.showSuppressableMessage("You are currently logged in.",
                            MessageHelper.SuppressableMessages.LoginAlreadyLoggedIn);
                    }
                }
                else
                {
                    lock (m_timerLock)
                    {
                        // In integration mode the helper is started only if it is not yet started,
                        // and the timer is created only when that start logs in. Otherwise start
                        // is always called and a new lookup timer is always created, whatever the
                        // outcome.
                        if (RtdLocalConfig.Instance.IsIntegrationMode)
                        {
                            if (!m_apiHelper.IsStarted)
                            {
                                if (startApiHelper())
                                {
                                    initialiseLookupTimer();
                                }
                            }
                        }
                        else
                        {
                            m_apiHelper.start();
                            initialiseLookupTimer();
                        }

                        // Success is reported only when the helper ends up connected; a failed
                        // login shows nothing here.
                        if (m_apiHelper.IsConnected)
                        {

                            if (!MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.LoginSuccessful))
                            {
                                m_apiHelper.showSuppressableMessage("You have been successfully logged in.",
                                    MessageHelper.SuppressableMessages.LoginSuccessful);
                            }
                        }
                    }
                }

                res = true;
            }

            return res;
        }

        /// <summary>
        /// Handles a LOGOUT topic and returns true for it whatever happens. Logging out needs the
        /// user's confirmation. On yes, the session and stored credentials are cleared and
        /// m_isRunning is set false under the timer lock, so the next tick stops the timer without
        /// re-arming it.
        /// </summary>
        private bool checkForLogout(ref Array strings)
        {
            var res = false;
            var methodType = strings.GetValue(0) as string;

            if (string.Compare(methodType, LOGOUT, true) == 0)
            {
                if (!m_apiHelper.IsLoggedIn)
                {
                    m_apiHelper.showMessage("You are not currently logged in.", false);
                }
                else if (m_apiHelper.askUserQuestion("Are you sure you wish to log out?") ==
                         DialogResult.Yes)
                {
                    lock (m_timerLock)
                    {
                        m_apiHelper.logout(true);
                        m_apiHelper.clearCredentials();
                        m_isRunning = false;
                    }

                    if (!MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages,
                            MessageHelper.SuppressableMessages.LogoutSuccessful))
                    {
                        m_apiHelper.showSuppressableMessage("You have been successfully logged out.",
                            MessageHelper.SuppressableMessages.LogoutSuccessful);
                    }
                }

                res = true;
            }

            return res;
        }

        /// <summary>
        /// Handles a REFRESH topic. With exactly two arguments the second is parsed as a date, and
        /// every completed topic indexed under that date, for any update type, moves to the refresh
        /// queue. With any other argument count, or a parsed date equal to DateTime.MinValue or
        /// MaxValue, all completed topics move. An unparsable date returns true with the
        /// invalid-date error.
        /// </summary>
        private bool checkForRefresh(ref Array strings,
            ref string errorMessage)
        {
            var methodType = strings.GetValue(0) as string;

            if (string.Compare(methodType, REFRESH, true) == 0)
            {
                var queryDate = DateTime.MinValue;
                if (strings.Length == 2)
                {
                    var dateString = strings.GetValue(1) as string;
                    queryDate = DataConversionHelper.getDateFromString(dateString);

                    if (queryDate == DataConversionHelper.DATE_ERROR)
                    {
                        errorMessage = "#DX: INVALID DATE SPECIFIED#";
                        return true;
                    }
                }

                // The refresh runs on the calling thread and reads m_completedTopics and
                // m_dateTopicsByUpdateType while holding their locks.
                lock (m_completedTopics)
                lock (m_dateTopicsByUpdateType)
                if (m_completedTopics.Count > 0)
                {
                    if (queryDate > DateTime.MinValue && queryDate < DateTime.MaxValue)
                    {
                        foreach (string updateType in m_dateTopicsByUpdateType.Keys)
                        {
                            moveAssociatedTopicsToPendingList(updateType, queryDate);
                        }
                    }
                    else
                    {
                        List<int> topicIds = new List<int>();
                        foreach (Topic topic in m_completedTopics)
                        {
                            topicIds.Add(topic.ID);
                        }
                        moveTopics(topicIds, m_completedTopics, m_pendingRefreshTopics);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears m_isRunning and stops the helper under the timer lock, so a tick in progress
        /// finishes first. This happens only when RegistryHelper.ExcelVersion differs from the
        /// checked value.
        /// </summary>
        private void stopServer()
        {
            lock (m_timerLock)
            {
                if (RegistryHelper.ExcelVersion != "Excel.Application.16") {
                    m_isRunning = false;
                    m_apiHelper.stop();
                }


            }
        }

        /// <summary>
        /// Checks a data topic's arguments in order, stops at the first problem and returns its
        /// error text. At least seven arguments are needed, because index 6 is read: 0 method, 1
        /// date, 2 field, 5 identifier type, 6 identifier. The method must be known to FieldConfig,
        /// and the exact name Rates also needs CURRENCYISO, in any case, as the identifier type. On
        /// success queryDate holds the parsed date that ConnectData uses to route the topic.
        /// </summary>
        private bool validateNewTopic(Array Strings,
            ref string errorMessage,
            ref DateTime queryDate)
        {
            if (Strings.Length <= 6)
            {
                errorMessage = "#DX: INSUFFICIENT PARAMETERS SPECIFIED#";
                return false;
            }

            var methodName = Strings.GetValue(0) as string;

            if (methodName == null || !FieldConfig.getInstance(false).isValidMethod(methodName))
            {
                errorMessage = "#DX: INVALID FUNCTION SPECIFIED#";
                return false;
            }

            if (methodName == "Rates" && Strings.GetValue(5).ToString().ToUpper() != "CURRENCYISO")
            {
                errorMessage = "#DX: INSUFFICIENT PARAMETERS SPECIFIED#";
                return false;
            }

            var fieldName = Strings.GetValue(2) as string;

            if (fieldName == null || fieldName.Length == 0)
            {
                errorMessage = "#DX: NO FIELD NAME SPECIFIED#";
                return false;
            }

            var identifierType = Strings.GetValue(5) as string;
            var identifier = Strings.GetValue(6) as string;

            if (string.IsNullOrEmpty(identifierType))
            {
                errorMessage = "#DX: NO IDENTIFIER TYPE SPECIFIED#";
                return false;
            }
            // This identifier type is matched exactly, case included, and reported as an invalid
            // namespace.
            if (identifierType.Equals("WRAPPER_INVALID_ID_TYPE"))
            {
                errorMessage = "#DX: INVALID NAMESPACE SPECIFIED#";
                return false;
            }

            if (string.IsNullOrEmpty(identifier))
            {
                errorMessage = "#DX: NO IDENTIFIER SPECIFIED#";
                return false;
            }

            // The date is checked last, so an argument error is reported ahead of a date error.
            var dateString = Strings.GetValue(1) as string;
            queryDate = DataConversionHelper.getDateFromString(dateString);

            if (queryDate == DataConversionHelper.DATE_ERROR)
            {
                errorMessage = "#DX: INVALID DATE SPECIFIED#";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes at most one batch from a pending list: topics whose method matches the first
        /// pending topic's method, case-insensitively, up to the batch size, where a positive local
        /// QueryBatchSize overrides the shared one. For example, pending methods A, B, A, A with a
        /// size of 2 give a batch of the first and third topics, leaving B and the last A queued.
        /// The chosen topics are removed under the list's lock.
        /// </summary>
        private TopicList buildBatch(TopicList pendingList)
        {
            TopicList batch = new TopicList();

            lock (pendingList)
            {
                int effectiveBatchSize = RtdLocalConfig.Instance.QueryBatchSize > 0 ? RtdLocalConfig.Instance.QueryBatchSize : RtdConfig.Instance.QueryBatchSize;

                foreach (Topic topic in pendingList)
                {
                    var methodType = topic.Values.GetValue(0) as string;

                    if (string.IsNullOrEmpty(batch.MethodName))
                    {
                        batch.MethodName = methodType;
                    }
                    else if (string.Compare(batch.MethodName, methodType, true) != 0)
                    {
                        continue;
                    }

                    batch.Add(topic);

                    if (batch.Count >= effectiveBatchSize)
                        break;
                }

                foreach (Topic topic in batch)
                {
                    pendingList.Remove(topic);
                }
            }

            return batch;
        }

        /// <summary>
        /// Runs one lookup step per tick. New topics are served before refreshes, and unresolved
        /// topics only when both queues are empty and the retry interval has passed since topics
        /// were last added to them. Every batch topic without a result, including the whole batch
        /// when processBatch throws, goes to m_unresolvedTopics. Excel is notified before a stored
        /// exception is rethrown, so queued system-information results still reach it.
        /// </summary>
        private void lookupUpNextPendingBatch()
        {
            TopicList pendingList = null;
            bool isRefresh = false;

            if (m_pendingTopics.Count > 0)
            {
                pendingList = m_pendingTopics;
            }
            else if (m_pendingRefreshTopics.Count > 0)
            {
                pendingList = m_pendingRefreshTopics;
                isRefresh = true;
            }
            else if (m_unresolvedTopics.Count > 0)
            {
                TimeSpan unresolvedTimeSpan = DateTime.Now.Subtract(m_lastUnresolvedUpdateTime);
                if (unresolvedTimeSpan.TotalMilliseconds > RtdConfig.Instance.UnresolvedRetryFrequencyInMilliseconds)
                {
                    pendingList = m_unresolvedTopics;
                }
            }

            bool processedResults = false;
            Exception exceptionOccured = null;
            TopicList batch = null;

            if (pendingList != null && pendingList.Count > 0)
            {
                batch = buildBatch(pendingList);

                var batchResults = new TopicList();

                try
                {
                    batchResults = processBatch(batch, isRefresh);
                }
                catch (Exception exception)
                {
                    exceptionOccured = exception;
                }

                lock (m_unresolvedTopics)
                {
                    bool addedUnresolved = false;
                    foreach (Topic initialTopic in batch)
                    {
                        if (batchResults.Find(initialTopic.ID) == null)
                        {
                            m_unresolvedTopics.Add(initialTopic);
                            addedUnresolved = true;
                        }
                    }
                    // The retry clock restarts whenever topics are added, so an unresolved topic
                    // that fails again waits another full interval.
                    if (addedUnresolved)
                    {
                        m_lastUnresolvedUpdateTime = DateTime.Now;
                    }
                }

                //Log the number of completed and unresolved Topics
                RtdLogging.LogMessage(Logger, Level.Info, "CompletedTopics: {0}", m_completedTopics.Count);
                RtdLogging.LogMessage(Logger, Level.Info, "UnresolvedTopics: {0}", m_unresolvedTopics.Count);

                processedResults = true;
            }

            // System-information answers are published on every tick that reaches this point, even
            // when no batch ran.
            if (m_sysInfoResults != null && m_sysInfoResults.Count > 0)
            {
                processSysInfoRequests();
                processedResults = true;
            }

            // Excel is told only when something was processed; batch and pendingList are still
            // null when only system information was published.
            if (processedResults)
            {
                updateExcel(batch, pendingList);
            }

            if (exceptionOccured != null)
            {
                throw exceptionOccured;
            }
        }

        /// <summary>
        /// Notifies Excel, logging COM failures instead of passing them on.
        /// </summary>
        private void updateExcel()
        {
            try
            {
                m_rtdUpdateEvent.UpdateNotify();
            }
            catch (COMException comException)
            {
                RtdLogging.LogError(Logger, comException);
            }
        }

        /// <summary>
        /// Notifies Excel after a batch. On a COM failure the batch's topics move from
        /// m_completedTopics back to the list they came from, so they are fetched again; this
        /// repeats for up to MaxRetryAttempts consecutive failures. With a limit of 3, failures one
        /// to three requeue the batch, and the fourth resets the count and throws the recoverable
        /// exception. Any other exception resets the count and throws the unrecoverable one, and
        /// values already in m_availableResults stay there for a later RefreshData.
        /// </summary>
        private void updateExcel(TopicList batch, TopicList pendingList)
        {
            try
            {
                m_rtdUpdateEvent.UpdateNotify();

                //The update completed successfully without any exceptions
                //Reset failed attempt count to zero.
                m_failedAttemptCount = 0;
            }
            catch (COMException exception)
            {
                //Retry a total of RtdConfig.Instance.MaxRetryAttempts, any more will cause an unhandled exceptions
                var maxAttempts = RtdConfig.Instance.MaxRetryAttempts;
                if (m_failedAttemptCount < maxAttempts)
                {
                    //Add topics back into processing queue
                    if (batch != null)
                    {
                        moveTopics(batch, m_completedTopics, pendingList);
                    }

                    //Increment failed attempt count
                    m_failedAttemptCount++;

                    RtdLogging.LogError(Logger, exception);
                    RtdLogging.LogMessage(Logger, Level.Info, "Attempt #{0} to update Excel failed. {1} attempts remaining. {2} topics pending.",
                                      m_failedAttemptCount, maxAttempts - m_failedAttemptCount, pendingList != null ? pendingList.Count : 0);
                }
                else
                {
                    m_failedAttemptCount = 0;
                    throw new Exception(RECOVERABLE_UPDATENOTIFY_FAILURE_MESSAGE, exception);
                }
            }
            catch (Exception exception)
            {
                m_failedAttemptCount = 0;
                throw new Exception(UNRECOVERABLE_UPDATENOTIFY_FAILURE_MESSAGE, exception);
            }
        }

        /// <summary>
        /// Moves queued system-information answers into m_availableResults, locking the results
        /// list before the system-information list.
        /// </summary>
        private void processSysInfoRequests()
        {
            lock (m_availableResults)
            {
                lock (m_sysInfoResults)
                {
                    foreach (Topic topic in m_sysInfoResults)
                    {
                        m_availableResults.Add(topic);
                    }
                    m_sysInfoResults.Clear();
                }
            }
        }

        /// <summary>
        /// Sends one batch to the server and maps the answer back to topics. An error is applied at
        /// the level where it occurs: a query error to every topic of the batch, an item error to
        /// that item's topics, a field error to that field's topics, and otherwise each date gets
        /// its own value or error. Every mapped topic is published, marked completed and, if
        /// error-free, indexed by date; a null result returns an empty list, so the whole batch
        /// becomes unresolved.
        /// </summary>
        private TopicList processBatch(TopicList topics,
            bool isRefresh)
        {
            RtdLogging.LogMessage(Logger, Level.Info, "BATCH QUERY: {0} topics", topics.Count);

            Query query = m_queryTopicMap.buildQuery(topics);
            Query result = null;

            TopicList processedTopics = new TopicList();

            // Topics taken from the refresh queue are sent as a Refresh query; new topics and
            // unresolved retries are sent as Data queries.
            if (isRefresh)
                query.Type = QueryType.Refresh;
            else
                query.Type = QueryType.Data;

            RtdLogging.LogMessage(Logger, Level.Info, "QUERY:  [{0}] {3} items, [{1}|{2}])", query.ID, query.MethodName, query.Type, query.Items.Count);

            try
            {
                try
                {
                    // PendingQueries is raised only while a request with items is in flight, and
                    // the finally block clears it even when getData throws.
                    if (m_apiHelper.SharedData != null)
                        m_apiHelper.SharedData.PendingQueries = query.Items.Count > 0;

                    if (Logger.CanLogLevel(Level.Verbose))
                    {
                        foreach (QueryItem item in query.Items)
                        {
                            RtdLogging.LogMessage(Logger, Level.Verbose, "ITEM: Id [{0}] Fields [{1}])",
                                item.getIdentifierKey(), item.getFields());
                        }
                    }
                    result = m_apiHelper.getData(query);
                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                if (m_apiHelper.SharedData != null)
                    m_apiHelper.SharedData.PendingQueries = false;
            }

            if (result != null)
            {
                RtdLogging.LogMessage(Logger, Level.Info, "RESULT: [{0}] {1} items, {2} errors", result.ID, result.Items.Count, result.Errors.Count);
                ItemTopicMap itemTopicMap = m_queryTopicMap.getItemTopicMap(result);

                if (result.HasErrors)
                {
                    RtdErrors.setErrors(result.Errors, itemTopicMap.getAllTopics());
                    itemTopicMap.getAllTopics(processedTopics);
                }
                else
                {
                    foreach (QueryItem itemResult in result.Items)
                    {
                        FieldTopicMap fieldTopicMap = itemTopicMap.getFieldTopicMap(itemResult);

                        if (itemResult.HasErrors)
                        {
                            RtdErrors.setErrors(itemResult.Errors, fieldTopicMap.getAllTopics());
                            fieldTopicMap.getAllTopics(processedTopics);
                        }
                        else
                        {

                            foreach (QueryField fieldResult in itemResult.Fields)
                            {
                                DateTopicMap dateTopicMap = fieldTopicMap.getDateTopicMap(fieldResult);

                                if (fieldResult.HasErrors)
                                {
                                    RtdErrors.setErrors(fieldResult.Errors, dateTopicMap.getAllTopics());
                                    dateTopicMap.getAllTopics(processedTopics);
                                }
                                else
                                {
                                    foreach (Sollavo.TalvelixApiCommon.QueryDate dateResult in fieldResult.Dates)
                                    {
                                        Topic topic = dateTopicMap[dateResult.Date];
                                        if (dateResult.HasErrors)
                                        {
                                            RtdErrors.setErrors(dateResult.Errors, topic);
                                        }
                                        else
                                        {
                                            topic.Result = dateResult.Result;
                                        }
                                        processedTopics.Add(topic);
                                    }
                                }
                            }
                        }
                    }
                }

                lock (m_availableResults)
                {
                    foreach (Topic topic in processedTopics)
                        m_availableResults.Add(topic);
                }
                lock (m_completedTopics)
                {
                    foreach (Topic processedTopic in processedTopics)
                    {
                        m_completedTopics.Add(processedTopic);
                    }
                }
                // Topics with errors stay in the completed list, so a REFRESH without a date still
                // retries them, but they are not indexed by date, so update checks never requeue
                // them.
                lock (m_dateTopicsByUpdateType)
                {
                    foreach (Topic topic in processedTopics)
                    {
                        if (!topic.HasErrors)
                        {
                            addTopicToDateTopicHash(topic);
                        }
                    }
                }
            }

            // The query's topic mapping is dropped once the answer is handled, also when the
            // result is null.
            m_queryTopicMap.Remove(query.ID);
            return processedTopics;
        }

        /// <summary>
        /// Returns the update data type configured for the topic's method, or Data when the method
        /// has none. The table is built once under lock(this) with a second null check inside, so
        /// concurrent first callers build it only once. The lookup uses the exact, case-sensitive
        /// method name.
        /// </summary>
        private string getUpdateType(Topic topic)
        {
            string updateType = "Data";

            if (m_updateTypesByMethod == null)
            {
                lock (this)
                {
                    if (m_updateTypesByMethod == null)
                    {
                        m_updateTypesByMethod = new Dictionary<string, string>();

                        foreach (ApiMethodDefinition methodDefinition in FieldConfig.getInstance(false).MethodDefinitions.Values)
                        {
                            m_updateTypesByMethod.Add(methodDefinition.MethodName, methodDefinition.UpdateDataType);
                        }
                    }
                }
            }

            string methodType = topic.Values.GetValue(0) as string;
            if (m_updateTypesByMethod.ContainsKey(methodType))
            {
                updateType = m_updateTypesByMethod[methodType];
            }
            return updateType;
        }

        /// <summary>
        /// Files a topic ID under its update type and under the date parsed from its second
        /// argument, creating the type and date entries as needed. An ID already filed under that
        /// date is not added again, so reprocessing the same topic leaves one entry.
        /// </summary>
        private void addTopicToDateTopicHash(Topic topic)
        {
            DateTime topicDate = DataConversionHelper.getDateFromString(topic.Values.GetValue(1) as string);

            lock (m_dateTopicsByUpdateType)
            {
                Dictionary<DateTime, List<int>> dateTopics = null;

                string updateType = getUpdateType(topic);
                if (m_dateTopicsByUpdateType.ContainsKey(updateType))
                {
                    dateTopics = m_dateTopicsByUpdateType[updateType];
                }
                else
                {
                    dateTopics = new Dictionary<DateTime, List<int>>();
                    m_dateTopicsByUpdateType.Add(updateType, dateTopics);
                }

                List<int> topicIds = null;
                if (dateTopics.ContainsKey(topicDate))
                {
                    topicIds = dateTopics[topicDate];
                }
                else
                {
                    topicIds = new List<int>();
                    dateTopics.Add(topicDate, topicIds);
                }

                if (!topicIds.Contains(topic.ID))
                {
                    topicIds.Add(topic.ID);
                }
            }
        }

        /// <summary>
        /// Removes an ID from every date of every update type. Dates left empty are collected and
        /// removed after the inner loop, because a dictionary cannot change while it is being
        /// enumerated. Empty update-type entries are kept, and onLookupTimer skips them by checking
        /// their count.
        /// </summary>
        private void removeTopicFromDateTopicHashById(int id)
        {
            lock (m_dateTopicsByUpdateType)
            {
                foreach (string updateType in m_dateTopicsByUpdateType.Keys)
                {
                    Dictionary<DateTime, List<int>> dateTopics = m_dateTopicsByUpdateType[updateType];
                    List<DateTime> datesToRemove = new List<DateTime>();

                    foreach (DateTime date in dateTopics.Keys)
                    {
                        List<int> topicIds = dateTopics[date];
                        topicIds.Remove(id);

                        if (topicIds.Count == 0)
                        {
                            datesToRemove.Add(date);
                        }
                    }

                    foreach (DateTime date in datesToRemove)
                    {
                        dateTopics.Remove(date);
                    }
                }
            }
        }

        private void removeTopicsFromDateTopicHashByIdList(List<int> idList)
        {
            foreach (int id in idList)
            {
                removeTopicFromDateTopicHashById(id);
            }
        }

        /// <summary>
        /// Runs one update check for an update type. The server's latest update info is compared
        /// with the copy archived by the previous check under the user's Personal folder, and
        /// topics for changed dates are requeued before the new info replaces the archive.
        /// Afterwards every tracked latest-date system-information topic is recomputed and queued
        /// for Excel.
        /// </summary>
        private void checkForUpdates(DataUpdateQuery updateQuery)
        {
            DataUpdateInfoList latestDataUpdateInfoList = m_apiHelper.getDataUpdateInfo(updateQuery);

            // The archive folder is created on first use.
            string archiveDirectory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), RtdConfig.Instance.ProductDisplayName);
            if (!System.IO.Directory.Exists(archiveDirectory))
            {
                System.IO.Directory.CreateDirectory(archiveDirectory);
            }

            string fileName = DATA_UPDATE_INFO_FILE_NAME + updateQuery.DataType.ToString() + ".xml";
            string fullFilePath = System.IO.Path.Combine(archiveDirectory, fileName);
            bool fileAccessIssues = false;
            DataUpdateInfoList archivedDataUpdateInfoList = null;

            try
            {
                if (System.IO.File.Exists(fullFilePath))
                {
                    // file will be deserialised into DataUpdateInfoList object at this point...
                    archivedDataUpdateInfoList = ObjectXmlSerializationHelper<DataUpdateInfoList>.load(fullFilePath);
                }
            }
            catch (Exception)
            {
                // An unreadable archive is deleted and this check skips comparing and saving, so
                // the next check finds no archive and treats every date as changed. If the
                // deletion fails, the comparison still runs with no archive.
                try
                {
                    RtdLogging.LogMessage(Logger, Level.Exception, "Deserialisation of DataUpdateInfo file failed. Attempting file deletion...");
                    System.IO.File.Delete(fullFilePath);
                    fileAccessIssues = true;
                    RtdLogging.LogMessage(Logger, Level.Info, "File deletion successful.");
                }
                catch (Exception)
                {
                    RtdLogging.LogMessage(Logger, Level.Exception, "File deletion failed.");
                }
            }

            try
            {
                if (!fileAccessIssues)
                {
                    // With no archive, as on the first check, every date in the latest info counts
                    // as changed and all its indexed topics are requeued.
                    compareDataUpdateInfo(updateQuery, archivedDataUpdateInfoList, latestDataUpdateInfoList);
                    ObjectXmlSerializationHelper<DataUpdateInfoList>.save(latestDataUpdateInfoList, fullFilePath);
                }
            }
            catch (Exception exception)
            {
                RtdLogging.LogMessage(Logger, Level.Exception, "Error obtained in accessing/updating {0}: {1}", fileName, exception.ToString());
            }

            // Update any system info requests tracking latest data dates
            if (m_sysInfoRefreshTopics.Count > 0)
            {
                // Recomputed answers go through m_sysInfoResults, so the next tick publishes them
                // to Excel.
                lock (m_sysInfoRefreshTopics)
                {
                    {
                        foreach (Topic topic in m_sysInfoRefreshTopics)
                        {
                            object systemInfo = getSystemInfoResult(topic);
                            topic.Result = systemInfo;
                            lock (m_sysInfoResults)
                            {
                                m_sysInfoResults.Add(topic);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A date triggers a requeue when it has no archived entry or its archived LastUpdateDate
        /// is earlier. For example, an archived 10:00 and a latest 10:05 requeue that date's
        /// topics, while equal times leave them alone.
        /// </summary>
        private void compareDataUpdateInfo(DataUpdateQuery updateQuery, DataUpdateInfoList archivedDataUpdateInfoList, DataUpdateInfoList latestDataUpdateInfoList)
        {
            foreach (DataUpdateInfo latestDataUpdateInfo in latestDataUpdateInfoList)
            {
                DataUpdateInfo archivedDataUpdateInfo = archivedDataUpdateInfoList != null ? archivedDataUpdateInfoList.Find(latestDataUpdateInfo.DataDate) : null;
                if (archivedDataUpdateInfo == null || archivedDataUpdateInfo.LastUpdateDate < latestDataUpdateInfo.LastUpdateDate)
                {
                    moveAssociatedTopicsToPendingList(updateQuery.DataType, latestDataUpdateInfo.DataDate);
                }
            }
        }

        /// <summary>
        /// Moves the topics filed under that update type and date from the completed list to the
        /// refresh queue. Their IDs stay in the index, so later checks find them again. IDs no
        /// longer in m_completedTopics, such as topics already waiting for a lookup, are skipped.
        /// </summary>
        private void moveAssociatedTopicsToPendingList(string updateType, DateTime dataDate)
        {
            if (m_dateTopicsByUpdateType.ContainsKey(updateType))
            {
                Dictionary<DateTime, List<int>> dateTopics = m_dateTopicsByUpdateType[updateType];
                if (dateTopics.ContainsKey(dataDate))
                {
                    List<int> topicIds = dateTopics[dataDate];
                    if (topicIds != null)
                    {
                        moveTopics(topicIds, m_completedTopics, m_pendingRefreshTopics);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the distinct IDs of a TopicList and moves those topics between the lists by ID.
        /// </summary>
        private void moveTopics(TopicList topics, TopicList sourceList, TopicList destinationList)
        {
            List<int> topicIds = new List<int>();
            foreach (Topic topic in topics)
            {
                if (!topicIds.Contains(topic.ID))
                {
                    topicIds.Add(topic.ID);
                }
            }
            moveTopics(topicIds, sourceList, destinationList);
        }

        /// <summary>
        /// Looks up each ID in the source, removes all the IDs from it and appends the found topics
        /// to the destination. Removal and addition take the two lists' locks separately, so for a
        /// moment a moved topic is in neither list.
        /// </summary>
        private void moveTopics(List<int> topicIds, TopicList sourceList, TopicList destinationList)
        {
            TopicList topicsToMove = new TopicList();
            foreach (int id in topicIds)
            {
                Topic topic = sourceList.Find(id);
                if (topic != null)
                {
                    topicsToMove.Add(topic);
                }
            }

            deleteTopics(topicIds, sourceList);
            addTopics(topicsToMove, destinationList);
        }



        private void addTopics(TopicList topics, TopicList list)
        {
            lock (list)
            {
                foreach (Topic topic in topics)
                {
                    list.Add(topic);
                }
            }
        }

        private void deleteTopics(List<int> topicIds, TopicList list)
        {
            lock (list)
            {
                foreach (int id in topicIds)
                {
                    list.Remove(id);
                }
            }
        }

        /// <summary>
        /// Applies queued disconnects. The queue is copied and cleared under its lock, so IDs
        /// disconnected meanwhile wait for the next call. Each copied ID is then removed from the
        /// completed, pending, refresh, unresolved and system-information refresh lists and from
        /// the date index.
        /// </summary>
        private void checkForDeletions()
        {
            if (m_pendingDisconnects.Count > 0)
            {
                List<int> topicsToRemove;
                lock (m_pendingDisconnects)
                {
                    topicsToRemove = new List<int>(m_pendingDisconnects);
                    m_pendingDisconnects.Clear();
                }

                if (topicsToRemove.Count > 0)
                {
                    deleteTopics(topicsToRemove, m_completedTopics);
                    deleteTopics(topicsToRemove, m_pendingTopics);
                    deleteTopics(topicsToRemove, m_pendingRefreshTopics);
                    deleteTopics(topicsToRemove, m_unresolvedTopics);
                    deleteTopics(topicsToRemove, m_sysInfoRefreshTopics);
                    removeTopicsFromDateTopicHashByIdList(topicsToRemove);
                }
            }
        }

        /// <summary>
        /// While the helper is not started, retries the start at most once per
        /// RetryServerStartFrequencyInMilliseconds. It checks connection health at most once per
        /// ServerHealthCheckFrequencyInMilliseconds, updates the user messaging and returns whether
        /// the helper is both started and connected.
        /// </summary>
        private bool checkServerConnection()
        {
            if (!m_apiHelper.IsStarted)
            {
                TimeSpan sinceAttemptedStart = DateTime.Now.Subtract(m_lastServerStartAttemptTime);
                if (sinceAttemptedStart.TotalMilliseconds > RtdConfig.Instance.RetryServerStartFrequencyInMilliseconds)
                {
                    startApiHelper();
                }
            }

            TimeSpan timeSincelastServerHealthCheck = DateTime.Now.Subtract(m_lastServerHealthCheckTime);
            if (timeSincelastServerHealthCheck.TotalMilliseconds > RtdConfig.Instance.ServerHealthCheckFrequencyInMilliseconds)
            {
                m_apiHelper.checkServerConnectionHealth();
                m_lastServerHealthCheckTime = DateTime.Now;
            }

            bool isOnline = m_apiHelper.IsStarted & m_apiHelper.IsConnected;

            handleConnectivityMessaging(isOnline);

            return isOnline;
        }

        /// <summary>
        /// Counts consecutive offline ticks; with a tolerance of 2 the offline message appears on
        /// the third offline tick in a row, and one online tick resets the count.
        /// </summary>
        private void handleConnectivityMessaging(bool online)
        {
            if (online)
            {
                m_heartbeatFailureCount = 0;
                showOnlineMessage();
            }
            else
            {
                m_heartbeatFailureCount++;
                if (m_heartbeatFailureCount > RtdConfig.Instance.HeartbeatFailureTolerance)
                {
                    showOfflineMessage();
                }
            }
        }

        /// <summary>
        /// Records the attempt time for the retry interval and reports success only when the helper
        /// is started and logged in.
        /// </summary>
        private bool startApiHelper()
        {
            m_apiHelper.start();
            m_lastServerStartAttemptTime = DateTime.Now;
            return m_apiHelper.IsStarted & m_apiHelper.IsLoggedIn;
        }

        /// <summary>
        /// Announces recovery only if an offline message was shown, and clears its time so the
        /// recovery is announced once.
        /// </summary>
        private void showOnlineMessage()
        {
            if (m_lastOfflineReminderTime.HasValue)
            {
                m_lastOfflineReminderTime = null;
                if (!MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.ConnectionRestored))
                {
                    m_apiHelper.showSuppressableMessage(ONLINE_MESSAGE, MessageHelper.SuppressableMessages.ConnectionRestored);
                }
            }
        }

        /// <summary>
        /// Does nothing while the helper is started and connected. With a valid version, the first
        /// offline message is the initial offline text for a logged-in user and the shorter text
        /// otherwise; an invalid version gets the version text, which cannot be suppressed. After
        /// that, if reminders are enabled, the shorter text repeats at most once per
        /// OfflineReminderFrequencyInMilliseconds. The time is recorded even when the message is
        /// suppressed.
        /// </summary>
        private void showOfflineMessage()
        {
            if (!m_apiHelper.IsStarted || !m_apiHelper.IsConnected)
            {
                if (!m_lastOfflineReminderTime.HasValue)
                {
                    if (m_apiHelper.VersionValid)
                    {
                        if (m_apiHelper.IsLoggedIn)
                        {
                            RtdLogging.LogMessage(Logger, "Offline 1");
                            if (!MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.OffLineReminder))
                            {
                                m_apiHelper.showSuppressableMessage(m_initialOfflineMessage, MessageHelper.SuppressableMessages.OffLineReminder);
                            }
                        }
                        else
                        {
                            RtdLogging.LogMessage(Logger, "Offline 2");
                            if (!MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.OffLineReminder))
                            {
                                m_apiHelper.showSuppressableMessage(m_offlineMessage, MessageHelper.SuppressableMessages.OffLineReminder);
                            }
                        }
                    }
                    else
                    {
                        m_apiHelper.showMessage(m_invalidVersionOfflineMessage, false);
                    }

                    m_lastOfflineReminderTime = DateTime.Now;
                }
                else if (RtdConfig.Instance.ShowOfflineReminder)
                {
                    TimeSpan sinceLastOfflineReminder = DateTime.Now.Subtract(m_lastOfflineReminderTime.Value);
                    if (sinceLastOfflineReminder.TotalMilliseconds > RtdConfig.Instance.OfflineReminderFrequencyInMilliseconds)
                    {
                        RtdLogging.LogMessage(Logger, "Offline 3");
                        if (!MessageHelper.IsMessageSuppressed(Preferences.getInstance().SuppressedMessages, MessageHelper.SuppressableMessages.OffLineReminder))
                        {
                            m_apiHelper.showSuppressableMessage(m_offlineMessage, MessageHelper.SuppressableMessages.OffLineReminder);
                        }

                        m_lastOfflineReminderTime = DateTime.Now;
                    }
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the helper's logger, or null before the helper exists.
        /// </summary>
        public RtdLogging Logger
        {
            get { return (m_apiHelper != null) ? m_apiHelper.Logger : null; }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs one timer tick. The timer is stopped first and re-armed in the finally block, so a
        /// slow tick is never overlapped, and the lock keeps the tick apart from login, logout and
        /// stop. Work runs only while the helper is online: a lookup batch, any due update checks
        /// per update type, then queued disconnects. A connection error shows the offline message,
        /// and an incompatible version does so and also stops further ticks.
        /// </summary>
        public void onLookupTimer(object o)
        {
            lock (m_timerLock)
            {
                m_lookupTimer.Change(-1, -1);
                if (m_isRunning)
                {
                    try
                    {
                        if (checkServerConnection())
                        {
                            TimeSpan sinceLastConnect = DateTime.Now.Subtract(m_lastConnectTime);
                            // Lookups wait while topics are still arriving in bulk. With a lag of
                            // 500 ms and an override count of 100, a tick 200 ms after the last
                            // connect with 150 pending topics returns at once, while one with 50
                            // pending topics proceeds. The return still runs the finally block, so
                            // the timer is re-armed.
                            if (sinceLastConnect.TotalMilliseconds < RtdConfig.Instance.RefreshLagInMilliseconds &&
                                m_pendingTopics.Count > RtdConfig.Instance.RefreshLagPendingCountOverride)
                            {
                                return;
                            }

                            lookupUpNextPendingBatch();

                            foreach (UpdateType updateType in RtdConfig.Instance.UpdateTypes)
                            {
                                // Only update types with at least one indexed date are checked.
                                if (m_dateTopicsByUpdateType.ContainsKey(updateType.UpdateDataType) && m_dateTopicsByUpdateType[updateType.UpdateDataType].Count > 0)
                                {
                                    DateTime now = DateTime.Now;
                                    if (!m_lastRefreshCheckTimes.ContainsKey(updateType))
                                    {
                                        m_lastRefreshCheckTimes.Add(updateType, DateTime.Now);
                                    }
                                    DateTime lastQueryDateTime = m_lastRefreshCheckTimes[updateType];
                                    TimeSpan timeSincePreviousUpdate = now.Subtract(lastQueryDateTime);
                                    if (timeSincePreviousUpdate.TotalMilliseconds > updateType.RefreshFrequencyInMilliseconds)
                                    {
                                        Dictionary<string, QueryItem> queryItems = new Dictionary<string, QueryItem>();
                                        // With IncludeItems, each distinct item among the type's
                                        // completed topics is sent with the check, deduplicated by
                                        // identifier key. IDs whose topics are not in
                                        // m_completedTopics are skipped.
                                        if (updateType.IncludeItems)
                                        {
                                            Dictionary<DateTime, List<int>> dateTopics = m_dateTopicsByUpdateType[updateType.UpdateDataType];
                                            foreach (List<int> topicIds in dateTopics.Values)
                                                foreach (int topicId in topicIds)
                                                {
                                                    Topic topic = m_completedTopics.Find(topicId);
                                                    if (topic != null)
                                                    {
                                                        QueryItem item = ItemTopicMap.CreateQueryItem(topic);
                                                        string itemKey = item.getIdentifierKey("RANK");
                                                        if (!queryItems.ContainsKey(itemKey))
                                                        {
                                                            queryItems.Add(itemKey, item);
                                                        }
                                                    }
                                                }
                                        }
                                        // The previous check time is sent in UTC. The time
                                        // recorded afterwards is the one taken before the check,
                                        // so updates made while the check ran fall into the next
                                        // window.
                                        DataUpdateQuery dataUpdateQuery = new DataUpdateQuery()
                                        {
                                            LastQueryDateTime = lastQueryDateTime.ToUniversalTime(),
                                            DataType = updateType.UpdateDataType,
                                            Items = queryItems.Values.ToList()
                                        };
                                        checkForUpdates(dataUpdateQuery);
                                        m_lastRefreshCheckTimes[updateType] = now;
                                    }
                                }
                            }
                            // Disconnects are applied only on online ticks that the lag check did
                            // not defer.
                            checkForDeletions();
                        }
                    }
                    catch (ApiConnectionException)
                    {
                        showOfflineMessage();
                    }
                    catch (IncompatibleVersionException)
                    {
                        showOfflineMessage();
                        // The finally block still re-arms the timer once; the next tick sees
                        // m_isRunning false and stops the timer without re-arming it.
                        m_isRunning = false;
                    }
                    catch (Exception exception)
                    {
                        // Other failures, including the exceptions thrown by updateExcel, are
                        // passed to raiseError, and the timer keeps running.
                        m_apiHelper.raiseError(exception, false);
                    }
                    finally
                    {
                        m_lookupTimer.Change(RtdConfig.Instance.LookupTimerFrequencyInMilliseconds, RtdConfig.Instance.LookupTimerFrequencyInMilliseconds);
                    }
                }
            }
        }

        #endregion
    }
}
