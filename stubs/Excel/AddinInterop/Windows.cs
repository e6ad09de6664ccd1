// Excel stand-in, add-in part (h009): Microsoft.Office.Interop.Excel.Windows, the windows of a workbook.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    public partial interface Windows : IEnumerable
    {
        /// <summary>1-based index.</summary>
        Window this[object Index] { get; }
    }
}
