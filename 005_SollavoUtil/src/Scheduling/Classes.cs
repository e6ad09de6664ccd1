using System;
using System.Collections.Generic;
using Sollavo.Util.BaseTypes;
using Sollavo.Util.Properties;

namespace Sollavo.Util.Scheduling
{
	/// <summary>
	/// Base for recurrence patterns. Subclasses give the next run date after a given date.
	/// </summary>
	public abstract class FrequencyPattern
	{
		private int m_period;
		protected ScheduleUnit m_unit;

		protected FrequencyPattern(ScheduleUnit unit)
		{
			m_unit = unit;
		}

		public int Period
		{
			get { return m_period; }

			set { m_period = value; }
		}

		public ScheduleUnit Unit
		{
			get { return m_unit; }

			set { m_unit = value; }
		}

		/// <summary>
		/// Starts on the first date on or after From that the pattern allows, then every Period
		/// from it. A pattern that never moves forward, such as a Period of 0, never ends the loop.
		/// </summary>
		public List<DateTime> getDates(DateRange range)
		{
			List<DateTime> dates = new List<DateTime>();
			DateTime first = range.From;
			while (first <= range.To && !isRunDate(first))
			{
				first = first.AddDays(1);
			}
			for (DateTime d = first; d <= range.To; d = getNextDate(d))
			{
				dates.Add(d);
			}
			return dates;
		}

		protected abstract DateTime getNextDate(DateTime date);

		/// <summary>
		/// Whether the pattern allows a run on the date.
		/// </summary>
		protected virtual bool isRunDate(DateTime date)
		{
			return true;
		}
	}

	/// <summary>
	/// A frequency based on a number of days
	/// </summary>
	public class DailyFrequencyPattern : FrequencyPattern
	{
		private bool m_businessDaysOnly = true;

		public DailyFrequencyPattern()
			: base(ScheduleUnit.Days)
		{
			// The default Period of 0 returns the same date each time.
			Period = 0;
		}

		public bool BusinessDaysOnly
		{
			get { return m_businessDaysOnly; }

			set { m_businessDaysOnly = value; }
		}

		protected override DateTime getNextDate(DateTime date)
		{
			DateTime ret = date.AddDays(Period);
			if (BusinessDaysOnly)
			{
                if( Period > 0 )
                {
                    // Steps by Period until a weekday; with a Period of 7 a weekend start never
                    // reaches one.
                    while (ret.DayOfWeek == DayOfWeek.Saturday || ret.DayOfWeek == DayOfWeek.Sunday)
				    {
					    ret = ret.AddDays(Period);
				    }
                }
			}
			return ret;
		}

		protected override bool isRunDate(DateTime date)
		{
			return !BusinessDaysOnly || BusinessDateHelper.isBusinessDay(date);
		}
	}

	/// <summary>
	/// A frequency based on a number of months
	/// </summary>
	public class MonthlyFrequencyPattern : FrequencyPattern
	{
		private WeekIdentifier m_week;
		private int m_dayToRun = 1;
		private bool m_useNumberedDay = true;
		private DayOfWeek m_dayOfWeek = DayOfWeek.Monday;

		public MonthlyFrequencyPattern()
			: base(ScheduleUnit.Months)
		{
		}

		public bool UseNumberedDay
		{
			get { return m_useNumberedDay; }

			set { m_useNumberedDay = value; }
		}

		/// <summary>
		/// The day of the month to run the schedule
		/// </summary>
		public int DayToRun
		{
			get { return m_dayToRun; }

			set { m_dayToRun = value; }
		}

		/// <summary>
		/// The week of the month to run the schedule
		/// </summary>
		public WeekIdentifier Week
		{
			get { return m_week; }

			set { m_week = value; }
		}

		/// <summary>
		/// The day of the week to run the schedule
		/// </summary>
		public DayOfWeek DayOfWeek
		{
			get { return m_dayOfWeek; }

			set { m_dayOfWeek = value; }
		}

