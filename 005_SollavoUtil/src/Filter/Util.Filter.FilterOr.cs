/*
 * Accepts an object if either wrapped filter accepts it. The right filter runs only when the left
 * one rejects.
 */
using System;

namespace Sollavo.Util.Filter {
	[Serializable]
	public class FilterOr : IFilter {

		public FilterOr(IFilter leftFilter, IFilter rightFilter) {
			m_leftFilter = leftFilter;
			m_rightFilter = rightFilter;
		}

		public bool contains(object o) {
			return m_leftFilter.contains(o) || m_rightFilter.contains(o);
		}

		private IFilter m_leftFilter;
		private IFilter m_rightFilter;
	}
}
