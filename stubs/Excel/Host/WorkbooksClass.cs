// Excel stand-in: the open workbooks of the in-memory Excel.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public partial class WorkbooksClass : Workbooks
    {
        private readonly ApplicationClass m_application;
        private readonly List<WorkbookClass> m_workbooks = new List<WorkbookClass>();

        internal WorkbooksClass(ApplicationClass application)
        {
            m_application = application;
        }

        public int Count
        {
            get { return m_workbooks.Count; }
        }

        /// <summary>A new empty workbook ("Book1", "Book2", ...) with one sheet.</summary>
        public Workbook Add(object Template)
        {
            // Template is ignored; Excel would base the workbook on it.
            WorkbookClass workbook = new WorkbookClass(m_application, "Book" + (m_workbooks.Count + 1));
            m_workbooks.Add(workbook);
            return workbook;
        }

        public IEnumerator GetEnumerator()
        {
            return m_workbooks.ToArray().GetEnumerator();
        }
    }
}
