// Excel stand-in: one in-memory workbook.
namespace Microsoft.Office.Interop.Excel
{
    public partial class WorkbookClass : Workbook
    {
        private readonly ApplicationClass m_application;
        private readonly SheetsClass m_worksheets;
        private readonly string m_name;

        internal WorkbookClass(ApplicationClass application, string name)
        {
            m_application = application;
            m_name = name;
            m_worksheets = new SheetsClass(this);
            // Always one sheet, whatever Excel's SheetsInNewWorkbook setting.
            m_worksheets.AddSheet();
        }

        public string Name
        {
            get { return m_name; }
        }

        public Sheets Worksheets
        {
            get { return m_worksheets; }
        }

        internal ApplicationClass ApplicationObject
        {
            get { return m_application; }
        }
    }
}
