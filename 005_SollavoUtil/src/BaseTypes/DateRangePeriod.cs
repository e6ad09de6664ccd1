/*
 * Keeps a registry of named look-back periods, each pairing a display name with an amount and
 * unit, and turns them into date ranges that end or start on a given day. The static constructor
 * calls InitialiseDateRangePeriods, which empties the shared list, creates the business-day helper
 * and then builds the predefined periods; each period adds itself to the list as it is
 * constructed. Parse and FindByName look a period up first by case-insensitive name, then by
 * "amount unit" text, and register a new ad-hoc period when no existing span matches. Every range
 * and day-count method goes through addTimeSpan, which moves a date forwards or backwards by the
 * span.
 */
#region Using Directives

using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;
#endregion


namespace Sollavo.Util.BaseTypes
{
    /// <summary/>
    [Serializable]
    public class DateRangePeriod
    {
        #region Constants

        /// <summary/>
        public const string ONE_DAY = "One Day";
        /// <summary/>
        public const string TWO_DAYS = "Two Days";
        /// <summary/>
        public const string ONE_WEEK = "One Week";
        /// <summary/>
        public const string TWO_WEEKS = "Two Weeks";
        /// <summary/>
        public const string THREE_WEEKS = "Three Weeks";
        /// <summary/>
        public const string ONE_MONTH = "One Month";
        /// <summary/>
        public const string THREE_MONTHS = "Three Months";
        /// <summary/>
        public const string ONE_QUARTER = "One Quarter";
        /// <summary/>
        public const string SIX_MONTHS = "Six Months";
        /// <summary/>
        public const string ONE_YEAR = "One Year";
        /// <summary/>
        public const string FIFTEEN_MONTHS = "Fifteen Months";
        /// <summary/>
        public const string EIGHTEEN_MONTHS = "Eighteen Months";
        /// <summary/>
        public const string TWO_YEARS = "Two Years";
        /// <summary/>
        public const string THREE_YEARS = "Three Years";
        /// <summary/>
        public const string FIVE_YEARS = "Five Years";
        /// <summary/>
        public const string TEN_YEARS = "Ten Years";
        /// <summary/>
        public const string THIRTY_BUSINESS_DAYS = "Thirty BusinessDays";

        #endregion

        /// <summary>
        /// Units a span can be counted in; addTimeSpan applies Quarter as 3 months, Years as 12
        /// months, Weeks as 7 days and BusinessDays through the shared helper.
        /// </summary>
        [Serializable]
        public enum Quantum
        {
            Days,
            Weeks,
            Months,
            Quarter,
            Years,
            BusinessDays
        }


        #region Static Variables

        [NonSerialized]
        static private ArrayList s_chartPeriods = new ArrayList();

        #endregion

        /// <summary>
        /// Amount-and-unit pair used as a period's span; inside this class the name hides
        /// System.TimeSpan. Equality is literal, so QUARTER (3 Months) does not equal a span of 1
        /// Quarter, and YEAR (12 Months) does not equal 1 Years.
        /// </summary>
        [Serializable]
        public struct TimeSpan
        {
            public static TimeSpan DAY = new TimeSpan(1, Quantum.Days);
            public static TimeSpan WEEK = new TimeSpan(1, Quantum.Weeks);
            public static TimeSpan MONTH = new TimeSpan(1, Quantum.Months);
            public static TimeSpan QUARTER = new TimeSpan(3, Quantum.Months);
            public static TimeSpan YEAR = new TimeSpan(12, Quantum.Months);
            int amount;
            Quantum quantum;

            public TimeSpan(int amount)
              : this(amount, Quantum.Days)
            { }

            public TimeSpan(Quantum quantum)
              : this(1, quantum)
            { }

            public TimeSpan(int _amount, Quantum _quantum)
            {
                amount = _amount;
                quantum = _quantum;
            }

            /// <summary>
            /// Picks the unit from the first letter of the upper-cased text only, so "m", "Month"
            /// and "MINUTES" all give Months, and any unknown letter falls back to Days; an empty
            /// string fails on the index.
            /// </summary>
            public TimeSpan(int _amount, string _quantum)
            {
                amount = _amount;
                _quantum = _quantum.ToUpper();
                switch (_quantum[0])
                {
                    case 'D': quantum = Quantum.Days; break;
                    case 'W': quantum = Quantum.Weeks; break;
                    case 'M': quantum = Quantum.Months; break;
                    case 'Q': quantum = Quantum.Quarter; break;
                    case 'Y': quantum = Quantum.Years; break;
                    case 'B': quantum = Quantum.BusinessDays; break;
                    default: quantum = Quantum.Days; break;
                }
            }

            public int Amount
            {
                get { return amount; }
            }
            public Quantum Quantum
            {
                get { return quantum; }
            }

