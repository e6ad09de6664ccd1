// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// A worksheet. Range and Cells both cover the whole sheet; their indexers take zero-based
    /// row and column numbers or A1-style addresses.
    /// </summary>
    public interface IWorksheet
    {
        string Name { get; set; }

        IRange Range { get; }

        IRange Cells { get; }

        WindowInfo WindowInfo { get; }

        void Delete();
    }
}
