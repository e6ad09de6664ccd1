// Stand-in for the market-data API server: one instrument of data/instruments.txt.
using System;
using System.Collections.Generic;

namespace TalvelixApiServer
{
    public class Instrument
    {
        public string Key;
        public string InstrumentType;
        /// <summary>
        /// Identifier type (upper case) to value.
        /// </summary>
        public Dictionary<string, string> Identifiers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// True when the instrument has this identifier; type ANY matches a value of any type.
        /// </summary>
        public bool Matches(string type, string value)
        {
            if (string.Equals(type, "ANY", StringComparison.OrdinalIgnoreCase))
            {
                foreach (string v in Identifiers.Values)
                {
                    if (string.Equals(v, value, StringComparison.OrdinalIgnoreCase)) return true;
                }
                return string.Equals(Key, value, StringComparison.OrdinalIgnoreCase);
            }
            string own;
            return Identifiers.TryGetValue(type, out own) && string.Equals(own, value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when an identifier of this type (any type for ANY) starts with the text.
        /// </summary>
        public bool StartsWith(string type, string text)
        {
            foreach (KeyValuePair<string, string> id in Identifiers)
            {
                if ((string.Equals(type, "ANY", StringComparison.OrdinalIgnoreCase) || string.Equals(type, id.Key, StringComparison.OrdinalIgnoreCase))
                    && id.Value.StartsWith(text, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public string DXLID
        {
            get
            {
                string id;
                return Identifiers.TryGetValue("DXLID", out id) ? id : Key;
            }
        }
    }
}
