namespace Sollavo.Util.Serialization
{
    /// <summary>
    /// Binary uses the BinaryFormatter, Document the XmlSerializer.
    /// </summary>
    public enum SerializedFormat
    {
        Binary,
        Document
    }
}
