/*
 * Checks the scheduling types. A Schedule survives a trip through its XML form, and each frequency
 * pattern turns a DateRange into run dates. The expected lists show the rules: the first run is
 * the first allowed day on or after the range start, and later runs come every Period units. Both
 * range ends are inclusive, and a daily pattern left at its defaults skips weekends.
 */
using System;
using System.Collections.Generic;
using Sollavo.Util.BaseTypes;
using Sollavo.Util.Scheduling;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class SchedulingTests
	{
		/// <summary>
		/// Fixes the year so that the weekday-based expectations hold.
		/// </summary>
		static DateTime D(int month, int day) { return new DateTime(2024, month, day); }

		[Fact]
		public void ScheduleRoundTripsAndGivesRunDates()
		{
			Schedule schedule = new Schedule { IsScheduled = true, StartDate = D(3, 1), EndDate = D(3, 31) };
			schedule.Recurrence.FrequencyType = ScheduleUnit.Weeks;
			// Setting FrequencyType to Weeks makes FrequencyPattern a WeeklyFrequencyPattern,
			// hence the cast.
			WeeklyFrequencyPattern weekly = (WeeklyFrequencyPattern)schedule.Recurrence.FrequencyPattern;
			weekly.Period = 1;
			weekly.DaysToRun = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Wednesday };

			Schedule copy = Schedule.FromXml(schedule.ToXml());
			Assert.True(copy.IsScheduled);
			Assert.Equal(D(3, 31), copy.EndDate);
			// D(3, 1) is a Friday, so the first Monday is D(3, 4), and Mondays and Wednesdays up
			// to D(3, 15) give four dates.
			Assert.Equal(new[] { D(3, 4), D(3, 6), D(3, 11), D(3, 13) },
				copy.Recurrence.FrequencyPattern.getDates(new DateRange(D(3, 1), D(3, 15))));

			DailyFrequencyPattern daily = new DailyFrequencyPattern { Period = 1 };
			// D(3, 2) and D(3, 3) are a weekend, so the default daily pattern skips them.
			Assert.Equal(new[] { D(3, 1), D(3, 4), D(3, 5) }, daily.getDates(new DateRange(D(3, 1), D(3, 5))));

			// One month counted back from the end gives D(2, 5) to D(3, 5).
			Assert.Equal(new DateRange(D(2, 5), D(3, 5)), new ScheduleSpan { Count = 1, Unit = ScheduleUnit.Months }.getRangeFromEnd(D(3, 5)));
		}

		[Fact]
		public void MonthlyRunsOnTheDayAfterShortMonths()
		{
			MonthlyFrequencyPattern monthly = new MonthlyFrequencyPattern { Period = 1, DayToRun = 15 };
			// Each month in the range yields its 15th, the short February included.
			Assert.Equal(new[] { D(2, 15), D(3, 15), D(4, 15) }, monthly.getDates(new DateRange(D(2, 1), D(4, 30))));
		}

		[Fact]
		public void FirstRunIsTheFirstAllowedDateOnOrAfterFrom_ThenEveryPeriod()
		{
			WeeklyFrequencyPattern weekly = new WeeklyFrequencyPattern { Period = 1, DaysToRun = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Wednesday } };
			// The range opens on a Wednesday, so that day is the first run even though Monday
			// comes first in DaysToRun.
			Assert.Equal(new[] { D(3, 6), D(3, 11), D(3, 13) }, weekly.getDates(new DateRange(D(3, 6), D(3, 13))));
			MonthlyFrequencyPattern monthly = new MonthlyFrequencyPattern { Period = 1, DayToRun = 10 };
			Assert.Equal(new[] { D(1, 10), D(2, 10), D(3, 10) }, monthly.getDates(new DateRange(D(1, 5), D(3, 31))));
			monthly = new MonthlyFrequencyPattern { Period = 2, DayToRun = 20 };
			// A Period of 2 skips every other month: January, March, May, July.
			Assert.Equal(new[] { D(1, 20), D(3, 20), D(5, 20), D(7, 20) }, monthly.getDates(new DateRange(D(1, 1), D(8, 31))));
			DailyFrequencyPattern daily = new DailyFrequencyPattern { Period = 3, BusinessDaysOnly = false };
			// With weekends allowed, a Period of 3 steps three calendar days at a time from D(3,
			// 1).
			Assert.Equal(new[] { D(3, 1), D(3, 4), D(3, 7), D(3, 10) }, daily.getDates(new DateRange(D(3, 1), D(3, 10))));
			YearlyFrequencyPattern yearly = new YearlyFrequencyPattern { Period = 1 };
			// The range end is inclusive, so the anniversary that falls exactly on it is returned.
			Assert.Equal(new[] { D(3, 1), new DateTime(2025, 3, 1), new DateTime(2026, 3, 1), new DateTime(2027, 3, 1) },
				yearly.getDates(new DateRange(D(3, 1), new DateTime(2027, 3, 1))));
		}
	}
}
