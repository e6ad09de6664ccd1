using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;

using Utilities.Logging;
using Utilities.Email;

namespace Sollavo.TalvelixClientCommon.Controls
{
	/// <summary>
	/// Support Email Square component to allow an end user to
	/// email support (e.g. Caldera) with some details.
	/// </summary>
	public class SupportEmail : global::Sollavo.TalvelixClientCommon.Controls.BaseDesignModeUserControl
	{
		#region Private Constants

		private const String SUBJECT_ENQUIRY = "Caldera Toolkit Support Enquiry";
		private const String SUBJECT_EXCEPTION = "Caldera Toolkit Exception";
		private const String NO_EMAIL_ADDRESS = "<Please specify a valid email address>";
		private const String NO_MAIL_SERVER = "<Please specify a valid mail server name>";

		#endregion

		#region Tool Tip Constants

		/// <summary>
		/// Tool tip for the "From" label and email Address text box.
		/// </summary>
		private const String TIP_FROM_TEXT = "Please specify a valid email address";

		/// <summary>
		/// Tool tip for the "Mail Server" label and mail server Address text box.
		/// </summary>
		private const String TIP_MAIL_SERVER_TEXT = "Please specify a valid mail server name";

		/// <summary>
		/// Tool tip for the "Details" label and notes text box.
		/// </summary>
		private const String TIP_DETAILS_TEXT = "Request details";

		/// <summary>
		/// Tool tip for the "Status" label and status text box.
		/// </summary>
		private const String TIP_STATUS_TEXT = "Current status of the machine/session";

		/// <summary>
		/// Tool tip for the "Attach Log Files" check box.
		/// </summary>
		private const String TIP_ATTACHMENTS_CHK = "Enable/Disable attaching the log files to the support email";

		/// <summary>
		/// Tool tip for the "Attachments" label and the attachments text box
		/// </summary>
		private const String TIP_ATTACHMENTS_TEXT = "Attachments";

		/// <summary>
		/// Tool tip for the attach button.
		/// </summary>
		private const String TIP_ATTACH_BUTTON = "Click here to browse for attachments";

		/// <summary>
		/// Tool tip for the clear button.
		/// </summary>
		private const String TIP_CLEAR_BUTTON = "Clear the list of attachments";

		/// <summary>
		/// Tool tip for the send button.
		/// </summary>
		private const String TIP_SEND_BUTTON = "Send the support email to Caldera";

		/// <summary>
		/// Tool tip for the close button.
		/// </summary>
		private const String TIP_CANCEL_BUTTON = "Cancel and close this form";

		#endregion

		#region Delegates

		/// <summary>
		/// Param form of OnLogError() method delegate.
		/// 
		/// Called when the component wants the parent to log an error.
		/// </summary>
		public delegate void LogErrorEventHandler( Exception ex );

		/// <summary>
		/// Param form of OnRaiseError() method delegate.
		/// 
		/// Called when the component wants the parent to display an
		/// error beyond what is directly handled by this component.
		/// </summary>
		public delegate void RaiseErrorEventHandler( Exception ex, bool forceStandardMsgBox );

		/// <summary>
		/// Param form of OnMailServerTextChanged() method delegate.
		/// 
		/// Called when the mail server has been changed.
		/// </summary>
		public delegate void MailServerTextChangedEventHandler( String mailServer );

		/// <summary>
		/// Param form of OnEmailAddressChanged() method delegate.
		/// 
		/// Called when the email address has been changed.
		/// </summary>
		public delegate void EmailAddressChangedEventHandler( String emailAddress );

		/// <summary>
		/// Called when the component wants the parent to log an error.
		/// </summary>
		/// <param name="ex">The exception that has occured</param>
		protected virtual void OnLogError( Exception ex )
		{
			if ( LogError != null )
				LogError( ex );
		}

		/// <summary>
		/// Hook for parent to be aware when log errors occur
		/// </summary>
		public event LogErrorEventHandler LogError;

		/// <summary>
		/// Called when the component wants the parent to display an
		/// error beyond what is directly handled by this component.
		/// </summary>
		/// <param name="ex">The exception that has occured.</param>
		/// <param name="forceStandardMsgBox">Whether to force a standard Message Box.</param>
		protected virtual void OnRaiseError( Exception ex, bool forceStandardMsgBox )
		{
			if ( RaiseError != null )
				RaiseError( ex, forceStandardMsgBox );
		}

		/// <summary>
		/// Hook for parent to be aware when raise errors occur
		/// </summary>
		public event RaiseErrorEventHandler RaiseError;

		/// <summary>
		/// Called when the mail server has been changed
		/// </summary>
		/// <param name="mailServer">The mail server.</param>
		protected virtual void OnMailServerTextChanged( String mailServer )
		{
			if ( MailServerTextChanged != null )
				MailServerTextChanged( mailServer );
		}

		/// <summary>
		/// Hook for parent to be aware when mail server text has been changed
		/// </summary>
		public event MailServerTextChangedEventHandler MailServerTextChanged;

		/// <summary>
		/// Called when the email address has been changed
		/// </summary>
		/// <param name="emailAddress">The email address.</param>
		protected virtual void OnEmailAddressChanged( String emailAddress )
		{
			if ( EmailAddressChanged != null )
				EmailAddressChanged( emailAddress );
		}

