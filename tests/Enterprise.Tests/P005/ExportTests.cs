/*
 * Tests exporters that write to a TextWriter or a Stream. These cover plain strings, a sectioned
 * text report, a copied stream, a delimited table of chosen properties per item, and an HTTP file
 * export that can zip its content. Writers use "\n" as NewLine so the expected text is fixed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Util.Export;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class ExportTests
	{
		/// <summary>A report the way a caller writes one on FormattedTextExporter.</summary>
		sealed class QuoteReport : FormattedTextExporter
		{
			/// <summary>
			/// Expected output shows the section rules. beginSection writes a blank line and then
			/// the name. Entries are tab-indented with a tab before the value, and endSection adds
			/// a blank line.
			/// </summary>
			protected override void export()
			{
				output("Quotes");
				beginSection("MSFT");
				output("Bid", 27);
				endSection();
			}
		}

		public class Quote
		{
			public string Name { get; set; }
			public double Bid { get; set; }
			public string Note { get; set; }
		}

		[Fact]
		public void TextExporters_WriteTheirContent()
		{
			StringWriter writer = new StringWriter();
			writer.NewLine = "\n";
			new StringExporter("heading").export(writer);
			new QuoteReport().export(writer);
			// The "\r\n" in the source comes out as "\n", and a newline follows "two". The source
			// stream is closed afterwards, so CanRead is false.
			MemoryStream source = new MemoryStream(Encoding.UTF8.GetBytes("one\r\ntwo"));
			new SimpleStreamExporter(source).export(writer);

			Assert.Equal("heading\nQuotes\n\nMSFT\n\tBid\t27\n\none\ntwo\n", writer.ToString());
			Assert.False(source.CanRead);
		}

		[Fact]
		public void SeparatedFileExporter_WritesChosenPropertiesOfEachItem()
		{
			List<Quote> quotes = new List<Quote> {
				new Quote { Name = "MSFT", Bid = 27, Note = "say \"hi\"" },
				new Quote { Name = "IBM", Bid = 120 } };
			// Items come from the enumerator. "Missing" is not a property of Quote and appears in
			// neither header nor rows.
			SeparatedFileExporter exporter = new SeparatedFileExporter(typeof(Quote), '\t', quotes.GetEnumerator());
			exporter.addProperty("Name");
			exporter.addProperty("Missing");
			exporter.addProperty("Note");
			exporter.addProperty("Bid");

			StringWriter quoted = new StringWriter();
			quoted.NewLine = "\n";
			exporter.export(quoted);
			// By default each value is wrapped in double quotes, and inner double quotes become
			// single quotes. A null Note gives an empty field with no quotes, and Bid 27 prints as
			// "27". The header is not quoted.
			Assert.Equal("Name\tNote\tBid\n\"MSFT\"\t\"say 'hi'\"\t\"27\"\n\"IBM\"\t\t\"120\"\n", quoted.ToString());

			// The same exporter runs a second time and still yields both rows. With header and
			// quoting off, values are written as they are, inner quotes kept.
			exporter.IncludeHeader = false;
			exporter.DelimitValues = false;
			StringWriter plain = new StringWriter();
			plain.NewLine = "\n";
			exporter.export(plain);
			Assert.Equal("MSFT\tsay \"hi\"\t27\nIBM\t\t120\n", plain.ToString());
		}

		[Fact]
		public void SeparatedFileExporter_SeparatesByItsSeparator()
		{
			List<Quote> quotes = new List<Quote> { new Quote { Name = "MSFT", Bid = 27 }, new Quote { Name = "IBM", Bid = 120 } };
			SeparatedFileExporter exporter = new SeparatedFileExporter(typeof(Quote), ',', quotes.GetEnumerator());
			exporter.addProperty("Name");
			exporter.addProperty("Bid");
			StringWriter csv = new StringWriter();
			csv.NewLine = "\n";
			exporter.export(csv);
			// The ',' separator replaces the tab in both header and rows.
			Assert.Equal("Name,Bid\n\"MSFT\",\"27\"\n\"IBM\",\"120\"\n", csv.ToString());
		}

		[Fact]
		public void HttpFileExporter_SendsTheStream_PlainOrZipped()
		{
			byte[] table = Encoding.UTF8.GetBytes("Name\tBid\nMSFT\t27\n");

			// The plain export copies the bytes unchanged, keeps the MIME type given and reports
			// the TSV extension constant.
			HttpFileExporter plain = new HttpFileExporter(new MemoryStream(table), "text/tab-separated-values");
			MemoryStream plainOut = new MemoryStream();
			plain.export(plainOut);
			Assert.Equal(table, plainOut.ToArray());
			Assert.Equal("text/tab-separated-values", plain.ContentMIMEType);
			Assert.Equal(HttpFileExporter.FILE_EXTENSION_TSV, plain.FileExtension);

			// true with an entry name produces a zip archive holding one "quotes.tsv" entry with
			// the original bytes, and MIME type and extension switch to zip.
			HttpFileExporter zipped = new HttpFileExporter(new MemoryStream(table), true, "quotes.tsv");
			MemoryStream zipOut = new MemoryStream();
			zipped.export(zipOut);
			Assert.Equal("application/zip", zipped.ContentMIMEType);
			Assert.Equal("zip", zipped.FileExtension);

			using (ZipInputStream input = new ZipInputStream(new MemoryStream(zipOut.ToArray())))
			{
				Assert.Equal("quotes.tsv", input.GetNextEntry().Name);
				MemoryStream content = new MemoryStream();
				input.CopyTo(content);
				Assert.Equal(table, content.ToArray());
				Assert.Null(input.GetNextEntry());
			}
		}
	}
}
