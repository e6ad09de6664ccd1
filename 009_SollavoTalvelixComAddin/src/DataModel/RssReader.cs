using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace Sollavo.TalvelixComAddin.DataModel
{
    /// <summary>
    /// Reads a news feed (RSS 2.0, or RSS 1.0/RDF when RdfMode is set) from a URL or file and renders an item
    /// as HTML through a template.
    /// </summary>
    public class RssReader
    {
        public const string TITLE_TOKEN = "$TITLE$";
        public const string LINK_TOKEN = "$LINK$";
        public const string DATE_TOKEN = "$DATE$";
        public const string DESCRIPTION_TOKEN = "$DESCRIPTION$";
        public const string PREFIX_TOKEN = "$PREFIX$";

        private const string DEFAULT_TEMPLATE = "<html><body>$PREFIX$<div>$DESCRIPTION$</div></body></html>";

        public event RssReaderErrorEventHandler Error;

        /// <summary>
        /// True for RSS 1.0 (RDF) feeds, whose item dates are dc:date; false for RSS 2.0 (pubDate).
        /// </summary>
        public bool RdfMode { get; set; }

        /// <summary>
        /// Fetches and parses the feed; on failure ErrorMessage is set and Error raised.
        /// </summary>
        public RssFeed Retrieve(string url)
        {
            RssFeed feed = new RssFeed();
            try
            {
                XmlDocument document = new XmlDocument();
                WebRequest request = WebRequest.Create(toUri(url));
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    document.Load(stream);
                }

                XmlNode channelTitle = document.SelectSingleNode("//*[local-name()='channel']/*[local-name()='title']");
                feed.Title = channelTitle != null ? channelTitle.InnerText : null;

                foreach (XmlNode node in document.SelectNodes("//*[local-name()='item']"))
                {
                    RssItem item = new RssItem();
                    item.Title = childText(node, "title");
                    item.Link = childText(node, "link");
                    item.Description = childText(node, "description");
                    item.PubDate = parseDate(childText(node, RdfMode ? "date" : "pubDate"));
                    feed.Items.Add(item);
                }

                feed.Items.Sort((a, b) => b.PubDate.CompareTo(a.PubDate));
            }
            catch (Exception ex)
            {
                feed.ErrorMessage = ex.Message;
                if (Error != null)
                {
                    Error(this, new RssReaderErrorEventArgs(ex.Message));
                }
            }

            return feed;
        }

        /// <summary>
        /// The item as an HTML page: the template with $TITLE$, $LINK$, $DATE$, $DESCRIPTION$ and $PREFIX$ replaced
        /// (the prefix, a heading for the item, takes the same tokens).
        /// </summary>
        public static string CreateHtmlItem(RssItem item, string template, string prefix)
        {
            string html = string.IsNullOrEmpty(template) ? DEFAULT_TEMPLATE : template;
            string heading = string.IsNullOrEmpty(prefix) ? "<h3>" + TITLE_TOKEN + "</h3>" : prefix;
            html = html.Replace(PREFIX_TOKEN, heading);
            return html.Replace(TITLE_TOKEN, HttpUtility.HtmlEncode(item.Title ?? string.Empty))
                .Replace(LINK_TOKEN, HttpUtility.HtmlAttributeEncode(item.Link ?? string.Empty))
                .Replace(DATE_TOKEN, item.ShortPubDate.HasValue ? item.PubDate.ToString("dd MMM yyyy HH:mm", CultureInfo.InvariantCulture) : string.Empty)
                .Replace(DESCRIPTION_TOKEN, item.Description ?? string.Empty);
        }

        private static Uri toUri(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return uri;
            }

            // a feed that is not a URL is a file beside the add-in
            return new Uri(Path.Combine(AddinHelper.AppPath, url));
        }

        private static string childText(XmlNode node, string localName)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.LocalName == localName)
                {
                    return child.InnerText.Trim();
                }
            }

            return null;
        }

        /// <summary>
        /// An RFC 822 date (RSS 2.0, e.g. "Mon, 14 Dec 2026 06:00:00 GMT") or an ISO 8601 date (dc:date).
        /// </summary>
        private static DateTime parseDate(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return DateTime.MinValue;
            }

            string normalised = Regex.Replace(text.Trim(), @"\s(GMT|UT|UTC|Z)$", " +0000");
            normalised = Regex.Replace(normalised, @"\s(EST|EDT|CST|CDT|MST|MDT|PST|PDT)$", m => " " + zoneOffset(m.Groups[1].Value));
            DateTime date;
            string[] formats = { "ddd, d MMM yyyy HH:mm:ss zzz", "d MMM yyyy HH:mm:ss zzz", "ddd, d MMM yyyy HH:mm zzz", "ddd, d MMM yyyy HH:mm:ss" };
            if (DateTime.TryParseExact(Regex.Replace(normalised, @"([+-]\d\d)(\d\d)$", "$1:$2"), formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
            {
                return date;
            }

            return DateTime.MinValue;
        }

        private static string zoneOffset(string zone)
        {
            switch (zone)
            {
                case "EDT": return "-0400";
                case "EST": case "CDT": return "-0500";
                case "CST": case "MDT": return "-0600";
                case "MST": case "PDT": return "-0700";
                default: return "-0800";
            }
        }
    }
}
