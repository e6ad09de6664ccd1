/*
 * Drives the SOAP ApiClient against a server that StandIn starts in-process, with a fresh server
 * and a temporary copy of its data folder for each test. The tests cover password and hashed
 * login, getData with errors at query, item, field and date level, data-update dates, session
 * information and version checks, emulation, the heartbeat header, and HTTP compression. Requests
 * are built with the Item and Field helpers and compared with fixed expected values. Tests that
 * need a session use StandIn.LoggedIn, which calls validate and then loginHashed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.TalvelixApiClient;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.Exceptions;
using Xunit;

namespace Enterprise.Tests.P001
{
	/// <summary>
	/// Jobs 1-7 of the SOAP client (001) with the contract types (002) against the API server stand-in.
	/// </summary>
	public class ApiClientJobTests
	{
		/// <summary>
		/// Reads the arguments as alternating identifier type and value, so four strings make two
		/// identifiers. An odd count throws IndexOutOfRangeException, because the last type has no
		/// value at i + 1.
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

		/// <summary>
		/// Adds one QueryDate for each date, in the order given. The assertions read results by
		/// that position, so Dates[1] is the second date passed. Modifier and filter are stored
		/// exactly as given, whether null or empty.
		/// </summary>
		private static QueryField Field(string name, string modifier, string filter, params DateTime[] dates)
		{
			QueryField field = new QueryField { Name = name, Modifier = modifier, Filter = filter };
			foreach (DateTime date in dates)
			{
				field.Dates.Add(new QueryDate { Date = date });
			}
			return field;
		}

		/// <summary>
		/// Checks the order of the session calls. Before any login, a session call throws
		/// LoginExpiredException. validate returns a hash that loginHashed accepts, and a wrong
		/// password or a wrong hash throws AuthenticationException. After logout, the same call
		/// fails again, and a plain login with a password then works on the same client.
		/// </summary>
		[Fact]
		public void LoginWithHashValidateAndLogout()
		{
			using (StandIn server = new StandIn())
			{
				ApiClient client = server.Client();
				Assert.Throws<AuthenticationException>(() => client.validate("demo", "wrong"));
				Assert.Throws<AuthenticationException>(() => client.loginHashed("demo", "not-the-hash"));
				Assert.Throws<LoginExpiredException>(() => client.getUserEmail());

				string hash = client.validate("demo", "demo");
				Assert.False(string.IsNullOrEmpty(hash));
				client.loginHashed("demo", hash);
				Assert.Equal("demo@example.com", client.getUserEmail());

				client.logout();
				Assert.Throws<LoginExpiredException>(() => client.getUserEmail());

				client.login("analyst", "secret");
				Assert.Equal("analyst@example.com", client.getUserEmail());
			}
		}

		/// <summary>
		/// Mixes valid and failing requests in one query to show where each error is attached.
		/// Unknown fields, bad filters and missing categories go on the field. Refused or invalid
		/// dates go on the single date. Unknown ids and id types go on the item. The query keeps
		/// HasErrors false throughout.
		/// </summary>
		[Fact]
		public void GetDataFillsResultsAndErrorCodes()
		{
			using (StandIn server = new StandIn())
			{
				ApiClient client = server.LoggedIn("demo", "demo");
				// DATE_LATEST asks for the newest value. Every other date is answered on its own
				// QueryDate.
				DateTime latest = QueryDate.DATE_LATEST, jan30 = new DateTime(2020, 1, 30), jan31 = new DateTime(2020, 1, 31);
				Query query = new Query { ID = Guid.NewGuid(), MethodName = "GroupData", Type = QueryType.Data };
				QueryItem msft = Item("ANY", "MSFT");
				msft.Fields.Add(Field("InstrumentName", "", "", latest));
				msft.Fields.Add(Field("Price", null, null, latest, jan30));
				msft.Fields.Add(Field("Price", null, "EUR", jan31));
				msft.Fields.Add(Field("Price", "Average", null, jan31));
				msft.Fields.Add(Field("ISIN", null, null, latest));
				msft.Fields.Add(Field("Price", null, "JPY", latest));
				msft.Fields.Add(Field("BAD", null, null, latest));
				msft.Fields.Add(Field("InstrumentId", null, null, latest));
				// Three dates on one field are judged one by one. The assertions expect a value, a
				// permission error and an invalid-date error, in that order.
				msft.Fields.Add(Field("Volume", null, null, jan31, new DateTime(2018, 1, 31), new DateTime(2021, 1, 29)));
				msft.Fields.Add(Field("Utilisation", null, null, latest, jan31));
				QueryItem aapl = Item("ISIN", "US0378331005", "DATATYPE", "INSTRUMENT");
				aapl.Fields.Add(Field("MarketArea", null, null, latest));
				aapl.Fields.Add(Field("Volume", null, null, jan31));
				query.Items.Add(msft);
				query.Items.Add(aapl);
				// An id the server does not know and an id type it does not accept both fail the
				// whole item, so those items carry errors but no field results.
				query.Items.Add(Item("TICKER", "NOPE"));
				query.Items.Add(Item("ACCOUNT", "X1"));

				Query result = client.getData(query);

				// The answer carries the request's ID back, so answers can be matched to queries.
				Assert.Equal(query.ID, result.ID);
				Assert.False(result.HasErrors);
				// Fields come back in request order, so fields[n] is the n-th Field added to msft
				// above.
				List<QueryField> fields = result.Items[0].Fields;
				Assert.Equal("Microsoft Corp", fields[0].Dates[0].Result);
				Assert.Equal(170.23, fields[1].Dates[0].Result);
				Assert.Equal(172.78, fields[1].Dates[1].Result);
				Assert.Equal(jan30, fields[1].Dates[1].Date);
				Assert.Equal(153.61, fields[2].Dates[0].Result);
				Assert.Equal(170.35, fields[3].Dates[0].Result);
				Assert.Equal("US5949181045", fields[4].Dates[0].Result);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_INVALID_FILTER_VALUE }, fields[5].Errors);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_INVALID_FIELD }, fields[6].Errors);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_NO_PERMISSION }, fields[7].Errors);   // demo lacks "Internal"
				Assert.Equal(36142700.0, fields[8].Dates[0].Result);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_NO_PERMISSION }, fields[8].Dates[1].Errors); // OneYear restriction
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_INVALID_DATE }, fields[8].Dates[2].Errors);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_NO_PERMISSION }, fields[9].Errors);   // demo lacks "Lending"
				Assert.Equal("North America", result.Items[1].Fields[0].Dates[0].Result);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_NO_DATA }, result.Items[1].Fields[1].Dates[0].Errors);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_NOT_FOUND }, result.Items[2].Errors);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_INVALID_ID_TYPE }, result.Items[3].Errors);
				// getErrorMessageFromCode turns a returned code into its display text.
				Assert.Equal("NO DATA", ApiErrors.getErrorMessageFromCode(result.Items[1].Fields[1].Dates[0].Errors[0]));

				// the analyst holds Lending: latest-only data refuses a dated request
				Query lending = new Query { ID = Guid.NewGuid(), MethodName = "GD" };
				QueryItem item = Item("DXLID", "DX00000001");
				item.Fields.Add(Field("Utilisation", null, null, latest, jan31));
				lending.Items.Add(item);
				QueryField utilisation = server.LoggedIn("analyst", "secret").getData(lending).Items[0].Fields[0];
				Assert.Equal(1.25, utilisation.Dates[0].Result);
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_LATEST_DATA_ONLY }, utilisation.Dates[1].Errors);

				// An unknown MethodName fails the whole query with a single query-level error.
				Query unknown = client.getData(new Query { ID = Guid.NewGuid(), MethodName = "NoSuchMethod" });
				Assert.Equal(new[] { ApiErrors.ERROR_CODE_INAPPLICABLE_METHOD }, unknown.Errors);
			}
		}

		/// <summary>
		/// getDataUpdateDates lists each data date with its publish time and the instruments
		/// updated. The ForType variant narrows that list by data type. The FromQuery variant
		/// narrows it to the queried items and to updates after a last-query time.
		/// </summary>
		[Fact]
		public void DataUpdateDatesForTypeAndFromQuery()
		{
			using (StandIn server = new StandIn())
			{
				ApiClient client = server.LoggedIn("demo", "demo");
				DataUpdateInfoList all = client.getDataUpdateDates();
				Assert.Equal(2, all.Count);
				DataUpdateInfo jan31 = all.Find(new DateTime(2020, 1, 31));
				Assert.Equal(new DateTime(2020, 2, 1, 9, 0, 0), jan31.LastUpdateDate);
				Assert.Equal(new[] { "DX00000001", "DX00000002" }, jan31.InstrumentUpdates.Select(u => u.DXLID).OrderBy(s => s));
				Assert.True(all.Find(new DateTime(2020, 1, 30)).InstrumentUpdates.Single().AllInstrumentUpdate);

				Assert.Equal(new DateTime(2020, 2, 3), client.getDataUpdateDatesForType(DataType.IntradayData).Single().DataDate);
				Assert.Empty(client.getDataUpdateDatesForType(DataType.PendingData));

				// LastQueryDateTime is sent in UTC. Building it as local midnight and then
				// converting keeps the cut-off at local midnight in any time zone. The first
				// cut-off falls before the publish time asserted above, so that date comes back,
				// limited to the one queried instrument. The second cut-off falls after it, so
				// nothing comes back.
				DataUpdateQuery since = new DataUpdateQuery { DataType = "Data", LastQueryDateTime = new DateTime(2020, 2, 1, 0, 0, 0, DateTimeKind.Local).ToUniversalTime() };
				since.Items.Add(Item("ANY", "MSFT"));
				DataUpdateInfo update = client.getDataUpdateDatesFromQuery(since).Single();
				Assert.Equal(new DateTime(2020, 1, 31), update.DataDate);
				Assert.Equal("DX00000001", update.InstrumentUpdates.Single().DXLID);
				Assert.False(update.InstrumentUpdates.Single().AllInstrumentUpdate);

				since.LastQueryDateTime = new DateTime(2020, 2, 2, 0, 0, 0, DateTimeKind.Local).ToUniversalTime();
				Assert.Empty(client.getDataUpdateDatesFromQuery(since));
			}
		}

		/// <summary>
		/// Besides the version checks, reads the server's data dates and the logged-in user's
		/// settings. analyst holds the Lending category but not Internal, and has client-data
		/// visibility, which demo lacks.
		/// </summary>
		[Fact]
		public void SessionInformationVersionAndPermissions()
		{
			using (StandIn server = new StandIn())
			{
				ApiClient client = server.LoggedIn("analyst", "secret");
				ApiVersion version = client.getApiVersion();
				Assert.Equal("1.1", version.ToString());
				Assert.True(version.isCompatible(new ApiVersion("1.1")));
				// with a minimum of 2.5, a newer major version passes whatever its minor number
				ApiVersion minimal = new ApiVersion("3.0") { MinimalMajorVersion = 2, MinimalMinorVersion = 5 };
				Assert.True(minimal.isCompatible(new ApiVersion("3.0")));
				Assert.False(minimal.isCompatible(new ApiVersion("2.4")));
				Assert.False(new ApiVersion("1.1").isOlderThan(version));

				Assert.Equal(new DateTime(2020, 1, 31), client.getLatestDataDate());
				Assert.Equal(new DateTime(2018, 1, 31), client.getEarliestDataDate());
				Assert.Equal(new DateTime(2020, 2, 3), client.getLatestIntradayDataDate());
				Assert.Equal(new DateTime(2020, 2, 1, 9, 0, 0), client.getLatestDataPublishDate());
				Assert.Equal("analyst@example.com", client.getUserEmail());
				Assert.Equal("STANDARD", client.getClientType());
				Assert.True(client.getClientDataVisibility());
				Assert.True(client.getHasPermission("Lending"));
				Assert.False(client.getHasPermission("Internal"));
				// Only held categories are kept, in their given order. The empty category always
				// counts as held, because HasPermission returns true for it.
				Assert.Equal(new[] { "Pricing", "" }, client.getPermissionedCategories(new[] { "Internal", "Pricing", "" }));
				Assert.False(server.LoggedIn("demo", "demo").getClientDataVisibility());

				// a server that requires 2.0 refuses a 1.1 client at login
				File.WriteAllText(Path.Combine(server.DataDir, "server.txt"), "ApiVersion = 2.3\nMinimalApiVersion = 2.0\n");
				client.clearDataCache();
				// A client whose version is below MinimalApiVersion fails at validate, not at a
				// later call. Version 2.1 meets the 2.0 minimum and gets a hash.
				Assert.Throws<IncompatibleVersionException>(() => server.Client("1.1").validate("demo", "demo"));
				Assert.NotNull(server.Client("2.1").validate("demo", "demo"));
			}
		}

		[Fact]
		public void EmulationOfAnotherUser()
		{
			using (StandIn server = new StandIn())
			{
				ApiClient client = server.Client();
				// Before any login, emulateUserAccount throws EmulationException.
				Assert.True(client.canEmulateFromCurrentLocation());
				Assert.Throws<EmulationException>(() => client.emulateUserAccount("demo", "admin", true));

				// 010's order: log in as the emulating user, log out, emulate, log in as the returned name
				client.loginHashed("admin", client.validate("admin", "admin"));
				Assert.Equal(new List<string> { "demo", "analyst" }, client.getEmulatedUsernames());
				client.logout();
				// The returned name is logged in with the emulating user's own password.
				// Afterwards the session sees demo's data (the email), while getEmulatedUsernames
				// still lists admin's choices.
				string emulated = client.emulateUserAccount("admin", "demo", true);
				client.loginHashed(emulated, client.validate(emulated, "admin"));
				Assert.Equal("demo@example.com", client.getUserEmail());
				Assert.Equal(new List<string> { "demo", "analyst" }, client.getEmulatedUsernames());
			}
		}

		[Fact]
		public void HeartBeatCarriesTheHeader()
		{
			using (StandIn server = new StandIn())
			{
				ApiClient client = server.LoggedIn("demo", "demo");
				// After heartBeat, the client's ApiHeader holds the Running status alongside the
				// build version, currency and version number that Client set. Once logged out,
				// heartBeat throws LoginExpiredException like any other session call.
				Assert.True(client.heartBeat());
				Assert.Equal("Running", client.ApiHeader.StatusType);
				Assert.Equal("1.2.3", client.ApiHeader.ClientBuildVersion);
				Assert.Equal("USD", client.ApiHeader.ClientCurrencyISO);
				Assert.Equal(1, client.ApiHeader.ApiVersion.MinorVersion);
				client.logout();
				Assert.Throws<LoginExpiredException>(() => client.heartBeat());
			}
		}

		/// <summary>
		/// Repeats the same login, query and failed validate with compression on and then off, each
		/// time on a new client, so both request encodings are checked. It then calls the port
		/// again after the server has been disposed.
		/// </summary>
		[Fact]
		public void CompressionOnAndOffAndServerDown()
		{
			int port;
			using (StandIn server = new StandIn())
			{
				port = server.Port;
				foreach (bool compressed in new[] { true, false })
				{
					ApiClient client = server.Client();
					client.EnableHttpCompression = compressed;
					client.loginHashed("demo", client.validate("demo", "demo"));
					Query query = new Query { ID = Guid.NewGuid(), MethodName = "GroupData" };
					QueryItem item = Item("ANY", "MSFT");
					item.Fields.Add(Field("InstrumentName", null, null, QueryDate.DATE_LATEST));
					query.Items.Add(item);
					Assert.Equal("Microsoft Corp", client.getData(query).Items[0].Fields[0].Dates[0].Result);
					Assert.Throws<AuthenticationException>(() => client.validate("demo", "bad"));
				}
			}
			// port is kept outside the using block so the closed port can be tried. A connection
			// failure surfaces as ApiConnectionException with a fixed message, not as the
			// underlying socket error.
			ApiClient offline = new ApiClient("http://127.0.0.1:" + port, 5000);
			ApiConnectionException ex = Assert.Throws<ApiConnectionException>(() => offline.getApiVersion());
			Assert.Equal("An error occurred while connecting to the Caldera server.", ex.Message);
		}
	}
}
