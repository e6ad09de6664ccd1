// Excel stand-in: Microsoft.Office.Interop.Excel.Workbooks, the open workbooks.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    public partial interface Workbooks : IEnumerable
    {
        int Count { get; }

        Workbook Add(object Template);
    }
}
