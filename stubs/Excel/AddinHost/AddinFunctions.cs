// Excel stand-in, add-in part (h009): the worksheet functions beside RTD: those of the loaded XLL modules and the built-ins IF and WEEKDAY.
using System;
using System.Reflection;

namespace ExcelStandIn
{
    internal static class AddinFunctions
    {
        /// <summary>Calls name with the evaluated arguments; false when neither a built-in here nor an XLL function has that name.</summary>
        internal static bool TryCall(string name, object[] arguments, Cell cell, out object result)
        {
            switch (name.ToUpperInvariant())
            {
                case "IF":
                    // IF(condition, value if true, value if false)
                    if (arguments.Length < 2 || arguments.Length > 3)
                    {
                        throw new FormulaException("#VALUE!");
                    }
                    bool condition = arguments[0] is bool ? (bool)arguments[0] : FormulaEvaluator.ToNumber(arguments[0]) != 0;
                    result = condition ? arguments[1] : (arguments.Length > 2 ? arguments[2] : (object)false);
                    if (result == Missing.Value)
                    {
                        result = 0d;
                    }
                    return true;
                case "WEEKDAY":
                    // WEEKDAY(serial date): 1 (Sunday) to 7 (Saturday)
                    if (arguments.Length < 1)
                    {
                        throw new FormulaException("#VALUE!");
                    }
                    DateTime date = arguments[0] is DateTime ? (DateTime)arguments[0] : DateTime.FromOADate(FormulaEvaluator.ToNumber(arguments[0]));
                    result = (double)((int)date.DayOfWeek + 1);
                    return true;
            }
            Microsoft.Office.Interop.Excel.ApplicationClass application = ApplicationOf(cell);
            result = null;
            return application != null && application.Addins.TryCall(name, arguments, out result);
        }

        private static Microsoft.Office.Interop.Excel.ApplicationClass ApplicationOf(Cell cell)
        {
            return cell != null ? cell.Sheet.ApplicationObject : Microsoft.Office.Interop.Excel.ApplicationClass.Current;
        }
    }
}
