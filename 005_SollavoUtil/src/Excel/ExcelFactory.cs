/*
 * Lazily creates one shared ExcelFactory and hands out spreadsheet objects backed by
 * SpreadsheetGear; each factory call builds a separate generator with its own workbook.
 */
namespace Sollavo.Util.Excel
{
    public class ExcelFactory
    {
        /// <summary>
        /// Volatile, so a thread that skips the lock still sees a fully built instance.
        /// </summary>
        private static volatile ExcelFactory m_instance;
        private static object m_locker = new object();

        public static ExcelFactory GetInstance()
        {
            if (m_instance == null)
            {
                lock (m_locker)
                {
                    // this is the recommended double check to avoid unnecessary lock
                    if (m_instance == null)
                    {
                        m_instance = new ExcelFactory();
                    }
                }
            }
            return m_instance;
        }

        /// <summary>
        /// Throws ExcelException when the template file does not exist.
        /// </summary>
        public IExcelInterface CreateSpreadsheetFromTemplate(string templateFile)
        {
            return new SpreadsheetGear.ExcelGenerator(templateFile);
        }

        public IExcelInterface CreateNewSpreadsheet()
        {
            return new SpreadsheetGear.ExcelGenerator();
        }
    }
}
