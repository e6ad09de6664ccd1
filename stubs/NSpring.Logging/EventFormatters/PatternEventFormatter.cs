// Stand-in for NSpring.Logging.EventFormatters.PatternEventFormatter of the NSpring logging library
// (not served by any registry). Written from the patterns this repository uses, e.g.
// "{message}" and "{timestamp} [{levelName:case=upper}] {message}".
using System;
using System.Globalization;
using System.Text;

namespace NSpring.Logging.EventFormatters {
    /// <summary>
    /// Formats an event by a pattern of {field} or {field:option=value,option=value} tokens.
    /// Fields: message, timestamp, levelName, levelPriority, category, exception, newline.
    /// Options: case=upper|lower (any field), format=&lt;.NET date format&gt; (timestamp; default
    /// yyyy-MM-dd HH:mm:ss.fff). Text outside braces is copied; an unknown field is left as written.
    /// </summary>
    public class PatternEventFormatter : EventFormatter {
        public const string DefaultTimestampFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly string pattern;

        public PatternEventFormatter(string pattern) {
            this.pattern = pattern ?? "";
        }

        public override string Format(Event _event) {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < pattern.Length) {
                int open = pattern.IndexOf('{', i);
                int close = open < 0 ? -1 : pattern.IndexOf('}', open);
                if (open < 0 || close < 0) {
                    sb.Append(pattern, i, pattern.Length - i);
                    break;
                }
                sb.Append(pattern, i, open - i);
                string token = pattern.Substring(open + 1, close - open - 1);
                string value = FormatToken(token, _event);
                sb.Append(value ?? pattern.Substring(open, close - open + 1));
                i = close + 1;
            }
            return sb.ToString();
        }

        private static string FormatToken(string token, Event _event) {
            string name = token;
            string textCase = null;
            string format = DefaultTimestampFormat;
            int colon = token.IndexOf(':');
            if (colon >= 0) {
                name = token.Substring(0, colon);
                foreach (string option in token.Substring(colon + 1).Split(',')) {
                    int eq = option.IndexOf('=');
                    if (eq < 0) {
                        continue;
                    }
                    string key = option.Substring(0, eq).Trim();
                    string val = option.Substring(eq + 1);
                    if (key.Equals("case", StringComparison.OrdinalIgnoreCase)) {
                        textCase = val.Trim();
                    } else if (key.Equals("format", StringComparison.OrdinalIgnoreCase)) {
                        format = val;
                    }
                }
            }

            string value;
            switch (name.Trim().ToLowerInvariant()) {
                case "message":
                    value = _event.Message ?? "";
                    break;
                case "timestamp":
                    value = _event.Timestamp.ToString(format, CultureInfo.InvariantCulture);
                    break;
                case "levelname":
                    value = _event.Level == null ? "" : _event.Level.Name;
                    break;
                case "levelpriority":
                    value = _event.Level == null ? "" : _event.Level.Priority.ToString(CultureInfo.InvariantCulture);
                    break;
                case "category":
                    value = _event.Category ?? "";
                    break;
                case "exception":
                    value = _event.Exception == null ? "" : _event.Exception.ToString();
                    break;
                case "newline":
                    value = Environment.NewLine;
                    break;
                default:
                    return null;
            }

            if ("upper".Equals(textCase, StringComparison.OrdinalIgnoreCase)) {
                value = value.ToUpperInvariant();
            } else if ("lower".Equals(textCase, StringComparison.OrdinalIgnoreCase)) {
                value = value.ToLowerInvariant();
            }
            return value;
        }
    }
}
