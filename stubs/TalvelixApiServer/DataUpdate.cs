// Stand-in for the market-data API server: one line of data/updates.txt.
using System;

namespace TalvelixApiServer
{
    public class DataUpdate
    {
        public string UpdateDataType;
        public DateTime DataDate;
        public DateTime LastUpdated;
        /// <summary>
        /// Null when the update covers all instruments ("*").
        /// </summary>
        public string InstrumentKey;
    }
}
