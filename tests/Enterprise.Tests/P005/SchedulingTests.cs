using System;
using System.Collections.Generic;
using Sollavo.Util.BaseTypes;
using Sollavo.Util.Scheduling;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class SchedulingTests
	{
		static DateTime D(int month, int day) { return new DateTime(2024, month, day); }

		[Fact]
		public void ScheduleRoundTripsAndGivesRunDates()
		{
			Schedule schedule = new Schedule { IsScheduled = true, StartDate = D(3, 1), EndDate = D(3, 31) };
			schedule.Recurrence.FrequencyType = ScheduleUnit.Weeks;
			WeeklyFrequencyPattern weekly = (WeeklyFrequencyPattern)schedule.Recurrence.FrequencyPattern;
			weekly.Period = 1;
			weekly.DaysToRun = new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Wednesday };

			Schedule copy = Schedule.FromXml(schedule.ToXml());
			Assert.True(copy.IsScheduled);
			Assert.Equal(D(3, 31), copy.EndDate);
			Assert.Equal(new[] { D(3, 4), D(3, 6), D(3, 11), D(3, 13) },
				copy.Recurrence.FrequencyPattern.getDates(new DateRange(D(3, 1), D(3, 15))));

			DailyFrequencyPattern daily = new DailyFrequencyPattern { Period = 1 };
			Assert.Equal(new[] { D(3, 1), D(3, 4), D(3, 5) }, daily.getDates(new DateRange(D(3, 1), D(3, 5))));

			Assert.Equal(new DateRange(D(2, 5), D(3, 5)), new ScheduleSpan { Count = 1, Unit = ScheduleUnit.Months }.getRangeFromEnd(D(3, 5)));
		}

		[Fact]
		public void MonthlyRunsOnTheDayAfterShortMonths()
		{
			MonthlyFrequencyPattern monthly = new MonthlyFrequencyPattern { Period = 1, DayToRun = 15 };
			// the walk starts on 31 January; February has no 31st
			Assert.Equal(new[] { D(2, 15), D(3, 15), D(4, 15) }, monthly.getDates(new DateRange(D(2, 1), D(4, 30))));
		}
	}
}
