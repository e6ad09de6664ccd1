// Excel stand-in, add-in part (h009): Microsoft.Office.Interop.Excel.AppEvents_Event, the events of the application object.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface AppEvents_Event
    {
        event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;

        event AppEvents_SheetCalculateEventHandler SheetCalculate;

        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
    }
}
