// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// Where existing cells go when cells are inserted.
    /// </summary>
    public enum InsertShiftDirection
    {
        Down
    }
}
