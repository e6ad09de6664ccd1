/*
 * A dictionary of method definitions with two linear searches over its values; neither search uses
 * the dictionary keys. findDataDefinitionSet matches a name against MethodName, Alias, DisplayName
 * or Namespace, ignoring case. findDataDefinitionSetByNamespace matches Namespace only. Both
 * return the first hit in enumeration order, or null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    public class ApiMethodDefinitionSet : Dictionary<string, ApiMethodDefinition>
    {
        public ApiMethodDefinitionSet(int capacity)
            : base(capacity)
        {
        }

        public ApiMethodDefinitionSet()
        { 
        }

        public ApiMethodDefinition findDataDefinitionSet(String methodName)
        {
            ApiMethodDefinition definitionSet = null;

            foreach (ApiMethodDefinition set in this.Values)
            {
                // All four tests are effectively joined by ||. Reading DisplayName falls back to
                // and caches the namespace, so a definition without a display name can also match
                // here by namespace.
                if (set.MethodName.Equals(methodName, StringComparison.InvariantCultureIgnoreCase)
                    || (!String.IsNullOrEmpty(set.Alias)
                    && set.Alias.Equals(methodName, StringComparison.InvariantCultureIgnoreCase)
                    || (!String.IsNullOrEmpty(set.DisplayName) 
                    && set.DisplayName.Equals(methodName, StringComparison.InvariantCultureIgnoreCase))
                    || (!String.IsNullOrEmpty(set.Namespace) 
                    && set.Namespace.Equals(methodName, StringComparison.InvariantCultureIgnoreCase))))
                {
                    definitionSet = set;
                    break;
                }
            }

            return definitionSet;
        }

        public ApiMethodDefinition findDataDefinitionSetByNamespace(String namespaceName)
        {
            ApiMethodDefinition definitionSet = null;

            foreach (ApiMethodDefinition set in this.Values)
            {
                if (!String.IsNullOrEmpty(set.Namespace)
                    && set.Namespace.Equals(namespaceName, StringComparison.InvariantCultureIgnoreCase))
                {
                    definitionSet = set;
                    break;
                }
            }

            return definitionSet;
        }
    }
}
