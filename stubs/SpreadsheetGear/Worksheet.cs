// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
using NPOI.SS.UserModel;

namespace SpreadsheetGear
{
    internal class Worksheet : IWorksheet
    {
        internal const int MaxRows = 65536;
        internal const int MaxColumns = 256;

        private readonly Workbook m_workbook;
        private readonly ISheet m_sheet;
        private readonly WindowInfo m_windowInfo;

        public Worksheet(Workbook workbook, ISheet sheet)
        {
            m_workbook = workbook;
            m_sheet = sheet;
            m_windowInfo = new WindowInfo(sheet);
        }

        internal Workbook Workbook
        {
            get { return m_workbook; }
        }

        internal ISheet Sheet
        {
            get { return m_sheet; }
        }

        public string Name
        {
            get { return m_sheet.SheetName; }
            set { m_workbook.Book.SetSheetName(Index, value); }
        }

        public int Index
        {
            get { return m_workbook.Book.GetSheetIndex(m_sheet); }
        }

        public IRange Range
        {
            get { return new Range(this, 0, 0, MaxRows - 1, MaxColumns - 1); }
        }

        public IRange Cells
        {
            get { return Range; }
        }

        public WindowInfo WindowInfo
        {
            get { return m_windowInfo; }
        }

        public void Delete()
        {
            m_workbook.Book.RemoveSheetAt(Index);
        }
    }
}
