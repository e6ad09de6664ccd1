// Excel stand-in, add-in part (h009): the Workbooks members an add-in calls.
using System.IO;

namespace Microsoft.Office.Interop.Excel
{
    public partial class WorkbooksClass
    {
        /// <summary>Opens a workbook: the stand-in reads no file format, it opens an empty workbook titled after the file.</summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru)
        {
            WorkbookClass workbook = (WorkbookClass)Add(System.Type.Missing);
            workbook.Title = Path.GetFileName(Filename);
            return workbook;
        }

        /// <summary>The active workbook: the last opened one whose window is visible (else the last one).</summary>
        internal WorkbookClass ActiveWorkbook
        {
            get
            {
                for (int i = m_workbooks.Count - 1; i >= 0; i--)
                {
                    if (m_workbooks[i].Window.Visible)
                    {
                        return m_workbooks[i];
                    }
                }
                return m_workbooks.Count > 0 ? m_workbooks[m_workbooks.Count - 1] : null;
            }
        }
    }
}
