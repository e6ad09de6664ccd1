/*
 * Holds the chart style collection under the XML root ChartStyleConfig and keeps one static
 * instance. initConfig builds that instance from a directory and file name, then replaces it with
 * what load returns. getInstance passes the stored instance through Config.checkInstance and keeps
 * and returns the result.
 */
using System.Xml;
using System.Xml.Serialization;
using Sollavo.Util.Configuration;

namespace Sollavo.Util.Charts.ChartStyle
{
    [XmlInclude(typeof(ChartStyleCollection<ChartStyle>))]
    [XmlInclude(typeof(ChartStyle))]
    [XmlRoot("ChartStyleConfig")]
    public class ChartStyleConfig : Config
    {
        private static ChartStyleConfig  m_instance = null;

        private ChartStyleCollection<ChartStyle>	        m_chartStyles;
                                        
        public ChartStyleConfig() : base() { }

        public ChartStyleConfig(string dirName, string fileName) : base(dirName, fileName, false)
        {

        }

        [XmlElement("ChartStyles")]
        public ChartStyleCollection<ChartStyle> ChartStyles
        {
            get { return m_chartStyles; }
            set { m_chartStyles = value; }
        }

        public static void initConfig(string dirName, string fileName)
        {
            m_instance = new ChartStyleConfig(dirName, fileName);
            // The constructed object only supplies the location; the object that load returns
            // replaces it as the shared instance.
            m_instance = (ChartStyleConfig)m_instance.load();
        }

        public new static ChartStyleConfig getInstance()
        {
            m_instance = (ChartStyleConfig)Config.checkInstance(m_instance);
            return m_instance;
        }
    }
}
