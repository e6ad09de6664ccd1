// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// A rectangular block of cells. Indexers are relative to its top-left cell.
    /// </summary>
    public interface IRange
    {
        IRange this[int row, int column] { get; }

        IRange this[int row1, int column1, int row2, int column2] { get; }

        IRange this[string address] { get; }

        int RowCount { get; }

        /// <summary>The top-left cell's value (null when blank); setting writes every cell.</summary>
        object Value { get; set; }

        string NumberFormat { get; set; }

        double ColumnWidth { get; set; }

        HAlign HorizontalAlignment { get; set; }

        Font Font { get; }

        IRange Columns { get; }

        IRange EntireRow { get; }

        void AutoFit();

        void Delete();

        void Insert(InsertShiftDirection shiftDirection);
    }
}
