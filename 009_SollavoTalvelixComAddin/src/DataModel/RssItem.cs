using System;

namespace Sollavo.TalvelixComAddin.DataModel
{
    /// <summary>
    /// One item of a news feed.
    /// </summary>
    public struct RssItem
    {
        public string Title { get; set; }

        public string Link { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The publication date and time (DateTime.MinValue when the feed gives none).
        /// </summary>
        public DateTime PubDate { get; set; }

        /// <summary>
        /// The publication date shown in the news list (sortable), or null when the feed gives none.
        /// </summary>
        public DateTime? ShortPubDate
        {
            get { return PubDate == DateTime.MinValue ? (DateTime?)null : PubDate; }
        }
    }
}
