/*
 * Exercises date ranges, range sets and named periods, all on days of 2024 built by D. Ranges
 * include both ends, as Days and the overlap on a shared day show. BusinessDays counts the
 * weekdays after the start day up to the end. Periods turn a name or a "count unit" string into a
 * range that ends or starts at a given day.
 */
using System;
using Sollavo.Util.BaseTypes;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class DateTests
	{
		/// <summary>
		/// Builds a day of 2024 at midnight. 1 March 2024 is a Friday, which fixes the weekdays the
		/// business-day cases depend on.
		/// </summary>
		static DateTime D(int month, int day) { return new DateTime(2024, month, day); }

		[Fact]
		public void DateRangeOperations()
		{
			DateRange r = new DateRange(D(3, 1), D(3, 10));
			Assert.True(r.Contains(D(3, 5)));
			Assert.False(r.Contains(D(3, 11)));
			// The two ranges share only 10 March and still overlap, so the end day belongs to the
			// range.
			Assert.True(DateRange.Overlaps(r, new DateRange(D(3, 10), D(3, 20))));
			Assert.Equal(new DateRange(D(3, 5), D(3, 10)), DateRange.Intersection(r, new DateRange(D(3, 5), D(3, 20))));
			Assert.Null(DateRange.Intersection(r, new DateRange(D(3, 12), D(3, 20))));

			// Removing 4–6 March leaves 1–3 and 7–10, each side stopping one day short of the
			// removed range.
			DateRangePair split = DateRange.Split(r, new DateRange(D(3, 4), D(3, 6)));
			Assert.Equal(new DateRange(D(3, 1), D(3, 3)), split.Left);
			Assert.Equal(new DateRange(D(3, 7), D(3, 10)), split.Right);

			// Adding a range that lies past r's end spans from the earliest start to the latest
			// end, 1–20 March, including the gap 11–14.
			Assert.Equal(new DateRange(D(3, 1), D(3, 20)), r + new DateRange(D(3, 15), D(3, 20)));
			// The format reads the day first, so "01/03/2024" is 1 March, and '-' separates the
			// two dates.
			Assert.Equal(r, DateRange.Parse("01/03/2024-10/03/2024", "dd/MM/yyyy", '-'));
			Assert.Throws<ArgumentOutOfRangeException>(() => new DateRange(D(3, 2), D(3, 1)));
			// 1 to 10 March counts both ends, giving 10.
			Assert.Equal(10, r.Days);
			// Monday 4th to Friday 8th: the start day is not counted.
			Assert.Equal(4, new DateRange(D(3, 4), D(3, 8)).BusinessDays);
		}

		[Fact]
		public void BusinessDays_CountWeekendEndsAsNoBusinessDay()
		{
			// Monday 11th to Friday 15th counts 12–15, giving 4. Saturday to Sunday gives 0.
			// Friday to Saturday counts only the Saturday, giving 0. Saturday to Monday counts
			// only the Monday, giving 1.
			Assert.Equal(4, new DateRange(D(3, 11), D(3, 15)).BusinessDays);
			Assert.Equal(0, new DateRange(D(3, 16), D(3, 17)).BusinessDays);
			Assert.Equal(0, new DateRange(D(3, 15), D(3, 16)).BusinessDays);
			Assert.Equal(1, new DateRange(D(3, 16), D(3, 18)).BusinessDays);
			// three business days back from Saturday 16 March: Tuesday 12th to the 16th
			DateRange period = DateRangePeriod.Parse("3 BusinessDays").getToDateRange(D(3, 16));
			Assert.Equal(D(3, 12), period.From);
			// From the 12th, the days counted are 13, 14 and 15, and Saturday the 16th adds
			// nothing, so the range holds exactly the 3 requested.
			Assert.Equal(3, period.BusinessDays);
		}

		[Fact]
		public void SubtractTrimsTheCoveredEnd()
		{
			// A range covering r's start moves From to the day after its end (7th → 8th). One
			// covering r's end moves To to the day before its start (8th → 7th).
			DateRange r = new DateRange(D(3, 5), D(3, 10));
			Assert.Equal(new DateRange(D(3, 8), D(3, 10)), r - new DateRange(D(3, 1), D(3, 7)));
			Assert.Equal(new DateRange(D(3, 7), D(3, 10)), r - new DateRange(D(3, 5), D(3, 6)));
			Assert.Equal(new DateRange(D(3, 5), D(3, 7)), r - new DateRange(D(3, 8), D(3, 12)));
			// Covering all of r returns the shared NullRange instance itself, not a new empty
			// range.
			Assert.Same(DateRange.NullRange, r - new DateRange(D(3, 1), D(3, 12)));
			// a hole in the middle leaves r as it is
			Assert.Equal(r, r - new DateRange(D(3, 7), D(3, 8)));
		}

		[Fact]
		public void DateRangeSetMergesNewestFirst()
		{
			DateRangeSet set = new DateRangeSet();
			set.Add(new DateRange(D(3, 1), D(3, 3)));
			set.Add(new DateRange(D(3, 10), D(3, 12)));
			Assert.Equal(2, set.Count);
			// The newest range sits first: 10–12 is at index 0, ahead of 1–3.
			Assert.Equal(D(3, 10), set[0].From);

			// a range touching both joins them into one
			set.Add(new DateRange(D(3, 4), D(3, 9)));
			Assert.Single(set);
			// 4–9 adjoins both the 3rd and the 10th, so all three merge into 1–12.
			Assert.Equal(new DateRange(D(3, 1), D(3, 12)), set[0]);

			// The 13th adjoins the 12th and extends that range to 1–13. The 20th stands alone and,
			// being newest, takes index 0, pushing 1–13 to index 1.
			set.Add(D(3, 13));
			set.Add(D(3, 20));
			Assert.Equal(2, set.Count);
			Assert.Equal(new DateRange(D(3, 1), D(3, 13)), set[1]);
			Assert.True(set.Contains(D(3, 20)));
			Assert.False(set.Contains(D(3, 15)));
			// subtracting all of it gives a set of its own: adding to that leaves DateRangeSet.Empty empty
			(set - new DateRange(D(1, 1), D(12, 31))).Add(D(3, 1));
			Assert.Empty(DateRangeSet.Empty);

			DateRangeSet unmerged = new DateRangeSet();
			// Passing false skips merging, so the overlapping 1–5 and 3–8 stay as two entries.
			unmerged.Add(new DateRange(D(3, 1), D(3, 5)), false);
			unmerged.Add(new DateRange(D(3, 3), D(3, 8)), false);
			Assert.Equal(2, unmerged.Count);
		}

		[Fact]
		public void PeriodsByNameAndParsed()
		{
			// By default one week back from the 15th starts on the 8th, eight calendar days. With
			// false it starts on the 9th, seven days.
			Assert.Equal(new DateRange(D(3, 8), D(3, 15)), DateRangePeriod.FindByName("one week").getToDateRange(D(3, 15)));
			Assert.Equal(new DateRange(D(3, 9), D(3, 15)), DateRangePeriod.OneWeek.getToDateRange(D(3, 15), false));
			// One month forward from 1 January ends on 31 January, the day before the same date a
			// month later.
			Assert.Equal(new DateRange(D(1, 1), D(1, 31)), DateRangePeriod.OneMonth.getFromDateRange(D(1, 1)));

			// thirty business days back from Friday 15 March is Friday 2 February
			Assert.Equal(D(2, 2), DateRangePeriod.FindByName(DateRangePeriod.THIRTY_BUSINESS_DAYS).getToDateRange(D(3, 15)).From);
			// from Monday 4 March, three business days back skip the weekend
			Assert.Equal(D(2, 28), DateRangePeriod.Parse("3 BusinessDays").getToDateRange(D(3, 4)).From);
			// 15 − 13 = 2 March, the same counting as the default week case.
			Assert.Equal(D(3, 2), DateRangePeriod.Parse("13 days").getToDateRange(D(3, 15)).From);
			// "1 week" yields the existing OneWeek instance. An empty string gives null, and an
			// unknown unit throws ArgumentException.
			Assert.Same(DateRangePeriod.OneWeek, DateRangePeriod.Parse("1 week"));
			Assert.Null(DateRangePeriod.Parse(""));
			Assert.Throws<ArgumentException>(() => DateRangePeriod.Parse("fortnight"));
		}
	}
}
