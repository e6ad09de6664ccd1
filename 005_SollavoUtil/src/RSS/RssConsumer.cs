/*
 * Returns the RSS items for each configured feed, caching one list per feed name and reloading it
 * from the network once the feed's reload delay has passed. The public getRssItems checks the
 * config and takes a lock on this instance. It then calls the private overload, which downloads
 * the XML and chooses RDF or RSS 2.0 parsing, and loadRssItem maps each item element onto an
 * RssItem. When a read fails, the cached items are kept and the feed is marked in error, which
 * lengthens its next reload delay. Callers get the same list object that later reloads clear and
 * refill.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Xml;

namespace Sollavo.Util.RSS
{
    public class RssConsumer
    {
        private RssConsumerProperties m_consumerProperties;
        private DateTime m_lastReadTime = DateTime.Now;
        private Dictionary<string, List<RssItem>> m_rssItemsMap = new Dictionary<string, List<RssItem>>();

        public RssConsumer(RssConsumerProperties properties)
        {
            m_consumerProperties = properties;
        }

        public List<RssItem> getRssItems(string rssFeedName)
        {
            // Unknown feed names throw before the lock is taken.
            if (!m_consumerProperties.RssFeeds.ContainsKey(rssFeedName))
            {
                throw new global::System.ApplicationException("Unsupported Rss Feed " + rssFeedName);
            }
            RssFeedConfig rssFeedConfig = m_consumerProperties.RssFeeds[rssFeedName];
            List<RssItem> currentItemCollection = null;

            Locking.Lock.getLock(this);
            try
            {
                // On the first request an empty list is stored, so even a failed first read
                // returns an empty list rather than null.
                if (!m_rssItemsMap.ContainsKey(rssFeedName))
                {
                    currentItemCollection = new List<RssItem>();
                    m_rssItemsMap.Add(rssFeedName, currentItemCollection);
                }
                else
                {
                    currentItemCollection = m_rssItemsMap[rssFeedName];
                }

                // With LastReadTime at 10:00 and a delay of 300 seconds, a reload happens only
                // after 10:05. The initial DateTime.MinValue makes the first call always fetch.
                if (rssFeedConfig.LastReadTime.AddSeconds(rssFeedConfig.ReloadDelaySeconds) < DateTime.Now)
                {
                    // The fetch completes before Clear runs, so an exception leaves the previous
                    // items in place.
                    List<RssItem> newItemCollection = getRssItems(rssFeedConfig);
                    currentItemCollection.Clear();
                    currentItemCollection.AddRange(newItemCollection);
                    // Also set after a failed read, so a failed feed is tried again only
                    // after the longer delay that ReadErrorOccurred adds.
                    rssFeedConfig.LastReadTime = DateTime.Now;
                    rssFeedConfig.ReadErrorOccurred = false;
                }
            }
            catch (Exception)
            {
                // Setting this flag makes ReloadDelaySeconds add the error delay before the next
                // attempt.
                rssFeedConfig.ReadErrorOccurred = true;
                rssFeedConfig.LastReadTime = DateTime.Now;
                // dont do anything - if there is an existing collection of useful RSS items build them
                // some other methods will be responsible for logging the IO error - either here or elsewhere
            }
            finally
            {
                Locking.Lock.releaseLock(this);
            }

            // This is the shared cached list itself, which the next successful reload clears and
            // refills.
            return currentItemCollection;
        }

        private List<RssItem> getRssItems(RssFeedConfig rssFeedConfig)
        {
            List<RssItem> rssItems = new List<RssItem>();

            HttpWebRequest q = null;
            try
            {
                rssItems = new List<RssItem>();
                q = (HttpWebRequest) WebRequest.Create(rssFeedConfig.FeedUrl);
                q.Method = "GET";
                // The config is in seconds and HttpWebRequest.Timeout is in milliseconds, so 30
                // becomes 30000.
                q.Timeout = rssFeedConfig.TimeoutSeconds * 1000;

                XmlDocument doc = new XmlDocument();
                // A null resolver stops XmlDocument from resolving external resources referenced
                // by the feed.
                doc.XmlResolver = null;
                doc.Load(q.GetResponse().GetResponseStream());
                // A root local name that contains "RDF" in any case, such as rdf:RDF, is parsed as
                // RSS 1.0. Any other root is parsed as RSS 2.0.
                if (doc.DocumentElement != null && doc.DocumentElement.LocalName.ToUpper().Contains("RDF"))
                {
                    rssItems = getItemsFromRTF(doc);
                }
                else
                {
                    rssItems = getItemsFromRSS20(doc);
                }
            }
            finally
            {
                // Exceptions thrown while closing are swallowed, so they cannot replace an
                // exception from the download or parse.
                try
                {
                    if (q != null)
                    {
                        q.GetResponse().Close();
                    }
                }
                catch
                {
                }
            }
            return rssItems;
        }

        private List<RssItem> getItemsFromRTF(XmlDocument doc)
        {
            // RDF feeds place item elements directly under the root element.
            return getItemsFromNodes(doc.DocumentElement.ChildNodes);
        }

        private List<RssItem> getItemsFromRSS20(XmlDocument doc)
        {
            // This absolute path finds items only under rss/channel.
            XmlNodeList itemNodes = doc.SelectNodes("/rss/channel/item");
            return getItemsFromNodes(itemNodes);
        }

        private List<RssItem> getItemsFromNodes(XmlNodeList nodes)
        {
            List<RssItem> rssItems = new List<RssItem>();
            foreach (XmlNode node in nodes)
            {
                // Name is the qualified name, so a prefixed element such as rss:item is skipped.
                if (node.Name == "item")
                {
                    RssItem rssItem = loadRssItem(node);
                    if (rssItem != null)
                    {
                        rssItems.Add(rssItem);
                    }
                }
            }
            return rssItems;
        }

        private RssItem loadRssItem(XmlNode itemNode)
        {
            RssItem rssItem = new RssItem();

            foreach (XmlNode node in itemNode.ChildNodes)
            {
                // Elements are matched by qualified name including any prefix, and unknown
                // elements are ignored. A later element overwrites an earlier one, so author and
                // dc:creator leave whichever comes last.
                switch (node.Name)
                {
                    case "title":
                        rssItem.Title = node.InnerText;
                        break;
                    case "description":
                        rssItem.Description = node.InnerText;
                        break;
                    case "link":
                        rssItem.Link = node.InnerText;
                        break;
                    case "author":
                        rssItem.Author = node.InnerText;
                        break;
                    case "published":
                    case "pub-date":
                    case "pubDate":
                    case "dc:date":
                        // DateTime.Parse uses the current culture. Unparseable text throws, and
                        // the exception travels up to the public method's catch, which fails the
                        // whole read.
                        rssItem.Published = DateTime.Parse(node.InnerText);
                        break;
                    case "dc:creator":
                        rssItem.Author = node.InnerText;
                        break;
                }
            }
            // Items with no title are dropped.
            if (rssItem.Title == null || rssItem.Title == "")
            {
                rssItem = null;
            }
            return rssItem;
        }


        public void Exit()
        {
        }
    }
}
