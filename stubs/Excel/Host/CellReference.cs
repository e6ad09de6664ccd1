// Excel stand-in: A1-style cell addresses.
using System.Text;

namespace ExcelStandIn
{
    internal static class CellReference
    {
        /// <summary>"B3" or "$B$3" to row 3, column 2.</summary>
        internal static bool TryParse(string address, out int row, out int column)
        {
            row = 0;
            column = 0;
            if (address == null)
            {
                return false;
            }
            int i = 0;
            string text = address.Trim().ToUpperInvariant();
            if (i < text.Length && text[i] == '$') i++;
            int letters = 0;
            while (i < text.Length && text[i] >= 'A' && text[i] <= 'Z')
            {
                column = column * 26 + (text[i] - 'A' + 1);
                i++;
                letters++;
            }
            if (i < text.Length && text[i] == '$') i++;
            int digits = 0;
            while (i < text.Length && char.IsDigit(text[i]) && row < 10000000)
            {
                row = row * 10 + (text[i] - '0');
                i++;
                digits++;
            }
            // Any three letters pass (ZZZ is column 18278), and so do rows of up to eight digits;
            // Excel's sheet ends at column XFD (16384) and row 1048576.
            return letters > 0 && letters <= 3 && digits > 0 && i == text.Length && row >= 1 && column >= 1;
        }

        internal static string ColumnName(int column)
        {
            StringBuilder name = new StringBuilder();
            while (column > 0)
            {
                int rest = (column - 1) % 26;
                name.Insert(0, (char)('A' + rest));
                column = (column - 1) / 26;
            }
            return name.ToString();
        }

        internal static string ToAddress(int row, int column)
        {
            return ColumnName(column) + row;
        }
    }
}
