namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// One parameter of a "=dx...()" formula. A literal value is written into the formula as a quoted
    /// string; any other value is an Excel expression (a cell reference or a concatenation such as
    /// "ANY="&amp;A1) and is written as it is.
    /// </summary>
    public class TalvelixFormulaParam
    {
        public TalvelixFormulaParam(string value, bool isLiteral)
        {
            Value = value;
            IsLiteral = isLiteral;
        }

        public string Value { get; set; }

        public bool IsLiteral { get; set; }

        /// <summary>
        /// Extra text shown beside the value, e.g. the instrument name found by a search.
        /// </summary>
        public string SupplementaryDisplayName { get; set; }

        public TalvelixFormulaParam Clone()
        {
            TalvelixFormulaParam clone = new TalvelixFormulaParam(Value, IsLiteral);
            clone.SupplementaryDisplayName = SupplementaryDisplayName;
            return clone;
        }

        /// <summary>
        /// The parameter as it stands in a formula: a quoted literal (quotes doubled), the expression
        /// itself, or nothing when there is no value.
        /// </summary>
        public string ToFormulaText()
        {
            if (string.IsNullOrEmpty(Value))
            {
                return string.Empty;
            }

            return IsLiteral ? string.Format("\"{0}\"", Value.Replace("\"", "\"\"")) : Value;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
