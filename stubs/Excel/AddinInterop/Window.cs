// Excel stand-in, add-in part (h009): Microsoft.Office.Interop.Excel.Window, a workbook window.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Window
    {
        bool Visible { get; set; }

        Range ActiveCell { get; }
    }
}
