// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear
{
    /// <summary>
    /// An RGB colour of the spreadsheet model.
    /// </summary>
    public struct Color
    {
        private readonly int m_argb;

        private Color(int argb)
        {
            m_argb = argb;
        }

        public static Color FromArgb(int alpha, int red, int green, int blue)
        {
            return new Color((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));
        }

        public byte R { get { return (byte)(m_argb >> 16); } }

        public byte G { get { return (byte)(m_argb >> 8); } }

        public byte B { get { return (byte)m_argb; } }

        public static explicit operator Color(SpreadsheetGear.Drawing.Color colour)
        {
            return FromArgb(colour.A, colour.R, colour.G, colour.B);
        }
    }
}
