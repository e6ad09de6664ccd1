// Excel stand-in, add-in part (h009): the handler of Application.WorkbookBeforeClose.
namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);
}
