using System.Collections.Generic;

namespace Sollavo.TalvelixComAddin.DataModel
{
    /// <summary>
    /// A retrieved news feed: its items, newest first, or the error that stopped the retrieval.
    /// </summary>
    public class RssFeed
    {
        private List<RssItem> m_items = new List<RssItem>();

        public string Title { get; set; }

        public string ErrorMessage { get; set; }

        public List<RssItem> Items
        {
            get { return m_items; }
        }
    }
}
