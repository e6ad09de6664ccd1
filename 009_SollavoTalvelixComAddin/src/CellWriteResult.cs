namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// Three outcomes, OK, OverwriteBlock and Fail; OK is the zero default.
    /// </summary>
    public enum CellWriteResult
    {
        OK,
        OverwriteBlock,
        Fail
    }
}
