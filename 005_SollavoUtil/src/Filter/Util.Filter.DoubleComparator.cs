/*
 * Compares two values numerically: both are converted to double, then the operator chosen at
 * construction is applied. The static instances cover the five supported operators. Any other
 * Comparison value, such as Like, makes compare return false.
 */
using System;

namespace Sollavo.Util.Filter {
	[Serializable]
    public class DoubleComparator : IComparator {
        public static DoubleComparator DoubleLessThan = new DoubleComparator(Comparison.LessThan);
        public static DoubleComparator DoubleLessThanOrEquals = new DoubleComparator(Comparison.LessThanOrEquals);
        public static DoubleComparator DoubleEquals = new DoubleComparator(Comparison.Equals);
        public static DoubleComparator DoubleGreaterThan = new DoubleComparator(Comparison.GreaterThan);
        public static DoubleComparator DoubleGreaterThanOrEquals = new DoubleComparator(Comparison.GreaterThanOrEquals);

        /// <summary>
        /// Equals is the default, which the parameterless constructor keeps.
        /// </summary>
        private Comparison m_comparisonOperator = Comparison.Equals;

        public DoubleComparator() {
        }

        public DoubleComparator(Comparison comparisonOperator) {
            m_comparisonOperator = comparisonOperator;
        }

        public bool compare(object value1, object value2) {
            double val1 = Convert.ToDouble(value1);
            double val2 = Convert.ToDouble(value2);
            switch (m_comparisonOperator) {
                case (Comparison.LessThan):
                    return val1 < val2;
                case (Comparison.LessThanOrEquals):
                    return val1 <= val2;
                case (Comparison.Equals):
                    return val1 == val2;
                case (Comparison.GreaterThan):
                    return val1 > val2;
                case (Comparison.GreaterThanOrEquals):
                    return val1 >= val2;
                default:
                    return false;
            }
        }
    }
}
