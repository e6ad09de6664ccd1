namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// Three values, Any, Equity and Bond; Any is the zero default.
    /// </summary>
    public enum InstrumentType
    {
        Any,
        Equity,
        Bond
    }
}
