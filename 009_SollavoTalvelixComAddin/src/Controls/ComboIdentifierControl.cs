/*
 * Wraps an editable ComboBox and a ReferenceButton in one control and re-raises the combo's text,
 * selection and Enter-key events as its own, with the control itself as sender. A cell picked
 * through the button is written into the combo text as "=" plus the reference, which runs the same
 * TextChanged handler as typing, so both paths colour the text and raise IdentifierTextChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// An identifier box: an editable combo holding the identifiers used before (TalvelixFormulaParam items) and a
    /// ReferenceButton; a cell reference is shown as "=A1". Enter raises IdentifierSubmitted.
    /// </summary>
    public class ComboIdentifierControl : UserControl
    {
        private ComboBox m_combo;
        private ReferenceButton m_button;

        public event EventHandler IdentifierSubmitted;
        public event EventHandler IdentifierTextChanged;
        public event EventHandler SelectedValueChanged;

        public ComboIdentifierControl()
        {
            m_combo = new ComboBox();
            m_button = new ReferenceButton();
            m_button.Dock = DockStyle.Right;
            m_button.Width = 41;
            m_button.ControlsMenuText = "Identifier";
            // Picking cell A1 sets the text to "=A1", which then runs the TextChanged handler
            // below.
            m_button.CellReferenceChanged += delegate(object sender, StringEventArgs e) { m_combo.Text = "=" + e.Value; };
            m_combo.Dock = DockStyle.Fill;
            m_combo.TextChanged += delegate
            {
                // Any text starting with "=", typed or from the button, is shown blue as a cell
                // reference; other text gets the normal window colour back.
                m_combo.ForeColor = m_combo.Text.StartsWith("=") ? Color.Blue : SystemColors.WindowText;
                if (IdentifierTextChanged != null)
                {
                    IdentifierTextChanged(this, EventArgs.Empty);
                }
            };
            m_combo.SelectedValueChanged += delegate
            {
                if (SelectedValueChanged != null)
                {
                    SelectedValueChanged(this, EventArgs.Empty);
                }
            };
            m_combo.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                // Handled and SuppressKeyPress keep Enter from also going on to the combo, so
                // submitting is all Enter does.
                if (e.KeyCode == Keys.Enter)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    SubmitIdentifier();
                }
            };
            // The last control added is docked first, so the button takes the right edge and the
            // combo fills the rest; swapping these two calls changes that layout.
            Controls.Add(m_combo);
            Controls.Add(m_button);
            Size = new Size(258, 21);
        }

        public string CellRefBoxPrompt
        {
            get { return m_button.CellRefBoxPrompt; }
            set { m_button.CellRefBoxPrompt = value; }
        }

        public string CellRefBoxTitle
        {
            get { return m_button.CellRefBoxTitle; }
            set { m_button.CellRefBoxTitle = value; }
        }

        public string DisplayMember
        {
            get { return m_combo.DisplayMember; }
            set { m_combo.DisplayMember = value; }
        }

        /// <summary>
        /// The identifier typed or chosen ("=A1" for a cell reference).
        /// </summary>
        public string Identifier
        {
            get { return m_combo.Text; }
            // Null becomes "" here and in Text, and a changed value raises IdentifierTextChanged
            // through the combo's TextChanged.
            set { m_combo.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Browsable(true) shows Text in the designer, where UserControl hides it.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get { return m_combo.Text; }
            set { m_combo.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Hidden keeps the designer from writing the items into generated code, so items are added
        /// in code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ComboBox.ObjectCollection Items
        {
            get { return m_combo.Items; }
        }

        public int SelectedIndex
        {
            get { return m_combo.SelectedIndex; }
            set { m_combo.SelectedIndex = value; }
        }

        public object SelectedItem
        {
            get { return m_combo.SelectedItem; }
            set { m_combo.SelectedItem = value; }
        }

        public void SetFocus()
        {
            m_combo.Focus();
        }

        /// <summary>
        /// What Enter in the box does: raises IdentifierSubmitted.
        /// </summary>
        public void SubmitIdentifier()
        {
            if (IdentifierSubmitted != null)
            {
                IdentifierSubmitted(this, EventArgs.Empty);
            }
        }
    }
}
