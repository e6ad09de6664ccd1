/*
 * One requested date within a field, paired with the result filled in for it. A new instance
 * starts with its date at DATE_LATEST, which is DateTime.MinValue.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    public class QueryDate : QueryObject
    {
        public static DateTime DATE_LATEST = DateTime.MinValue;

        #region members

        object m_result = null;

        [XmlAttribute("Date")]
        public DateTime Date { get; set; }
        [XmlElement("Result")]
        public object Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        #endregion

        #region constructor

        public QueryDate()
        {
            Date = DATE_LATEST;

        }

        #endregion
    }
}
