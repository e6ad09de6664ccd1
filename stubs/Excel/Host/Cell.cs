// Excel stand-in: one cell of an in-memory worksheet (formula, value, number format, the RTD topics its formula uses).
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    internal class Cell
    {
        internal Cell(WorksheetClass sheet, int row, int column)
        {
            Sheet = sheet;
            Row = row;
            Column = column;
            NumberFormat = "General";
            Topics = new List<RtdTopic>();
        }

        internal WorksheetClass Sheet { get; private set; }
        internal int Row { get; private set; }
        internal int Column { get; private set; }

        /// <summary>"=..." or null for a constant.</summary>
        internal string Formula { get; set; }
        internal object Value { get; set; }
        internal string NumberFormat { get; set; }
        internal bool Dirty { get; set; }
        internal bool Evaluating { get; set; }
        internal List<RtdTopic> Topics { get; set; }

        /// <summary>What the formula box shows: the formula, or the constant.</summary>
        internal string FormulaText
        {
            get { return Formula ?? FormatValue(Value, "General"); }
        }

        /// <summary>What the cell shows.</summary>
        internal string Text
        {
            get { return FormatValue(Value, NumberFormat); }
        }

        internal static string FormatValue(object value, string numberFormat)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (value is bool)
            {
                return (bool)value ? "TRUE" : "FALSE";
            }
            if ((value is DateTime || value is double || value is int) && numberFormat.IndexOfAny(new[] { 'd', 'y' }) >= 0)
            {
                // a date format (dd-mmm-yyyy) shows the date, a number being its serial; Excel's m is .NET's M
                DateTime date = value is DateTime ? (DateTime)value : DateTime.FromOADate(Convert.ToDouble(value));
                return date.ToString(numberFormat.Replace('m', 'M'), CultureInfo.InvariantCulture);
            }
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                return date.TimeOfDay == TimeSpan.Zero ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            if (value is double || value is float || value is decimal || value is int || value is long)
            {
                return Convert.ToDouble(value).ToString("0.##########", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
