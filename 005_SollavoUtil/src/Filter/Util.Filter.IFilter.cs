using System;

namespace Sollavo.Util.Filter {
    /// <summary>
    /// Decides whether an object passes the filter.
    /// </summary>
    public interface IFilter {
        bool contains(object o);
    }
}
