/*
 * Accepts an object when the comparator, given the object first and the reference value second,
 * returns true. For example, with DoubleLessThan and 5, the value 3 passes.
 */
using System;

namespace Sollavo.Util.Filter {
	[Serializable]
    public class FilterCondition : IFilter {
        public FilterCondition(object referenceValue, IComparator comparator) {
            m_referenceValue = referenceValue;
            m_comparator = comparator;
        }

        public bool contains(object o) {
            return m_comparator.compare(o, m_referenceValue);
        }

		private object m_referenceValue;
		private IComparator m_comparator;
    }
}
