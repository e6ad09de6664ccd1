using System;
using System.Collections.Generic;

namespace Sollavo.Util.Cache.XML {

   /// <summary>
   /// Represents an XML data provider where data is organized into a hierarchy and then
   /// queryable using data contexts and a data loader that can process keys and contexts to
   /// filter and retrieve specific XML data from a remote source.
   /// </summary>
   public class XMLDataProvider {

      /// <summary>
      /// Create an XML data provider for the given keys.
      /// The keys are processed by the XML data loader to retrieve the XML source data
      /// from a remote source.
      /// </summary>
      /// <param name="keys">name value key/pairs for querying the data source</param>
      public XMLDataProvider(IEnumerable<XMLDataKey> keys) {
         // All keys are loaded once, up front, from the shared cache; later lookups only read this
         // map.
         m_dataMap = XMLDataCache.getInstance().load(keys, true);
      }

      /// <summary>
      /// Get the XML data context of this provider
      /// </summary>
      public XMLDataContext Context {
         get {
            return (m_dataContext);
         }
         set {
            m_dataContext = value;
         }
      }

      /// <summary>
      /// Check if a property is valid given a namespace and property identifier
      /// </summary>
      /// <param name="propertyNamespace">namespace of the property</param>
      /// <param name="propertyName">identifier of the property within the namespace (or without if no namespace)</param>
      public bool isValidProperty(XMLDataKey dataKey, string propertyNamespace, string propertyName) {
         bool isValid = false;
         XMLData xmlData = findOrCreate(dataKey);
         if (xmlData != null) {
            isValid = xmlData.isValidProperty(propertyNamespace, propertyName);
         }

         return (isValid);
      }

      /// <summary>
      /// Get the property value from a namespace/identifier pair as a string value.
      /// </summary>
      /// <param name="propertyNamespace">namespace of the property</param>
      /// <param name="propertyName">identifier of the property within the namespace (or without if no namespace)</param>
      /// <param name="index">value is part of a set of values, this is zero-based index into the set, the default is zero</param>
      /// <returns>string value of the property value</returns>
      public string getValueAsString(XMLDataKey dataKey, string propertyNamespace, string propertyName, int index) {
         object objValue = getValue(dataKey, propertyNamespace, propertyName, index);
         if (objValue != null) {
            return (objValue.ToString());
         }

         return (null);
      }

      /// <summary>
      /// Get the property value from a namespace/identifier pair.
      /// </summary>
      /// <param name="propertyNamespace">namespace of the property</param>
      /// <param name="propertyName">identifier of the property within the namespace (or without if no namespace)</param>
      /// <param name="index">value is part of a set of values, this is zero-based index into the set, the default is zero</param>
      /// <param name="aggregate">optional flag used to collect all the values into a List value instance, other null is returned</param>
      public object getValue(XMLDataKey dataKey, string propertyNamespace, string propertyName, int index, bool aggregate = false) {
         object objValue = null;

         XMLData xmlData = findOrCreate(dataKey);
         if (xmlData != null) {
            XMLPropertyValue propertyValue = xmlData.getPropertyValue(propertyNamespace, propertyName);
            if (propertyValue != null) {

               XMLDataKey.Error error = XMLDataKey.Error.NO_ERROR;
               // A failed read adds its error to the caller's key, and the value stays null.
               objValue = propertyValue.getValue(index, out error, aggregate);
               if (error != XMLDataKey.Error.NO_ERROR) {
                  dataKey.Errors.Add(error);
               }
            }
         }

         return (objValue);
      }

      private XMLData findOrCreate(XMLDataKey dataKey) {
         XMLData xmlData = null;

         // Each (key, context) pair gets its own clone, so the cached original is never bound to a
         // context. Swapping Context later gives new clones, and the earlier ones stay in the map.
         Tuple<XMLDataKey, XMLDataContext> keyPair = Tuple.Create(dataKey, m_dataContext);
         if (!m_instanceDataMap.TryGetValue(keyPair, out xmlData)) {
            XMLData xmlDataClone = null;
            // A key that was not loaded gives null, and the callers then return false or null.
            if (m_dataMap.TryGetValue(dataKey, out xmlDataClone)) {
               xmlData = xmlDataClone.Clone();
               xmlData.setContext(m_dataContext);

               m_instanceDataMap.Add(keyPair, xmlData);
            }
         }
         return xmlData;
      }

      private IDictionary<XMLDataKey, XMLData> m_dataMap;
      private XMLDataContext m_dataContext;

      private Dictionary<Tuple<XMLDataKey, XMLDataContext>, XMLData> m_instanceDataMap = new Dictionary<Tuple<XMLDataKey, XMLDataContext>, XMLData>();
   }
}
