// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// A set of workbooks opened together.
    /// </summary>
    public interface IWorkbookSet
    {
        Workbooks Workbooks { get; }
    }
}
