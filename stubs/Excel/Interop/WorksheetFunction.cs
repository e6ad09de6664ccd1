// Excel stand-in: Microsoft.Office.Interop.Excel.WorksheetFunction, Excel's functions for code.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface WorksheetFunction
    {
    }
}
