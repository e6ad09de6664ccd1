/*
 * Converts DateTime values to and from JSON. Values whose time of day is exactly midnight are
 * written as a JavaScript-style Date constructor holding a date-only string. All other values go
 * to a supplied IsoDateTimeConverter. On read, string or date tokens go to that same converter,
 * while a Date constructor is unpacked by reading its one string argument and then the closing
 * token.
 */
namespace Sollavo.Util.Serialization
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class JavaScriptDateStringConverter : DateTimeConverterBase
    {
        private IsoDateTimeConverter m_isoDateTimeConverter = null;

        /// <summary>
        /// The given converter is called directly for every non-midnight write and every string or
        /// date read.
        /// </summary>
        public JavaScriptDateStringConverter(IsoDateTimeConverter isoDateTimeConverter)
        {
            m_isoDateTimeConverter = isoDateTimeConverter;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is DateTime)
            {
                string date;
                DateTime dateValue = (DateTime)value;

                // Serialize DateTime values without 'Time Of Day' to simple 
                // string representation without time component.
                if (dateValue.TimeOfDay.TotalSeconds == 0)
                {
                    // The format gives a culture-dependent three-letter month, a two-digit day and
                    // a four-digit year, wrapped as new Date("...").
                    date = dateValue.ToString("MMM dd yyyy");
                    writer.WriteStartConstructor("Date");
                    writer.WriteValue(date);
                    writer.WriteEndConstructor();
                    return;
                }

                m_isoDateTimeConverter.WriteJson(writer, value, serializer);
                return;
            }

            // Any value that is not a DateTime, including a DateTimeOffset, ends here.
            throw new Exception("Expected date object value.");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                throw new Exception("Cannot convert null value to DateTime.");
            }

            if (reader.TokenType == JsonToken.String || reader.TokenType == JsonToken.Date)
            {
                return m_isoDateTimeConverter.ReadJson(reader, objectType, existingValue, serializer);
            }

            // For a StartConstructor token, reader.Value holds the constructor name, which must
            // match "Date" exactly and case-sensitively.
            if (reader.TokenType != JsonToken.StartConstructor || string.Compare(reader.Value.ToString(), "Date", StringComparison.Ordinal) != 0)
            {
                throw new Exception(string.Format("Unexpected token or value when parsing date. Token: {0}, Value: {1}", reader.TokenType, reader.Value));
            }

            // Moves to the constructor's first argument, so only a single string argument is
            // accepted.
            reader.Read();
            if (reader.TokenType != JsonToken.String)
            {
                throw new Exception(string.Format("Unexpected token parsing date. Expected String, got {0}.", reader.TokenType));
            }

            string dateString = (string)reader.Value;
            // DateTime.Parse uses the current culture, so the "MMM dd yyyy" text written above
            // reads back when both sides share a culture.
            var dateValue = DateTime.Parse(dateString);

            // Reading through EndConstructor leaves the reader on the last token of the value, as
            // Json.NET expects when a converter returns.
            reader.Read();
            if (reader.TokenType != JsonToken.EndConstructor)
            {
                throw new Exception(string.Format("Unexpected token parsing date. Expected EndConstructor, got {0}.", reader.TokenType));
            }

            return dateValue;
        }
    }
}
