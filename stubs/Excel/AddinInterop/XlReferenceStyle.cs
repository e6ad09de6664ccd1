// Excel stand-in, add-in part (h009): Microsoft.Office.Interop.Excel.XlReferenceStyle.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlReferenceStyle
    {
        xlA1 = 1
    }
}
