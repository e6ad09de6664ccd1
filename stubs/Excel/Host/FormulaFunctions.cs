// Excel stand-in: the one place where worksheet function names are dispatched (extend the switch for more functions).
using System;

namespace ExcelStandIn
{
    internal static class FormulaFunctions
    {
        /// <summary>Calls the function "name" with evaluated arguments (Missing.Value for empty ones) for the cell being calculated.</summary>
        internal static object Call(string name, object[] arguments, Cell cell)
        {
            switch (name.ToUpperInvariant())
            {
                case "RTD":
                    // RTD(progID, server, topic1, ...): at least one topic
                    if (arguments.Length < 3)
                    {
                        throw new FormulaException("#VALUE!");
                    }
                    object[] topics = new object[arguments.Length - 2];
                    Array.Copy(arguments, 2, topics, 0, topics.Length);
                    return cell.Sheet.ApplicationObject.RtdHost.Rtd(arguments[0], topics, cell);
                default:
                    object result;
                    if (AddinFunctions.TryCall(name, arguments, cell, out result))
                    {
                        return result;
                    }
                    throw new FormulaException("#NAME?");
            }
        }
    }
}
