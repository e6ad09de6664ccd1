/*
 * Checks RssConsumer against feeds served from a loopback server. It reads RSS 2.0 and RSS 1.0
 * (RDF) documents into RssItem lists and keeps a feed's items until its reload delay has passed. A
 * failed read is recorded on the feed's properties, and a feed name the consumer was not
 * configured with is rejected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Sollavo.Util.RSS;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class RssTests
	{
		const string RSS20 = "<rss version='2.0'><channel><title>News</title>"
			+ "<item><title>First</title><link>http://example.invalid/1</link><author>ann</author><pubDate>Mon, 04 Mar 2024 10:00:00 GMT</pubDate></item>"
			+ "<item><description>untitled items are dropped</description></item></channel></rss>";
		const string RSS10 = "<rdf:RDF xmlns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#' xmlns='http://purl.org/rss/1.0/' xmlns:dc='http://purl.org/dc/elements/1.1/'>"
			+ "<channel rdf:about='urn:c'><title>Old news</title></channel>"
			+ "<item rdf:about='urn:a'><title>Second</title><description>text</description><dc:creator>bob</dc:creator><dc:date>2024-03-05T09:30:00Z</dc:date></item></rdf:RDF>";

		[Fact]
		public void ReadsRss20AndRss10Feeds()
		{
			// A local that the handler closure captures, so assigning it later changes what /rss20
			// returns.
			string feed20 = RSS20;
			using (LoopbackHttp server = new LoopbackHttp(c =>
			{
				if (c.Request.Url.AbsolutePath == "/rss20") LoopbackHttp.Reply(c, "application/rss+xml", feed20);
				else if (c.Request.Url.AbsolutePath == "/rss10") LoopbackHttp.Reply(c, "application/rdf+xml", RSS10);
				else { c.Response.StatusCode = 404; c.Response.Close(); }
			}))
			{
				// The third feed points at a path the server answers with 404.
				string config = "<RssConsumerProperties>"
					+ "<RssFeed><FeedName>two</FeedName><FeedUrl>" + server.Url + "rss20</FeedUrl><ReloadDelaySeconds>600</ReloadDelaySeconds></RssFeed>"
					+ "<RssFeed><FeedName>one</FeedName><FeedUrl>" + server.Url + "rss10</FeedUrl></RssFeed>"
					+ "<RssFeed><FeedName>gone</FeedName><FeedUrl>" + server.Url + "gone</FeedUrl></RssFeed></RssConsumerProperties>";
				RssConsumerProperties properties = (RssConsumerProperties)new XmlSerializer(typeof(RssConsumerProperties)).Deserialize(new StringReader(config));
				RssConsumer consumer = new RssConsumer(properties);

				List<RssItem> items = consumer.getRssItems("two");
				// The second item has no title and is dropped, leaving one.
				RssItem first = Assert.Single(items);
				Assert.Equal("First", first.Title);
				Assert.Equal("http://example.invalid/1", first.Link);
				Assert.Equal("ann", first.Author);
				// pubDate is in GMT, so converting Published to UTC gives the same time whatever
				// the local zone is.
				Assert.Equal(new DateTime(2024, 3, 4, 10, 0, 0), first.Published.ToUniversalTime());

				// within the reload delay the feed is not read again
				feed20 = RSS20.Replace("First", "Changed");
				// The 600-second ReloadDelaySeconds keeps the first read's items, so the changed
				// title is not seen.
				Assert.Equal("First", Assert.Single(consumer.getRssItems("two")).Title);

				// In RSS 1.0 the item is a sibling of channel under rdf:RDF, and Author comes from
				// dc:creator.
				RssItem second = Assert.Single(consumer.getRssItems("one"));
				Assert.Equal("Second", second.Title);
				Assert.Equal("bob", second.Author);
				Assert.Equal("text", second.Description);
				Assert.Equal(new DateTime(2024, 3, 5, 9, 30, 0), second.Published.ToUniversalTime());

				// A 404 gives an empty list rather than an exception and sets ReadErrorOccurred on
				// that feed; a name that was never configured throws ApplicationException instead.
				Assert.Empty(consumer.getRssItems("gone"));
				Assert.True(properties.RssFeeds["gone"].ReadErrorOccurred);
				Assert.Throws<ApplicationException>(() => consumer.getRssItems("unknown"));
			}
		}
	}
}
