using System;
using System.Windows.Forms;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// The button beside an input that switches it between its own controls and a cell reference. A click opens a
    /// menu: ControlsMenuText (use the controls) or "Cell reference..." (asks for a cell in Excel; the address is
    /// raised with CellReferenceChanged). ModeChanged follows each change of CellReferenceMode.
    /// </summary>
    public class ReferenceButton : Button
    {
        private const string REFERENCE_MENU_TEXT = "Cell reference...";

        private bool m_cellReferenceMode;
        private string m_controlsMenuText = "Value";
        private ContextMenuStrip m_menu;
        private ToolStripMenuItem m_controlsItem;
        private ToolStripMenuItem m_referenceItem;

        public event EventHandler ModeChanged;
        public event EventHandler<StringEventArgs> CellReferenceChanged;

        public ReferenceButton()
        {
            m_controlsItem = new ToolStripMenuItem(m_controlsMenuText, null, delegate { CellReferenceMode = false; });
            m_referenceItem = new ToolStripMenuItem(REFERENCE_MENU_TEXT, null, delegate { PickCellReference(); });
            m_menu = new ContextMenuStrip();
            m_menu.Items.Add(m_controlsItem);
            m_menu.Items.Add(m_referenceItem);
            UseVisualStyleBackColor = true;
            updateText();
        }

        public string CellRefBoxPrompt { get; set; }

        public string CellRefBoxTitle { get; set; }

        /// <summary>
        /// The menu text of the choice that uses the input's own controls (e.g. "Calendar").
        /// </summary>
        public string ControlsMenuText
        {
            get { return m_controlsMenuText; }
            set
            {
                m_controlsMenuText = value;
                m_controlsItem.Text = value;
            }
        }

        public bool CellReferenceMode
        {
            get { return m_cellReferenceMode; }
            set
            {
                if (m_cellReferenceMode != value)
                {
                    m_cellReferenceMode = value;
                    updateText();
                    if (ModeChanged != null)
                    {
                        ModeChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Asks for a cell in Excel; a cell chosen switches to reference mode and raises CellReferenceChanged.
        /// </summary>
        public void PickCellReference()
        {
            string reference = AddinHelper.GetCellRangeFromUser(CellRefBoxTitle, CellRefBoxPrompt);
            if (!string.IsNullOrEmpty(reference))
            {
                CellReferenceMode = true;
                if (CellReferenceChanged != null)
                {
                    CellReferenceChanged(this, new StringEventArgs(reference));
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            m_controlsItem.Checked = !m_cellReferenceMode;
            m_referenceItem.Checked = m_cellReferenceMode;
            m_menu.Show(this, 0, Height);
        }

        private void updateText()
        {
            Text = m_cellReferenceMode ? "=A1" : "...";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_menu.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
