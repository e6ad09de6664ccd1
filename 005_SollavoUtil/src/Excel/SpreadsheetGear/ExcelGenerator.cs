/*
 * Implements IExcelInterface on top of one SpreadsheetGear workbook, which is held for the
 * object's lifetime and is either opened from a template file or created empty. Every edit changes
 * only that in-memory workbook, and nothing reaches disk until Save writes it out. Most methods
 * first resolve a worksheet or a workbook-level named range by name and throw ExcelException when
 * the lookup yields null. They then address cells through SpreadsheetGear's zero-based row, column
 * indexer, so the callers' column and row offsets are passed to it in swapped order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Drawing = System.Drawing;
using Sollavo.Util;

namespace Sollavo.Util.Excel.SpreadsheetGear
{
    public class ExcelGenerator : IExcelInterface
    {
        // Work book object
        global::SpreadsheetGear.IWorkbook m_workbook;

        /// <summary>
        /// Both constructors are internal, so only code in this assembly, such as ExcelFactory, can
        /// create a generator. A missing template is reported as ExcelException before
        /// SpreadsheetGear is asked to open it.
        /// </summary>
        internal ExcelGenerator(string templateFile)
        {
            if (File.Exists(templateFile))
            {
                m_workbook = global::SpreadsheetGear.Factory.GetWorkbook(templateFile);
            }
            else
            {
                throw new ExcelException("Could not find template file");
            }
        }

        internal ExcelGenerator()
        {
            // Starts from a new workbook with SpreadsheetGear's default contents rather than from
            // a template.
            m_workbook = global::SpreadsheetGear.Factory.GetWorkbook();
        }

        #region IExcelInterface Members

        #region IO
        public void Save(string filename)
        {
            // Writes in the Excel8 format, which is the Excel 97-2003 binary workbook layout,
            // whatever extension the filename carries. The workbook stays held, so further edits
            // and saves remain possible.
            m_workbook.SaveAs(filename, global::SpreadsheetGear.FileFormat.Excel8);
        }
        #endregion

        #region add and remove worksheet
        public void CreateWorksheet(string worksheetName)
        {
            // The sheet is added under a default name first and renamed afterwards.
            global::SpreadsheetGear.IWorksheet sheet = m_workbook.Worksheets.Add();
            sheet.Name = worksheetName;
        }

        public void DeleteWorksheet(int worksheetIndex)
        {
            // The index is passed straight to the collection indexer, and a null result is turned
            // into ExcelException.
            if (m_workbook.Worksheets[worksheetIndex] != null)
            {
                m_workbook.Worksheets[worksheetIndex].Delete();
            }
            else
            {
                throw new ExcelException("Invalid worksheet index");
            }
        }

        public void DeleteWorksheet(string worksheetName)
        {
            if (m_workbook.Worksheets[worksheetName] != null)
            {
                m_workbook.Worksheets[worksheetName].Delete();
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }
        }
        #endregion

        #region UI

        /// <summary>
        /// Centres header text across length columns of row headRowIdx, starting at columnIdx,
        /// without merging the cells. Example: headRowIdx 0, columnIdx 2 and length 3 select row 0,
        /// columns 2 to 4, which is C1:E1. A length of 0 or 1 leaves the sheet unchanged, but an
        /// unknown sheet name still throws.
        /// </summary>
        public void CenterSpanHeader(string sheetName, int headRowIdx, int columnIdx, int length)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // if the length is greater than one, we need to center the span header
            if (length > 1)
            {
                sheet.Range[headRowIdx, columnIdx, headRowIdx, columnIdx + length - 1].HorizontalAlignment =
                    global::SpreadsheetGear.HAlign.CenterAcrossSelection;
            }
        }

        public void SetColumnWidth(string sheetName, int columnIdx, int headRowIdx, double width)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // Setting the width on a single cell sizes the whole column that contains it, so
            // headRowIdx only has to be a valid row.
            sheet.Range[headRowIdx, columnIdx].ColumnWidth = width;
        }

        public void SetCellFontColour(string sheetName, int columnOffset, int rowOffset, Drawing.Color colour)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // Converts System.Drawing.Color to SpreadsheetGear's colour type through two explicit
            // casts, first to SpreadsheetGear.Drawing.Color and then to SpreadsheetGear.Color.
            // Range takes the row before the column, so rowOffset comes first here.
            sheet.Range[rowOffset, columnOffset].Font.Color = (global::SpreadsheetGear.Color)(global::SpreadsheetGear.Drawing.Color)colour;
        }

        public void SetCellFontWeight(string sheetName, int columnOffset, int rowOffset, bool bold)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            sheet.Range[rowOffset, columnOffset].Font.Bold = bold;
        }
        #endregion

        #region set content of a cell

        /// <summary>
        /// Unlike the offset overloads, row here is the one-based row number as Excel shows it.
        /// </summary>
        public void SetCellValue(string sheetName, string column, int row, object value)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // Builds an A1-style reference by appending the row to the column letters, so column
            // "C" and row 5 give "C5".
            sheet.Cells[column + row.ToString()].Value = value;
        }

        public void SetCellValue(string sheetName, int columnOffset, int rowOffset, object value)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // Zero-based offsets: columnOffset 2 and rowOffset 4 address C5.
            sheet.Cells[rowOffset, columnOffset].Value = value;
        }

        public void SetCellValue(string namedRange, object value)
        {
            global::SpreadsheetGear.IRange range = null;

            // Names are looked up at workbook level, so the range may lie on any sheet.
            if (m_workbook.Names[namedRange] != null)
            {
                range = m_workbook.Names[namedRange].RefersToRange;
            }
            else
            {
                throw new ExcelException("Invalid range name : " + namedRange);
            }

            range.Value = value;
        }

        public void SetRowValues(string sheetName, int row, List<string> values)
        {
            // Column 0 is column A, so the values start at the left edge of the row.
            int startColumn = 0;

            SetRowValues(sheetName, row, values, startColumn);
        }

        public void SetRowValues(string sheetName, int row, List<string> values, int startColumn)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // Each value goes into the next column to the right. Values "a", "b", "c" with row 2
            // and startColumn 1 fill B3, C3 and D3, and every value is stored as a string.
            int column = startColumn;
            foreach (string value in values)
            {
                sheet.Range[row, column].Value = value;
                column++;
            }
        }

        public void SetColumnValues(string sheetName, int column, List<string> values, int startRow, bool insert)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // if we are asked to insert new cells, then do so
            if (insert)
            {
                foreach (string value in values)
                {
                    // One cell is inserted at startRow for each value, and each insert pushes only
                    // this column's cells down by one. With three values, the old contents from
                    // startRow onward end up three rows lower, and the freed block is then filled
                    // below.
                    sheet.Range[startRow, column].Insert(global::SpreadsheetGear.InsertShiftDirection.Down);
                }
            }

            // Writes run downward from startRow, one row per value.
            int row = startRow;
            foreach (string value in values)
            {
                sheet.Range[row, column].Value = value;
                row++;
            }
        }

        public void SetCellValues(Dictionary<string, object> namedRangeValues)
        {
            // Entries are applied in dictionary order. An unknown name throws at that point, and
            // the entries written before it are left in place.
            foreach (KeyValuePair<string, object> namedRange in namedRangeValues)
            {
                if (m_workbook.Names[namedRange.Key] != null)
                {
                    m_workbook.Names[namedRange.Key].RefersToRange.Value = namedRange.Value;
                }
                else
                {
                    throw new ExcelException("Invalid range name");
                }
            }
        }
        #endregion

        #region functionality

        public void FreezeHeader(string sheetName)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // SplitRows 1 puts the split below the first row, and FreezePanes then freezes at that
            // split, so row 1 stays visible while scrolling. Setting the split first is what makes
            // the freeze target the header row.
            sheet.WindowInfo.SplitRows = 1;
            sheet.WindowInfo.FreezePanes = true;
        }

        public void SetFormat(string sheetName, string range, string formatString)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            // range is an address string such as "B2:B20", and formatString is an Excel number
            // format such as "0.00".
            sheet.Range[range].NumberFormat = formatString;
        }

        public void SetFormat(string sheetName, int columnOffset, int rowOffset, string formatString)
        {
            global::SpreadsheetGear.IWorksheet sheet = GetWorksheet(sheetName);

            // Formats the column from the top row down to rowOffset inclusive. For example,
            // columnOffset 2 and rowOffset 10 give C1:C11.
            sheet.Range[0, columnOffset, rowOffset, columnOffset].NumberFormat = formatString;
        }

        public void AutoSizeColumns(string sheetName, int startColumn, int numberOfColumns, int rows)
        {
            global::SpreadsheetGear.IWorksheet sheet = GetWorksheet(sheetName);

            // Example: startColumn 1, numberOfColumns 3, rows 20 give B1:D21.
            global::SpreadsheetGear.IRange range = sheet.Range[0, startColumn, rows, startColumn + numberOfColumns - 1];
            // AutoFit sizes each column to the content present at the time of the call, so values
            // written later do not resize the columns again.
            range.Columns.AutoFit();
        }

        public void removeRows(string namedRange)
        {
            global::SpreadsheetGear.IRange range = null;

            if (m_workbook.Names[namedRange] != null)
            {
                range = m_workbook.Names[namedRange].RefersToRange;
            }
            else
            {
                throw new ExcelException("Invalid range name : " + namedRange);
            }

            // EntireRow widens the named range to whole rows, so every row the range touches is
            // deleted and the rows beneath move up.
            range.EntireRow.Delete();
        }

        #endregion

        public int MaxRows
        {
            get
            {
                int maxRows = -1;

                try
                {
                    // A worksheet's Range covers all of its cells, so this is the sheet's row
                    // capacity rather than the number of filled rows. Any exception while reading
                    // it leaves the result at -1.
                    maxRows = m_workbook.Worksheets[0].Range.RowCount;
                }
                catch
                {
                }

                return maxRows;
            }
        }
        #endregion

        /// <summary>
        /// Shared lookup used by SetFormat and AutoSizeColumns. It returns the named sheet, or
        /// throws ExcelException when the indexer yields null.
        /// </summary>
        private global::SpreadsheetGear.IWorksheet GetWorksheet(string sheetName)
        {
            global::SpreadsheetGear.IWorksheet sheet = null;

            // look for the worksheet by name
            if (m_workbook.Worksheets[sheetName] != null)
            {
                sheet = m_workbook.Worksheets[sheetName];
            }
            else
            {
                throw new ExcelException("Invalid worksheet name");
            }

            return sheet;
        }
    }
}
