// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.ComponentModel;
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>Forwards the Excel application events to the add-in once the module is connected.</summary>
    public class ADXExcelAppEvents : Component
    {
        private Excel.AppEvents_Event m_source;

        /// <summary>
        /// Only these three Excel application events are forwarded in this stub, while the Add-in
        /// Express component also exposes many other Excel application events.
        /// </summary>
        public event ADXExcelSheet_EventHandler SheetSelectionChange;
        public event ADXHostActiveObject_EventHandler SheetCalculate;
        public event ADXHostBeforeAction_EventHandler WorkbookBeforeClose;

        public ADXExcelAppEvents(IContainer container)
        {
            container.Add(this);
        }

        internal void Connect(Excel.AppEvents_Event source)
        {
            if (source == null)
            {
                return;
            }
            m_source = source;
            m_source.SheetSelectionChange += OnSheetSelectionChange;
            m_source.SheetCalculate += OnSheetCalculate;
            m_source.WorkbookBeforeClose += OnWorkbookBeforeClose;
        }

        internal void Disconnect()
        {
            if (m_source != null)
            {
                m_source.SheetSelectionChange -= OnSheetSelectionChange;
                m_source.SheetCalculate -= OnSheetCalculate;
                m_source.WorkbookBeforeClose -= OnWorkbookBeforeClose;
                m_source = null;
            }
        }

        private void OnSheetSelectionChange(object sheet, Excel.Range target)
        {
            ADXExcelSheet_EventHandler handler = SheetSelectionChange;
            if (handler != null)
            {
                handler(this, sheet, target);
            }
        }

        private void OnSheetCalculate(object sheet)
        {
            ADXHostActiveObject_EventHandler handler = SheetCalculate;
            if (handler != null)
            {
                handler(this, sheet);
            }
        }

        private void OnWorkbookBeforeClose(Excel.Workbook workbook, ref bool cancel)
        {
            ADXHostBeforeAction_EventHandler handler = WorkbookBeforeClose;
            if (handler != null)
            {
                ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(workbook, cancel);
                handler(this, e);
                cancel = e.Cancel;
            }
        }
    }
}
