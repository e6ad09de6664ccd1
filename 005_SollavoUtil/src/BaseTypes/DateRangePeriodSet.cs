/*
 * A list of DateRangePeriod values that adds nothing to what List provides.
 */
using System.Collections.Generic;

namespace Sollavo.Util.BaseTypes
{
    public class DateRangePeriodSet : List<DateRangePeriod>
    {
        public DateRangePeriodSet()
        {
        }
    }
}
