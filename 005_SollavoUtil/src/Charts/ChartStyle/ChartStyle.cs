/*
 * Models a whole chart style for XML storage: title font, background colours, file type, and
 * nested collections of chart area, series and legend styles, each serialized as its own element.
 * ToXml serializes the object with an XmlSerializer built for its runtime type, and FromXml
 * reverses that for a caller-supplied type. ChartStyleCollection stores styles under upper-cased
 * names and generates ChartStyle_N names for unnamed entries. On Find it resolves a parent
 * reference through getDerivedVersion, which returns the child as stored. The collection's
 * ChartStyles array property is what the serializer reads and writes, routing each loaded style
 * through Add.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
    [XmlInclude(typeof(SeriesStyle))]
    [XmlInclude(typeof(ChartLegendStyle))]
    [XmlInclude(typeof(FontStyle))]
    [XmlInclude(typeof(SeriesStyleCollection<SeriesStyle>))]

    public class ChartStyle
    {
        private string		                m_name		                    = "";
        private string		                m_parentStyle	                = null;
        /// <summary>
        /// Marked XmlIgnore below, so it is never written by ToXml and is 0 on any object returned
        /// by FromXml until set in code.
        /// </summary>
        private int		                    m_authID		                = 0;
        private string		                m_fileType;
        private FontStyle	                m_titleFont;
        private string                      m_backgroundColour;
        private string                      m_backgroundGradientEndColour;
        private string                      m_backgroundGradientType;
        /// <summary>
        /// The three nested collections start null and stay null unless set in code or present in
        /// the XML, so callers must check before using them.
        /// </summary>
        private ChartAreaStyleCollection<ChartAreaStyle> m_chartAreaStyles; 
        private SeriesStyleCollection<SeriesStyle>       m_seriesStyles;
        private ChartLegendStyleCollection<ChartLegendStyle>   m_chartLegendStyles;
  
        public ChartStyle()
        {
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlAttribute("ParentStyle")]
        public string ParentStyle
        {
            get { return m_parentStyle; }
            set { m_parentStyle = value; }
        }

        [XmlIgnore]
        public int AuthID
        {
            get { return m_authID; }
            set { m_authID = value; }
        }

        [XmlElement("FileType")]
        public string FileType
        {
            get { return m_fileType; }
            set { m_fileType = value; }
        }

        [XmlElement("TitleFont")]
        public FontStyle TitleFont
        {
            get { return m_titleFont; }
            set { m_titleFont = value; }
        }

        [XmlElement("ChartAreaStyles")]
        public ChartAreaStyleCollection<ChartAreaStyle> ChartAreaStyles
        {
            get { return m_chartAreaStyles; }
            set { m_chartAreaStyles = value; }
        }

        [XmlElement("SeriesStyles")]
        public SeriesStyleCollection<SeriesStyle> SeriesStyles
        {
            get { return m_seriesStyles; }
            set { m_seriesStyles = value; }
        }

        [XmlElement("ChartLegendStyles")]
        public ChartLegendStyleCollection<ChartLegendStyle> ChartLegendStyles
        {
            get { return m_chartLegendStyles; }
            set { m_chartLegendStyles = value; }
        }

        [XmlElement("BackgroundColour")]
        public string BackgroundColour
        {
            get { return m_backgroundColour; }
            set { m_backgroundColour = value; }
        }

        [XmlElement("BackgroundGradientEndColour")]
        public string BackgroundGradientEndColour
        {
            get { return m_backgroundGradientEndColour; }
            set { m_backgroundGradientEndColour = value; }
        }

        [XmlElement("BackgroundGradientType")]
        public string BackgroundGradientType
        {
            get { return m_backgroundGradientType; }
            set { m_backgroundGradientType = value; }
        }

        public string ToXml()
        {
            System.Xml.Serialization.XmlSerializer        cSerializer;
            // Using GetType rather than typeof(ChartStyle) means the extra members of a subclass
            // are written too.
            cSerializer = new System.Xml.Serialization.XmlSerializer(this.GetType());

            System.Text.StringBuilder                       sb;
            sb = new System.Text.StringBuilder();

            System.IO.StringWriter                          stringWriter;
            stringWriter = new System.IO.StringWriter(sb);
            // The writer is built on sb, so the serialized text is read back from the builder
            // rather than from the writer.
            cSerializer.Serialize(stringWriter, this);
            return sb.ToString();
        }

        public static ChartStyle FromXml(string xml, Type type)
        {
            // Null or empty input yields null rather than an exception; other malformed XML makes
            // Deserialize throw InvalidOperationException.
            if (xml == null)
                return null;
            if (xml.Length == 0)
                return null;
            System.IO.StringReader stringReader;
            stringReader = new System.IO.StringReader(xml);
            System.Xml.XmlTextReader xmlTextReader;
            xmlTextReader = new System.Xml.XmlTextReader(stringReader);
            // With no resolver set, the reader does not fetch external resources, such as DTDs,
            // that the document references.
            xmlTextReader.XmlResolver = null;
            System.Xml.Serialization.XmlSerializer deserializer;
            deserializer = new System.Xml.Serialization.XmlSerializer(type);
            // type must be ChartStyle or a subclass; any other type fails this cast with
            // InvalidCastException after deserializing.
            ChartStyle cs = (ChartStyle)deserializer.Deserialize(xmlTextReader);
            return cs;
        }
    }

    [XmlInclude(typeof(ChartStyle))]
    public class ChartStyleCollection<T> where T :ChartStyle
    {
        private Dictionary<string, T> m_items = new Dictionary<string, T>();
        private const string GENERATED_NAME_PREFIX = "ChartStyle_";
        private int m_generatedNameSuffix = 1;

        public ChartStyleCollection()
        {

        }

        public void Add(T chartStyle)
        {
            if ( (chartStyle.Name == null) || (chartStyle.Name == "") )
            {
                // Example: with CHARTSTYLE_1 and CHARTSTYLE_2 stored, the loop stops at 3 and the
                // style is named ChartStyle_3. Stored names keep their case; only the keys are
                // upper-cased.
                while (m_items.ContainsKey((GENERATED_NAME_PREFIX + m_generatedNameSuffix.ToString()).ToUpper()))
                {
                    m_generatedNameSuffix++;
                }

                chartStyle.Name = GENERATED_NAME_PREFIX + m_generatedNameSuffix.ToString();
            }

            // Duplicate names, including ones differing only in case, make Dictionary.Add throw
            // ArgumentException.
            m_items.Add(chartStyle.Name.ToUpper(), chartStyle);
        }

        public T Find(string name)
        {
            string keyName = name.ToUpper();
            T result = default(T);
            // An unknown name returns null; a null name has already thrown at ToUpper above.
            if (m_items.ContainsKey(keyName))
            {
                result = m_items[keyName];
                if ((result.ParentStyle != null) &&
                    (result.ParentStyle.Length > 0) &&
                    (m_items.ContainsKey(result.ParentStyle.ToUpper())))
                    result = getDerivedVersion(m_items[result.ParentStyle.ToUpper()], result);
            }
            return result;
        }

        [XmlElement(ElementName = "ChartStyle")]
        public T[] ChartStyles
        {
            get
            {
                T[] s = new T[m_items.Count];
                int i = 0;
                // Order follows the dictionary's enumeration, so the XML written may not list
                // styles in the order they were added.
                foreach (T e in m_items.Values)
                    s[i++] = e;
                return s;
            }
            set
            {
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
            T cs = child;

            return cs;
        }
    }
}
