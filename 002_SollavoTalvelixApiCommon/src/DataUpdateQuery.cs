using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    public class DataUpdateQuery
    {
        public DataUpdateQuery()
        {
            // MinValue means never queried, so every update after it qualifies.
            LastQueryDateTime = DateTime.MinValue;
            Items = new List<QueryItem>();
        }

        /// <summary>
        /// The last time the service was queried for this set of data.  The Query process
        /// will look for updates after this timestamp, so the client must save the current database server's
        /// timestamp when it is queried so that it can use it in the future
        /// </summary>
        [XmlAttribute("LastQueryDateTime")]
        public DateTime LastQueryDateTime { get; set; }

        /// <summary>
        /// The datatype being checked on this query.  A Data update item matches to data only from
        /// this query's datatype.
        /// </summary>
        [XmlAttribute("DataType")]
        public String DataType { get; set; }

        /// <summary>
        /// The items to interrogate.  This is a list the client constructs of the data that it wants to check for
        /// updates against.
        /// 
        /// If an item has no External IDs set, it will be matched by internal ID only.
        /// </summary>
        public List<QueryItem> Items { get; set; }
    }
}
