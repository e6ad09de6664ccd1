using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Util.Cache.XML {

   /// <summary>
   /// Represent data context variables for use by an XPath resolver.
   /// </summary>
   public class XMLDataContext {

      /// <summary>
      /// Set a variable value given the name, if the value is null, remove the variable.
      /// </summary>
      /// <param name="name">name of the variable</param>
      /// <param name="value">value of variable</param>
      public void setVariable(string name, object value) {
         if (!hasVariable(name)) {
            addVariable(name, value);
         }
         else if (value == null) {
            removeVariable(name);
         }
         else {
            m_variableMap[name] = value;
         }
      }

      /// <summary>
      /// Add a variable value given a name, if the variable already exists 
      /// ignore the call, if the value is null, remove the variable.
      /// </summary>
      /// <param name="name">name of the variable</param>
      /// <param name="value">value of variable</param>
      public void addVariable(string name, object value) {
         // An existing name is left unchanged; setVariable is the way to overwrite a value.
         if (value != null) {
            if (!(m_variableMap.ContainsKey(name))) {
               m_variableMap.Add(name, value);
            }
         }
         else {
            removeVariable(name);
         }
      }

      /// <summary>
      /// Remove the variable from the map.
      /// </summary>
      /// <param name="name">name of the variable to remove</param>
      public void removeVariable(string name) {
         if (m_variableMap.ContainsKey(name)) {
            m_variableMap.Remove(name);
         }
      }

      /// <summary>
      /// Check if the variable exists in the data context.
      /// </summary>
      /// <param name="name">name of the variable</param>
      public bool hasVariable(string name) {
         return m_variableMap.ContainsKey(name);
      }

      public IDictionary Variables {
         get {
            return m_variableMap;
         }
      }

      /// <summary>
      /// XOR of the value hashes, so order does not matter and two contexts with equal values hash
      /// the same. Values are never null because null values are never stored.
      /// </summary>
      public override int GetHashCode() {
         int hash = 37;
          foreach (string variableName in m_variableMap.Keys) {
             hash ^= m_variableMap[variableName].GetHashCode();
          }

         return hash;
      }

      public override bool Equals(Object obj) {
         return Equals(obj as XMLDataContext);
      }

      public bool Equals(XMLDataContext other) {
         if (other == null) {
            return false;
         }

         // Equal counts plus every key of the other context matching means both hold the same set
         // of names (compared without case) and equal values.
         if (m_variableMap.Count != other.m_variableMap.Count) {
            return false;
         }

         foreach (string variableName in other.m_variableMap.Keys) {
            if (!m_variableMap.ContainsKey(variableName) || !m_variableMap[variableName].Equals(other.m_variableMap[variableName])) {
               return false;
            }
         }

         return true;
      }

      private Dictionary<string, object> m_variableMap = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
   }
}
