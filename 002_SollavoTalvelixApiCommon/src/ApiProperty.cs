/*
 * Carries a single property's settings in XML-serialisable form, layered over an optional
 * PropertyDefinition. Most getters return a local override when one was set and otherwise read the
 * attached definition, so a definition must be assigned before reading any value left unset
 * locally; Name reverses this and prefers the definition. Namespace prefixing is centralised in
 * AppendNamespaceToValue, which NameWithNamespace and ShortDisplayName both use. Applicable types
 * are kept in an upper-cased dictionary so that supportsType matches case-insensitively, and
 * IsMetricDate is computed from the modifier names on first read and then cached. The two internal
 * methods build or copy a PropertyDefinition from this object's current values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Serialization;
using Sollavo.Util.Properties;
using Sollavo.TalvelixApiCommon.DataModel;

namespace Sollavo.TalvelixApiCommon
{
    /// <remarks>
    /// This class contains public properties, but in XML serialisable form, which is used to transport
    /// InternalProperty information between the server and the webservice.
    /// </remarks>
    [Serializable()]
    public class ApiProperty : BaseElement
    {
        /// <summary>
        /// ShortDisplayName joins the namespace with this space; NameWithNamespace passes a literal
        /// '.', the same character as DOT_SEPARATOR.
        /// </summary>
        public const char SPACE_SEPARATOR = ' ';
        public const char DOT_SEPARATOR = '.';

        private bool m_latestDataOnly;

        private string m_defaultModifier;

        private string m_mandatoryModifier;

        private string m_name;

        private string m_shortDisplayName;

        private string m_longDisplayName;

        private string m_codeName;

        private string m_description;

        private string m_units;

        private string m_formatString;

        private string m_toolTipFormatString;

        private string m_toolTipUnits;

        private PropertyDefinition m_propertyDefinition;

        private PropertyGroupList m_groups;

        private string[] m_groupNames;

        private ApplicablePropertyModifier[] m_applicableModifierNames;

        private string[] m_applicableFilterNames;

        private ExternalNameList m_externalNames;

        /// <summary>
        /// Keyed by the upper-cased type and holding the original spelling; an empty dictionary
        /// makes supportsType accept every type.
        /// </summary>
        private Dictionary<string, string> m_applicableTypes = new Dictionary<string, string>();

        private string m_classification;

        private string m_namespace;

        /// <summary>
        /// This and the other nullable fields below hold overrides: null means "not set here", and
        /// the matching getter then reads the value from m_propertyDefinition.
        /// </summary>
        private bool? m_ignoreFilters = null;

        private int? m_resultIndex = null;

        private double? m_scaleFactor = null;

        private bool? m_isCurrencyValue = null;

        /// <summary>
        /// Starts true, so ApplyCurrencyExchangeRate simply follows IsCurrencyValue unless it is
        /// explicitly cleared.
        /// </summary>
        private bool m_applyCurrencyExchangeRate = true;

        private bool? m_isDateValue = null;

        private bool? m_isStringValue = null;

        private bool? m_isNumericValue = null;

        private bool? m_isDateDependent = null;

        private bool? m_isExplicit = null;

        private bool? m_deprecated = null;

        private double? m_toolTipScaleFactor = null;

		private string m_missingValueDefault;

        private PropertyModifierList m_applicableModifiers = new PropertyModifierList();

        private PropertyFilterList m_applicableFilters = new PropertyFilterList();

        /// <summary>
        /// Cache for IsMetricDate; once filled it is not recomputed, even if
        /// ApplicableModifierNames is replaced afterwards.
        /// </summary>
        private bool? m_isMetricDate = null;

        /// <summary>
        /// Serialised as ApplicableFilters and projected by ApplicableFilterNames; supportsFilter
        /// does not read it, but queries m_applicableFilters instead.
        /// </summary>
        private List<ApplicablePropertyFilter> m_applicablePropertyFilters = new List<ApplicablePropertyFilter>();

        #region Inner Properties

        /// <summary> 
        /// Determines whether we only provide the latest data for that property.
        /// </summary>
        [XmlAttribute("latestDateOnly")]
        public bool LatestDataOnly
        {
            get { return m_latestDataOnly; }
            set { m_latestDataOnly = value; }
        }

        /// <summary>
        /// Get and set the default modifier for this property.
        /// </summary>
        public string DefaultModifier
        {
            get
            {
                return m_defaultModifier;
            }
            set
            {
                m_defaultModifier = value;
            }
        }

        /// <summary>
        /// Get and set the mandatory modifier for this property, if any.
        /// </summary>
        public string MandatoryModifier
        {
            get
            {
                return m_mandatoryModifier;
            }
            set
            {
                m_mandatoryModifier = value;
            }
        }

        /// <summary>
        /// Get and set the PropertyDefinition for this property.
        /// </summary>
        [XmlIgnore]
        public PropertyDefinition PropertyDefinition
        {
            get
            {
                return m_propertyDefinition;
            }
            set
            {
                m_propertyDefinition = value;
            }
        }

        /// <summary>
        /// Get and set the PropertyGroupList for this property.
        /// </summary>
        [XmlIgnore]
        public PropertyGroupList Groups
        {
            get
            {
                return m_groups;
            }
            set
            {
                m_groups = value;
            }
        }

        /// <summary>
        /// A locally set array, such as one restored from XML, wins; otherwise the group names come
        /// from the definition.
        /// </summary>
        [XmlArray("Groups")]
        [XmlArrayItem("Group")]
        public string[] GroupNames
        {
            get
            {
                if (m_groupNames != null) return m_groupNames;

                return m_propertyDefinition.GroupNames;
            }
            set
            {
                m_groupNames = value;
            }
        }

        /// <summary>
        /// Read-only, so the serializer never sets it; it returns the local list when one is
        /// present and otherwise the definition's list.
        /// </summary>
        public ExternalNameList ExternalNames
        {
            get
            {
                if (m_externalNames != null) return m_externalNames;

                return m_propertyDefinition.ExternalNames;
            }
        }

        public DateRestrictionSet DateRestriction { get; set; }

        [XmlAttribute("missingValueDefault")]
        public string MissingValueDefault
        {
            get { return m_missingValueDefault; }
            set { m_missingValueDefault = value; }
        }

        /// <summary>
        /// The definition's index is used until a value is assigned here; after that the assigned
        /// value always wins.
        /// </summary>
        public int ResultIndex
        {
            get
            {
                if (!m_resultIndex.HasValue)
                {
                    return m_propertyDefinition.ResultIndex;
                }

                return m_resultIndex.Value;
            }
            set
            {
                m_resultIndex = value;
            }
        }

        /// <summary>
        /// When a definition is attached its name takes precedence and a set value is ignored; the
        /// stored name is used only without a definition, for example right after deserialisation,
        /// since PropertyDefinition is XmlIgnore.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get
            {
                if (m_propertyDefinition == null)
                    return m_name;
                return m_propertyDefinition.Name;
            }
            set { m_name = value; }
        }

        [XmlAttribute("namespace")]
        public string Namespace
        {
            get { return m_namespace; }
            set { m_namespace = value; }
        }

        public string NameWithNamespace
        {
            get
            {
                return AppendNamespaceToValue(Name, '.');
            }
        }

        /// <summary>
        /// Prefixes the namespace unless the value already starts with it. With namespace "ns" and
        /// separator '.', "Price" becomes "ns.Price" while "ns.Price" is returned unchanged, so
        /// prefixing is never doubled. A null or empty namespace or value returns the value as
        /// given.
        /// </summary>
        public string AppendNamespaceToValue(string value, char separator)
        {
            string result = value;            
            if (!string.IsNullOrEmpty(m_namespace) && !string.IsNullOrEmpty(value) && !value.StartsWith(m_namespace + separator))
            {
                result = string.Format("{0}{1}{2}", m_namespace, separator, value);
            }
            return result;
        }


		public string LongDisplayName
		{
			get
			{
				if (m_longDisplayName == null)
					return m_propertyDefinition.LongDisplayName;
				return m_longDisplayName;
			}
			set { m_longDisplayName = value; }
		}

        /// <summary>
        /// Unlike the other fallback getters, this one tolerates a missing definition and returns
        /// an empty string.
        /// </summary>
        public string CodeName
        {
            get
            {
                if (m_codeName == null)
                {
                    if (m_propertyDefinition == null)
                    {
                        return string.Empty;
                    }
                    return m_propertyDefinition.CodeName;
                }
                return m_codeName;
            }
            set { m_codeName = value; }
        }

        /// <summary>
        /// Three levels of fallback: local short name, then the definition's short name, then Name.
        /// Empty strings count as unset here, whereas most other getters check only for null. Every
        /// result is space-prefixed with the namespace, so "Price" in namespace "ns" becomes "ns
        /// Price".
        /// </summary>
        public string ShortDisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(m_shortDisplayName))
                {
                    return AppendNamespaceToValue(m_shortDisplayName, SPACE_SEPARATOR);
                }
                if (!string.IsNullOrEmpty(m_propertyDefinition.ShortDisplayName))
                {                    
                    return AppendNamespaceToValue(m_propertyDefinition.ShortDisplayName, SPACE_SEPARATOR);
                }
                return AppendNamespaceToValue(this.Name, SPACE_SEPARATOR);
            }
            set { m_shortDisplayName = value; }
        }


        public string Description
        {
            get
            {
                if (m_description == null)
                    return m_propertyDefinition.Description;
                return m_description;
            }
            set { m_description = value; }
        }

        public string Units
        {
            get
            {
                if (m_units == null)
                    return m_propertyDefinition.Units;
                return m_units;
            }
            set { m_units = value; }
        }


        /// <summary>
        /// u > m > k > 1@, where u / m / k / 1@ indicates microscale, milliscale, kiloscale and unity scale, respectively.
        /// (Useful for capping issues when dealing with FTSE data)
        /// </summary>
        public double ScaleFactor
        {
            get
            {
                if (!m_scaleFactor.HasValue)
                {
                    return m_propertyDefinition.ScaleFactor;
                }
                return m_scaleFactor.Value;
            }
            set { m_scaleFactor = value; }
        }

        /// <summary>
        /// This flag and the other boolean getters below follow the same rule: the local value when
        /// one has been assigned, otherwise the definition's value.
        /// </summary>
        public bool IsDateDependent
        {
            get
            {
                if (!m_isDateDependent.HasValue || !this.m_isDateDependent.HasValue)
                {
                    return m_propertyDefinition.IsDateDependent;
                }
                return m_isDateDependent.Value;
            }
            set { m_isDateDependent = value; }
        }

        public bool IsNumericValue
        {
            get
            {
                if (!m_isNumericValue.HasValue || !this.m_isNumericValue.HasValue)
                {
                    return m_propertyDefinition.IsNumericValue;
                }
                return m_isNumericValue.Value;
            }
            set { m_isNumericValue = value; }
        }

        public bool IsCurrencyValue
        {
            get
            {
                if (!m_isCurrencyValue.HasValue || !this.m_isCurrencyValue.HasValue)
                {
                    return m_propertyDefinition.IsCurrencyValue;
                }
                return m_isCurrencyValue.Value;
            }
            set { m_isCurrencyValue = value; }
        }

        public bool IsDateValue
        {
            get
            {
                if (!this.m_isDateValue.HasValue || !this.m_isDateValue.HasValue)
                {
                    return m_propertyDefinition.IsDateValue;
                }
                return this.m_isDateValue.Value;
            }
            set { m_isDateValue = value; }
        }

        public bool IsStringValue
        {
            get
            {
                if (!this.m_isStringValue.HasValue || !this.m_isStringValue.HasValue)
                {
                    return m_propertyDefinition.IsStringValue;
                }
                return this.m_isStringValue.Value;
            }
            set { m_isStringValue = value; }
        }

        /// <summary>
        /// Only apply currency exchange rate if this is a currency value.
        /// </summary>
        public bool ApplyCurrencyExchangeRate
        {
            // Requires both conditions: a property that is not a currency value returns false even
            // if the flag was set to true.
            get { return IsCurrencyValue && m_applyCurrencyExchangeRate; }
            set { m_applyCurrencyExchangeRate = value; }
        }

        public string Classification
        {
            get
            {
                if (m_classification == null)
                {
                    return m_propertyDefinition.Classification;
                }
                return m_classification;
            }
            set { m_classification = value; }
        }

        public string FormatString
        {
            get
            {
                if (m_formatString == null)
                {
                    return m_propertyDefinition.FormatString;
                }
                return m_formatString;
            }
            set { m_formatString = value; }
        }

        public string ToolTipFormatString
        {
            get
            {
                if (m_toolTipFormatString == null)
                {
                    return m_propertyDefinition.ToolTipFormatString;
                }
                return m_toolTipFormatString;
            }
            set { m_toolTipFormatString = value; }
        }

        public double ToolTipScaleFactor
        {
            get
            {
                if (!m_toolTipScaleFactor.HasValue)
                {
                    return m_propertyDefinition.ToolTipScaleFactor;
                }
                return m_toolTipScaleFactor.Value;
            }
            set { m_toolTipScaleFactor = value; }
        }

        public string ToolTipUnits
        {
            get
            {
                if (m_toolTipUnits == null)
                {
                    return m_propertyDefinition.ToolTipUnits;
                }
                return m_toolTipUnits;
            }
            set { m_toolTipUnits = value; }
        }

        public bool IgnoreFilters
        {
            get
            {
                if (!m_ignoreFilters.HasValue || !m_ignoreFilters.HasValue)
                {
                    return m_propertyDefinition.IgnoreFilters;
                }
                return m_ignoreFilters.Value;
            }
            set { m_ignoreFilters = value; }
        }

        [XmlAttribute("Deprecated")]
        public bool Deprecated
        {
            get
            {
                if (!m_deprecated.HasValue || !m_deprecated.HasValue )
                {
                    return m_propertyDefinition.Deprecated;
                }
                return m_deprecated.Value;
            }
            set { m_deprecated = value; }
        }

        [XmlAttribute("Explicit")]
        public bool IsExplicit
        {
            get
            {
                if (!m_isExplicit.HasValue || !m_isExplicit.HasValue)
                {
                    return m_propertyDefinition.IsExplicit;
                }
                return m_isExplicit.Value;
            }
            set { m_isExplicit = value; }
        }

        #endregion

        /// <summary>
        /// Searches ApplicableModifiers, which the XML serializer does not fill, not the serialised
        /// ApplicableModifierNames array.
        /// </summary>
        public bool supportsModifier(string modifier)
        {
            return (m_applicableModifiers.Find(modifier) != null);
        }

        public bool supportsFilter(string filter)
        {
            return (m_applicableFilters.Find(filter) != null);
        }

        /// <summary>
        /// Upper-casing the argument lets it match the upper-cased keys, so with types {"Equity"}
        /// both "equity" and "EQUITY" return true.
        /// </summary>
        public bool supportsType(string type)
        {
            //This intentionally allows unrecognised types since we only 
            //want to check for applicability.
            return m_applicableTypes.Count == 0 || m_applicableTypes.ContainsKey(type.ToUpper());
        }

        [XmlIgnore]
        public PropertyModifierList ApplicableModifiers
        {
            get
            {
                return m_applicableModifiers;
            }
            set
            {
                m_applicableModifiers = value;
            }
        }

        [XmlArray("ApplicableModifiers")]
        [XmlArrayItem("Modifier")]
        public ApplicablePropertyModifier[] ApplicableModifierNames
        {
            get
            {
                return m_applicableModifierNames;
            }
            set
            {
                m_applicableModifierNames = value;
            }
        }

        [XmlIgnore]
        public PropertyFilterList ApplicableFilters
        {
            get
            {
                return m_applicableFilters;
            }
            set
            {
                m_applicableFilters = value;
            }
        }

        /// <summary>
        /// Built anew on every read from the Value of each entry in ApplicablePropertyFilters.
        /// </summary>
        public string[] ApplicableFilterNames
        {
            get
            {
                string[] result = m_applicablePropertyFilters.Select(x => x.Value).ToArray();
                return result;
            }
        }

        [XmlArray("ApplicableFilters")]
        [XmlArrayItem("Filter")]
        public List<ApplicablePropertyFilter> ApplicablePropertyFilters
        {
            get
            {
                return m_applicablePropertyFilters;
            }
            set
            {
                m_applicablePropertyFilters = value;
            }
        }

        [XmlArray("ApplicableTypes")]
        [XmlArrayItem("Type")]
        public string[] ApplicableTypes
        {
            // Returns the original spellings in the dictionary's enumeration order.
            get
            {
                string[] result = new string[m_applicableTypes.Count];
                int i = 0;
                foreach (string s in m_applicableTypes.Values)
                {
                    result[i] = s;
                    i++;
                }
                return result;
            }
            // Replaces the whole set. Two entries that differ only in case map to the same
            // upper-cased key, so Dictionary.Add throws an ArgumentException.
            set
            {
                m_applicableTypes = new Dictionary<string, string>(value.Length);

                for (int i = 0; i < value.Length; i++)
                {
                    m_applicableTypes.Add(value[i].ToUpper(), value[i]);
                }
            }
        }


        /// <summary>
        /// True when at least one entry in ApplicableModifierNames has IsMetricDate set; the scan
        /// stops at the first match and its result is cached in m_isMetricDate.
        /// </summary>
        [XmlIgnore]
        public bool IsMetricDate
        {
            get
            {
                if (!m_isMetricDate.HasValue)
                {
                    m_isMetricDate = false;
                    foreach (ApplicablePropertyModifier pm in this.ApplicableModifierNames)
                    {
                        if (pm.IsMetricDate)
                        {
                            m_isMetricDate = true;
                            break;
                        }
                    }
                }
                return m_isMetricDate.Value;
            }
        }
        

        #region Methods

        /// <summary>
        /// Builds a definition from the locally stored name and short display name, ignoring any
        /// attached definition; unset numeric and string flags become false.
        /// </summary>
        internal PropertyDefinition createPropertyDefinition()
        {
            return new PropertyDefinition(m_name, m_shortDisplayName, -1)
            {
                IsNumericValue = (m_isNumericValue == null) ? false : m_isNumericValue.Value,
                IsStringValue = (m_isStringValue == null) ? false : m_isStringValue.Value
            };
        }

        /// <summary>
        /// The copy is renamed to NameWithNamespace and given this object's CodeName. Both read the
        /// attached definition when one is set, so they reflect its values rather than the local
        /// ones.
        /// </summary>
        internal PropertyDefinition clonePropertyDefinition(PropertyDefinition original)
        {
            PropertyDefinition clone = original.clone();
            clone.Name = this.NameWithNamespace;
            clone.CodeName = this.CodeName;
            return clone;
        }

        #endregion
    }
}
