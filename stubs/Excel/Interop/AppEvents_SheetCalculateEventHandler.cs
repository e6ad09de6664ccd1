// Excel stand-in: the handler of Application.SheetCalculate (Sh is the Worksheet that was calculated).
namespace Microsoft.Office.Interop.Excel
{
    public delegate void AppEvents_SheetCalculateEventHandler(object Sh);
}
