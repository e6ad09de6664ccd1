/*
 * Holds one query as an ID, a type, a method name and a list of items, laid out for XML
 * serialization. Clear cascades down through each item, which clears its fields and their dates,
 * before emptying the item list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Sollavo.TalvelixApiCommon
{
    public class Query : QueryObject
    {
        #region members

        private Guid m_id;
        private string m_clientid;

        [XmlAttribute("Type")]
        public QueryType Type { get; set; }
        [XmlAttribute("MethodName")]
        public string MethodName { get; set; }
        List<QueryItem> m_items = new List<QueryItem>();

        #endregion

        #region constructor

        public Query() { }


        #endregion

        #region properties

        public Guid ID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// Marked XmlIgnore, so the client ID is not carried through XML serialization and comes
        /// back null after deserializing.
        /// </summary>
        [XmlIgnore()]
        public string ClientID
        {
            get { return m_clientid; }
            set { m_clientid = value; }
        }

        public List<QueryItem> Items 
        {
            get { return m_items; }
            set { m_items = value; }
        }

        #endregion

        #region methods

        public void Clear()
        {
            // dispose the query items
            foreach ( QueryItem item in m_items )
            {
                item.Clear();
            }
            m_items.Clear();
        }

        #endregion
    }
}
