using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
    /// <summary>
    /// XML-serialisable style of one axis of a chart area; Name is XAXIS, YAXIS, X2AXIS or Y2AXIS.
    /// </summary>
    public class AxisStyle
    {
        private string  m_name;
        private bool    m_startFromZero;

        public AxisStyle()
        {
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name;}
            set { m_name = value;}
        }

        [XmlAttribute("StartFromZero")]
        public bool StartFromZero
        {
            get { return m_startFromZero;}
            set { m_startFromZero = value;}
        }
    }
}
