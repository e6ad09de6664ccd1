// Excel stand-in: the window: a name box and formula box over a grid of the active sheet.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    internal class ExcelWindow : Form
    {
        /// <summary>
        /// The grid covers only the first 60 rows and columns A to L; cells outside it can hold
        /// values in the sheet but are never shown or editable here, while Excel's grid scrolls
        /// over the whole sheet.
        /// </summary>
        private const int ROWS = 60;
        private const int COLUMNS = 12;

        private readonly ApplicationClass m_application;
        private readonly DataGridView m_grid = new DataGridView();
        private readonly TextBox m_nameBox = new TextBox();
        private readonly TextBox m_formulaBox = new TextBox();
        private bool m_editing;

        internal ExcelWindow(ApplicationClass application)
        {
            m_application = application;
            Text = "Excel (stand-in) - " + application.ActiveWorkbook.Name;
            Size = new Size(1100, 640);

            // The name box only shows the current address; in Excel, typing a reference into it
            // selects that cell.
            m_nameBox.ReadOnly = true;
            m_nameBox.Width = 70;
            m_nameBox.Dock = DockStyle.Left;
            m_formulaBox.Dock = DockStyle.Fill;
            m_formulaBox.KeyDown += formulaBox_KeyDown;
            Panel formulaBar = new Panel { Dock = DockStyle.Top, Height = 24 };
            formulaBar.Controls.Add(m_formulaBox);
            formulaBar.Controls.Add(m_nameBox);

            m_grid.Dock = DockStyle.Fill;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.RowHeadersWidth = 50;
            for (int column = 1; column <= COLUMNS; column++)
            {
                m_grid.Columns.Add(CellReference.ColumnName(column), CellReference.ColumnName(column));
                m_grid.Columns[column - 1].Width = 160;
                m_grid.Columns[column - 1].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            m_grid.Rows.Add(ROWS);
            for (int row = 1; row <= ROWS; row++)
            {
                m_grid.Rows[row - 1].HeaderCell.Value = row.ToString();
            }
            m_grid.CurrentCellChanged += delegate { showCurrentCell(); };
            m_grid.CellBeginEdit += grid_CellBeginEdit;
            m_grid.CellEndEdit += grid_CellEndEdit;

            Controls.Add(m_grid);
            Controls.Add(formulaBar);

            m_application.SheetCalculate += application_SheetCalculate;
            FormClosed += delegate { m_application.Quit(); };
            showSheet();
        }

        private WorksheetClass Sheet
        {
            // This is always the first worksheet of the active workbook; there are no sheet tabs
            // to switch to another sheet as in Excel.
            get { return (WorksheetClass)m_application.ActiveSheet; }
        }

        private void application_SheetCalculate(object sheet)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(showSheet));
            }
            else
            {
                showSheet();
            }
        }

        /// <summary>Shows every cell's text (the formula of the cell being edited stays).</summary>
        private void showSheet()
        {
            for (int row = 1; row <= ROWS; row++)
            {
                for (int column = 1; column <= COLUMNS; column++)
                {
                    if (m_editing && m_grid.CurrentCell != null && m_grid.CurrentCell.RowIndex == row - 1 && m_grid.CurrentCell.ColumnIndex == column - 1)
                    {
                        continue;
                    }
                    Cell cell = Sheet.GetCell(row, column, false);
                    m_grid[column - 1, row - 1].Value = cell == null ? string.Empty : cell.Text;
                }
            }
            showCurrentCell();
        }

        private void showCurrentCell()
        {
            if (m_grid.CurrentCell == null)
            {
                return;
            }
            int row = m_grid.CurrentCell.RowIndex + 1;
            int column = m_grid.CurrentCell.ColumnIndex + 1;
            m_nameBox.Text = CellReference.ToAddress(row, column);
            if (!m_formulaBox.Focused)
            {
                Cell cell = Sheet.GetCell(row, column, false);
                m_formulaBox.Text = cell == null ? string.Empty : cell.FormulaText;
            }
        }

        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            m_editing = true;
            Cell cell = Sheet.GetCell(e.RowIndex + 1, e.ColumnIndex + 1, false);
            m_grid[e.ColumnIndex, e.RowIndex].Value = cell == null ? string.Empty : cell.FormulaText;
        }

        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            m_editing = false;
            object input = m_grid[e.ColumnIndex, e.RowIndex].Value;
            enter(e.RowIndex + 1, e.ColumnIndex + 1, input == null ? string.Empty : input.ToString());
        }

        private void formulaBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter || m_grid.CurrentCell == null)
            {
                return;
            }
            e.SuppressKeyPress = true;
            enter(m_grid.CurrentCell.RowIndex + 1, m_grid.CurrentCell.ColumnIndex + 1, m_formulaBox.Text);
            m_grid.Focus();
        }

        /// <summary>What the user typed goes into the cell through the object model, as Excel enters it.</summary>
        private void enter(int row, int column, string input)
        {
            ((Range)Sheet.Cells[row, column]).Formula = input;
        }
    }
}
