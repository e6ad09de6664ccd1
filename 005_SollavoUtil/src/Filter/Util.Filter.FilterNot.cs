/*
 * Inverts the wrapped filter: it accepts exactly the objects that filter rejects, and vice versa.
 */
using System;

namespace Sollavo.Util.Filter {
	[Serializable]
    public class FilterNot : IFilter {

        public FilterNot(IFilter filter) {
            m_filter = filter;
        }

        public bool contains(object o) {
            return !m_filter.contains(o);
        }

		private IFilter m_filter;

    }
}
