// Excel stand-in: Microsoft.Office.Interop.Excel.Application, the application object with its events.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Application : _Application
    {
    }
}
