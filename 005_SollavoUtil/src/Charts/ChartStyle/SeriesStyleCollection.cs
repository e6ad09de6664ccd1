/*
 * Keeps series styles in a dictionary keyed by the upper-cased Name and exposes them as an array.
 * XmlSerializer reads and writes that array as repeated SeriesStyle elements. Deserializing calls
 * the SeriesStyles setter, which rebuilds the dictionary through Add, so nameless entries get
 * generated names there too. Find upper-cases its argument the same way, so lookups ignore case.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
    [XmlInclude(typeof(SeriesStyle))]
    public class SeriesStyleCollection<T> where T : SeriesStyle
    {
        #region Member Variables

        private const string GENERATED_NAME_PREFIX = "Series_";
        private int m_generatedNameSuffix = 1;

        private Dictionary<string, T> m_items = new Dictionary<string, T>();

        #endregion

        #region Public Methods

        public void Add(T seriesStyle)
        {
            // A missing name becomes "Series_" plus the first free number, checked upper-cased. If
            // "SERIES_1" is taken, the suffix moves to 2 and the style is renamed "Series_2" on
            // the object itself. A duplicate name, even one differing only in case, makes
            // Dictionary.Add throw ArgumentException.
            if (seriesStyle.Name == null || seriesStyle.Name == "")
            {
                //Need to generate a unique key to serialize
                while (m_items.ContainsKey((GENERATED_NAME_PREFIX + m_generatedNameSuffix.ToString()).ToUpper()))
                {
                    m_generatedNameSuffix++;
                }

                seriesStyle.Name = GENERATED_NAME_PREFIX + m_generatedNameSuffix.ToString();
            }

            m_items.Add(seriesStyle.Name.ToUpper(), seriesStyle);
        }

        public T Find(string name)
        {
            string strKey = name.ToUpper();

            if (m_items.ContainsKey(strKey))
            {
                return m_items[strKey];
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Public Properties

        //Public array for serialization
        [XmlElement(ElementName = "SeriesStyle")]
        public T[] SeriesStyles
        {
            get
            {
                // Each read builds a new array in the dictionary's enumeration order, so changing
                // the returned array does not change the collection.
                T[] style = new T[m_items.Count];
                int index = 0;
                foreach (T s in m_items.Values)
                {
                    style[index++] = s;
                }
                return style;
            }
            set
            {
                m_items = new Dictionary<string, T>();

                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        this.Add(value[i]);
                    }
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
                else
                    return 0;
            }
        }

        #endregion
    }
}
