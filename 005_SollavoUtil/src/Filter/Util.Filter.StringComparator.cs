/*
 * Compares two values as strings using the invariant culture, optionally ignoring case, and
 * applies the operator chosen at construction. Ordering operators test the sign of the culture
 * comparison. Like tests whether the second string occurs inside the first, so "Annual Report"
 * against "report" under CaseInsensitiveLike is true.
 */
using System;
using System.Globalization;

namespace Sollavo.Util.Filter {
	[Serializable]
    public class StringComparator : IComparator {
        public static StringComparator CaseInsensitiveEquals = new StringComparator(Comparison.Equals, true);
        public static StringComparator CaseInsensitiveLike = new StringComparator(Comparison.Like, true);
        public static StringComparator CaseSensitiveEquals = new StringComparator(Comparison.Equals, false);
        public static StringComparator CaseSensitiveLike = new StringComparator(Comparison.Like, false);

        /// <summary>
        /// Zero means a plain case-sensitive comparison; the two-argument constructor switches it
        /// to IgnoreCase.
        /// </summary>
        private CompareOptions m_compareOptions = 0;
        private Comparison m_comparison = Comparison.Equals;
        private CompareInfo m_compareInfo = CultureInfo.InvariantCulture.CompareInfo;

        public StringComparator() {
        }
		public StringComparator(Comparison comparisonOperator, bool ignoreCase) {
			m_comparison = comparisonOperator;
			if (ignoreCase) {
            m_compareOptions = CompareOptions.IgnoreCase;
			}
		}

        public bool compare(object value1, object value2) {
            // Convert.ToString turns null into an empty string, and every string contains the
            // empty string, so a null or empty reference value matches anything under Like.
            string val1 = Convert.ToString(value1);
            string val2 = Convert.ToString(value2);
            int compare = m_compareInfo.Compare(val1, val2, m_compareOptions);
            switch (m_comparison) {
                case (Comparison.LessThan):
                    return compare < 0;
                case (Comparison.LessThanOrEquals):
                    return compare <= 0;
                case (Comparison.Equals):
                    return compare == 0;
                case (Comparison.GreaterThan):
                    return compare > 0;
                case (Comparison.GreaterThanOrEquals):
                    return compare >= 0;
                case (Comparison.Like):
                    return m_compareInfo.IndexOf(val1, val2, m_compareOptions) >= 0;
                default:
                    return false;
            }
        }
    }
}
