// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
using NPOI.SS;
using NPOI.SS.Util;

namespace SpreadsheetGear
{
    /// <summary>
    /// A defined name and the cells it refers to.
    /// </summary>
    public class Name
    {
        private readonly Workbook m_workbook;
        private readonly NPOI.SS.UserModel.IName m_name;

        internal Name(Workbook workbook, NPOI.SS.UserModel.IName name)
        {
            m_workbook = workbook;
            m_name = name;
        }

        /// <summary>The cells of a name that refers to one block of one sheet (e.g. Sheet1!$A$1:$B$2).</summary>
        public IRange RefersToRange
        {
            get
            {
                AreaReference area = new AreaReference(m_name.RefersToFormula, SpreadsheetVersion.EXCEL97);
                CellReference first = area.FirstCell;
                CellReference last = area.LastCell;
                string sheetName = first.SheetName ?? m_name.SheetName;
                Worksheet sheet = (Worksheet)m_workbook.Worksheets[sheetName];
                return new Range(sheet, first.Row, first.Col, last.Row, last.Col);
            }
        }
    }
}
