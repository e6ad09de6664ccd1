// Excel stand-in: Microsoft.Office.Interop.Excel.Range, a block of cells of one worksheet.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    public partial interface Range : IEnumerable
    {
        int Row { get; }

        int Column { get; }

        int Count { get; }

        /// <summary>Cells[row, column] relative to this range (1-based); a Range.</summary>
        object this[object RowIndex, object ColumnIndex] { get; }

        Range Cells { get; }

        /// <summary>The formula ("=...") or the constant as entered; setting it recalculates.</summary>
        object Formula { get; set; }

        /// <summary>The value; a string starting with "=" sets a formula, an object[,] fills the block.</summary>
        object Value2 { get; set; }

        /// <summary>The value as the cell shows it.</summary>
        object Text { get; }

        object NumberFormat { get; set; }

        object ClearContents();
    }
}
