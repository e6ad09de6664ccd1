// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// The sheets of a workbook by zero-based position or by name; null when there is no such sheet.
    /// </summary>
    public class Worksheets
    {
        private readonly Workbook m_workbook;

        internal Worksheets(Workbook workbook)
        {
            m_workbook = workbook;
        }

        public IWorksheet this[int index]
        {
            get
            {
                if (index < 0 || index >= m_workbook.Book.NumberOfSheets)
                {
                    return null;
                }
                return m_workbook.GetWorksheet(m_workbook.Book.GetSheetAt(index));
            }
        }

        public IWorksheet this[string name]
        {
            get
            {
                NPOI.SS.UserModel.ISheet sheet = name == null ? null : m_workbook.Book.GetSheet(name);
                return sheet == null ? null : m_workbook.GetWorksheet(sheet);
            }
        }

        /// <summary>Adds a sheet at the end, named "SheetN" with the first free N.</summary>
        public IWorksheet Add()
        {
            int n = m_workbook.Book.NumberOfSheets + 1;
            while (m_workbook.Book.GetSheet("Sheet" + n) != null)
            {
                n++;
            }
            return m_workbook.GetWorksheet(m_workbook.Book.CreateSheet("Sheet" + n));
        }
    }
}
