// Excel stand-in: Microsoft.Office.Interop.Excel.Worksheet.
namespace Microsoft.Office.Interop.Excel
{
    public partial interface Worksheet
    {
        string Name { get; set; }

        /// <summary>All cells of the sheet; Cells[row, column] is one cell (a Range).</summary>
        Range Cells { get; }

        /// <summary>A1-style address ("B2", "A1:C3") or two corner Ranges.</summary>
        Range get_Range(object Cell1, object Cell2);
    }
}
