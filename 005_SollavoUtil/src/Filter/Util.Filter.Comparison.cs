using System;

namespace Sollavo.Util.Filter {
    /// <summary>
    /// The operator a comparator applies. Like is containment of the reference value.
    /// </summary>
    public enum Comparison {
        LessThan,
        LessThanOrEquals,
        Equals,
        GreaterThan,
        GreaterThanOrEquals,
        Like
    }
}
