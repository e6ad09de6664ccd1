namespace Sollavo.TalvelixComAddin.Forms
{
    /// <summary>
    /// Two modes, Instrument and Market; an uninitialised value reads as Instrument.
    /// </summary>
    public enum NewsDataFormMode
    {
        Instrument,
        Market
    }
}