		protected override DateTime getNextDate(DateTime date)
		{
			DateTime ret = date.AddMonths(Period);
			if (UseNumberedDay)
			{
				// Moves to DayToRun in the target month. For example, 31 Jan plus 1 month is 28
				// Feb, and with day 15 that gives 15 Feb.
				ret = ret.AddDays(DayToRun - ret.Day);
			}
			else
			{
				throw new Exception("Not implemented yet");
			}
			return ret;
		}

		protected override bool isRunDate(DateTime date)
		{
			return date.Day == DayToRun;
		}
	}

	/// <summary>
	/// The recurring frequency of the schedule
	/// </summary>
	[global::System.Xml.Serialization.XmlInclude(typeof (WeeklyFrequencyPattern))]
	[global::System.Xml.Serialization.XmlInclude(typeof (MonthlyFrequencyPattern))]
	[global::System.Xml.Serialization.XmlInclude(typeof (YearlyFrequencyPattern))]
	[global::System.Xml.Serialization.XmlInclude(typeof (DailyFrequencyPattern))]
	public class Recurrence
	{
		private ScheduleUnit m_frequencyType;
		private FrequencyPattern m_frequencyPattern = new DailyFrequencyPattern();

		public Recurrence()
		{
		}

		/// <summary>
		/// Options the frequency is recurring: 
		/// </summary>
		public ScheduleUnit FrequencyType
		{
			get { return m_frequencyType; }

			set
			{
				bool changed = value != m_frequencyType;
				m_frequencyType = value;
				if (changed)
				{
					// Changing the type builds a new pattern and keeps only the period.
					m_frequencyPattern = makeFrequencyPattern(m_frequencyPattern.Period);
				}
			}
		}

		private FrequencyPattern makeFrequencyPattern(int period)
		{
			FrequencyPattern pattern = null;
			switch (m_frequencyType)
			{
				case ScheduleUnit.Days:
					pattern = new DailyFrequencyPattern();
					break;
				case ScheduleUnit.Weeks:
					pattern = new WeeklyFrequencyPattern();
					break;
				case ScheduleUnit.Months:
					pattern = new MonthlyFrequencyPattern();
					break;
				case ScheduleUnit.Years:
					pattern = new YearlyFrequencyPattern();
					break;
			}
			// A ScheduleUnit outside the four cases leaves pattern null, and this line throws.
			pattern.Period = period;
			return pattern;
		}

		public FrequencyPattern FrequencyPattern
		{
			get { return m_frequencyPattern; }

			set { m_frequencyPattern = value; }
		}
	}

	public class Schedule
	{
		private bool m_isScheduled;
		private DateTime m_startDate = DateTime.MinValue;
		private DateTime m_endDate = DateTime.MinValue;

		private Recurrence m_recurrence = new Recurrence();

		public Schedule()
		{
		}

		public string ToXml()
		{
			global::System.Xml.Serialization.XmlSerializer xmls = new global::System.Xml.Serialization.XmlSerializer(GetType());

			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			global::System.IO.StringWriter sw = new global::System.IO.StringWriter(sb);
			xmls.Serialize(sw, this);
			return sb.ToString();
		}

		public static Schedule FromXml(string xml)
		{
			var xmls = new global::System.Xml.Serialization.XmlSerializer(typeof (Schedule));

			global::System.IO.TextReader sr = new global::System.IO.StringReader(xml);
			Schedule obj = (Schedule) xmls.Deserialize(sr);

			return obj;
		}

		/// <summary>
		/// Use the schedule to run (scheduling)
		/// </summary>
		[RichConfigProperty("Use automatic scheduling")]
		public bool IsScheduled
		{
			get { return m_isScheduled; }

			set { m_isScheduled = value; }
		}

		/// <summary>
		/// the first date the schedule starts
		/// </summary>
		[RichConfigProperty("Start Date")]
		public DateTime StartDate
		{
			get { return m_startDate; }

			set { m_startDate = value; }
		}

		/// <summary>
		/// run schedule on or before this date
		/// </summary>
		[RichConfigProperty("End Date")]
		public DateTime EndDate
		{
			get { return m_endDate; }

			set { m_endDate = value; }
		}

