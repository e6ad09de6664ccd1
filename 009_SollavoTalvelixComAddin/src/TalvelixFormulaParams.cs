using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Sollavo.Util.BaseTypes;
using Sollavo.TalvelixComAddin.Controls;

namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// The parameters of a "=dx...()" worksheet formula. The pane fills them and writes ToString() into a
    /// cell; FromString() reads a formula of a selected cell back. The formula is
    /// =wrapper(identifier, field, date, modifier, filter[, source for dxd]); dxx takes (currency, field, date).
    /// The identifier is a list of Key=Value pairs separated by ';' (e.g. ANY=MSFT;Rank=1;InstrumentType=Equity).
    /// </summary>
    public class TalvelixFormulaParams
    {
        private const string WRAPPER_RATES = "dxx";
        private const string WRAPPER_DATA = "dxd";
        private const string INSTRUMENT_TYPE_KEY = "InstrumentType";

        /// <summary>
        /// Group 1 is the wrapper (dx plus word characters, any case), and group 2 is everything up
        /// to the last ')'. Singleline lets the arguments span lines. =dxg(A1,DATE(2020,1,1)) gives
        /// dxg and A1,DATE(2020,1,1).
        /// </summary>
        private static readonly Regex s_formulaRegex = new Regex(@"^\s*=\s*(dx\w*)\s*\((.*)\)\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// An optional sheet (quoted, or a plain name) followed by a column of one to three letters
        /// and a row of one to seven digits. Each may have a $, and a second corner is optional.
        /// </summary>
        private static readonly Regex s_referenceRegex = new Regex(
            @"^((('[^']+')|([A-Za-z_][\w\.]*))!)?\$?[A-Za-z]{1,3}\$?[0-9]{1,7}(:\$?[A-Za-z]{1,3}\$?[0-9]{1,7})?$");

        public string WrapperName { get; set; }
        public string SourceName { get; set; }
        public string FieldDisplayName { get; set; }

        public TalvelixFormulaParam Identifier { get; set; }
        public TalvelixFormulaParam Field { get; set; }
        public TalvelixFormulaParam StartDate { get; set; }
        public TalvelixFormulaParam Modifier { get; set; }
        public TalvelixFormulaParam Filter { get; set; }

        // parts of the identifier
        public TalvelixFormulaParam InstrumentId { get; set; }
        public TalvelixFormulaParam InstrumentIdType { get; set; }
        public TalvelixFormulaParam InstrumentType { get; set; }
        public TalvelixFormulaParam Rank { get; set; }
        public TalvelixFormulaParam RankType { get; set; }
        public TalvelixFormulaParam Market { get; set; }
        public TalvelixFormulaParam Authority { get; set; }
        public TalvelixFormulaParam Entity { get; set; }
        public TalvelixFormulaParam Account { get; set; }
        public TalvelixFormulaParam Counterpart { get; set; }

        // output options
        public TalvelixFormulaParam RankRangeSize { get; set; }
        public DateRangePeriod DateRange { get; set; }
        public bool AbsoluteDates { get; set; }
        public bool MultiField { get; set; }
        public bool ShowFieldNames { get; set; }
        public bool HasModifierRange { get; set; }
        public bool HasRankedRange { get; set; }

        /// <summary>
        /// The formula, e.g. =dxg("ANY=MSFT","InstrumentName","Dec 01 2020"). Empty parameters at the end are left out.
        /// </summary>
        public override string ToString()
        {
            List<string> args = new List<string>();
            args.Add(identifierText());
            args.Add(text(Field));
            args.Add(text(StartDate));
            // dxx takes three arguments, dxd six, and every other wrapper five.
            if (!WRAPPER_RATES.Equals(WrapperName, StringComparison.OrdinalIgnoreCase))
            {
                args.Add(text(Modifier));
                args.Add(text(Filter));
                if (WRAPPER_DATA.Equals(WrapperName, StringComparison.OrdinalIgnoreCase))
                {
                    args.Add(text(new TalvelixFormulaParam(SourceName, true)));
                }
            }

            // Only trailing empties are dropped. An empty one in the middle stays, so an empty
            // date before a modifier gives two commas in a row.
            while (args.Count > 0 && args[args.Count - 1].Length == 0)
            {
                args.RemoveAt(args.Count - 1);
            }

            return string.Format("={0}({1})", WrapperName, string.Join(",", args.ToArray()));
        }

        /// <summary>
        /// Reads a "=dx...()" formula; null when the text is not one. Quoted arguments are literals; others are
        /// expressions (their outer quotes are dropped, e.g. "INDEX: " &amp; B2 gives INDEX: " &amp; B2).
        /// </summary>
        public static TalvelixFormulaParams FromString(string formula)
        {
            if (string.IsNullOrEmpty(formula))
            {
                return null;
            }

            Match match = s_formulaRegex.Match(formula);
            if (!match.Success)
            {
                return null;
            }

            TalvelixFormulaParams result = new TalvelixFormulaParams();
            result.WrapperName = match.Groups[1].Value;
            // A missing or empty argument comes back as null.
            List<TalvelixFormulaParam> args = splitArguments(match.Groups[2].Value);
            bool rates = WRAPPER_RATES.Equals(result.WrapperName, StringComparison.OrdinalIgnoreCase);

            result.Identifier = argument(args, 0);
            result.Field = argument(args, 1);
            result.StartDate = argument(args, 2);
            if (!rates)
            {
                result.Modifier = argument(args, 3);
                result.Filter = argument(args, 4);
                TalvelixFormulaParam source = argument(args, 5);
                // Read for every wrapper except dxx, though only dxd writes it.
                result.SourceName = source != null ? source.Value : null;
            }

            if (result.Identifier != null)
            {
                FromIdentifierString(result, result.Identifier.Value, result.Identifier.IsLiteral);
            }

            return result;
        }

        /// <summary>
        /// Splits an identifier (Key=Value;Key=Value, literal or an expression such as "ANY="&amp;A1&amp;";Rank=1")
        /// into the parts of the target. A value spliced in from a cell (the "&amp;A1&amp;" form) is a non-literal part.
        /// </summary>
        public static void FromIdentifierString(TalvelixFormulaParams target, string identifier, bool isLiteral)
        {
            if (target == null || identifier == null)
            {
                return;
            }

            // Identifier is replaced too, so the parts and the whole agree.
            target.Identifier = new TalvelixFormulaParam(identifier, isLiteral);
            string text = identifier;
            if (!isLiteral)
            {
                // An expression may still carry the quotes of its first and last string, so they
                // are dropped before splitting.
                text = stripOuterQuotes(text);
            }

            foreach (string part in text.Split(';'))
            {
                int equals = part.IndexOf('=');
                // Parts without '=' or with an empty key are skipped.
                if (equals <= 0)
                {
                    continue;
                }

                // Quotes are trimmed because in an expression a key can sit next to the quote of a
                // string.
                string key = part.Substring(0, equals).Trim().Trim('"');
                // Everything after the first '=' is the value, so a value may itself contain '='.
                string rawValue = part.Substring(equals + 1);
                TalvelixFormulaParam value;
                if (isLiteral)
                {
                    value = new TalvelixFormulaParam(rawValue, true);
                }
                else
                {
                    ParamValueDescriptor descriptor = new ParamValueDescriptor(rawValue);
                    value = new TalvelixFormulaParam(descriptor.Value, descriptor.IsLiteral);
                }

                // Keys compare without case.
                switch (key.ToUpperInvariant())
                {
                    case "RANK":
                        target.Rank = value;
                        break;
                    case "RANKTYPE":
                        target.RankType = value;
                        break;
                    case "INSTRUMENTTYPE":
                        target.InstrumentType = value;
                        break;
                    case "MARKET":
                        target.Market = value;
                        break;
                    case "AUTHORITY":
                        target.Authority = value;
                        break;
                    case "ENTITY":
                        target.Entity = value;
                        break;
                    case "ACCOUNT":
                        target.Account = value;
                        break;
                    case "COUNTERPART":
                        target.Counterpart = value;
                        break;
                    default:
                        // the instrument identifier: ANY, ISIN, SEDOL, DXLID ... (the first one found)
                        if (target.InstrumentId == null)
                        {
                            // The id type is stored upper-cased, so isin becomes ISIN.
                            target.InstrumentIdType = new TalvelixFormulaParam(key.ToUpperInvariant(), true);
                            target.InstrumentId = value;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// False for text that is an Excel expression: a leading '=' or quote, or a "&amp;" concatenation.
        /// </summary>
        public static bool TextBoxValueIsLiteral(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            string trimmed = text.Trim();
            // =A1, "ABC" and "ANY="&A1 are expressions. A & B is literal, since the '&' has no
            // quote beside it.
            return !(trimmed.StartsWith("=") || trimmed.StartsWith("\"") || trimmed.Contains("\"&") || trimmed.Contains("&\""));
        }

        /// <summary>
        /// True for a cell or range reference: A1, $A$1, A1:B2, Sheet1!A1, 'My Sheet'!A1.
        /// </summary>
        public static bool IsExcelReference(string text)
        {
            // Surrounding spaces are ignored.
            return !string.IsNullOrEmpty(text) && s_referenceRegex.IsMatch(text.Trim());
        }

        private string identifierText()
        {
            // An empty identifier gives an empty first argument, and InstrumentType is then not
            // written either.
            if (Identifier == null || string.IsNullOrEmpty(Identifier.Value))
            {
                return string.Empty;
            }

            // the instrument type travels inside the identifier
            TalvelixFormulaParam identifier = Identifier;
            // Added only when the identifier does not already name an InstrumentType, ignoring
            // case.
            if (InstrumentType != null && !string.IsNullOrEmpty(InstrumentType.Value)
                && identifier.Value.IndexOf(INSTRUMENT_TYPE_KEY + "=", StringComparison.OrdinalIgnoreCase) < 0)
            {
                string part = string.Format(";{0}={1}", INSTRUMENT_TYPE_KEY, InstrumentType.Value);
                if (identifier.IsLiteral)
                {
                    // ANY=MSFT with Equity gives ANY=MSFT;InstrumentType=Equity.
                    identifier = new TalvelixFormulaParam(identifier.Value + part, true);
                }
                else if (identifier.Value.EndsWith("\"") && !identifier.Value.EndsWith("&\"\""))
                {
                    // An expression ending in a string gets the part inside that string:
                    // A1&";Rank=1" becomes A1&";Rank=1;InstrumentType=Bond".
                    identifier = new TalvelixFormulaParam(identifier.Value.Substring(0, identifier.Value.Length - 1) + part + "\"", false);
                }
                else
                {
                    // Any other expression gets the part concatenated: A1 becomes
                    // A1&";InstrumentType=Bond".
                    identifier = new TalvelixFormulaParam(string.Format("{0}&\"{1}\"", identifier.Value, part), false);
                }
            }

            return identifier.ToFormulaText();
        }

        private static string text(TalvelixFormulaParam param)
        {
            return param == null ? string.Empty : param.ToFormulaText();
        }

        private static TalvelixFormulaParam argument(List<TalvelixFormulaParam> args, int index)
        {
            // An index past the end gives null, so a short formula leaves the later params null.
            return index < args.Count && args[index] != null ? args[index] : null;
        }

        /// <summary>
        /// The arguments of the formula, split at the commas outside quotes and parentheses. An empty argument is null.
        /// </summary>
        private static List<TalvelixFormulaParam> splitArguments(string text)
        {
            List<TalvelixFormulaParam> args = new List<TalvelixFormulaParam>();
            StringBuilder current = new StringBuilder();
            bool inQuotes = false;
            int depth = 0;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"')
                {
                    // A doubled quote inside a string flips the state twice, so it stays inside.
                    inQuotes = !inQuotes;
                }
                else if (!inQuotes && c == '(')
                {
                    depth++;
                }
                else if (!inQuotes && c == ')')
                {
                    depth--;
                }
                else if (!inQuotes && depth == 0 && c == ',')
                {
                    // Only a comma outside strings and nested calls splits, so DATE(2020,1,1)
                    // stays one argument. The comma itself goes into neither argument.
                    args.Add(toParam(current.ToString()));
                    current.Length = 0;
                    continue;
                }
                current.Append(c);
            }

            // Empty text gives no arguments. Text ending in a comma gives a last argument that is
            // null.
            if (text.Trim().Length > 0 || args.Count > 0)
            {
                args.Add(toParam(current.ToString()));
            }

            return args;
        }

        private static TalvelixFormulaParam toParam(string argument)
        {
            string text = argument.Trim();
            if (text.Length == 0)
            {
                return null;
            }

            // one quoted string: a literal
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"'
                && text.Substring(1, text.Length - 2).Replace("\"\"", string.Empty).IndexOf('"') < 0)
            {
                // A literal only when the whole text is one string, with no quote left inside once
                // doubled ones are removed. "a""b" gives a"b, while "a"&"b" is an expression.
                return new TalvelixFormulaParam(text.Substring(1, text.Length - 2).Replace("\"\"", "\""), true);
            }

            // An expression: one quote at each end is dropped, so "x"&A1 gives x"&A1.
            return new TalvelixFormulaParam(stripOuterQuotes(text), false);
        }

        private static string stripOuterQuotes(string text)
        {
            // Each end is checked on its own, so a single quote at either end is dropped too.
            if (text.StartsWith("\""))
            {
                text = text.Substring(1);
            }

            if (text.EndsWith("\""))
            {
                text = text.Substring(0, text.Length - 1);
            }

            return text;
        }
    }
}
