// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// Creates workbooks: a new one with a sheet "Sheet1", or one read from an .xls file.
    /// </summary>
    public static class Factory
    {
        public static IWorkbook GetWorkbook()
        {
            return new Workbook(null);
        }

        public static IWorkbook GetWorkbook(string filename)
        {
            return new Workbook(filename);
        }

        public static IWorkbookSet GetWorkbookSet()
        {
            return new WorkbookSet();
        }
    }
}
