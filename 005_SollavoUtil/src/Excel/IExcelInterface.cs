using System.Drawing;
using System.Collections.Generic;

namespace Sollavo.Util.Excel
{
    /// <summary>
    /// Row and column offsets are zero-based, and most methods take the column before the row. In
    /// the shown implementation, an unknown sheet or range name throws ExcelException.
    /// </summary>
    public interface IExcelInterface 
    {
        /// <summary>
        /// The shown implementation always writes the Excel 97-2003 binary format, whatever the
        /// file extension.
        /// </summary>
        void Save(string filename);

        /// <summary>
        /// create a new worksheet with given name
        /// </summary>
        /// <param name="worksheetName"></param>
        void CreateWorksheet(string worksheetName);

        /// <summary>
        /// delete a worksheet
        /// </summary>
        /// <param name="worksheetIndex"></param>
        void DeleteWorksheet(int worksheetIndex);

        /// <summary>
        /// delete a worksheet by its name
        /// </summary>
        /// <param name="worksheetName"></param>
        void DeleteWorksheet(string worksheetName);

        /// <summary>
        /// centre a cell that spans multiple columns
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="headRowIdx"></param>
        /// <param name="colIdx"></param>
        /// <param name="len"></param>
        void CenterSpanHeader(string sheetName, int headRowIdx, int colIdx, int len);

        /// <summary>
        /// set the width of a workseet column
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="columnIdx"></param>
        /// <param name="headRowIdx"></param>
        /// <param name="width"></param>
        void SetColumnWidth(string sheetName, int columnIdx, int headRowIdx, double width);

        /// <summary>
        /// set the colour of a cell
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="columnOffset"></param>
        /// <param name="rowOffset"></param>
        /// <param name="color"></param>
        void SetCellFontColour(string sheetName, int columnOffset, int rowOffset, Color color);

        /// <summary>
        /// set the font weight of a cell
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="columnOffset"></param>
        /// <param name="rowOffset"></param>
        /// <param name="bold"></param>
        void SetCellFontWeight(string sheetName, int columnOffset, int rowOffset, bool bold);

        /// <summary>
        /// set the value of a cell be specifying a cell in letter, number form
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="columnOffset"></param>
        /// <param name="rowOffset"></param>
        /// <param name="value"></param>
        void SetCellValue(string sheetName, string column, int row, object value);

        /// <summary>
        /// set the value of a cell by specifying a column and row number
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="columnOffset"></param>
        /// <param name="rowOffset"></param>
        /// <param name="value"></param>
        void SetCellValue(string sheetName, int columnOffset, int rowOffset, object value);

        /// <summary>
        /// set the value of a cell by specifying a name range
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="columnOffset"></param>
        /// <param name="rowOffset"></param>
        /// <param name="value"></param>
        void SetCellValue(string namedRange, object value);

        /// <summary>
        /// set the values of cells in a row by specifying a listref
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="row"></param>
        /// <param name="values"></param>
        void SetRowValues(string sheetName, int row, List<string> values);

        /// <summary>
        /// set the values of cells in a row starting at a specified offset by specifying a listref
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="row"></param>
        /// <param name="values"></param>
        /// <param name="startColumn"></param>
        void SetRowValues(string sheetName, int row, List<string> values, int startColumn);

        /// <summary>
        /// set the values of a column listref
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="column"></param>
        /// <param name="values"></param>
        /// <param name="insert"></param>
        void SetColumnValues(string sheetName, int column, List<string> values, int startRow, bool insert);

        /// <summary>
        /// set the values of named ranges.
        /// </summary>
        /// <param name="namedRangeValues"></param>
        void SetCellValues(Dictionary<string, object> namedRangeValues);

        /// <summary>
        /// freeze the header
        /// </summary>
        /// <param name="sheetName"></param>
        void FreezeHeader(string sheetName);

        /// <summary>
        /// set the number format of a cell.
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="range"></param>
        /// <param name="formatString"></param>
        void SetFormat(string sheetName, string range, string formatString);

        /// <summary>
        /// set the number format of a cell.
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="columnOffset"></param>
        /// <param name="rowOffset"></param>
        /// <param name="formatString"></param>
        void SetFormat(string sheetName, int columnOffset, int rowOffset, string formatString);

        /// <summary>
        /// Fits column widths to the content found in the given block of zero-based rows and
        /// columns.
        /// </summary>
        void AutoSizeColumns(string sheetName, int startColumn, int numberOfColumns, int rows);

        /// <summary>
        /// Removes rows selected by a named range from the grid.
        /// </summary>
        /// <param name="namedRange"></param>
        void removeRows(string namedRange);

        /// <summary>
        /// Gets the max number of rows.
        /// </summary>
        int MaxRows { get; }
    }
}
