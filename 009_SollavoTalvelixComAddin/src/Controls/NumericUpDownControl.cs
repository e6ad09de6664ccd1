/*
 * Puts a NumericUpDown and a TextBox in the same docked space and shows only one of them, chosen
 * by the ReferenceButton's CellReferenceMode. The button's ModeChanged event reruns updateMode,
 * and a cell picked through the button is written into the text box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// A number stepper that can take its value from a cell instead: a NumericUpDown, a reference box and a
    /// ReferenceButton that switches between them.
    /// </summary>
    public class NumericUpDownControl : UserControl
    {
        private NumericUpDown m_number;
        private TextBox m_reference;
        private ReferenceButton m_button;

        public NumericUpDownControl()
        {
            m_number = new NumericUpDown();
            m_reference = new TextBox();
            m_button = new ReferenceButton();

            m_button.Dock = DockStyle.Right;
            m_button.Width = 41;
            m_button.ControlsMenuText = "Number";
            m_button.CellRefBoxTitle = "Select Cell";
            m_button.CellRefBoxPrompt = "Please select a cell which contains a number";
            m_button.ModeChanged += delegate { updateMode(); };
            m_button.CellReferenceChanged += delegate(object sender, StringEventArgs e) { m_reference.Text = e.Value; };
            m_number.Dock = DockStyle.Fill;
            m_reference.Dock = DockStyle.Fill;
            m_reference.ForeColor = Color.Blue;

            // Both boxes fill the area the button leaves at the right (the last control added is
            // docked first); visibility alone decides which one is seen.
            Controls.Add(m_number);
            Controls.Add(m_reference);
            Controls.Add(m_button);
            Size = new Size(121, 22);
            // Runs once here so visibility matches the button's mode before any ModeChanged.
            updateMode();
        }

        public decimal Maximum
        {
            get { return m_number.Maximum; }
            set { m_number.Maximum = value; }
        }

        public decimal Minimum
        {
            get { return m_number.Minimum; }
            set { m_number.Minimum = value; }
        }

        /// <summary>
        /// The number (kept within Minimum..Maximum); setting it leaves reference mode.
        /// </summary>
        public decimal Value
        {
            get { return m_number.Value; }
            set
            {
                // NumericUpDown.Value throws for a number outside Minimum..Maximum, so the value
                // is clamped first: with range 0..100, 150 becomes 100 and -5 becomes 0.
                m_number.Value = Math.Max(m_number.Minimum, Math.Min(m_number.Maximum, value));
                m_button.CellReferenceMode = false;
            }
        }

        /// <summary>
        /// The cell reference; a non-empty one switches to reference mode.
        /// </summary>
        public string CellReference
        {
            get { return m_reference.Text; }
            set
            {
                m_reference.Text = value ?? string.Empty;
                // Null or "" turns reference mode off; "B2" turns it on with B2 in the box.
                m_button.CellReferenceMode = !string.IsNullOrEmpty(value);
            }
        }

        public bool CellReferenceMode
        {
            get { return m_button.CellReferenceMode; }
        }

        private void updateMode()
        {
            // Exactly one of the two boxes is visible at a time.
            m_number.Visible = !m_button.CellReferenceMode;
            m_reference.Visible = m_button.CellReferenceMode;
        }
    }
}
