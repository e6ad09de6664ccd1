/*
 * Combo entry for a RankMaximum in MarginDataIdentifierForm, which reads RankMaximum back to get
 * the rank type and its maximum ranking. ToString takes the name from AddinHelper, shows
 * "<Select...>" (the form's DEFAULT) for "None", and drops a leading "Top By " or "Bottom By ".
 */
using System;
using Sollavo.TalvelixApiCommon.DataModel;

namespace Sollavo.TalvelixComAddin.Forms
{
    public class MarginDisplayItem
    {
        private const string TOP_BY = "Top By";
        private const string BOTTOM_BY = "Bottom By";

        private RankMaximum m_rankMaximum;

        public MarginDisplayItem(RankMaximum rank) { m_rankMaximum = rank; }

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
                // "None" is matched in any letter case, and its text equals the form's DEFAULT.
                if (rankMaximumDisplayName.Equals("None", StringComparison.InvariantCultureIgnoreCase)) return "<Select...>";

                int rankOffSet = 0;
                // The prefix length plus one also drops the separator: "Bottom By Delta" gives 9 +
                // 1 = 10, leaving "Delta".
                if (rankMaximumDisplayName.StartsWith(TOP_BY, StringComparison.InvariantCultureIgnoreCase)) { rankOffSet = TOP_BY.Length + 1; }
                else if (rankMaximumDisplayName.StartsWith(BOTTOM_BY, StringComparison.InvariantCultureIgnoreCase)) { rankOffSet = BOTTOM_BY.Length + 1; }

                if (rankOffSet > 0) { rankMaximumDisplayName = rankMaximumDisplayName.Substring(rankOffSet, rankMaximumDisplayName.Length - rankOffSet); }

                return rankMaximumDisplayName;
            }
            // With no rank set, the base ToString is used.
            return base.ToString();
        }
    }
}
