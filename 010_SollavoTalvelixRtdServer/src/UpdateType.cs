using System.Xml.Serialization;

namespace Sollavo.TalvelixRtdServer
{
    /// <summary>
    /// One kind of server-side data update the RTD server polls for: topics whose method has this
    /// UpdateDataType (ApiMethodDefinition.UpdateDataType) are checked every
    /// RefreshFrequencyInMilliseconds; IncludeItems sends the topics' identifiers with the check.
    /// </summary>
    public class UpdateType
    {
        private string m_updateDataType = "Data";
        private int m_refreshFrequencyInMilliseconds = 60000;
        private bool m_includeItems = true;

        [XmlAttribute("UpdateDataType")]
        public string UpdateDataType
        {
            get { return m_updateDataType; }
            set { m_updateDataType = value; }
        }

        [XmlAttribute("RefreshFrequencyInMilliseconds")]
        public int RefreshFrequencyInMilliseconds
        {
            get { return m_refreshFrequencyInMilliseconds; }
            set { m_refreshFrequencyInMilliseconds = value; }
        }

        [XmlAttribute("IncludeItems")]
        public bool IncludeItems
        {
            get { return m_includeItems; }
            set { m_includeItems = value; }
        }
    }
}