		/// <summary>
		/// Hook for parent to be aware when email address has been changed
		/// </summary>
		public event EmailAddressChangedEventHandler EmailAddressChanged;

		/// <summary>
		/// Called when the cancel button is clked
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void OnCancel( object sender, EventArgs e )
		{
			// The control is passed as the sender, not the button that was clicked.
			if ( Cancel != null )
				Cancel( this, e );
		}

		/// <summary>
		/// Hook for parent to be aware when the cancel button has been clicked
		/// </summary>
		public event EventHandler Cancel;

		/// <summary>
		/// Called when the mail has been sent
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected virtual void OnMailSent( object sender, EventArgs e )
		{
			if ( MailSent != null )
				MailSent( this, e );
		}

		/// <summary>
		/// Hook for parent to be aware when the  mail has been sent.
		/// (e.g. so it can close)
		/// </summary>
		public event EventHandler MailSent;

		#endregion

		#region Enumerations

		/// <summary>
		/// Reason for support email
		/// </summary>
		public enum EmailReason
		{
			/// <summary>
			/// Exception that requires support
			/// </summary>
			Exception = 0,

			/// <summary>
			/// Request for Support before a particular event has occured
			/// </summary>
			Enquiry,

			/// <summary>
			/// General support request, the same as an enquiry
			/// </summary>
			General = Enquiry
		}

		#endregion

		#region Private Members

		// reason for the email
		private EmailReason m_reason;

		// directory of the toolkit logs
		private String m_logDirectoryName;

		// directory of the addin loader logs
		private String m_loaderLogDirectoryName;

		// support email address
		private String m_supportEmail;

		// status message
		private String m_status;

		// initial text of the notes box
		private String m_initialText;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tlpMain;
		private System.Windows.Forms.Label lblReason;
		private System.Windows.Forms.Label lblFrom;
		private System.Windows.Forms.TextBox txtEmailAddress;
		private System.Windows.Forms.Label lblMailServer;
		private System.Windows.Forms.TextBox txtMailServer;
		private System.Windows.Forms.Label lblDetails;
		private System.Windows.Forms.TextBox txtNotes;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.TextBox txtStatus;
		private System.Windows.Forms.CheckBox chkAttachLogfiles;
		private System.Windows.Forms.Label lblAttachments;
		private System.Windows.Forms.TextBox txtAttachments;
		private System.Windows.Forms.Button btnAttach;
		private System.Windows.Forms.Button btnClearAttachments;
		private System.Windows.Forms.OpenFileDialog attachFileDialog;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.FlowLayoutPanel flpButtons;
		private System.Windows.Forms.ToolTip toolTip;

		// list of attachments
		private System.Collections.Generic.List<String> m_attachments = new System.Collections.Generic.List<string>(  );

		// list of user selected attachments
		private System.Collections.Generic.List<String> m_userAttachments = new System.Collections.Generic.List<string>(  );

		// Cancel button visible
		private bool m_showCancelButton = true;

		#endregion

		#region Construction

		/// <summary>
		/// Constructor for unspecified case, assume from an exception
		/// </summary>
		public SupportEmail()
			: this( EmailReason.Exception, "Unknown", String.Empty, String.Empty, String.Empty )
		{
		}

		/// <summary>
		/// Constructor for when reported from a caught exception
		/// </summary>
		/// <param name="ex">The exception that was caught.</param>
		/// <param name="logDirectoryName">Toolkit Logfiles directory path.</param>
		/// <param name="loaderLogDirectoryName">Addin Loader Logfiles directory path.</param>
		/// <param name="supportEmail">Support email address.</param>
		public SupportEmail( Exception ex, String logDirectoryName, String loaderLogDirectoryName, String supportEmail )
			: this( EmailReason.Exception, "Unknown", logDirectoryName, loaderLogDirectoryName, supportEmail, ex.ToString() )
		{
		}

		/// <summary>
		/// Constructor for when reported from a user.
		/// </summary>
		/// <param name="reason">The reason for the support email.</param>
		/// <param name="status">The status of the application.</param>
		/// <param name="logDirectoryName">Toolkit Logfiles directory path.</param>
		/// <param name="loaderLogDirectoryName">Addin Loader Logfiles directory path.</param>
		/// <param name="supportEmail">Support email address.</param>
		public SupportEmail( EmailReason reason, String status, String logDirectoryName, String loaderLogDirectoryName, String supportEmail )
			: this( reason, status, logDirectoryName, loaderLogDirectoryName, supportEmail, null )
		{
		}

