/*
 * A single requested field of an item: its name, an optional modifier and filter, and the dates
 * asked for it. buildKey joins name, modifier and filter with QueryItem's '|' separator into one
 * string. Clear drops the dates when the owning item is cleared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    public class QueryField : QueryObject
    {
        #region members

        string m_name = null;
        string m_modifier = null;
        string m_filter = null;
        List<QueryDate> m_dates = new List<QueryDate>();

        #endregion

        #region constructor

        public QueryField()
        {
        }

        #endregion

        #region properties

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlAttribute("Modifier")]
        public string Modifier
        {
            get { return m_modifier; }
            set { m_modifier = value; }
        }

        [XmlAttribute("Filter")]
        public string Filter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }

        public List<QueryDate> Dates
        {
            get { return m_dates; }
            set { m_dates = value; }
        }

        #endregion

        #region methods

        /// <summary>
        /// StringBuilder.Append adds nothing for null, so a field named PX with no modifier or
        /// filter yields "PX||". The key keeps the original case, unlike the identifier key.
        /// </summary>
        public string buildKey()
        {
            StringBuilder identifier = new StringBuilder();

            identifier.Append(Name);
            identifier.Append(QueryItem.IDENTIFIER_SEPARATOR);
            identifier.Append(Modifier);
            identifier.Append(QueryItem.IDENTIFIER_SEPARATOR);
            identifier.Append(Filter);

            return identifier.ToString();
        }

        public void Clear()
        {
            m_dates.Clear();
        }

        #endregion
    }
}
