// Excel stand-in: the worksheets of an in-memory workbook.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public partial class SheetsClass : Sheets
    {
        private readonly WorkbookClass m_workbook;
        private readonly List<WorksheetClass> m_sheets = new List<WorksheetClass>();

        internal SheetsClass(WorkbookClass workbook)
        {
            m_workbook = workbook;
        }

        public object this[object Index]
        {
            get
            {
                string name = Index as string;
                if (name != null)
                {
                    // An unknown name yields null here; Excel throws a COMException.
                    return m_sheets.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
                }
                return m_sheets[Convert.ToInt32(Index) - 1];
            }
        }

        internal WorksheetClass AddSheet()
        {
            WorksheetClass sheet = new WorksheetClass(m_workbook, "Sheet" + (m_sheets.Count + 1));
            m_sheets.Add(sheet);
            return sheet;
        }

        public IEnumerator GetEnumerator()
        {
            return m_sheets.ToArray().GetEnumerator();
        }
    }
}
