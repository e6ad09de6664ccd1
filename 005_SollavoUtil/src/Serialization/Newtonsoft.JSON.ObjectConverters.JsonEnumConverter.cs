namespace Sollavo.Util.Serialization
{
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Writes enums by member name and reads names or numbers; Newtonsoft's StringEnumConverter
    /// does the work.
    /// </summary>
    public class JsonEnumConverter : StringEnumConverter
    {
    }
}
