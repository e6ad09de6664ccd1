/*
 * Holds one data definition read from XML: its data type, namespace, ranking limits and the
 * properties it exposes. Once the XML is loaded, callers assign the XmlIgnore setters for
 * identifiers, property definitions, groups, date restrictions, modifiers and filters. Each of
 * these setters walks every ApiProperty in Properties and links it to the matching shared objects
 * by name. Properties must therefore be set before any of them runs, and IdentifierNames must be
 * set before ApiIdentifiers. The identifier map that ApiIdentifiers fills then drives
 * SupportsRanking, SupportedIdentifiers and supportsIdentifierType.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sollavo.Util.Properties;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    public class ApiDataDefinition : BaseElement
    {
        private ApiPropertyList m_properties;
        private PropertyDefinitionList<PropertyDefinition> m_definitions;
        private String m_type = "INSTRUMENT";
        private String m_namespace = "Instrument";
        private String m_namespaceAlias;
        private String[] m_identifierNames;
        /// <summary>
        /// Keyed by identifier type name, ignoring case, so a lookup for "price" finds an entry
        /// added as "PRICE". Only the ApiIdentifiers setter fills it.
        /// </summary>
        private Dictionary<String, ApiIdentifier> m_identifierTypes = new Dictionary<String, ApiIdentifier>(StringComparer.OrdinalIgnoreCase);
        private String m_displayName;
        private String m_description;
        private String m_codeName;
        /// <summary>
        /// Default ranking limits. Any RankMaximum read with -1 is replaced by m_maxRank as
        /// RankMaximumForXml is assigned.
        /// </summary>
        private int m_maxRank = 20;
        private int m_defaultRankRange = 20;
        private int m_maxRankRange = 1000;
        private String[] m_groupNames;
        private int m_priority;
        private PropertyGroupList m_propertyGroups;
        /// <summary>
        /// Holds rank maximums keyed by RankType, filled from the XML array by RankMaximumForXml.
        /// </summary>
        private RankMaximumSet m_rankMaximums = new RankMaximumSet();
        private bool m_xsdSharedElement = true;
        private bool m_autoAddProperties;
        private bool m_sortByDisplayName;
        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        private string m_preserveApiDataTypeAsList = String.Empty;

        public ApiDataDefinition()
        {
        }

        [XmlAttribute("dataType")]
        public String DataType
        {
            get { return m_type; }
            set { m_type = value; }
        }

        [XmlAttribute("namespace")]
        public String Namespace
        {
            get { return m_namespace; }
            set { m_namespace = value; }
        }

        [XmlAttribute("namespaceAlias")]
        public String NamespaceAlias
        {
            get { return m_namespaceAlias; }
            set { m_namespaceAlias = value; }
        }

        [XmlAttribute("preserveApiDataTypeAsList")]
        public string PreserveApiDataTypeAsList
        {
            get { return m_preserveApiDataTypeAsList; }
            set { m_preserveApiDataTypeAsList = value; }
        }

        [XmlAttribute("codeName")]
        public String CodeName
        {
            get
            {
                // Derived from the namespace with spaces removed and then cached, so "Fixed
                // Income" gives "FixedIncome". Once a value is cached, a later Namespace change
                // does not alter it.
                if (String.IsNullOrEmpty(m_codeName))
                {
                    m_codeName = m_namespace.Replace(" ", "");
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
                // Falls back to the namespace and caches it, so an unset display name reads as
                // "Instrument" by default.
                if (String.IsNullOrEmpty(m_displayName))
                {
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

        [XmlAttribute("maxRank")]
        public int MaxRank
        {
            get { return m_maxRank; }
            set { m_maxRank = value; }
        }

        [XmlAttribute("defaultRankRange")]
        public int DefaultRankRange
        {
            get { return m_defaultRankRange; }
            set { m_defaultRankRange = value; }
        }

        [XmlAttribute("maxRankRange")]
        public int MaxRankRange
        {
            get { return m_maxRankRange; }
            set { m_maxRankRange = value; }
        }

        [XmlAttribute("priority")]
        public int Priority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        [XmlAttribute("xsdSharedElement")]
        public bool XsdSharedElement
        {
            get { return m_xsdSharedElement; }
            set { m_xsdSharedElement = value; }
        }

        [XmlAttribute("autoAddProperties")]
        public bool AutoAddProperties
        {
            get { return m_autoAddProperties; }
            set { m_autoAddProperties = value; }
        }

        [XmlAttribute("sortByDisplayName")]
        public bool SortByDisplayName
        {
            get { return m_sortByDisplayName; }
            set { m_sortByDisplayName = value; }
        }

        [XmlIgnore]
        public bool SupportsRanking
        {
            get 
            {
                // Becomes true as soon as one resolved identifier supports ranking. It stays false
                // when ApiIdentifiers has not been assigned or resolved nothing.
                bool supported = false;

                foreach (ApiIdentifier identifierType in m_identifierTypes.Values)
                {
                    if (identifierType.SupportsRanking)
                    {
                        supported = true;
                        break;
                    }
                }

                return supported;
            }
        }
        
        [XmlIgnore]
        public PropertyDefinitionList<PropertyDefinition> PropertyDefinitions
        {
            get { return m_definitions; }
            set
            {
                // Links each property to a definition in the assigned list, and this setter also
                // grows that list.
                m_definitions = value;

                PropertyDefinition prop;

                foreach (ApiProperty property in m_properties.Values)
                {
                    // The namespaced name is tried first, so a namespace-specific definition takes
                    // precedence over a shared plain one.
                    prop = m_definitions.Find(property.NameWithNamespace);

                    if (prop == null)
                    {
                        prop = m_definitions.Find(property.Name);

                        if (prop == null)
                        {
                            // When neither name matches, the property builds its own definition,
                            // which is added to the list so that later lookups find it.
                            prop = property.createPropertyDefinition();
                            m_definitions.Add(prop);
                        }
                        else
                        {
                            // When the match was only by plain name, a property that has a
                            // namespace gets a namespaced copy added to the list, leaving the
                            // shared definition untouched. A property without a namespace uses the
                            // shared definition directly.
                            if (!String.IsNullOrEmpty(property.Namespace))
                            {
                                prop = property.clonePropertyDefinition(prop);
                                m_definitions.Add(prop);
                            }
                        }
                    }

                    property.PropertyDefinition = prop;
                }

                // The display-name sort runs only after every property has its definition.
                if (m_properties != null && SortByDisplayName)
                {
                    m_properties.SortItemsByDisplayName();
                }
            }
        }

        [XmlIgnore]
        public PropertyGroupList PropertyGroups
        {
            get { return m_propertyGroups; }
            set
            {
                m_propertyGroups = value;
                PropertyGroupList groups;
                PropertyGroup group;

                foreach (ApiProperty property in m_properties.Values)
                {
                    // Each property gets a fresh list, and group names that are not in the
                    // assigned list are skipped.
                    groups = new PropertyGroupList();

                    if (property.GroupNames != null)
                    {
                        foreach (String groupName in property.GroupNames)
                        {
                            group = m_propertyGroups.Find(groupName);
                            if (group != null)
                            {
                                groups.Add(group);
                            }
                        }
                    }

                    // With no group resolved, the property falls back to the default group. If
                    // there is no default either, it gets an empty list, never null.
                    if (groups.Count == 0 && m_propertyGroups.DefaultGroup != null)
                    {
                        groups.Add(m_propertyGroups.DefaultGroup);
                    }

                    property.Groups = groups;
                }
            }
        }

        [XmlIgnore]
        public ApiIdentifierList ApiIdentifiers
        {
            set
            {
                // Resolves IdentifierNames against the given list. Nothing happens when either
                // side is null.
                if (m_identifierNames != null && value != null)
                {
                    ApiIdentifier identifier;

                    foreach (String identifierName in m_identifierNames)
                    {
                        // Names not found in the list are skipped silently.
                        identifier = value.Find(identifierName);

                        if (identifier != null)
                        {
                            // Each definition stores its own clone. Dictionary.Add throws
                            // ArgumentException if IdentifierNames repeats a name in any casing.
                            m_identifierTypes.Add(identifierName, identifier.Clone());
                        }
                    }
                }
            }
        }

        [XmlIgnore]
        public ApiIdentifierList SupportedIdentifiers
        {
            get
            {
                // A new list is built on each read, but it holds the same clone instances as
                // IdentifierTypes.
                ApiIdentifierList list = new ApiIdentifierList();

                foreach (ApiIdentifier identifier in m_identifierTypes.Values)
                {
                    list.Add(identifier);
                }

                return list;
            }
        }

        [XmlIgnore]
        public DateRestrictionSetList DateRestrictions
        {
            set
            {
                DateRestrictionSet dateRestriction;

                foreach (ApiProperty property in m_properties.Values)
                {
                    // A property keeps whatever DateRestriction it already had when it has no
                    // restriction name or the name is not found.
                    if (!String.IsNullOrEmpty(property.DateRestrictionName))
                    {
                        dateRestriction = value.Find(property.DateRestrictionName);

                        if (dateRestriction != null)
                        {
                            property.DateRestriction = dateRestriction;
                        }
                    }
                }
            }
        }

        [XmlIgnore]
        public Dictionary<String, ApiIdentifier> IdentifierTypes
        {
            get { return m_identifierTypes; }
        }

        [XmlIgnore]
        public PropertyModifierList PropertyModifiers
        {
            set 
            {
                PropertyModifierList modifierList;
                PropertyModifier modifier, modifierClone;

                foreach (ApiProperty property in m_properties.Values)
                {
                    // Each property gets a fresh list, and modifier names not found in the
                    // assigned list are dropped.
                    modifierList = new PropertyModifierList();

                    if (property.ApplicableModifierNames != null)
                    {
                        foreach (ApplicablePropertyModifier appliedModifier in property.ApplicableModifierNames)
                        {
                            modifier = value.Find(appliedModifier.Name);

                            if (modifier != null)
                            {
                                // Ranged or metric-date uses get a clone so their changes stay
                                // with this property. All other uses share the instance from the
                                // assigned list.
                                if (appliedModifier.IsRanged || appliedModifier.IsMetricDate)
                                {
                                    modifierClone = modifier.Clone();

                                    if (appliedModifier.IsRanged)
                                    {
                                        // The per-property range replaces the range of the shared
                                        // modifier, on the clone only.
                                        modifierClone.RangeMin = appliedModifier.RangeMin;
                                        modifierClone.RangeMax = appliedModifier.RangeMax;
                                    }

                                    if (appliedModifier.IsMetricDate)
                                    {
                                        // A metric-date use removes "Average" and "Total" from the
                                        // clone's choices.
                                        modifierClone.AvailableValues.Remove("Average");
                                        modifierClone.AvailableValues.Remove("Total");
                                    }

                                    modifierList.Add(modifierClone);
                                }
                                else
                                {
                                    modifierList.Add(modifier);
                                }
                            }
                        }
                    }

                    property.ApplicableModifiers = modifierList;
                }
            }
        }

        [XmlIgnore]
        public PropertyFilterList PropertyFilters
        {
            set
            {
                PropertyFilterList filterList;
                PropertyFilter filter;
                ApplicablePropertyFilter applicableFilter;

                foreach (ApiProperty property in m_properties.Values)
                {
                    filterList = new PropertyFilterList();

                    if (property.ApplicableFilterNames != null)
                    {
                        foreach (String appliedFilter in property.ApplicableFilterNames)
                        {
                            filter = value.Find(appliedFilter);

                            if (filter != null)
                            {
                                // The shared filter is copied so that a per-property category
                                // change does not leak into other properties.
                                filter = new PropertyFilter(filter);

                                // Looks up the property's own filter entry whose Value equals the
                                // filter name, to pick up its category. A missing entry or a null
                                // category keeps the shared category.
                                applicableFilter = property.ApplicablePropertyFilters.Find(
                                    delegate(ApplicablePropertyFilter pf)
                                    {
                                        return pf.Value == appliedFilter;
                                    }
                                );

                                if (applicableFilter != null && applicableFilter.Category != null)
                                {
                                    filter.Category = applicableFilter.Category;
                                }

                                filterList.Add(filter);
                            }
                        }
                    }

                    property.ApplicableFilters = filterList;
                }
            }
        }

        [XmlIgnore]
        public bool SupportsFilters
        {
            get
            {
                // True when any property names at least one filter. An empty property list gives
                // false.
                bool result = false;

                foreach (ApiProperty property in m_properties.Values)
                {
                    if (property.ApplicableFilterNames != null && property.ApplicableFilterNames.Length > 0)
                    {
                        result = true;
                        break;
                    }
                }

                return result;
            }
        }

        public ApiPropertyList Properties
        {
            // Serialized as an element, and it must be set before any of the resolving setters
            // runs.
            get { return m_properties; }
            set { m_properties = value; }
        }

        [XmlIgnore]
        public RankMaximumSet RankMaximums
        {
            get { return m_rankMaximums; }
            set { m_rankMaximums = value; }
        }

        [XmlArray("Groups")]
        [XmlArrayItem("Group")]
        public String[] GroupNames
        {
            get { return m_groupNames; }
            set { m_groupNames = value; }
        }

        [XmlArray("RankMaximums")]
        [XmlArrayItem("RankMaximum")]
        public RankMaximum[] RankMaximumForXml
        {
            get
            {
                // A snapshot array in the set's enumeration order, used only for XML output.
                RankMaximum[] array = new RankMaximum[m_rankMaximums.Count];
                int index = 0;

                foreach (RankMaximum rm in m_rankMaximums.Values)
                {
                    array[index] = rm;
                    index++;
                }

                return array;
            }
            set
            {
                // Replaces the whole set rather than merging into it.
                m_rankMaximums = new RankMaximumSet(value.Length);

                for (int index = 0; index < value.Length; index++)
                {
                    RankMaximum rm = value[index];

                    // A value of -1 means "use this definition's MaxRank", so maxRank must already
                    // be set at this point. With maxRank 20, an entry of -1 becomes 20, and a
                    // later MaxRank change does not update it. The incoming RankMaximum object is
                    // changed in place.
                    if (rm.MaximumRanking == -1)
                    {
                        rm.MaximumRanking = m_maxRank;
                    }

                    // no need to check containment, this is not user defined
                    // data, thus always unique
                    m_rankMaximums.Add(rm.RankType, rm);
                }
            }
        }

        [XmlArray("IdentifierTypes")]
        [XmlArrayItem("IdentifierType")]
        public String[] IdentifierNames
        {
            get { return m_identifierNames; }
            set { m_identifierNames = value; }
        }

        public bool supportsIdentifierType(String type)
        {
            // The check ignores case and returns false until ApiIdentifiers has resolved
            // something.
            return m_identifierTypes.ContainsKey(type);
        }

        internal void updatePropertyCategories()
        {
            // Copies this definition's Category down to properties whose own Category is empty.
            // Properties that already have a category keep it, and nothing happens when this
            // Category is empty.
            if (!String.IsNullOrEmpty(Category))
            {
                foreach (ApiProperty item in this.Properties.Properties)
                {
                    if (String.IsNullOrEmpty(item.Category))
                    {
                        item.Category = this.Category;
                    }
                }
            }
        }
    }
}
