/*
 * Keeps property filters in a dictionary keyed by Name with case-insensitive matching, and exposes
 * them to XML as an array of Filter elements. Assigning that array discards the current filters
 * and rebuilds the dictionary through Add.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    [XmlInclude(typeof(PropertyFilter))]
    public class PropertyFilterList
    {
        /// <summary>
        /// Keys compare ignoring case, so "Price" and "PRICE" name the same filter.
        /// </summary>
        private Dictionary<string, PropertyFilter> m_items = new Dictionary<string, PropertyFilter>(StringComparer.InvariantCultureIgnoreCase);

        public PropertyFilterList()
        {
        }

        public void Add(PropertyFilter modifier)
        {
            // Adding a filter whose Name matches an existing one in any case throws, and so does a
            // null Name.
            m_items.Add(modifier.Name, modifier);
        }

        public PropertyFilter Find(string name)
        {
            // Find("price") returns the filter added as "Price"; a null name throws from
            // ContainsKey.
            if (m_items.ContainsKey(name))
            {
                return m_items[name];
            }
            return null;
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public bool Remove(PropertyFilter filter)
        {
            try
            {
                // Removal is by name, so any filter whose Name matches in any case is removed, not
                // only this instance; a null filter or Name yields false.
                return m_items.Remove(filter.Name);
            }
            catch
            {
                return false;
            }
        }

        [XmlElement(ElementName = "Filter")]
        public PropertyFilter[] Filters
        {
            get
            {
                PropertyFilter[] r = new PropertyFilter[m_items.Count];
                int cnt = 0;
                foreach (PropertyFilter s in m_items.Values)
                {
                    r[cnt++] = s;
                }

                return r;
            }
            set
            {
                // The comparer is passed again here, so filters loaded from XML also match
                // case-insensitively.
                m_items = new Dictionary<string, PropertyFilter>(StringComparer.InvariantCultureIgnoreCase);
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        Add(value[i]);
                    }
                }
            }
        }
        [XmlIgnore()]
        public ICollection<PropertyFilter> Values
        {
            get
            {
                return m_items.Values;
            }
        }
    }
}
