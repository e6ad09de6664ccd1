// Excel stand-in: a plain formula evaluator: numbers, "text", TRUE/FALSE, cell references (A1, $A$1),
// operators & + - * / = <> < > <= >=, parentheses and function calls (dispatched in FormulaFunctions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace ExcelStandIn
{
    internal class FormulaEvaluator
    {
        [ThreadStatic]
        private static Cell s_calculatingCell;

        private readonly string m_text;
        private readonly Cell m_cell;
        private int m_pos;

        private FormulaEvaluator(string text, Cell cell)
        {
            m_text = text;
            m_cell = cell;
        }

        /// <summary>The cell whose formula is being evaluated on this thread (null outside a calculation).</summary>
        internal static Cell CalculatingCell
        {
            get { return s_calculatingCell; }
        }

        /// <summary>Evaluates the cell's formula; the RTD topics it uses become the cell's topics.</summary>
        internal static object EvaluateCell(Cell cell)
        {
            Cell outer = s_calculatingCell;
            s_calculatingCell = cell;
            RtdHost rtdHost = cell.Sheet.ApplicationObject.RtdHost;
            List<RtdTopic> previousTopics = rtdHost.BeginCell(cell);
            try
            {
                return Evaluate(cell.Formula.Substring(1), cell);
            }
            finally
            {
                rtdHost.EndCell(cell, previousTopics);
                s_calculatingCell = outer;
            }
        }

        /// <summary>The value of an expression (without the leading "="); a failure gives "#VALUE!", an unknown name "#NAME?".</summary>
        internal static object Evaluate(string expression, Cell cell)
        {
            try
            {
                FormulaEvaluator evaluator = new FormulaEvaluator(expression, cell);
                object value = evaluator.parseComparison();
                evaluator.skipSpaces();
                if (evaluator.m_pos < evaluator.m_text.Length)
                {
                    return "#NAME?";
                }
                return value == Missing.Value ? null : value;
            }
            catch (FormulaException exception)
            {
                return exception.Message;
            }
            catch (Exception)
            {
                return "#VALUE!";
            }
        }

        private object parseComparison()
        {
            object left = parseConcatenation();
            while (true)
            {
                skipSpaces();
                string op = null;
                foreach (string candidate in new string[] { "<>", "<=", ">=", "=", "<", ">" })
                {
                    if (string.CompareOrdinal(m_text, m_pos, candidate, 0, candidate.Length) == 0)
                    {
                        op = candidate;
                        break;
                    }
                }
                if (op == null)
                {
                    return left;
                }
                m_pos += op.Length;
                object right = parseConcatenation();
                int compare = compareValues(left, right);
                switch (op)
                {
                    case "=": left = compare == 0; break;
                    case "<>": left = compare != 0; break;
                    case "<": left = compare < 0; break;
                    case ">": left = compare > 0; break;
                    case "<=": left = compare <= 0; break;
                    default: left = compare >= 0; break;
                }
            }
        }

        private object parseConcatenation()
        {
            object left = parseAdditive();
            while (peek('&'))
            {
                m_pos++;
                object right = parseAdditive();
                // Numbers become text with at most ten decimals (1/3 gives 0.3333333333), where
                // Excel keeps up to 15 significant digits (0.333333333333333).
                left = ToText(left) + ToText(right);
            }
            return left;
        }

        private object parseAdditive()
        {
            object left = parseTerm();
            while (peek('+') || peek('-'))
            {
                char op = m_text[m_pos++];
                double right = ToNumber(parseTerm());
                left = op == '+' ? ToNumber(left) + right : ToNumber(left) - right;
            }
            return left;
        }

        private object parseTerm()
        {
            object left = parseUnary();
            // Only * and / are handled at this level; Excel's ^ and % operators are not parsed, so
            // a formula using them is left with unread text and gives #NAME? (#VALUE! inside
            // parentheses or arguments).
            while (peek('*') || peek('/'))
            {
                char op = m_text[m_pos++];
                double right = ToNumber(parseUnary());
                if (op == '/' && right == 0)
                {
                    throw new FormulaException("#DIV/0!");
                }
                left = op == '*' ? ToNumber(left) * right : ToNumber(left) / right;
            }
            return left;
        }

        private object parseUnary()
        {
            if (peek('-'))
            {
                m_pos++;
                return -ToNumber(parseUnary());
            }
            if (peek('+'))
            {
                m_pos++;
                return parseUnary();
            }
            return parsePrimary();
        }

        private object parsePrimary()
        {
            skipSpaces();
            if (m_pos >= m_text.Length)
            {
                throw new FormulaException("#VALUE!");
            }
            char c = m_text[m_pos];
            if (c == '(')
            {
                m_pos++;
                object value = parseComparison();
                expect(')');
                return value;
            }
            if (c == '"')
            {
                return parseString();
            }
            if (char.IsDigit(c) || c == '.')
            {
                int start = m_pos;
                // The exponent's sign is not scanned, so 1E-5 reads as "1E"; double.Parse then
                // fails and the formula gives #VALUE!, where Excel takes 1E-5 as 0.00001.
                while (m_pos < m_text.Length && (char.IsDigit(m_text[m_pos]) || m_text[m_pos] == '.' || m_text[m_pos] == 'E' || m_text[m_pos] == 'e'))
                {
                    m_pos++;
                }
                return double.Parse(m_text.Substring(start, m_pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            if (char.IsLetter(c) || c == '$' || c == '_')
            {
                int start = m_pos;
                while (m_pos < m_text.Length && (char.IsLetterOrDigit(m_text[m_pos]) || m_text[m_pos] == '$' || m_text[m_pos] == '_' || m_text[m_pos] == '.'))
                {
                    m_pos++;
                }
                string name = m_text.Substring(start, m_pos - start);
                if (peek('('))
                {
                    m_pos++;
                    return FormulaFunctions.Call(name, parseArguments(), m_cell);
                }
                int row, column;
                // Only a single cell is read: a range such as A1:B2 or a sheet-qualified reference
                // such as Sheet1!A1 is not parsed, unlike in Excel, and the unread text makes the
                // formula fail.
                if (CellReference.TryParse(name, out row, out column))
                {
                    return m_cell.Sheet.GetValue(row, column);
                }
                if (string.Equals(name, "TRUE", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (string.Equals(name, "FALSE", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                throw new FormulaException("#NAME?");
            }
            throw new FormulaException("#VALUE!");
        }

        /// <summary>The arguments after "(" up to ")"; an empty argument is Missing.Value, as Excel hands it on.</summary>
        private object[] parseArguments()
        {
            List<object> arguments = new List<object>();
            if (peek(')'))
            {
                m_pos++;
                return arguments.ToArray();
            }
            while (true)
            {
                arguments.Add(peek(',') || peek(')') ? Missing.Value : parseComparison());
                if (peek(','))
                {
                    m_pos++;
                    continue;
                }
                expect(')');
                return arguments.ToArray();
            }
        }

        private string parseString()
        {
            StringBuilder text = new StringBuilder();
            m_pos++;
            while (true)
            {
                if (m_pos >= m_text.Length)
                {
                    throw new FormulaException("#VALUE!");
                }
                char c = m_text[m_pos++];
                if (c == '"')
                {
                    if (m_pos < m_text.Length && m_text[m_pos] == '"')
                    {
                        text.Append('"');
                        m_pos++;
                        continue;
                    }
                    return text.ToString();
                }
                text.Append(c);
            }
        }

        private bool peek(char c)
        {
            skipSpaces();
            return m_pos < m_text.Length && m_text[m_pos] == c;
        }

        private void expect(char c)
        {
            if (!peek(c))
            {
                throw new FormulaException("#VALUE!");
            }
            m_pos++;
        }

        private void skipSpaces()
        {
            while (m_pos < m_text.Length && m_text[m_pos] == ' ')
            {
                m_pos++;
            }
        }

        private static int compareValues(object left, object right)
        {
            if (isNumber(left) && isNumber(right))
            {
                return ToNumber(left).CompareTo(ToNumber(right));
            }
            return string.Compare(ToText(left), ToText(right), StringComparison.OrdinalIgnoreCase);
        }

        private static bool isNumber(object value)
        {
            // TRUE and FALSE count as the numbers 1 and 0 here, so =TRUE=1 gives TRUE where Excel
            // gives FALSE; a number against text compares their texts, so "10"<9 is TRUE, while
            // Excel ranks every number below every text.
            return value is double || value is int || value is long || value is decimal || value is float || value is bool;
        }

        internal static double ToNumber(object value)
        {
            if (value == null || value == Missing.Value)
            {
                return 0;
            }
            if (value is bool)
            {
                return (bool)value ? 1 : 0;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToOADate();
            }
            string text = value as string;
            if (text != null)
            {
                double number;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    throw new FormulaException(text.StartsWith("#") ? text : "#VALUE!");
                }
                return number;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        internal static string ToText(object value)
        {
            return value == Missing.Value ? string.Empty : Cell.FormatValue(value, "General");
        }
    }
}
