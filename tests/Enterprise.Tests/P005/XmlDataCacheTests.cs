/*
 * Checks the XML data cache end to end. XMLDataConfig loads source definitions from
 * xml_data_config.xml, and XMLDataCache builds a source URL from a key's parameters and keeps the
 * fetched documents. XMLDataProvider answers node and property lookups with XPath that can use
 * variables from its Context. Failures are recorded as Errors on the key rather than thrown. The
 * collection attribute stops this class running in parallel with others in that collection.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Sollavo.Util.Cache.XML;
using Xunit;

namespace Enterprise.Tests.P005
{
	[Collection("P005 ConfigEnvironment")]
	public class XmlDataCacheTests
	{
		const string QUOTES = "<quotes><quote sym='MSFT'><price>410.5</price><name>Microsoft</name></quote>"
			+ "<quote sym='IBM'><price>190.25</price><name>IBM</name></quote></quotes>";

		/// <summary>
		/// Each call makes a new key; the cache checks rely on equal source and parameters finding
		/// the same entry.
		/// </summary>
		static XMLDataKey key(string market) { return new XMLDataKey("quotes", new Dictionary<string, object> { { "market", market } }); }

		static XMLDataContext context(string symbol)
		{
			XMLDataContext context = new XMLDataContext();
			// sym fills the $sym variable in the node path, which picks the quote read.
			context.setVariable("sym", symbol);
			return context;
		}

		[Fact]
		public void FetchesCachesAndQueriesConfiguredSources()
		{
			// Incremented from pool threads, hence Interlocked; the total shows whether the cache
			// was used.
			int requests = 0;
			using (TempDir dir = new TempDir())
			using (LoopbackHttp server = new LoopbackHttp(c =>
			{
				Interlocked.Increment(ref requests);
				if (c.Request.Url.AbsolutePath == "/quotes/NYSE")
					LoopbackHttp.Reply(c, "application/xml", QUOTES);
				else
				{
					c.Response.StatusCode = 404;
					c.Response.Close();
				}
			}))
			{
				// {MARKET} is filled from the key's "market" parameter despite the different case,
				// and each ValuePath is read relative to the node found by Path.
				dir.Write("xml_data_config.xml", "<XMLDataConfig><ReloadDelay>100000</ReloadDelay><RequestTimeout>20000</RequestTimeout><XMLSources>"
					+ "<XMLSource Name='quotes'><Url>" + server.Url + "quotes/{MARKET}</Url><MaxCacheSize>10</MaxCacheSize><DataFrequency>600</DataFrequency>"
					+ "<Nodes><Node Name='Quote'><Path>/quotes/quote[@sym=$sym]</Path><Properties>"
					+ "<Property Name='Price'><ValuePath>price</ValuePath></Property><Property Name='Name'><ValuePath>name</ValuePath></Property>"
					+ "</Properties></Node></Nodes></XMLSource></XMLSources></XMLDataConfig>");
				XMLDataConfig.initConfig(dir.Path);
				// getDataUrl puts the key's market into the URL template.
				Assert.Equal(server.Url + "quotes/NYSE", XMLDataCache.getInstance().getDataUrl(XMLDataConfig.getInstance().getXMLConfig("quotes"), key("NYSE")));

				XMLDataProvider provider = new XMLDataProvider(new[] { key("NYSE") });
				provider.Context = context("MSFT");
				Assert.Equal("410.5", provider.getValueAsString(key("NYSE"), "Quote", "Price", 0));
				// With no node name, the property can be given as "Node_Property".
				Assert.Equal("Microsoft", provider.getValueAsString(key("NYSE"), null, "Quote_Name", 0));
				provider.Context = context("IBM");
				// A new Context re-runs the path on the same document, now picking the second
				// symbol.
				Assert.Equal("190.25", provider.getValueAsString(key("NYSE"), "Quote", "Price", 0));

				// served from the cache: no second request
				XMLDataProvider again = new XMLDataProvider(new[] { key("NYSE") });
				again.Context = context("IBM");
				Assert.Equal("IBM", again.getValueAsString(key("NYSE"), "Quote", "Name", 0));
				// The count covers both providers, so the equal key took the document from the
				// cache.
				Assert.Equal(1, requests);

				// faults land on the key
				XMLDataKey unknown = key("LSE");
				XMLDataKey noSource = new XMLDataKey("nowhere");
				XMLDataProvider failing = new XMLDataProvider(new[] { unknown, noSource });
				failing.Context = context("MSFT");
				// The unconfigured market gets a 404, which yields null and NOT_FOUND. noSource is
				// never queried, yet its error is set, which shows keys are loaded when the
				// provider is built.
				Assert.Null(failing.getValue(unknown, "Quote", "Price", 0));
				Assert.Equal(XMLDataKey.Error.NOT_FOUND, Assert.Single(unknown.Errors));
				Assert.Equal(XMLDataKey.Error.MISSING_SOURCE_CONFIG_ERROR, Assert.Single(noSource.Errors));

				XMLDataKey nyse = key("NYSE");
				provider.Context = context("AAPL");
				// The document loads, but no quote matches this symbol, which records
				// NO_NODE_DATA_ERROR on the fresh key.
				Assert.Null(provider.getValue(nyse, "Quote", "Price", 0));
				Assert.Equal(XMLDataKey.Error.NO_NODE_DATA_ERROR, Assert.Single(nyse.Errors));
			}
		}
	}
}
