// Excel stand-in: Microsoft.Office.Interop.Excel.Workbooks, the open workbooks.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    public partial interface Workbooks : IEnumerable
    {
        int Count { get; }

        /// <summary>1-based index or workbook name.</summary>
        Workbook this[object Index] { get; }

        Workbook Add(object Template);
    }
}
