/*
 * Pins the behaviour the API contract promises its callers: identifier validation with check-digit
 * suggestions, type inference, identifier and query-key encoding, error-code bookkeeping, update
 * bookkeeping, and loading data-provider plugins from a folder. The plugin tests copy this test
 * assembly into a fresh temp folder as QuotePlugin.dll, so the nested factory classes below are
 * what PluginDataProviderConfig discovers. Both plugin tests use the same process-wide config
 * instance and register their folder before reading from it. Each temp folder is deleted in a
 * finally block, so a failing assertion leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.DataModel;
using Sollavo.TalvelixApiCommon.Plugin;
using Xunit;

namespace Enterprise.Tests.P001
{
	/// <summary>
	/// Jobs 9 and 10 and the rules of the API contract (002) that the jobs rest on.
	/// </summary>
	public class ContractRuleTests
	{
		/// <summary>
		/// Each row gives an identifier, the type it is checked as, whether it should pass, and the
		/// suggestion expected back. A valid row expects its own identifier as the suggestion. A
		/// row with only a wrong check digit, such as the ISIN ending in 6 instead of 5, expects
		/// false plus the corrected identifier. Rows with no possible correction expect null: a
		/// wrong length, a BBGID checked as an ISIN, a '$' in a ticker, or an empty string. The
		/// lowercase ISIN row shows the suggestion comes back upper-cased.
		/// </summary>
		[Theory]
		[InlineData("US5949181045", "ISIN", true, "US5949181045")]
		[InlineData("us5949181046", "ISIN", false, "US5949181045")]
		[InlineData("594918104", "CUSIP", true, "594918104")]
		[InlineData("594918105", "CUSIP", false, "594918104")]
		[InlineData("2588173", "SEDOL", true, "2588173")]
		[InlineData("2588170", "SEDOL", false, "2588173")]
		[InlineData("BBG000BPH459", "BBGID", true, "BBG000BPH459")]
		[InlineData("BBG000BPH458", "BBGID", false, "BBG000BPH459")]
		[InlineData("BBG000BPH459", "ISIN", false, null)]
		[InlineData("DX00000001", "DXLID", true, "DX00000001")]
		[InlineData("DX0000001", "DXLID", false, null)]
		[InlineData("6758", "QUICK", true, "6758")]
		[InlineData("MS-B &", "TICKER", true, "MS-B &")]
		[InlineData("MS$", "TICKER", false, null)]
		[InlineData("", "ANY", false, null)]
		public void IdentifierCheckDigitsAndSuggestions(string id, string type, bool valid, string suggested)
		{
			string suggestion;
			// IsValid reports both through its return value and through the out parameter, so both
			// are asserted.
			Assert.Equal(valid, Identifier.IsValid(id, type, out suggestion));
			Assert.Equal(suggested, suggestion);
		}

		/// <summary>
		/// Expected mapping by form: ISIN, nine-character CUSIP, seven-character SEDOL, DX-prefixed
		/// DXLID, BBG-prefixed BBGID and alphabetic TICKER. A short numeric code such as 6758
		/// infers as ANY, even though the theory above accepts it as a valid QUICK code.
		/// </summary>
		[Theory]
		[InlineData("US0378331005", "ISIN")]
		[InlineData("037833100", "CUSIP")]
		[InlineData("2046251", "SEDOL")]
		[InlineData("6758", "ANY")]
		[InlineData("DX00000002", "DXLID")]
		[InlineData("BBG000B9XRY4", "BBGID")]
		[InlineData("AAPL", "TICKER")]
		public void IdentifierTypeInference(string id, string type)
		{
			Assert.Equal(type, Identifier.InferType(id));
		}

		[Fact]
		public void IdentifierEncodingAndQueryKeys()
		{
			// encode replaces each '=' with '%EQ%' and leaves ';' as it is, and decode undoes
			// this, so a key string round-trips.
			Assert.Equal("ANY%EQ%MSFT;RANK%EQ%1", Identifier.encode("ANY=MSFT;RANK=1"));
			Assert.Equal("ANY=MSFT", Identifier.decode(Identifier.encode("ANY=MSFT")));

			QueryItem item = new QueryItem();
			item.Identifiers.Add(new ItemIdentifier { Type = "ticker", Value = "ms" });
			item.Identifiers.Add(new ItemIdentifier { Type = "Rank", Value = "2" });
			item.Fields.Add(new QueryField { Name = "Price", Filter = "USD" });
			item.Fields.Add(new QueryField { Name = "Name" });
			// Types and values are upper-cased and joined as TYPE:VALUE pairs, separated by '|',
			// in the order they were added. Passing a type name leaves that identifier out, so
			// "RANK" drops the rank pair.
			Assert.Equal("TICKER:MS|RANK:2", item.getIdentifierKey());
			Assert.Equal("TICKER:MS", item.getIdentifierKey("RANK"));   // the one-string call of 010
			// A field key is name, an empty part and the filter, joined by '|', giving Price||USD.
			// getFields joins only the field names.
			Assert.Equal("Price||USD", item.Fields[0].buildKey());
			Assert.Equal("Price|Name", item.getFields());

			// Assigning ErrorCodes drops repeated codes and keeps first-seen order: "2;3;2;" reads
			// back as "2;3;" and sets HasErrors. A new QueryDate has null codes.
			QueryDate date = new QueryDate { ErrorCodes = "2;3;2;" };
			Assert.True(date.HasErrors);
			Assert.Equal("2;3;", date.ErrorCodes);
			Assert.Null(new QueryDate().ErrorCodes);
			// A code with no known message maps to UNKNOWN ERROR.
			Assert.Equal("UNKNOWN ERROR", ApiErrors.getErrorMessageFromCode(99));
		}

		[Fact]
		public void UpdateBookkeepingKeepsNewestPerInstrumentAndOnePerDate()
		{
			DateTime day = new DateTime(2020, 1, 31);
			DataUpdateInfo info = new DataUpdateInfo(day, "Data", day.AddHours(8));
			// Within one DataUpdateInfo, a second update for the same instrument keeps only the
			// later time. The 07:00 entry added after the 09:00 one is discarded.
			info.Add(new InstrumentUpdateInfo("DX00000001", day.AddHours(9)));
			info.Add(new InstrumentUpdateInfo("DX00000001", day.AddHours(7)));
			Assert.Equal(day.AddHours(9), info.InstrumentUpdates[0].LastUpdateDate);

			// Dates are unique in the list: adding a second entry for the same day replaces the
			// first, so Count stays 1 and Find returns the 10:00 entry. Remove by date then makes
			// Find return null.
			DataUpdateInfoList list = new DataUpdateInfoList();
			list.Add(info);
			list.Add(new DataUpdateInfo(day, "Data", day.AddHours(10)));
			Assert.Equal(1, list.Count);
			Assert.Equal(day.AddHours(10), list.Find(day).LastUpdateDate);
			list.Remove(day);
			Assert.Null(list.Find(day));
		}

		[Fact]
		public void PluginProvidersLoadThroughMefKeepingHighestVersion()
		{
			// A unique folder name per run keeps concurrent or leftover runs apart.
			string dir = Path.Combine(Path.GetTempPath(), "p001-plugins-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				// Copying this assembly makes its nested [Plugin] classes the plugins: TestQuotes
				// at 1.0 and 2.0, and Untagged at beta and gamma.
				File.Copy(typeof(ContractRuleTests).Assembly.Location, Path.Combine(dir, "QuotePlugin.dll"));
				PluginDataProviderConfig.RegisterProviders(dir);
				PluginDataProviderConfig config = PluginDataProviderConfig.GetInstance();
				PluginContext context = new PluginContext("demo", "demo");

				IPluginDataProviderFactory factory = config.GetDataProviderFactory("TestQuotes");
				// One provider is kept per plugin name, so four tagged classes give two.
				Assert.Equal(2, config.GetAllDataProviders().Length);
				// versions that do not parse count as 0.1, so the first of the two is kept
				Assert.NotNull(config.GetDataProviderFactory("Untagged"));
				// The permission lists "v2", which shows the 2.0 factory won over 1.0.
				Assert.True(factory.GetDataPermission(context).HasCategory("v2"));
				Assert.Null(config.GetDataProviderFactory("Other"));
				// The permission categories also include the context's user name, here "demo".
				Assert.True(config.GetAllDataPermissions(context)[0].HasCategory("demo"));

				// The provider remembers the items passed to initialise. getResult returns the
				// current item's first identifier value, tagged with the factory's version.
				IPluginDataProvider provider = factory.GetDataProvider(context, null);
				QueryItem item = new QueryItem();
				item.Identifiers.Add(new ItemIdentifier { Type = "TICKER", Value = "MSFT" });
				provider.initialise(new[] { item });
				Assert.True(provider.setItemContext(item));
				ApiErrorList errors = new ApiErrorList();
				Assert.Equal("MSFT@v2", provider.getResult(new ApiProperty { Name = "Quote" }, null, "USD", errors));

				DataUpdateQuery query = new DataUpdateQuery { DataType = "Data" };
				// QuoteUpdates always returns exactly one entry, whatever the query.
				Assert.Equal(1, factory.GetDataUpdateHandler(context, "Data").getDataUpdates(query).Count);
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void PluginFolderMayBeMissingAndTakesPluginsCopiedInWhileRunning()
		{
			string dir = Path.Combine(Path.GetTempPath(), "p001-plugins-" + Guid.NewGuid().ToString("N"));
			// Registering a folder that does not exist yet is expected to leave an empty provider
			// list rather than throw.
			PluginDataProviderConfig.RegisterProviders(dir);
			Assert.Empty(PluginDataProviderConfig.GetInstance().GetAllDataProviders());

			Directory.CreateDirectory(dir);
			try
			{
				PluginDataProviderConfig.RegisterProviders(dir);
				File.Copy(typeof(ContractRuleTests).Assembly.Location, Path.Combine(dir, "QuotePlugin.dll"));
				// The DLL is copied in after registration, so it must be picked up while running.
				// The loop polls up to 100 times at 100 ms, about 10 seconds, before the final
				// assertion.
				for (int i = 0; i < 100 && PluginDataProviderConfig.GetInstance().GetDataProviderFactory("TestQuotes") == null; i++)
					System.Threading.Thread.Sleep(100);
				Assert.NotNull(PluginDataProviderConfig.GetInstance().GetDataProviderFactory("TestQuotes"));
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		/// <summary>A small data provider in two versions: the framework must keep 2.0.</summary>
		[Plugin(Name = "TestQuotes", Version = "1.0")]
		public class QuoteProviderFactoryV1 : IPluginDataProviderFactory
		{
			/// <summary>
			/// Version is virtual, so the 2.0 subclass changes what every provider and permission
			/// created by the inherited methods reports.
			/// </summary>
			protected virtual string Version { get { return "v1"; } }

			public IPluginDataProvider GetDataProvider(PluginContext context, ApiDataDefinition dataDefinition)
			{
				return new QuoteProvider(Version);
			}

			public IPluginDataUpdateHandler GetDataUpdateHandler(PluginContext context, string dataType)
			{
				return new QuoteUpdates();
			}

			public IPluginDataPermission GetDataPermission(PluginContext context)
			{
				return new QuotePermission(new[] { Version, context.Username });
			}
		}

		[Plugin(Name = "TestQuotes", Version = "2.0")]
		public class QuoteProviderFactoryV2 : QuoteProviderFactoryV1
		{
			protected override string Version { get { return "v2"; } }
		}

		/// <summary>
		/// Neither "beta" nor "gamma" parses as a version number, so this pair exercises the rule
		/// for versions that do not parse.
		/// </summary>
		[Plugin(Name = "Untagged", Version = "beta")]
		public class UntaggedFactoryBeta : QuoteProviderFactoryV1
		{
		}

		[Plugin(Name = "Untagged", Version = "gamma")]
		public class UntaggedFactoryGamma : QuoteProviderFactoryV1
		{
		}

		public class QuotePermission : IPluginDataPermission
		{
			private readonly string[] m_categories;

			public QuotePermission(string[] categories)
			{
				m_categories = categories;
			}

			public bool HasCategory(string category)
			{
				// Array.IndexOf uses default string equality, so the match is exact and
				// case-sensitive.
				return Array.IndexOf(m_categories, category) >= 0;
			}
		}

		public class QuoteUpdates : IPluginDataUpdateHandler
		{
			public DataUpdateInfoList getDataUpdates(DataUpdateQuery updateQuery)
			{
				DataUpdateInfoList list = new DataUpdateInfoList();
				// The entry's data type is taken from the query, so the caller's DataType is
				// echoed back.
				list.Add(new DataUpdateInfo(new DateTime(2020, 1, 31), updateQuery.DataType, new DateTime(2020, 2, 1)));
				return list;
			}
		}

		public class QuoteProvider : IPluginDataProvider
		{
			private readonly string m_version;
			/// <summary>
			/// Holds the items given to initialise; m_item holds the one most recently set by
			/// setItemContext.
			/// </summary>
			private readonly List<QueryItem> m_items = new List<QueryItem>();
			private QueryItem m_item;

			public QuoteProvider(string version)
			{
				m_version = version;
			}

			public void initialise(IEnumerable<QueryItem> queryItems) { m_items.AddRange(queryItems); }
			/// <summary>
			/// The item is stored as current even when it was not among the initialised items; the
			/// return value only reports whether it was.
			/// </summary>
			public bool setItemContext(QueryItem queryItem) { m_item = queryItem; return m_items.Contains(queryItem); }
			public bool setFilterContext(string filterOptions, out bool filterValueIsValid) { filterValueIsValid = true; return true; }
			public bool setDateContext(DateTime date) { return true; }
			public bool isPropertySupported(ApiProperty property) { return property.Name == "Quote"; }

			public object getResult(ApiProperty property, object modifierResultKey, string currencyIso, ApiErrorList errorList)
			{
				// Relies on setItemContext having been called with an item holding at least one
				// identifier.
				return m_item.Identifiers[0].Value + "@" + m_version;
			}
		}
	}
}
