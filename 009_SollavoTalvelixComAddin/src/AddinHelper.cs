/*
 * Static helpers that the add-in's forms and module call to work with Excel through COM: writing
 * TALVELIX formulas into cells, building ranked, modifier and weekday date series, reading and
 * writing a hidden workbook, evaluating formulas, logging in and out, permission checks and
 * logging. Most members that touch Excel wrap their work in ApplySafeUICulture and
 * RestoreOriginalUICulture, a reference-counted switch of the thread culture to Excel's UI
 * language, so each Apply must be matched by exactly one Restore. The hidden workbook is found by
 * its Title and holds the Summary and Search sheets, which are created on first access. Login and
 * Logout reload the shared SharedData object, which every logged-in style property and permission
 * check reads. Formula writers start at the active cell and move the selection as they write: down
 * a column under HorizontalOutput, and along a row otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Data;
using System.Reflection;
using AddinExpress.XL;
using AddinExpress.MSO;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Threading;
using Sollavo.Util.BaseTypes;
using Sollavo.TalvelixClientCommon;
using Sollavo.TalvelixClientCommon.DataModel;
using Sollavo.TalvelixApiCommon;
using Sollavo.TalvelixApiCommon.DataModel;
using Sollavo.Util.Properties;
using Sollavo.TalvelixComAddin.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// Static helper class for the TALVELIX File Navigator Addin.
    /// </summary>
    public static class AddinHelper
    {
        #region Private Members

        /// <summary>
        /// Application name handed to RtdLogging when InitialiseLogging first creates the logger.
        /// </summary>
        private const string LOG_APP_NAME = "Navigator";
        /// <summary>
        /// Upper bound on the attempts Evaluate makes before it gives up and returns null.
        /// </summary>
        private const int MAX_RETRIES = 5;

        /// <summary>
        /// Worksheet names inside the hidden workbook; GetHiddenSheet creates a sheet with one of
        /// these names the first time it is asked for.
        /// </summary>
        private const string SEARCH_SHEET="TALVELIX_Search";
        private const string SUMMARY_SHEET = "TALVELIX_Summary";
        /// <summary>
        /// Title stamped on the workbook that HiddenWorkbook creates. IsHiddenWorkbook recognises
        /// that workbook only by this exact Title, so a workbook whose title has changed is not
        /// found and a new one is created.
        /// </summary>
        private const string HIDDEN_BOOK = "TALVELIX_HiddenBook";

        /// <summary>
        /// Key text that the rank helpers search for and insert. getUpdatedRankValue's regex and
        /// GetRankFromFormula match it ignoring case, while RANK_TYPE_PREFIX is matched
        /// case-sensitively.
        /// </summary>
        private const string RANK_PREFIX = "Rank=";
        private const string RANK_TYPE_PREFIX = "RankType=";

        /// <summary>
        /// Row and column (1, 1) on the Summary sheet, which Login fills with a dxsi formula and
        /// Logout clears.
        /// </summary>
        private static readonly int[] KEEPALIVE_CELL = { 1, 1 };

        public const string REFERENCE_CHAR = "=";

        // The colour given to a cell reference
        public static Color REFERENCE_COLOUR = Color.Blue;

        public static Brush REFERENCE_BRUSH = Brushes.Blue;


        // Global variables
        //hidden workbook and sheets
        private static SharedData m_sharedData = null;
        //culture
        private static System.Globalization.CultureInfo m_uiCulture=null;
        /// <summary>
        /// Thread culture in force before any swap. The static constructor sets it and
        /// RestoreOriginalUICulture puts it back; it is also the culture used to pick localised
        /// property and group names.
        /// </summary>
        private static System.Globalization.CultureInfo m_originalCulture = null;
        /// <summary>
        /// Depth of ApplySafeUICulture calls not yet matched by RestoreOriginalUICulture. Every
        /// caller shares this one counter under m_cultureLock.
        /// </summary>
        private static int m_cultureCount = 0;
        //the singleton instance of Logging
        private static RtdLogging m_logging = null;
        /// <summary>
        /// Guards both culture fields and the counter; each culture method holds it for its whole
        /// body.
        /// </summary>
        private static object m_cultureLock = new object();

        public const string METHOD_SL_GROUP=     "GroupData";
        public const string METHOD_IM_GROUP = "IMData";
        public const string METHOD_CLIENT = "ClientData";
        public const string METHOD_CLIENT_VARIANCE = "ClientVarianceData";
        public const string METHOD_EXCHANGE_RATES = "Rates";
        public const string METHOD_PUBLIC = "PublicData";
        public const string METHOD_ACOUNT_PERFORMANCE = "AccountPerformance";
        public const string METHOD_INTRADAY = "Intraday";
        public const string METHOD_PENDING = "Pending";

        public const string TOOLTIP_CELL_REFERENCE = "Use this button to capture a cell reference";

        #endregion

        /// <summary>
        /// Raised with a null sender and null arguments just before and just after
        /// GetCellRangeFromUser shows Excel's range input box.
        /// </summary>
        public static event EventHandler RangeBoxOpened;
        public static event EventHandler RangeBoxClosed;

        /// <summary>
        /// Captures the culture of the thread that first touches this type, so ApplySafeUICulture
        /// normally finds m_originalCulture already set.
        /// </summary>
        static AddinHelper()
        {
            m_originalCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }

        #region Properties

        /// <summary>
        /// Property to retrieve the Excel Application object.
        /// </summary>
        public static Excel._Application ExcelApp
        {
            get
            {
                // Looks up the add-in module through the Add-in Express current instance on each
                // call; nothing is cached here.
                return (AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule).ExcelApp;
            }
        }

        /// <summary>
        /// Property to retrieve the Addin module.
        /// </summary>
        public static AddinModule AddinModule
        {
            get
            {
                // Null when the current Add-in Express module is not an AddinModule, because of
                // the as cast.
                return AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule;
            }
        }

        /// <summary>
        /// Property to retrieve the hidden workbook. Created if it doesn't exist.
        /// </summary>
        public static Excel.Workbook HiddenWorkbook
        {
            get
            {
                // Scans every open workbook by Title. The first match wins, and the creation step
                // below is then skipped.
                Excel.Workbook retWb = null;
                //first look for our workbook
                foreach (Excel.Workbook wb in ExcelApp.Workbooks)
                {
                    if (IsHiddenWorkbook(wb))
                    {
                        retWb = wb;
                        break;
                    }
                }
                //create it if it doesn't exist
                if (retWb == null)
                {
                    // The culture switch and screen-updating switch wrap the creation so the new
                    // blank workbook does not flash on screen. ScreenUpdating is set back to true
                    // in finally whether or not creation worked, rather than to whatever it was
                    // before.
                    ApplySafeUICulture();

                    try
                    {
                        //switch off flickering
                        //NOTE: if is generally safe to assume that the UI will already be thread safe
                        ScreenUpdating = false;

                        try
                        {
                            // If Add throws, RaiseError reports it and null is returned. If a
                            // later step throws, the partly set-up workbook is returned.
                            retWb = ExcelApp.Workbooks.Add(string.Empty);
                            retWb.Title = HIDDEN_BOOK;

                            Excel.Window hWin = retWb.Windows[1];
                            // Window visibility follows the ShowHiddenSheets setting, so the
                            // hidden workbook can be made visible through configuration.
                            hWin.Visible = AddinConfig.Instance.ShowHiddenSheets;
                        }
                        catch (Exception ex)
                        {
                            RaiseError(ex);
                        }
                        finally
                        {
                            //make sure we restore screen updating
                            ScreenUpdating = true;
                        }
                    }
                    finally
                    {
                        RestoreOriginalUICulture();
                    }
                }

                return retWb;
            }
        }

        /// <summary>
        /// Returns true if the specified workbook is our hidden workbook
        /// </summary>
        public static bool IsHiddenWorkbook(Excel.Workbook wb)
        {
            // A null workbook or an empty Title gives false. The comparison is ordinal and
            // case-sensitive.
            if (wb != null && !string.IsNullOrEmpty(wb.Title) && wb.Title.Equals(HIDDEN_BOOK))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the application working directory without a trailing backslash.
        /// </summary>
        public static string AppPath
        {
            get
            {
                // CodeBase is a file URI; its local path is the add-in assembly. The result
                // is the folder holding the add-in assembly.
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                codeBase = new Uri(codeBase).LocalPath;

                FileInfo dllFile = new FileInfo(codeBase);

                return dllFile.Directory.FullName;
            }
        }



        /// <summary>
        /// Property to retrieve the hidden Summary sheet. Sheet shared by all the combos on a given form.
        /// </summary>
        public static Excel.Worksheet SummarySheet
        {
            get
            {
                // Goes through GetHiddenSheet, so reading this property can create both the hidden
                // workbook and the sheet in Excel.
                return GetHiddenSheet(SUMMARY_SHEET);
            }
        }

        /// <summary>
        /// Gets the hidden sheet used for searching.
        /// </summary>
        public static Excel.Worksheet SearchSheet
        {
            get
            {
                return GetHiddenSheet(SEARCH_SHEET);
            }
        }

        /// <summary>
        /// Gets or sets the shared data object.
        /// </summary>
        public static SharedData SharedData
        {
            // Assigning here replaces the object that every status property reads; Login and
            // Logout also overwrite it.
            get { return m_sharedData;}
            set { m_sharedData = value;}
        }

        /// <summary>
        /// Gets the client type for this installation.
        /// </summary>
        public static string ClientType
        {
            get
            {
                // Returns an empty string, not null, when no shared data exists yet.
                string clientType = string.Empty;

                if (SharedData != null)
                {
                    clientType = SharedData.ClientType;
                }

                return clientType;
            }
        }

        /// <summary>
        /// Indicates whether we are connected as an internal user.
        /// </summary>
        public static bool IsInternalUser
        {
            get
            {
                // Each status property returns false while SharedData is null. The internal-user
                // and emulation flags count only while logged in.
                return (SharedData != null && SharedData.IsLoggedIn && SharedData.IsInternalUser);
            }
        }

        /// <summary>
        /// Indicates whether emulation is active.
        /// </summary>
        public static bool IsEmulated
        {
            get
            {
                return (SharedData != null && SharedData.IsLoggedIn && SharedData.IsEmulated);
            }
        }

        /// <summary>
        /// Indicates whether we are logged in to a TALVELIX service.
        /// </summary>
        public static bool IsLoggedIn
        {
            get
            {
                return (SharedData != null && SharedData.IsLoggedIn);
            }
        }

        /// <summary>
        /// Indicates whether we are connected to a TALVELIX service.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                return (SharedData != null && SharedData.IsConnected);
            }
        }

        /// <summary>
        /// Indicates whether only API permissions apply.
        /// </summary>
        public static bool IsApiPermissionsOnly
        {
            get
            {
                return (SharedData != null && SharedData.IsApiPermissionsOnly);
            }
        }

        /// <summary>
        /// Property to indicate whether we have an active worksheet.
        /// </summary>
        public static bool ActiveSheetAvailable
        {
            get
            {
                // The culture is switched before Excel is touched and restored in finally, which
                // also runs on the early return of true.
                ApplySafeUICulture();

                Excel.Window app_window = null;
                Excel.Worksheet app_sheet = null;

                try
                {
                    app_window = ExcelApp.ActiveWindow;
                    // The as cast yields null when the active sheet is not a worksheet, such as a
                    // chart sheet. That case reports false, and so does any exception, which is
                    // only logged.
                    app_sheet = ExcelApp.ActiveSheet as Excel.Worksheet;
                    if (app_sheet != null)
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }
                finally
                {
                    RestoreOriginalUICulture();

                    if (app_sheet != null)
                    {
                        // Both COM references are released after the result is decided; the value
                        // returned is a bool, so nothing handed back depends on them.
                        if (System.Runtime.InteropServices.Marshal.IsComObject(app_sheet)) System.Runtime.InteropServices.Marshal.ReleaseComObject(app_sheet);
                    }

                    if (app_window != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(app_window)) System.Runtime.InteropServices.Marshal.ReleaseComObject(app_window);
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Property to retrieve the active sheet name in Excel.
        /// </summary>
        public static string ActiveSheetName
        {
            get
            {
                ApplySafeUICulture();

                Excel.Window app_window=null;
                Excel.Worksheet app_sheet=null;

                try
                {
                    app_window = ExcelApp.ActiveWindow;
                    app_sheet = ExcelApp.ActiveSheet as Excel.Worksheet;
                    if (app_sheet != null)
                    {
                        // The name is read before finally releases the sheet object. Null is
                        // returned when there is no active worksheet or when Excel throws; the
                        // exception is only logged.
                        return app_sheet.Name;
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }
                finally
                {
                    RestoreOriginalUICulture();

                    if (app_sheet != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(app_sheet)) System.Runtime.InteropServices.Marshal.ReleaseComObject(app_sheet);
                    }

                    if (app_window != null)
                    {
                        if (System.Runtime.InteropServices.Marshal.IsComObject(app_window)) System.Runtime.InteropServices.Marshal.ReleaseComObject(app_window);
                    }
                }

                return null;
            }
        }

        #endregion

        #region Culture Helper Methods

        /// <summary>
        /// Swaps to the culture being used by the UI at the time of the first call to this method.
        /// </summary>
        public static void ApplySafeUICulture()
        {
            // Each call increments m_cultureCount and switches the thread culture; only the
            // Restore that brings the count back to zero puts the original back. Example: Evaluate
            // applies (count 1), ActiveSheetAvailable applies (2) and then restores (1), and the
            // UI culture stays in place until Evaluate's own restore reaches 0.
            lock (m_cultureLock)
            {
                // Don't capture the original UI culture unless we are sure it has not already been swapped
                if (m_originalCulture == null)
                {
                    // In most cases this will now be redundant as the original culture will have been set
                    // in the static initialisation
                    m_originalCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                }

                // Store the UI culture on the first call only - assumes that a dynamic change
                // in the UI culture is not required as this would require a total overhaul of the code
                if (m_uiCulture == null)
                {
                    // The UI language ID is Excel's LCID for its interface language. It is turned
                    // into a CultureInfo once and reused for the rest of the session.
                    m_uiCulture = new System.Globalization.CultureInfo(ExcelApp.LanguageSettings.get_LanguageID(Office.MsoAppLanguageID.msoLanguageIDUI));

                    LogMessage(NSpring.Logging.Level.Info, "UI Culture set to: {0}", new object[] { m_uiCulture.EnglishName });
                    LogMessage(NSpring.Logging.Level.Info, "Original Culture detected as: {0}", new object[] { m_originalCulture.EnglishName });
                }

                // Set on every call, nested ones included, so the thread is in the UI culture
                // whichever caller arrived first.
                System.Threading.Thread.CurrentThread.CurrentCulture = m_uiCulture;

                ++m_cultureCount;
            }
        }

        /// <summary>
        /// Restores the original culture.
        /// </summary>
        public static void RestoreOriginalUICulture()
        {
            lock (m_cultureLock)
            {
                // Calls must be paired. A Restore without a matching Apply takes the count below
                // zero, and the original culture then does not return at the next balanced
                // Restore.
                --m_cultureCount;

                // Only reset the culture when we have no more threads applying the UI culture
                if (m_cultureCount == 0)
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = m_originalCulture;
                }
            }
        }

        /// <summary>
        /// Returns an A1-style address: B3 with both flags false, $B$3 with both true. A null range
        /// gives an empty string.
        /// </summary>
        public static string GetRangeAddress(Excel.Range range, bool rowAbsolute, bool colAbsolute)
        {
            ApplySafeUICulture();

            try
            {
                if (range == null)
                    return string.Empty;
                else
                    return range.get_Address(rowAbsolute, colAbsolute, Excel.XlReferenceStyle.xlA1, Type.Missing, Type.Missing);
            }
            finally
            {
                RestoreOriginalUICulture();
            }
        }

        public static void OpenWorkbook(string fileName)
        {
            AddinHelper.ApplySafeUICulture();

            try
            {
                // Opens the file with every optional Workbooks.Open argument left at Excel's
                // default. Exceptions propagate to the caller after the culture is restored.
                ExcelApp.Workbooks.Open(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                RestoreOriginalUICulture();
            }
        }

        /// <summary>
        /// Selects the given range. Any exception from Select yields false instead of propagating,
        /// and the culture is still restored.
        /// </summary>
        public static bool SelectCell(Excel.Range cell)
        {
            ApplySafeUICulture();

            try
            {
                cell.Select();
            }
            catch
            {
                return false;
            }
            finally
            {
                RestoreOriginalUICulture();
            }

            return true;
        }

        /// <summary>
        /// Selects a cell.
        /// </summary>
        /// <param name="activeSheet">The active sheet.</param>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <returns>True if the cell could be selected.</returns>
        public static bool SelectCell(Excel.Worksheet activeSheet, int row, int col)
        {
            // Returns false when looking up Cells[row, col] throws, for example for row 0 or a
            // column past the edge of the sheet.
            try
            {
                Excel.Range selCell = activeSheet.Cells[row, col] as Excel.Range;
                SelectCell(selCell);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes a value to the specified excel cell.
        /// </summary>
        /// <param name="cell">The target cell.</param>
        /// <param name="value">The value or formula text.</param>
        /// <returns>The result of the write.</returns>
        public static CellWriteResult WriteToCell(Excel.Range cell, object value)
        {
            return WriteToCell(cell, value, false);
        }

        /// <summary>
        /// Writes a value, or formula text starting with "=", into one cell while honouring the
        /// OverwriteExisting preference. Returns OK when the cell is written, OverwriteBlock when a
        /// non-empty cell would be replaced, and Fail when Excel throws.
        /// </summary>
        public static CellWriteResult WriteToCell(Excel.Range cell, object value, bool formatAsDate)
        {
            ApplySafeUICulture();

            try
            {
                // check if there is anything in the starting cell looking for "" (not null)
                string val = cell.Formula as string;

                // With no Preferences instance the overwrite check is skipped and the cell is
                // always written. A cell holding a constant also has non-empty Formula text, so
                // existing values block the write as well as existing formulas.
                if (Preferences.getInstance() != null && !Preferences.getInstance().OverwriteExisting && !string.IsNullOrEmpty(val))
                {
                    // the cell isn't blank so don't overwrite it
                    return CellWriteResult.OverwriteBlock;
                }


                // Value2 takes the raw value; Excel enters text that begins with "=" as a formula.
                cell.Value2 = value;

                // Dates get the dd-mmm-yyyy format. A DateTime value triggers it even when
                // formatAsDate is false.
                if ((formatAsDate || value is DateTime))
                {
                    cell.NumberFormat = "dd-mmm-yyyy";
                }
                else
                {
                    // May need to reset a date format (initially we are setting default to date)
                    string currentCellNumberFormat = cell.NumberFormat as string;

                    // Only a cell still carrying exactly this date format is reset to General, so
                    // formats the user chose survive a non-date write.
                    if (!string.IsNullOrEmpty(currentCellNumberFormat) && currentCellNumberFormat.Equals("dd-mmm-yyyy"))
                    {
                        cell.NumberFormat = "General";
                    }
                }

                return CellWriteResult.OK;
            }
            catch (Exception e)
            {
                // The value is logged inside its own try, so a failure while logging cannot stop
                // the exception from being logged and Fail from being returned.
                try
                {
                    LogMessage(NSpring.Logging.Level.Exception, "Error trying to write value: {0}", new object[] { value });
                }
                catch {}

                LogError(e);

                return CellWriteResult.Fail;
            }
            finally
            {
                RestoreOriginalUICulture();
            }
        }

        public static bool WriteToHiddenCell(Excel.Worksheet sheet, int[] coords, string value)
        {
            // coords holds the row then the column, as in KEEPALIVE_CELL. An array shorter than
            // two throws IndexOutOfRangeException here, outside any try.
            return WriteToHiddenCell(sheet, coords[0], coords[1], value);
        }
        /// <summary>
        /// Writes text or a formula into a sheet of the hidden workbook; null or empty text clears
        /// the cell instead. Reading HiddenWorkbook first makes sure that workbook exists, creating
        /// it if needed, before the sheet is touched. Any exception gives false.
        /// </summary>
        public static bool WriteToHiddenCell(Excel.Worksheet sheet, int row, int col, string value)
        {
            ApplySafeUICulture();

            Excel.Range cell=null;

            try
            {
                Excel.Workbook wb = HiddenWorkbook;
                if (wb!=null)
                {
                    cell = sheet.Cells[row, col] as Excel.Range;
                    if (string.IsNullOrEmpty(value))
                    {
                        cell.ClearContents();
                    }
                    else
                    {
                        cell.Value2 = value;
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                RestoreOriginalUICulture();
            }

            return true;
        }

        /// <summary>
        /// Writes one TALVELIX formula, or a series of them, starting at the active cell. Steps in
        /// order: an optional field-name cell; then exactly one of date range, modifier range,
        /// ranked block or single formula, chosen in that order of precedence; then, for
        /// multi-field groups, a jump of the selection to the next field's slot. Any result other
        /// than OK is returned at once.
        /// </summary>
        public static CellWriteResult WriteFormulaToCell(TalvelixFormulaParams formulaParams, Excel.Range dateRange, bool isDateValue)
        {
            ApplySafeUICulture();

            // These COM references are taken before the try. The inner finally releases them, and
            // it runs only when a worksheet is active.
            Excel.Window activeWindow = ExcelApp.ActiveWindow as Excel.Window;
            Excel.Worksheet activeSheet = ExcelApp.ActiveSheet as Excel.Worksheet;
            Excel.Range initialSelection = null;

            CellWriteResult retVal = CellWriteResult.OK;

            try
            {
                if (activeSheet != null)
                {
                    try
                    {
                        // Remembers the starting cell so that the multi-field move can return to
                        // its row or column.
                        initialSelection = activeSheet.Cells[activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column] as Excel.Range;

                        // Add a field name if required
                        if (formulaParams.ShowFieldNames)
                        {
                            // Step 1. Add the field name
                            retVal = WriteToCell(activeWindow.ActiveCell, formulaParams.FieldDisplayName);
                            if (retVal != CellWriteResult.OK)
                            {
                                return retVal;
                            }
                        }

                        // HorizontalOutput lays a field's values down a column (row + 1 at each
                        // step) and places successive fields side by side. Otherwise values run
                        // along a row and fields stack downwards.
                        if (Preferences.getInstance() != null && Preferences.getInstance().HorizontalOutput)
                        {
                            // Step 2. Move to the field value cell
                            if (formulaParams.ShowFieldNames)
                            {
                                // With field names on, the name sits in the start cell and the
                                // value goes one row below it.
                                SelectCell(activeSheet, activeWindow.ActiveCell.Row + 1, activeWindow.ActiveCell.Column);
                            }

                            if (dateRange != null)
                            {
                                retVal = WriteDateRange(true, dateRange, formulaParams, activeWindow, activeSheet, isDateValue);
                                if (retVal != CellWriteResult.OK)
                                {
                                    return retVal;
                                }
                            }
                            else if (formulaParams.HasModifierRange)
                            {
                                retVal = WriteModifierRange(true, formulaParams, activeWindow, activeSheet, isDateValue);
                                if (retVal != CellWriteResult.OK)
                                {
                                    return retVal;
                                }
                            }
                            else if (formulaParams.HasRankedRange)
                            {
                                retVal = WriteRankedRangeBlock(true, formulaParams, activeWindow, activeSheet, isDateValue);
                                if (retVal != CellWriteResult.OK)
                                {
                                    return retVal;
                                }
                            }
                            else
                            {
                                retVal = WriteToCell(activeWindow.ActiveCell, formulaParams.ToString(), isDateValue);
                                if (retVal != CellWriteResult.OK)
                                {
                                    return retVal;
                                }
                            }
                        }
                        else
                        {
                            // Step 2. Move to the field value cell
                            if (formulaParams.ShowFieldNames)
                            {
                                // In this layout the value goes one column to the right of the
                                // name cell.
                                SelectCell(activeSheet, activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column + 1);
                            }

                            if (dateRange != null)
                            {
                                retVal = WriteDateRange(false, dateRange, formulaParams, activeWindow, activeSheet, isDateValue);
                                if (retVal != CellWriteResult.OK)
                                {
                                    return retVal;
                                }
                            }
                            else if (formulaParams.HasModifierRange)
                            {
                                retVal = WriteModifierRange(false, formulaParams, activeWindow, activeSheet, isDateValue);
                                if (retVal != CellWriteResult.OK)
                                {
                                    return retVal;
                                }
                            }
                            else if (formulaParams.HasRankedRange)
                            {
                                retVal = WriteRankedRangeBlock(false, formulaParams, activeWindow, activeSheet, isDateValue);
                                if (retVal != CellWriteResult.OK)
                                {
                                    return retVal;
                                }
                            }
                            else
                            {
                                retVal = WriteToCell(activeWindow.ActiveCell, formulaParams.ToString(), isDateValue);
                                if (retVal != CellWriteResult.OK)
                                {
                                    return retVal;
                                }
                            }
                        }

                        // Step 4. Move to the cell at the end of a multi-field group
                        if (formulaParams.MultiField)
                        {
                            // Example with field names on, a single value and a start at B2.
                            // Horizontal: name in B2, value in B3, next field selected at C2.
                            // Vertical: name in B2, value in C2, next field at B3.
                            if (Preferences.getInstance() != null && Preferences.getInstance().HorizontalOutput)
                            {
                                SelectCell(activeSheet, initialSelection.Row, activeWindow.ActiveCell.Column + 1);
                            }
                            else
                            {
                                SelectCell(activeSheet, activeWindow.ActiveCell.Row + 1, initialSelection.Column);
                            }
                        }

                        // The inner finally releases the COM references after this return value is
                        // fixed.
                        return CellWriteResult.OK;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and fall through to the Fail return below. Cells
                        // already written stay in the sheet.
                        LogError(ex);
                    }
                    finally
                    {
                        if (initialSelection != null)
                        {
                            if (System.Runtime.InteropServices.Marshal.IsComObject(initialSelection)) System.Runtime.InteropServices.Marshal.ReleaseComObject(initialSelection);
                        }

                        if (activeSheet != null)
                        {
                            if (System.Runtime.InteropServices.Marshal.IsComObject(activeSheet)) System.Runtime.InteropServices.Marshal.ReleaseComObject(activeSheet);
                        }

                        if (activeWindow != null)
                        {
                            if (System.Runtime.InteropServices.Marshal.IsComObject(activeWindow)) System.Runtime.InteropServices.Marshal.ReleaseComObject(activeWindow);
                        }
                    }
                }

                // Reached when no worksheet is active or when an exception was caught above.
                return CellWriteResult.Fail;
            }
            finally
            {
                RestoreOriginalUICulture();
            }
        }

        /// <summary>
        /// Indicates whether Excel is currently in cell edit mode.
        /// </summary>
        public static bool IsEditing()
        {
            // Tests for edit mode by calling Goto with "###" whenever a worksheet is active. Only
            // an exception whose message starts with "Exception", ignoring case, counts as
            // editing; a null ExcelApp, no active sheet or any other outcome gives false.
            if (ExcelApp != null)
            {
                try
                {
                    if (ActiveSheetAvailable)
                    {
                        ExcelApp.Goto("###", Type.Missing);
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.StartsWith("Exception", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #region Date Range Methods

        /// <summary>
        /// Writes one formula per cell of dateRange. Each formula's StartDate points at that cell
        /// by relative address, and the selection moves down (horizontal) or right after each
        /// write. formulaParams is changed in place, so StartDate still holds the last cell's
        /// address afterwards. Writing stops at the first result that is not OK.
        /// </summary>
        private static CellWriteResult WriteDateRange(bool horizontal, Excel.Range dateRange, TalvelixFormulaParams formulaParams, Excel.Window activeWindow, Excel.Worksheet activeSheet, bool isDateValue)
        {
            CellWriteResult retVal = CellWriteResult.OK;

            foreach (Excel.Range dateCell in dateRange.Cells)
            {
                // Interrogate the range for the selection
                string dateAddress = GetRangeAddress(dateCell, false, false);

                formulaParams.StartDate = new TalvelixFormulaParam(dateAddress, false);
                retVal = WriteToCell(activeWindow.ActiveCell, formulaParams.ToString(), isDateValue);
                if (retVal != CellWriteResult.OK)
                {
                    return retVal;
                }

                // next cell selection
                if (horizontal)
                {
                    SelectCell(activeSheet, activeWindow.ActiveCell.Row + 1, activeWindow.ActiveCell.Column);
                }
                else
                {
                    SelectCell(activeSheet, activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column + 1);
                }
            }

            return retVal;
        }

        #endregion

        #region Modifier Range Methods

        /// <summary>
        /// Writes RankRangeSize formulas whose Modifier carries the ranks rankFrom to rankTo - 1.
        /// Example: a literal Rank of 3 and a size of 4 give ranks 3, 4, 5 and 6; a non-literal or
        /// null Rank starts at 0. Each pass clones the Modifier and restores it in finally, so
        /// every rank is derived from the original text rather than from the previous pass.
        /// </summary>
        private static CellWriteResult WriteModifierRange(bool horizontal, TalvelixFormulaParams formulaParams, Excel.Window activeWindow, Excel.Worksheet activeSheet, bool isDateValue)
        {
            CellWriteResult retVal = CellWriteResult.OK;
            int rankFrom = (formulaParams.Rank != null && formulaParams.Rank.IsLiteral ? Convert.ToInt32(formulaParams.Rank.Value) : 0);
            // RankRangeSize.Value goes through Convert.ToInt32, so a non-numeric value throws
            // FormatException here.
            int rankTo = rankFrom + Convert.ToInt32(formulaParams.RankRangeSize.Value);

            for (int rank = rankFrom; rank < rankTo; rank++)
            {
                TalvelixFormulaParam origModifier = formulaParams.Modifier.Clone();

                // Update the rank value
                try
                {
                    // The IsLiteral flag of the Rank, not of the Modifier, chooses between
                    // replacing digits and appending "+ rank"; see getUpdatedModifierValue.
                    formulaParams.Modifier.Value = getUpdatedModifierValue(formulaParams.Modifier.Value, rank, formulaParams.Rank.IsLiteral);

                    retVal = WriteToCell(activeWindow.ActiveCell, formulaParams.ToString(), isDateValue);
                }
                finally
                {
                    formulaParams.Modifier = origModifier;
                }

                if (retVal != CellWriteResult.OK)
                {
                    return retVal;
                }

                // next cell selection
                if (horizontal)
                {
                    SelectCell(activeSheet, activeWindow.ActiveCell.Row + 1, activeWindow.ActiveCell.Column);
                }
                else
                {
                    SelectCell(activeSheet, activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column + 1);
                }
            }

            return retVal;
        }

        #endregion

        #region Rank Range Methods

        /// <summary>
        /// Builds every ranked formula in memory and writes them all in a single Value2 assignment
        /// to a block starting at the active cell. The block is n rows by 1 column when horizontal
        /// and 1 row by n columns otherwise, where n = rankTo - rankFrom. The selection is not
        /// moved, and nothing is written if any cell in the block is non-empty while overwriting is
        /// off.
        /// </summary>
        private static CellWriteResult WriteRankedRangeBlock(bool horizontal, TalvelixFormulaParams formulaParams, Excel.Window activeWindow, Excel.Worksheet activeSheet, bool isDateValue)
        {
            int rankFrom = (formulaParams.Rank != null && formulaParams.Rank.IsLiteral ? Convert.ToInt32(formulaParams.Rank.Value) : 0);
            int rankTo = rankFrom + Convert.ToInt32(formulaParams.RankRangeSize.Value);

            // getUpdatedRankValue rewrites the Identifier text and literal flag in place, so both
            // are saved here and put back after each rank.
            string origIdentifier = formulaParams.Identifier.Value;
            bool origIsLiteral = formulaParams.Identifier.IsLiteral;

            Excel.Range origSelection = activeWindow.ActiveCell;

            object[,] formulae = null;

            if (horizontal)
            {
                // Create a 1 column, multi row range
                formulae = new object[rankTo - rankFrom, 1];
            }
            else
            {
                // Create a 1 row, multi column range
                formulae = new object[1, rankTo - rankFrom];
            }

            // Populate the formulae
            for (int rank = rankFrom; rank < rankTo; rank++)
            {
                // Example: Identifier ABC with ranks 0 to 2 produces ABC;Rank=0, ABC;Rank=1 and
                // ABC;Rank=2 in consecutive cells.
                getUpdatedRankValue(ref formulaParams, rank);

                if (horizontal)
                {
                    formulae[rank - rankFrom, 0] = formulaParams.ToString();
                }
                else
                {
                    formulae[0, rank - rankFrom] = formulaParams.ToString();
                }

                // Restore the original identifier ready for the next iteration
                formulaParams.Identifier.Value = origIdentifier;
                formulaParams.Identifier.IsLiteral = origIsLiteral;
            }

            // Push the formulae to a range
            Excel.Range rng = null;

            Excel.Range beginRange = origSelection.Cells[1, 1] as Excel.Range;
            // Far corner of the block. For n = 3 starting at B3, horizontal gives B3:B5 and
            // vertical gives B3:D3.
            Excel.Range endRange = (horizontal ? origSelection.Cells[1 + (rankTo-rankFrom-1), 1] : origSelection.Cells[1, 1 + (rankTo-rankFrom-1)]) as Excel.Range;
            rng = activeSheet.get_Range(beginRange, endRange);

            // Evaluate if we are overwriting existing data
            double numExistingCells = ExcelApp.WorksheetFunction.CountA(rng);

            if (Preferences.getInstance() != null && !Preferences.getInstance().OverwriteExisting && numExistingCells>0)
            {
                return CellWriteResult.OverwriteBlock;
            }

            // The formula text is a string, so only isDateValue can select the date format;
            // otherwise the whole block is set to General.
            string cellFormat = getCellFormat(isDateValue, formulaParams.ToString());
            if (!string.IsNullOrEmpty(cellFormat))
            {
                rng.NumberFormat = cellFormat;
            }

            // Assigning a 2-D object array to Value2 fills the block in one COM call, and each
            // string starting with "=" becomes a formula.
            rng.Value2 = formulae;

            return CellWriteResult.OK;
        }

        private static CellWriteResult WriteRankedRange(bool horizontal, TalvelixFormulaParams formulaParams, Excel.Window activeWindow, Excel.Worksheet activeSheet, bool isDateValue)
        {
            CellWriteResult retVal = CellWriteResult.OK;
            int rankFrom = (formulaParams.Rank != null && formulaParams.Rank.IsLiteral ? Convert.ToInt32(formulaParams.Rank.Value) : 0);
            int rankTo = rankFrom + Convert.ToInt32(formulaParams.RankRangeSize.Value);

            string origIdentifier = formulaParams.Identifier.Value;
            bool origIsLiteral = formulaParams.Identifier.IsLiteral;

            for (int rank = rankFrom; rank < rankTo; rank++)
            {
                getUpdatedRankValue(ref formulaParams, rank);

                retVal = WriteToCell(activeWindow.ActiveCell, formulaParams.ToString(), isDateValue);
                if (retVal != CellWriteResult.OK)
                {
                    return retVal;
                }

                // next cell selection
                if (horizontal)
                {
                    SelectCell(activeSheet, activeWindow.ActiveCell.Row + 1, activeWindow.ActiveCell.Column);
                }
                else
                {
                    SelectCell(activeSheet, activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column + 1);
                }

                // Restore the original identifier ready for the next iteration
                formulaParams.Identifier.Value = origIdentifier;
                formulaParams.Identifier.IsLiteral = origIsLiteral;
            }

            return retVal;
        }

        /// <summary>
        /// Returns dd-mmm-yyyy for dates and General for everything else; the result is never null
        /// or empty.
        /// </summary>
        private static string getCellFormat(bool formatAsDate, object value)
        {
            string cellFormat = null;

            if (formatAsDate || value is DateTime)
            {
                cellFormat = "dd-mmm-yyyy";
            }
            else
            {
                cellFormat = "General";
            }

            return cellFormat;
        }

        /// <summary>
        /// Rewrites formulaParams.Identifier so that it asks for the given rank. One of three
        /// rewrites is used, depending on what the text already holds. Callers save and restore
        /// Identifier.Value and IsLiteral around each call.
        /// </summary>
        private static void getUpdatedRankValue(ref TalvelixFormulaParams formulaParams, int rank)
        {
            // Check if we have an embedded rank Value
            string rankReg = RANK_PREFIX + "([0-9]+)";
            string rankEmbedded = RANK_PREFIX +"\"&";
            #region Update/Add the Rank Value
            // standard embedded rank value
            if (Regex.IsMatch(formulaParams.Identifier.Value, rankReg, RegexOptions.IgnoreCase))
            {
                // First case, a literal rank: every "Rank=<digits>" is replaced, ignoring case.
                // Example: ABC;Rank=1 with rank 5 becomes ABC;Rank=5.
                formulaParams.Identifier.Value = Regex.Replace(formulaParams.Identifier.Value, rankReg, string.Format("Rank={0}", rank), RegexOptions.IgnoreCase);
            }
            else if (formulaParams.Identifier.Value.Contains(rankEmbedded))
            {
                // embedded range with addition of added value
                int rankStart = formulaParams.Identifier.Value.IndexOf(rankEmbedded);
                // Second case, the rank is an Excel expression concatenated after Rank="&. rankEnd
                // is the next & after it, where the expression ends. Example: "X;Rank="&B1&";Y"
                // with rank 2 becomes "X;Rank="&B1+2&";Y".
                int rankEnd = formulaParams.Identifier.Value.IndexOf("&", rankStart + rankEmbedded.Length);

                // have we got a string parameter after this reference
                if (rankEnd < 0)
                {
                    // we need to amend the formula to make it a valid reference
                    if (formulaParams.Identifier.IsLiteral)
                    {
                        // add an opening quote at the start
                        formulaParams.Identifier.Value = string.Format("\"{0}", formulaParams.Identifier.Value);
                        // When no & follows, the expression runs to the end of the text. A literal
                        // identifier is then given an opening quote and marked non-literal.
                        formulaParams.Identifier.IsLiteral = false;
                    }

                    // there are no more formula parameters after the rank reference
                    rankEnd = formulaParams.Identifier.Value.Length;
                }

                // Rank 0 leaves the expression unchanged; higher ranks insert "+rank" right after
                // it.
                if (rank > 0)
                {
                        // insert the value with our rank
                        formulaParams.Identifier.Value = string.Format("{0}+{1}{2}", formulaParams.Identifier.Value.Substring(0, rankEnd), rank, formulaParams.Identifier.Value.Substring(rankEnd));
                
                }
            }
            else
            {
                // Add a new rank value to the value parameter
                string newVal = formulaParams.Identifier.Value;

                // Third case, no rank present yet: ";Rank=<rank>" is appended, inside the trailing
                // quote when there is one. Example: rank 2 turns "ABC" into "ABC;Rank=2" and
                // unquoted ABC into ABC;Rank=2.
                if (newVal.EndsWith("\""))
                {
                    // add the value inside the quotes
                    newVal = string.Format("{0};Rank={1}\"", newVal.Substring(0, newVal.Length - 1), rank);
                }
                else
                {
                    // add it after the value
                    newVal = string.Format("{0};Rank={1}", newVal, rank);
                }

                formulaParams.Identifier.Value = newVal;
            }
            #endregion
        }

        /// <summary>
        /// For a literal, every run of digits is replaced by the rank: Top10 with rank 3 becomes
        /// Top3, and 1-10 becomes 3-3. Literal text without digits comes back unchanged. Otherwise
        /// " + rank" is appended when rank &gt; 0, so B1 with rank 2 gives "B1 + 2", and rank 0
        /// leaves the text as it is.
        /// </summary>
        private static string getUpdatedModifierValue(string modifier, int rank, bool isLiteral)
        {
            string retVal = modifier;

            // Check if we have an embedded modifier Value
            string modifierLit = "([0-9]+)";

            if (isLiteral)
            {
                if (Regex.IsMatch(modifier, modifierLit, RegexOptions.IgnoreCase))
                {
                    retVal = Regex.Replace(modifier, modifierLit, rank.ToString(), RegexOptions.IgnoreCase);
                }
            }
            else
            {
                if (rank > 0)
                {
                    // Add the rank onto the modifier
                    retVal = string.Format("{0} + {1}", modifier, rank);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the text between "Rank=" (found ignoring case) and the next semicolon or the end
        /// of the string, with double quotes removed. Example: ABC;Rank=5;X gives 5. Returns null
        /// when there is no Rank= key; a null formula throws.
        /// </summary>
        public static string GetRankFromFormula(string formula)
        {
            string rank = null;

            int rankStart = formula.IndexOf(RANK_PREFIX, StringComparison.OrdinalIgnoreCase);

            if (rankStart >= 0)
            {
                int rankEnd = formula.IndexOf(";", rankStart);
                rank = formula.Substring(rankStart + RANK_PREFIX.Length, (rankEnd > 0 ? rankEnd : formula.Length) - (rankStart + RANK_PREFIX.Length)).Replace("\"", string.Empty);
            }

            return rank;
        }

        /// <summary>
        /// Same extraction for "RankType=", but case-sensitive and without removing quotes, so a
        /// value at the end of a quoted string keeps its closing quote. Example: A;RankType=Top;B
        /// gives Top.
        /// </summary>
        public static string GetRankTypeFromFormula(string formula)
        {
            string rankType = null;

            // Get the RankType value if present
            if (formula.Contains(RANK_TYPE_PREFIX))
            {
                int rankTypeStart = formula.IndexOf(RANK_TYPE_PREFIX);
                int rankTypeEnd = formula.IndexOf(";", rankTypeStart);
                rankType = formula.Substring(rankTypeStart + RANK_TYPE_PREFIX.Length, (rankTypeEnd > 0 ? rankTypeEnd : formula.Length) - (rankTypeStart + RANK_TYPE_PREFIX.Length));
            }

            return rankType;
        }

        #endregion

        /// <summary>
        /// Fills a series of weekday dates, latest first, starting at the active cell, and returns
        /// the written range, or null if nothing could be written. The date window comes from
        /// DateRange.getToDateRange, anchored on the LatestDataDate system value. Dates run down a
        /// column under HorizontalOutput and along a row otherwise, and the selection ends on the
        /// next field's slot.
        /// </summary>
        public static Excel.Range WriteDateRange(TalvelixFormulaParams formulaParams)
        {
            ApplySafeUICulture();

            Excel.Window activeWindow = null;
            Excel.Worksheet activeSheet = null;

            Excel.Range firstCell = null;
            Excel.Range lastFormulaCell = null;
            Excel.Range firstCellSelection = null;
            Excel.Range lastCell = null;

            try
            {
                activeWindow = AddinHelper.ExcelApp.ActiveWindow;
                activeSheet = AddinHelper.ExcelApp.ActiveSheet as Excel.Worksheet;

                if (activeSheet != null && formulaParams.DateRange != null)
                {
                    try
                    {
                        firstCellSelection = activeSheet.Cells[activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column] as Excel.Range;

                        // dxsi returns LatestDataDate as an OLE Automation date number. A null or
                        // non-numeric result makes the cast throw; the catch below absorbs it,
                        // firstCell stays null and the method returns null.
                        DateTime latestDate = DateTime.FromOADate((double)EvaluateSysInfo("LatestDataDate"));
                        DateRange range = formulaParams.DateRange.getToDateRange(latestDate, false);

                        try
                        {
                            // A field name occupies the start cell, so the first date goes one
                            // step further along the output direction.
                            if (formulaParams.ShowFieldNames)
                            {
                                if (Preferences.getInstance() != null && Preferences.getInstance().HorizontalOutput)
                                {
                                    SelectCell(activeSheet, firstCellSelection.Row + 1, firstCellSelection.Column);
                                }
                                else
                                {
                                    SelectCell(activeSheet, firstCellSelection.Row, firstCellSelection.Column + 1);
                                }
                            }
                        }
                        catch { }

                        #region Walk the date range from latest to oldest
                        // firstCell is the first date cell, after any field-name step. range.To is
                        // the latest date in the window.
                        firstCell = activeSheet.Cells[activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column] as Excel.Range;
                        DateTime current = range.To;
                        // Walks one calendar day at a time from range.To back to range.From
                        // inclusive. Saturdays and Sundays leave res as Fail, so they write
                        // nothing and do not move the selection.
                        while (current >= range.From)
                        {
                            CellWriteResult res = CellWriteResult.Fail;

                            if (current.DayOfWeek != DayOfWeek.Saturday && current.DayOfWeek != DayOfWeek.Sunday)
                            {
                                // AbsoluteDates writes fixed DateTime values; otherwise the cells
                                // hold formulas that Excel recalculates.
                                if (formulaParams.AbsoluteDates)
                                {
                                    res = AddinHelper.WriteToCell(activeWindow.ActiveCell, current);
                                }
                                else
                                {
                                    if (current == range.To)
                                    {
                                        // The latest-date cell reads LatestDataDate live, and
                                        // lastCell remembers it as the reference for the next
                                        // formula.
                                        res = AddinHelper.WriteToCell(activeWindow.ActiveCell, "=dxsi(\"LatestDataDate\")", true);
                                        lastCell = firstCell;
                                    }
                                    else
                                    {
                                        string lastAddress = AddinHelper.GetRangeAddress(lastCell, false, false);

                                        // Each later cell steps back one working day from the cell
                                        // before it. WEEKDAY = 2 is Monday in Excel's default
                                        // numbering, so a Monday goes back 3 days to Friday and
                                        // any other day goes back 1.
                                        res = AddinHelper.WriteToCell(activeWindow.ActiveCell, string.Format("=IF(WEEKDAY({0})=2,{0}-3,{0}-1)", lastAddress), true);
                                    }
                                }

                                if (res != CellWriteResult.OK)
                                {
                                    // A blocked or failed write ends the series; cells already
                                    // written stay.
                                    break;
                                }

                                // Tracks the last cell actually written, so the returned range
                                // ends there.
                                lastFormulaCell = activeSheet.Cells[activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column] as Excel.Range;
                            }

                            current = current.AddDays(-1);

                            if (res == CellWriteResult.OK)
                            {
                                // lastCell follows the active cell after each successful write, so
                                // the next formula refers to it.
                                lastCell = activeWindow.ActiveCell;
                            }

                            // The selection moves only when another date remains, so after the
                            // loop the active cell is the last date cell. A failed move also ends
                            // the loop.
                            if (res == CellWriteResult.OK && current >= range.From)
                            {
                                try
                                {
                                    if (Preferences.getInstance() != null && Preferences.getInstance().HorizontalOutput)
                                    {
                                        if (!SelectCell(activeSheet, activeWindow.ActiveCell.Row + 1, activeWindow.ActiveCell.Column))
                                            break;
                                    }
                                    else
                                    {
                                        if (!SelectCell(activeSheet, activeWindow.ActiveCell.Row, activeWindow.ActiveCell.Column + 1))
                                            break;
                                    }
                                }
                                catch
                                {
                                    break;
                                }
                            }
                        }
                        #endregion

                        // With no date written, the returned range collapses to the first cell.
                        if (lastFormulaCell == null && firstCell != null)
                        {
                            lastFormulaCell = firstCell;
                        }

                        // Restore the first selected cell
                        SelectCell(firstCellSelection);

                        // Leaves the selection beside the start cell, to the right under
                        // HorizontalOutput and below it otherwise, ready for the next field. The
                        // dates themselves extend in the other direction.
                        try
                        {
                            // Move to the cell after the last selected data cell
                            if (Preferences.getInstance() != null && Preferences.getInstance().HorizontalOutput)
                            {
                                SelectCell(activeSheet, firstCellSelection.Row, firstCellSelection.Column + 1);
                            }
                            else
                            {
                                SelectCell(activeSheet, firstCellSelection.Row + 1, firstCellSelection.Column);
                            }
                        }
                        catch { }
                    }
                    catch { }

                    // Example: To on a Wednesday and From on the previous Friday writes Wednesday,
                    // Tuesday, Monday and Friday, four cells, and the returned range spans all
                    // four.
                    if (firstCell != null && lastFormulaCell != null)
                    {
                        // return the entire range
                        return activeSheet.get_Range(firstCell, lastFormulaCell);
                    }
                }
            }
            catch (Exception e)
            {
                AddinHelper.LogError(e);
            }
            finally
            {
                RestoreOriginalUICulture();

                // The working COM references are released after the returned Range is built; the
                // Range handed back is not among them.
                if (firstCellSelection != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(firstCellSelection)) System.Runtime.InteropServices.Marshal.ReleaseComObject(firstCellSelection);
                }

                if (lastCell != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(lastCell)) System.Runtime.InteropServices.Marshal.ReleaseComObject(lastCell);
                }

                if (firstCell != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(firstCell)) System.Runtime.InteropServices.Marshal.ReleaseComObject(firstCell);
                }

                if (lastFormulaCell != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(lastFormulaCell)) System.Runtime.InteropServices.Marshal.ReleaseComObject(lastFormulaCell);
                }

                if (activeSheet != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(activeSheet)) System.Runtime.InteropServices.Marshal.ReleaseComObject(activeSheet);
                }

                if (activeWindow != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(activeWindow)) System.Runtime.InteropServices.Marshal.ReleaseComObject(activeWindow);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the cell's displayed Text, formatted as Excel shows it, from a sheet of the
        /// hidden workbook. Null when the hidden workbook cannot be obtained or anything throws.
        /// </summary>
        public static string ReadFromHiddenCell(Excel.Worksheet sheet, int row, int col)
        {
            ApplySafeUICulture();

            try
            {
                Excel.Workbook wb = HiddenWorkbook;
                if (wb != null)
                {
                    return ((Excel.Range)sheet.Cells[row, col]).Text as string;
                }
            }
            catch {}
            finally
            {
                RestoreOriginalUICulture();
            }

            return null;
        }

        #endregion

        #region ExcelApp Methods

        /// <summary>
        /// Sets the value of the ScreenUpdating setting of the active application.
        /// </summary>
        public static bool ScreenUpdating
        {
            // Like the other Excel calls here, the write is wrapped in the culture switch; when
            // nested inside another wrapped helper it only moves the counter.
            set
            {
                ApplySafeUICulture();

                try
                {
                    ExcelApp.ScreenUpdating = value;
                }
                finally
                {
                    RestoreOriginalUICulture();
                }
            }
        }

        /// <summary>
        /// Evaluates a formula in the active workbook
        /// </summary>
        /// <param name="formula">the formula</param>
        /// <returns>the results</returns>
        public static Object Evaluate(string formula)
        {
            bool done = false;
            int retries = 0;

            // A null or empty formula returns null without touching Excel or the culture.
            if (!string.IsNullOrEmpty(formula))
            {
                // Ensure the UI culture is set
                ApplySafeUICulture();

                // must have an active worksheet to evaluate a formula
                // so check to see if there is one and create one if not
                if (!ActiveSheetAvailable)
                {
                    ExcelApp.Workbooks.Add(string.Empty);
                }

                try
                {
                    // After an exception is logged at Debug, the next attempt starts at once. The
                    // first success returns, and after MAX_RETRIES (5) failures the loop ends and
                    // null is returned.
                    while (!done && retries < MAX_RETRIES)
                    {
                        try
                        {
                            object results = ExcelApp.Evaluate(formula);

                            return results;
                        }
                        catch (Exception ex)
                        {
                            AddinHelper.LogMessage(NSpring.Logging.Level.Debug, ex.ToString());
                            retries++;
                        }
                    }
                }
                finally
                {
                    // Runs for the early return inside the loop as well as after the retries run
                    // out.
                    RestoreOriginalUICulture();
                }
            }

            return null;
        }

        /// <summary>
        /// Calls a system information function from the Dxeval library.
        /// </summary>
        /// <param name="parameter">the function name</param>
        /// <returns>the results</returns>
        public static Object EvaluateSysInfo(string parameter)
        {
            // Example: the parameter LatestDataDate becomes =dxsi("LatestDataDate"). The parameter
            // is placed inside the quotes unchanged.
            string formula = string.Format("=dxsi(\"{0}\")", parameter);

            return AddinHelper.Evaluate(formula);
        }

        /// <summary>
        /// Calls a system information function from the Dxeval library and parses
        /// the result into a locale compatible date string.
        /// </summary>
        /// <param name="parameter">the function name</param>
        /// <returns>the results</returns>
        public static Object EvaluateSysInfoDate(string parameter)
        {
            string formula = string.Format("=dxsi(\"{0}\")", parameter);

            // Only a string result is converted. A numeric or other result becomes null through
            // the as cast, and null is returned.
            string dateString = AddinHelper.Evaluate(formula) as string;
            if (!string.IsNullOrEmpty(dateString))
            {
                return AddinHelper.DateToLocal(dateString);
            }

            return dateString;
        }

        /// <summary>
        /// Re-expresses a date string written in Excel's UI culture in the original thread culture;
        /// for example, a month-first string becomes day-first when the original culture is
        /// day-first. The input comes back unchanged if either culture is still unknown, if both
        /// are the same object, or if parsing fails.
        /// </summary>
        public static string DateToLocal(string dateString)
        {
            if (m_originalCulture!=null && m_uiCulture!=null && m_originalCulture!=m_uiCulture)
            {
                try
                {
                    DateTime dt = DateTime.Parse(dateString, m_uiCulture.DateTimeFormat);
                    // ToString with a DateTimeFormatInfo uses its general date and time pattern,
                    // so the output includes a time part.
                    return dt.ToString(m_originalCulture.DateTimeFormat);
                }
                catch
                {
                }
            }

            return dateString;
        }

        #endregion

        /// <summary>
        /// Logs in to the TALVELIX web service.
        /// </summary>
        public static bool Login()
        {
            // Triggers dxlogin through Evaluate, then reloads SharedData with DeserializeFromXml
            // up to five times, half a second apart (about 2.5 seconds at most), until it reports
            // logged in.
            try
            {
                AddinHelper.Evaluate("=dxlogin()");

                // wait for login
                for (int i = 0; (m_sharedData == null || !m_sharedData.IsLoggedIn) && i < 5; i++)
                {
                    m_sharedData = SharedData.DeserializeFromXml();
                    Thread.Sleep(500);
                }

                // On success the keepalive formula goes into cell (1, 1) of the Summary sheet,
                // creating the hidden workbook and sheet if needed.
                if (m_sharedData != null && m_sharedData.IsLoggedIn)
                {
                    // keep DLINK alive
                    AddinHelper.WriteToHiddenCell(AddinHelper.SummarySheet, AddinHelper.KEEPALIVE_CELL, "=dxsi(\"userName\")");

                    AddinHelper.LogMessage(NSpring.Logging.Level.Info, "Logged in: {0}", new object[] { m_sharedData.UserName });
                    AddinHelper.LogMessage(NSpring.Logging.Level.Info, "Client type: {0}", new object[] { m_sharedData.ClientType });
                }

                // true means no exception was thrown. Whether the user is logged in is read from
                // IsLoggedIn afterwards.
                return true;
            }
            catch (Exception ex)
            {
                // Login errors are logged and shown to the user; Logout below swallows its errors
                // silently.
                RaiseError(ex);
            }

            return false;
        }

        /// <summary>
        /// Logs out of the TALVELIX web service.
        /// </summary>
        public static bool Logout()
        {
            try
            {
                // log out of the data link service
                AddinHelper.Evaluate("=dxlogout()");

                // wait for logout
                for (int i = 0; m_sharedData != null && m_sharedData.IsLoggedIn && i < 3; i++)
                {
                    // Reloads up to three times while the data still reports logged in. With no
                    // shared data the loop does not run.
                    m_sharedData = SharedData.DeserializeFromXml();
                    Thread.Sleep(500);
                }

                if (m_sharedData == null || !m_sharedData.IsLoggedIn)
                {
                    // Clearing the keepalive cell removes the dxsi formula written at login.
                    AddinHelper.WriteToHiddenCell(AddinHelper.SummarySheet, AddinHelper.KEEPALIVE_CELL, string.Empty);
                    AddinHelper.LogMessage(NSpring.Logging.Level.Info, "Logged out");
                }

                return true;
            }
            catch {}

            return false;
        }

        public static void Refresh()
        {
            // refresh the DLINK data
            try
            {
                // Errors from the refresh are ignored, and the caller gets no result either way.
                AddinHelper.Evaluate("=dxrefresh()");
            }
            catch { }
        }

        /// <summary>
        /// Decides whether a property may be shown. Not connected or not logged in gives false. An
        /// empty Category checks only the blank permission and skips the deprecated and hidden
        /// filter. Otherwise the comma-separated categories are tried in turn and the first one
        /// that passes wins; for example, Category A,B with A denied and B granted gives true.
        /// </summary>
        public static bool IsPermitted(ApiMethodDefinition method, ApiProperty prop)
        {
            bool permitted = true;

            if (SharedData == null || !SharedData.IsConnected || !SharedData.IsLoggedIn)
            {
                return false;
            }


            string[] categs = null;
            if (string.IsNullOrEmpty(prop.Category))
            {
                return SharedData.hasPermission(string.Empty);
            }

            categs = prop.Category.Split(',');

            foreach (string categ in categs)
            {
                permitted = SharedData.hasPermission(categ);

                // Only non-internal users are filtered: for them a deprecated or hidden property
                // is refused whatever its category, while internal users still see it.
                if (permitted && !IsInternalUser && (prop.Deprecated || (prop.Hidden.HasValue && (bool)prop.Hidden)))
                {
                    permitted = false;
                }

                if (permitted)
                {
                    break;
                }
            }

            return permitted;
        }

        /// <summary>
        /// Returns the localised display name for a property.
        /// </summary>
        public static string GetPropertyDisplayName(ApiProperty prop)
        {
            // Lookups use m_originalCulture, the culture captured before any swap, not Excel's UI
            // culture. A null property gives null, and a missing or empty localised name falls
            // back to ShortDisplayName.
            string name = null;

            if (prop != null)
            {
                if (prop.ExternalNames != null)
                {
                    ExternalName cultureName = prop.ExternalNames.Find(m_originalCulture);
                    if (cultureName != null)
                    {
                        name = cultureName.DisplayName;
                    }
                }

                // No localised names -  use the short display name from the API
                if (string.IsNullOrEmpty(name))
                {
                    name = prop.ShortDisplayName;
                }
            }

            return name;
        }

        /// <summary>
        /// Returns the localised name for a property.
        /// </summary>
        public static string GetPropertyName(ApiProperty prop)
        {
            // Same lookup as GetPropertyDisplayName, but it takes the localised Name and falls
            // back to the property's Name.
            string name = null;

            if (prop != null)
            {
                if (prop.ExternalNames != null)
                {
                    ExternalName cultureName = prop.ExternalNames.Find(m_originalCulture);
                    if (cultureName != null)
                    {
                        name = cultureName.Name;
                    }
                }

                // No localised names -  use the standard name from the API
                if (string.IsNullOrEmpty(name))
                {
                    name = prop.Name;
                }
            }

            return name;
        }

        /// <summary>
        /// Returns the localised name for a property group.
        /// </summary>
        public static string GetGroupDisplayName(PropertyGroup group)
        {
            // Uses the group's localised Name, not its DisplayName, and falls back to
            // group.DisplayName. Any exception is logged and whatever was found so far is
            // returned.
            string grpName = null;

            try
            {
                if (group != null)
                {
                    if (group.ExternalNames != null)
            {
                        ExternalName cultureName = group.ExternalNames.Find(m_originalCulture);
                if (cultureName != null)
                {
                            grpName = cultureName.Name;
                        }
                    }

                    if (string.IsNullOrEmpty(grpName))
                    {
                        grpName = group.DisplayName;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }

            return grpName;
        }

        /// <summary>
        /// Returns the localised display name for a rank maximum.
        /// </summary>
        public static string GetRankMaximumDisplayName(RankMaximum rankMaximum)
        {
            // Same pattern for a rank maximum: the localised Name, else DisplayName. A null input
            // gives null.
            string name = null;

            if (rankMaximum != null)
            {
                if (rankMaximum.ExternalNames != null)
                {
                    ExternalName cultureName = rankMaximum.ExternalNames.Find(m_originalCulture);
                    if (cultureName != null)
                    {
                        name = cultureName.Name;
                    }
                }

                if (string.IsNullOrEmpty(name))
                {
                    name = rankMaximum.DisplayName;
                }
            }

            return name;
        }

        /// <summary>
        /// Indicates whether we can view target fields for the specified method
        /// </summary>
        public static bool CanViewFields(string methodName)
        {
            // The method name is looked up in the field configuration; an unknown name yields null
            // and therefore false.
            ApiMethodDefinition metDef = FieldConfig.getInstance(false).MethodDefinitions.findDataDefinitionSet(methodName);

            return CanViewFields(metDef);
        }

        /// <summary>
        /// Indicates whether we can view target fields for the specified method
        /// </summary>
        public static bool CanViewFields(ApiMethodDefinition method)
        {
            // Returns true as soon as any property in any data definition passes IsPermitted. A
            // null method, or one with no permitted property, gives false.
            if (method != null)
            {
                foreach (ApiDataDefinition dataDef in method.DataDefinitions)
                {
                    foreach (ApiProperty prop in dataDef.Properties.Values)
                    {
                        if (IsPermitted(method, prop))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Lists the method definitions, in the configuration's order, that are not hidden and have
        /// at least one permitted field. Methods whose Namespace contains "Client" are left out
        /// unless the shared data grants client data visibility.
        /// </summary>
        public static List<ApiMethodDefinition> GetPermissionedMethodDefinitions()
        {
            List<ApiMethodDefinition> methods = new List<ApiMethodDefinition>();

            foreach (ApiMethodDefinition method in FieldConfig.getInstance(false).MethodDefinitions.Values)
            {
                if (method.Namespace.Contains("Client") && !SharedData.HasClientDataVisibility)
                {
                    continue;
                }

                if (!method.Hidden.Value && CanViewFields(method))
                {
                    methods.Add(method);
                }
            }

            return methods;
        }

        public static ApiMethodDefinition GetMethodDefinition(string methodName)
        {
            // No permission check happens here; the definition is returned even when the user may
            // not see any of its fields.
            return FieldConfig.getInstance(false).MethodDefinitions.findDataDefinitionSet(methodName);
        }

        #region General Helper Methods

        /// <summary>
        /// Logs the specified error and displays it to the user.
        /// </summary>
        public static void RaiseError(Exception ex)
        {
            RaiseError(ex, false);
        }

        /// <summary>
        /// Logs the exception, then shows either a plain message box or the EmailForm dialog,
        /// depending on the UseAdvancedEmail preference; forceStandardMsgBox always picks the
        /// message box. Everything sits inside a catch-all, so this call never throws.
        /// </summary>
        public static void RaiseError(Exception ex, bool forceStandardMsgBox)
        {
            try
            {
                LogError(ex);

                if (forceStandardMsgBox || !Preferences.getInstance().UseAdvancedEmail)
                {
                    MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    EmailForm ef = new EmailForm(ex);
                    ef.ShowDialog(WindowWrapper.FromCurrentProcess);
                }
            }
            catch {}
        }

        /// <summary>
        /// These wrappers pass the Logger to RtdLogging; the first call may create it.
        /// </summary>
        public static void LogError(Exception ex)
        {
            RtdLogging.LogError(Logger, ex);
        }

        public static void LogMessage(NSpring.Logging.Level logLevel, string format, params object[] args)
        {
            RtdLogging.LogMessage(Logger, logLevel, format, args);
        }

        public static void LogMessage(NSpring.Logging.Level logLevel, string message)
        {
            RtdLogging.LogMessage(Logger, logLevel, message);
        }

        public static void LogMessage(string message)
        {
            LogMessage(NSpring.Logging.Level.Info, message);
        }


        #region Logging Methods

        /// <summary>
        /// Creates the logger on first access. If initialisation throws, the field stays null and
        /// the next access tries again.
        /// </summary>
        public static RtdLogging Logger
        {
            get
            {
                if (m_logging == null)
                {
                    InitialiseLogging();
                }

                return m_logging;
            }
        }

        /// <summary>
        /// Loads the local configuration before creating the logger, which takes its folder from
        /// AddinConfig. Errors are swallowed, leaving m_logging unset.
        /// </summary>
        public static void InitialiseLogging()
        {
            // Initialise the config
            try
            {
                RtdLocalConfig.init();
                m_logging = new RtdLogging(LOG_APP_NAME, AddinConfig.Instance.LogDirectoryName);

                bool isLoggingEnabled = AddinHelper.Logger.LoggingEnabled;
            }
            catch { }
        }

        /// <summary>
        /// Closes the logger if one was created; the field keeps the closed instance.
        /// </summary>
        public static void FinaliseLogging()
        {
            if (m_logging != null)
            {
                m_logging.Close();
            }
        }

        #endregion Logging Methods

        #endregion

        #region User Input Methods

        public static string GetCellRangeFromUser()
        {
            return GetCellRangeFromUser(null, null);
        }

        /// <summary>
        /// Asks the user to pick cells through Excel's InputBox and returns the address as plain
        /// text, such as A1:B2 on the active sheet or 'My Sheet'!A1 on another sheet. Returns null
        /// on cancel or error; an error is shown through RaiseError.
        /// </summary>
        public static string GetCellRangeFromUser(string title, string prompt)
        {
            ApplySafeUICulture();

            // Type 8 asks Excel's InputBox for a cell reference, so the result is a Range, or
            // false when the user cancels.
            const int CELL_INPUT = 8;
            string retVal = null;

            try
            {
                if (string.IsNullOrEmpty(title))
                {
                    title = "Select Cell";
                }

                if (string.IsNullOrEmpty(prompt))
                {
                    prompt = "Please select a cell";
                }

                if (RangeBoxOpened != null)
                {
                    RangeBoxOpened(null, null);
                }

                object rangeRet = null;
                try
                {
                    // Excel shows the box modally. Closed is raised in finally, so listeners hear
                    // it even if the box throws.
                    rangeRet = (object)ExcelApp.InputBox(prompt, title, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, CELL_INPUT);
                }
                finally
                {
                    if (RangeBoxClosed != null)
                    {
                        RangeBoxClosed(null, null);
                    }
                }

                Excel.Range rng = rangeRet as Excel.Range;
                if (rng != null)
                {
                    // Interrogate the range for the selection
                    retVal = rng.get_Address(Type.Missing, Type.Missing, Excel.XlReferenceStyle.xlA1, true, Type.Missing);
                    // Example: picking A1:B2 on sheet Data gives the external address
                    // [Book1]Data!$A$1:$B$2; removing the $ signs, the quotes and the leading
                    // [workbook] part leaves Data!A1:B2.
                    retVal = retVal.Replace("$", string.Empty);
                    retVal = retVal.Replace("'", string.Empty);
                    retVal = Regex.Replace(retVal, @"^\[.*\]", string.Empty);

                    // Strip of the worksheet reference if it is the active worksheet
                    string sheetName = ActiveSheetName;
                    // The sheet part is everything before the first "!". When it matches the
                    // active sheet, ignoring case, the prefix is dropped, so Data!A1:B2 becomes
                    // A1:B2.
                    if (!string.IsNullOrEmpty(sheetName))
                    {
                        int pos = retVal.IndexOf('!', 0);
                        string sheetTest = retVal.Substring(0, pos);

                        if (!string.IsNullOrEmpty(sheetTest) && sheetTest.Equals(sheetName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            retVal = retVal.Replace(sheetName + "!", string.Empty);
                        }
                        else if (Regex.IsMatch(sheetTest, @"^[0-9]|[^A-Za-z0-9_]"))
                        {
                            // Sheet names with spaces, symbols or a leading digit get their quotes
                            // back, e.g. My Sheet!A1 becomes 'My Sheet'!A1, so the text stays a
                            // valid reference.
                            retVal = string.Format("'{0}'{1}", sheetTest, retVal.Substring(pos));
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }

            // Reached on both the success path and the error path, since the catch above handles
            // every exception.
            RestoreOriginalUICulture();

            return retVal;
        }

        #endregion

        /// <summary>
        /// Gets the specified hidden sheet.
        /// </summary>
        private static Excel.Worksheet GetHiddenSheet(string name)
        {
            // Returns the named sheet of the hidden workbook, creating the workbook or the sheet
            // when either is missing. Returns null when the workbook cannot be obtained.
            try
            {
                ApplySafeUICulture();

                // First see if we have the workbook
                Excel.Workbook wb = HiddenWorkbook;

                if (wb != null)
                {
                    Excel.Worksheet sheet = null;
                    try
                    {
                        // Indexing Worksheets by a name that does not exist throws. That case is
                        // logged at Debug and treated as a missing sheet.
                        sheet = wb.Worksheets[name] as Excel.Worksheet;
                    }
                    catch (Exception ex)
                    {
                        LogMessage(NSpring.Logging.Level.Debug, ex.ToString());
                    }

                    if (sheet == null)
                    {
                        return CreateHiddenSheet(name);
                    }

                    return sheet;
                }
            }
            finally
            {
                RestoreOriginalUICulture();
            }

            return null;
        }

        /// <summary>
        /// Creates a new hidden worksheet.
        /// </summary>
        private static Excel.Worksheet CreateHiddenSheet(string name)
        {
            // Adds a worksheet to the hidden workbook and names it. If naming throws, RaiseError
            // reports it and the sheet is returned under Excel's default name; null is returned
            // when the workbook is unavailable or Add fails.
            ApplySafeUICulture();

            Excel.Workbook wb = HiddenWorkbook;

            Excel.Sheets xlSheets = null;
            Excel.Worksheet retSheet = null;

            try
            {
                if (wb != null)
                {
                    xlSheets = wb.Worksheets;

                    // Create it at the end
                    retSheet = xlSheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing) as Excel.Worksheet;
                    retSheet.Name = name;

                    AddinHelper.LogMessage(NSpring.Logging.Level.Debug, "Hidden worksheet created as {0}", new object[] { name });
                }
            }
            catch (Exception ex)
            {
                RaiseError(ex);
            }
            finally
            {
                // Only the Sheets collection is released; the new worksheet is handed to the
                // caller.
                if (xlSheets != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(xlSheets)) System.Runtime.InteropServices.Marshal.ReleaseComObject(xlSheets);
                    xlSheets = null;
                }

                RestoreOriginalUICulture();
            }

            return retSheet;
        }



        #region Event Handlers

        private static void excel_WorkbookBeforeClose(Excel.Workbook closingWb, ref bool Cancel)
        {
        }

        private static void wb_BeforeClose(ref bool Cancel)
        {
		
		    foreach (Excel.Workbook wb in ExcelApp.Workbooks)
		    {
			    if (IsHiddenWorkbook(wb))
			    {
				    break;
			    }
		    }
	    }
	    

        #endregion
    }
}
