// Excel stand-in, add-in part (h009): Window: the window of a workbook: visibility and the active cell.
namespace Microsoft.Office.Interop.Excel
{
    public partial class WindowClass : Window
    {
        private readonly WorkbookClass m_workbook;
        private bool m_visible = true;
        private WorksheetClass m_activeSheet;
        private int m_activeRow = 1;
        private int m_activeColumn = 1;

        internal WindowClass(WorkbookClass workbook)
        {
            m_workbook = workbook;
        }

        public bool Visible
        {
            get { return m_visible; }
            // This only stores the flag. In Excel, setting Visible hides or shows the workbook
            // window.
            set { m_visible = value; }
        }

        public object ActiveSheet
        {
            get { return m_activeSheet ?? m_workbook.Worksheets[1]; }
        }

        public Range ActiveCell
        {
            get { return new RangeClass((WorksheetClass)ActiveSheet, m_activeRow, m_activeColumn); }
        }

        /// <summary>Moves the active cell and raises SheetSelectionChange.</summary>
        internal void Select(WorksheetClass sheet, int row, int column)
        {
            m_activeSheet = sheet;
            m_activeRow = row;
            m_activeColumn = column;
            m_workbook.ApplicationObject.OnSheetSelectionChange(sheet, new RangeClass(sheet, row, column));
        }
    }
}
