using System;
using System.Globalization;
using Sollavo.TalvelixApiCommon;

namespace Sollavo.TalvelixRtdServer
{
    /// <summary>
    /// Reads the date string of a topic.
    /// </summary>
    public static class DataConversionHelper
    {
        /// <summary>
        /// The value returned for text that is not a date; never a date a topic can ask for.
        /// </summary>
        public static readonly DateTime DATE_ERROR = DateTime.MaxValue;

        private static readonly string[] DATE_FORMATS = { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss" };

        /// <summary>
        /// Null or empty gives QueryDate.DATE_LATEST (the latest value); "yyyy-MM-dd" or other
        /// date text gives that date; anything else DATE_ERROR.
        /// </summary>
        public static DateTime getDateFromString(string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                return QueryDate.DATE_LATEST;
            }

            DateTime date;
            if (DateTime.TryParseExact(dateString.Trim(), DATE_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ||
                DateTime.TryParse(dateString, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date;
            }
            return DATE_ERROR;
        }
    }
}
