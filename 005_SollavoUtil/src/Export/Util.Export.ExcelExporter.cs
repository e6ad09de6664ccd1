/*
 * Opens a template workbook from the given folder, fills each named worksheet with a numeric grid,
 * saves the result as an Excel 8 file and returns a timing log. Worksheets missing from the
 * template are added and given the requested name. Each step appends a timestamped line ending in
 * a </br> tag, so the log is meant for HTML display.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using SpreadsheetGear;

namespace Sollavo.Util.Export
{
    public class ExcelExporter
    {
        /// <summary>
        /// Grid size written to every worksheet: 10000 rows by 50 columns, which is 500,000 cell
        /// writes per sheet.
        /// </summary>
        int testRows = 10000;
        int testColumnns = 50;

        public ExcelExporter()
        {

        }

        public string Export(string workbookName, string location, string[] worksheetNames, DateTime startTime)
        {
            // SSGear Workbook colation testss
            StringBuilder errora = new StringBuilder();
            errora.Append("Starting SSGear: " + DateTime.Now.ToString()+"</br>");
            errora.Append("Creating workbook: " + DateTime.Now.ToString() + "</br>");

            IWorkbookSet workbookSet = SpreadsheetGear.Factory.GetWorkbookSet();
            SpreadsheetGear.IWorkbook workbook = workbookSet.Workbooks.Open(location + "\\Testtemplate.xls");

            foreach (string wsName in worksheetNames)
            {
                errora.Append("Creating worksheet " + wsName + ": " + DateTime.Now.ToString() + "</br>");

                SpreadsheetGear.IWorksheet worksheet = workbook.Worksheets[wsName];

                if (worksheet == null)
                {
                    worksheet = workbook.Worksheets.Add();
                    worksheet.Name = wsName;
                }
                for (int i = 0; i < testRows; i++)
                {
                    for (int j = 0; j < testColumnns; j++)
                    {
                        // Each cell holds its row index times its column index; for example, cell
                        // [3, 4] holds 12.
                        worksheet.Cells[i, j].Value = j * i;
                    }

                }
            }

            errora.Append("Saving workbook: " + DateTime.Now.ToString() + "</br>");
            workbook.SaveAs(location + "\\" + workbookName + ".xls", SpreadsheetGear.FileFormat.Excel8);
            errora.Append("Finished SSGear : " + DateTime.Now.ToString() + "</br>");
            // Elapsed time is measured from the caller's startTime, not from the start of this
            // call.
            errora.Append("Elapsed time: " + DateTime.Now.Subtract(startTime).ToString() + "</br>");

            workbook.Close();

            return errora.ToString();
        }
    }
}
