// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// A workbook: its sheets and defined names.
    /// </summary>
    public interface IWorkbook
    {
        Worksheets Worksheets { get; }

        Names Names { get; }

        void SaveAs(string filename, FileFormat fileFormat);

        void Close();
    }
}
