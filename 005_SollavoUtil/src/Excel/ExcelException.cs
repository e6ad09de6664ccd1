/*
 * Exception type raised by the Excel wrapper for missing templates, worksheets or named ranges.
 */
using System;

namespace Sollavo.Util.Excel
{
    public class ExcelException : Exception
    {
        public ExcelException(string message)
            : base(message)
        { }

        public ExcelException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
