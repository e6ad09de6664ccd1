/*
 * Shows a fixed-size, topmost dialog with a message, one or two buttons and a checkbox that lets
 * the user stop the message from appearing again. The constructor fills in the text and caption
 * and stores the message id and button set. It then sizes the form from an estimate of the text's
 * row count and relabels or hides the buttons to match the button set. Each click handler turns
 * the pressed button into a DialogResult for the current button set and then calls save. When the
 * checkbox is ticked, save records the message id together with that result in the shared
 * preferences.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sollavo.TalvelixClientCommon.DataModel;

namespace Sollavo.TalvelixClientCommon.Forms
{
    public class SuppressableMessageBox : Form
    {
        #region Constants
        /// <summary>
        /// ROW_CHARACTER_COUNT and ROW_HEIGHT estimate the label's wrapped row count and pixel
        /// height in resizeForm, and FORM_HEIGHT_OFFSET is added to that label height to give the
        /// whole form's Height.
        /// </summary>
        private const int ROW_CHARACTER_COUNT = 64;
        private const int ROW_HEIGHT = 13;
        private const int FORM_HEIGHT_OFFSET = 75;
        /// <summary>
        /// TXT_ASK labels the checkbox when there is a choice of answers, and TXT_SHOW labels it
        /// when OK is the only button.
        /// </summary>
        private const String TXT_ASK = "Don't ask me this again";
        private const String TXT_SHOW = "Don't show me this again";
        #endregion

        #region Fields
        private IContainer components;
        /// <summary>
        /// Identifies the message that may be suppressed
        ///  (not shown) in the future
        /// </summary>
        private Sollavo.TalvelixClientCommon.DataModel.MessageHelper.SuppressableMessages m_message;
        /// <summary>
        /// Chooses which buttons toggleButtons shows and how both click handlers map a press to a
        /// DialogResult.
        /// </summary>
        private SuppressableMessageBoxButtons m_buttons;
        private CheckBox chkSuppress;
        private Button btnTwo;
        private Button btnOne;
        private Label lblMessage;
        #endregion

        #region Constructor
        public SuppressableMessageBox(String messageText, String caption, Sollavo.TalvelixClientCommon.DataModel.MessageHelper.SuppressableMessages message,SuppressableMessageBoxButtons buttons)
        {
            InitializeComponent();
            lblMessage.Text = messageText;
            Text = caption;
            m_message = message;
            m_buttons = buttons;
            // Sizing and button setup run only after the label text and m_buttons are set, because
            // both read them.
            resizeForm();
            toggleButtons();
        }
        #endregion
        
        #region Button Click Events

        /// <summary>
        /// btnOne is visible only for OKCancel and YesNo, so the switch has no OK case. save runs
        /// after DialogResult is set because it stores that value, and any exception it throws is
        /// shown in a message box under the form's caption.
        /// </summary>
        private void btnOne_Click(object sender, EventArgs e)
        {
            try
            {
                switch (m_buttons)
                {
                    case SuppressableMessageBoxButtons.OKCancel:
                        DialogResult = DialogResult.OK;
                        break;
                    case SuppressableMessageBoxButtons.YesNo:
                        DialogResult = DialogResult.Yes;
                        break;
                }
                save();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text);
            }
        }

        /// <summary>
        /// In OK mode btnTwo is the only visible button and its designer DialogResult is Cancel, so
        /// the OK case sets the result explicitly before save records it.
        /// </summary>
        private void btnTwo_Click(object sender, EventArgs e)
        {
            switch (m_buttons)
            {
                case SuppressableMessageBoxButtons.OK:
                    DialogResult = DialogResult.OK;
                    break;
                case SuppressableMessageBoxButtons.OKCancel:
                    DialogResult = DialogResult.Cancel;
                    break;
                case SuppressableMessageBoxButtons.YesNo:
                    DialogResult = DialogResult.No;
                    break;
            }
            save();
        }

        #endregion

        #region Form Adjustments
        /// <summary>
        /// Estimates one row per 64 characters (integer division), one more per "\n\n", plus two.
        /// For example, a 150-character text with one "\n\n" gives 2 + 1 + 2 = 5 rows, a label
        /// height of 65 pixels and a form Height of 140. The label is anchored on all four sides,
        /// so it grows with the form.
        /// </summary>
        private void resizeForm()
        {
            int rowCount = lblMessage.Text.Length / ROW_CHARACTER_COUNT;
            rowCount += System.Text.RegularExpressions.Regex.Matches(lblMessage.Text, @"\n\n").Count;
            rowCount += 2;
            int messageLabelHeight = ROW_HEIGHT * rowCount;
            int formHeight = messageLabelHeight + FORM_HEIGHT_OFFSET;
            Height = formHeight;
        }

        /// <summary>
        /// For OK, the right-hand btnTwo becomes the OK button, btnOne is hidden and the checkbox
        /// reads TXT_SHOW. The other button sets label both buttons and use TXT_ASK.
        /// </summary>
        private void toggleButtons()
        {
            switch (m_buttons)
            {
                case SuppressableMessageBoxButtons.OK:
                    setupButton(btnTwo, true, "OK");
                    setupButton(btnOne, false, String.Empty);
                    chkSuppress.Text = TXT_SHOW;
                    break;
                case SuppressableMessageBoxButtons.OKCancel:
                    setupButton(btnOne, true, "OK");
                    setupButton(btnTwo, true, "Cancel");
                    chkSuppress.Text = TXT_ASK;
                    break;
                case SuppressableMessageBoxButtons.YesNo:
                    setupButton(btnOne, true, "Yes");
                    setupButton(btnTwo, true, "No");
                    chkSuppress.Text = TXT_ASK;
                    break;
            }
        }

        private void setupButton(Button button, Boolean visible, String text)
        {
            button.Visible = visible;
            button.Text = text;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Lets the caller read the checkbox state after ShowDialog returns, since the form is not
        /// disposed by closing a modal dialog.
        /// </summary>
        public Boolean SuppressMessage
        {
            get
            {
                return chkSuppress.Checked;
            }
        }
        #endregion
        #region Private Functions
        /// <summary>
        /// Save to preferences if the checkbox
        /// is checked
        /// </summary>
        private void save()
        {
            // Nothing is recorded unless the checkbox is ticked. The message id and the chosen
            // DialogResult are added as ints to the preferences singleton's SuppressedMessages,
            // and the configuration is saved at once.
            if (chkSuppress.Checked)
            {
                Preferences.getInstance().SuppressedMessages.Add(new DataModel.Message((int)m_message, (int)DialogResult));
                Preferences.getInstance().saveConfig();
            }
        }
        #endregion

        #region form control generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code


        /// <summary>
        /// Designer defaults make btnOne return OK and btnTwo return Cancel, map Enter and Escape
        /// to those buttons, and build a fixed, topmost form without a control box, so the dialog
        /// closes through its buttons or those keys.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkSuppress = new System.Windows.Forms.CheckBox();
            this.btnTwo = new System.Windows.Forms.Button();
            this.btnOne = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // chkSuppress
            this.chkSuppress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkSuppress.AutoSize = true;
            this.chkSuppress.Location = new System.Drawing.Point(12, 110);
            this.chkSuppress.Name = "chkSuppress";
            this.chkSuppress.Size = new System.Drawing.Size(136, 17);
            this.chkSuppress.TabIndex = 3;
            this.chkSuppress.Text = TXT_ASK;
            this.chkSuppress.UseVisualStyleBackColor = true;
            // 
            // btnTwo
            // 
            this.btnTwo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTwo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnTwo.Location = new System.Drawing.Point(326, 105);
            this.btnTwo.Name = "btnTwo";
            this.btnTwo.Size = new System.Drawing.Size(77, 24);
            this.btnTwo.TabIndex = 1;
            this.btnTwo.Text = "Cancel";
            this.btnTwo.UseVisualStyleBackColor = true;
            this.btnTwo.Click += new System.EventHandler(this.btnTwo_Click);
            // 
            // btnOne
            // 
            this.btnOne.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOne.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOne.Location = new System.Drawing.Point(247, 105);
            this.btnOne.Name = "btnOne";
            this.btnOne.Size = new System.Drawing.Size(75, 24);
            this.btnOne.TabIndex = 0;
            this.btnOne.Text = "OK";
            this.btnOne.UseVisualStyleBackColor = true;
            this.btnOne.Click += new System.EventHandler(this.btnOne_Click);
            // 
            // lblMessage
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(391, 90);
            this.lblMessage.TabIndex = 5;
            this.lblMessage.Text = "Message goes here";
            // 
            // SuppressableMessageBox
            // 
            this.AcceptButton = this.btnOne;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnTwo;
            this.ClientSize = new System.Drawing.Size(413, 134);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.chkSuppress);
            this.Controls.Add(this.btnTwo);
            this.Controls.Add(this.btnOne);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuppressableMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MessageBox";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
       
        #endregion
        #endregion
    }
}
