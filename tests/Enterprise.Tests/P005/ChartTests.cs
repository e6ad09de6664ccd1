/*
 * Tests the chart helpers on Dundas Chart objects. A style that ChartStyleConfig reads from an XML
 * file is applied to a chart, and its value maps rewrite axis labels. ChartExporter zips one image
 * per chart, each named from the chart's ID and image type. ChartHelper copies template settings,
 * sets titles and scaled axis formats from property definitions, and applies zoom settings from a
 * ChartDefinition.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Dundas.Charting.WebControl;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Util.Charts;
using Sollavo.Util.Charts.ChartStyle;
using Sollavo.Util.Export;
using Sollavo.Util.Properties;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class ChartTests
	{
		/// <summary>
		/// Colours appear both as R,G,B text and as #RRGGBB text, and both forms are checked below
		/// against Color values. The axis value map on Bid turns "2024-03-11 00:00" into
		/// "2024-03-11" by removing " 00:00", then into "03-11" by replacing the leading "2024-".
		/// </summary>
		const string StyleXml =
			"<ChartStyleConfig><ChartStyles><ChartStyle Name=\"Prices\">" +
			"<FileType>.jpg</FileType><BackgroundColour>255,255,224</BackgroundColour>" +
			"<BackgroundGradientEndColour>#FFFFFF</BackgroundGradientEndColour><BackgroundGradientType>TopBottom</BackgroundGradientType>" +
			"<ChartAreaStyles><ChartAreaStyle><BackgroundColour>#F0F0F0</BackgroundColour>" +
			"<AxisStyles><AxisStyle Name=\"yaxis\" StartFromZero=\"false\" /></AxisStyles></ChartAreaStyle></ChartAreaStyles>" +
			"<SeriesStyles><SeriesStyle><Name>Bid</Name><Colour>0,128,255</Colour><Width>3</Width><Type>column</Type>" +
			"<LineStyle>dash</LineStyle><YAxis>secondary</YAxis>" +
			"<AxisValueMaps><AxisValueMap><Remove Value=\" 00:00\"/><Replace OldValue=\"^2024-\" NewValue=\"\"/></AxisValueMap></AxisValueMaps>" +
			"</SeriesStyle></SeriesStyles>" +
			"<ChartLegendStyles><ChartLegendStyle Name=\"default\" Enabled=\"false\"/></ChartLegendStyles>" +
			"</ChartStyle></ChartStyles></ChartStyleConfig>";

		/// <summary>
		/// Each chart gets one area and then the series Bid and Ask, so series index 0 is always
		/// Bid.
		/// </summary>
		static Chart MakeChart(string id)
		{
			Chart chart = new Chart();
			chart.ID = id;
			chart.ChartAreas.Add("Default");
			chart.Series.Add("Bid");
			chart.Series.Add("Ask");
			return chart;
		}

		[Fact]
		public void StyleFromChartStyleConfig_IsApplied_AndChartExporterZipsTheImages()
		{
			using (TempDir dir = new TempDir())
			{
				dir.Write("chart_styles.xml", StyleXml);
				ChartStyleConfig.initConfig(dir.Path, "chart_styles.xml");
				// A lower-case lookup finds the style named Prices.
				ChartStyle style = ChartStyleConfig.getInstance().ChartStyles.Find("prices");

				Chart chart = MakeChart("Prices");
				chart.Series["Bid"].Points.AddXY("2024-03-11 00:00", 2100);
				chart.Series["Ask"].Points.AddXY("2024-03-11 00:00", 2110);
				DundasChartStyleHelper.ApplyChartStyle(chart, style);
				DundasChartStyleHelper.ApplyChartValueMappings(chart, style);

				Assert.Equal(ChartImageType.Jpeg, chart.ImageType);
				Assert.Equal(Color.FromArgb(255, 255, 224).ToArgb(), chart.BackColor.ToArgb());
				Assert.Equal(GradientType.TopBottom, chart.BackGradientType);
				Assert.Equal(Color.FromArgb(240, 240, 240).ToArgb(), chart.ChartAreas[0].BackColor.ToArgb());
				Assert.False(chart.ChartAreas[0].AxisY.StartFromZero);
				// AxisX keeps its default, because the style sets only yaxis.
				Assert.True(chart.ChartAreas[0].AxisX.StartFromZero);
				Series bid = chart.Series["Bid"];
				Assert.Equal(Color.FromArgb(0, 128, 255).ToArgb(), bid.Color.ToArgb());
				Assert.Equal(SeriesChartType.Column, bid.Type);
				Assert.Equal(ChartDashStyle.Dash, bid.BorderStyle);
				Assert.Equal(3, bid.BorderWidth);
				Assert.Equal(AxisType.Secondary, bid.YAxisType);
				// series styles match by position: the second series keeps its own settings
				Assert.Equal(SeriesChartType.Line, chart.Series["Ask"].Type);
				// the map removes, then replaces, in the Bid label; the Ask series has no style
				Assert.Equal("03-11", chart.Series["Bid"].Points.First().AxisLabel);
				Assert.Equal("2024-03-11 00:00", chart.Series["Ask"].Points.First().AxisLabel);
				Assert.False(chart.Legend.Enabled);

				MemoryStream zip = new MemoryStream();
				Chart spare = MakeChart("Spare");
				// spare has no style, so the Png in its entry name is its default image type.
				new ChartExporter().export(zip, new object[] { chart, spare });

				List<string> names = new List<string>();
				using (ZipInputStream input = new ZipInputStream(new MemoryStream(zip.ToArray())))
				{
					ZipEntry entry;
					while ((entry = input.GetNextEntry()) != null)
					{
						names.Add(entry.Name);
						MemoryStream image = new MemoryStream();
						input.CopyTo(image);
						image.Position = 0;
						// An entry name is the chart ID plus the image type, and it decides which
						// chart each image is checked against.
						Chart saved = entry.Name == "Prices.Jpeg" ? chart : spare;
						using (Bitmap read = new Bitmap(image))
						{
							Assert.Equal(new Size(saved.Width, saved.Height), read.Size);
							// Save fills the image with the chart's BackColor (JPEG keeps it within a few levels)
							Assert.InRange(read.GetPixel(0, 0).B, saved.BackColor.B - 5, saved.BackColor.B + 5);
						}
					}
				}
				Assert.Equal(new[] { "Prices.Jpeg", "Spare.Png" }, names);
			}
		}

		[Fact]
		public void ChartHelper_SetsTitlesFromProperties_AndEnablesZoom()
		{
			PropertyDefinitionList<PropertyDefinition> properties = new PropertyDefinitionList<PropertyDefinition>();
			PropertyDefinition bidProperty = new PropertyDefinition("Bid", "Bid in {ccy}", 0);
			bidProperty.LongDisplayName = "Bid price";
			bidProperty.Units = "{ccy}";
			bidProperty.FormatString = "#,##0.00";
			properties.Add(bidProperty);
			// The dictionary fills the {ccy} placeholder in display names and units, which gives
			// "Bid in USD" and "(USD)".
			ChartHelper helper = new ChartHelper(properties, new Dictionary<string, string> { { "{ccy}", "USD" } });

			Chart chart = MakeChart("Prices");
			chart.Series["Bid"].YAxisType = AxisType.Secondary;
			Chart template = MakeChart("Template");
			template.ChartAreas[0].Name = "Default";
			template.ChartAreas[0].BackColor = Color.Beige;
			template.ChartAreas[0].AxisY.MajorGrid.Interval = 5;
			template.Series.Add("Default");
			template.Series["Ask"].Color = Color.Red;

			// Template settings are copied where area and series names match. The Default area
			// takes its back colour and grid interval, and Ask takes its colour.
			helper.applyDefaultSettings(template, chart);
			helper.applyPropertySettings(chart);
			// a second area's primary-axis series counts towards the first area's Y axis
			chart.ChartAreas.Add("Volume");
			chart.Series.Add("Volume").ChartArea = "Volume";
			chart.ChartAreas[0].AxisY.LabelStyle.Format = "0.00";
			// Bid runs from 2100 to 2600, so its secondary axis is shown in thousands: "#,##0.00"
			// gains one comma to become "#,##0,.00". Volume reaches 3.1e6 on the primary axis, so
			// that axis is shown in millions: "0.00" becomes "0,,.00".
			double[][] values = { new[] { 2100, 2300, 2450, 2500, 2600.0 }, new[] { 410, 412.5, 415, 416, 417.3 }, new[] { 8e5, 1.2e6, 2e6, 2.5e6, 3.1e6 } };
			for (int s = 0; s < 3; s++)
			{
				chart.Series[s].XValueType = ChartValueTypes.Date;
				foreach (double value in values[s]) chart.Series[s].Points.AddXY("2024-03-11", value);
			}
			helper.applyDataDependentFormatting(chart, true, true);
			ChartDefinition definition = new ChartDefinition();
			// The lower-case name "default" still matches the Default area. X-axis zoom turns on
			// only the X cursor, with a view no narrower than seven days.
			definition.ChartAreaDefinitions.Add(new ChartAreaDefinition { Name = "default", ChartZoom = ChartZoomType.XAxis, XAxisViewMinSize = 7, XAxisViewMinSizeType = ChartMinSizeType.Days });
			helper.applyChartDefinition(chart, definition);

			ChartArea area = chart.ChartAreas[0];
			Assert.Equal(Color.Beige, area.BackColor);
			Assert.Equal(5, area.AxisY.MajorGrid.Interval);
			Assert.Equal(Color.Red, chart.Series["Ask"].Color);
			Assert.Equal("Bid in USD", chart.Series["Bid"].LegendText);
			// Bid is on the secondary axis and scales it to thousands; the primary axis, with Ask and Volume,
			// scales to millions; the Volume area keeps its axes
			Assert.Equal("Bid price (USD) (K)", area.AxisY2.Title);
			Assert.Equal("#,##0,.00", area.AxisY2.LabelStyle.Format);
			Assert.Equal(" (M)", area.AxisY.Title);
			Assert.Equal("0,,.00", area.AxisY.LabelStyle.Format);
			Assert.Equal("", chart.ChartAreas["Volume"].AxisY.Title);
			// all series are dates with five points each, so they are indexed, until one has a point more
			Assert.True(chart.Series["Volume"].XValueIndexed);
			chart.Series["Ask"].Points.AddXY("2024-03-12", 418);
			// Run again after Ask gains a sixth point, the series no longer have equal point
			// counts, so indexing is switched off.
			helper.applyDataDependentFormatting(chart, true, false);
			Assert.False(chart.Series["Bid"].XValueIndexed);
			Assert.True(area.CursorX.UserEnabled);
			Assert.False(area.CursorY.UserEnabled);
			Assert.Equal(7, area.AxisX.View.MinSize);
			Assert.Equal(DateTimeIntervalType.Days, area.AxisX.View.MinSizeType);
		}
	}
}
