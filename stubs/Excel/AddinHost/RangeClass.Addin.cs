// Excel stand-in, add-in part (h009): the Range members an add-in calls.
using System;
using ExcelStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public partial class RangeClass
    {
        /// <summary>The rows of the range: the first column of each row, so Count is the number of rows.</summary>
        public Range Rows
        {
            get { return new RangeClass(m_sheet, m_row, m_column, m_lastRow, m_column); }
        }

        /// <summary>The columns of the range: the first row of each column, so Count is the number of columns.</summary>
        public Range Columns
        {
            get { return new RangeClass(m_sheet, m_row, m_column, m_row, m_lastColumn); }
        }

        /// <summary>Makes the top-left cell the active cell of the window.</summary>
        public object Select()
        {
            WorkbookClass workbook = m_sheet.Workbook;
            workbook.Window.Select(m_sheet, m_row, m_column);
            return true;
        }

        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
        {
            bool rowAbsolute = RowAbsolute is bool ? (bool)RowAbsolute : true;
            bool columnAbsolute = ColumnAbsolute is bool ? (bool)ColumnAbsolute : true;
            string address = address_(m_row, m_column, rowAbsolute, columnAbsolute);
            if (m_lastRow != m_row || m_lastColumn != m_column)
            {
                address += ":" + address_(m_lastRow, m_lastColumn, rowAbsolute, columnAbsolute);
            }
            if (External is bool && (bool)External)
            {
                address = "[" + m_sheet.Workbook.Name + "]" + m_sheet.Name + "!" + address;
                if (address.IndexOf(' ') >= 0)
                {
                    address = "'" + address.Replace("!", "'!");
                }
            }
            return address;
        }

        private static string address_(int row, int column, bool rowAbsolute, bool columnAbsolute)
        {
            return (columnAbsolute ? "$" : string.Empty) + CellReference.ColumnName(column) + (rowAbsolute ? "$" : string.Empty) + row;
        }
    }
}
