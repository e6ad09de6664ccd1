/*
 * Describes one node of an XML source as read by XmlSerializer: an XPath for the node's data, a
 * filter path that XMLProperty.Compile puts in front of each property path, a sort path, sort
 * order and sort type, and the node's named properties. Compile turns the path strings into cached
 * XPathExpression objects and records the $variables found in the node path; XMLDataSourceConfig
 * calls it when its Nodes are set. getSortComparer builds an IComparer for the DateTime and Search
 * sort types, taking the search text for Search from a dynamic XSL context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using System.Linq;


using Sollavo.Util;
using Sollavo.Util.Logging;

namespace Sollavo.Util.Cache.XML {

   public class XMLDataNodeConfig {

      public enum SortDataType {
         String,
         Number,
         DateTime,
         Search
      };

      /// <summary>
      /// Base comparer that reports every pair as equal; subclasses override Compare and use
      /// SortOrder to flip the sign for Descending.
      /// </summary>
      public abstract class XMLNodeComparer : IComparer {
         public XmlSortOrder SortOrder {
            get;
            set;
         }

         public virtual int Compare(object x, object y) {
            return 0;
         }
      }

      private class DateTimeComparer : XMLNodeComparer {
         public override int Compare(object x, object y) {
            DateTime x_dt = DateTime.MinValue;
            DateTime y_dt = DateTime.MinValue;
            // If either value does not parse as a DateTime, the pair counts as equal (0), so
            // unparsable values get no defined position relative to the others.
            if (DateTime.TryParse(x.ToString(), out x_dt) && DateTime.TryParse(y.ToString(), out y_dt)) {
               int comparison = x_dt.CompareTo(y_dt);

               return (SortOrder == XmlSortOrder.Ascending ? comparison : -comparison);
            }

            return 0;
         }
      }

      private class SearchComparer : XMLNodeComparer {
         /// <summary>
         /// This property hides the base SortOrder; Compare reads this one, and getSortComparer
         /// sets it through a SearchComparer-typed reference, so the value it sets is the one
         /// Compare uses.
         /// </summary>
         public XmlSortOrder SortOrder {
            get;
            set;
         }

         public string SearchCode {
            get;
            internal set;
         }

         /// <summary>
         /// Strings that begin with SearchCode (ignoring case) sort ahead of those that don't, and
         /// otherwise fall back to string.CompareTo. Example with SearchCode "ab": "Abc" against
         /// "xab" gives indexes 0 and 1, so the result is -1. A null SearchCode counts as empty,
         /// which puts both indexes at 0 and leaves plain string order; any argument that is not a
         /// string yields 0.
         /// </summary>
         public override int Compare(object x, object y) {
            int comparison = 0;
            string x_str = x as string;
            string y_str = y as string;
            if ((x_str != null) && (y_str != null)) {
               int x_index = x_str.IndexOf(SearchCode ?? string.Empty, StringComparison.OrdinalIgnoreCase);
               int y_index = y_str.IndexOf(SearchCode ?? string.Empty, StringComparison.OrdinalIgnoreCase);
               if ((x_index == 0) && (y_index != 0)) {
                  comparison = -1;
               } else if ((y_index == 0) && (x_index != 0)) {
                  comparison = 1;
               } else {
                  comparison = x_str.CompareTo(y_str);
               }
            }

            return (SortOrder == XmlSortOrder.Ascending ? comparison : -comparison);
         }
      }

      public XMLDataNodeConfig() {

      }


      /// <summary>
      /// Used as the key in the source's node map and assigned as the Namespace of each of this
      /// node's properties.
      /// </summary>
      [XmlAttribute]
      public string Name {
         get;
         set;
      }

      [XmlElement]
      public string Path {
         get {
            return m_path;
         }
         set {
            m_path = value;
         }
      }

      [XmlElement]
      public string FilterPath {
         get {
            return m_filterPath;
         }
         set {
            m_filterPath = value;
         }
      }

      [XmlElement]
      public string SortPath {
         get {
            return m_sortPath;
         }
         set {
            m_sortPath = value;
         }
      }

      /// <summary>
      /// Sort result order: 
      ///   Ascending (default), or
      ///   Descending
      /// </summary>
      [XmlElement]
      public string SortOrderPath {
         get {
            return m_sortOrder;
         }
         set {
            m_sortOrder = value;
         }
      }

      /// <summary>
      /// Sort result type:
      ///   String (default), Number, DateTime and Search
      /// </summary>
      [XmlElement]
      public XMLDataNodeConfig.SortDataType SortType {
         get {
            return m_sortType;
         }
         set {
            m_sortType = value;
         }
      }

      /// <summary>
      /// Properties are held in a SortedDictionary keyed by name without regard to case, so the
      /// getter returns them in name order; a repeated name in the setter makes
      /// SortedDictionary.Add throw ArgumentException.
      /// </summary>
      [XmlArray("Properties")]
      [XmlArrayItem("Property")]
      public XMLProperty[] Properties {
         get {
            return m_xmlPropertyMap.Values.ToArray();
         }
         set {
            m_xmlPropertyMap.Clear();
            if (value != null) {
               foreach (XMLProperty xmlProperty in value) {
                  m_xmlPropertyMap.Add(xmlProperty.Name, xmlProperty);
               }
            }
         }
      }

      [XmlIgnoreAttribute()]
      public XPathExpression CompiledPath {
         get {
            return (m_compiledValuePath);
         }
      }

      [XmlIgnoreAttribute()]
      public XPathExpression CompiledSortPath {
         get {
            return (m_compiledSortPath);
         }
      }

      [XmlIgnoreAttribute()]
      public System.Xml.XPath.XPathExpression CompiledSortOrder {
         get {
            return m_compiledSortOrder;
         }
      }

      /// <summary>
      /// Returns null for the String and Number sort types, since only DateTime and Search have a
      /// case here.
      /// </summary>
      public XMLNodeComparer getSortComparer(XSLDynamicContext context, XmlSortOrder sortOrder) {
         XMLNodeComparer comparer = null;
         switch (m_sortType) {
            case SortDataType.DateTime: {
                  comparer = new DateTimeComparer { SortOrder = sortOrder };
                  break;
               }

            case SortDataType.Search: {
                  SearchComparer searchComparer = new SearchComparer { SortOrder = sortOrder };

                  // Only the first sort variable is used, as the search text; if the context lacks
                  // it, SearchCode stays null and the comparer falls back to plain string order.
                  if ((m_sortVariables != null) && (m_sortVariables.Length > 0) && (context.HasVariable(m_sortVariables[0]))) {
                     XSLDynamicContext.DynamicVariable searchCode = context.ResolveVariable(null, m_sortVariables[0]) as XSLDynamicContext.DynamicVariable;
                     searchComparer.SearchCode = searchCode.Value.ToString();
                  }

                  comparer = searchComparer;
                  break;
               }
         }

         return (comparer);
      }

      [XmlArray("SortVariables")]
      [XmlArrayItem("SortVariable")]
      public string[] SortVariables {
         get {
            return m_sortVariables;
         }
         set {
            m_sortVariables = value;
         }
      }

      /// <summary>
      /// Unlike the Properties setter, a repeated name is skipped quietly, keeping the first
      /// property.
      /// </summary>
      public void AddProperty(XMLProperty property) {
         if (!m_xmlPropertyMap.ContainsKey(property.Name)) {
            m_xmlPropertyMap.Add(property.Name, property);
         }
      }

      public XMLProperty FindProperty(string name) {
         XMLProperty xProperty = null;

         m_xmlPropertyMap.TryGetValue(name, out xProperty);

         return (xProperty);
      }

      /// <summary>
      /// Filled by Compile with the $variable names found in Path, without the leading $.
      /// </summary>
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
      
      /// <summary>
      /// Compiles and caches the node path, sort path and sort order XPath expressions.
      /// </summary>
      public void Compile() {

         // The cached expressions are reset first, so a path that is empty or fails to compile
         // leaves null behind rather than an earlier expression.
         m_compiledValuePath = null;
         m_compiledSortPath = null;
         m_compiledSortOrder = null;

         string path = Path;
         if (!string.IsNullOrEmpty(path)) {
            try {
               // The shared empty document only provides a navigator to compile with; compiling
               // parses the expression without evaluating it against any data.
               m_compiledValuePath = s_doc.CreateNavigator().Compile(path);

               // process XSL variables ($abc) contained in queryPath
               MatchCollection matchList = XMLProperty.REGEX_VARIABLE_PATTERN.Matches(path);
               // Substring(1) drops the leading $, so a path such as item[@id=$code] records
               // "code".
               if (matchList != null) {
                  foreach (Match m in matchList) {
                     m_variables.Add(m.Value.Substring(1));
                  }
               }
            }
            catch (Exception e) {
               // Compile errors are logged and swallowed, leaving the matching compiled field
               // null.
               LogHelper.log(e);
            }
         }

         string sortPath = SortPath;
         if (!string.IsNullOrEmpty(sortPath)) {
            try {
               m_compiledSortPath = s_doc.CreateNavigator().Compile(sortPath);
            }
            catch (Exception e) {
               LogHelper.log(e);
            }
         }

         // The default "Ascending" set on the field is compiled like any other SortOrderPath
         // value.
         string sortOrder = SortOrderPath;
         if (!string.IsNullOrEmpty(sortOrder)) {
            try {
               m_compiledSortOrder = s_doc.CreateNavigator().Compile(sortOrder);
            }
            catch (Exception e) {
               LogHelper.log(e);
            }
         }
      }

      private string m_path;
      private string m_filterPath;
      private string m_sortPath;
      private XMLDataNodeConfig.SortDataType m_sortType;
      private string[] m_sortVariables;
      private XPathExpression m_compiledValuePath;
      private XPathExpression m_compiledSortPath;
      private XPathExpression m_compiledSortOrder;

      /// <summary>
      /// Holds the enum name "Ascending" until the serializer or a caller replaces it.
      /// </summary>
      private string m_sortOrder = XmlSortOrder.Ascending.ToString();

      private List<string> m_variables = new List<string>();

      private SortedDictionary<string, XMLProperty> m_xmlPropertyMap = new SortedDictionary<string, XMLProperty>(StringComparer.OrdinalIgnoreCase);

      /// <summary>
      /// Shared by every node config; it holds no data and serves only to supply navigators for
      /// compiling.
      /// </summary>
      private static XmlDocument s_doc = new XmlDocument();

   }
}
