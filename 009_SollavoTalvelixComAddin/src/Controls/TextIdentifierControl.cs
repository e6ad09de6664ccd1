/*
 * Pairs a text box with a ReferenceButton, so an identifier is either typed or taken from a picked
 * cell, which is written into the box as "=" plus the address. The text itself carries the mode: a
 * leading "=" colours it blue, and leaving reference mode clears such text. Every text change,
 * typed or set in code, is raised again as IdentifierTextChanged. Identifier and Text read and
 * write the same box and store null as an empty string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// A free-text identifier box with a ReferenceButton; a cell reference is shown (and read) as "=A1".
    /// </summary>
    public class TextIdentifierControl : UserControl
    {
        private TextBox m_text;
        private ReferenceButton m_button;

        public event EventHandler IdentifierTextChanged;

        public TextIdentifierControl()
        {
            m_text = new TextBox();
            m_button = new ReferenceButton();
            m_button.Dock = DockStyle.Right;
            m_button.Width = 41;
            m_button.ControlsMenuText = "Text";
            // Writing the box raises its TextChanged, so a picked cell also turns the text blue
            // and raises IdentifierTextChanged.
            m_button.CellReferenceChanged += delegate(object sender, StringEventArgs e) { m_text.Text = "=" + e.Value; };
            m_button.ModeChanged += delegate
            {
                // Only text still starting with "=" is dropped when switching back to text mode;
                // text the user has edited away from a reference stays.
                if (!m_button.CellReferenceMode && m_text.Text.StartsWith("="))
                {
                    m_text.Text = string.Empty;
                }
            };
            m_text.Dock = DockStyle.Fill;
            m_text.TextChanged += delegate
            {
                m_text.ForeColor = m_text.Text.StartsWith("=") ? Color.Blue : SystemColors.WindowText;
                if (IdentifierTextChanged != null)
                {
                    IdentifierTextChanged(this, EventArgs.Empty);
                }
            };
            Controls.Add(m_text);
            Controls.Add(m_button);
            Size = new Size(276, 22);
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

        public string Identifier
        {
            get { return m_text.Text; }
            set { m_text.Text = value ?? string.Empty; }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return m_text.Text; }
            set { m_text.Text = value ?? string.Empty; }
        }
    }
}
