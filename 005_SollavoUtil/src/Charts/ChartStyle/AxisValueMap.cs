/*
 * Describes, as XML, which axis label values to drop and which to rewrite. AxisValueMap holds
 * Remove entries carrying a Value and Replace entries carrying an OldValue and NewValue, and
 * AxisValueMapCollection groups several maps under repeated AxisValueMap elements. Each list is
 * exposed to XmlSerializer as an array property. The getter copies the list into a fresh array and
 * the setter rebuilds the list from the array, so serialization round-trips through those
 * properties.
 */
using System.Collections.Generic;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
    /// <summary>
    /// Lists axis values to remove and values to replace. Both lists start empty and are
    /// replaced by their setters.
    /// </summary>
    [XmlInclude(typeof(AxisMapRemoveValue))]
    [XmlInclude(typeof(AxisMapReplaceValue))]
    [XmlRoot("AxisValueMap")]
    public class AxisValueMap
    {
        private List<AxisMapRemoveValue>    m_removeValues = new List<AxisMapRemoveValue>();
        private List<AxisMapReplaceValue>   m_replaceValues = new List<AxisMapReplaceValue>();

        public AxisValueMap()
        { }

        [XmlElement("Remove")]
        public AxisMapRemoveValue[] RemoveValues
        {
            get
            {
                // Copies into a new array, so changing the returned array's slots leaves the
                // stored list unchanged, though the entry objects themselves are shared.
                AxisMapRemoveValue[] s = new AxisMapRemoveValue[m_removeValues.Count];
                int i = 0;
                foreach (AxisMapRemoveValue e in m_removeValues)
                    s[i++] = e;
                return s;

            }
            set
            {
                // A null array leaves an empty list rather than null, so the getter still returns
                // a zero-length array.
                m_removeValues = new List<AxisMapRemoveValue>();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                        m_removeValues.Add(value[i]);
                }
            }
        }

        [XmlElement("Replace")]
        public AxisMapReplaceValue[] ReplaceValues
        {
            get
            {
                AxisMapReplaceValue[] s = new AxisMapReplaceValue[m_replaceValues.Count];
                int i = 0;
                foreach (AxisMapReplaceValue e in m_replaceValues)
                    s[i++] = e;
                return s;

            }
            set
            {
                m_replaceValues = new List<AxisMapReplaceValue>();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                        m_replaceValues.Add(value[i]);
                }
            }
        }
    }

    [XmlRoot("Remove")]
    public class AxisMapRemoveValue
    {
        public AxisMapRemoveValue()
        { }

        [XmlAttribute("Value")]
        public string Value { get; set; }
    }

    [XmlRoot("Replace")]
    public class AxisMapReplaceValue
    {
        public AxisMapReplaceValue()
        { }

        /// <summary>
        /// Both values are stored as plain string attributes, and no pairing rule between them is
        /// enforced here.
        /// </summary>
        [XmlAttribute("OldValue")]
        public string OldValue { get; set; }

        [XmlAttribute("NewValue")]
        public string NewValue { get; set; }
    }

    [XmlInclude(typeof(AxisValueMap))]
    public class AxisValueMapCollection<T> where T : AxisValueMap
    {
        /// <summary>
        /// Maps have no name and no lookup, so the same map may be added more than once, and the
        /// order of addition is kept.
        /// </summary>
        private List<T> m_items = new List<T>();

        public AxisValueMapCollection()
        {

        }

        public void Add(T axisValueMap)
        {
            m_items.Add(axisValueMap);
        }

        [XmlElement(ElementName = "AxisValueMap")]
        public T[] AxisValueMaps
        {
            get
            {
                T[] s = new T[m_items.Count];
                int i = 0;
                foreach (T e in m_items)
                    s[i++] = e;
                return s;
            }
            set
            {
                // The list is replaced wholesale and then filled through Add, so items held before
                // the setter ran are discarded.
                m_items = new List<T>();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                        Add(value[i]);
                }
            }
        }

        [XmlIgnore]
        public int Count
        {
            get
            {
                if (m_items != null)
                    return m_items.Count;
                return 0;
            }
        }
    }
}
