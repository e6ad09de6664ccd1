// Excel stand-in: WorksheetFunction, Excel's worksheet functions called from code.
using ExcelStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public partial class WorksheetFunctionClass : WorksheetFunction
    {
        private readonly ApplicationClass m_application;

        internal WorksheetFunctionClass(ApplicationClass application)
        {
            m_application = application;
        }

        /// <summary>The same as =RTD(...) in the cell being calculated (if any): the topic's current value.</summary>
        public object RTD(object progID, [System.Runtime.InteropServices.Optional] object server, params object[] topics)
        {
            return m_application.RtdHost.Rtd(progID, topics, FormulaEvaluator.CalculatingCell);
        }
    }
}
