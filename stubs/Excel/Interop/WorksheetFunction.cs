// Excel stand-in: Microsoft.Office.Interop.Excel.WorksheetFunction, Excel's functions for code.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface WorksheetFunction
    {
        /// <summary>=RTD(progID, server, topic1, topic2, ...): the value of a real-time data topic.</summary>
        object RTD(object progID, [System.Runtime.InteropServices.Optional] object server, params object[] topics);
    }
}
