/*
 * Wraps Newtonsoft.Json behind static helpers that all share one settings object, built once in
 * the static constructor. Every deserialize and serialize call here therefore uses the same
 * converters: IsoDateTimeConverter for dates, JsonEnumConverter, and null members written out.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sollavo.Util.Serialization
{
    public class JSONSerializer
    {
        static JsonSerializerSettings s_settings;

        static JSONSerializer()
        {
            s_settings = new JsonSerializerSettings();
            
            List<JsonConverter> jsonConvertersMapping = new List<JsonConverter>();
            jsonConvertersMapping.Add(new IsoDateTimeConverter());
            jsonConvertersMapping.Add(new JsonEnumConverter());

             s_settings = new JsonSerializerSettings();
             s_settings.Converters = jsonConvertersMapping;
             // Include writes null-valued members as explicit nulls instead of dropping them from
             // the output.
             s_settings.NullValueHandling = NullValueHandling.Include;
        }

        public static object deserializeFromString(string value, System.Type type)
        {
            object returnValue = JsonConvert.DeserializeObject(value, type, s_settings);
            return returnValue;
        }

        public static T deserializeFromString<T>(string value)
        {
            var obj = JsonConvert.DeserializeObject<T>(value, s_settings);
            return obj;
        }

        public static string serializeToString<T>(T value)
        {
            // Formatting.None gives compact single-line JSON with no indentation or line breaks.
            string returnString = JsonConvert.SerializeObject(value, Formatting.None, s_settings);
            return returnString;
        }
    }
}
