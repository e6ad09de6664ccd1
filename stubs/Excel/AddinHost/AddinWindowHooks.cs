// Excel stand-in, add-in part (h009): joins the window to the add-ins: the application's Hwnd, the active cell
// (SheetSelectionChange), cell edit mode, add-in start (OnConnection, OnStartupComplete once the window shows)
// and end (WorkbookBeforeClose for each workbook, then OnBeginShutdown and OnDisconnection).
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    /// <summary>
    /// Wires a window to the application: the first grid found depth-first reports its 0-based
    /// current cell as a 1-based selection and tracks edit mode; showing connects add-ins, closing
    /// raises WorkbookBeforeClose per workbook before shutdown.
    /// </summary>
    internal static class AddinWindowHooks
    {
        internal static void Attach(ApplicationClass application, Form window)
        {
            application.MainWindow = window;
            DataGridView grid = findGrid(window);
            if (grid != null)
            {
                grid.CurrentCellChanged += delegate
                {
                    WorkbookClass workbook = application.ActiveWorkbook as WorkbookClass;
                    if (grid.CurrentCell != null && workbook != null)
                    {
                        workbook.Window.Select((WorksheetClass)application.ActiveSheet, grid.CurrentCell.RowIndex + 1, grid.CurrentCell.ColumnIndex + 1);
                    }
                };
                grid.CellBeginEdit += delegate { application.CellEditMode = true; };
                grid.CellEndEdit += delegate { application.CellEditMode = false; };
            }
            window.Shown += delegate
            {
                application.Addins.Connect();
                application.Addins.StartupComplete();
            };
            window.FormClosing += delegate
            {
                foreach (Workbook workbook in application.Workbooks)
                {
                    application.OnWorkbookBeforeClose(workbook);
                }
                application.Addins.Shutdown();
            };
        }

        private static DataGridView findGrid(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                DataGridView grid = control as DataGridView ?? findGrid(control);
                if (grid != null)
                {
                    return grid;
                }
            }
            return null;
        }
    }
}
