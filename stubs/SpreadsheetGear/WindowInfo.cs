// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
using NPOI.SS.UserModel;

namespace SpreadsheetGear
{
    /// <summary>
    /// Window settings of a sheet: with FreezePanes the first SplitRows rows stay in view.
    /// </summary>
    public class WindowInfo
    {
        private readonly ISheet m_sheet;
        private int m_splitRows;
        private bool m_freezePanes;

        internal WindowInfo(ISheet sheet)
        {
            m_sheet = sheet;
        }

        public int SplitRows
        {
            get { return m_splitRows; }
            set { m_splitRows = value; Apply(); }
        }

        public bool FreezePanes
        {
            get { return m_freezePanes; }
            set { m_freezePanes = value; Apply(); }
        }

        private void Apply()
        {
            if (m_freezePanes)
            {
                m_sheet.CreateFreezePane(0, m_splitRows);
            }
            else
            {
                m_sheet.CreateFreezePane(0, 0);
            }
        }
    }
}
