/*
 * Carries an instrument's ID, latest update date and update count as XML attributes.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    /// <summary>
    /// Represents a <see cref="Sollavo.Base.Instrument">Instrument's</see> recent change history. 
    /// </summary>
    public class InstrumentUpdateInfo
    {
        string m_talvelixID = string.Empty;
        DateTime m_lastUpdateDate;
        /// <summary>
        /// -1 marks an instance made by the default constructor, which AllInstrumentUpdate reports
        /// as true.
        /// </summary>
        int m_updateCount = -1;

        public InstrumentUpdateInfo()
        {
        }

        /// <summary>
        /// With a count of 1, AllInstrumentUpdate is false.
        /// </summary>
        public InstrumentUpdateInfo(string talvelixID, DateTime lastUpdateDate)
        {
            m_talvelixID = talvelixID;
            m_lastUpdateDate = lastUpdateDate;
            m_updateCount = 1;
        }

        /// <summary>
        /// This constructor sets no ID; any count other than 1 makes AllInstrumentUpdate true.
        /// </summary>
        public InstrumentUpdateInfo(DateTime lastUpdateDate, int updateCount)
        {
            m_lastUpdateDate = lastUpdateDate;
            m_updateCount = updateCount;
        }

        /// <summary>
        /// <see cref="Sollavo.Base.Instrument" /> ID. 
        /// </summary>
        [XmlAttribute("DXLID")]
        public string DXLID { get{ return m_talvelixID; }set { m_talvelixID = value; } }

        /// <summary>
        /// The date of the most recent <see cref="Sollavo.Base.InstrumentFieldUpdate" />.
        /// </summary>
        [XmlAttribute("LastUpdatedDate")]
        public DateTime LastUpdateDate { get { return m_lastUpdateDate; } set { m_lastUpdateDate = value; } }

        [XmlAttribute("UpdateCount")]
        public int UpdateCount { get { return m_updateCount; } set { m_updateCount = value; } }

        /// <summary>
        /// True whenever the count is not exactly 1, including the default -1 and 0.
        /// </summary>
        [XmlIgnore()]
        public bool AllInstrumentUpdate { get { return (m_updateCount != 1); } }
    }
}