		/// <summary>
		/// The recurrence of the schedule
		/// </summary>
		[RichConfigProperty("Recurrence")]
		public Recurrence Recurrence
		{
			get { return m_recurrence; }

			set { m_recurrence = value; }
		}
	}

	public class ScheduleSpan
	{
		private ScheduleUnit m_unit;

		private int m_count = 1;

		public ScheduleSpan()
		{
		}


		public int Count
		{
			get { return m_count; }

			set { m_count = value; }
		}

		/// <summary>
		/// the unit count with which to account for, this makes the range frmo starting date to the number of units
		/// </summary>
		public ScheduleUnit Unit
		{
			get { return m_unit; }

			set { m_unit = value; }
		}

		[global::System.Xml.Serialization.XmlIgnore]
		public bool IsSet
		{
			// Int32.MaxValue marks the span as unset.
			get { return m_count != Int32.MaxValue; }
		}


		private DateTime getDate(DateTime date, bool backwards)
		{
			int count = Count;
			DateTime ret = date;
			if (backwards)
			{
				count = -count;
			}
			switch (Unit)
			{
				case ScheduleUnit.Days:
					ret = date.AddDays(count);
					break;
				case ScheduleUnit.Weeks:
					// Weeks are counted as 7 days.
					ret = date.AddDays(count*7);
					break;
				case ScheduleUnit.Months:
					ret = date.AddMonths(count);
					break;
				case ScheduleUnit.Years:
					ret = date.AddYears(count);
					break;
			}
			return ret;
		}

		/// <summary>
		/// return the date range starting from date, all the way until the count span specified
		/// </summary>
		public DateRange getRangeFromStart(DateTime start)
		{
			return new DateRange(start, getDate(start, false));
		}

		/// <summary>
		/// the reverse of above, count backwards from the end date
		/// </summary>
		public DateRange getRangeFromEnd(DateTime end)
		{
			return new DateRange(getDate(end, true), end);
		}
	}


	/// <summary>
	/// A frequency based on a number of weeks
	/// </summary>
	public class WeeklyFrequencyPattern : FrequencyPattern
	{
		private List<DayOfWeek> m_daysToRun = new List<DayOfWeek>();

		public WeeklyFrequencyPattern()
			: base(ScheduleUnit.Weeks)
		{
		}

		public List<DayOfWeek> DaysToRun
		{
			get { return m_daysToRun; }

			set { m_daysToRun = value; }
		}

		/// <summary>
		/// DaysToRun must be non-empty and in weekday order. A day not in the list moves to the
		/// first listed day without skipping weeks.
		/// </summary>
		protected override DateTime getNextDate(DateTime date)
		{
			DayOfWeek nextDayInWeek = m_daysToRun[0];
			bool isNewWeek = false;
			int currentDayIndex = m_daysToRun.IndexOf(date.DayOfWeek);
			if (currentDayIndex == -1)
			{
				// not a day in the week to run - go to the next
				// find the next appropriate day to run
				nextDayInWeek = m_daysToRun[0]; // next day will be the first day in new week
				isNewWeek = false;
			}
			else if (currentDayIndex < m_daysToRun.Count - 1)
			{
				// not the last day to run for the week
				nextDayInWeek = m_daysToRun[currentDayIndex + 1];
				isNewWeek = false;
			}
			else
			{
				// last day to run for the week
				nextDayInWeek = m_daysToRun[0];
				isNewWeek = true;
			}
			DateTime ret = date;
			if (isNewWeek)
			{
				// set it to the first day of the next week to run
				ret = ret.AddDays(((7*(Period - 1)) + 1));
			}
			while (ret.DayOfWeek != nextDayInWeek)
			{
				ret = ret.AddDays(1);
			}
			return ret;
		}

		protected override bool isRunDate(DateTime date)
		{
			return m_daysToRun.Contains(date.DayOfWeek);
		}
	}

	/// <summary>
	/// A frequency based on a number of years
	/// </summary>
	public class YearlyFrequencyPattern : FrequencyPattern
	{
		public YearlyFrequencyPattern()
			: base(ScheduleUnit.Years)
		{
		}

		protected override DateTime getNextDate(DateTime date)
		{
			return date.AddYears(Period);
		}
	}
}
