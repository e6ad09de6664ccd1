// Excel stand-in: the in-memory Excel application (workbooks, recalculation, SheetCalculate, RTD servers).
using System.Collections.Generic;
using ExcelStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public partial class ApplicationClass : Application
    {
        private readonly WorkbooksClass m_workbooks;
        private readonly WorksheetFunctionClass m_worksheetFunction;
        private readonly RtdHost m_rtdHost;

        public ApplicationClass()
        {
            m_workbooks = new WorkbooksClass(this);
            m_worksheetFunction = new WorksheetFunctionClass(this);
            m_rtdHost = new RtdHost(this);
        }

        public event AppEvents_SheetCalculateEventHandler SheetCalculate;

        public Workbooks Workbooks
        {
            get { return m_workbooks; }
        }

        public Workbook ActiveWorkbook
        {
            get { return m_workbooks.ActiveWorkbook; }
        }

        public object ActiveSheet
        {
            // This is always the first worksheet of the active workbook; Excel gives whichever
            // sheet is active.
            get { return ActiveWorkbook != null ? ActiveWorkbook.Worksheets[1] : null; }
        }

        public WorksheetFunction WorksheetFunction
        {
            get { return m_worksheetFunction; }
        }

        internal RtdHost RtdHost
        {
            get { return m_rtdHost; }
        }

        /// <summary>Ends the RTD servers (ServerTerminate), as Excel does on exit.</summary>
        public void Quit()
        {
            // Only the RTD servers are ended here; Excel's Quit also closes the workbooks and
            // exits the application.
            m_rtdHost.TerminateAll();
        }

        internal void OnSheetCalculate(Worksheet sheet)
        {
            AppEvents_SheetCalculateEventHandler handler = SheetCalculate;
            if (handler != null)
            {
                handler(sheet);
            }
        }
    }
}
