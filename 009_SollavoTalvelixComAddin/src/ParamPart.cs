namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// Fifteen values numbered by declaration order, from Identifier at zero to Counterpart at
    /// fourteen.
    /// </summary>
    public enum ParamPart
    {
        Identifier,
        InstrumentId,
        InstrumentIdType,
        InstrumentType,
        Rank,
        RankType,
        Market,
        Authority,
        Entity,
        StartDate,
        Modifier,
        Filter,
        Source,
        Account,
        Counterpart
    }
}
