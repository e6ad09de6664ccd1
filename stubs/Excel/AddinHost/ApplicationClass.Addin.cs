// Excel stand-in, add-in part (h009): the application members an add-in calls, its events, and the add-ins it has loaded.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ExcelStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public partial class ApplicationClass
    {
        private Form m_mainWindow;
        private bool m_visible = true;
        private bool m_screenUpdating = true;
        private Microsoft.Office.Core.LanguageSettingsClass m_languageSettings;
        private AddinLoader m_addins;
        private static ApplicationClass s_current;

        public event AppEvents_SheetSelectionChangeEventHandler SheetSelectionChange;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;

        /// <summary>The main window (set by the window when it is created).</summary>
        internal Form MainWindow
        {
            get { return m_mainWindow; }
            set { m_mainWindow = value; s_current = this; }
        }

        /// <summary>The application of the main window (for formulas evaluated outside a cell).</summary>
        internal static ApplicationClass Current
        {
            get { return s_current; }
        }

        /// <summary>The COM add-ins and XLL modules loaded into this application.</summary>
        internal AddinLoader Addins
        {
            get
            {
                if (m_addins == null)
                {
                    m_addins = new AddinLoader(this);
                }
                return m_addins;
            }
        }

        /// <summary>Whether a cell of the window is being edited (Goto then fails as in Excel).</summary>
        internal bool CellEditMode { get; set; }

        public int Hwnd
        {
            get { return m_mainWindow == null ? 0 : m_mainWindow.Handle.ToInt32(); }
        }

        public Window ActiveWindow
        {
            get
            {
                WorkbookClass workbook = ActiveWorkbook as WorkbookClass;
                return workbook == null ? null : workbook.Window;
            }
        }

        public _Application Application
        {
            get { return this; }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; }
        }

        public bool ScreenUpdating
        {
            get { return m_screenUpdating; }
            set { m_screenUpdating = value; }
        }

        public string Version
        {
            get { return "16.0"; }
        }

        public Microsoft.Office.Core.LanguageSettings LanguageSettings
        {
            get
            {
                if (m_languageSettings == null)
                {
                    m_languageSettings = new Microsoft.Office.Core.LanguageSettingsClass();
                }
                return m_languageSettings;
            }
        }

        /// <summary>Evaluates a formula as a cell of the active sheet would (RTD answers its current value; a date is a serial number).</summary>
        public object Evaluate(object Name)
        {
            string expression = Convert.ToString(Name, CultureInfo.InvariantCulture).Trim();
            if (expression.StartsWith("="))
            {
                expression = expression.Substring(1);
            }
            s_current = this;
            // evaluated as a cell of the active sheet that is not on the grid; its RTD topics live only for this call
            Cell evaluation = new Cell((WorksheetClass)ActiveSheet, 0, 0);
            evaluation.Formula = "=" + expression;
            try
            {
                // as Value2, a date comes back as its serial number
                object value = FormulaEvaluator.EvaluateCell(evaluation);
                return value is DateTime ? ((DateTime)value).ToOADate() : value;
            }
            catch (FormulaException ex)
            {
                return ex.Message;
            }
            finally
            {
                RtdHost.ReleaseEvaluation(evaluation);
            }
        }

        /// <summary>Selects the cell at Reference (A1 or Sheet!A1 of the active workbook).</summary>
        public void Goto(object Reference, object Scroll)
        {
            if (CellEditMode)
            {
                throw new COMException("Exception from HRESULT: 0x800AC472");
            }
            string address = Convert.ToString(Reference, CultureInfo.InvariantCulture);
            Worksheet sheet = (Worksheet)ActiveSheet;
            int bang = address.LastIndexOf('!');
            if (bang >= 0)
            {
                sheet = (Worksheet)ActiveWorkbook.Worksheets[address.Substring(0, bang).Trim('\'')];
                address = address.Substring(bang + 1);
            }
            int row, column;
            if (sheet == null || !CellReference.TryParse(address.Replace("$", string.Empty), out row, out column))
            {
                throw new ArgumentException("Reference is not valid.");
            }
            ((WorkbookClass)ActiveWorkbook).Window.Select((WorksheetClass)sheet, row, column);
        }

        /// <summary>Asks for a value; Type 8 returns the Range typed (an address), false when cancelled.</summary>
        public object InputBox(string Prompt, object Title, object Default, object Left, object Top, object HelpFile, object HelpContextID, object Type)
        {
            string text = RangeInputBox.Ask(m_mainWindow, Prompt, Title as string ?? "Input", Default as string);
            if (text == null)
            {
                return false;
            }
            if (Convert.ToInt32(Type is System.Reflection.Missing ? 2 : Type) == 8)
            {
                try
                {
                    return ((Worksheet)ActiveSheet).get_Range(text.Replace("$", string.Empty), System.Type.Missing);
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            return text;
        }

        public bool RegisterXLL(string Filename)
        {
            return Addins.RegisterXll(Filename);
        }

        internal void OnSheetSelectionChange(Worksheet sheet, Range target)
        {
            AppEvents_SheetSelectionChangeEventHandler handler = SheetSelectionChange;
            if (handler != null)
            {
                handler(sheet, target);
            }
        }

        /// <summary>Raises WorkbookBeforeClose; false when a handler cancelled the close.</summary>
        internal bool OnWorkbookBeforeClose(Workbook workbook)
        {
            bool cancel = false;
            AppEvents_WorkbookBeforeCloseEventHandler handler = WorkbookBeforeClose;
            if (handler != null)
            {
                handler(workbook, ref cancel);
            }
            return !cancel;
        }
    }
}
