// Excel stand-in, add-in part (h009): the Sheets members an add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Sheets
    {
        /// <summary>Adds a worksheet; the new sheet is returned.</summary>
        object Add(object Before, object After, object Count, object Type);
    }
}
