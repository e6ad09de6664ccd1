// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
using System.Collections.Generic;

namespace SpreadsheetGear
{
    /// <summary>
    /// The workbooks of a workbook set.
    /// </summary>
    public class Workbooks
    {
        private readonly List<IWorkbook> m_workbooks = new List<IWorkbook>();

        internal Workbooks()
        {
        }

        public IWorkbook Open(string filename)
        {
            IWorkbook workbook = new Workbook(filename);
            m_workbooks.Add(workbook);
            return workbook;
        }
    }
}
