using System;

namespace Sollavo.Util.Filter {
    /// <summary>
    /// Compares a value with a reference value.
    /// </summary>
    public interface IComparator {
        bool compare(object value1, object value2);
    }
}
