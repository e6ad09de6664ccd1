/*
 * Collects a proxy user name, password and domain in a fixed-size dialog. The constructor builds
 * the controls first, then centres the dialog on an owning form if one is given, and pre-fills
 * user and domain from the helper. If the helper is a concrete ProxyHelper with an address, the
 * message names that address. OK and Cancel set the dialog result, and Enter and Escape trigger
 * them through AcceptButton and CancelButton.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sollavo.TalvelixClientCommon
{
    /// <summary>
    /// Modal proxy-login dialog shown by ProxyHelper when the proxy asks for authentication. User
    /// and domain are pre-filled from the helper; the password is always typed again.
    /// </summary>
    public class ProxyCredentials : Form
    {
        #region Fields
        private IContainer components = null;
        private Label lblMessage;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblDomain;
        private TextBox txtDomain;
        private Button btnOK;
        private Button btnCancel;
        #endregion

        #region Constructor
        /// <param name="owner">The window to centre on; may be null.</param>
        /// <param name="proxyHelper">Supplies the proxy user and domain already known.</param>
        public ProxyCredentials(IWin32Window owner, IProxyHelper proxyHelper)
        {
            InitializeComponent();

            // This must run after InitializeComponent, which sets CenterScreen. Setting
            // CenterParent here overrides it when the owner is a Form; any other IWin32Window
            // leaves the dialog centred on the screen.
            Form ownerForm = owner as Form;
            if (ownerForm != null)
            {
                Owner = ownerForm;
                StartPosition = FormStartPosition.CenterParent;
            }

            if (proxyHelper != null)
            {
                txtUserName.Text = proxyHelper.ProxyUser;
                txtDomain.Text = proxyHelper.ProxyDomain;

                // ProxyAddress is read through the concrete ProxyHelper cast. For any other
                // helper, or an empty address, the designer's generic message stays.
                ProxyHelper helper = proxyHelper as ProxyHelper;
                if (helper != null && !String.IsNullOrEmpty(helper.ProxyAddress))
                {
                    lblMessage.Text = String.Format("The proxy server {0} requires a user name and password.", helper.ProxyAddress);
                }
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// These properties read the text boxes directly, so they return whatever is typed, whether
        /// the dialog ended with OK or Cancel.
        /// </summary>
        public string UserName
        {
            get { return txtUserName.Text; }
        }

        public string Password
        {
            get { return txtPassword.Text; }
        }

        public string Domain
        {
            get { return txtDomain.Text; }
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

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblDomain = new System.Windows.Forms.Label();
            this.txtDomain = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(310, 30);
            this.lblMessage.Text = "The proxy server requires a user name and password.";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(12, 48);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Text = "User name:";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(92, 45);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(230, 20);
            this.txtUserName.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 74);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(92, 71);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(230, 20);
            this.txtPassword.TabIndex = 1;
            // 
            // lblDomain
            // 
            this.lblDomain.AutoSize = true;
            this.lblDomain.Location = new System.Drawing.Point(12, 100);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Text = "Domain:";
            // 
            // txtDomain
            // 
            this.txtDomain.Location = new System.Drawing.Point(92, 97);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.Size = new System.Drawing.Size(230, 20);
            this.txtDomain.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(166, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(247, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ProxyCredentials
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(334, 166);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblDomain);
            this.Controls.Add(this.txtDomain);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxyCredentials";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Proxy Authentication";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
