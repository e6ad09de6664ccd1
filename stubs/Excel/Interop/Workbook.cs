// Excel stand-in: Microsoft.Office.Interop.Excel.Workbook.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Workbook
    {
        string Name { get; }

        Sheets Worksheets { get; }
    }
}
