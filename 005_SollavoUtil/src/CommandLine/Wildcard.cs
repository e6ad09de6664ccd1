using System.Text.RegularExpressions;

namespace Sollavo.Util.CommandLine
{    
    /// <summary>
    /// A regex built from a glob pattern where "*" matches any run of characters and "?" matches
    /// one character.
    /// </summary>
    public class Wildcard : Regex
    {
        /// <summary>
        /// Initializes a new instance of the Wildcard class.
        /// </summary>
        /// <param name="pattern">The wildcard pattern to match.</param>
        public Wildcard(string pattern) : base(WildcardToRegex(pattern)) {}

        /// <summary>
        /// Initializes a new instance of the Wildcard class.
        /// </summary>
        /// <param name="pattern">The wildcard pattern to match.</param>
        public Wildcard(string pattern, RegexOptions options) : base(WildcardToRegex(pattern), options) {}

        /// <summary>
        /// Converts a wildcard to a regex.
        /// </summary>
        /// <param name="pattern">The wildcard pattern to convert.</param>
        /// <returns>A regex equivalent of the given wildcard.</returns>
        public static string WildcardToRegex(string pattern)
        {
            // The pattern is escaped first so other regex characters are taken literally. It is
            // then anchored so the whole input must match. For example, "a*.txt" becomes
            // "^a.*\.txt$".
            return "^" + Regex.Escape(pattern).
                    Replace("\\*", ".*").
                    Replace("\\?", ".") + "$";
        }
    }
}