            public static TimeSpan operator *(TimeSpan timespan, int multiple)
            {
                return multiple * timespan;
            }

            /// <summary>
            /// Scales only the amount and keeps the unit: 3 * WEEK gives 3 Weeks, not 21 Days.
            /// </summary>
            public static TimeSpan operator *(int multiple, TimeSpan timeSpan)
            {
                return new TimeSpan(timeSpan.amount * multiple, timeSpan.quantum);
            }

            public override bool Equals(object obj)
            {
                TimeSpan ts = (TimeSpan)obj;
                return this.quantum == ts.quantum && this.amount == ts.amount;
            }

            /// <summary>
            /// Equal spans always give equal sums, as Equals requires, though different spans can
            /// also share a hash value.
            /// </summary>
            public override int GetHashCode()
            {
                return quantum.GetHashCode() + amount.GetHashCode();
            }

            /// <summary>
            /// Produces text such as "2 Days", which becomes the name of ad-hoc periods and is also
            /// the "amount unit" form that Parse reads back.
            /// </summary>
            public override string ToString()
            {
                return Amount.ToString() + " " + Quantum.ToString();
            }
        }

        #region Static Initialaiser

        /// <summary/>
        public static DateRangePeriod OneDay = null;
        /// <summary/>
        public static DateRangePeriod TwoDays = null;
        /// <summary/>
        public static DateRangePeriod OneWeek = null;
        /// <summary/>
        public static DateRangePeriod TwoWeeks = null;
        /// <summary/>
        public static DateRangePeriod ThreeWeeks = null;
        /// <summary/>
        public static DateRangePeriod OneMonth = null;
        /// <summary/>
        public static DateRangePeriod ThreeMonths = null;
        /// <summary/>
        public static DateRangePeriod OneQuarter = null;
        /// <summary/>
        public static DateRangePeriod SixMonths = null;
        /// <summary/>
        public static DateRangePeriod FifteenMonths = null;
        /// <summary/>
        public static DateRangePeriod EighteenMonths = null;
        /// <summary/>
        public static DateRangePeriod OneYear = null;
        /// <summary/>
        public static DateRangePeriod TwoYears = null;
        /// <summary/>
        public static DateRangePeriod ThreeYears = null;
        /// <summary/>
        public static DateRangePeriod FiveYears = null;
        /// <summary/>
        public static DateRangePeriod TenYears = null;
        ///<summary/>
        public static DateRangePeriod ThirtyBusinessDays = null;
        /// <summary/>
        public static DateRangePeriod All = null;

        #endregion
        #region Static Initialiser

        /// <summary>
        /// Fills the registry when the type is first used; a later call to
        /// InitialiseDateRangePeriods rebuilds it and replaces the static fields with new
        /// instances.
        /// </summary>
        static DateRangePeriod()
        {
            InitialiseDateRangePeriods();
        }
        #endregion
        #region Instance Variables

        private string m_name;
        private TimeSpan m_timeSpan;
        /// <summary>
        /// Shared by every period and created in InitialiseDateRangePeriods before any period is
        /// built; only BusinessDays spans use it.
        /// </summary>
        static private BusinessDateHelper s_businessDateHelper = null;
        private DateTime m_toDate = DateTime.MinValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Ad-hoc periods are named after their span, so a 4 Weeks span is registered as "4 Weeks"
        /// and a later Parse of that text finds it by name.
        /// </summary>
        private DateRangePeriod(TimeSpan timeSpan)
          : this(timeSpan.ToString(), timeSpan)
        { }

