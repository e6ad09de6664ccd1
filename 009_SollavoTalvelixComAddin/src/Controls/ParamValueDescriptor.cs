using System.Text.RegularExpressions;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// The value of one Key=Value (or Name: value) part of a formula parameter. A value spliced in from a cell
    /// ("&amp;A1&amp;" inside the formula string) is not literal and its Value is the reference (A1); otherwise the
    /// text itself, without stray quotes, is a literal value.
    /// </summary>
    public class ParamValueDescriptor
    {
        private static readonly Regex s_referenceRegex = new Regex("^\\s*\"?\\s*&\\s*(?<ref>.*?)\\s*(&\\s*\"?\\s*)?$");

        public ParamValueDescriptor(string raw)
        {
            string text = raw ?? string.Empty;
            Match match = s_referenceRegex.Match(text);
            if (match.Success && match.Groups["ref"].Value.Length > 0)
            {
                Value = match.Groups["ref"].Value;
                IsLiteral = false;
            }
            else
            {
                Value = text.Trim().Trim('"');
                IsLiteral = true;
            }
        }

        public string Value { get; private set; }

        public bool IsLiteral { get; private set; }
    }
}
