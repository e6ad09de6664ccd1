/*
 * Drives the Excel helpers through NPOI and reads every saved .xls back with HSSFWorkbook to check
 * it. The first test writes a template (title cell, two sample rows behind a defined name, footer,
 * spare sheet), then fills, restyles and saves it. The second checks values, styles, widths, panes
 * and sheet order, plus single-column inserts and refusals of unknown names in a blank workbook.
 * The last two cover a header centred across columns, auto-sizing, and ExcelExporter run over a
 * template found by its file name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Sollavo.Util.Excel;
using Sollavo.Util.Export;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class ExcelTests
	{
		/// <summary>A report template: sheet "Report" with a title cell and two sample rows behind defined names.</summary>
		static string WriteTemplate(string folder, string fileName)
		{
			// Rows 0, 4, 5 and 6 get text. Rows 1–3 stay empty for the header and data the fill
			// test writes.
			HSSFWorkbook book = new HSSFWorkbook();
			ISheet sheet = book.CreateSheet("Report");
			sheet.CreateRow(0).CreateCell(0).SetCellValue("title");
			sheet.CreateRow(4).CreateCell(0).SetCellValue("sample 1");
			sheet.CreateRow(5).CreateCell(0).SetCellValue("sample 2");
			sheet.CreateRow(6).CreateCell(0).SetCellValue("footer");
			book.CreateSheet("Notes");
			// "Title" refers to A1 and "Samples" to A5:C6, which the fill test removes so the
			// footer shifts up.
			IName title = book.CreateName();
			title.NameName = "Title";
			title.RefersToFormula = "Report!$A$1";
			IName samples = book.CreateName();
			samples.NameName = "Samples";
			samples.RefersToFormula = "Report!$A$5:$C$6";
			string path = Path.Combine(folder, fileName);
			using (FileStream stream = File.Create(path))
			{
				book.Write(stream, false);
			}
			return path;
		}

		static HSSFWorkbook Read(string path)
		{
			using (FileStream stream = File.OpenRead(path))
			{
				// The workbook is built from the stream before the using block disposes it, and
				// later reads use the loaded copy.
				return new HSSFWorkbook(stream);
			}
		}

		[Fact]
		public void ExcelGenerator_FillsATemplate_AndSavesAnXlsFile()
		{
			using (TempDir dir = new TempDir())
			{
				IExcelInterface excel = ExcelFactory.GetInstance().CreateSpreadsheetFromTemplate(WriteTemplate(dir.Path, "template.xls"));
				// Dictionary keys are defined names, so "Title" writes into A1.
				excel.SetCellValues(new Dictionary<string, object> { { "Title", "Prices" } });
				// Deletes the two rows the name covers and moves later rows up, which is why the
				// footer is read at row index 4.
				excel.removeRows("Samples");
				// Rows are zero-based here: row 1 is read back with GetRow(1).
				excel.SetRowValues("Report", 1, new List<string> { "Name", "Bid" });
				// The letter form takes a one-based row: "A", 3 lands at GetRow(2).GetCell(0),
				// like "B3" below.
				excel.SetCellValue("Report", "A", 3, "MSFT");
				// Numeric overloads take column then row, both zero-based: 1, 2 is
				// GetRow(2).GetCell(1).
				excel.SetCellValue("Report", 1, 2, 27.5);
				excel.SetFormat("Report", "B3", "0.00");
				excel.SetCellFontWeight("Report", 0, 1, true);
				excel.SetCellFontColour("Report", 1, 1, Color.Red);
				// Width is given in characters and stored in 256ths: 20 becomes 5120.
				excel.SetColumnWidth("Report", 0, 1, 20);
				excel.FreezeHeader("Report");
				excel.DeleteWorksheet("Notes");
				excel.CreateWorksheet("Extra");
				excel.SetColumnValues("Extra", 0, new List<string> { "a", "b" }, 0, false);
				// An .xls sheet holds at most 65536 rows.
				Assert.Equal(65536, excel.MaxRows);
				string output = Path.Combine(dir.Path, "report.xls");
				excel.Save(output);

				HSSFWorkbook book = Read(output);
				ISheet sheet = book.GetSheet("Report");
				Assert.Equal("Prices", sheet.GetRow(0).GetCell(0).StringCellValue);
				Assert.Equal("Name", sheet.GetRow(1).GetCell(0).StringCellValue);
				Assert.Equal("MSFT", sheet.GetRow(2).GetCell(0).StringCellValue);
				Assert.Equal(27.5, sheet.GetRow(2).GetCell(1).NumericCellValue);
				Assert.Equal("0.00", sheet.GetRow(2).GetCell(1).CellStyle.GetDataFormatString());
				Assert.True(sheet.GetRow(1).GetCell(0).CellStyle.GetFont(book).IsBold);
				// The font stores a palette index; looking it up in the custom palette gives RGB
				// 255, 0, 0 for Color.Red.
				byte[] red = book.GetCustomPalette().GetColor(sheet.GetRow(1).GetCell(1).CellStyle.GetFont(book).Color).RGB;
				Assert.Equal(new byte[] { 255, 0, 0 }, red);
				Assert.Equal(20 * 256, sheet.GetColumnWidth(0));
				// Freezing the header splits below the first row, so the horizontal split is at 1.
				Assert.Equal(1, sheet.PaneInformation.HorizontalSplitPosition);
				// the two sample rows are gone and the footer moved up into their place
				Assert.Equal("footer", sheet.GetRow(4).GetCell(0).StringCellValue);
				Assert.Null(sheet.GetRow(6)?.GetCell(0));
				// Notes is gone and Extra follows Report.
				Assert.Equal(new[] { "Report", "Extra" }, new[] { book.GetSheetName(0), book.GetSheetName(1) });
				// Start row 0 puts "a" in row 0 and "b" in row 1 of column A.
				Assert.Equal("b", book.GetSheet("Extra").GetRow(1).GetCell(0).StringCellValue);
			}
		}

		[Fact]
		public void ExcelGenerator_InsertsColumnValues_AndRefusesUnknownNames()
		{
			using (TempDir dir = new TempDir())
			{
				// A missing template raises ExcelException rather than a file error.
				Assert.Throws<ExcelException>(() => ExcelFactory.GetInstance().CreateSpreadsheetFromTemplate(Path.Combine(dir.Path, "missing.xls")));

				IExcelInterface excel = ExcelFactory.GetInstance().CreateNewSpreadsheet();
				excel.SetColumnValues("Sheet1", 1, new List<string> { "b1", "b2", "b3" }, 0, false);
				excel.SetCellValue("Sheet1", 0, 0, "a1");
				// inserting pushes only this column's cells down
				excel.SetColumnValues("Sheet1", 1, new List<string> { "new" }, 1, true);
				// An unknown defined name, an unknown sheet and sheet index 5 all throw
				// ExcelException.
				Assert.Throws<ExcelException>(() => excel.SetCellValue("NoSuchName", 1));
				Assert.Throws<ExcelException>(() => excel.SetCellValue("NoSuchSheet", 0, 0, 1));
				Assert.Throws<ExcelException>(() => excel.DeleteWorksheet(5));
				string output = Path.Combine(dir.Path, "new.xls");
				excel.Save(output);

				ISheet sheet = Read(output).GetSheet("Sheet1");
				string[] columnB = new string[4];
				for (int r = 0; r < 4; r++)
				{
					columnB[r] = sheet.GetRow(r).GetCell(1).StringCellValue;
				}
				Assert.Equal(new[] { "b1", "new", "b2", "b3" }, columnB);
				Assert.Equal("a1", sheet.GetRow(0).GetCell(0).StringCellValue);
			}
		}

		[Fact]
		public void SpanHeaderAndAutoSize_CoverLengthColumns()
		{
			using (TempDir dir = new TempDir())
			{
				IExcelInterface excel = ExcelFactory.GetInstance().CreateNewSpreadsheet();
				// "Prices" spans B..D, "Volume" starts at E
				excel.SetRowValues("Sheet1", 0, new List<string> { "Prices", "", "", "Volume" }, 1);
				excel.SetRowValues("Sheet1", 1, new List<string> { "bid price", "ask", "mid", "total volume" }, 1);
				// Applies CenterSelection to row 0 over columns 1 to 3 (B..D). D shows it, while E
				// keeps General.
				excel.CenterSpanHeader("Sheet1", 0, 1, 3);
				excel.AutoSizeColumns("Sheet1", 1, 3, 1);
				string output = Path.Combine(dir.Path, "span.xls");
				excel.Save(output);

				ISheet sheet = Read(output).GetSheet("Sheet1");
				Assert.Equal(HorizontalAlignment.CenterSelection, sheet.GetRow(0).GetCell(3).CellStyle.Alignment);
				Assert.Equal(HorizontalAlignment.General, sheet.GetRow(0).GetCell(4).CellStyle.Alignment);
				Assert.Equal(11 * 256, sheet.GetColumnWidth(1));
				// E has the same width as the untouched F, so sizing stopped at D. B ends at 11
				// characters, 11 × 256 = 2816 units.
				Assert.Equal(sheet.GetColumnWidth(5), sheet.GetColumnWidth(4));
			}
		}

		[Fact]
		public void ExcelExporter_FillsEachSheetOfTestTemplate()
		{
			using (TempDir dir = new TempDir())
			{
				WriteTemplate(dir.Path, "Testtemplate.xls");
				// the exporter joins its paths with "\", which MONO_IOMAP=all resolves under Mono
				string log = new ExcelExporter().Export("timing", dir.Path, new[] { "Report" }, DateTime.Now);

				Assert.Contains("Finished SSGear", log);
				ISheet sheet = Read(Path.Combine(dir.Path, "timing.xls")).GetSheet("Report");
				// Each cell holds row × column: row 3, column 4 gives 12, and row 9999, column 49
				// gives 489951.
				Assert.Equal(12, sheet.GetRow(3).GetCell(4).NumericCellValue);
				Assert.Equal(9999 * 49, sheet.GetRow(9999).GetCell(49).NumericCellValue);
			}
		}
	}
}
