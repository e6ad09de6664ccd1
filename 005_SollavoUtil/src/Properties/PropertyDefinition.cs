/*
 * Holds one property's site-level settings as plain get/set pairs over private fields, in a shape
 * both the XmlSerializer and the binary formatter can store. The XmlSerializer builds it through
 * the parameterless constructor and then the public setters, so anything a document leaves out
 * keeps the field's initial value below. clone gives a copy whose group-name array and
 * external-name list can change without touching the original.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Properties
{
    /// <summary>
    /// Site-level description of a data property: names, groups, display and format settings
    /// and value kind. Elements named as those of a field configuration Property.
    /// </summary>
    [Serializable()]
    public class PropertyDefinition
    {
        /// <summary>
        /// String fields start as "" rather than null, so a setting never set reads as ""; the
        /// setters do not enforce this, so assigning null later stores null.
        /// </summary>
        private string m_name = string.Empty;
        private string m_codeName = string.Empty;
        /// <summary>
        /// Unlike the strings, the group names start as null, and stay null when an XML document
        /// has no Groups element.
        /// </summary>
        private string[] m_groupNames;
        /// <summary>
        /// Starts as an empty list, and the ExternalNames setter turns null into a new empty list,
        /// so callers can add to it without a null check.
        /// </summary>
        private ExternalNameList m_externalNames = new ExternalNameList();
        /// <summary>
        /// -1 until the three-argument constructor or the ResultIndex setter supplies an index.
        /// </summary>
        private int m_resultIndex = -1;
        private string m_longDisplayName = string.Empty;
        private string m_shortDisplayName = string.Empty;
        private string m_description = string.Empty;
        private string m_units = string.Empty;
        private string m_classification = string.Empty;
        private string m_formatString = string.Empty;
        private string m_toolTipFormatString = string.Empty;
        private string m_toolTipUnits = string.Empty;
        /// <summary>
        /// Both scale factors start at 1.0 instead of the double default of 0.
        /// </summary>
        private double m_scaleFactor = 1.0;
        private double m_toolTipScaleFactor = 1.0;
        private bool m_isDateDependent;
        /// <summary>
        /// The value-kind flags are independent booleans; nothing in this class keeps more than one
        /// from being true.
        /// </summary>
        private bool m_isNumericValue;
        private bool m_isCurrencyValue;
        private bool m_isDateValue;
        private bool m_isStringValue;
        private bool m_ignoreFilters;
        private bool m_deprecated;
        private bool m_isExplicit;

        public PropertyDefinition()
        {
        }

        public PropertyDefinition(string name, string shortDisplayName, int resultIndex)
        {
            // A null name or short display name becomes "", matching the field defaults.
            m_name = name ?? string.Empty;
            m_shortDisplayName = shortDisplayName ?? string.Empty;
            m_resultIndex = resultIndex;
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        public PropertyDefinition clone()
        {
            // MemberwiseClone copies every field, which is enough for the strings, numbers and
            // flags; without the next two lines the copy would share the original's array and
            // list.
            PropertyDefinition copy = (PropertyDefinition)MemberwiseClone();
            copy.m_groupNames = m_groupNames == null ? null : (string[])m_groupNames.Clone();
            // A null list on the source gives the copy a new empty one, so the copy's list is
            // never null.
            copy.m_externalNames = m_externalNames == null ? new ExternalNameList() : m_externalNames.Clone();
            return copy;
        }

        /// <summary>
        /// XML attribute names are case-sensitive: this one is lowercase "name" while Deprecated
        /// and Explicit start with a capital, and properties without an XML attribute are written
        /// as elements named after the property.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string CodeName
        {
            get { return m_codeName; }
            set { m_codeName = value; }
        }

        [XmlArray("Groups")]
        [XmlArrayItem("Group")]
        public string[] GroupNames
        {
            get { return m_groupNames; }
            set { m_groupNames = value; }
        }

        public ExternalNameList ExternalNames
        {
            get { return m_externalNames; }
            set { m_externalNames = value ?? new ExternalNameList(); }
        }

        public int ResultIndex
        {
            get { return m_resultIndex; }
            set { m_resultIndex = value; }
        }

        public string LongDisplayName
        {
            get { return m_longDisplayName; }
            set { m_longDisplayName = value; }
        }

        public string ShortDisplayName
        {
            get { return m_shortDisplayName; }
            set { m_shortDisplayName = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public string Units
        {
            get { return m_units; }
            set { m_units = value; }
        }

        public double ScaleFactor
        {
            get { return m_scaleFactor; }
            set { m_scaleFactor = value; }
        }

        public bool IsDateDependent
        {
            get { return m_isDateDependent; }
            set { m_isDateDependent = value; }
        }

        public bool IsNumericValue
        {
            get { return m_isNumericValue; }
            set { m_isNumericValue = value; }
        }

        public bool IsCurrencyValue
        {
            get { return m_isCurrencyValue; }
            set { m_isCurrencyValue = value; }
        }

        public bool IsDateValue
        {
            get { return m_isDateValue; }
            set { m_isDateValue = value; }
        }

        public bool IsStringValue
        {
            get { return m_isStringValue; }
            set { m_isStringValue = value; }
        }

        public string Classification
        {
            get { return m_classification; }
            set { m_classification = value; }
        }

        public string FormatString
        {
            get { return m_formatString; }
            set { m_formatString = value; }
        }

        public string ToolTipFormatString
        {
            get { return m_toolTipFormatString; }
            set { m_toolTipFormatString = value; }
        }

        public double ToolTipScaleFactor
        {
            get { return m_toolTipScaleFactor; }
            set { m_toolTipScaleFactor = value; }
        }

        public string ToolTipUnits
        {
            get { return m_toolTipUnits; }
            set { m_toolTipUnits = value; }
        }

        public bool IgnoreFilters
        {
            get { return m_ignoreFilters; }
            set { m_ignoreFilters = value; }
        }

        [XmlAttribute("Deprecated")]
        public bool Deprecated
        {
            get { return m_deprecated; }
            set { m_deprecated = value; }
        }

        [XmlAttribute("Explicit")]
        public bool IsExplicit
        {
            get { return m_isExplicit; }
            set { m_isExplicit = value; }
        }
    }
}