		/// <summary>
		/// Constructor for when reported from a user.
		/// </summary>
		/// <param name="reason">The reason for the support email.</param>
		/// <param name="status">The status of the application.</param>
		/// <param name="logDirectoryName">Toolkit Logfiles directory path.</param>
		/// <param name="loaderLogDirectoryName">Addin Loader Logfiles directory path.</param>
		/// <param name="supportEmail">Support email address.</param>
		/// <param name="initialText">Initial text for the user to see in the notes box.</param>
		public SupportEmail( EmailReason reason, String status, String logDirectoryName, String loaderLogDirectoryName, String supportEmail, String initialText )
		{
			// Runs first because the tool tips and the property setters below all reach into the
			// child controls it creates.
			InitializeComponent(  );

			// set the tool tips
			setToolTips(  );

			// The designer builds the control with no arguments. Skipping this block there keeps
			// the preferences singleton from being touched at design time and leaves the
			// designer's default texts in place.
			if ( !IsDesignMode )
			{
				// set parameters after initialisation so UI gets updated too
				this.Reason = reason;
				this.Status = status;
				this.InitialText = initialText;

				m_logDirectoryName = logDirectoryName;
				m_loaderLogDirectoryName = loaderLogDirectoryName;
				m_supportEmail = supportEmail;

				// from prefs
				txtEmailAddress.Text = String.IsNullOrEmpty( Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).EmailAddress ) ? NO_EMAIL_ADDRESS : Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).EmailAddress;
				// An empty preference shows the placeholder text. btnSend_Click treats that text
				// as "no value" and does not save it back.
				txtMailServer.Text = String.IsNullOrEmpty( Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).MailServer ) ? NO_MAIL_SERVER : Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).MailServer;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Show or hide the cancel button
		/// </summary>
		[Description("Show or hide the Cancel button")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public bool ShowCancelButton
		{
			get
			{
				return m_showCancelButton;
			}
			set
			{
				m_showCancelButton = value;
				// The getter reads the field because btnCancel.Visible reports false whenever the
				// panel itself is not shown.
				btnCancel.Visible = m_showCancelButton;
			}
		}

		/// <summary>
		/// Show or hide the reason label
		/// </summary>
		[Description("Show or hide the reason label")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public bool ShowReasonLabel
		{
			get
			{
				// This reads the label's own Visible, so it returns false while the panel is
				// hidden, whatever was set.
				return lblReason.Visible;
			}
			set
			{
				lblReason.Visible = value;
			}
		}

		/// <summary>
		/// Set the reason for the support email
		/// </summary>
		[Description("Reason for Email")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public EmailReason Reason
		{
			get
			{
				return m_reason;
			}
			set
			{
				m_reason = value;

				// Only exception reports switch the notes box to a fixed-width font. The notes
				// text then holds the exception text passed in as initialText.
				if ( m_reason == EmailReason.Exception )
				{
					// set monospaced font on output text box
					try
					{
						txtNotes.Font = new Font( "Courier New", 9f );
					}
					catch ( Exception ex )
					{
						OnLogError( ex );
					}
				}

				if ( m_reason == EmailReason.Enquiry )
				{
					// The control's Text matches the subject that SendMail picks for the same
					// reason.
					Text = SUBJECT_ENQUIRY;
					lblReason.Text = "Use this form to submit a support enquiry to Caldera.";
				}
				else
				{
					Text = SUBJECT_EXCEPTION;
					lblReason.Text = "Use this form to inform Caldera about a problem.";
				}
			}
		}

		/// <summary>
		/// Set a status message to be shown
		/// </summary>
		[Description("Status message to be shown. Note: will be prefixed with some system info")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public String Status
		{
			get
			{
				return m_status;
			}
			set
			{
				m_status = value;

				// If one of the Environment lookups throws, the lines built so far are still
				// shown. For example, a failing UserName leaves the OS and machine lines but drops
				// the user line and the status itself.
				StringBuilder sb = new StringBuilder();
				try
				{
					String osVerion = Environment.OSVersion.ToString(  );
					String user = Environment.UserName;
					String machineName = Environment.MachineName;

					sb.AppendFormat( "OS Version: {0}{1}", osVerion, Environment.NewLine );
					sb.AppendFormat( "Machine Name: {0}{1}", machineName, Environment.NewLine );
					sb.AppendFormat( "User: {0}{1}", user, Environment.NewLine );
					sb.Append( m_status );
				}
				catch ( Exception ex )
				{
					OnLogError( ex );
				}
				// This text is copied into the email body below the separator.
				txtStatus.Text = sb.ToString(  );
			}
		}

		/// <summary>
		/// Directory for the Toolkit Log Files.
		/// Will be prefixed with the My Documents folder we also expect.
		/// </summary>
		[Description("Directory of Toolkit Logs. Note: will be prefixed with My Documents folder so no need to supply.")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public String LogDirectoryName
		{
			get
			{
				return m_logDirectoryName;
			}
			set
			{
				m_logDirectoryName = value;
			}
		}

		/// <summary>
		/// Directory for the Loader Log Files.
		/// Will be prefixed with the My Documents folder we also expect.
		/// </summary>
		[Description("Directory of Addin Loader Logs. Note: will be prefixed with My Documents folder so no need to supply.")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public String LoaderLogDirectoryName
		{
			get
			{
				return m_loaderLogDirectoryName;
			}
			set
			{
				m_loaderLogDirectoryName = value;
			}
		}

		/// <summary>
		/// Set the support email address
		/// </summary>
		[Description("Support Email recipient of the email to be sent")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public String SupportEmailAddress
		{
			get
			{
				return m_supportEmail;
			}
			set
			{
				m_supportEmail = value;
			}
		}

		/// <summary>
		/// Set the initial text
		/// </summary>
		[Description("Initial text to be shown in the notes box")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public String InitialText
		{
			get
			{
				return m_initialText;
			}
			set
			{
				m_initialText = value;
				// A null or empty value shows a prompt instead. The prompt stays in the notes box
				// and is sent if the user leaves it unchanged.
				if ( !String.IsNullOrEmpty( m_initialText ) )
				{
					txtNotes.Text = m_initialText;
				}
				else
				{
					txtNotes.Text = "Use this box to supply any additional information...";
				}
			}
		}

		/// <summary>
		/// Gets or sets the attachment box background color.
		/// </summary>
		/// <value>The color of the attachment box background.</value>
		[Description("Gets/Sets the backcolor of the attachment text box")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public Color AttachmentBoxBackColor
		{
			get
			{
				return txtAttachments.BackColor;
			}
			set
			{
				txtAttachments.BackColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the status box background color.
		/// </summary>
		/// <value>The color of the status box background.</value>
		[Description("Gets/Sets the backcolor of the status text box")]
		[Category("SupportEmail")]
		[Browsable(true)]
		public Color StatusBoxBackColor
		{
			get
			{
				return txtStatus.BackColor;
			}
			set
			{
				txtStatus.BackColor = value;
			}
		}

		#endregion

		#region UI

		#region Events

		/// <summary>
		/// Called when the from text box that contains the SMTP mail address is gotten focus.
		/// Select all the text in it so is very clear what to type.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void txtEmailAddress_Enter( object sender, EventArgs e )
		{
			SelectAllText( sender as TextBox );
		}

		/// <summary>
		/// Called when the mail server text box is gotten focus.
		/// Select all the text in it so is very clear what to type.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void txtMailServer_Enter( object sender, EventArgs e )
		{
			SelectAllText( sender as TextBox );
		}

		/// <summary>
		/// Called when the notes text box is gotten focus.
		/// Select all the text in it so is very clear what to type.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void txtNotes_Enter( object sender, EventArgs e )
		{
			SelectAllText( sender as TextBox );
		}

		/// <summary>
		/// Capture any user attachments
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnAttach_Click( object sender, EventArgs e )
		{
			// Any result other than Cancel is taken as a selection.
			if ( attachFileDialog.ShowDialog( this ) != DialogResult.Cancel )
			{
				foreach ( String attachment in attachFileDialog.FileNames )
				{
					// Duplicate picks are ignored. The comparison is exact and case-sensitive, so
					// the same path in different case is added twice.
					if ( !m_userAttachments.Contains( attachment ) )
					{
						m_userAttachments.Add( attachment );
					}
				}
				ShowAttachments(  );
			}
		}

		/// <summary>
		/// Clear any user selected attachments
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnClearAttachments_Click( object sender, EventArgs e )
		{
			// Only the user's picks are cleared; log files are collected at send time,
			// independently of this list.
			if ( m_userAttachments != null )
				m_userAttachments.Clear(  );
			ShowAttachments(  );
		}

		/// <summary>
		/// Close the dialog without sending the mail.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnCancel_Click( object sender, EventArgs e )
		{
			OnCancel( sender, e );
		}

		/// <summary>
		/// Send the email and close the dialog
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void btnSend_Click( object sender, EventArgs e )
		{
			try
			{
				// this will save the email address and mail server info (if changed)
				// These should be done before sending in case an error occurs
				bool sendMail = true;
				// The placeholder is matched case-insensitively. Preferences are updated before
				// the send so that a send failure still keeps a valid address or server.
				if (
					!String.IsNullOrEmpty( txtEmailAddress.Text )
					&&
					!txtEmailAddress.Text.Equals( NO_EMAIL_ADDRESS, StringComparison.InvariantCultureIgnoreCase )
				)
				{
					// if changed, save the pref
					if ( String.IsNullOrEmpty( Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).EmailAddress )
						|| !txtEmailAddress.Text.Equals( Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).EmailAddress, StringComparison.InvariantCultureIgnoreCase ) )
					{
						// save the pref
						Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).EmailAddress = txtEmailAddress.Text;
						// let parent save too
						OnEmailAddressChanged( txtEmailAddress.Text );
					}
				}
				else
				{
					// The method carries on after this so that a valid mail server is still
					// checked and saved even when the address is missing.
					sendMail = false;
				}

				if (
					!String.IsNullOrEmpty( txtMailServer.Text )
					&&
					!txtMailServer.Text.Equals( NO_MAIL_SERVER, StringComparison.InvariantCultureIgnoreCase )
				)
				{
					// if changed, save the pref
					if ( String.IsNullOrEmpty( Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).MailServer )
						|| !txtMailServer.Text.Equals( Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).MailServer, StringComparison.InvariantCultureIgnoreCase ) )
					{
						// save the pref
						Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).MailServer = txtMailServer.Text;
						// let parent save too
						OnMailServerTextChanged( txtMailServer.Text );
					}
				}
				else
				{
					sendMail = false;
				}

				// save preferences to persist any changes
				try
				{
					// A failure to persist preferences is only logged; the send still goes ahead.
					Sollavo.TalvelixClientCommon.DataModel.Preferences.getInstance(  ).saveConfig(  );
				}
				catch ( Exception ex )
				{
					OnLogError( ex );
				}

				if ( !sendMail )
				{
					MessageBox.Show( this, "Please ensure that you have specified a valid email address and mail server.", "Send Error",
									 MessageBoxButtons.OK,
									 MessageBoxIcon.Exclamation );
				}
				else
				{
					// MailSent is raised only on success. SendMail reports its own failures
					// through RaiseError, so nothing more is done here when it returns false.
					if ( SendMail(  ) )
						OnMailSent( this, EventArgs.Empty );
				}
			}
			catch ( Exception ex )
			{
				// Catches failures outside SendMail, such as reading or writing preferences, and
				// forces a standard message box.
				OnRaiseError( ex, true );
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Set the tooltips
		/// </summary>
		private void setToolTips(  )
		{
			toolTip.SetToolTip( lblFrom, TIP_FROM_TEXT );
			toolTip.SetToolTip( txtEmailAddress, TIP_FROM_TEXT );

			toolTip.SetToolTip( lblMailServer, TIP_MAIL_SERVER_TEXT );
			toolTip.SetToolTip( txtMailServer, TIP_MAIL_SERVER_TEXT );

			toolTip.SetToolTip( lblDetails, TIP_DETAILS_TEXT );
			toolTip.SetToolTip( txtNotes, TIP_DETAILS_TEXT );

			toolTip.SetToolTip( lblStatus, TIP_STATUS_TEXT );
			toolTip.SetToolTip( txtStatus, TIP_STATUS_TEXT );

			toolTip.SetToolTip( chkAttachLogfiles, TIP_ATTACHMENTS_CHK );

			toolTip.SetToolTip( lblAttachments, TIP_ATTACHMENTS_TEXT );
			toolTip.SetToolTip( txtAttachments, TIP_ATTACHMENTS_TEXT );

			toolTip.SetToolTip( btnAttach, TIP_ATTACH_BUTTON );
			toolTip.SetToolTip( btnClearAttachments, TIP_CLEAR_BUTTON );

			toolTip.SetToolTip( btnSend, TIP_SEND_BUTTON );
			toolTip.SetToolTip( btnCancel, TIP_CANCEL_BUTTON );
		}

		/// <summary>
		/// Send the mail to the specified recipient with all required attachments.
		/// </summary>
		private bool SendMail(  )
		{
			// Becomes false on any exception in building or sending the message; the error has
			// already been raised by then.
			bool ok = true;
			try
			{
				Cursor = Cursors.WaitCursor;
				Mono.Mailing.MailMessage msg = new Mono.Mailing.MailMessage();
				// The recipient is the support address given to the constructor. The parameterless
				// constructor supplies String.Empty.
				msg.To.Add( m_supportEmail );
				// The sender's address doubles as the display name.
				msg.From = new Mono.Mailing.MailAddress( txtEmailAddress.Text, txtEmailAddress.Text );

				if ( m_reason == EmailReason.Enquiry )
					msg.Subject = SUBJECT_ENQUIRY;
				else
					msg.Subject = SUBJECT_EXCEPTION;

				// Body layout: the notes, a line break, a dashed separator, an empty line, then
				// the status text. The status text already includes the OS, machine and user
				// lines.
				StringBuilder sb = new StringBuilder(  );
				sb.Append( txtNotes.Text );
				sb.AppendLine(  );
				sb.AppendLine( "-------------------------------------------" );
				sb.AppendLine(  );
				sb.AppendLine( txtStatus.Text );

				msg.Body = sb.ToString(  );

				// add log file attachments if opted too
				if ( chkAttachLogfiles.Checked )
				{
					// When checked, the latest logs are added to whatever a previous send
					// collected. When unchecked, the collected list is emptied so earlier logs are
					// not sent.
					AttachLogFiles(  );
				}
				else
				{
					m_attachments.Clear(  );
				}

				// add toolkit attachment
				if ( m_attachments != null && m_attachments.Count > 0 )
				{
					foreach ( String file in m_attachments )
					{
						AddAttachmentFromStream( msg, file );
					}
				}

				// add user attachments
				if ( m_userAttachments != null && m_userAttachments.Count > 0 )
				{
					foreach ( String attachment in m_userAttachments )
					{
						AddAttachmentFromStream( msg, attachment );
					}
				}

				// Only the host is set here; everything else comes from the SmtpClient defaults.
				Mono.Mailing.SmtpClient sc = new Mono.Mailing.SmtpClient(  );
				sc.Host = txtMailServer.Text;

				sc.Send( msg );
			}
			catch ( Exception ex )
			{
				ok = false;
				Cursor = Cursors.Default;
				OnRaiseError( ex, true );
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			return ok;
		}

		/// <summary>
		/// Function to add a file as an attachment to the mail message
		/// </summary>
		/// <param name="message">Mail message to add the attachment to.</param>
		/// <param name="file">Full File ID of the file to be attached.</param>
		private void AddAttachmentFromStream( Mono.Mailing.MailMessage message, String file )
		{
			// FileShare.ReadWrite lets log files be read while another process still holds them
			// open for writing.
			using ( FileStream fs = new FileStream( file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
			{
				// The contents are copied into memory so the file handle is released before the
				// message is sent.
				MemoryStream ms = new MemoryStream(  );

				ms.SetLength( fs.Length );

				fs.Read( ms.GetBuffer(  ), 0, ( int ) ms.Length );

				ms.Flush(  );
				fs.Close(  );

				// Rewind so the attachment reads the copied bytes from the start.
				ms.Position = 0;

				// Only the bare file name is used. Two files with the same name from different
				// folders both go out under that one name.
				Mono.Mailing.Attachment attachment = new Mono.Mailing.Attachment( ms, Path.GetFileName( file ) );
				message.Attachments.Add( attachment );
			}
		}

		/// <summary>
		/// Attach the latest log files to the email.
		/// </summary>
		private void AttachLogFiles(  )
		{
			try
			{
				// build up path
				String appDataPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), m_logDirectoryName );
				String loaderDataPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), m_loaderLogDirectoryName );

				// add install log if it exists
				String tempPath = Path.GetTempPath(  );
				// Each log found is inserted at index 0, so the order is reversed. If all four
				// exist, the list reads: application log, adxloader.log, adxregistrator.log,
				// install log, followed by anything already in the list.
				if ( Directory.Exists( tempPath ) )
				{
					String installLog = Path.Combine( tempPath, "TalvelixInstall.log" );
					if ( File.Exists( installLog ) && !m_attachments.Contains( installLog ) )
					{
						m_attachments.Insert( 0, installLog );
					}
				}

				// get loader logs
				AttachLatestLogFile( loaderDataPath, "adxregistrator.log" );
				AttachLatestLogFile( loaderDataPath, "adxloader.log" );

				// get most recent log in folder
				AttachLatestLogFile( appDataPath, "ApplicationLog*.txt" );
			}
			catch ( Exception ex )
			{
				OnLogError( ex );
			}
		}

		/// <summary>
		/// Attach the latest log files to the email.
		/// </summary>
		/// <param name="logFilePath">Path to the log files.</param>
		/// <param name="pattern">File Pattern.</param>
		private void AttachLatestLogFile( String logFilePath, String pattern )
		{
			try
			{
				// get the latest application log file
				DateTime lastWriteTime = DateTime.MinValue;
				String newestFile = null;
				{
					String[] files = Directory.GetFiles( logFilePath, pattern );
					FileInfo fi;
					foreach ( String file in files )
					{
						fi = new FileInfo( file );
						// The comparison is strict, so when two files share a timestamp the first
						// one returned by GetFiles is kept.
						if ( fi.LastWriteTime > lastWriteTime )
						{
							lastWriteTime = fi.LastWriteTime;
							newestFile = file;
						}
					}
				}

				// m_attachments lives as long as the control. The Contains check stops a second
				// send, after a failed one, from attaching the same log twice.
				if ( !String.IsNullOrEmpty( newestFile ) && !m_attachments.Contains( newestFile ) )
				{
					m_attachments.Insert( 0, newestFile );
				}
			}
			catch ( Exception ex )
			{
				OnLogError( ex );
			}
		}

		/// <summary>
		/// Selects all the text in a text box control.
		/// </summary>
		/// <param name="ctrl">The TextBox ctrl.</param>
		/// <remarks>TextBox.SelectAll( ) doesn't work as expected</remarks>
		private void SelectAllText( TextBox ctrl )
		{
			String text = ctrl.Text;
			// Nothing is selected when the box is empty.
			if ( !String.IsNullOrEmpty( text ) )
				ctrl.Select( 0, text.Length );
		}

		/// <summary>
		/// Display list of current attachments
		/// </summary>
		private void ShowAttachments(  )
		{
			string attachments = string.Empty;
			if ( m_userAttachments != null )
			{
				foreach ( string file in m_userAttachments )
				{					
					// Builds a comma-separated list of file names only, e.g. "a.txt, b.xls".
					if ( attachments.Length > 0 )
						attachments += ", ";
					attachments += Path.GetFileName( file );
				}
			}
			txtAttachments.Text = attachments;
		}

		#endregion

		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose(  );
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent(  )
		{
			this.components = new System.ComponentModel.Container(  );
			this.tlpMain = new System.Windows.Forms.TableLayoutPanel(  );
			this.lblReason = new System.Windows.Forms.Label(  );
			this.lblFrom = new System.Windows.Forms.Label(  );
			this.txtEmailAddress = new System.Windows.Forms.TextBox(  );
			this.lblMailServer = new System.Windows.Forms.Label(  );
			this.txtMailServer = new System.Windows.Forms.TextBox(  );
			this.lblDetails = new System.Windows.Forms.Label(  );
			this.txtNotes = new System.Windows.Forms.TextBox(  );
			this.lblStatus = new System.Windows.Forms.Label(  );
			this.txtStatus = new System.Windows.Forms.TextBox(  );
			this.chkAttachLogfiles = new System.Windows.Forms.CheckBox(  );
			this.lblAttachments = new System.Windows.Forms.Label(  );
			this.txtAttachments = new System.Windows.Forms.TextBox(  );
			this.btnAttach = new System.Windows.Forms.Button(  );
			this.btnClearAttachments = new System.Windows.Forms.Button(  );
			this.flpButtons = new System.Windows.Forms.FlowLayoutPanel(  );
			this.btnCancel = new System.Windows.Forms.Button(  );
			this.btnSend = new System.Windows.Forms.Button(  );
			this.attachFileDialog = new System.Windows.Forms.OpenFileDialog(  );
			this.toolTip = new System.Windows.Forms.ToolTip( this.components );
			this.tlpMain.SuspendLayout(  );
			this.flpButtons.SuspendLayout(  );
			this.SuspendLayout(  );
			// 
			// tlpMain
			// 
			this.tlpMain.BackColor = System.Drawing.Color.Transparent;
			this.tlpMain.ColumnCount = 4;
			this.tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 80F ) );
			this.tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
			this.tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 28F ) );
			this.tlpMain.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 53F ) );
			this.tlpMain.Controls.Add( this.lblReason, 0, 0 );
			this.tlpMain.Controls.Add( this.lblFrom, 0, 1 );
			this.tlpMain.Controls.Add( this.txtEmailAddress, 1, 1 );
			this.tlpMain.Controls.Add( this.lblMailServer, 0, 2 );
			this.tlpMain.Controls.Add( this.txtMailServer, 1, 2 );
			this.tlpMain.Controls.Add( this.lblDetails, 0, 3 );
			this.tlpMain.Controls.Add( this.txtNotes, 1, 3 );
			this.tlpMain.Controls.Add( this.lblStatus, 0, 4 );
			this.tlpMain.Controls.Add( this.txtStatus, 1, 4 );
			this.tlpMain.Controls.Add( this.chkAttachLogfiles, 1, 5 );
			this.tlpMain.Controls.Add( this.lblAttachments, 0, 6 );
			this.tlpMain.Controls.Add( this.txtAttachments, 1, 6 );
			this.tlpMain.Controls.Add( this.btnAttach, 2, 6 );
			this.tlpMain.Controls.Add( this.btnClearAttachments, 3, 6 );
			this.tlpMain.Controls.Add( this.flpButtons, 1, 7 );
			this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpMain.Location = new System.Drawing.Point( 0, 0 );
			this.tlpMain.Name = "tlpMain";
			this.tlpMain.RowCount = 8;
			this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle(  ) );
			this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 28F ) );
			this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 28F ) );
			this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 45F ) );
			this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 55F ) );
			this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 28F ) );
			this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 28F ) );
			this.tlpMain.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 28F ) );
			this.tlpMain.Size = new System.Drawing.Size( 617, 600 );
			this.tlpMain.TabIndex = 0;
			// 
			// lblReason
			// 
			this.lblReason.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblReason.BackColor = System.Drawing.SystemColors.ControlLight;
			this.lblReason.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tlpMain.SetColumnSpan( this.lblReason, 4 );
			this.lblReason.ForeColor = System.Drawing.Color.Navy;
			this.lblReason.Location = new System.Drawing.Point( 3, 0 );
			this.lblReason.Name = "lblReason";
			this.lblReason.Size = new System.Drawing.Size( 611, 23 );
			this.lblReason.TabIndex = 0;
			this.lblReason.Text = "Use this form to send support feeback to Caldera.";
			this.lblReason.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblFrom
			// 
			this.lblFrom.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblFrom.AutoSize = true;
			this.lblFrom.Location = new System.Drawing.Point( 44, 30 );
			this.lblFrom.Name = "lblFrom";
			this.lblFrom.Size = new System.Drawing.Size( 33, 13 );
			this.lblFrom.TabIndex = 1;
			this.lblFrom.Text = "From:";
			// 
			// txtEmailAddress
			// 
			this.tlpMain.SetColumnSpan( this.txtEmailAddress, 3 );
			this.txtEmailAddress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtEmailAddress.Location = new System.Drawing.Point( 83, 26 );
			this.txtEmailAddress.Name = "txtEmailAddress";
			this.txtEmailAddress.Size = new System.Drawing.Size( 531, 20 );
			this.txtEmailAddress.TabIndex = 2;
			this.txtEmailAddress.Enter += new System.EventHandler( this.txtEmailAddress_Enter );
			// 
			// lblMailServer
			// 
			this.lblMailServer.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblMailServer.AutoSize = true;
			this.lblMailServer.Location = new System.Drawing.Point( 14, 58 );
			this.lblMailServer.Name = "lblMailServer";
			this.lblMailServer.Size = new System.Drawing.Size( 63, 13 );
			this.lblMailServer.TabIndex = 3;
			this.lblMailServer.Text = "Mail Server:";
			// 
			// txtMailServer
			// 
			this.tlpMain.SetColumnSpan( this.txtMailServer, 3 );
			this.txtMailServer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtMailServer.Location = new System.Drawing.Point( 83, 54 );
			this.txtMailServer.Name = "txtMailServer";
			this.txtMailServer.Size = new System.Drawing.Size( 531, 20 );
			this.txtMailServer.TabIndex = 4;
			this.txtMailServer.Enter += new System.EventHandler( this.txtMailServer_Enter );
			// 
			// lblDetails
			// 
			this.lblDetails.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblDetails.AutoSize = true;
			this.lblDetails.Location = new System.Drawing.Point( 35, 79 );
			this.lblDetails.Name = "lblDetails";
			this.lblDetails.Size = new System.Drawing.Size( 42, 13 );
			this.lblDetails.TabIndex = 5;
			this.lblDetails.Text = "Details:";
			// 
			// txtNotes
			// 
			this.tlpMain.SetColumnSpan( this.txtNotes, 3 );
			this.txtNotes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtNotes.Location = new System.Drawing.Point( 83, 82 );
			this.txtNotes.Multiline = true;
			this.txtNotes.Name = "txtNotes";
			this.txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtNotes.Size = new System.Drawing.Size( 531, 190 );
			this.txtNotes.TabIndex = 6;
			this.txtNotes.Enter += new System.EventHandler( this.txtNotes_Enter );
			// 
			// lblStatus
			// 
			this.lblStatus.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lblStatus.AutoSize = true;
			this.lblStatus.Location = new System.Drawing.Point( 37, 275 );
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size( 40, 13 );
			this.lblStatus.TabIndex = 7;
			this.lblStatus.Text = "Status:";
			// 
			// txtStatus
			// 
			this.tlpMain.SetColumnSpan( this.txtStatus, 3 );
			this.txtStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtStatus.Font = new System.Drawing.Font( "Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte) ( 0 ) ) );
			this.txtStatus.Location = new System.Drawing.Point( 83, 278 );
			this.txtStatus.Multiline = true;
			this.txtStatus.Name = "txtStatus";
			this.txtStatus.ReadOnly = true;
			this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtStatus.Size = new System.Drawing.Size( 531, 234 );
			this.txtStatus.TabIndex = 8;
			// 
			// chkAttachLogfiles
			// 
			this.chkAttachLogfiles.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.chkAttachLogfiles.AutoSize = true;
			this.chkAttachLogfiles.Checked = true;
			this.chkAttachLogfiles.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAttachLogfiles.Location = new System.Drawing.Point( 83, 523 );
			this.chkAttachLogfiles.Name = "chkAttachLogfiles";
			this.chkAttachLogfiles.Size = new System.Drawing.Size( 96, 17 );
			this.chkAttachLogfiles.TabIndex = 9;
			this.chkAttachLogfiles.Text = "Send Log Files";
			this.chkAttachLogfiles.UseVisualStyleBackColor = true;
			// 
			// lblAttachments
			// 
			this.lblAttachments.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.lblAttachments.AutoSize = true;
			this.lblAttachments.Location = new System.Drawing.Point( 8, 550 );
			this.lblAttachments.Name = "lblAttachments";
			this.lblAttachments.Size = new System.Drawing.Size( 69, 13 );
			this.lblAttachments.TabIndex = 10;
			this.lblAttachments.Text = "Attachments:";
			// 
			// txtAttachments
			// 
			this.txtAttachments.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtAttachments.Location = new System.Drawing.Point( 83, 546 );
			this.txtAttachments.Name = "txtAttachments";
			this.txtAttachments.ReadOnly = true;
			this.txtAttachments.Size = new System.Drawing.Size( 450, 20 );
			this.txtAttachments.TabIndex = 11;
			// 
			// btnAttach
			// 
			this.btnAttach.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnAttach.Image = global::Sollavo.TalvelixClientCommon.Properties.Resources.Attachment;
			this.btnAttach.Location = new System.Drawing.Point( 539, 546 );
			this.btnAttach.Name = "btnAttach";
			this.btnAttach.Size = new System.Drawing.Size( 22, 22 );
			this.btnAttach.TabIndex = 12;
			this.btnAttach.UseVisualStyleBackColor = true;
			this.btnAttach.Click += new System.EventHandler( this.btnAttach_Click );
			// 
			// btnClearAttachments
			// 
			this.btnClearAttachments.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnClearAttachments.Location = new System.Drawing.Point( 568, 546 );
			this.btnClearAttachments.Name = "btnClearAttachments";
			this.btnClearAttachments.Size = new System.Drawing.Size( 46, 22 );
			this.btnClearAttachments.TabIndex = 13;
			this.btnClearAttachments.Text = "Clear";
			this.btnClearAttachments.UseVisualStyleBackColor = true;
			this.btnClearAttachments.Click += new System.EventHandler( this.btnClearAttachments_Click );
			// 
			// flpButtons
			// 
			this.flpButtons.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.tlpMain.SetColumnSpan( this.flpButtons, 3 );
			this.flpButtons.Controls.Add( this.btnCancel );
			this.flpButtons.Controls.Add( this.btnSend );
			this.flpButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flpButtons.Location = new System.Drawing.Point( 80, 571 );
			this.flpButtons.Margin = new System.Windows.Forms.Padding( 0 );
			this.flpButtons.Name = "flpButtons";
			this.flpButtons.Size = new System.Drawing.Size( 537, 29 );
			this.flpButtons.TabIndex = 16;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnCancel.Location = new System.Drawing.Point( 459, 3 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 15;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler( this.btnCancel_Click );
			// 
			// btnSend
			// 
			this.btnSend.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnSend.Location = new System.Drawing.Point( 378, 3 );
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size( 75, 23 );
			this.btnSend.TabIndex = 14;
			this.btnSend.Text = "Send";
			this.btnSend.UseVisualStyleBackColor = true;
			this.btnSend.Click += new System.EventHandler( this.btnSend_Click );
			// 
			// attachFileDialog
			// 
			this.attachFileDialog.Filter = "Text files|*.txt|Excel files|*.xls;*.xlsx|All files|*.*";
			this.attachFileDialog.Multiselect = true;
			this.attachFileDialog.Title = "Attach Files";
			// 
			// SupportEmail
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add( this.tlpMain );
			this.Name = "SupportEmail";
			this.Size = new System.Drawing.Size( 617, 600 );
			this.tlpMain.ResumeLayout( false );
			this.tlpMain.PerformLayout(  );
			this.flpButtons.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion
	}
}
