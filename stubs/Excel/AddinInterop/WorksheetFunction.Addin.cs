// Excel stand-in, add-in part (h009): the WorksheetFunction members an add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface WorksheetFunction
    {
        /// <summary>The number of cells of the range that are not empty.</summary>
        double CountA(object Arg1, params object[] Args);
    }
}
