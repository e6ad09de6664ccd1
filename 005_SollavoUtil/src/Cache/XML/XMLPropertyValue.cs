/*
 * Reads one property's values out of an XMLData instance, evaluating the property's compiled XPath
 * against each data node on demand and caching results in m_values as it goes. getValue returns
 * the value at a zero-based index, the node count for the path "nodeCount", or the whole cached
 * list when aggregating, and reports problems through an Error out parameter. After any exception
 * during evaluation, every later call returns DATA_ERROR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

using Sollavo.Util;
using Sollavo.Util.Logging;

namespace Sollavo.Util.Cache.XML {
   public class XMLPropertyValue {

      public XMLPropertyValue(XMLData xmlData, XMLProperty xmlProperty) {

         // The expression is cloned so that binding it to this data's context does not change the
         // compiled expression shared through the XMLProperty.
         m_xPathExpression = xmlProperty.CompiledValuePath.Clone();
         m_xmlData = xmlData;
         m_xmlProperty = xmlProperty;
         m_xPathExpression.SetContext(xmlData.Context);
      }

      public XMLProperty Property {
         get {
            return (m_xmlProperty);
         }
      }

      public string getValueAsString(int index, out XMLDataKey.Error error) {
         object objValue = getValue(index, out error);
         if (objValue != null) {
            return (objValue.ToString());
         }

         return (null);
      }

      public object getValue(int index, out XMLDataKey.Error error, bool aggregate = false) {
         error = XMLDataKey.Error.NO_ERROR;

         if (m_inError) {
            error = XMLDataKey.Error.DATA_ERROR;
            return (null);
         }
         if (index <= -1) {
            error = XMLDataKey.Error.INDEX_OUT_OF_RANGE_ERROR;
            return (null);
         }

         object objValue = null;

         // The data nodes are those of the node named by the property's Namespace.
         List<XPathNavigator> xDataNodeList = m_xmlData.getDataNodes(m_xmlProperty.Namespace, out error);
         if (error != XMLDataKey.Error.NO_ERROR) {
            return (null);
         }
         if (aggregate) {
            // Aggregating pushes the index past any cached count, so the whole set is walked or
            // the cached list is returned.
            index = int.MaxValue;
         }

         // see if we have the value at this index
         List<object> propertyValueList = m_values;
         int maxIndex = propertyValueList.Count - 1;
         // Once every value is cached, an index past the end is out of range; aggregating returns
         // the cache list itself, not a copy.
         if (m_hasAllValues && index > maxIndex) {
            if (aggregate) {
               objValue = propertyValueList;
            } else {
               error = XMLDataKey.Error.INDEX_OUT_OF_RANGE_ERROR;
            }
         } else if (index <= maxIndex) {
            objValue = propertyValueList[index];
         } else if (m_xmlProperty.ValuePath == "nodeCount") {
            objValue = xDataNodeList.Count;
         } else {
            // evaluate the value path against each data node until the index is reached
            try {
               int cindex = 0;
               bool found = false;
               // cindex counts values across all nodes, not nodes. Trace with node A yielding x
               // and y, node B yielding nothing, index 2: A caches x at 0 and y at 1, cindex is
               // raised to 2 after A, then B caches null at 2 and matches, so the result is null
               // with no error.
               foreach (XPathNavigator dataNode in xDataNodeList) {
                  if (!m_xmlProperty.IsScalar) {
                     XPathNodeIterator cxit = dataNode.Select(m_xPathExpression);
                     bool didMove = cxit.MoveNext();
                     if (!didMove) {
                        // Only positions past what was cached before this call are inserted, so a
                        // walk over earlier values does not duplicate them.
                        if (cindex > maxIndex)
                           propertyValueList.Insert(cindex, null);
                        if (cindex == index) { // return null
                           objValue = null;
                           found = true;
                        }
                     }
                     else {
                        do {
                           string value = cxit.Current.Value;
                           if (cindex > maxIndex)
                              propertyValueList.Insert(cindex, value);
                           if (cindex == index) {
                              objValue = value;
                              found = true;
                              break;
                           }

                           didMove = cxit.MoveNext();
                           if (didMove) {
                              cindex++;
                           }
                        } while (didMove);
                     }
                  } else {
                     // For a scalar property, Evaluate gives one result for the node at the
                     // requested index; the cache is replaced by that single value and marked
                     // complete.
                     if (cindex == index) {
                        found = true;
                        objValue = dataNode.Evaluate(m_xPathExpression);
                        if (maxIndex >= 0) {
                           propertyValueList.Clear();
                        }
                        propertyValueList.Add(objValue);
                        m_hasAllValues = true;
                        cindex++;
                     }
                  }
                  if (found || (cindex > index))
                     break;
                  else if (cindex < index)
                     cindex++;
               }
               // Walking every node without reaching the index means the cache now holds all
               // values.
               if (!found) {
                  m_hasAllValues = true;
                  if (aggregate) {
                     objValue = propertyValueList;
                     found = true;
                  }
               }
               if (!found && (cindex <= index)) {
                  error = XMLDataKey.Error.INDEX_OUT_OF_RANGE_ERROR;
               }
            } catch (Exception e) {
               // The flag makes the error stick, so later calls stop before evaluating again.
               m_inError = true;
               error = XMLDataKey.Error.DATA_ERROR;
               LogHelper.log(e);
            }
         }

         return (objValue);
      }

      private XMLProperty m_xmlProperty;
      private XMLData m_xmlData;
      private XPathExpression m_xPathExpression;
      private bool m_inError;
      private bool m_hasAllValues;

      /// <summary>
      /// Property values - 
      ///   values where index (i) is >= 0
      ///   
      ///   NOTE: if the property maps to a node set then the values
      ///   correspond to those maps as values per node in the set.
      /// </summary>
      private List<object> m_values = new List<object>();

   }
}
