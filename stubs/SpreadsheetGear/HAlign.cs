// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// Horizontal alignment of cell contents.
    /// </summary>
    public enum HAlign
    {
        General,
        Left,
        Center,
        Right,
        Fill,
        Justify,
        CenterAcrossSelection
    }
}
