/*
 * Keeps axis styles in a private list, which Add appends to, and shows them to XmlSerializer as an
 * array of AxisStyle elements.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
    /// <summary>
    /// The axis styles of a chart area, in file order.
    /// </summary>
    [XmlInclude(typeof(AxisStyle))]
    public class AxisStyleCollection<T> where T : AxisStyle
    {
        private List<T> m_items = new List<T>();

        public void Add(T axisStyle)
        {
            m_items.Add(axisStyle);
        }

        [XmlElement(ElementName = "AxisStyle")]
        public T[] AxisStyles
        {
            // Returns a new array on each read, so replacing an element of the returned array does
            // not change the list.
            get { return m_items.ToArray(); }
            set
            {
                // Replaces the whole list. A null array leaves the collection empty.
                m_items = new List<T>();
                if (value != null)
                {
                    m_items.AddRange(value);
                }
            }
        }

        [XmlIgnore]
        public int Count
        {
            get { return m_items.Count; }
        }
    }
}
