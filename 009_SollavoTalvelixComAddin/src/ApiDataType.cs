namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// The types of data that can be read from the API by the addin.
    /// </summary>
    public enum ApiDataType
    {
        /// <summary>
        /// Values follow declaration order from zero, so inserting a member renumbers every later
        /// one.
        /// </summary>
        Ban,
        Disclosure,
        Exchange,
        RankedInstrument,
        Transaction,
        Instrument,
        Market,
        Currency,
        Account,
        RankedCounterpart,
        Counterpart,
        Issues,
        ClientTransaction,
        Margin,
        News,
        Generic
    }
}
