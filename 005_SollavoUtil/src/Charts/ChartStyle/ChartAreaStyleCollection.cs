using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
    /// <summary>
    /// Chart area styles in file order; the helper pairs them with the chart areas by position.
    /// </summary>
    [XmlInclude(typeof(ChartAreaStyle))]
    public class ChartAreaStyleCollection<T> where T : ChartAreaStyle
    {
        private List<T> m_items = new List<T>();

        public void Add(T chartAreaStyle)
        {
            m_items.Add(chartAreaStyle);
        }

        [XmlElement(ElementName = "ChartAreaStyle")]
        public T[] ChartAreaStyles
        {
            get { return m_items.ToArray(); }
            set
            {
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
