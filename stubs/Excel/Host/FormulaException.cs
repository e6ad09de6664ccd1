// Excel stand-in: a formula error; its message is the error value the cell shows ("#VALUE!", "#NAME?" ...).
using System;

namespace ExcelStandIn
{
    internal class FormulaException : Exception
    {
        internal FormulaException(string errorValue)
            : base(errorValue)
        {
        }
    }
}
