using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

namespace Sollavo.Util.BaseTypes
{
    /// An ordered set of DateRange
    public class DateRangeSet : CollectionBase, System.IFormattable, ICloneable
    {
        /// <summary>
        /// This instance is shared and mutable. The subtraction and intersection operators return
        /// a new set when their result is empty, so adding to a set that came from them does not
        /// change this one.
        /// </summary>
        public static readonly DateRangeSet Empty = new DateRangeSet();

        public DateRangeSet()
        {
        }

        #region Public methods

        /// <summary>
        /// Adds the specified business date.  Business dates must not overlap.
        /// </summary>
        /// <param name="date">The business date.</param>
        public virtual void Add(DateTime date)
        {
            // Ranges are kept newest first. Index 0 holds the latest To date, and the list runs
            // toward earlier dates.
            for (int index = 0; index < Count; ++index)
            {
                DateRange bd = this[index];

                // A date that touches or falls inside an existing range widens that range in
                // place. The widened range is then checked only against the next, older range, and
                // the two are joined if they now touch.
                if (bd.Adjoins(date))
                {
                    // see whether this range adjoins the next range in the list, if so combine them
                    bd.ExpandTo(date);
                    if (index < Count - 1)
                    {
                        DateRange nextBusinessDate = this[index + 1];
                        if (DateRange.Adjoins(bd, nextBusinessDate))
                        {
                            bd.ExpandTo(nextBusinessDate.From);
                            RemoveAt(index + 1);
                        }
                    }
                    return;
                }
                // where should we put it when it's got lower dates
                if (date > bd.To)
                {
                    List.Insert(index, new DateRange(date, date));
                    return;
                }
            }

            // that must be later on - or there were no dates
            List.Add(new DateRange(date, date));
        }

        ///<summary/>
        public virtual void Add(DateRange newRange, bool combine=true)
        {
            for (int index = 0; index < Count; ++index)
            {
                DateRange bd = this[index];

                // Merging can only cascade toward older ranges, which come later in the list. A
                // new range that spans several entries therefore has to meet the newest of them
                // first.
                if (combine && DateRange.Adjoins(bd, newRange))
                {
                    // The += operator produces a combined value. Writing it back with List[index]
                    // at the end is what stores the result in the set.
                    DateRange combinedBusinessDate = (DateRange)List[index];
                    combinedBusinessDate += newRange;
                    int nextOldIndex = index;
                    // The loop keeps absorbing following ranges while they touch the growing
                    // range. The index moves on only when no merge happens, because RemoveAt
                    // shifts the next candidate down into the same position.
                    while (nextOldIndex < Count - 1) // is there an older range after this, if so, combine it
                    {
                        DateRange nextBusinessDate = (DateRange)List[nextOldIndex + 1];
                        if (DateRange.Adjoins(combinedBusinessDate, nextBusinessDate))
                        {
                            combinedBusinessDate += nextBusinessDate;
                            try
                            {
                                RemoveAt(nextOldIndex + 1);
                            }
                            catch (Exception e)
                            {
                                throw new Exception("nextRange does not exist " + Count, e);
                            }
                        }
                        else
                            ++nextOldIndex;
                    }
                    List[index] = combinedBusinessDate;
                    return;
                }
                else
                {
                    // When combining is turned off, a range that overlaps an existing one is
                    // placed by date only and is not merged with it.
                    if (newRange.From > bd.To)
                    {
                        List.Insert(index, newRange);
                        return;
                    }
                }
            }
            // that must be later on - or there were no dates
            List.Add(newRange);
        }


        /// <summary/>
        public virtual void AddRange(ICollection dateRanges)
        {
            foreach (DateRange dr in dateRanges)
                Add(dr, true);
        }

        /// <summary>
        /// Inserts a business date range at a specified index.
        /// Not recommended as business dates must NOT overlap so the insertion point 
        /// MUST match the natural insertion point for the range, better to use Add(), which
        /// will maintain correct order.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public virtual void Insert(int index, DateRange value)
        {
            // Inserting at a given position is blocked because it could break the descending order
            // or the rule that ranges do not overlap.
            throw new NotSupportedException("Use DateRangeSet.Add() for insertion");
        }

