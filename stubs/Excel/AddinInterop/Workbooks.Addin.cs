// Excel stand-in, add-in part (h009): the Workbooks members an add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Workbooks
    {
        /// <summary>Opens a workbook file (the stand-in opens an empty workbook named after the file).</summary>
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru);
    }
}
