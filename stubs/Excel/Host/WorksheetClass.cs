// Excel stand-in: one in-memory worksheet: its cells, their recalculation and the A1 addresses.
using System;
using System.Collections.Generic;
using System.Globalization;
using ExcelStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public partial class WorksheetClass : Worksheet
    {
        internal const int MAX_ROWS = 1048576;
        internal const int MAX_COLUMNS = 16384;

        private readonly WorkbookClass m_workbook;
        private readonly Dictionary<long, Cell> m_cells = new Dictionary<long, Cell>();
        private string m_name;

        internal WorksheetClass(WorkbookClass workbook, string name)
        {
            m_workbook = workbook;
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
            // Any name is accepted, where Excel throws on a duplicate or invalid sheet name.
            set { m_name = value; }
        }

        public Range Cells
        {
            get { return new RangeClass(this, 1, 1, MAX_ROWS, MAX_COLUMNS); }
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            RangeClass first = toRange(Cell1);
            RangeClass second = Cell2 == null || Cell2 == System.Type.Missing ? first : toRange(Cell2);
            return new RangeClass(this, Math.Min(first.Row, second.Row), Math.Min(first.Column, second.Column),
                Math.Max(first.LastRow, second.LastRow), Math.Max(first.LastColumn, second.LastColumn));
        }

        private RangeClass toRange(object cell)
        {
            RangeClass range = cell as RangeClass;
            if (range != null)
            {
                return range;
            }
            // Only A1 addresses and A1:B2 blocks parse; defined names and whole rows or columns
            // such as A:A throw ArgumentException, though Excel accepts them.
            string[] corners = Convert.ToString(cell, CultureInfo.InvariantCulture).Split(':');
            int row1, column1, row2, column2;
            if (!CellReference.TryParse(corners[0], out row1, out column1) ||
                !CellReference.TryParse(corners[corners.Length - 1], out row2, out column2))
            {
                throw new ArgumentException("Not a cell address: " + cell);
            }
            return new RangeClass(this, Math.Min(row1, row2), Math.Min(column1, column2), Math.Max(row1, row2), Math.Max(column1, column2));
        }

        /// <summary>Evaluates every formula of the sheet (each once, referenced cells first) and raises SheetCalculate.</summary>
        public void Calculate()
        {
            List<Cell> formulaCells = new List<Cell>();
            foreach (Cell cell in m_cells.Values)
            {
                if (cell.Formula != null)
                {
                    cell.Dirty = true;
                    formulaCells.Add(cell);
                }
            }
            formulaCells.Sort((a, b) => a.Row != b.Row ? a.Row.CompareTo(b.Row) : a.Column.CompareTo(b.Column));
            foreach (Cell cell in formulaCells)
            {
                evaluate(cell);
            }
            ApplicationObject.OnSheetCalculate(this);
        }

        internal ApplicationClass ApplicationObject
        {
            get { return m_workbook.ApplicationObject; }
        }

        internal Cell GetCell(int row, int column, bool create)
        {
            long key = ((long)row << 16) | (uint)column;
            Cell cell;
            if (!m_cells.TryGetValue(key, out cell) && create)
            {
                cell = new Cell(this, row, column);
                m_cells.Add(key, cell);
            }
            return cell;
        }

        internal IEnumerable<Cell> UsedCells
        {
            get { return new List<Cell>(m_cells.Values); }
        }

        /// <summary>The value of a cell; a formula not yet evaluated in this calculation is evaluated first.</summary>
        internal object GetValue(int row, int column)
        {
            Cell cell = GetCell(row, column, false);
            if (cell == null)
            {
                return null;
            }
            if (cell.Dirty)
            {
                evaluate(cell);
            }
            return cell.Value;
        }

        /// <summary>Enters what a user types: "=..." is a formula, a number text a number, else text. null clears.</summary>
        internal void SetInput(int row, int column, object input)
        {
            Cell cell = GetCell(row, column, true);
            string text = input as string;
            if (text != null && text.Length > 1 && text[0] == '=')
            {
                cell.Formula = text;
                cell.Dirty = true;
                return;
            }

            cell.Formula = null;
            cell.Dirty = false;
            ApplicationObject.RtdHost.ReleaseCell(cell);
            double number;
            // Only invariant-culture numbers convert; dates, percentages and TRUE or FALSE stay
            // text, unlike Excel, which parses them as typed.
            if (text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                cell.Value = number;
            }
            else
            {
                cell.Value = text != null && text.Length == 0 ? null : input;
            }
        }

        private void evaluate(Cell cell)
        {
            // A formula reached again while it is evaluating keeps its previous value silently;
            // Excel flags a circular reference.
            if (cell.Evaluating)
            {
                return;
            }
            cell.Evaluating = true;
            try
            {
                cell.Value = FormulaEvaluator.EvaluateCell(cell);
            }
            finally
            {
                cell.Evaluating = false;
                cell.Dirty = false;
            }
        }
    }
}
