/*
 * Identifies one set of cached XML data by a namespace plus a sorted set of named key values, and
 * carries a list of errors gathered while values are read for it. Equality and hashing look only
 * at the namespace and the key values, never at the errors. Because the keys are kept sorted, two
 * keys built from the same entries in any order compare equal and hash alike, so instances can
 * serve as dictionary keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Util.Cache.XML {

   public class XMLDataKey : IEquatable<XMLDataKey> {

      public enum Error {
         NO_ERROR = 0,
         NOT_FOUND = 1,
         NO_PERMISSION = 2,
         DATA_ERROR = 3,
         INDEX_OUT_OF_RANGE_ERROR = 4,
         NO_NODE_DATA_ERROR = 5,
         MISSING_NODE_CONFIG_ERROR = 6,
         NO_PROPERTY_DATA_ERROR = 7,
         MISSING_PROPERTY_CONFIG_ERROR = 8,
         MISSING_VARIABLE_ERROR = 9,
         MISSING_SOURCE_CONFIG_ERROR = 10,
         SERVER_ERROR = 99
      }

      /// <summary>
      /// The given entries are copied into a new SortedDictionary, so later changes to the caller's
      /// dictionary do not reach this key; a null argument gives an empty key set.
      /// </summary>
      public XMLDataKey(string dataNamespace, IDictionary<string, object> keys = null) {
         m_dataNamespace = dataNamespace;
         if (keys != null) {
            m_keyValueMap = new SortedDictionary<string, object>(keys);
         }
         else {
            m_keyValueMap = new SortedDictionary<string, object>();
         }
      }

      public string Namespace {
         get {
            return m_dataNamespace;
         }
      }

      /// <summary>
      /// Returns a fresh sorted copy on every call, so editing the result never changes this key;
      /// use AddKey for that.
      /// </summary>
      public IDictionary<string, object> Dictionary {
         get {
            return new SortedDictionary<string, object>(m_keyValueMap);
         }
      }

      public bool HasErrors {
         get {
            return (m_errors.Count > 0);
         }
      }

      /// <summary>
      /// Returns the live list itself; XMLDataProvider appends read errors to it directly.
      /// </summary>
      public List<XMLDataKey.Error> Errors {
         get {
            return (m_errors);
         }
      }

      /// <summary>
      /// Adds a new name or overwrites the value of an existing one.
      /// </summary>
      public void AddKey(string name, object value) {
         if (!m_keyValueMap.ContainsKey(name)) {
            m_keyValueMap.Add(name, value);
         }
         else {
            m_keyValueMap[name] = value;
         }
      }

      /// <summary>
      /// Only the values are hashed, not their names, and XOR ignores order: {a=1, b=2} and {b=2,
      /// a=1} give the same hash, matching what Equals treats as equal.
      /// </summary>
      public override int GetHashCode() {
         int hash = m_dataNamespace.GetHashCode();
         foreach (string keyName in m_keyValueMap.Keys) {
            hash ^= m_keyValueMap[keyName].GetHashCode();
         }

         return hash;
      }

      public override bool Equals(Object obj) {
         return Equals(obj as XMLDataKey);
      }

      public bool Equals(XMLDataKey other) {
         if (other == null) {
            return false;
         }

         if (m_dataNamespace != other.m_dataNamespace) {
            return false;
         }

         if (m_keyValueMap.Count != other.m_keyValueMap.Count) {
            return false;
         }

         foreach (string keyName in other.m_keyValueMap.Keys) {
            // object.Equals is used so that a null value on both sides counts as a match.
            if (!m_keyValueMap.ContainsKey(keyName) || !object.Equals(m_keyValueMap[keyName], other.m_keyValueMap[keyName])) {
               return false;
            }
         }

         return true;
      }

      private SortedDictionary<string, object> m_keyValueMap;
      private string m_dataNamespace = string.Empty;

      private List<XMLDataKey.Error> m_errors = new List<XMLDataKey.Error>();
   }
}
