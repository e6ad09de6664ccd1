// Excel stand-in: Microsoft.Office.Interop.Excel._Application, the Excel application object.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface _Application
    {
        Workbooks Workbooks { get; }

        object ActiveSheet { get; }

        WorksheetFunction WorksheetFunction { get; }
    }
}
