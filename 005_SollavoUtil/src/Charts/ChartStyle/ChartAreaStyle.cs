/*
 * The XML form of one chart area's look: a background colour, an optional gradient type with its
 * end colour, and the styles of its axes in a nested AxisStyles element. The constructor sets
 * nothing, so every member the XML leaves out stays null.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
    /// <summary>
    /// XML-serialisable chart area style. Colour and gradient values are stored as plain strings.
    /// </summary>
    [XmlInclude(typeof(AxisStyle))]
    public class ChartAreaStyle
    {
        private string                          m_backgroundColour;
        private string                          m_backgroundGradientType;
        private string                          m_backgroundGradientEndColour;
        /// <summary>
        /// No collection is created by default, so AxisStyles is null when the XML has no
        /// AxisStyles element. Callers have to check for null before reading Count.
        /// </summary>
        private AxisStyleCollection<AxisStyle>  m_axisStyles;

        public ChartAreaStyle()
        {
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

        [XmlElement("AxisStyles")]
        public AxisStyleCollection<AxisStyle> AxisStyles
        {
            get { return m_axisStyles;}
            set { m_axisStyles = value;}
        }
    }
}
