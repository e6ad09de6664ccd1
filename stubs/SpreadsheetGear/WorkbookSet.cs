// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    internal class WorkbookSet : IWorkbookSet
    {
        private readonly Workbooks m_workbooks = new Workbooks();

        public Workbooks Workbooks
        {
            get { return m_workbooks; }
        }
    }
}
