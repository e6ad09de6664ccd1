// Excel stand-in, add-in part (h009): the application object also raises the AppEvents_Event events.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Application : AppEvents_Event
    {
    }
}
