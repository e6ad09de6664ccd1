/*
 * An XML-bound choice of historical reporting date, which turns a latest data date into an end
 * date according to its identifier. SetEndDate must run before EndDate is read, since EndDate
 * otherwise stays at DateTime.MaxValue. Identifier and DisplayName each fall back to the other
 * when unset. Because the identifier starts as Latest Date, Identifier returns the display name
 * only after Identifier has been set to null.
 */
using System;

namespace Sollavo.Util.Configuration
{
    public class HistoricalDateOption
    {
        [System.Xml.Serialization.XmlElement(ElementName="Identifier")]
        public String Identifier 
        {
            get
            {
                if (this.m_identifier == null)
                {
                    return this.m_displayName;
                }
                else
                {
                    return this.m_identifier;
                }
            }

            set
            {
                this.m_identifier = value;       
            }
        }

        [System.Xml.Serialization.XmlElement(ElementName="DisplayName")]
        public String DisplayName 
        {
            get
            {
                if (this.m_displayName == null)
                {
                    return this.m_identifier;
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

        [System.Xml.Serialization.XmlIgnore]
        public DateTime EndDate
        {
            get { return this.m_endDate; }
        }

        /// <summary>
        /// Each period-end option steps back to the day before the start of the period that holds
        /// latestDataDate, then to the Friday before if that day falls on a weekend. Identifiers
        /// match exactly and case-sensitively; Latest Date and any unknown identifier keep the date
        /// as given.
        /// </summary>
        public void SetEndDate(DateTime latestDataDate)
        {
            switch (this.Identifier)
            {
                case LAST_MONTH_END:
                    // Latest data in May gives the last day of April.
                    this.m_endDate = getBusinessDate(new DateTime(latestDataDate.Year, latestDataDate.Month, 1).AddDays(-1));
                    break;

                case LAST_QUARTER_END:
                    // For month 5 the quarter starts in month 4, so the end is the last day of
                    // March; in January it goes back to the previous December.
                    this.m_endDate = getBusinessDate(new DateTime(latestDataDate.Year, findLastQuarterStartMonth(latestDataDate.Month), 1).AddDays(-1));
                    break;

                case LAST_YEAR_END:
                    this.m_endDate = getBusinessDate(new DateTime(latestDataDate.Year, 1, 1).AddDays(-1));
                    break;

                default:
                    this.m_endDate = latestDataDate;
                    break;
            }

        }

        /// <summary>
        /// Maps a month to the first month of its quarter: 1-3 give 1 (3/3 is 1.0), 4-6 give 4, 7-9
        /// give 7, and 10-12 keep the default 10.
        /// </summary>
        private int findLastQuarterStartMonth(int currentMonth)
        {
            double quarter = ((double)currentMonth / (double)3);
            int retVal = 10;
            if (quarter <= 1.0)
            {
                retVal = 1;
            }
            else if (quarter <= 2.0)
            {
                retVal = 4;
            }
            else if (quarter <= 3.0)
            {
                retVal = 7;
            }
            
            return retVal;
        }

        /// <summary>
        /// Moves a Saturday back one day and a Sunday back two, both landing on the Friday; other
        /// days pass through unchanged.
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

        public HistoricalDateOption()
        {
        }
        private const string LATEST_DATE = "Latest Date";
        private const string LAST_MONTH_END = "Last Month End";
        private const string LAST_QUARTER_END = "Last Quarter End";
        private const string LAST_YEAR_END = "Last Year End";

        private String m_displayName;
        private String m_identifier = "Latest Date";
        private bool m_isDefault;
        private DateTime m_endDate = DateTime.MaxValue;

    }
}
