// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace SpreadsheetGear
{
    /// <summary>
    /// A workbook held as an NPOI HSSFWorkbook. Cell format changes share styles: a style is cloned
    /// once per (style, change) pair, keeping within the .xls limit on styles.
    /// </summary>
    internal class Workbook : IWorkbook
    {
        private readonly HSSFWorkbook m_book;
        private readonly Worksheets m_worksheets;
        private readonly Names m_names;
        private readonly Dictionary<ISheet, Worksheet> m_sheets = new Dictionary<ISheet, Worksheet>();
        private readonly Dictionary<string, ICellStyle> m_styles = new Dictionary<string, ICellStyle>();

        /// <summary>Reads the .xls file, or makes a new workbook with "Sheet1" when filename is null.</summary>
        public Workbook(string filename)
        {
            if (filename == null)
            {
                m_book = new HSSFWorkbook();
                m_book.CreateSheet("Sheet1");
            }
            else
            {
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    m_book = new HSSFWorkbook(stream);
                }
            }
            m_worksheets = new Worksheets(this);
            m_names = new Names(this);
        }

        internal HSSFWorkbook Book
        {
            get { return m_book; }
        }

        public Worksheets Worksheets
        {
            get { return m_worksheets; }
        }

        public Names Names
        {
            get { return m_names; }
        }

        public void SaveAs(string filename, FileFormat fileFormat)
        {
            using (FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.Write))
            {
                m_book.Write(stream, false);
            }
        }

        public void Close()
        {
            m_book.Close();
        }

        internal Worksheet GetWorksheet(ISheet sheet)
        {
            Worksheet worksheet;
            if (!m_sheets.TryGetValue(sheet, out worksheet))
            {
                worksheet = new Worksheet(this, sheet);
                m_sheets[sheet] = worksheet;
            }
            return worksheet;
        }

        /// <summary>
        /// Gives the cell a style like its own with one change; change names what is changed (a
        /// key for the style cache) and apply makes the change on a fresh copy.
        /// </summary>
        internal void ChangeStyle(ICell cell, string change, Action<ICellStyle> apply)
        {
            ICellStyle current = cell.CellStyle;
            string key = current.Index + "|" + change;
            ICellStyle style;
            if (!m_styles.TryGetValue(key, out style))
            {
                style = m_book.CreateCellStyle();
                style.CloneStyleFrom(current);
                apply(style);
                m_styles[key] = style;
            }
            cell.CellStyle = style;
        }

        /// <summary>A font like the style's own, with the given weight and colour index.</summary>
        internal IFont GetFont(ICellStyle style, bool bold, short colour)
        {
            IFont font = m_book.GetFontAt(style.FontIndex);
            IFont found = m_book.FindFont(bold, colour, (short)font.FontHeight, font.FontName, font.IsItalic,
                font.IsStrikeout, font.TypeOffset, font.Underline);
            if (found != null)
            {
                return found;
            }
            IFont created = m_book.CreateFont();
            created.IsBold = bold;
            created.Color = colour;
            created.FontHeight = font.FontHeight;
            created.FontName = font.FontName;
            created.IsItalic = font.IsItalic;
            created.IsStrikeout = font.IsStrikeout;
            created.TypeOffset = font.TypeOffset;
            created.Underline = font.Underline;
            return created;
        }

        /// <summary>The palette index of the colour, added to the palette when it is new.</summary>
        internal short GetColourIndex(Color colour)
        {
            HSSFPalette palette = m_book.GetCustomPalette();
            NPOI.HSSF.Util.HSSFColor found = palette.FindColor(colour.R, colour.G, colour.B);
            if (found == null)
            {
                try
                {
                    found = palette.AddColor(colour.R, colour.G, colour.B);
                }
                catch (Exception)
                {
                    // The .xls palette is full: take the nearest colour.
                    found = palette.FindSimilarColor(colour.R, colour.G, colour.B);
                }
            }
            return found.Indexed;
        }
    }
}
