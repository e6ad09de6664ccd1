/*
 * Keeps RSS feed settings that XmlSerializer loads and saves. RssConsumerProperties shows its
 * feeds as an array for XML and as a dictionary keyed by FeedName for lookups, and setting the
 * array rebuilds the dictionary. Each RssFeedConfig also holds runtime state that XML ignores: the
 * last read time and an error flag. While the error flag is set, ReloadDelaySeconds reports a
 * longer delay.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.Util.RSS
{
    public class RssConsumerProperties
    {
        private Dictionary<string, RssFeedConfig> m_rssFeeds = new Dictionary<string, RssFeedConfig>();

        [XmlElement(ElementName = "RssFeed")]
        public RssFeedConfig[] RssFeedsArray
        {
            get
            {
                // Builds a new array on each read, in the dictionary's enumeration order, so
                // changing the returned array does not change the stored feeds.
                RssFeedConfig[] rssFeeds = new RssFeedConfig[m_rssFeeds.Count];
                int i = 0;
                foreach (RssFeedConfig rssFeed in m_rssFeeds.Values)
                {
                    rssFeeds[i++] = rssFeed;
                }
                return rssFeeds;
            }

            set
            {
                // Replaces the dictionary instead of clearing it, so assigning null leaves an
                // empty feed set.
                m_rssFeeds = new Dictionary<string, RssFeedConfig>();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        // Dictionary.Add throws on a duplicate FeedName. Feeds that never set
                        // FeedName all share the default "Unknown" and so collide.
                        m_rssFeeds.Add(value[i].FeedName, value[i]);
                    }
                }
            }
        }

        [XmlIgnore]
        public Dictionary<string, RssFeedConfig> RssFeeds
        {
            // Returns the live dictionary, so feeds added here also show up in RssFeedsArray.
            get { return m_rssFeeds; }
        }
    }

    public class RssFeedConfig
    {
        /// <summary>
        /// XmlSerializer keeps these initial values when an element is missing from the XML.
        /// </summary>
        private string m_feedName = "Unknown";
        private string m_feedUrl;
        private int m_timeout = 30;
        private int m_reloadDelay;
        private DateTime m_lastReadTime = DateTime.MinValue;

        private bool m_readErrorOccurred;
        private int m_readErrorDelayMinutes = 20;

        [XmlElement("FeedUrl")]
        public string FeedUrl
        {
            get { return m_feedUrl; }

            set { m_feedUrl = value; }
        }

        [XmlElement("FeedName")]
        public string FeedName
        {
            get { return m_feedName; }

            set { m_feedName = value; }
        }

        [XmlElement("ReloadDelaySeconds")]
        public int ReloadDelaySeconds
        {
            get
            {
                // While an error is flagged, the error delay is added in seconds. For example, a
                // reload delay of 300 with 20 error minutes gives 300 + 1200 = 1500.
                return m_readErrorOccurred
                           ? (m_reloadDelay + (m_readErrorDelayMinutes*60))
                           : m_reloadDelay;
            }

            set { m_reloadDelay = value; }
        }

        [XmlElement("TimeoutSeconds")]
        public int TimeoutSeconds
        {
            get { return m_timeout; }

            // Negative values are clamped to 0.
            set { m_timeout = Math.Max(0, value); }
        }

        [XmlElement("ReadErrorDelayMinutes")]
        public int ReadErrorDelayMinutes
        {
            get { return m_readErrorDelayMinutes; }

            // Negative values are clamped to 0, which removes the extra delay after errors.
            set { m_readErrorDelayMinutes = Math.Max(0, value); }
        }

        [XmlIgnore]
        public DateTime LastReadTime
        {
            get { return m_lastReadTime; }

            set { m_lastReadTime = value; }
        }

        [XmlIgnore]
        public bool ReadErrorOccurred
        {
            get { return m_readErrorOccurred; }

            set { m_readErrorOccurred = value; }
        }
    }
}
