/*
 * Holds one parsed feed entry. loadRssItem fills everything except ID, and Published stays
 * DateTime.MinValue when the item has no date element.
 */
using System;

namespace Sollavo.Util.RSS
{
    public class RssItem : IRssItem
    {
        #region IRssItem Members

        public int ID { get; set; }

        public string Title { get; set; }

        public string Link { get; set; }

        public string Description { get; set; }

        public string Author { get; set; }

        public DateTime Published { get; set; }

        #endregion
    }
}
