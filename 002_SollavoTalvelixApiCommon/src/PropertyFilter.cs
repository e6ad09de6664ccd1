/*
 * Describes a filterable property: its name, display text, whether it takes numbers, whether
 * complex filters are allowed, and an optional set of allowed values. The allowed values are held
 * in a dictionary in which each string is both key and value. They reach XML as repeated
 * AvailableValue elements through ListAvailableValues. validateValue checks a candidate against
 * the allowed values if there are any, otherwise as a number if the filter is numeric, and
 * otherwise accepts it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sollavo.Util.Properties;

namespace Sollavo.TalvelixApiCommon
{
    public class PropertyFilter : BaseElement
    {
        private string m_name;
        private string m_displayName;
        private string m_description;
        bool m_isNumericValue;
        bool m_supportsComplexFilters;
        Dictionary<string, string> m_availableValues = new Dictionary<string, string>();

        public PropertyFilter() { }

        /// <summary>
        /// IsNumericValue and SupportsComplexFilters are copied along with the other fields.
        /// </summary>
        public PropertyFilter(PropertyFilter other) : base(other)
        {
            m_name = other.m_name;
            m_displayName = other.m_displayName;
            m_description = other.m_description;
            m_isNumericValue = other.m_isNumericValue;
            m_supportsComplexFilters = other.m_supportsComplexFilters;
            // Entries go into this instance's own dictionary, so adding or removing values on one
            // filter leaves the other unchanged.
            foreach (KeyValuePair<string, string> item in other.m_availableValues)
            {
                m_availableValues.Add(item.Key, item.Value);
            }
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        [XmlAttribute("IsNumericValue")]
        public bool IsNumericValue
        {
            get { return m_isNumericValue; }
            set { m_isNumericValue = value; }
        }

        [XmlAttribute("SupportsComplexFilters")]
        public bool SupportsComplexFilters
        {
            get { return m_supportsComplexFilters; }
            set { m_supportsComplexFilters = value; }
        }

        /// <summary>
        /// Left out of XML because ListAvailableValues serializes the same data.
        /// </summary>
        [XmlIgnore()]
        public Dictionary<string, string> AvailableValues
        {
            get { return m_availableValues; }
            set { m_availableValues = value; }
        }

        [XmlElement("AvailableValue")]
        public string[] ListAvailableValues
        {
            get
            {
                // Builds a new array of the dictionary's values, in enumeration order, on every
                // read.
                string[] values = new string[m_availableValues.Count];
                int i = 0;
                foreach (string value in m_availableValues.Values)
                {
                    values[i] = value;
                    i++;
                }

                return values;
            }
            set
            {
                // Replaces all values. A string repeated with the same case, or a null entry,
                // throws from Dictionary.Add, because each string is also its own case-sensitive
                // key.
                m_availableValues = new Dictionary<string, string>();
                if (value != null)
                {
                    foreach (string item in value)
                    {
                        m_availableValues.Add(item, item);
                    }
                }
            }
        }

        /// <summary>
        /// Example: with values {"Buy","Sell"}, "sell" passes. With no values and IsNumericValue
        /// set, "1.5" passes and "abc" fails, parsed in the current culture. With neither, any
        /// value passes, null included.
        /// </summary>
        public bool validateValue(string value)
        {
            bool ret = false;

            // A non-empty list takes precedence over IsNumericValue, so a numeric filter that has
            // allowed values accepts only those values.
            if (ListAvailableValues.Length > 0)
            {
                foreach (string item in ListAvailableValues)
                {
                    if (item.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ret = true; break;
                    }
                }
            }
            else if (IsNumericValue)
            {
                float fvalue = 0.0F;
                ret = float.TryParse(value, out fvalue);
            }
            else
            {
                ret = true;
            }

            return ret;
        }
    }
}
