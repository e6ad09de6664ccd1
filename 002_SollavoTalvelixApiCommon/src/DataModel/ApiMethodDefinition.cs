/*
 * Groups the data definitions available to one API method, keyed by DataType, and chooses which of
 * them should serve a query. The XML loader fills the map through DataDefinitions. The
 * findDataDefinition overloads then pick a definition by data type name, by a query item's
 * identifiers, or by namespace or alias. When identifiers fit several definitions, the search
 * first narrows to those that support exactly the supplied identifier types. It then prefers the
 * definition whose DataType equals DefaultDefinitionNamespace, and after that the lowest Priority
 * from 1 to 99.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Sollavo.Util.Properties;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    public class ApiMethodDefinition : BaseElement
    {
        /// <summary>
        /// Names the identifier type whose value is a DataType itself. A query carrying it can
        /// select a definition outright.
        /// </summary>
        public const String ID_TYPE_DATATYPE = "DATATYPE";

        private String m_methodName;
        private String m_alias;
        private String m_namespace;
        private String m_defaultDefinitionNamespace;

        /// <summary>
        /// Uses the default comparer, so DataType keys are case-sensitive here.
        /// </summary>
        private Dictionary<String, ApiDataDefinition> m_dataDefinitions = new Dictionary<String, ApiDataDefinition>();
        private String m_displayName;
        private String m_description;
        private String m_codeName;
        private DataType m_updateType;
        /// <summary>
        /// Defaults to "Data" and is overwritten whenever UpdateType is assigned.
        /// </summary>
        private String m_updateDataType = "Data";

        public ApiMethodDefinition()
        {
        }

        public ApiDataDefinition findDataDefinition(String searchString)
        {
            ApiDataDefinition legacyDefinition = null;
            ApiDataDefinition namespaceDefinition = null;

            foreach (ApiDataDefinition definition in m_dataDefinitions.Values)
            {
                // An exact DataType match, ignoring case, wins at once. Otherwise the result is
                // the last definition, in enumeration order, that supports searchString as an
                // identifier type, or null if none does.
                if (String.Compare(definition.DataType, searchString, true) == 0)
                {
                    namespaceDefinition = definition;
                    break;
                }

                if (definition.supportsIdentifierType(searchString))
                {
                    legacyDefinition = definition;
                }
            }

            if (namespaceDefinition != null)
            {
                return namespaceDefinition;
            }

            return legacyDefinition;
        }

        public ApiDataDefinition findDataDefinition(QueryItem item)
        {
            Dictionary<String, String> supportIdsFound = new Dictionary<string, string>();

            String identifierType;
            String identifierValue;

            foreach (ItemIdentifier itemId in item.Identifiers)
            {
                // Types are upper-cased and only the first value of each type is kept, so
                // identifiers of type "abc" and "ABC" count as one.
                identifierType = itemId.Type.ToUpper();
                identifierValue = itemId.Value;

                if (!supportIdsFound.ContainsKey(identifierType))
                {
                    supportIdsFound.Add(identifierType, identifierValue);
                }
            }

            return findDataDefinition(supportIdsFound);
        }

        public ApiDataDefinition findDataDefinition(Dictionary<String, String> identifiers)
        {
            ApiDataDefinition definition = null;
            List<ApiDataDefinition> multipleDataDefinitionIds = new List<ApiDataDefinition>();
            bool hasMatchingSupportingIdentifiers;
            bool containsDataTypeIdentifier;

            foreach (ApiDataDefinition dataDefinition in m_dataDefinitions.Values)
            {
                // A definition qualifies only if it supports every supplied identifier type. One
                // unsupported type rules it out, and an empty map qualifies no definition at all.
                hasMatchingSupportingIdentifiers = false;
                containsDataTypeIdentifier = false;

                foreach (String itemId in identifiers.Keys)
                {
                    String supportingId = identifiers[itemId];

                    if (dataDefinition.supportsIdentifierType(itemId))
                    {
                        hasMatchingSupportingIdentifiers = true;

                        // A DATATYPE identifier whose value equals this definition's DataType
                        // picks the definition immediately, skipping every tie-break.
                        if ((itemId.Equals(ID_TYPE_DATATYPE, StringComparison.InvariantCultureIgnoreCase))
                            && (supportingId.Equals(dataDefinition.DataType, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            containsDataTypeIdentifier = true;
                        }
                    }
                    else
                    {
                        hasMatchingSupportingIdentifiers = false;
                        break;
                    }
                }

                if (hasMatchingSupportingIdentifiers)
                {
                    if (containsDataTypeIdentifier)
                    {
                        return dataDefinition;
                    }
                    else
                    {
                        multipleDataDefinitionIds.Add(dataDefinition);
                    }
                }
            }

            // Tie-breaks apply only when more than one definition qualified.
            if (multipleDataDefinitionIds.Count > 1)
            {
                List<ApiDataDefinition> exactMatchDataDefinitions = new List<ApiDataDefinition>();
                // ContainsKey uses the map's own comparer. Keys built by the QueryItem overload
                // are upper case and so match "DATATYPE".
                bool identifiersContainDataType = identifiers.ContainsKey(ID_TYPE_DATATYPE);

                foreach (ApiDataDefinition dataDefinition in multipleDataDefinitionIds)
                {
                    Int32 identifiersSupported = dataDefinition.IdentifierTypes.Count;

                    if (!identifiersContainDataType 
                        && dataDefinition.IdentifierTypes.ContainsKey(ID_TYPE_DATATYPE))
                    {
                        // DATATYPE support is not counted when the query did not send it. Example:
                        // for supplied types {A, B}, a definition supporting A, B and DATATYPE
                        // counts 3 - 1 = 2 and fits exactly, while one supporting A, B and C
                        // counts 3 and does not.
                        identifiersSupported--;
                    }
                    
                    if (identifiersSupported == identifiers.Count)
                    {
                        exactMatchDataDefinitions.Add(dataDefinition);
                    }
                }

                if (exactMatchDataDefinitions.Count > 1)
                {
                    // Among several exact fits, the default definition is preferred, and failing
                    // that the top priority one.
                    definition = retrieveDefaultDefinition(exactMatchDataDefinitions);

                    if (definition == null)
                    {
                        definition = retrieveTopPriorityDefinition(exactMatchDataDefinitions);
                    }
                }
                else if (exactMatchDataDefinitions.Count == 1)
                {
                    definition = exactMatchDataDefinitions[0];
                }
                else
                {
                    // When nothing fits exactly, the same tie-breaks run over all candidates. The
                    // result can still be null if no candidate is the default and none has a
                    // priority from 1 to 99.
                    definition = retrieveDefaultDefinition(multipleDataDefinitionIds);

                    if (definition == null)
                    {
                        definition = retrieveTopPriorityDefinition(multipleDataDefinitionIds);
                    }
                }
            }
            else if (multipleDataDefinitionIds.Count == 1)
            {
                definition = multipleDataDefinitionIds[0];
            }

            return definition;
        }

        public ApiDataDefinition findDataDefinitionByNamespace(String namespaceName)
        {
            ApiDataDefinition definition = null;

            foreach (ApiDataDefinition dataDefinition in m_dataDefinitions.Values)
            {
                // && binds tighter than ||, so this matches either Namespace or NamespaceAlias,
                // each ignoring case. The first match in enumeration order is returned.
                if (!String.IsNullOrEmpty(dataDefinition.Namespace) 
                    && String.Compare(dataDefinition.Namespace, namespaceName, true) == 0
                    || !String.IsNullOrEmpty(dataDefinition.NamespaceAlias) 
                    && String.Compare(dataDefinition.NamespaceAlias, namespaceName, true) == 0)
                {
                    definition = dataDefinition;
                    break;
                }
            }

            return definition;
        }

        #region Private Members

        private ApiDataDefinition retrieveDefaultDefinition(List<ApiDataDefinition> definitions)
        {
            ApiDataDefinition definition = null;

            foreach (ApiDataDefinition dataDefinition in definitions)
            {
                // DataType, not Namespace, is compared against DefaultDefinitionNamespace,
                // ignoring case. The first match in list order wins.
                if (String.Compare(dataDefinition.DataType, DefaultDefinitionNamespace, true) == 0)
                {
                    definition = dataDefinition;
                    break;
                }
            }

            return definition;
        }

        private ApiDataDefinition retrieveTopPriorityDefinition(List<ApiDataDefinition> definitions)
        {
            ApiDataDefinition definition = null;

            // Scans priorities from 1 up to 99. For priorities {3, 1, 1}, the first definition
            // with 1 is returned. A priority of 0, a negative one or one of 100 or more is never
            // chosen.
            for (int i = 1; i < 100; i++)
            {
                foreach (ApiDataDefinition dataDefinition in definitions)
                {
                    if (dataDefinition.Priority == i)
                    {
                        definition = dataDefinition;
                        break;
                    }
                }

                if (definition != null)
                {
                    break;
                }
            }
            
            return definition;
        }
        #endregion

        #region Xml Properties

        [XmlAttribute("method")]
        public String MethodName
        {
            get { return m_methodName; }
            set { m_methodName = value; }
        }

        [XmlAttribute("namespace")]
        public String Namespace
        {
            get { return m_namespace; }
            set { m_namespace = value; }
        }

        [XmlAttribute("alias")]
        public String Alias
        {
            get { return m_alias; }
            set { m_alias = value; }
        }

        [XmlAttribute("codeName")]
        public String CodeName
        {
            get
            {
                if (String.IsNullOrEmpty(m_codeName))
                {
                    // Derived from the method name with spaces removed and then cached.
                    m_codeName = m_methodName.Replace(" ", "");
                }

                return m_codeName;
            }
            set { m_codeName = value; }
        }

        [XmlAttribute("displayName")]
        public String DisplayName
        {
            get
            {
                if (String.IsNullOrEmpty(m_displayName))
                {
                    // Falls back to the namespace, not the method name, and caches it.
                    m_displayName = m_namespace;
                }

                return m_displayName;
            }
            set { m_displayName = value; }
        }

        [XmlAttribute("description")]
        public String Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        [XmlAttribute("updateType")]
        public DataType UpdateType
        {
            get { return m_updateType; }
            set 
            { 
                m_updateType = value;
                // Setting UpdateType overwrites UpdateDataType with the enum name, so whichever of
                // the two is assigned last decides UpdateDataType.
                m_updateDataType = m_updateType.ToString();
            }
        }

        [XmlAttribute("updateDataType")]
        public String UpdateDataType
        {
            get { return m_updateDataType; }
            set { m_updateDataType = value; }
        }

        [XmlAttribute("defaultDefinitionNamespace")]
        public String DefaultDefinitionNamespace
        {
            get { return m_defaultDefinitionNamespace; }
            set { m_defaultDefinitionNamespace = value; }
        }

        [XmlElement("DataDefinition")]
        public ApiDataDefinition[] DataDefinitions
        {
            get
            {
                // A snapshot array in the dictionary's enumeration order.
                ApiDataDefinition[] array = new ApiDataDefinition[m_dataDefinitions.Count];
                int index = 0;

                foreach (ApiDataDefinition dd in m_dataDefinitions.Values)
                {
                    array[index] = dd;
                    index++;
                }

                return array;
            }
            set
            {
                // Replaces the whole map, and a null array leaves it empty. Add throws if two
                // definitions share a DataType (compared case-sensitively) or if a DataType is
                // null.
                m_dataDefinitions = new Dictionary<String, ApiDataDefinition>();

                if (value != null)
                {
                    for (int index = 0; index < value.Length; index++)
                    {
                        ApiDataDefinition dd = value[index];
                        m_dataDefinitions.Add(dd.DataType, dd);
                    }
                }
            }
        }
        #endregion
    }
}
