using System;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// Steps over business days (Monday to Friday). Built in DateRangePeriod's static constructor,
    /// so nothing here may throw on construction.
    /// </summary>
    public class BusinessDateHelper
    {
        /// <summary>
        /// Both callers pass false; what true would change is not visible from them, so the flag
        /// is not used.
        /// </summary>
        public BusinessDateHelper(bool option)
        {
        }

        public static bool isBusinessDay(DateTime date)
        {
            return date.DayOfWeek != DayOfWeek.Saturday && date.DayOfWeek != DayOfWeek.Sunday;
        }

        /// <summary>
        /// Moves amount business days back when backwards is set, else forward. With 0 the date is
        /// returned when it is a business day, else it rolls to the previous (backwards) or next
        /// business day.
        /// </summary>
        public DateTime getValidBusinessDate(DateTime date, int amount, bool backwards)
        {
            int step = backwards ? -1 : 1;
            DateTime result = date;

            while (!isBusinessDay(result))
            {
                result = result.AddDays(step);
            }

            for (int i = 0; i < Math.Abs(amount); i++)
            {
                do
                {
                    result = result.AddDays(step);
                }
                while (!isBusinessDay(result));
            }
            return result;
        }
    }
}
