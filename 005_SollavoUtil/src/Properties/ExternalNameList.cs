using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Sollavo.Util.Properties
{
    /// <summary>
    /// The localised names of an element. Deliberately not a collection type itself: the items
    /// are kept in Values, so XmlSerializer leaves get-only ExternalNames members alone.
    /// </summary>
    [Serializable()]
    public class ExternalNameList
    {
        private List<ExternalName> m_values = new List<ExternalName>();

        public ExternalNameList()
        {
        }

        [XmlElement("ExternalName")]
        public List<ExternalName> Values
        {
            get { return m_values; }
            set { m_values = value ?? new List<ExternalName>(); }
        }

        public void Add(ExternalName name)
        {
            m_values.Add(name);
        }

        /// <summary>
        /// Returns the name for the culture (full name first, then its two-letter language), or
        /// null when there is none.
        /// </summary>
        public ExternalName Find(CultureInfo culture)
        {
            if (culture == null)
            {
                return null;
            }
            foreach (ExternalName name in m_values)
            {
                if (string.Equals(name.Culture, culture.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }
            }
            foreach (ExternalName name in m_values)
            {
                if (string.Equals(name.Culture, culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }
            }
            return null;
        }

        public ExternalNameList Clone()
        {
            ExternalNameList list = new ExternalNameList();
            foreach (ExternalName name in m_values)
            {
                list.Add(new ExternalName(name.Culture, name.Name, name.DisplayName));
            }
            return list;
        }
    }
}
