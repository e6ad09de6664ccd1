// Excel stand-in: a block of cells of an in-memory worksheet.
using System;
using System.Collections;
using System.Collections.Generic;
using ExcelStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public partial class RangeClass : Range
    {
        private readonly WorksheetClass m_sheet;
        private readonly int m_row;
        private readonly int m_column;
        private readonly int m_lastRow;
        private readonly int m_lastColumn;

        internal RangeClass(WorksheetClass sheet, int row, int column)
            : this(sheet, row, column, row, column)
        {
        }

        internal RangeClass(WorksheetClass sheet, int row, int column, int lastRow, int lastColumn)
        {
            m_sheet = sheet;
            m_row = row;
            m_column = column;
            m_lastRow = lastRow;
            m_lastColumn = lastColumn;
        }

        public int Row
        {
            get { return m_row; }
        }

        public int Column
        {
            get { return m_column; }
        }

        internal int LastRow
        {
            get { return m_lastRow; }
        }

        internal int LastColumn
        {
            get { return m_lastColumn; }
        }

        public int Count
        {
            get { return (m_lastRow - m_row + 1) * (m_lastColumn - m_column + 1); }
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            // A column given as a letter, which Excel's Item accepts, fails in Convert.ToInt32
            // here; only numbers work.
            get { return new RangeClass(m_sheet, m_row + Convert.ToInt32(RowIndex) - 1, m_column + Convert.ToInt32(ColumnIndex) - 1); }
        }

        public Range Cells
        {
            get { return this; }
        }

        private bool IsSingleCell
        {
            get { return m_row == m_lastRow && m_column == m_lastColumn; }
        }

        public object Formula
        {
            get
            {
                return collect(cell => cell == null ? string.Empty : cell.FormulaText);
            }
            set
            {
                enter(value);
            }
        }

        public object Value2
        {
            get
            {
                return collect(cell => cell == null ? null : m_sheet.GetValue(cell.Row, cell.Column));
            }
            set
            {
                enter(value);
            }
        }

        public object Text
        {
            get
            {
                // Only the top-left cell is read, whereas Excel returns null for a block whose
                // cells show different text.
                Cell cell = m_sheet.GetCell(m_row, m_column, false);
                return cell == null ? string.Empty : cell.Text;
            }
        }

        public object NumberFormat
        {
            get
            {
                // Likewise only the top-left cell's format, where Excel gives null if the formats
                // of the block's cells differ.
                Cell cell = m_sheet.GetCell(m_row, m_column, false);
                return cell == null ? "General" : cell.NumberFormat;
            }
            set
            {
                for (int row = m_row; row <= m_lastRow; row++)
                {
                    for (int column = m_column; column <= m_lastColumn; column++)
                    {
                        m_sheet.GetCell(row, column, true).NumberFormat = Convert.ToString(value);
                    }
                }
            }
        }

        public object ClearContents()
        {
            foreach (Cell cell in m_sheet.UsedCells)
            {
                if (contains(cell))
                {
                    m_sheet.SetInput(cell.Row, cell.Column, null);
                }
            }
            m_sheet.Calculate();
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            List<Range> cells = new List<Range>();
            for (int row = m_row; row <= m_lastRow; row++)
            {
                for (int column = m_column; column <= m_lastColumn; column++)
                {
                    cells.Add(new RangeClass(m_sheet, row, column));
                }
            }
            return cells.GetEnumerator();
        }

        private bool contains(Cell cell)
        {
            return cell.Row >= m_row && cell.Row <= m_lastRow && cell.Column >= m_column && cell.Column <= m_lastColumn;
        }

        /// <summary>One value for a single cell, else a 1-based object[rows, columns] as Excel returns it.</summary>
        private object collect(Func<Cell, object> read)
        {
            if (IsSingleCell)
            {
                return read(m_sheet.GetCell(m_row, m_column, false));
            }
            Array values = Array.CreateInstance(typeof(object), new int[] { m_lastRow - m_row + 1, m_lastColumn - m_column + 1 }, new int[] { 1, 1 });
            for (int row = m_row; row <= m_lastRow; row++)
            {
                for (int column = m_column; column <= m_lastColumn; column++)
                {
                    values.SetValue(read(m_sheet.GetCell(row, column, false)), row - m_row + 1, column - m_column + 1);
                }
            }
            return values;
        }

        /// <summary>A 2-D array fills the block from its top-left corner, any other value goes into every cell; then the sheet recalculates.</summary>
        private void enter(object value)
        {
            // The whole array is written from the top-left corner even past the range's edges, and
            // cells the array doesn't reach keep their values; Excel clips the array to the range
            // and fills leftover cells with #N/A.
            Array block = value as Array;
            if (block != null && block.Rank == 2)
            {
                int firstRow = block.GetLowerBound(0);
                int firstColumn = block.GetLowerBound(1);
                for (int i = firstRow; i <= block.GetUpperBound(0); i++)
                {
                    for (int j = firstColumn; j <= block.GetUpperBound(1); j++)
                    {
                        m_sheet.SetInput(m_row + i - firstRow, m_column + j - firstColumn, block.GetValue(i, j));
                    }
                }
            }
            else
            {
                for (int row = m_row; row <= m_lastRow; row++)
                {
                    for (int column = m_column; column <= m_lastColumn; column++)
                    {
                        m_sheet.SetInput(row, column, value);
                    }
                }
            }
            m_sheet.Calculate();
        }
    }
}
