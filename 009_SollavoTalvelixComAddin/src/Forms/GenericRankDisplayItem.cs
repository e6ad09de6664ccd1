/*
 * Wraps a RankMaximum so a list control can show it by name: ToString gets the display name from
 * AddinHelper, shows DEFAULT in place of "None", and drops a leading "Top By " or "Bottom By "
 * prefix. With no rank set, it falls back to the base ToString.
 */
using System;
using Sollavo.TalvelixApiCommon.DataModel;

namespace Sollavo.TalvelixComAddin.Forms
{
    public class GenericRankDisplayItem
    {
        private const string TOP_BY = "Top By";
        private const string BOTTOM_BY = "Bottom By";
        /// <summary>
        /// Shown in place of a rank whose display name is "None", in any letter case.
        /// </summary>
        public const string DEFAULT = "<Default>";

        private RankMaximum m_rankMaximum;

        public GenericRankDisplayItem(RankMaximum rank) { m_rankMaximum = rank; }

        public RankMaximum RankMaximum
        {
            get { return m_rankMaximum; }
            set { m_rankMaximum = value; }
        }

        public override string ToString()
        {
            if (m_rankMaximum != null)
            {
                string rankMaximumDisplayName = AddinHelper.GetRankMaximumDisplayName(m_rankMaximum);
                if (rankMaximumDisplayName.Equals("None", StringComparison.InvariantCultureIgnoreCase)) return DEFAULT;

                int rankOffSet = 0;
                // The offset is the prefix length plus one, to drop the separator after it: "Top
                // By Notional" gives 6 + 1 = 7, leaving "Notional".
                if (rankMaximumDisplayName.StartsWith(TOP_BY, StringComparison.InvariantCultureIgnoreCase)) { rankOffSet = TOP_BY.Length + 1; }
                else if (rankMaximumDisplayName.StartsWith(BOTTOM_BY, StringComparison.InvariantCultureIgnoreCase)) { rankOffSet = BOTTOM_BY.Length + 1; }

                if (rankOffSet > 0) { rankMaximumDisplayName = rankMaximumDisplayName.Substring(rankOffSet, rankMaximumDisplayName.Length - rankOffSet); }

                return rankMaximumDisplayName;
            }
            return base.ToString();
        }
    }
}
