/*
 * Checks configuration models read through XmlSerializer. They are report definitions with charts,
 * application default permissions, and email templates whose content comes from a file, inline
 * text or a fixed fallback. There are also time period options that turn an end date into a
 * DateRange, and historical date options that step back to a weekday period end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Sollavo.Util.BaseTypes;
using Sollavo.Util.Charts;
using Sollavo.Util.Configuration;
using Sollavo.Util.Reports;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class XmlModelTests
	{
		/// <summary>
		/// Deserializes any of the models from an XML string.
		/// </summary>
		static T read<T>(string xml) { return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml)); }

		static DateTime D(int year, int month, int day) { return new DateTime(year, month, day); }

		[Fact]
		public void ReportDefinitionsAndTemplates()
		{
			ReportDefinitionCollection reports = read<ReportDefinitionCollection>("<ReportDefinitionCollection>"
				+ "<ReportDefinition Name='Prices' Title='Price history' CanAddToFavourites='false'><ChartDefinition>"
				+ "<ChartAreaDefinition Name='Main' ChartZoom='XAxis' XAxisViewMinSize='5' XAxisViewMinSizeType='Days'/></ChartDefinition></ReportDefinition>"
				+ "<ReportDefinition Name='News'/></ReportDefinitionCollection>");
			// find returns null for an absent name, and add rejects a duplicate with
			// ArgumentException.
			ReportDefinition prices = reports.find("Prices");
			Assert.Equal("Price history", prices.Title);
			Assert.False(prices.CanAddToFavourites);
			// RequiredData is absent from the XML, so Instrument is its default.
			Assert.Equal(RequiredData.Instrument, prices.RequiredData);
			// Chart area names match without regard to case.
			ChartAreaDefinition area = prices.ChartDefinition.FindChartAreaDefinition("main");
			Assert.Equal(ChartZoomType.XAxis, area.ChartZoom);
			Assert.Equal(ChartMinSizeType.Days, area.XAxisViewMinSizeType);
			Assert.Null(prices.ChartDefinition.FindChartAreaDefinition("other"));
			// CanAddToFavourites is true when the attribute is absent.
			Assert.True(reports.find("News").CanAddToFavourites);
			Assert.Null(reports.find("Missing"));
			Assert.Throws<ArgumentException>(() => reports.add(new ReportDefinition { Name = "News" }));

			ApplicationConfig application = read<ApplicationConfig>("<ApplicationConfig><DefaultPermissions>READ</DefaultPermissions><DefaultPermissions>WRITE</DefaultPermissions><Abbreviation>TX</Abbreviation></ApplicationConfig>");
			// Each repeated DefaultPermissions element becomes one entry, in document order.
			Assert.Equal(new[] { "READ", "WRITE" }, application.DefaultPermissionList);

			using (TempDir dir = new TempDir())
			{
				dir.Write("welcome.txt", "Hello from a file");
				EmailTemplate template = read<EmailTemplate>("<EmailTemplate Name='welcome'><Subject>Hi</Subject><Content>inline</Content>"
					+ "<ContentFile>welcome.txt</ContentFile><Attachments><Attachment>a.pdf</Attachment></Attachments></EmailTemplate>");
				// ContentFile takes precedence over inline Content, and the file is looked up
				// under the folder given.
				Assert.Equal("Hello from a file", template.getContent(dir.Path + Path.DirectorySeparatorChar));
				Assert.Equal(new[] { "a.pdf" }, template.Attachments);
				template.ContentFile = null;
				// Without a file the inline text is used; with neither there is the fixed text
				// below.
				Assert.Equal("inline", template.getContent());
				Assert.Equal("No content supplied", new EmailTemplate().getContent());
			}
		}

		[Fact]
		public void TimePeriodAndHistoricalDateOptions()
		{
			TimePeriodOptionsConfig options = read<TimePeriodOptionsConfig>("<TimePeriodOptionsConfig>"
				+ "<TimePeriodOption><ID>1Y</ID><PeriodString>One Year</PeriodString></TimePeriodOption>"
				+ "<TimePeriodOption><ID>MTD</ID><IsCalendarRange>true</IsCalendarRange><PeriodInMonths>1</PeriodInMonths></TimePeriodOption>"
				+ "<TimePeriodOption><DisplayName>Since launch</DisplayName><FixedStartDate>2020-01-02T00:00:00</FixedStartDate></TimePeriodOption>"
				+ "</TimePeriodOptionsConfig>");
			DateTime end = D(2024, 6, 20);
			// 1Y goes back one year from the end date.
			Assert.Equal(new DateRange(D(2023, 6, 20), end), options.findTimePeriodOption("1Y").getDateRange(end));
			// 1 June 2024 is a Saturday: the calendar start rolls back to Friday 31 May
			Assert.Equal(new DateRange(D(2024, 5, 31), end), options.findTimePeriodOption("MTD").getDateRange(end));
			// getMonthRange returns PeriodInMonths.
			Assert.Equal(1, options.findTimePeriodOption("MTD").getMonthRange(end));
			// An option with no ID is found by DisplayName, and FixedStartDate sets From whatever
			// the end date is.
			Assert.Equal(D(2020, 1, 2), options.findTimePeriodOption("Since launch").getDateRange(end).From);
			// The total range starts at the earliest From among the options.
			Assert.Equal(new DateRange(D(2020, 1, 2), end), options.getTotalDateRange(end));
			// An unknown ID throws rather than returning null as ReportDefinitionCollection.find
			// does.
			Assert.Throws<KeyNotFoundException>(() => options.findTimePeriodOption("5Y"));

			Dictionary<string, DateTime> ends = new Dictionary<string, DateTime>();
			foreach (string id in new[] { "Latest Date", "Last Month End", "Last Quarter End", "Last Year End" })
			{
				HistoricalDateOption option = new HistoricalDateOption { Identifier = id };
				// Each identifier sets EndDate from the given day.
				option.SetEndDate(D(2024, 5, 15));
				ends[id] = option.EndDate;
			}
			Assert.Equal(D(2024, 5, 15), ends["Latest Date"]);
			// Month, quarter and year ends step back to the previous period's last day, and then
			// back to a weekday if that day falls on a weekend.
			Assert.Equal(D(2024, 4, 30), ends["Last Month End"]);
			// 31 March 2024 is a Sunday
			Assert.Equal(D(2024, 3, 29), ends["Last Quarter End"]);
			// The previous year's last day is also a Sunday, so the Friday before it is used.
			Assert.Equal(D(2023, 12, 29), ends["Last Year End"]);
		}
	}
}
