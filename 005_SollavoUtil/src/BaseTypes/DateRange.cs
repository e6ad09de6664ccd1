using System;
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// Inclusive span of dates; From is never later than To once either constructor with two dates
    /// has run.
    /// </summary>
    [Serializable]
    public sealed class DateRange : ICloneable, IFormattable, IComparer<DateRange>, IComparable<DateRange>
    {
        public DateRange()
        {
        }

        public DateRange( DateTime fromDate, DateTime toDate )
        {
            if ( toDate < fromDate ) {
                throw new ArgumentOutOfRangeException( string.Format( "Bad date range supplied. To date ({0}) is less than from date ({1}).", toDate, fromDate ) );
            }

            m_fromDate = fromDate;
            m_toDate = toDate;
        }

        /// <summary>
        /// To stays at DateTime.MaxValue, so this is an open-ended range from the given date.
        /// </summary>
        public DateRange( DateTime fromDate )
        {
            m_fromDate = fromDate;
        }

        private DateRange( DateTime fromDate, DateTime toDate, bool alignStartOnBusinessDay = false )
            : this( fromDate, toDate )
        {
            if ( alignStartOnBusinessDay ) {
                // A weekend start is moved back to the preceding Friday, for example Sunday the
                // 7th becomes Friday the 5th.
                if ( m_fromDate.DayOfWeek == DayOfWeek.Saturday ) {
                    m_fromDate = m_fromDate.AddDays( -1.0 );
                } else if ( m_fromDate.DayOfWeek == DayOfWeek.Sunday ) {
                    m_fromDate = m_fromDate.AddDays( -2.0 );
                }
            }
        }

        /// <summary>
        /// Get or set the start date of this range.
        /// </summary>
        public DateTime From
        {
            get
            {
                return m_fromDate;
            }
            set
            {
                // Each setter checks against the other end, so moving a range later means setting
                // To before From.
                if ( value > m_toDate ) {
                    throw( new ArgumentOutOfRangeException() );
                }

                m_fromDate = value;
            }
        }

        /// <summary>
        /// Get or set the end date of this range.
        /// </summary>
        public DateTime To
        {
            get
            {
                return m_toDate;
            }
            set
            {
                if ( value < m_fromDate ) {
                    throw( new ArgumentOutOfRangeException() );
                }

                m_toDate = value;
            }
        }

        /// <summary>
        /// Get whether this range contains a specified date.
        /// </summary>
        /// <param name="date">Date to test for.</param>
        /// <returns>True if the specified range contains the specified date, otherwise false.</returns>
        public bool Contains( DateTime date )
        {
            return ( date >= m_fromDate && date <= m_toDate );
        }

        /// <summary>
        /// Get whether this range contains a specified date range.
        /// </summary>
        /// <param name="dateRange">Range to test for.</param>
        /// <returns>True if the range supplied is inside this range.</returns>
        public bool Contains( DateRange dateRange, bool exact = false )
        {
            if ( exact ) {
                return ( m_fromDate.Equals( dateRange.From ) && m_toDate.Equals( dateRange.To ) );
            } else {
                return ( Contains( dateRange.From ) && Contains( dateRange.To ) );
            }
        }

        /// <summary>
        /// Get whether two ranges overlap.
        /// </summary>
        /// <returns>True if the supplied ranges are not completely disjoint, otherwise false.</returns>
        public static bool Overlaps( DateRange r1, DateRange r2 )
        {
            // Both ends are inclusive, so ranges that share only a single instant count as
            // overlapping.
            return ( r1.Contains( r2.From ) || r1.Contains( r2.To )
                   || r2.Contains( r1.From ) || r2.Contains( r1.To ) );
        }

        /// <summary>
        /// Get whether a date adjoins the range.
        /// </summary>
        /// <param name="date">Date to test for.</param>
        /// <returns>True if the specified range adjoins the specified date, otherwise false.</returns>
        public bool Adjoins( DateTime date )
        {
            DateTime start = m_fromDate;
            // The extra day is skipped at the calendar limits, because AddDays there would throw.
            if ( start.Date > DateTime.MinValue.Date ) {
                start = start.AddDays( -1.0 );
            }
            DateTime end = m_toDate;
            if ( end.Date < DateTime.MaxValue.Date ) {
                end = end.AddDays( 1.0 );
            }
            return ( date >= start && date <= end );
        }

        /// <summary>
        /// Expand this range to contain a specified date if necessary.
        /// </summary>
        /// <param name="date">Date to consider.</param>
        public void ExpandTo( DateTime date )
        {
            // Only one end moves, because a date cannot be both before From and after To.
            if ( date < m_fromDate ) {
                m_fromDate = date;
            } else if ( date > m_toDate ) {
                m_toDate = date;
            }
        }

        /// <summary>
        /// Get whether two ranges adjoin eachother.
        /// </summary>
        /// <returns>True if the ranges supplied adjoin, otherwise false.</returns>
        public static bool Adjoins( DateRange dr1, DateRange dr2 )
        {
            return ( dr1.Adjoins( dr2.From ) || dr1.Adjoins( dr2.To ) || dr2.Adjoins( dr1.From ) || dr2.Adjoins( dr1.To ) );
        }

        /// <summary>
        /// Get the intersection of two ranges.
        /// </summary>
        /// <returns>Range representing the intersection, or null if they do not overlap.</returns>
        public static DateRange Intersection( DateRange r1, DateRange r2 )
        {
            if ( !Overlaps( r1, r2 ) ) {
                return null;
            }
            DateTime fromDate = ( r1.From > r2.From ? r1.From : r2.From );
            DateTime toDate = ( r1.To < r2.To ? r1.To : r2.To );
            return new DateRange( fromDate, toDate );
        }

        /// <summary>
        /// Split two ranges.
        /// </summary>
        /// <returns>DateRangePair containing the subranges of either range that do not overlap.</returns>
        public static DateRangePair Split( DateRange r1, DateRange r2 )
        {
            // Only pairs that overlap are split; returns DateRangePair.Null otherwise, and also
            // when neither side leaves any remainder.
            if ( !Overlaps( r1, r2 ) || !Adjoins( r1, r2 ) ) {
                return DateRangePair.Null;
            } else {
                DateRange left = DateRange.NullRange;
                DateRange right = DateRange.NullRange;
                DateTime bottom = r1.From;
                // Left is the part of r1 before r2 starts, right the part after r2 ends; for r1
                // 1st-10th and r2 4th-6th this gives 1st-3rd and 7th-10th.
                DateTime top = r2.From.AddDays( -1 );
                if ( top >= bottom ) {
                    left = new DateRange( bottom, top );
                }
                if ( r2.To < DateTime.MaxValue ) {
                    bottom = r2.To.AddDays( 1 );
                } else {
                    bottom = r2.To;
                }
                top = r1.To;
                if ( top >= bottom && bottom != DateTime.MaxValue ) {
                    right = new DateRange( bottom, top );
                }
                if ( ( left != DateRange.NullRange ) || ( right != DateRange.NullRange ) ) {
                    return new DateRangePair( left, right );
                } else {
                    return DateRangePair.Null;
                }
            }
        }

        /// <summary>
        /// Combine two ranges.
        /// </summary>
        /// <returns>Combined range, with newly assigned From and To properties.</returns>
        public static DateRange operator +( DateRange r1, DateRange r2 )
        {
            return new DateRange( r1.From < r2.From ? r1.From : r2.From,
                                  r1.To > r2.To ? r1.To : r2.To );
        }

        /// <summary>
        /// Subtract one range from another.
        /// </summary>
        /// <returns>NullRange if r2 contains r1, otherwise r1 adjusted to ensure no overlap with r2.</returns>
        public static DateRange operator -( DateRange r1, DateRange r2 )
        {
            // When r2 lies strictly inside r1 the result would be two pieces, so r1 is returned
            // unchanged.
            if ( !Overlaps( r1, r2 ) || ( r1.From < r2.From && r1.To > r2.To ) ) {
                return r1;
            } else if ( r2.Contains( r1 ) ) {
                return NullRange;
            } else {
                DateTime from = r1.From;
                // Trims whichever end of r1 r2 covers; for r1 1st-10th and r2 1st-4th (or an r2
                // that starts earlier) the result is 5th-10th.
                if ( r2.From <= r1.From ) {
                    if ( r2.To < DateTime.MaxValue ) {
                        from = r2.To.AddDays( 1 );
                    } else {
                        from = r2.To;
                    }
                }
                DateTime to = r1.To;
                if ( r2.To >= r1.To ) {
                    to = r2.From.AddDays( -1 );
                }
                return new DateRange( from, to );
            }
        }

        /// <summary>
        /// String to date range parser on the form dateFormat&lt;period&gt;dateFormat.
        /// </summary>
        /// <param name="rangeString">Range to parse.</param>
        /// <param name="dateFormat">Format for dates in string.</param>
        /// <param name="dateDelimiter">The character used to delimit the two dates.</param>
        /// <returns>The parsed DateRange.</returns>
        public static DateRange Parse( string rangeString, string dateFormat, char dateDelimiter )
        {
            // Requires exactly one delimiter; for example "01/02/2010-05/02/2010" with '-' gives
            // two parts, and any other count throws.
            string[] substrings = rangeString.Split( new char[] { dateDelimiter } );
            if ( substrings.Length != 2 ) {
                throw new ArgumentException( rangeString + " not in valid format" );
            }
            DateTime from = DateTime.ParseExact( substrings[0], dateFormat, null );
            DateTime to = DateTime.ParseExact( substrings[1], dateFormat, null );
            return new DateRange( from, to );
        }

        /// <summary>
        /// Test for equality with another object.
        /// </summary>
        /// <param name="o">Object to test against.</param>
        /// <returns>True if the object supplied is the same as this one, otherwise false.</returns>
        public override bool Equals( object o )
        {
            if ( o == null || o.GetType() != ( typeof( DateRange ) ) ) {
                return false;
            } else if ( o == this ) {
                return true;
            } else {
                DateRange r2 = ( DateRange )o;
                return ( this.From.Equals( r2.From ) ) && ( this.To.Equals( r2.To ) );
            }
        }

        /// <summary>
        /// Get a hash code for this object.
        /// </summary>
        public override int GetHashCode()
        {
            // Sum of the end hashes, so a range and one with the ends swapped hash the same.
            return ( this.To.GetHashCode() + this.From.GetHashCode() );
        }

        #region ICloneable Members

        public object Clone()
        {
            return new DateRange( this.m_fromDate, this.m_toDate );
        }

        public DateRange AlignStartOnBusinessDay()
        {
            return new DateRange( this.m_fromDate, this.m_toDate, true );
        }

        #endregion ICloneable Members

        #region IFormattable Members

        public string ToString( string format, IFormatProvider formatProvider )
        {
            // Both format arguments are ignored; output is always day/month/2-digit year, e.g.
            // "5/2/10->9/2/10".
            return string.Format( "{0}->{1}",
                                  this.m_fromDate.ToString( "d/M/yy" ),
                                  this.m_toDate.ToString( "d/M/yy" ) );
        }

        #endregion IFormattable Members

        /// <summary>
        /// Return the string representation of this object.
        /// </summary>
        /// <returns>String representation of this object.</returns>
        public override string ToString()
        {
            return this.ToString( null, null );
        }

        public int DaysInclusive
        {
            get
            {
                // Whole days between the ends plus one; 1st to 3rd gives 3. Days returns the same
                // value.
                return ( m_toDate - m_fromDate ).Days + 1;
            }
        }

        public int DaysExclusive
        {
            get
            {
                return ( m_toDate - m_fromDate ).Days;
            }
        }

        public int Days
        {
            get
            {
                return ( m_toDate - m_fromDate ).Days + 1;
            }
        }

        public int BusinessDays
        {
            get
            {
                // Counts whole days between the ends, so the start day itself is not counted;
                // Monday to Friday of one week gives 4.
                // A weekend end counts as the Friday before it: no business day lies between them.
                DateTime from = m_fromDate.AddDays( m_fromDate.DayOfWeek == DayOfWeek.Sunday ? -2 : m_fromDate.DayOfWeek == DayOfWeek.Saturday ? -1 : 0 );
                DateTime to = m_toDate.AddDays( m_toDate.DayOfWeek == DayOfWeek.Sunday ? -2 : m_toDate.DayOfWeek == DayOfWeek.Saturday ? -1 : 0 );
                int daysInRange = ( to - from ).Days;
                // days in whole weeks multiplied by 5, plus one for each day in the "initial segment" of the week; you know, after the weeks.
                int businessDays = ( daysInRange / 7 * 5 ) + ( daysInRange % 7 );
                // When the remainder crosses a Sunday-to-Saturday boundary a weekend fell inside
                // it, so two days are taken off.
                if ( to.DayOfWeek < from.DayOfWeek ) {
                    businessDays -= 2;
                }

                return businessDays;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new Enumerator( this );
        }

        /// <summary>
        /// Orders by start date only, so ranges with the same From compare as equal whatever their
        /// To.
        /// </summary>
        public int Compare( DateRange x, DateRange y )
        {
            if ( x.From > y.From ) {
                return 1;
            } else if ( x.From < y.From ) {
                return -1;
            } else {
                return 0;
            }
        }

        public int CompareTo( DateRange other )
        {
            return Compare( this, other );
        }

        #region Nested classes

        public class Enumerator : IEnumerator
        {
            public Enumerator( DateRange _range )
            {
                this.range = _range;
                this.first = true;
            }
            #region IEnumerator Members

            Object IEnumerator.Current
            {
                get { return date; }
            }

            /// <summary>
            /// The first call yields From, and each later call steps one day; enumeration ends once
            /// the date passes To.
            /// </summary>
            public bool MoveNext()
            {
                if ( this.first ) {
                    this.date = this.range.From;
                    this.first = false;
                } else {
                    this.date = this.date.AddDays( 1 );
                }

                return ( this.date <= this.range.To );
            }

            public void Reset()
            {
                this.first = true;
            }

            #endregion IEnumerator Members

            private DateRange range;
            private bool first;
            private DateTime date;
        }
        #endregion Nested classes

        #region Fields

        [NonSerialized()]
        public static readonly DateRange NullRange = new DateRange();
        public static readonly DateRange MaxRange = new DateRange( DateTime.MinValue, DateTime.MaxValue );

        #endregion Fields

        #region Private members

        private DateTime m_fromDate = DateTime.MaxValue;
        private DateTime m_toDate = DateTime.MaxValue;

        #endregion Private members
    }

    public sealed class DateRangePair
    {
        private DateRangePair()
        {
        }

        public DateRangePair( DateRange left, DateRange right )
        {
            m_left = left;
            m_right = right;
        }

        public DateRange Left
        {
            get { return m_left; }
        }
        public DateRange Right
        {
            get { return m_right; }
        }

        /// <summary>
        /// Both sides hold DateRange.NullRange, meaning nothing is left over.
        /// </summary>
        public static readonly DateRangePair Null = new DateRangePair();

        private DateRange m_left = DateRange.NullRange;
        private DateRange m_right = DateRange.NullRange;
    }
}