        /// <summary>
        /// If the supplied date is within any of the ranges.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <returns>true if it does</returns>
        public bool Contains(DateTime day)
        {
            foreach (DateRange bd in this)
            {
                if (bd.Contains(day))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// If the specified range is wholly contained by this set.
        /// </summary>
        /// <param name="value">The business date range.</param>
        /// <param name="exact">If a partial intersection counts</param>
        /// <returns>true if it is</returns>
        public virtual bool Contains(DateRange value, bool exact = false)
        {
            foreach (DateRange bd in this)
            {
                if (bd.Contains(value, exact))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the index of the supplied value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>the index or -1</returns>
        public virtual int IndexOf(DateRange value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Gets the date range at the specified index.
        /// </summary>
        public virtual DateRange this[int index]
        {
            get
            {
                return (DateRange)List[index];
            }
        }

        /// <summary>
        /// Gets the date range which contains the specified date
        /// </summary>
        public DateRange this[DateTime day]
        {
            get
            {
                foreach (DateRange bd in this)
                {
                    if (bd.Contains(day))
                        return bd;
                }
                // A date that no range covers returns NullRange rather than null.
                return DateRange.NullRange;
            }
        }

        /// <summary>
        /// Remove the specified range
        /// </summary>
        /// <param name="value">The value.</param>
        public virtual void Remove(DateRange value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// The number of days in this set of ranges
        /// </summary>
        public int Days
        {
            // These sums rely on the ranges not overlapping. Ranges added with combining turned
            // off can overlap, and then their shared days are counted twice.
            get
            {
                if (List.Count == 0)
                    return 0;
                int days = 0;
                foreach (DateRange bd in this)
                    days += bd.Days;
                return days;
            }
        }

        /// <summary>
        /// The number of business days in this set of ranges
        /// </summary>
        public int BusinessDays
        {
            get
            {
                if (List.Count == 0)
                    return 0;
                int days = 0;
                foreach (DateRange bd in this)
                    days += bd.BusinessDays;
                return days;
            }
        }

        /// <summary>
        /// The number of days in this set of ranges - inclusive of To date
        /// </summary>
        public int DaysInclusive
        {
            get
            {
                if (List.Count == 0)
                    return 0;
                int days = 0;
                foreach (DateRange bd in this)
                    days += bd.DaysInclusive;
                return days;
            }
        }

        /// <summary>
        /// The 'latest' date range in this set
        /// </summary>
        public DateTime Latest
        {
            get
            {
                if (List.Count == 0)
                    throw new InvalidOperationException("DateRangeSet is empty");
                // Because the list is newest first, the latest date is the To date of the first
                // range.
                return this[0].To;
            }
        }

        /// <summary>
        /// The 'latest' date range in this set
        /// </summary>
        public DateRange LatestRange
        {
            get
            {
                if (List.Count == 0)
                    throw new InvalidOperationException("DateRangeSet is empty");
                return this[0];
            }
        }

        /// <summary>
        /// The 'earliest' date range in this set
        /// </summary>
        public DateTime Earliest
        {
            get
            {
                if (List.Count == 0)
                    throw new InvalidOperationException("DateRangeSet is empty");
                // The earliest date is the From date of the last range.
                return this[List.Count - 1].From;
            }
        }

        /// <summary>
        /// The 'earliest' date range in this set
        /// </summary>
        public DateRange EarliestRange
        {
            get
            {
                if (List.Count == 0)
                    throw new InvalidOperationException("DateRangeSet is empty");
                return this[List.Count - 1];
            }
        }

        /// <summary>
        /// The list of dates in this set
        /// </summary>
        public List<DateTime> AllDates
        {
            get
            {
                List<DateTime> list = new List<DateTime>();
                // Dates come out newest range first. Within each range they follow the range's own
                // enumeration order.
                foreach (DateRange dr in this.List)
                    foreach (DateTime dt in dr)
                        list.Add(dt);
                return list;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets are equal only when their ranges match position by position. Two sets with the same
        /// days but split at different points, which can happen when combining was turned off,
        /// compare unequal.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o == null || o.GetType() != GetType())
                return false;
            DateRangeSet other = (DateRangeSet)o;
            if (other.Count != this.Count)
                return false;
            for (int i = 0; i < this.Count; ++i)
                if (!other[i].Equals(this[i]))
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            int hashCode = this.Count.GetHashCode();
            for (int i = 0; i < Count; ++i)
                hashCode += 7 * this[i].GetHashCode();
            return hashCode;
        }

        #endregion

        /// <summary>
        /// Full copy of this DateRangeSet
        /// </summary>
        public object Clone()
        {
            DateRangeSet ret = new DateRangeSet();
            // Each range is copied before it is added, so changing a range in the clone does not
            // change the original.
            foreach (DateRange br in this)
                ret.Add((DateRange)br.Clone(), true);
            return ret;
        }

        ///<summary/>
        public DateRangeSet Merge(bool ignoreWeekends=false)
        {
            DateRangeSet drsNew = new DateRangeSet();
            for (int i = Count - 1; i >= 0; i--)
            {
                DateRange drNew = new DateRange(this[i].From, this[i].To);
                if (ignoreWeekends)
                {
                    var weekDate = drNew.To;
                    if (weekDate.DayOfWeek == DayOfWeek.Friday && i > 0)
                        drNew.ExpandTo(drNew.To.AddDays(2));
                }
                drsNew.Add(drNew, true);
            }
            return drsNew;
        }

        #region IFormattable Members

        public string ToString(string format, IFormatProvider formatProvider)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DateRange dr in this)
                sb.AppendFormat("[{0}]", dr);
            return sb.ToString();
        }

        #endregion

        #region Static operators

        /// <summary>
        /// +
        /// </summary>
        /// <param name="bdr1">The BDR1.</param>
        /// <param name="bdr2">The BDR2.</param>
        /// <returns>result</returns>
        public static DateRangeSet operator +(DateRangeSet bdr1, DateRangeSet bdr2)
        {
            DateRangeSet ret = (DateRangeSet)bdr1.Clone();
            foreach (DateRange dr in bdr2)
                ret.Add((DateRange)dr.Clone(), true);
            return ret;
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="bdr1">The BDR1.</param>
        /// <param name="bdr2">The BDR2.</param>
        /// <returns>result</returns>
        public static DateRangeSet operator -(DateRangeSet bdr1, DateRangeSet bdr2)
        {
            DateRangeSet drsResult = new DateRangeSet();

            // Subtracting nothing returns a copy, not the same instance. The loop below also
            // returns a new set.
            if (bdr2 == null || bdr2.Count == 0)
            {
                var clone = bdr1.Clone() as DateRangeSet;
                return clone;
            }

            foreach (DateRange dr1 in bdr1)
            {
                DateRange drResult = dr1.Clone() as DateRange;
                foreach (DateRange dr2 in bdr2)
                {
                    // Only ranges that both overlap and adjoin are split. The pieces from Split
                    // are handled so that Right is kept as finished and Left is checked against
                    // the remaining subtrahend ranges.
                    if (DateRange.Overlaps(drResult, dr2) && DateRange.Adjoins(drResult, dr2))
                    {
                        DateRangePair pair = DateRange.Split(drResult, dr2);
                        if (pair.Right != DateRange.NullRange)
                            drsResult.Add(pair.Right, true);
                        drResult = pair.Left;
                        if (drResult == DateRange.NullRange)
                            break;
                    }
                }
                if (drResult != DateRange.NullRange)
                    drsResult.Add(drResult, true);
            }
            return drsResult;
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="bdr1">The BDR1.</param>
        /// <param name="bdr2">The BDR2.</param>
        /// <returns>result</returns>
        public static DateRangeSet operator -(DateRangeSet bdr1, DateRange dr)
        {
            DateRangeSet bdr2 = new DateRangeSet();
            bdr2.Add(dr, true);
            return bdr1 - bdr2;
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="bdr1">The BDR1.</param>
        /// <param name="br">The BR.</param>
        /// <returns>result</returns>
        public static DateRangeSet operator -(DateRange dr, DateRangeSet bdr2)
        {
            DateRangeSet bdr1 = new DateRangeSet();
            bdr1.Add(dr, true);
            return bdr1 - bdr2;
        }

        /// <summary/>
        public static DateRangeSet Intersection(DateRangeSet rs, DateRange r)
        {
            DateRangeSet resultantSet = new DateRangeSet();

            foreach (DateRange i in rs)
            {
                DateRange rintersection = DateRange.Intersection(i, r);
                // Both null and NullRange mean the range did not intersect, so each is checked.
                if (rintersection != null && rintersection != DateRange.NullRange)
                {
                    resultantSet.Add(rintersection, true);
                }
            }

            return resultantSet;
        }

        #endregion Static operators

        #region IEnumerable

        /// <summary />
        public virtual Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        /// <summary>
        /// Strongly typed enumerator
        /// </summary>
        public class Enumerator : System.Collections.IEnumerator
        {
            #region constructors

            public Enumerator(DateRangeSet collection)
            {
                // The wrapped enumerator is CollectionBase's own. The cast is needed because this
                // class hides GetEnumerator with a version that has a different return type.
                wrapped = ((CollectionBase)collection).GetEnumerator();
            }
            #endregion constructors

            #region IEnumerator members

            /// <summary>
            /// Retrieves the current value from the enumerator
            /// </summary>
            public DateRange Current
            {
                get { return (DateRange)wrapped.Current; }
            }

            object IEnumerator.Current
            {
                get { return (DateRange)wrapped.Current; }
            }

            /// <summary>
            /// Move the enumerator to the next element - if any
            /// </summary>
            /// <returns> False if there are no more elements </returns>
            public bool MoveNext()
            {
                return wrapped.MoveNext();
            }

            /// <summary>
            /// Reset the enumerator to the start
            /// </summary>
            public void Reset()
            {
                wrapped.Reset();
            }

            #endregion IEnumerator members

            #region Instance Variables

            IEnumerator wrapped;

            #endregion Instance Variables
        }

        #endregion IEnumerable
    }
}
