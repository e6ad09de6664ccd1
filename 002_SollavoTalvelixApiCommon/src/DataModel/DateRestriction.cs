using System;
using System.Xml.Serialization;
using Sollavo.Util.BaseTypes;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    /// <summary>
    /// Represents a single date restriction for an account set.
    /// A DateRestriction is used for specifying a single block of time that is allowed.  Multiple
    /// restrictions can be joined in a DateRestrictionSet to allow more than one period of time to be entitled.  The
    /// dates permitted by a restriction can be defined with an EndDateOffset, a Duration, and/or a NamedEndDate (in 
    /// the case of MONTHLY and QUARTERLY frequencies).
    /// 
    /// - EndDateOffset - specifies how far in the future this restriction will be applied.  This range is implemented under-the-covers
    /// as a DateRangePeriod.
    /// - Duration - specifies how far back from the EndDateOffset the restriction goes.  This can also be specified as a DateRangePeriod.
    /// - NamedEndDate - Used with Monthly and/or Quarterly frequencies to align the end date with the last date in the last month or quarter.
    /// 
    /// When both an EndDateOffset and NamedEndDate are specified, the end date offset is applied, and then the date is "rolled back" to
    /// the last date in a month or last date in a quarter or last date in a year as defined by whether the NamedEndDate is set to 
    /// LAST_MONTH_END, LAST_QUARTER_END, or LAST_YEAR_END.  If the named date does not apply to the frequency being requested, it will
    /// be ignored and the endDateOffest (or the latest date if no endDateOffset is defined) will be considered the restricted date.
    /// 
    /// If a date restriction applies only to BENCHMARKED data (for example, PRICE data is the only frequency subject to restriction rules), the benchmark date
    /// can be used in the EndDateOffset with the common naming convention BM{DateRangePeriod name}.  This name, of course, has to also be defined
    /// as a DateRangePeriod in the getType.xml file.  An example of what this would look like is to have an end date offset of BMYEST, and
    /// a Duration of 70D (namedEndDate does not apply for PRICE data so would not be used).  This would create a restriction that requires the 
    /// last day of PRICE data or BENCHMARKED DATA to be at least past yesterday and for a total duration of 70 days.  These restrictions
    /// are automatically broken up for demand services so the 70D would effectively be 49 history and 21 actual.  If the PRICE data was LAGGED by
    /// two weeks instead of being BENCHMARKED, the above restrictions would mean that the latest date in the price data that the data set would
    /// be permitted to access was 14 days ago, so an entitlement that would give 21 ACTUAL days would not be satisfied by the above restrictions,
    /// and the data returned would be the 49 days HISTORY lagged by two weeks (which is still 7 weeks back).
    /// </summary>
    public class DateRestriction
    {
        /// <summary>
        /// enum to be used with date restrictions to enable the range to endup at the last day of a month, quarter, or year.
        /// </summary>
        enum NamedDate
        {
            NONE=0,
            LAST_MONTH_END=1,
            LAST_QUARTER_END=2,
            LAST_YEAR_END=3
        }

        /// <summary>
        /// MaxValue is only a sentinel that no real latest date matches. The first checkLatestDate
        /// call therefore always builds m_dateRange.
        /// </summary>
        private DateTime m_latestDate = DateTime.MaxValue;
        private DateRangePeriod m_endDateOffsetPeriod = null;
        private DateRangePeriod m_duration = null;
        private NamedDate m_namedEndDate = NamedDate.NONE;
        private DateRange m_dateRange = null;

        [XmlElement("EndDateOffset")]
        public string EndDateOffsetName
        {
            get { return m_endDateOffsetPeriod == null ? null : m_endDateOffsetPeriod.Name; }
            // An unknown name gives whatever FindByName returns for it.
            set { m_endDateOffsetPeriod = value == null ? null : DateRangePeriod.FindByName(value); }
        }

        [XmlElement("Duration")]
        public string DurationName
        {
            get { return m_duration == null ? null : m_duration.Name; }
            set { m_duration = value == null ? null : DateRangePeriod.FindByName(value); }
        }

        [XmlElement("NamedEndDate")]
        public string NamedDateName
        {
            get { return m_namedEndDate == NamedDate.NONE ? null : m_namedEndDate.ToString(); }
            // Enum.Parse is case-sensitive here and throws on any name outside NamedDate.
            set { m_namedEndDate = value == null ? NamedDate.NONE : (NamedDate)Enum.Parse(typeof(NamedDate), value); }
        }

        /// <summary>
        /// Rolls back to the last business day before the current month, quarter or year. For
        /// example, latestDate 2013-01-25 with LAST_MONTH_END gives 2012-12-31, a Monday, which is
        /// kept.
        /// </summary>
        private DateTime getNamedDate(NamedDate namedDate, DateTime latestDate)
        {
            DateTime res = latestDate;

            switch (namedDate)
            {
                case NamedDate.LAST_MONTH_END:
                    res = getBusinessDate(new DateTime(latestDate.Year, latestDate.Month, 1).AddDays(-1));
                    break;
                case NamedDate.LAST_QUARTER_END:
                    res = getBusinessDate(new DateTime(latestDate.Year, findLastQuarterStartMonth(latestDate.Month), 1).AddDays(-1));
                    break;
                case NamedDate.LAST_YEAR_END:
                    res = getBusinessDate(new DateTime(latestDate.Year, 1, 1).AddDays(-1));
                    break;
            }

            return res;
        }

        /// <summary>
        /// Moves weekends back to the preceding Friday: Sunday goes back 2 days and Saturday 1.
        /// Holidays are not considered.
        /// </summary>
        private DateTime getBusinessDate(DateTime businessDate)
        {
            if (businessDate.DayOfWeek == DayOfWeek.Sunday)
            {
                businessDate = businessDate.AddDays(-2);
            }
            else if (businessDate.DayOfWeek == DayOfWeek.Saturday)
            {
                businessDate = businessDate.AddDays(-1);
            }

            return businessDate;
        }

        /// <summary>
        /// Returns the first month of the quarter that contains currentMonth. For example, 5 / 3 =
        /// 1.67 gives 4, and 12 gives 10. The result is then used as the current quarter start,
        /// whose previous day is the last quarter end.
        /// </summary>
        private int findLastQuarterStartMonth(int currentMonth)
        {
            double month = ((double)currentMonth / 3.0);
            int res = 10;

            if (month <= 1.0)
            {
                res = 1;
            }
            else if (month <= 2.0)
            {
                res = 4;
            }
            else if (month <= 3.0)
            {
                res = 7;
            }

            return res;
        }

        private DateRange getRange(DateTime latestDate)
        {
            // first, check the endDateOffset
            DateTime endDate = latestDate;
            DateTime fromDate = latestDate; ;
            // The EndDateOffset is applied first, and a named end date then rolls that date
            // back to the last month, quarter or year end.
            if (m_endDateOffsetPeriod != null)
            {
                endDate = m_endDateOffsetPeriod.getToDateRange(latestDate, false).To;
            }
            if (m_namedEndDate != NamedDate.NONE)
            {
                endDate = getNamedDate(m_namedEndDate, endDate);
            }

            // With no duration, fromDate stays equal to latestDate, so the range runs from
            // latestDate to endDate.
            if (m_duration != null)
            {
                fromDate = getBusinessDate(m_duration.getToDateRange(endDate, false).From);
            }

            return new DateRange(fromDate, endDate);
        }

        /// <summary>
        /// Caches the range for one latestDate. The range is rebuilt only when the latest date
        /// changes, and this is not synchronized across threads.
        /// </summary>
        private void checkLatestDate(DateTime latestDate)
        {
            if (!m_latestDate.Equals(latestDate))
            {
                m_latestDate = latestDate;
                m_dateRange = getRange(m_latestDate);
            }
        }

        /// <summary>
        /// Determines if a particular data is permitted by the DateRestriction's attributes.  This is the main method,
        /// along with getPermittedDates to use when DateRestrictions are in effect.
        /// </summary>
        /// <param name="date">the date to check against the restriction's period</param>
        /// <param name="latestDate">the current latest date in the system (as configured by the user).</param>
        /// <returns>true if the date parameter is permitted by the restriction, false otherwise.</returns>
        public bool isDatePermitted(DateTime date, DateTime latestDate)
        {
            checkLatestDate(latestDate);
            return m_dateRange.Contains(date);
        }

        /// <summary>
        /// Used to get the set of permitted dates for a given date range based on a restriction, used mostly by history services.
        /// </summary>
        /// <param name="range">the range against which a restriction should be applied.</param>
        /// <param name="latestDate">the current latest date in the system (as configured by the user).</param>
        /// <returns>a DateRangeSet that contains the range specified, intersected with the date range defined by the restriction's attributes
        /// and checked against the latest date in the system.</returns>
        public DateRangeSet getPermittedDates(DateRange range, DateTime latestDate)
        {
            checkLatestDate(latestDate);
            return new DateRangeSet { {DateRange.Intersection(range, m_dateRange), true} };
        }
    }
}
