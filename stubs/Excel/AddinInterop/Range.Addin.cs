// Excel stand-in, add-in part (h009): the Range members an add-in calls.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Range
    {
        /// <summary>The rows of the range (Count is the number of rows).</summary>
        Range Rows { get; }

        /// <summary>The columns of the range (Count is the number of columns).</summary>
        Range Columns { get; }

        object Select();

        string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo);
    }
}
