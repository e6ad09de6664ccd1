// Excel stand-in: Microsoft.Office.Interop.Excel.Sheets, the worksheets of a workbook.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    public partial interface Sheets : IEnumerable
    {
        /// <summary>1-based index or sheet name; the Worksheet object.</summary>
        object this[object Index] { get; }
    }
}
