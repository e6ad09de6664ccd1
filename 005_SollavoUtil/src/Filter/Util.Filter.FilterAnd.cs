/*
 * Accepts an object only if both wrapped filters accept it. The right filter is not consulted when
 * the left one rejects.
 */
using System;

namespace Sollavo.Util.Filter {
	[Serializable]
    public class FilterAnd : IFilter {

        public FilterAnd(IFilter leftFilter, IFilter rightFilter) {
            m_leftFilter = leftFilter;
            m_rightFilter = rightFilter;
        }

        public bool contains(object o) {
			return m_leftFilter.contains(o) && m_rightFilter.contains(o);
		}

		private IFilter m_leftFilter;
		private IFilter m_rightFilter;
	}
}
