// Excel stand-in, add-in part (h009): the WorksheetFunction members an add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public partial class WorksheetFunctionClass
    {
        /// <summary>COUNTA: the cells of the ranges (or the values) that are not empty.</summary>
        public double CountA(object Arg1, params object[] Args)
        {
            double count = 0;
            foreach (object arg in Args == null ? new object[] { Arg1 } : Combine(Arg1, Args))
            {
                Range range = arg as Range;
                if (range != null)
                {
                    foreach (Range cell in range)
                    {
                        object value = cell.Value2;
                        // Empty text is not counted here, unlike Excel's COUNTA, which counts
                        // cells holding empty text ("").
                        if (value != null && !(value is string && ((string)value).Length == 0))
                        {
                            count++;
                        }
                    }
                }
                else if (arg != null && !(arg is System.Reflection.Missing))
                {
                    count++;
                }
            }
            return count;
        }

        private static object[] Combine(object first, object[] rest)
        {
            object[] all = new object[rest.Length + 1];
            all[0] = first;
            rest.CopyTo(all, 1);
            return all;
        }
    }
}
