// Excel stand-in, add-in part (h009): the Sheets members an add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public partial class SheetsClass
    {
        /// <summary>Adds a worksheet at the end ("SheetN") and returns it.</summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            return AddSheet();
        }
    }
}