        /// <summary>
        /// Names must be unique ignoring case: a duplicate throws before the add, so the rejected
        /// instance never joins the registry. The add itself is done under a lock on the shared
        /// list.
        /// </summary>
        private DateRangePeriod(string name, TimeSpan timeSpan)
        {
            m_name = name;
            m_timeSpan = timeSpan;
            m_toDate = DateTime.Today;

            if (findByName(name) != null)
                throw new ArgumentException(string.Format("DateRangePeriod name {0} already exists!", name));

            lock (s_chartPeriods)
                s_chartPeriods.Add(this);
        }
        #endregion
        public static void InitialiseDateRangePeriods()
        {
            // Clearing first lets the predefined names be created again without tripping the
            // duplicate check; it also drops any ad-hoc periods that Parse registered.
            s_chartPeriods.Clear();
            s_businessDateHelper = new BusinessDateHelper(false);
            OneDay = new DateRangePeriod(ONE_DAY, new TimeSpan(1, Quantum.Days));
            TwoDays = new DateRangePeriod(TWO_DAYS, new TimeSpan(2, Quantum.Days));
            OneWeek = new DateRangePeriod(ONE_WEEK, new TimeSpan(1, Quantum.Weeks));
            TwoWeeks = new DateRangePeriod(TWO_WEEKS, new TimeSpan(2, Quantum.Weeks));
            ThreeWeeks = new DateRangePeriod(THREE_WEEKS, new TimeSpan(3, Quantum.Weeks));
            OneMonth = new DateRangePeriod(ONE_MONTH, new TimeSpan(1, Quantum.Months));
            ThreeMonths = new DateRangePeriod(THREE_MONTHS, new TimeSpan(3, Quantum.Months));
            OneQuarter = new DateRangePeriod(ONE_QUARTER, new TimeSpan(1, Quantum.Quarter));
            SixMonths = new DateRangePeriod(SIX_MONTHS, new TimeSpan(6, Quantum.Months));
            OneYear = new DateRangePeriod(ONE_YEAR, new TimeSpan(1, Quantum.Years));
            FifteenMonths = new DateRangePeriod(FIFTEEN_MONTHS, new TimeSpan(15, Quantum.Months));
            EighteenMonths = new DateRangePeriod(EIGHTEEN_MONTHS, new TimeSpan(18, Quantum.Months));
            TwoYears = new DateRangePeriod(TWO_YEARS, new TimeSpan(2, Quantum.Years));
            ThreeYears = new DateRangePeriod(THREE_YEARS, new TimeSpan(3, Quantum.Years));
            FiveYears = new DateRangePeriod(FIVE_YEARS, new TimeSpan(5, Quantum.Years));
            TenYears = new DateRangePeriod(TEN_YEARS, new TimeSpan(10, Quantum.Years));
            ThirtyBusinessDays = new DateRangePeriod(THIRTY_BUSINESS_DAYS, new TimeSpan(30, Quantum.BusinessDays));
        }

        #region Public Properties
        ///<summary/>        
        public string Name
        {
            get { return m_name; }
        }


        /// <summary/>
        public DateTime To
        {
            get { return m_toDate; }
            set { m_toDate = value; }
        }


        /// <summary/>
        public DateRange DateRange
        {
            get
            {
                // Recomputed on each read from the current day, so its value, and with it Equals
                // and GetHashCode, changes when the day changes.
                return getToDateRange(DateTime.Today);
            }
        }

        /// <summary/>
        public TimeSpan Span
        {
            get
            {
                return m_timeSpan;
            }
        }
        #endregion

        #region Public methods

        /// <summary/>
        public DateRange getToDateRange(DateTime toDate)
        {
            return getToDateRange(toDate, true);
        }

        /// <summary/>
        public DateRange getToDateRange(DateTime toDate, bool fromDateInclusive)
        {
            // The start is the end moved back by the span. With OneWeek and an end on day 10 the
            // start is day 3, or day 4 when fromDateInclusive is false. With OneMonth ending on
            // the 31st after a 30-day month, AddMonths clamps the start to the 30th.
            DateTime fromDate = addTimeSpan(toDate, m_timeSpan, true);
            if (!fromDateInclusive)
                fromDate = fromDate.AddDays(1);

            return new DateRange(fromDate, toDate);
        }

        /// <summary/>
        public DateRange getFromDateRange(DateTime fromDate)
        {
            // Moves forward by the span, then back one day, so OneWeek from day 3 ends on day 9
            // rather than on day 10.
            DateTime toDate = addTimeSpan(fromDate, m_timeSpan, false);
            toDate = toDate.AddDays(-1);
            return new DateRange(fromDate, toDate);
        }


        /// <summary/>
        public int getDaysFrom(DateTime fromDate)
        {
            // Counts the calendar days the span covers from fromDate, for example 7 for OneWeek.
            // For month-based units the count depends on the month lengths crossed, and for
            // BusinessDays on the date the helper returns.
            return (addTimeSpan(fromDate, m_timeSpan, false) - fromDate).Days;
        }

        /// <summary/>
        public int getDaysTo(DateTime toDate)
        {
            // Same count taken backwards from toDate, so for month-based spans it can differ from
            // getDaysFrom when the months crossed have different lengths.
            return (toDate - addTimeSpan(toDate, m_timeSpan, true)).Days;
        }

        /// <summary/>
        public override string ToString()
        {
            return m_name;
        }

        #endregion

        #region Public Static Properties

        /// <summary/>
        public static ICollection DateRangePeriods
        {
            // Exposes the live shared list, so it includes ad-hoc periods added by Parse and its
            // contents change whenever Parse or InitialiseDateRangePeriods runs.
            get { return s_chartPeriods; }
        }

        #endregion
        #region Public static methods

        /// <summary>
        /// Finds the date range period by name
        /// </summary>
        /// <param name="name">the name</param>
        /// <returns>the date range period</returns>
        public static DateRangePeriod FindByName(string name)
        {
            // Goes through Parse, so besides exact names it accepts "amount unit" text and may
            // register a new ad-hoc period. It returns null for null or empty input and throws
            // ArgumentException for text it cannot read.
            return Parse(name);
        }


