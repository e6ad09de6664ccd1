// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// File format of SaveAs; Excel8 is the Excel 97-2003 binary (.xls).
    /// </summary>
    public enum FileFormat
    {
        Excel8
    }
}
