using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Properties
{
    /// <summary>
    /// A named group of properties, with its display name and localised names.
    /// </summary>
    [Serializable()]
    public class PropertyGroup : BaseElement
    {
        private string m_name;
        private string m_displayName;
        private ExternalNameList m_externalNames = new ExternalNameList();

        public PropertyGroup()
        {
        }

        public PropertyGroup(string name, string displayName)
        {
            m_name = name;
            m_displayName = displayName;
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Falls back to Name when no display name is set.
        /// </summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(m_displayName) ? m_name : m_displayName; }
            set { m_displayName = value; }
        }

        public ExternalNameList ExternalNames
        {
            get { return m_externalNames; }
            set { m_externalNames = value ?? new ExternalNameList(); }
        }

        /// <summary>
        /// Copy with the name, display name and external names; the copy has no parent.
        /// </summary>
        public PropertyGroup Clone()
        {
            PropertyGroup copy = new PropertyGroup(m_name, m_displayName);
            copy.ExternalNames = m_externalNames.Clone();
            return copy;
        }
    }
}