        /// <summary>
        /// Linear scan of the registry comparing lower-cased names; returns the first match or
        /// null.
        /// </summary>
        private static DateRangePeriod findByName(string name)
        {
            string lowerName = name.ToLower();
            for (int i = 0; i < s_chartPeriods.Count; ++i)
                if (((DateRangePeriod)s_chartPeriods[i]).Name.ToLower() == lowerName)
                    return (DateRangePeriod)s_chartPeriods[i];
            return null;
        }

        /// <summary/>
        public static DateRangePeriod Parse(string period)
        {
            DateRangePeriod chartingPeriod = null;

            // Null or empty input returns null rather than throwing. Whitespace-only text passes
            // this check, trims to empty and then fails the token count.
            if (string.IsNullOrEmpty(period) == false)
            {
                period = period.Trim();

                // Exact names win over span matching, so "one week" returns OneWeek directly.
                chartingPeriod = findByName(period);

                if (chartingPeriod == null)
                {
                    try
                    {
                        // Expects exactly two space-separated tokens. "2 days" gives amount 2 and
                        // unit Days, which Parse(TimeSpan) resolves to TwoDays. Both "2" and "2
                        // business days" fail the token count.
                        string[] tokens = period.Split(new char[] { (' ') }, StringSplitOptions.RemoveEmptyEntries);
                        if (tokens.Length == 2)
                        {
                            // A leading sign is accepted, so "-2 days" yields a negative amount
                            // that moves ranges the other way.
                            int amount = int.Parse(tokens[0]);
                            string quantum = tokens[1];
                            TimeSpan ts = new TimeSpan(amount, quantum);
                            chartingPeriod = Parse(ts);
                            if (chartingPeriod == null)
                                // create an ad-hoc period
                                chartingPeriod = new DateRangePeriod(ts);
                        }
                        else
                        {
                            throw new ArgumentException("Invalid number of tokens " + tokens.Length);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure here, such as a bad number or the wrong token count, reaches
                        // the caller as an ArgumentException wrapping the original exception.
                        throw new ArgumentException("Unable to parse date range period " + period, e);
                    }
                }
            }
            return chartingPeriod;
        }

        /// <summary>
        /// Returns the first registered period whose span is exactly equal; otherwise it constructs
        /// and registers a new ad-hoc period, so the result is never null. Because matching is
        /// literal, 12 Months does not find OneYear and creates "12 Months" instead.
        /// </summary>
        public static DateRangePeriod Parse(TimeSpan ts)
        {
            for (int i = 0; i < s_chartPeriods.Count; i++)
            {
                DateRangePeriod rc = (DateRangePeriod)s_chartPeriods[i];
                if (rc.Span.Equals(ts))
                    return rc;
            }

            // ad-hoc
            return new DateRangePeriod(ts);
        }
        #endregion

        /// <summary>
        /// A true negate moves the date backwards. Calendar units become a signed count of days or
        /// months; BusinessDays instead passes the unsigned amount together with the negate flag to
        /// the helper.
        /// </summary>
        private DateTime addTimeSpan(DateTime dateTime, TimeSpan timeSpan, bool negate)
        {
            int amount = negate ? -timeSpan.Amount : timeSpan.Amount;

            switch (timeSpan.Quantum)
            {
                case Quantum.Days:
                    return dateTime.AddDays(amount);
                case Quantum.Weeks:
                    return dateTime.AddDays(amount * 7);
                case Quantum.Months:
                    return dateTime.AddMonths(amount);
                case Quantum.Quarter:
                    return dateTime.AddMonths(amount * 3);
                case Quantum.Years:
                    return dateTime.AddMonths(amount * 12);
                case Quantum.BusinessDays:
                    return s_businessDateHelper.getValidBusinessDate(dateTime, timeSpan.Amount, negate);
            }
            // Reached only for a Quantum value outside the declared members, in which case the
            // date is returned unchanged.
            return dateTime;
        }

        #region IEquatable

        /// <summary>
        /// Two periods are equal when their ranges ending today share the same From and To.
        /// Differently named periods such as ThreeMonths and OneQuarter therefore compare equal,
        /// and whether two spans match can depend on the current day.
        /// </summary>
        public override bool Equals(object obj)
        {
            DateRangePeriod other = obj as DateRangePeriod;
            if (other != null)
            {
                DateTime fromDate = DateRange.From;
                if (!fromDate.Equals(other.DateRange.From))
                    return false;
                return DateRange.To.Equals(other.DateRange.To);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Built from the same range ending today that Equals compares, so the hash code also
            // changes from day to day.
            return DateRange.GetHashCode();
        }


        #endregion
    }//DateRangePeriod
}
