// Excel stand-in, add-in part (h009): the Workbook members an add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Workbook
    {
        string Title { get; set; }

        bool Saved { get; set; }

        Windows Windows { get; }
    }
}
