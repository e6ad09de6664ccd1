// Stand-in for the SpreadsheetGear spreadsheet library: the members Sollavo.Util calls, handing on to
// NPOI (HSSF) so that real .xls files are read and written.
namespace SpreadsheetGear.Drawing
{
    /// <summary>
    /// The library's bridge colour, converted from System.Drawing.Color.
    /// </summary>
    public struct Color
    {
        private readonly byte m_a, m_r, m_g, m_b;

        public Color(byte alpha, byte red, byte green, byte blue)
        {
            m_a = alpha;
            m_r = red;
            m_g = green;
            m_b = blue;
        }

        public byte A { get { return m_a; } }

        public byte R { get { return m_r; } }

        public byte G { get { return m_g; } }

        public byte B { get { return m_b; } }

        public static explicit operator Color(System.Drawing.Color colour)
        {
            return new Color(colour.A, colour.R, colour.G, colour.B);
        }
    }
}
