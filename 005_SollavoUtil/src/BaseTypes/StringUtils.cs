using System;
using System.Text;

namespace Sollavo.Util.BaseTypes
{
    /// <summary>
    /// String helpers that String itself lacks in this framework.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Replaces every occurrence of oldValue, found with the given comparison, by newValue.
        /// </summary>
        public static string replace(string source, string oldValue, string newValue, StringComparison comparison)
        {
            if (String.IsNullOrEmpty(source) || String.IsNullOrEmpty(oldValue))
            {
                return source;
            }

            StringBuilder result = new StringBuilder();
            int pos = 0;
            int index;
            while ((index = source.IndexOf(oldValue, pos, comparison)) >= 0)
            {
                result.Append(source, pos, index - pos);
                result.Append(newValue);
                pos = index + oldValue.Length;
            }
            result.Append(source, pos, source.Length - pos);
            return result.ToString();
        }
    }
}
