// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
using System;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace SpreadsheetGear
{
    /// <summary>
    /// Rows m_row1..m_row2 and columns m_column1..m_column2 (zero-based, inclusive) of a sheet.
    /// Cells are created in NPOI when written.
    /// </summary>
    internal class Range : IRange
    {
        private readonly Worksheet m_worksheet;
        private readonly int m_row1, m_column1, m_row2, m_column2;

        public Range(Worksheet worksheet, int row1, int column1, int row2, int column2)
        {
            if (row1 < 0 || column1 < 0 || row2 < row1 || column2 < column1
                || row2 >= Worksheet.MaxRows || column2 >= Worksheet.MaxColumns)
            {
                throw new ArgumentOutOfRangeException("row/column", "Range outside the sheet: "
                    + row1 + "," + column1 + ":" + row2 + "," + column2);
            }
            m_worksheet = worksheet;
            m_row1 = row1;
            m_column1 = column1;
            m_row2 = row2;
            m_column2 = column2;
        }

        internal Worksheet Worksheet
        {
            get { return m_worksheet; }
        }

        public IRange this[int row, int column]
        {
            get { return new Range(m_worksheet, m_row1 + row, m_column1 + column, m_row1 + row, m_column1 + column); }
        }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            get { return new Range(m_worksheet, m_row1 + row1, m_column1 + column1, m_row1 + row2, m_column1 + column2); }
        }

        /// <summary>An A1-style address ("B3", "$B$3", "A1:C10").</summary>
        public IRange this[string address]
        {
            get
            {
                CellReference first, last;
                if (address.IndexOf(':') >= 0)
                {
                    AreaReference area = new AreaReference(address, SpreadsheetVersion.EXCEL97);
                    first = area.FirstCell;
                    last = area.LastCell;
                }
                else
                {
                    first = last = new CellReference(address);
                }
                return this[first.Row, first.Col, last.Row, last.Col];
            }
        }

        public int Row { get { return m_row1; } }

        public int Column { get { return m_column1; } }

        public int RowCount { get { return m_row2 - m_row1 + 1; } }

        public int ColumnCount { get { return m_column2 - m_column1 + 1; } }

        public object Value
        {
            // Only the top-left cell's value is returned, even for a block of several cells, where
            // SpreadsheetGear returns an object[,] of all of them. An error cell comes back as its
            // text (such as "#DIV/0!"), where SpreadsheetGear gives a ValueError.
            get { return GetValue(GetCell(m_row1, m_column1, false)); }
            set { ForEachCell(delegate(ICell cell) { SetValue(cell, value); }); }
        }

        public string NumberFormat
        {
            get
            {
                ICell cell = GetCell(m_row1, m_column1, false);
                return cell == null ? "General" : cell.CellStyle.GetDataFormatString();
            }
            set
            {
                Workbook workbook = m_worksheet.Workbook;
                short format = workbook.Book.CreateDataFormat().GetFormat(value);
                ForEachCell(delegate(ICell cell)
                {
                    workbook.ChangeStyle(cell, "format=" + format, delegate(ICellStyle style) { style.DataFormat = format; });
                });
            }
        }

        /// <summary>Width in characters of the range's columns (the first column's when read).</summary>
        public double ColumnWidth
        {
            get { return m_worksheet.Sheet.GetColumnWidth(m_column1) / 256.0; }
            set
            {
                for (int c = m_column1; c <= m_column2; c++)
                {
                    m_worksheet.Sheet.SetColumnWidth(c, (int)Math.Round(Math.Min(255.0, Math.Max(0.0, value)) * 256));
                }
            }
        }

        public HAlign HorizontalAlignment
        {
            get
            {
                ICell cell = GetCell(m_row1, m_column1, false);
                switch (cell == null ? NPOI.SS.UserModel.HorizontalAlignment.General : cell.CellStyle.Alignment)
                {
                    case NPOI.SS.UserModel.HorizontalAlignment.Left: return HAlign.Left;
                    case NPOI.SS.UserModel.HorizontalAlignment.Center: return HAlign.Center;
                    case NPOI.SS.UserModel.HorizontalAlignment.Right: return HAlign.Right;
                    case NPOI.SS.UserModel.HorizontalAlignment.Fill: return HAlign.Fill;
                    case NPOI.SS.UserModel.HorizontalAlignment.Justify: return HAlign.Justify;
                    case NPOI.SS.UserModel.HorizontalAlignment.CenterSelection: return HAlign.CenterAcrossSelection;
                    default: return HAlign.General;
                }
            }
            set
            {
                NPOI.SS.UserModel.HorizontalAlignment alignment;
                switch (value)
                {
                    case HAlign.Left: alignment = NPOI.SS.UserModel.HorizontalAlignment.Left; break;
                    case HAlign.Center: alignment = NPOI.SS.UserModel.HorizontalAlignment.Center; break;
                    case HAlign.Right: alignment = NPOI.SS.UserModel.HorizontalAlignment.Right; break;
                    case HAlign.Fill: alignment = NPOI.SS.UserModel.HorizontalAlignment.Fill; break;
                    case HAlign.Justify: alignment = NPOI.SS.UserModel.HorizontalAlignment.Justify; break;
                    case HAlign.CenterAcrossSelection: alignment = NPOI.SS.UserModel.HorizontalAlignment.CenterSelection; break;
                    default: alignment = NPOI.SS.UserModel.HorizontalAlignment.General; break;
                }
                Workbook workbook = m_worksheet.Workbook;
                ForEachCell(delegate(ICell cell)
                {
                    workbook.ChangeStyle(cell, "align=" + alignment, delegate(ICellStyle style) { style.Alignment = alignment; });
                });
            }
        }

        public Font Font
        {
            get { return new Font(this); }
        }

        public IRange Columns
        {
            get { return this; }
        }

        public IRange EntireRow
        {
            get { return new Range(m_worksheet, m_row1, 0, m_row2, Worksheet.MaxColumns - 1); }
        }

        /// <summary>Sets each column's width to its longest displayed text within the range's rows.</summary>
        public void AutoFit()
        {
            // The width is counted in characters of each cell's formatted text plus two, not
            // measured from the fonts as SpreadsheetGear does. For example, a longest text of 10
            // characters gives 12 × 256 units. The width is capped at 255 characters, and a column
            // with no text in the range's rows keeps its width.
            ISheet sheet = m_worksheet.Sheet;
            DataFormatter formatter = new DataFormatter();
            for (int c = m_column1; c <= m_column2; c++)
            {
                int longest = 0;
                for (int r = m_row1; r <= Math.Min(m_row2, sheet.LastRowNum); r++)
                {
                    ICell cell = GetCell(r, c, false);
                    if (cell != null)
                    {
                        longest = Math.Max(longest, formatter.FormatCellValue(cell).Length);
                    }
                }
                if (longest > 0)
                {
                    sheet.SetColumnWidth(c, Math.Min(255, longest + 2) * 256);
                }
            }
        }

        /// <summary>Deletes whole rows (a range from EntireRow), moving the rows below up.</summary>
        public void Delete()
        {
            // This stub throws unless the range covers whole rows. SpreadsheetGear deletes any
            // range and moves the remaining cells up or left.
            if (m_column1 != 0 || m_column2 != Worksheet.MaxColumns - 1)
            {
                throw new NotSupportedException("Only whole rows (EntireRow) can be deleted");
            }
            ISheet sheet = m_worksheet.Sheet;
            for (int r = m_row1; r <= m_row2; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row != null)
                {
                    sheet.RemoveRow(row);
                }
            }
            if (sheet.PhysicalNumberOfRows > 0 && m_row2 + 1 <= sheet.LastRowNum)
            {
                sheet.ShiftRows(m_row2 + 1, sheet.LastRowNum, -RowCount);
            }
        }

        /// <summary>
        /// Inserts blank cells in place of the range; the cells of its columns (Down) or rows
        /// (Right) from there on move by its size. Other cells stay.
        /// </summary>
        public void Insert(InsertShiftDirection shiftDirection)
        {
            ISheet sheet = m_worksheet.Sheet;
            if (shiftDirection == InsertShiftDirection.Down)
            {
                for (int c = m_column1; c <= m_column2; c++)
                {
                    for (int r = sheet.LastRowNum; r >= m_row1; r--)
                    {
                        MoveCell(r, c, r + RowCount, c);
                    }
                }
            }
            else
            {
                for (int r = m_row1; r <= m_row2; r++)
                {
                    IRow row = sheet.GetRow(r);
                    for (int c = row == null ? -1 : row.LastCellNum; c >= m_column1; c--)
                    {
                        MoveCell(r, c, r, c + ColumnCount);
                    }
                }
            }
        }

        internal void ForEachCell(Action<ICell> action)
        {
            for (int r = m_row1; r <= m_row2; r++)
            {
                for (int c = m_column1; c <= m_column2; c++)
                {
                    action(GetCell(r, c, true));
                }
            }
        }

        internal ICell GetCell(int r, int c, bool create)
        {
            IRow row = m_worksheet.Sheet.GetRow(r);
            if (row == null)
            {
                if (!create) return null;
                row = m_worksheet.Sheet.CreateRow(r);
            }
            ICell cell = row.GetCell(c);
            if (cell == null && create)
            {
                cell = row.CreateCell(c);
            }
            return cell;
        }

        private void MoveCell(int fromRow, int fromColumn, int toRow, int toColumn)
        {
            ICell source = GetCell(fromRow, fromColumn, false);
            if (source == null)
            {
                return;
            }
            if (toRow < Worksheet.MaxRows && toColumn < Worksheet.MaxColumns)
            {
                ICell target = GetCell(toRow, toColumn, true);
                target.CellStyle = source.CellStyle;
                switch (source.CellType)
                {
                    case CellType.Numeric: target.SetCellValue(source.NumericCellValue); break;
                    case CellType.String: target.SetCellValue(source.StringCellValue); break;
                    case CellType.Boolean: target.SetCellValue(source.BooleanCellValue); break;
                    case CellType.Formula: target.SetCellFormula(source.CellFormula); break;
                    case CellType.Error: target.SetCellErrorValue(source.ErrorCellValue); break;
                    default: target.SetCellType(CellType.Blank); break;
                }
            }
            source.Row.RemoveCell(source);
        }

        private static object GetValue(ICell cell)
        {
            if (cell == null)
            {
                return null;
            }
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric: return cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue;
                case CellType.Boolean: return cell.BooleanCellValue;
                case CellType.Error: return FormulaError.ForInt(cell.ErrorCellValue).String;
                default: return null;
            }
        }

        private static void SetValue(ICell cell, object value)
        {
            if (value == null)
            {
                cell.SetCellType(CellType.Blank);
            }
            else if (value is string)
            {
                cell.SetCellValue((string)value);
            }
            else if (value is bool)
            {
                cell.SetCellValue((bool)value);
            }
            else if (value is DateTime)
            {
                cell.SetCellValue(((DateTime)value).ToOADate());
            }
            else if (value is IConvertible && !(value is char))
            {
                try
                {
                    cell.SetCellValue(Convert.ToDouble(value));
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
                {
                    cell.SetCellValue(value.ToString());
                }
            }
            else
            {
                cell.SetCellValue(value.ToString());
            }
        }
    }
}
