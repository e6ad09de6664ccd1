// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// The defined names of a workbook; null for a name that is not defined.
    /// </summary>
    public class Names
    {
        private readonly Workbook m_workbook;

        internal Names(Workbook workbook)
        {
            m_workbook = workbook;
        }

        public Name this[string name]
        {
            get
            {
                NPOI.SS.UserModel.IName definedName = name == null ? null : m_workbook.Book.GetName(name);
                return definedName == null ? null : new Name(m_workbook, definedName);
            }
        }
    }
}
