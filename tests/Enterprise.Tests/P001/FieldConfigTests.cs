/*
 * Exercises the field catalogue the client builds from the server's field_config.xml. One test
 * fetches it over the web through a logged-in client, then reloads it from the base64 cache
 * written under the user's documents folder. The other loads it from the server's copied data
 * folder, with a merge file appended, and walks the method, data definition, property, identifier
 * and group look-ups. Each test reads the catalogue through FieldConfig.getInstance(false) after
 * an init call has set the shared instance.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Sollavo.TalvelixApiClient;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.DataModel;
using Xunit;

namespace Enterprise.Tests.P001
{
	/// <summary>
	/// Job 8: the FieldConfig catalogue from the web, from the local cache and from disk with merge
	/// files, and the look-ups 009/010 make on it. FieldConfig is a process-wide singleton, so every
	/// use of it stays in this class (xunit runs a class's tests one after another).
	/// </summary>
	public class FieldConfigTests
	{
		/// <summary>
		/// Arguments alternate type and value, so Item("TICKER", "MS", "RANK", "1") gives two
		/// identifiers. An odd count would index past the end of the array.
		/// </summary>
		private static QueryItem Item(params string[] typeValues)
		{
			QueryItem item = new QueryItem();
			for (int i = 0; i < typeValues.Length; i += 2)
			{
				item.Identifiers.Add(new ItemIdentifier { Type = typeValues[i], Value = typeValues[i + 1] });
			}
			return item;
		}

		[Fact]
		public void LoadedFromWebThenFromLocalCache()
		{
			// A unique product name keeps the cache folder, named after the product under the
			// documents folder, apart from other runs.
			string product = "p001-" + Guid.NewGuid().ToString("N");
			string cacheDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), product);
			try
			{
				using (StandIn server = new StandIn())
				{
					ApiClient client = server.LoggedIn("demo", "demo");
					// The logged-in client's cookie container is handed on, so the config request
					// runs in that login session.
					Assert.True(FieldConfig.initConfigFromWeb(server.Url, product, true, null, client.CookieContainer));
					Assert.True(FieldConfig.getInstance(false).isValidMethod("GroupData"));
				}
				// The cache file holds the XML as base64 of its UTF-8 bytes; it is decoded here to
				// find the root element.
				string cached = File.ReadAllText(Path.Combine(cacheDir, "field_config.bin"));
				Assert.Contains("<FieldConfig", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(cached)));

				FieldConfig.initConfigFromLocal(product);   // server gone: the cache alone
				FieldConfig config = FieldConfig.getInstance(false);
				// isValidMethod accepts the short name GD as well as GroupData. Each method
				// definition points back to the loaded config through Parent.
				Assert.True(config.isValidMethod("GD"));
				Assert.Equal("4.0", config.VersionForXml);
				Assert.Same(config, config.MethodDefinitions["GroupData"].Parent);
			}
			finally
			{
				if (Directory.Exists(cacheDir)) Directory.Delete(cacheDir, true);
			}
			// Once the cache folder is gone, loading from local throws DirectoryNotFoundException
			// instead of falling back.
			Assert.Throws<DirectoryNotFoundException>(() => FieldConfig.initConfigFromLocal(product));
		}

		[Fact]
		public void LoadedFromDiskWithMergeFileAndLookUps()
		{
			using (StandIn server = new StandIn())
			{
				string main = Path.Combine(server.DataDir, "field_config.xml");
				// The merge directives are spliced in right after ReloadDelay. Entries under
				// MethodDefinitions are matched on their method attribute, and extra_methods.xml
				// adds the Indices method.
				File.WriteAllText(main, File.ReadAllText(main).Replace("<ReloadDelay>0</ReloadDelay>",
					"<ReloadDelay>0</ReloadDelay><MergeElement name=\"MethodDefinitions\" key=\"method\" /><MergeFile name=\"extra_methods.xml\" />"));
				File.WriteAllText(Path.Combine(server.DataDir, "extra_methods.xml"),
					"<FieldConfig><MethodDefinitions><MethodDefinition method=\"Indices\" namespace=\"Indices\" clientType=\"INTERNAL\" hidden=\"true\">" +
					"<DataDefinition dataType=\"RATE\" namespace=\"Rate\" maxRank=\"5\"><Properties><Property name=\"Rate\" /></Properties>" +
					"<IdentifierTypes><IdentifierType>ANY</IdentifierType></IdentifierTypes></DataDefinition></MethodDefinition>" +
					"</MethodDefinitions></FieldConfig>");

				FieldConfig.initConfig(server.DataDir, "field_config.xml", true);
				FieldConfig config = FieldConfig.getInstance(false);

				// merged method, visible to internal clients only
				ApiMethodDefinition indices = config.MethodDefinitions.findDataDefinitionSet("indices");
				// The Indices method is limited to the INTERNAL client type. STANDARD and a null
				// type are both refused, while the unrestricted GD method accepts null.
				Assert.True(indices.Hidden.Value);
				Assert.True(indices.ClientTypePermitted("INTERNAL"));
				Assert.False(indices.ClientTypePermitted("STANDARD"));
				Assert.False(indices.ClientTypePermitted(null));
				Assert.False(FieldConfigHelper.isElementApplicable("NONE", indices));

				ApiMethodDefinition group = config.MethodDefinitions.findDataDefinitionSet("GD");
				Assert.False(group.Hidden.Value);
				Assert.True(group.ClientTypePermitted(null));
				// The data definition is chosen from the item's identifiers. A lone ANY gives
				// INSTRUMENT, a ticker plus rank gives SEARCH, and an ACCOUNT identifier matches
				// nothing, so the result is null.
				ApiDataDefinition instrument = group.findDataDefinition(Item("ANY", "MSFT"));
				Assert.Equal("INSTRUMENT", instrument.DataType);
				Assert.Equal("SEARCH", group.findDataDefinition(Item("TICKER", "MS", "RANK", "1")).DataType);
				Assert.Null(group.findDataDefinition(Item("ACCOUNT", "1")));
				// The rank limit for Ticker in the Search namespace is 20.
				Assert.Equal(20, group.findDataDefinitionByNamespace("Search").RankMaximums["Ticker"].MaximumRanking);

				// properties take what they lack from their site definition
				ApiProperty price = instrument.Properties.Find("price");
				// Find ignores case and also accepts an external name, so "Kurs" returns the same
				// object. External names are found by culture, and a culture with no entry gives
				// null.
				Assert.Equal("Closing Price", price.LongDisplayName);
				Assert.True(price.IsCurrencyValue);
				Assert.True(price.supportsModifier("Average"));
				Assert.True(price.ApplicableFilters.Find("Currency").validateValue("eur"));
				Assert.Equal("Kurs", price.ExternalNames.Find(new CultureInfo("de-DE")).Name);
				Assert.Null(price.ExternalNames.Find(new CultureInfo("fr-FR")));
				Assert.Same(price, instrument.Properties.Find("Kurs"));
				Assert.Equal("Pricing", price.Groups.Values.Single().Name);
				Assert.Equal("General", instrument.Properties.Find("Ticker").Groups.DefaultGroup.Name);
				Assert.Equal("Search.DXLID", group.findDataDefinitionByNamespace("Search").Properties.Find("Search.DXLID").NameWithNamespace);

				// permission categories and date restrictions that 009/010 and the server apply
				Assert.Equal("Internal", instrument.Properties.Find("InstrumentId").Category);
				ApiProperty volume = instrument.Properties.Find("Volume");
				Assert.Equal("Pricing", volume.Category);
				// With a latest date of 2020-01-31, a date seven months earlier is permitted and
				// one two years earlier is not.
				Assert.True(volume.DateRestriction.isDatePermitted(new DateTime(2019, 6, 28), new DateTime(2020, 1, 31)));
				Assert.False(volume.DateRestriction.isDatePermitted(new DateTime(2018, 1, 31), new DateTime(2020, 1, 31)));
				// a history range that ends before the latest date is cut by the year before the latest date
				Sollavo.Util.BaseTypes.DateRangeSet permitted = volume.DateRestriction.getPermittedDates(
					new Sollavo.Util.BaseTypes.DateRange(new DateTime(2018, 1, 1), new DateTime(2019, 6, 28)), new DateTime(2020, 1, 31));
				Assert.False(permitted.Contains(new DateTime(2018, 7, 2)));
				Assert.True(permitted.Contains(new DateTime(2019, 6, 28)));
				Assert.True(instrument.Properties.Find("Utilisation").LatestDataOnly);

				ApiIdentifier type = config.ApiIdentifiers.Find("INSTRUMENTTYPE");
				// Available values are expected in exactly this order.
				Assert.Equal(new[] { "UsEquity", "EuroEquity", "Equity", "Bond", "Any" }, type.AvailableValues.Select(v => v.Name));
				Assert.True(config.ApiIdentifiers.Find("RANK").Hidden.Value);
				Assert.Equal("General", config.PropertyGroups.DefaultGroup.Name);
				// A group's external names carry the bare culture name "de".
				Assert.Equal("de", config.PropertyGroups.Find("pricing").ExternalNames.Values.Single().Culture);
			}
		}
	}
}
