using System;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    /// <summary>
    /// Wrapper component to provide the range support for a property in terms
    /// of it's maximum possible modifier index. This is used so that the Browser can
    /// communicate effectively with the webservice.
    /// </summary>
    [Serializable()]
    public class ApplicablePropertyModifier
    {
        private string m_name;
        /// <summary>
        /// A value of -1 marks a bound as unset.
        /// </summary>
        private int m_rangeMin = -1;
        private int m_rangeMax = -1;

        [XmlText]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlAttribute("RangeMax")]
        public int RangeMax
        {
            get { return m_rangeMax; }
            set { m_rangeMax = value; }
        }

        [XmlAttribute("RangeMin")]
        public int RangeMin
        {
            get { return m_rangeMin; }
            set { m_rangeMin = value; }
        }

        [XmlAttribute("IsMetricDate")]
        public bool IsMetricDate { get; set; }
        
        [XmlIgnore]
        public bool IsRanged
        {
            // A range exists only when both bounds are set and the maximum is strictly greater
            // than the minimum. For example, 2 to 2 is not ranged.
            get { return m_rangeMin > -1 && m_rangeMax > -1 && m_rangeMax > m_rangeMin; }
        }
    }
}
