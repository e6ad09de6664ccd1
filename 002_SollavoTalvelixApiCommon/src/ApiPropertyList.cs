using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Sollavo.Util.Properties;

namespace Sollavo.TalvelixApiCommon
{
    /// <remarks>
    /// This class contains public properties, but in XML serialisable form, which is used to transport
    /// InternalProperty information between the server and the webservice.
    /// </remarks>
    [Serializable()]
    public class ApiPropertyList
    {
        private List<ApiProperty> m_itemList = new List<ApiProperty>();
		private Dictionary<string, ApiProperty> m_items = new Dictionary<string, ApiProperty>();
		private Dictionary<string, ApiProperty> m_codeItems = new Dictionary<string, ApiProperty>();
    

		/// <summary>
		/// Returns the named property, if it exists.  Otherwise, null.
        /// Properties are also matched on their external names.
		/// </summary>
		/// <param name="name">Property name to search for in this list.</param>
		/// <returns>
		/// Requested ApiProperty (if it exists).
		/// </returns>
		public ApiProperty Find(string name)
		{
			// Keys are stored upper-cased, so lookup is case-insensitive. External names are only
			// searched after a failed key lookup, by a linear scan in dictionary order, and the
			// first match wins.
			string nameUc = name.ToUpper();
			if (m_items.ContainsKey(nameUc))
				return m_items[nameUc];
            foreach (var p in m_items.Values)
                foreach(var e in p.ExternalNames.Values)
                    if(e.Name.Equals(nameUc, StringComparison.CurrentCultureIgnoreCase))
                        return p;
			return null;
		}

        /// <summary>
        /// Determines if the referenced code name exists.
        /// </summary>
        /// <param name="codeName">
        /// Code name to try and locate.
        /// </param>
        /// <returns>
        /// ApiProperty reference corresponding to code name.
        /// </returns>
        public ApiProperty FindCodeProperty(string codeName)
        {
			// Full names take priority over code names. Only code names that did not clash were
			// registered, so a clashing code name resolves to nothing or to another property.
			string codeNameUc = codeName.ToUpper();
			ApiProperty result = null;
			if (!m_items.TryGetValue(codeNameUc, out result))
			{
				m_codeItems.TryGetValue(codeNameUc, out result);
			}
            return result;
        }

        /// <summary>
        /// A duplicate namespaced name is silently ignored, and the first property added keeps the
        /// slot. A code name that matches an existing name or code name is not registered.
        /// </summary>
        public void Add(ApiProperty property)
        {
            string name = property.NameWithNamespace.ToUpper();
            if (!m_items.ContainsKey(name))
            {
                m_items.Add(name, property);
                m_itemList.Add(property);

                // Make sure codename doesn't conflict with any other ApiProperty.
                string codeName = property.CodeName == null ? null : property.CodeName.ToUpper();
                if (!string.IsNullOrEmpty(codeName) && !m_items.ContainsKey(codeName) && !m_codeItems.ContainsKey(codeName))
                {
                    m_codeItems.Add(codeName, property);
                }
            }
        }

        /// <summary>
        /// Special wrapper for when we sort the properties. The WSDL generator doesn't work with List types, so living with a wrapper around 
        /// ApiProperty[] as a result.
        /// </summary>
        [XmlElement("Property")]
        public ApiProperty[] Properties
        {
            get
            {
                // The array is sized from m_items but filled from m_itemList, so it relies on both
                // always holding the same properties. After sorting, the order follows m_itemList.
                ApiProperty[] result = new ApiProperty[m_items.Count];

                int i = 0;
                foreach (ApiProperty p in m_itemList)
                {
                    result[i++] = p;
                }
                
                return result;
            }
            set
            {
                // All three indexes are rebuilt through Add, so duplicates in the incoming array
                // are dropped and a null array leaves the list empty.
                m_itemList.Clear();
                m_items.Clear();
				m_codeItems.Clear();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        Add(value[i]);
                    }
                }
            }
        }

        [XmlIgnore]
        public ICollection<ApiProperty> Values
        {
            get
            {
                return m_itemList;
            }
        }

        [XmlIgnore]
        public int Count
        {
            get { return m_itemList.Count; }
        }

        public void SortItemsByDisplayName()
        {
            // This only reorders m_itemList, and the dictionaries are untouched. Each property's
            // ShortDisplayName needs a resolvable name or definition.
            m_itemList = m_itemList.OrderBy(p => p.ShortDisplayName, StringComparer.OrdinalIgnoreCase).ToList();
        }
    }

}
