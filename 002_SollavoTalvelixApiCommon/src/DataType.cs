namespace Sollavo.TalvelixApiCommon
{
    /// <summary>
    /// Kinds of data, used among other things to route update events.
    /// </summary>
    public enum DataType
    {
        Data, // regular, 1 snapshot a day
        IntradayData, // will refresh every 5 minutes
        PendingData,
        DIMEData,
        BondPricingData,
        /// <summary>
        /// UNKNOWN is set to 99 to keep it apart from the real kinds. When it is returned, all
        /// updates must be sent rather than a filtered set.
        /// </summary>
        UNKNOWN = 99 // only for use with history update events - returned when the data type can't be determined - means that we need to send all updates
    };
}
