/*
 * An XML-bound time period option that turns an end date into a date range. The start comes first
 * from a calendar-aligned date when IsCalendarRange is set, then from a fixed start date if one
 * was given. Failing both, it comes from a DateRangePeriod, parsed from PeriodString or built from
 * PeriodInMonths, whichever setter ran last. ID and DisplayName each fall back to the other when
 * unset.
 */
using Sollavo.Util.BaseTypes;
using System;

namespace Sollavo.Util.Configuration
{
    public class TimePeriodOption
    {
        [System.Xml.Serialization.XmlElement(ElementName="ID")]
        public String ID 
        {
            get
            {
                if (this.m_id == null)
                {
                    return this.m_displayName;
                }
                else
                {
                    return this.m_id;
                }
            }

            set
            {
                this.m_id = value;       
            }
        }

        [System.Xml.Serialization.XmlElement(ElementName="DisplayName")]
        public String DisplayName 
        {
            get
            {
                if (this.m_displayName == null)
                {
                    return this.m_id;
                }
                else
                {
                    return this.m_displayName;
                }
            }

            set
            {
                this.m_displayName = value;       
            }
        }

        [System.Xml.Serialization.XmlElement("IsDefault")]
        public bool IsDefault
        {
            get { return this.m_isDefault; }
            set { this.m_isDefault = value; }
        }

        [System.Xml.Serialization.XmlElement("IsCalendarRange")]
        public bool IsCalendarRange
        {
            get { return this.m_isCalendarRange; }
            set { this.m_isCalendarRange = value; }
        }

        [System.Xml.Serialization.XmlElement(ElementName = "PeriodInMonths")]
        public int PeriodInMonths
        {
            get { return this.m_periodInMonths; }
            // Also replaces the parsed period, so whichever of this and PeriodString is assigned
            // last decides Period.
            set
            {
                this.m_periodInMonths = value;
                this.m_period = DateRangePeriod.Parse(new DateRangePeriod.TimeSpan(this.m_periodInMonths, DateRangePeriod.Quantum.Months));
            }
        }

        [System.Xml.Serialization.XmlElement(ElementName = "FixedStartDate")]
        public DateTime FixedStartDate
        {
            get { return this.m_fixedStartDate; }
            set { this.m_fixedStartDate = value; }
        }

        [System.Xml.Serialization.XmlElement(ElementName="PeriodString")]
        public String PeriodString 
        {
            get
            {
                return this.m_periodString;
            }

            set
            {
                this.m_periodString = value;
                this.m_period = DateRangePeriod.Parse(value);        
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public DateRangePeriod Period
        {
            get
            {
                return this.m_period;

            }
        }

        /// <summary>
        /// Start month of the block of PeriodInMonths months that holds the given month, counting
        /// blocks from January. With 3 and month 5, (5-1)/3 is 1, giving 1+3=4; with 6, it gives 1.
        /// Needs PeriodInMonths of at least 1.
        /// </summary>
        private int findLastPeriodMonthStart(int currentMonth)
        {
            int monthGroup = (currentMonth-1) / this.PeriodInMonths;
            int retVal = 1 + (this.PeriodInMonths * monthGroup);
            return retVal;
        }

        private DateTime getCalendarStartDate(DateTime endDate)
        {
            DateTime calendarMonth = new DateTime(endDate.Year, this.findLastPeriodMonthStart(endDate.Month), 1);
            DateTime retVal = new BusinessDateHelper(false).getValidBusinessDate(calendarMonth, 0, true);
            return retVal;
        }

        public DateRange getDateRange(DateTime endDate)
        {
            DateRange retVal = DateRange.NullRange;
            // DateTime.MaxValue here means no fixed start was configured.
            DateTime startDate = this.m_fixedStartDate;

            if (this.IsCalendarRange)
            {
                startDate = getCalendarStartDate(endDate);
            }

            // A calendar start, or a configured fixed start, gives a range straight from that
            // start to endDate.
            if (startDate != DateTime.MaxValue)
            {
                retVal = new DateRange(startDate, endDate);
            }
            else if (this.m_period != null)
            {
                // With no start and no period the result stays DateRange.NullRange.
                retVal = this.m_period.getToDateRange(endDate);
            }

            return retVal;
        }

        /// <summary>
        /// Uses the configured month count when positive; otherwise it estimates months as
        /// range.Days divided by 28 with integer division, so 90 days gives 3.
        /// </summary>
        public int getMonthRange(DateTime endDate)
        {
            if (m_periodInMonths > 0)
            {
                return m_periodInMonths;
            }
            else
            {
                DateRange range = this.getDateRange(endDate);
                return range.Days / 28;
            }
        }

        private String m_displayName;
        private String m_id;
        private DateRangePeriod m_period;
        private bool m_isDefault;
        private bool m_isCalendarRange;
        private DateTime m_fixedStartDate = DateTime.MaxValue;
        private string m_periodString = string.Empty;
        /// <summary>
        /// -1 marks no month count, which sends getMonthRange to the date range instead.
        /// </summary>
        private int m_periodInMonths = -1;
    }
}
