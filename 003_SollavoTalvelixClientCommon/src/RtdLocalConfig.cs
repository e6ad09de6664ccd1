/*
 * Holds the client's local settings and exposes them as a process-wide singleton. The settings are
 * loaded by XML serialization from rtdlocal_config.xml, which sits in the same directory as the
 * executing assembly. init() replaces the singleton whenever that file exists. Instance creates a
 * default-valued object only when no instance is loaded and the file is absent.
 * saveXmlToFilePreserveFormatting writes a chosen set of property values back into the existing
 * file element by element. That leaves unlisted elements and the surrounding whitespace in place,
 * and the method does nothing when the file is missing.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Sollavo.Util.Parsing;
using Sollavo.TalvelixApiCommon;
using Sollavo.Util.Serialization;
using System.Xml.Linq;
using System.Xml.Linq;

namespace Sollavo.TalvelixClientCommon
{
    [XmlRoot("RtdLocalConfig")]
    public class RtdLocalConfig
    {
        /// <summary>
        /// Assigned by init() or Instance and read by the static save method, which needs it to be
        /// non-null.
        /// </summary>
        private static RtdLocalConfig s_instance;
        // This is a hidden start up var, so this should ALWAYS be false in the installed version
        private bool m_eventLogEnabled;

        private bool m_logFileEnabled;

        /// <summary>
        /// Defaults to false, which gives a Default proxy type. Once it is on, m_enableNoProxy,
        /// which is true by default, wins over the manual proxy and PAC settings.
        /// </summary>
        private bool m_enableLanOverride;
        private bool m_enableManualProxy;
        private bool m_enableManualPac;
        private bool m_enableHttpCompression;

        private int m_queryBatchSize;
        private int m_queryTimeout;
        private bool m_isIntegrationMode;

        /// <summary>
        /// Used by ProxyHelper as the target URL for PAC lookups and as a second key for the proxy
        /// credentials it stores.
        /// </summary>
        private string m_apiUrl = "http://localhost/TalvelixApi";
        private string m_clientApplicationId = "00000000-0000-0000-0000-000000000000";
        private ApiVersion m_apiVersion = new ApiVersion("1.1");
        private string m_logFileLevel = "Info";
        private string m_logEventLogLevel = "Exception";
        private string m_clientCurrencyISO = "USD";
        
        // Proxy settings
        private bool m_enableNoProxy = true;
        private string m_httpProxyAddress = "";
        private string m_pacUri = "";
        private string m_defaultMethodSelection = "GroupData";

        /// <summary>
        /// Serialized as the root element's xml:space attribute, with the value "preserve".
        /// </summary>
        [XmlAttribute("xml:space")]
        public string Space = "preserve";

        private RtdLocalConfig()
        {
        }

        /// <summary>
        /// Double-checked locking with init() inside the lock: an existing file sets s_instance
        /// through deserialization, and only a missing file leads to the default object. Later
        /// reads return the cached object without reading the file again.
        /// </summary>
        public static RtdLocalConfig Instance
        {
            get
            {
                if (s_instance == null)
                {
                    lock (typeof(RtdLocalConfig))
                    {
                        if ((s_instance == null)  && !init())
                        {
                            s_instance = new RtdLocalConfig();
                        }
                    }
                }

                return s_instance;
            }
        }

        /// <summary>
        /// Runs without the lock and replaces s_instance each time the file exists, so earlier
        /// references keep the old object. It returns true only when the file exists, and
        /// exceptions thrown by the load are not caught here.
        /// </summary>
        public static bool init()
        {
            bool ret = false;

            string s_assemblyConfigFile = GetFileName();

            if (File.Exists(s_assemblyConfigFile))
            {
                s_instance = ObjectXmlSerializationHelper<RtdLocalConfig>.load(s_assemblyConfigFile);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// The url to the WELMEDEX TalvelixApi
        /// </summary>
        public string ApiUrl
        {
            get { return m_apiUrl;}
            set { m_apiUrl = value;}
        }

        public string ClientApplicationId
        {
            get { return m_clientApplicationId;}
            set { m_clientApplicationId = value;}
        }

        public string ClientCurrencyISO
        {
            get { return m_clientCurrencyISO;}
            set { m_clientCurrencyISO = value;}
        }

        public ApiVersion ApiVersion
        {
            get { return m_apiVersion;}
            set { m_apiVersion = value;}
        }

        public bool EventLogEnabled
        {
            get { return m_eventLogEnabled; }
            set { m_eventLogEnabled = value;}
        }

        public bool LogFileEnabled
        {
            get { return m_logFileEnabled; }
            set { m_logFileEnabled = value;}
        }

        public string LogFileLevel
        {
            get { return m_logFileLevel; }
            set { m_logFileLevel = value;}
        }

        public string LogEventLogLevel
        {
            get { return m_logEventLogLevel; }
            set { m_logEventLogLevel = value;}
        }

        /// <summary>
        /// ProxyHelper may switch this off at runtime; the change reaches the file only if
        /// saveXmlToFilePreserveFormatting is called.
        /// </summary>
        public bool EnableHttpCompression
        {
            get { return m_enableHttpCompression; }
            set { m_enableHttpCompression = value; }
        }

        public bool EnableLanOverride
        {
            get { return m_enableLanOverride; }
            set { m_enableLanOverride = value;}
        }

        public bool EnableNoProxy
        {
            get { return m_enableNoProxy; }
            set { m_enableNoProxy = value; }
        }

        public bool EnableManualProxy
        {
            get { return m_enableManualProxy; }
            set { m_enableManualProxy = value; }
        }

        public string HttpProxyAddress
        {
            get { return m_httpProxyAddress; }
            set { m_httpProxyAddress = value; }
        }

        public bool EnableManualPac
        {
            get { return m_enableManualPac; }
            set { m_enableManualPac = value; }
        }

        public string PacUri
        {
            get { return m_pacUri; }
            set { m_pacUri = value; }
        }

        public string DefaultMethodSelection
        {
            get { return m_defaultMethodSelection; }
            set { m_defaultMethodSelection = value; }
        }

        /// <summary>
        /// Value determines whether the plugin is running in integration mode (true) or WELMEDEX client (false)
        /// </summary>
        public bool IsIntegrationMode
        {
            get { return m_isIntegrationMode; }
            set { m_isIntegrationMode = value; }
        }

        /// <summary>
        /// Gets or sets query batch size for the API queries.
        /// </summary>
        public int QueryBatchSize
        {
            get { return m_queryBatchSize; }
            set { m_queryBatchSize = value; }
        }

        /// <summary>
        /// Gets or sets query time out for the API queries.
        /// </summary>
        public int QueryTimeout
        {
            get { return m_queryTimeout; }
            set { m_queryTimeout = value; }
        }
        
        /// <summary>
        /// The code base is a file URI, so its escaped path is decoded (for example, "%20" back to
        /// a space) before the directory is taken and the config file name is appended.
        /// </summary>
        public static string GetFileName()
        {
            // MUST get code base for accurate directory of module as per issue - http://support.microsoft.com/kb/315022
            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uri = new UriBuilder(codeBase);
            string path = Uri.UnescapeDataString(uri.Path);
            string file = Path.GetDirectoryName(path) + @"\" + "rtdlocal_config.xml";

            return file;
        }
        
        /// <summary>
        /// ClientApplicationId, ApiVersion, IsIntegrationMode and Space are not written, so the
        /// file keeps its own values for them. Booleans are lowercased because bool.ToString gives
        /// "True", while XML booleans are written as "true" or "false".
        /// </summary>
        public static void saveXmlToFilePreserveFormatting()
        {
            string s_assemblyConfigFile = GetFileName();

            if (File.Exists(s_assemblyConfigFile))
            {
                XDocument doc = XDocument.Load(s_assemblyConfigFile);

                updateElement(doc.Root, "ApiUrl", s_instance.ApiUrl);
                updateElement(doc.Root, "EventLogEnabled", s_instance.EventLogEnabled.ToString().ToLower());
                updateElement(doc.Root, "LogFileEnabled", s_instance.LogFileEnabled.ToString().ToLower());
                updateElement(doc.Root, "LogFileLevel", s_instance.LogFileLevel);
                updateElement(doc.Root, "LogEventLogLevel", s_instance.LogEventLogLevel);
                updateElement(doc.Root, "EnableHttpCompression", s_instance.EnableHttpCompression.ToString().ToLower());
                updateElement(doc.Root, "EnableLanOverride", s_instance.EnableLanOverride.ToString().ToLower());
                updateElement(doc.Root, "EnableNoProxy", s_instance.EnableNoProxy.ToString().ToLower());
                updateElement(doc.Root, "EnableManualProxy", s_instance.EnableManualProxy.ToString().ToLower());
                updateElement(doc.Root, "HttpProxyAddress", s_instance.HttpProxyAddress);
                updateElement(doc.Root, "EnableManualPac", s_instance.EnableManualPac.ToString().ToLower());
                updateElement(doc.Root, "PacUri", s_instance.PacUri);
                updateElement(doc.Root, "DefaultMethodSelection", s_instance.DefaultMethodSelection);
                updateElement(doc.Root, "QueryBatchSize", s_instance.QueryBatchSize.ToString());
                updateElement(doc.Root, "QueryTimeout", s_instance.QueryTimeout.ToString());
                updateElement(doc.Root, "ClientCurrencyISO", s_instance.ClientCurrencyISO);
                
                doc.Save(s_assemblyConfigFile);
            }
        }
        
        /// <summary>
        /// Updates the first direct child element with that name and appends a new element only
        /// when there is none.
        /// </summary>
        private static void updateElement(XElement parent, string name, string value)
        {
            XElement element = parent.Element(name);
            if (element != null)
            {
                element.SetValue(value);
            }
            else
            {
                addNewElement(parent, name, value);
            }
        }

        /// <summary>
        /// Adds a tab before the new element and a newline after it, so each appended element stays
        /// on its own line within the saved file.
        /// </summary>
        private static void addNewElement(XElement parent, string name, string value)
        {
            XText indent = new XText("\t");
            parent.Add(indent);
            XElement newElem = new XElement(name, value);
            parent.Add(newElem);
            XText newline = new XText(Environment.NewLine);
            parent.Add(newline);
        }

        /// <summary>
        /// A null element is ignored, and setting a null value removes the attribute under standard
        /// XElement behaviour.
        /// </summary>
        private static void updateAttribute(XElement element, string name, string value)
        {
            if (element != null)
            {
                element.SetAttributeValue(name, value);
            }
         }
    }
}
