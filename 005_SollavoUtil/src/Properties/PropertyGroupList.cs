using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.Util.Properties
{
    /// <summary>
    /// Property groups with a default group; the items are kept in Values so the default group
    /// name can be stored beside them.
    /// </summary>
    [Serializable()]
    public class PropertyGroupList
    {
        private List<PropertyGroup> m_values = new List<PropertyGroup>();
        private string m_defaultGroupName;

        public PropertyGroupList()
        {
        }

        public void Add(PropertyGroup group)
        {
            m_values.Add(group);
        }

        /// <summary>
        /// Returns the group with the given name (case-insensitive), or null when there is none.
        /// </summary>
        public PropertyGroup Find(string name)
        {
            foreach (PropertyGroup group in m_values)
            {
                if (string.Equals(group.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return group;
                }
            }
            return null;
        }

        [XmlIgnore]
        public int Count
        {
            get { return m_values.Count; }
        }

        [XmlAttribute("defaultGroup")]
        public string DefaultGroupName
        {
            get { return m_defaultGroupName; }
            set { m_defaultGroupName = value; }
        }

        /// <summary>
        /// The group named DefaultGroupName, else the first group; null when the list is empty.
        /// </summary>
        [XmlIgnore]
        public PropertyGroup DefaultGroup
        {
            get
            {
                PropertyGroup group = m_defaultGroupName == null ? null : Find(m_defaultGroupName);
                if (group == null && m_values.Count > 0)
                {
                    group = m_values[0];
                }
                return group;
            }
        }

        [XmlElement("PropertyGroup")]
        public List<PropertyGroup> Values
        {
            get { return m_values; }
            set { m_values = value ?? new List<PropertyGroup>(); }
        }
    }
}
