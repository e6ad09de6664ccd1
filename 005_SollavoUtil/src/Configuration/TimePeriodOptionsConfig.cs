/*
 * XML-bound collection of time period options kept in a dictionary keyed by each option's ID. The
 * array property bridges XmlSerializer and the dictionary: its setter replaces the whole
 * dictionary, and its getter copies the values out in the dictionary's enumeration order.
 */
using Sollavo.Util.BaseTypes;
using System;
using System.Collections.Generic;

namespace Sollavo.Util.Configuration
{
    public class TimePeriodOptionsConfig
    {
        [System.Xml.Serialization.XmlElement(ElementName = "TimePeriodOption")]        
        public TimePeriodOption[] TimePeriodOptionsArray 
        {
            get
            {
                TimePeriodOption[] array = new TimePeriodOption[m_timePeriodOptions.Count];
                int i = 0;
                IEnumerator<TimePeriodOption> enumerator = m_timePeriodOptions.Values.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    array[i++] = enumerator.Current;
                }
                return array;
            }

            set
            {
                m_timePeriodOptions = new Dictionary<string, TimePeriodOption>();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; ++i)
                    {
                        // Add throws on a duplicate ID, compared ordinally and case-sensitively,
                        // or on a null ID, failing the whole load.
                        m_timePeriodOptions.Add(value[i].ID, value[i]);
                    }
                }
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Dictionary<String, TimePeriodOption> TimePeriodOptions
        {
            get
            {
                return m_timePeriodOptions;
            }
        }

        /// <summary>
        /// Starts from a one-day range at endDate and folds in every option's range with
        /// DateRange's + operator.
        /// </summary>
        public DateRange getTotalDateRange(DateTime endDate)
        {
            DateRange retVal = new DateRange(endDate, endDate);

            foreach (TimePeriodOption option in TimePeriodOptions.Values)
            {
                retVal += option.getDateRange(endDate);
            }
            return retVal;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown ID rather than returning null.
        /// </summary>
        public TimePeriodOption findTimePeriodOption(string optionID)
        {
            return this.m_timePeriodOptions[optionID];
        }

        private Dictionary<String, TimePeriodOption> m_timePeriodOptions = new Dictionary<string, TimePeriodOption>();
    }
}
