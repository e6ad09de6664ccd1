// Excel stand-in, add-in part (h009): the worksheet members the add-in part of the host needs.
namespace Microsoft.Office.Interop.Excel
{
    public partial class WorksheetClass
    {
        internal WorkbookClass Workbook
        {
            get { return m_workbook; }
        }
    }
}
