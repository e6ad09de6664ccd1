// Stand-in for the market-data API server: one value of data/values.txt.
using System;

namespace TalvelixApiServer
{
    public class DataValue
    {
        public string Method;
        public string InstrumentKey;
        public string Field;
        public string Modifier;
        public string Filter;
        /// <summary>
        /// Null for a value given as "latest".
        /// </summary>
        public DateTime? Date;
        public object Value;
    }
}
