// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
using NPOI.SS.UserModel;

namespace SpreadsheetGear
{
    /// <summary>
    /// The font of a range's cells: reading gives the top-left cell's, setting changes every cell.
    /// </summary>
    public class Font
    {
        private readonly Range m_range;

        internal Font(Range range)
        {
            m_range = range;
        }

        public bool Bold
        {
            get { return CurrentFont.IsBold; }
            set
            {
                Workbook workbook = m_range.Worksheet.Workbook;
                m_range.ForEachCell(delegate(ICell cell)
                {
                    workbook.ChangeStyle(cell, "bold=" + value, delegate(ICellStyle style)
                    {
                        IFont font = workbook.Book.GetFontAt(style.FontIndex);
                        style.SetFont(workbook.GetFont(style, value, font.Color));
                    });
                });
            }
        }

        public Color Color
        {
            get
            {
                byte[] rgb = m_range.Worksheet.Workbook.Book.GetCustomPalette().GetColor(CurrentFont.Color).RGB;
                return Color.FromArgb(255, rgb[0], rgb[1], rgb[2]);
            }
            set
            {
                Workbook workbook = m_range.Worksheet.Workbook;
                short index = workbook.GetColourIndex(value);
                m_range.ForEachCell(delegate(ICell cell)
                {
                    workbook.ChangeStyle(cell, "colour=" + index, delegate(ICellStyle style)
                    {
                        IFont font = workbook.Book.GetFontAt(style.FontIndex);
                        style.SetFont(workbook.GetFont(style, font.IsBold, index));
                    });
                });
            }
        }

        private IFont CurrentFont
        {
            get
            {
                ICell cell = m_range.GetCell(m_range.Row, m_range.Column, false);
                ICellStyle style = cell != null ? cell.CellStyle : m_range.Worksheet.Workbook.Book.GetCellStyleAt(0);
                return m_range.Worksheet.Workbook.Book.GetFontAt(style.FontIndex);
            }
        }
    }
}
