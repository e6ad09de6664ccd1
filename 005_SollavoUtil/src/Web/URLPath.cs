using System;
using System.Collections.Generic;
using System.Text;

namespace Sollavo.Util.Web
{
    /// <summary>
    /// Edits the query part of a URL: removes named parameters, appends name=value pairs.
    /// </summary>
    public static class URLPath
    {
        /// <summary>
        /// Removes every query parameter whose name is in names (ignoring case). The '?' goes too
        /// when no parameter is left.
        /// </summary>
        public static string RemoveParametersFromUrl(string url, List<string> names)
        {
            if (String.IsNullOrEmpty(url) || names == null || names.Count == 0)
            {
                return url;
            }

            string fragment;
            string path = splitFragment(url, out fragment);
            int queryStart = path.IndexOf('?');
            if (queryStart < 0)
            {
                return url;
            }

            List<string> kept = new List<string>();
            foreach (string pair in path.Substring(queryStart + 1).Split('&'))
            {
                string name = Uri.UnescapeDataString(pair.Split('=')[0]);
                if (!names.Exists(n => String.Equals(n, name, StringComparison.OrdinalIgnoreCase)))
                {
                    kept.Add(pair);
                }
            }

            string result = path.Substring(0, queryStart);
            if (kept.Count > 0)
            {
                result += "?" + String.Join("&", kept.ToArray());
            }
            return result + fragment;
        }

        /// <summary>
        /// Appends the parameters URL-encoded, after '?' or '&amp;' as the URL needs; a null value
        /// gives "name=". A null URL with no parameters comes back unchanged.
        /// </summary>
        public static string AppendQueryToUrl(string url, Dictionary<string, string> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                return url;
            }

            string fragment;
            StringBuilder result = new StringBuilder(splitFragment(url ?? String.Empty, out fragment));
            string current = result.ToString();
            string separator = current.IndexOf('?') < 0 ? "?" : (current.EndsWith("?") || current.EndsWith("&") ? "" : "&");

            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                result.Append(separator);
                result.Append(Uri.EscapeDataString(parameter.Key));
                result.Append('=');
                result.Append(Uri.EscapeDataString(parameter.Value ?? String.Empty));
                separator = "&";
            }
            return result.Append(fragment).ToString();
        }

        private static string splitFragment(string url, out string fragment)
        {
            int hash = url.IndexOf('#');
            fragment = hash < 0 ? String.Empty : url.Substring(hash);
            return hash < 0 ? url : url.Substring(0, hash);
        }
    }
}
