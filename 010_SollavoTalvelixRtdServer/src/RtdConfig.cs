/*
 * Holds the RTD server's settings as one shared, XML-serializable object. Instance starts as the
 * default object from createDefault, made when the type is first used. Later, init fetches the
 * configuration page over HTTP, deserializes it into a new RtdConfig and, only if that works,
 * swaps it in as Instance. A failure at any step leaves the previous Instance in place and returns
 * false. Callers read settings through Instance, so the values in effect change only at the moment
 * init assigns the new object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using Sollavo.TalvelixApiCommon.DataModel;
using Sollavo.TalvelixClientCommon;
using Sollavo.Util.Serialization;

namespace Sollavo.TalvelixRtdServer
{
    /// <summary>
    /// The server's configuration of the RTD server (timers, batch size, logging, contact details,
    /// notices, update types, permission categories, template addresses). Instance holds the
    /// built-in defaults until init downloads {ApiUrl}/TalvelixApi/rtd_config.aspx from the API
    /// server and replaces them.
    /// </summary>
    [XmlRoot("RtdConfig")]
    public class RtdConfig
    {
        /// <summary>
        /// This is appended directly to RtdLocalConfig.Instance.ApiUrl, so the base address is
        /// expected to end without a slash; a trailing slash would be doubled in the path.
        /// </summary>
        private const string CONFIG_PAGE = "/TalvelixApi/rtd_config.aspx";

        /// <summary>
        /// The static initializer sets this, so Instance is never null, even when init is never
        /// called or fails.
        /// </summary>
        private static RtdConfig s_instance = createDefault();

        /// <summary>
        /// The field initializers give every new instance its defaults; createDefault adds only the
        /// trigger list and one update type on top of them.
        /// </summary>
        private string m_productDisplayName = "Caldera Toolkit";
        private string m_downloadUrl = "http://localhost/TalvelixApi/download.aspx";
        private string m_contactEmail = string.Empty;
        private string m_contactNumberUK = string.Empty;
        private string m_contactNumberUS = string.Empty;
        private string m_contactNumberHK = string.Empty;
        private string m_shutdownWarningMessage = "The server will stop for maintenance in {0} minutes.";
        private string m_shutdownFinishedMessage = "The server maintenance has finished.";

        private bool m_logFileEnabled = true;
        private string m_logFileLevel = "Info";
        private bool m_eventLogEnabled = false;
        private string m_logEventLogLevel = "Exception";
        private bool m_enableHttpCompression = true;
        private bool m_showOfflineReminder = true;

        private int m_heartbeatFailureTolerance = 2;
        private int m_limitWarningTimeLimitMinutes = 10;
        private int m_lookupTimerFrequencyInMilliseconds = 500;
        private int m_maxRetryAttempts = 3;
        /// <summary>
        /// 600000 ms is ten minutes between offline reminders; the query timeout below uses the
        /// same ten minutes.
        /// </summary>
        private int m_offlineReminderFrequencyInMilliseconds = 600000;
        private int m_queryBatchSize = 100;
        private int m_queryTimeout = 600000;
        private int m_refreshLagInMilliseconds = 250;
        private int m_refreshLagPendingCountOverride = 100;
        /// <summary>
        /// 60000 ms makes the refresh timer fire once a minute; the next two settings, at 30000 ms,
        /// run every 30 seconds.
        /// </summary>
        private int m_refreshTimerFrequencyInMilliseconds = 60000;
        private int m_retryServerStartFrequencyInMilliseconds = 30000;
        private int m_serverHealthCheckFrequencyInMilliseconds = 30000;
        private int m_unresolvedRetryFrequencyInMilliseconds = 10000;

        /// <summary>
        /// The lists start empty rather than null, so the list properties and the name projections
        /// work on a freshly constructed object.
        /// </summary>
        private List<int> m_shutdownWarningTriggers = new List<int>();
        private List<UpdateType> m_updateTypes = new List<UpdateType>();
        private List<PermissionCategory> m_permissionCategories = new List<PermissionCategory>();
        private List<TemplateUrl> m_templateUrls = new List<TemplateUrl>();

        public static RtdConfig Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Downloads the configuration from the API server named in rtdlocal_config.xml and makes
        /// it the Instance. False (defaults kept) when it cannot be had.
        /// </summary>
        public static bool init(IProxyHelper proxyHelper)
        {
            // Any exception from the request, the network, reading or parsing ends in the catch,
            // which returns false with Instance unchanged.
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(RtdLocalConfig.Instance.ApiUrl + CONFIG_PAGE);
                request.Method = "GET";
                // Proxy credentials are set only when a helper is passed, the helper names a proxy
                // user, and the request has a proxy.
                if (proxyHelper != null && !string.IsNullOrEmpty(proxyHelper.ProxyUser) && request.Proxy != null)
                {
                    request.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                }

                string xml;
                // GetResponse throws on an error status, which lands in the catch; both using
                // blocks close the stream and the response before parsing starts.
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    xml = reader.ReadToEnd();
                }

                // A null result means the text could not be turned into an RtdConfig, so the
                // defaults stay in place.
                RtdConfig config = ObjectXmlSerializationHelper<RtdConfig>.loadFromString(xml);
                if (config == null)
                {
                    return false;
                }
                // A downloaded configuration with no update types gets one default entry
                // (UpdateDataType "Data", checked every 60000 ms, items included). As a result, a
                // config from init or createDefault always has at least one update type to poll.
                if (config.m_updateTypes.Count == 0)
                {
                    config.m_updateTypes.Add(new UpdateType());
                }
                // Replacing the reference swaps the whole configuration at once; any code that
                // kept the earlier Instance goes on reading the old object.
                s_instance = config;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static RtdConfig createDefault()
        {
            RtdConfig config = new RtdConfig();
            // Warnings are shown at 30, 15, 5 and 1 minutes before a stop. Only createDefault adds
            // these; the constructor and field initializers add none.
            config.m_shutdownWarningTriggers.AddRange(new int[] { 30, 15, 5, 1 });
            config.m_updateTypes.Add(new UpdateType());
            return config;
        }

        /// <summary>
        /// The template address of this name (case-insensitive), or null.
        /// </summary>
        public TemplateUrl FindTemplateUrlByName(string name)
        {
            // The match is ordinal and case-insensitive, so "default" finds "Default". When names
            // repeat, the first match wins; when nothing matches, the result is null.
            return m_templateUrls.Find(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        #region Properties

        /// <summary>
        /// ProductDisplayName and DownloadUrl store null as given, while the contact setters below
        /// store null as an empty string.
        /// </summary>
        public string ProductDisplayName { get { return m_productDisplayName; } set { m_productDisplayName = value; } }
        public string DownloadUrl { get { return m_downloadUrl; } set { m_downloadUrl = value; } }
        public string ContactEmail { get { return m_contactEmail; } set { m_contactEmail = value ?? string.Empty; } }
        public string ContactNumberUK { get { return m_contactNumberUK; } set { m_contactNumberUK = value ?? string.Empty; } }
        public string ContactNumberUS { get { return m_contactNumberUS; } set { m_contactNumberUS = value ?? string.Empty; } }
        public string ContactNumberHK { get { return m_contactNumberHK; } set { m_contactNumberHK = value ?? string.Empty; } }

        /// <summary>
        /// {0} is the number of minutes left.
        /// </summary>
        public string ShutdownWarningMessage { get { return m_shutdownWarningMessage; } set { m_shutdownWarningMessage = value; } }
        /// <summary>
        /// Unlike the warning message, a null finished message is stored as an empty string.
        /// </summary>
        public string ShutdownFinishedMessage { get { return m_shutdownFinishedMessage; } set { m_shutdownFinishedMessage = value ?? string.Empty; } }

        public bool LogFileEnabled { get { return m_logFileEnabled; } set { m_logFileEnabled = value; } }
        /// <summary>
        /// Log levels are kept as text (defaults "Info" and "Exception") and are not checked here.
        /// </summary>
        public string LogFileLevel { get { return m_logFileLevel; } set { m_logFileLevel = value; } }
        public bool EventLogEnabled { get { return m_eventLogEnabled; } set { m_eventLogEnabled = value; } }
        public string LogEventLogLevel { get { return m_logEventLogLevel; } set { m_logEventLogLevel = value; } }
        public bool EnableHttpCompression { get { return m_enableHttpCompression; } set { m_enableHttpCompression = value; } }
        public bool ShowOfflineReminder { get { return m_showOfflineReminder; } set { m_showOfflineReminder = value; } }

        public int HeartbeatFailureTolerance { get { return m_heartbeatFailureTolerance; } set { m_heartbeatFailureTolerance = value; } }
        public int LimitWarningTimeLimitMinutes { get { return m_limitWarningTimeLimitMinutes; } set { m_limitWarningTimeLimitMinutes = value; } }
        public int LookupTimerFrequencyInMilliseconds { get { return m_lookupTimerFrequencyInMilliseconds; } set { m_lookupTimerFrequencyInMilliseconds = value; } }
        public int MaxRetryAttempts { get { return m_maxRetryAttempts; } set { m_maxRetryAttempts = value; } }
        public int OfflineReminderFrequencyInMilliseconds { get { return m_offlineReminderFrequencyInMilliseconds; } set { m_offlineReminderFrequencyInMilliseconds = value; } }
        public int QueryBatchSize { get { return m_queryBatchSize; } set { m_queryBatchSize = value; } }

        /// <summary>
        /// Milliseconds.
        /// </summary>
        public int QueryTimeout { get { return m_queryTimeout; } set { m_queryTimeout = value; } }
        public int RefreshLagInMilliseconds { get { return m_refreshLagInMilliseconds; } set { m_refreshLagInMilliseconds = value; } }
        public int RefreshLagPendingCountOverride { get { return m_refreshLagPendingCountOverride; } set { m_refreshLagPendingCountOverride = value; } }
        public int RefreshTimerFrequencyInMilliseconds { get { return m_refreshTimerFrequencyInMilliseconds; } set { m_refreshTimerFrequencyInMilliseconds = value; } }
        public int RetryServerStartFrequencyInMilliseconds { get { return m_retryServerStartFrequencyInMilliseconds; } set { m_retryServerStartFrequencyInMilliseconds = value; } }
        public int ServerHealthCheckFrequencyInMilliseconds { get { return m_serverHealthCheckFrequencyInMilliseconds; } set { m_serverHealthCheckFrequencyInMilliseconds = value; } }
        public int UnresolvedRetryFrequencyInMilliseconds { get { return m_unresolvedRetryFrequencyInMilliseconds; } set { m_unresolvedRetryFrequencyInMilliseconds = value; } }

        /// <summary>
        /// Minutes before a announced stop at which the warning is shown.
        /// </summary>
        [XmlArray("ShutdownWarningTriggers"), XmlArrayItem("Minutes")]
        public List<int> ShutdownWarningTriggers { get { return m_shutdownWarningTriggers; } set { m_shutdownWarningTriggers = value; } }

        /// <summary>
        /// The same instances on every read (the RTD server keys its check times by them).
        /// </summary>
        [XmlArray("UpdateTypes"), XmlArrayItem("UpdateType")]
        public List<UpdateType> UpdateTypes { get { return m_updateTypes; } set { m_updateTypes = value; } }

        /// <summary>
        /// The XML element name differs from the property name: the XML uses PermissionCategories
        /// with PermissionCategory items, while code uses PermissionCategoriesExt.
        /// </summary>
        [XmlArray("PermissionCategories"), XmlArrayItem("PermissionCategory")]
        public List<PermissionCategory> PermissionCategoriesExt { get { return m_permissionCategories; } set { m_permissionCategories = value; } }

        [XmlArray("TemplateUrls"), XmlArrayItem("TemplateUrl")]
        public List<TemplateUrl> TemplateUrls { get { return m_templateUrls; } set { m_templateUrls = value; } }

        /// <summary>
        /// The permission category names (a new list on each read).
        /// </summary>
        [XmlIgnore]
        public List<string> PermissionCategoryNames
        {
            // The list is built from the current categories on each read, so adding to the
            // returned list does not change the configuration.
            get { return m_permissionCategories.Select(p => p.PermissionName).ToList(); }
        }

        /// <summary>
        /// The permission category short names (a new list on each read).
        /// </summary>
        [XmlIgnore]
        public List<string> PermissionCategoryShortNames
        {
            // This is the same projection over the same list as PermissionCategoryNames, so the
            // two lists line up by index.
            get { return m_permissionCategories.Select(p => p.ShortName).ToList(); }
        }

        #endregion
    }
}
