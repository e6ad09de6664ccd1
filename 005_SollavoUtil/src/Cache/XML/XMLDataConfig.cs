using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Sollavo.Util;
using Sollavo.Util.Logging;
using Sollavo.Util.Configuration;

namespace Sollavo.Util.Cache.XML {
   /// <summary>
   /// Configuration parameters for the XML data sources and remote XML request settings
   /// </summary>
   [XmlRoot("XMLDataConfig")]
   [XmlInclude(typeof(XMLDataSourceConfig))]
   public class XMLDataConfig : Config {

      /// <summary>
      /// Defaults used when the settings file gives no value: no proxy, no user agent and a 60000
      /// ms (one minute) request timeout.
      /// </summary>
      public XMLDataConfig()
         : base() {

         ProxyAddress = string.Empty;
         UserAgent = String.Empty;
         RequestTimeout = 60000;
      }

      /// <summary>
      /// Binds the config to "xml_data_config.xml" in the given directory; load() reads that file.
      /// </summary>
      public XMLDataConfig(string dirName) 
         : base(dirName, "xml_data_config.xml", false) {
         m_applicationDir = dirName;
      }

      /// <summary>
      /// Replaces the shared instance with the loaded one. The directory is set again after loading
      /// because ApplicationDir is not serialized, so the loaded copy would not have it.
      /// </summary>
      public static void initConfig(string dirName) {

         s_instance = new XMLDataConfig(dirName);
         s_instance = (XMLDataConfig)s_instance.load();
         if (s_instance != null) {
            s_instance.ApplicationDir = dirName;
         }
      }

      public static XMLDataConfig getInstance() {

         // checkInstance may hand back a different instance, so its result is stored back into the
         // shared field.
         s_instance = (XMLDataConfig)checkInstance(s_instance);

         return s_instance;
      }

      /// <summary>
      /// Load the configuration parameters for the XML data sources from an XML file
      /// </summary>
      /// <returns>an instance of the configuration parameters</returns>
      public override Config load() {
         // The deserialized object does not carry the directory, so it is copied over from this
         // instance.
         XMLDataConfig xConfig = base.load() as XMLDataConfig;
         if (xConfig != null) {
            xConfig.ApplicationDir = ApplicationDir;
         }
         return (xConfig);
      }

      [XmlIgnoreAttribute()]
      public string ApplicationDir {
         get {
            return m_applicationDir;
         }
         set {
            m_applicationDir = value;
         }
      }

      /// <summary>
      /// List of XML sources
      /// </summary>
      [XmlArray("XMLSources")]
      [XmlArrayItem("XMLSource")]
      public XMLDataSourceConfig[] XMLSources {
         get {
            return (m_xmlSourceConfigList.ToArray());
         }
         set {
            // The map is rebuilt from the new list, so names must be unique; a repeated name
            // (compared without case) makes Add throw.
            if (m_xmlSourceConfigList != null) {
               m_xmlSourceConfigList.Clear();
            }
            if (value != null) {
               m_xmlSourceConfigList = new List<XMLDataSourceConfig>();
               m_xmlSourceConfigList.AddRange(value);
            }
            m_xmlSourceMap.Clear();
            foreach (XMLDataSourceConfig xXmlConfig in m_xmlSourceConfigList) {
               m_xmlSourceMap.Add(xXmlConfig.Name, xXmlConfig);
            }
         }
      }

      /// <summary>
      /// proxy address used for remote XML requests
      /// </summary>
      [XmlElement]
      public string ProxyAddress {
         get;
         set;
      }

      /// <summary>
      /// user agent sent with remote XML requests
      /// </summary>
      [XmlElement]
      public string UserAgent {
         get;
         set;
      }

      /// <summary>
      /// timeout in milliseconds for remote XML requests
      /// </summary>
      [XmlElement]
      public int RequestTimeout {
         get;
         set;
      }

      /// <summary>
      /// period of the cache refresh timer
      /// </summary>
      [XmlElement("CacheRefreshTimerPeriod")]
      public int CacheRefreshTimerPeriod {
         get;
         set;
      }

      /// <summary>
      /// Get an XML source configuration by its name
      /// </summary>
      public XMLDataSourceConfig getXMLConfig(string name) {
         // An unknown name gives null rather than an exception.
         XMLDataSourceConfig xSourceConfig = null;
         m_xmlSourceMap.TryGetValue(name, out xSourceConfig);

         return (xSourceConfig);
      }

      private static XMLDataConfig s_instance = null;

      private List<XMLDataSourceConfig> m_xmlSourceConfigList = new List<XMLDataSourceConfig>();
      private Dictionary<string, XMLDataSourceConfig> m_xmlSourceMap = new Dictionary<string, XMLDataSourceConfig>(StringComparer.OrdinalIgnoreCase);
      private string m_applicationDir = null;
   }
}
