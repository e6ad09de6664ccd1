using System;

namespace Sollavo.Util.RSS
{
    /// <summary>
    /// One entry of an RSS feed.
    /// </summary>
    public interface IRssItem
    {
        int ID { get; set; }

        string Title { get; set; }

        string Link { get; set; }

        string Description { get; set; }

        string Author { get; set; }

        DateTime Published { get; set; }
    }
}
