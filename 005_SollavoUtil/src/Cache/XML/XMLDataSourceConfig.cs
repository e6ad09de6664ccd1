using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

using Sollavo.Util;
using Sollavo.Util.Logging;

namespace Sollavo.Util.Cache.XML {

   public class XMLDataSourceConfig {

      public XMLDataSourceConfig() {
      }

      [XmlAttribute]
      public string Name {
         get;
         set;
      }

      [XmlAttribute]
      public string Namespace {
         get;
         set;
      }

      [XmlElement]
      public string Url {
         get;
         set;
      }

      [XmlElement]
      public string DefaultNamespace {
         get;
         set;
      }


      /// <summary>
      /// Maximum number of cache records per cache category/type 
      /// </summary>
      [XmlElement]
      public int MaxCacheSize {
         get {
            return m_maxCacheSize;
         }
         set {
            m_maxCacheSize = value;
         }
      }

      [XmlElement("DataFrequency")]
      public int DataFrequency {
         get {
            return m_dataFrequency;
         }
         set {
            m_dataFrequency = value;
         }
      }

      /// <summary>
      /// whether or not to refresh the cache for autoRefresh enabled XML sources
      /// </summary>
      [XmlElement("AutoRefreshCache")]
      public bool AutoRefreshCache {
         get {
            return m_autoRefreshCache;
         }
         set {
            m_autoRefreshCache = value;
         }
      }

      /// <summary>
      /// Configuration of the nodes of this source. Setting the nodes compiles each node
      /// and its properties and registers the properties by their unique names.
      /// </summary>
      [XmlArray("Nodes")]
      [XmlArrayItem("Node")]
      public XMLDataNodeConfig[] Nodes {
         // Order follows the dictionary and is not guaranteed to match the file.
         get {
            return m_xmlDataNodeMap.Values.ToArray();
         }
         set {
            m_xmlDataNodeMap.Clear();
            if (value != null) {
               foreach (XMLDataNodeConfig xmlNode in value) {
                  // The node is compiled before its properties, and each property's Namespace is
                  // set before Compile, because the namespace builds UniqueName and the node's
                  // FilterPath prefixes the property path.
                  xmlNode.Compile();
                  m_xmlDataNodeMap.Add(xmlNode.Name, xmlNode);

                  foreach (XMLProperty xmlProperty in xmlNode.Properties) {
                     xmlProperty.Namespace = xmlNode.Name;
                     xmlProperty.Compile(xmlNode);
                     // The first property with a given UniqueName wins; later duplicates are
                     // dropped without notice. A repeated node name, by contrast, makes Add throw.
                     if (!m_xmlUniquePropertyMap.ContainsKey(xmlProperty.UniqueName)) {
                        m_xmlUniquePropertyMap.Add(xmlProperty.UniqueName, xmlProperty);
                     }
                  }
               }
            }
         }
      }

      public XMLDataNodeConfig FindNode(string name) {
         XMLDataNodeConfig xNodeConfig = null;

         m_xmlDataNodeMap.TryGetValue(name, out xNodeConfig);

         return (xNodeConfig);
      }

      /// <summary>
      /// General resolver used to find any configured XML Property that was defined in
      /// this source config.
      /// 
      /// Note: Namespace_Name convention will always be the UniqueName
      /// </summary>
      /// <param name="name">property name as Namespace_Name convention that is the same as UniqueName</param>
      /// <returns>XMLProperty if found, otherwise null</returns>
      public XMLProperty FindPropertyFromName(string name) {

         XMLProperty xmlProperty = null;

         m_xmlUniquePropertyMap.TryGetValue(name, out xmlProperty);

         return (xmlProperty);
      }

      /// <summary>
      /// Find a property configuration given the optional namespace and required name of the property
      /// </summary>
      /// <param name="nameSpace">property namespace or empty</param>
      /// <param name="name">property name</param>
      /// <returns>if found, the XML property config</returns>
      public XMLProperty FindProperty(string nameSpace, string name) {
         XMLProperty xmlProperty = null;

         XMLDataNodeConfig xmlNode = null;
         if (!string.IsNullOrEmpty(nameSpace)) {
            xmlNode = FindNode(nameSpace);
         }

         // With no namespace, or an unknown one, the name is looked up as a UniqueName
         // ("Node_Property") across the whole source.
         if (xmlNode == null) {
            xmlProperty = FindPropertyFromName(name);
         } else {
            xmlProperty = xmlNode.FindProperty(name);
         }

         return (xmlProperty);
      }

      private Dictionary<string, XMLDataNodeConfig> m_xmlDataNodeMap = new Dictionary<string, XMLDataNodeConfig>(StringComparer.OrdinalIgnoreCase);
      private Dictionary<string, XMLProperty> m_xmlUniquePropertyMap = new Dictionary<string, XMLProperty>(StringComparer.OrdinalIgnoreCase);

      /// <summary>
      /// Defaults: 100 cache records and a data frequency of 3600.
      /// </summary>
      private int m_maxCacheSize = 100;
      private int m_dataFrequency = 3600; 
      private bool m_autoRefreshCache;
   }
}
