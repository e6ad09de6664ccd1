// Excel stand-in, add-in part (h009): the handler of Application.SheetSelectionChange.
namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_SheetSelectionChangeEventHandler(object Sh, Range Target);
}
