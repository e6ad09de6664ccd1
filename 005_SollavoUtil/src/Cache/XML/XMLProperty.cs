/*
 * Configures one named value read from a node's data: an XPath value path, whether it is scalar,
 * and the namespace set by the owning node. Setting ValuePath compiles it at once, and
 * Compile(node) later recompiles it with the node's FilterPath put in front; both record the
 * $variables the path contains. The Namespace setter derives UniqueName, which XMLDataSourceConfig
 * uses to look the property up by name alone.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

using Sollavo.Util;
using Sollavo.Util.Logging;

namespace Sollavo.Util.Cache.XML {
   public class XMLProperty {

      public XMLProperty() {

      }


      [XmlAttribute]
      public string Name {
         get;
         set;
      }

      [XmlAttribute]
      public bool IsScalar {
         get;
         set;
      }

      [XmlElement]
      public string ValuePath {
         get {
            return m_valuePath;
         }
         set {
            // Compiles only when the new path is non-empty and differs from the stored one; if
            // compiling fails, the error is logged and the compiled expression stays null, but the
            // path string is still stored.
            if (!string.IsNullOrEmpty(value) && (value != m_valuePath)) {
               m_compiledValuePath = null;
               try {
                  m_compiledValuePath = s_doc.CreateNavigator().Compile(value);

                  // process XSL variables ($abc) contained in queryPath
                  MatchCollection matchList = REGEX_VARIABLE_PATTERN.Matches(value);
                  if (matchList != null) {
                     foreach (Match m in matchList) {
                        m_variables.Add(m.Value.Substring(1));
                     }
                  }
               } catch (Exception e) {
                  LogHelper.log(e);
               }
            }
            m_valuePath = value;
         }
      }

      [XmlIgnoreAttribute()]
      public XPathExpression CompiledValuePath {
         get {
            return (m_compiledValuePath);
         }
      }

      [XmlIgnoreAttribute()]
      public string Namespace {
         get {
            return m_namespace;
         }
         set {
            m_namespace = value;
            // Name must already be set when this runs: Namespace "price" with Name "low" gives
            // UniqueName "price_low".
            UniqueName = string.Format("{0}_{1}", value, Name);
         }
      }

      [XmlIgnoreAttribute()]
      public List<string> Variables {
         get {
            return (m_variables);
         }
      }

      [XmlIgnoreAttribute()]
      public bool HasVariables {
         get {
            return (m_variables.Count > 0);
         }
      }

      [XmlIgnoreAttribute()]
      public string UniqueName {
         get;
         private set;
      }

      /// <summary>
      /// Matches a $ followed by letters, digits or underscores, such as $abc_1; XMLDataNodeConfig
      /// uses it too.
      /// </summary>
      public static readonly Regex REGEX_VARIABLE_PATTERN = new Regex("\\$[a-zA-Z0-9_]+", RegexOptions.IgnoreCase);

      /// <summary>
      /// Compiles and caches the value path XPath expressions to be used when querying XML data
      /// stored in an XMLData.
      /// </summary>
      internal void Compile(XMLDataNodeConfig node) {

         // With FilterPath "items/item" and value path "title", the compiled path becomes
         // "items/item/title".
         string path = m_valuePath;
         if (!string.IsNullOrEmpty(node.FilterPath)) {
            path = string.Format("{0}/{1}", node.FilterPath, path);
         }

         if (!string.IsNullOrEmpty(path)) {
            m_compiledValuePath = null;
            try {
               m_compiledValuePath = s_doc.CreateNavigator().Compile(path);

               // process XSL variables ($abc) contained in queryPath
               MatchCollection matchList = REGEX_VARIABLE_PATTERN.Matches(path);
               if (matchList != null) {
                  foreach (Match m in matchList) {
                     // Names found here are appended to the same list the ValuePath setter fills.
                     m_variables.Add(m.Value.Substring(1));
                  }
               }
            } catch (Exception e) {
               LogHelper.log(e);
            }
         }
      }

      private string m_valuePath;
      private string m_namespace;
      private XPathExpression m_compiledValuePath;

      private List<string> m_variables = new List<string>();


      private static XmlDocument s_doc = new XmlDocument();

   }
}
