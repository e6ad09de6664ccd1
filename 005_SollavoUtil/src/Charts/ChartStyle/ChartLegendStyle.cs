/*
 * Defines a named legend style that XmlSerializer reads and writes, and a collection that stores
 * such styles under upper-cased names so lookups ignore case. Add gives an unnamed style a
 * generated name of the form ChartLegendStyle_N before storing it. The ChartLegendStyles array
 * property feeds every deserialized style through Add. Find looks up a name and, when the style
 * names a parent that is also in the collection, passes both to getDerivedVersion, which hands
 * back the child as stored.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
    [XmlInclude(typeof(FontStyle))]
    public class ChartLegendStyle
    {
        /// <summary>
        /// Starts empty, so a style built in code gets a generated name when it is added to a
        /// collection.
        /// </summary>
        private string           m_name              = "";
        private bool             m_enabled           = true;
        /// <summary>
        /// Names another style in the same collection; Find follows it once, and only when that
        /// name is present as a key.
        /// </summary>
        private string           m_parentStyle       = null;
        private FontStyle        m_titleFontStyle;
        private FontStyle        m_fontStyle;
        private string           m_backgroundColour;
        private string           m_backgroundGradientType;
        private string           m_backgroundGradientEndColour;
  
        public ChartLegendStyle()
        {
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name;}
            set { m_name = value;}
        }

        [XmlAttribute("Enabled")]
        public bool Enabled
        {
            get { return m_enabled;}
            set { m_enabled = value;}
        }

        [XmlAttribute("ParentStyle")]
        public string ParentStyle
        {
            get { return m_parentStyle;}
            set { m_parentStyle = value;}
        }

        [XmlElement("TitleFontStyle")]
        public FontStyle TitleFontStyle
        {
            get { return m_titleFontStyle;}
            set { m_titleFontStyle = value;}
        }

        [XmlElement("FontStyle")]
        public FontStyle FontStyle
        {
            get { return m_fontStyle;}
            set { m_fontStyle = value;}
        }

        [XmlElement("BackgroundColour")]
        public string BackgroundColour
        {
            get { return m_backgroundColour;}
            set { m_backgroundColour = value;}
        }

        [XmlElement("BackgroundGradientType")]
        public string BackgroundGradientType
        {
            get { return m_backgroundGradientType;}
            set { m_backgroundGradientType = value;}
        }

        [XmlElement("BackgroundGradientEndColour")]
        public string BackgroundGradientEndColour
        {
            get { return m_backgroundGradientEndColour;}
            set { m_backgroundGradientEndColour = value;}
        }
    }

    [XmlInclude(typeof(ChartLegendStyle))]
    public class ChartLegendStyleCollection<T> where T : ChartLegendStyle
    {
        private Dictionary<string, T> m_items = new Dictionary<string, T>();
        private const string GENERATED_NAME_PREFIX = "ChartLegendStyle_";
        private int m_generatedNameSuffix = 1;

        public ChartLegendStyleCollection()
        {

        }

        public void Add(T chartLegendStyle)
        {
            // Example: if CHARTLEGENDSTYLE_1 is already a key, the suffix moves to 2 and the style
            // is named ChartLegendStyle_2. The suffix is kept for the next call, so later searches
            // start from there.
            if ((chartLegendStyle.Name == null) || (chartLegendStyle.Name == ""))
            {
                while (m_items.ContainsKey((GENERATED_NAME_PREFIX + m_generatedNameSuffix.ToString()).ToUpper()))
                {
                    m_generatedNameSuffix++;
                }

                chartLegendStyle.Name = GENERATED_NAME_PREFIX + m_generatedNameSuffix.ToString();
            }

            // Because the key is upper-cased, Dictionary.Add throws ArgumentException when two
            // styles share a name or differ only in letter case.
            m_items.Add(chartLegendStyle.Name.ToUpper(), chartLegendStyle);
        }

        public T Find(string name)
        {
            // A null name throws here, since ToUpper is called without a check; an unknown name
            // returns null through default(T).
            string keyName = name.ToUpper();
            T result = default(T);
            if (m_items.ContainsKey(keyName))
            {
                result = m_items[keyName];
                if ((result.ParentStyle != null) &&
                    (result.ParentStyle.Length > 0) &&
                    (m_items.ContainsKey(result.ParentStyle.ToUpper()) ) )
                    result = getDerivedVersion(m_items[result.ParentStyle.ToUpper()], result);
            }
            return result;
        }

        [XmlElement(ElementName = "ChartLegendStyle")]
        public T[] ChartLegendStyles
        {
            get
            {
                T[] s = new T[m_items.Count];
                int i = 0;
                foreach (T e in m_items.Values)
                    s[i++] = e;
                return s;

            }
            set
            {
                // The generated-name suffix is not reset along with the dictionary, so names
                // generated after a reload continue from the last suffix.
                m_items = new Dictionary<string, T>();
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

        protected T getDerivedVersion(T parent, T child)
        {
            T ss = child;

            return ss;
        }        
    }
}
