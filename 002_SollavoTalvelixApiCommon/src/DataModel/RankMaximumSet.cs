/*
 * A dictionary of RankMaximum entries whose findRankMaximum searches the values, not the keys, for
 * a RankType match that ignores case.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    public class RankMaximumSet : Dictionary<string, RankMaximum>
    {
        public RankMaximumSet( int capacity ) : base( capacity )
        {
        }

        public RankMaximumSet()
            : base()
        {
        }

        /// <summary>
        /// Returns the first match in enumeration order, or null if none match; every entry's
        /// RankType must be non-null.
        /// </summary>
        public RankMaximum findRankMaximum(string rankTypeName)
        {
            RankMaximum result = null;
            foreach (RankMaximum maximum in this.Values)
            {
                if (maximum.RankType.Equals(rankTypeName, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = maximum;
                    break;
                }
            }

            return result;
        }
    }
}
