namespace Sollavo.TalvelixAdminTool
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.pnlWhiteLeft = new System.Windows.Forms.Panel();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.llWebHelp = new System.Windows.Forms.LinkLabel();
            this.pnlWhiteFooter = new System.Windows.Forms.Panel();
            this.pnlWhiteRight = new System.Windows.Forms.Panel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.tlpContent = new System.Windows.Forms.TableLayoutPanel();
            this.pnlMenu = new System.Windows.Forms.Panel();
            this.flpMenu = new System.Windows.Forms.FlowLayoutPanel();
            this.rbRtdConfig = new Sollavo.TalvelixClientCommon.Controls.RibbonButton();
            this.rbAddin = new Sollavo.TalvelixClientCommon.Controls.RibbonButton();
            this.rbEmail = new Sollavo.TalvelixClientCommon.Controls.RibbonButton();
            this.rbLiveHelp = new Sollavo.TalvelixClientCommon.Controls.RibbonButton();
            this.pnlFunction = new System.Windows.Forms.Panel();
            this.tlpRTD = new System.Windows.Forms.TableLayoutPanel();
            this.pnlProxyTest = new System.Windows.Forms.Panel();
            this.tlpProxyTest = new System.Windows.Forms.TableLayoutPanel();
            this.flpProxy = new System.Windows.Forms.FlowLayoutPanel();
            this.pbRunning = new System.Windows.Forms.PictureBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnSaveMessage = new System.Windows.Forms.Button();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.lblProxyInfo = new System.Windows.Forms.Label();
            this.btnRunQuickTest = new System.Windows.Forms.Button();
            this.btnRunTest = new System.Windows.Forms.Button();
            this.pnlRtdConfig = new System.Windows.Forms.Panel();
            this.tlpRtdLocal = new System.Windows.Forms.TableLayoutPanel();
            this.lblApiUrl = new System.Windows.Forms.Label();
            this.txtApiUrl = new System.Windows.Forms.TextBox();
            this.gbProxy = new System.Windows.Forms.GroupBox();
            this.tlpProxy = new System.Windows.Forms.TableLayoutPanel();
            this.chkOverrideLanSettings = new System.Windows.Forms.CheckBox();
            this.radNoProxy = new System.Windows.Forms.RadioButton();
            this.radManualProxy = new System.Windows.Forms.RadioButton();
            this.radManualPac = new System.Windows.Forms.RadioButton();
            this.txtProxyServerAddress = new System.Windows.Forms.TextBox();
            this.txtPacUri = new System.Windows.Forms.TextBox();
            this.lblEnableHttpCompression = new System.Windows.Forms.Label();
            this.chkEnableHttpCompression = new System.Windows.Forms.CheckBox();
            this.gbLogging = new System.Windows.Forms.GroupBox();
            this.tlpLogging = new System.Windows.Forms.TableLayoutPanel();
            this.chkEventLogEnabled = new System.Windows.Forms.CheckBox();
            this.lblEventLogEnabled = new System.Windows.Forms.Label();
            this.chkLogFileEnabled = new System.Windows.Forms.CheckBox();
            this.cboLogFileLevel = new System.Windows.Forms.ComboBox();
            this.lblLogFileEnabled = new System.Windows.Forms.Label();
            this.cboLogEventLogLevel = new System.Windows.Forms.ComboBox();
            this.lblLogFileLevel = new System.Windows.Forms.Label();
            this.lblLogEventLogLevel = new System.Windows.Forms.Label();
            this.btnSaveRtdLocalConfig = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.numQueryBatchSize = new System.Windows.Forms.NumericUpDown();
            this.numQueryTimeout = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.pnlAddinConfig = new System.Windows.Forms.Panel();
            this.tlpAddinConfig = new System.Windows.Forms.TableLayoutPanel();
            this.lblFeedItems = new System.Windows.Forms.Label();
            this.lblSupportEmail = new System.Windows.Forms.Label();
            this.lblLoaderLogDirectoryName = new System.Windows.Forms.Label();
            this.pnlFeedItems = new System.Windows.Forms.Panel();
            this.tlpFeedItems = new System.Windows.Forms.TableLayoutPanel();
            this.dgvFeedItems = new System.Windows.Forms.DataGridView();
            this.colDisplayName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colUrl = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.flpFeedItems = new System.Windows.Forms.FlowLayoutPanel();
            this.btnDeleteFeed = new System.Windows.Forms.Button();
            this.btnAddFeed = new System.Windows.Forms.Button();
            this.lblLogDirectoryName = new System.Windows.Forms.Label();
            this.txtSupportEmail = new System.Windows.Forms.TextBox();
            this.lblHelpUrl = new System.Windows.Forms.Label();
            this.lblMailServer = new System.Windows.Forms.Label();
            this.txtHelpUrl = new System.Windows.Forms.TextBox();
            this.txtMailServer = new System.Windows.Forms.TextBox();
            this.txtLoaderLogDirectoryName = new System.Windows.Forms.TextBox();
            this.txtLogDirectoryName = new System.Windows.Forms.TextBox();
            this.btnSaveAddinConfig = new System.Windows.Forms.Button();
            this.pnlLiveHelp = new System.Windows.Forms.Panel();
            this.webHelp = new System.Windows.Forms.WebBrowser();
            this.supportEmailCtrl = new Sollavo.TalvelixClientCommon.Controls.SupportEmail();
            this.pnlInfoHeader = new System.Windows.Forms.Panel();
            this.lblInfoDescription = new System.Windows.Forms.Label();
            this.lblInfoHeader = new System.Windows.Forms.Label();
            this.sfdSave = new System.Windows.Forms.SaveFileDialog();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.txtClientCurrency = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tlpMain.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.tlpContent.SuspendLayout();
            this.pnlMenu.SuspendLayout();
            this.flpMenu.SuspendLayout();
            this.pnlFunction.SuspendLayout();
            this.tlpRTD.SuspendLayout();
            this.pnlProxyTest.SuspendLayout();
            this.tlpProxyTest.SuspendLayout();
            this.flpProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbRunning)).BeginInit();
            this.pnlRtdConfig.SuspendLayout();
            this.tlpRtdLocal.SuspendLayout();
            this.gbProxy.SuspendLayout();
            this.tlpProxy.SuspendLayout();
            this.gbLogging.SuspendLayout();
            this.tlpLogging.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numQueryBatchSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numQueryTimeout)).BeginInit();
            this.pnlAddinConfig.SuspendLayout();
            this.tlpAddinConfig.SuspendLayout();
            this.pnlFeedItems.SuspendLayout();
            this.tlpFeedItems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFeedItems)).BeginInit();
            this.flpFeedItems.SuspendLayout();
            this.pnlLiveHelp.SuspendLayout();
            this.pnlInfoHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.BackColor = System.Drawing.Color.Transparent;
            this.tlpMain.ColumnCount = 5;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tlpMain.Controls.Add(this.pnlWhiteLeft, 1, 1);
            this.tlpMain.Controls.Add(this.pnlFooter, 0, 3);
            this.tlpMain.Controls.Add(this.pnlWhiteFooter, 1, 2);
            this.tlpMain.Controls.Add(this.pnlWhiteRight, 3, 1);
            this.tlpMain.Controls.Add(this.pnlMain, 2, 1);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 4;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(1218, 632);
            this.tlpMain.TabIndex = 1;
            // 
            // pnlWhiteLeft
            // 
            this.pnlWhiteLeft.BackColor = System.Drawing.Color.White;
            this.pnlWhiteLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWhiteLeft.Location = new System.Drawing.Point(15, 20);
            this.pnlWhiteLeft.Margin = new System.Windows.Forms.Padding(0);
            this.pnlWhiteLeft.Name = "pnlWhiteLeft";
            this.pnlWhiteLeft.Size = new System.Drawing.Size(5, 587);
            this.pnlWhiteLeft.TabIndex = 0;
            // 
            // pnlFooter
            // 
            this.tlpMain.SetColumnSpan(this.pnlFooter, 5);
            this.pnlFooter.Controls.Add(this.llWebHelp);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFooter.Location = new System.Drawing.Point(0, 612);
            this.pnlFooter.Margin = new System.Windows.Forms.Padding(0);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(1218, 20);
            this.pnlFooter.TabIndex = 2;
            // 
            // llWebHelp
            // 
            this.llWebHelp.AutoSize = true;
            this.llWebHelp.DisabledLinkColor = System.Drawing.Color.White;
            this.llWebHelp.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llWebHelp.LinkColor = System.Drawing.Color.White;
            this.llWebHelp.Location = new System.Drawing.Point(15, 4);
            this.llWebHelp.Name = "llWebHelp";
            this.llWebHelp.Size = new System.Drawing.Size(69, 14);
            this.llWebHelp.TabIndex = 0;
            this.llWebHelp.TabStop = true;
            this.llWebHelp.Text = "Toolkit Online";
            this.llWebHelp.VisitedLinkColor = System.Drawing.Color.White;
            this.llWebHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llWebHelp_LinkClicked);
            // 
            // pnlWhiteFooter
            // 
            this.pnlWhiteFooter.BackColor = System.Drawing.Color.White;
            this.tlpMain.SetColumnSpan(this.pnlWhiteFooter, 3);
            this.pnlWhiteFooter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWhiteFooter.Location = new System.Drawing.Point(15, 607);
            this.pnlWhiteFooter.Margin = new System.Windows.Forms.Padding(0);
            this.pnlWhiteFooter.Name = "pnlWhiteFooter";
            this.pnlWhiteFooter.Size = new System.Drawing.Size(1188, 5);
            this.pnlWhiteFooter.TabIndex = 2;
            // 
            // pnlWhiteRight
            // 
            this.pnlWhiteRight.BackColor = System.Drawing.Color.White;
            this.pnlWhiteRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWhiteRight.Location = new System.Drawing.Point(1198, 20);
            this.pnlWhiteRight.Margin = new System.Windows.Forms.Padding(0);
            this.pnlWhiteRight.Name = "pnlWhiteRight";
            this.pnlWhiteRight.Size = new System.Drawing.Size(5, 587);
            this.pnlWhiteRight.TabIndex = 3;
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.White;
            this.pnlMain.Controls.Add(this.tlpContent);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(20, 20);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(1178, 587);
            this.pnlMain.TabIndex = 5;
            // 
            // tlpContent
            // 
            this.tlpContent.ColumnCount = 2;
            this.tlpContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tlpContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpContent.Controls.Add(this.pnlMenu, 0, 1);
            this.tlpContent.Controls.Add(this.pnlFunction, 1, 2);
            this.tlpContent.Controls.Add(this.pnlInfoHeader, 1, 1);
            this.tlpContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpContent.Location = new System.Drawing.Point(0, 0);
            this.tlpContent.Margin = new System.Windows.Forms.Padding(0);
            this.tlpContent.Name = "tlpContent";
            this.tlpContent.RowCount = 3;
            this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tlpContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpContent.Size = new System.Drawing.Size(1178, 587);
            this.tlpContent.TabIndex = 0;
            // 
            // pnlMenu
            // 
            this.pnlMenu.Controls.Add(this.flpMenu);
            this.pnlMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMenu.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlMenu.Location = new System.Drawing.Point(0, 5);
            this.pnlMenu.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.pnlMenu.Name = "pnlMenu";
            this.tlpContent.SetRowSpan(this.pnlMenu, 2);
            this.pnlMenu.Size = new System.Drawing.Size(147, 582);
            this.pnlMenu.TabIndex = 0;
            // 
            // flpMenu
            // 
            this.flpMenu.BackColor = System.Drawing.Color.Transparent;
            this.flpMenu.Controls.Add(this.rbRtdConfig);
            this.flpMenu.Controls.Add(this.rbAddin);
            this.flpMenu.Controls.Add(this.rbEmail);
            this.flpMenu.Controls.Add(this.rbLiveHelp);
            this.flpMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpMenu.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpMenu.Location = new System.Drawing.Point(0, 0);
            this.flpMenu.Name = "flpMenu";
            this.flpMenu.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.flpMenu.Size = new System.Drawing.Size(147, 582);
            this.flpMenu.TabIndex = 0;
            // 
            // rbRtdConfig
            // 
            this.rbRtdConfig.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.rbRtdConfig.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbRtdConfig.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(63)))), ((int)(((byte)(116)))));
            this.rbRtdConfig.Image = global::Sollavo.TalvelixAdminTool.Properties.Resources.Earth;
            this.rbRtdConfig.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbRtdConfig.IsFlat = false;
            this.rbRtdConfig.IsPressed = false;
            this.rbRtdConfig.Location = new System.Drawing.Point(3, 13);
            this.rbRtdConfig.Margin = new System.Windows.Forms.Padding(3);
            this.rbRtdConfig.Name = "rbRtdConfig";
            this.rbRtdConfig.Padding = new System.Windows.Forms.Padding(2);
            this.rbRtdConfig.Size = new System.Drawing.Size(139, 36);
            this.rbRtdConfig.TabIndex = 0;
            this.rbRtdConfig.Text = "     RTD / Proxy";
            this.rbRtdConfig.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip.SetToolTip(this.rbRtdConfig, "hello");
            this.rbRtdConfig.Click += new System.EventHandler(this.rbRtdConfig_Click);
            // 
            // rbAddin
            // 
            this.rbAddin.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.rbAddin.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbAddin.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(63)))), ((int)(((byte)(116)))));
            this.rbAddin.Image = global::Sollavo.TalvelixAdminTool.Properties.Resources.Addin;
            this.rbAddin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbAddin.IsFlat = false;
            this.rbAddin.IsPressed = false;
            this.rbAddin.Location = new System.Drawing.Point(3, 55);
            this.rbAddin.Margin = new System.Windows.Forms.Padding(3);
            this.rbAddin.Name = "rbAddin";
            this.rbAddin.Padding = new System.Windows.Forms.Padding(2);
            this.rbAddin.Size = new System.Drawing.Size(139, 36);
            this.rbAddin.TabIndex = 1;
            this.rbAddin.Text = "      Addin Config";
            this.rbAddin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbAddin.Click += new System.EventHandler(this.rbAddin_Click);
            // 
            // rbEmail
            // 
            this.rbEmail.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.rbEmail.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbEmail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(63)))), ((int)(((byte)(116)))));
            this.rbEmail.Image = ((System.Drawing.Image)(resources.GetObject("rbEmail.Image")));
            this.rbEmail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbEmail.IsFlat = false;
            this.rbEmail.IsPressed = false;
            this.rbEmail.Location = new System.Drawing.Point(3, 97);
            this.rbEmail.Margin = new System.Windows.Forms.Padding(3);
            this.rbEmail.Name = "rbEmail";
            this.rbEmail.Padding = new System.Windows.Forms.Padding(2);
            this.rbEmail.Size = new System.Drawing.Size(139, 36);
            this.rbEmail.TabIndex = 2;
            this.rbEmail.Text = "        Support Email";
            this.rbEmail.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbEmail.Click += new System.EventHandler(this.rbEmail_Click);
            // 
            // rbLiveHelp
            // 
            this.rbLiveHelp.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.rbLiveHelp.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbLiveHelp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(63)))), ((int)(((byte)(116)))));
            this.rbLiveHelp.Image = global::Sollavo.TalvelixAdminTool.Properties.Resources.LivePerson;
            this.rbLiveHelp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rbLiveHelp.IsFlat = false;
            this.rbLiveHelp.IsPressed = false;
            this.rbLiveHelp.Location = new System.Drawing.Point(3, 139);
            this.rbLiveHelp.Margin = new System.Windows.Forms.Padding(3);
            this.rbLiveHelp.Name = "rbLiveHelp";
            this.rbLiveHelp.Padding = new System.Windows.Forms.Padding(2);
            this.rbLiveHelp.Size = new System.Drawing.Size(139, 36);
            this.rbLiveHelp.TabIndex = 3;
            this.rbLiveHelp.Text = "Live Help";
            this.rbLiveHelp.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbLiveHelp.Click += new System.EventHandler(this.rbLiveHelp_Click);
            // 
            // pnlFunction
            // 
            this.pnlFunction.Controls.Add(this.tlpRTD);
            this.pnlFunction.Controls.Add(this.pnlAddinConfig);
            this.pnlFunction.Controls.Add(this.pnlLiveHelp);
            this.pnlFunction.Controls.Add(this.supportEmailCtrl);
            this.pnlFunction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFunction.Location = new System.Drawing.Point(150, 55);
            this.pnlFunction.Margin = new System.Windows.Forms.Padding(0);
            this.pnlFunction.Name = "pnlFunction";
            this.pnlFunction.Size = new System.Drawing.Size(1028, 532);
            this.pnlFunction.TabIndex = 1;
            // 
            // tlpRTD
            // 
            this.tlpRTD.ColumnCount = 1;
            this.tlpRTD.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRTD.Controls.Add(this.pnlProxyTest, 0, 1);
            this.tlpRTD.Controls.Add(this.pnlRtdConfig, 0, 0);
            this.tlpRTD.Location = new System.Drawing.Point(359, 6);
            this.tlpRTD.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.tlpRTD.Name = "tlpRTD";
            this.tlpRTD.RowCount = 2;
            this.tlpRTD.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 349F));
            this.tlpRTD.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRTD.Size = new System.Drawing.Size(465, 526);
            this.tlpRTD.TabIndex = 4;
            // 
            // pnlProxyTest
            // 
            this.pnlProxyTest.BackColor = System.Drawing.Color.Transparent;
            this.pnlProxyTest.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlProxyTest.Controls.Add(this.tlpProxyTest);
            this.pnlProxyTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlProxyTest.Location = new System.Drawing.Point(0, 352);
            this.pnlProxyTest.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.pnlProxyTest.Name = "pnlProxyTest";
            this.pnlProxyTest.Size = new System.Drawing.Size(465, 174);
            this.pnlProxyTest.TabIndex = 4;
            // 
            // tlpProxyTest
            // 
            this.tlpProxyTest.BackColor = System.Drawing.Color.Transparent;
            this.tlpProxyTest.ColumnCount = 4;
            this.tlpProxyTest.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            this.tlpProxyTest.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpProxyTest.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tlpProxyTest.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tlpProxyTest.Controls.Add(this.flpProxy, 3, 1);
            this.tlpProxyTest.Controls.Add(this.txtMessage, 0, 1);
            this.tlpProxyTest.Controls.Add(this.lblProxyInfo, 0, 0);
            this.tlpProxyTest.Controls.Add(this.btnRunQuickTest, 2, 3);
            this.tlpProxyTest.Controls.Add(this.btnRunTest, 3, 3);
            this.tlpProxyTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpProxyTest.Location = new System.Drawing.Point(0, 0);
            this.tlpProxyTest.Name = "tlpProxyTest";
            this.tlpProxyTest.RowCount = 4;
            this.tlpProxyTest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpProxyTest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpProxyTest.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpProxyTest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tlpProxyTest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpProxyTest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpProxyTest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpProxyTest.Size = new System.Drawing.Size(463, 172);
            this.tlpProxyTest.TabIndex = 0;
            // 
            // flpProxy
            // 
            this.flpProxy.Controls.Add(this.pbRunning);
            this.flpProxy.Controls.Add(this.btnClear);
            this.flpProxy.Controls.Add(this.btnCopy);
            this.flpProxy.Controls.Add(this.btnSaveMessage);
            this.flpProxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpProxy.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flpProxy.Location = new System.Drawing.Point(383, 20);
            this.flpProxy.Margin = new System.Windows.Forms.Padding(0);
            this.flpProxy.Name = "flpProxy";
            this.flpProxy.Size = new System.Drawing.Size(80, 117);
            this.flpProxy.TabIndex = 2;
            // 
            // pbRunning
            // 
            this.pbRunning.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbRunning.Image = global::Sollavo.TalvelixAdminTool.Properties.Resources.Searching;
            this.pbRunning.Location = new System.Drawing.Point(15, 0);
            this.pbRunning.Margin = new System.Windows.Forms.Padding(0);
            this.pbRunning.Name = "pbRunning";
            this.pbRunning.Size = new System.Drawing.Size(51, 50);
            this.pbRunning.TabIndex = 0;
            this.pbRunning.TabStop = false;
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.Location = new System.Drawing.Point(3, 53);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopy.Location = new System.Drawing.Point(3, 82);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(75, 23);
            this.btnCopy.TabIndex = 2;
            this.btnCopy.Text = "Copy";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnSaveMessage
            // 
            this.btnSaveMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveMessage.Location = new System.Drawing.Point(84, 3);
            this.btnSaveMessage.Name = "btnSaveMessage";
            this.btnSaveMessage.Size = new System.Drawing.Size(75, 23);
            this.btnSaveMessage.TabIndex = 0;
            this.btnSaveMessage.Text = "Save";
            this.btnSaveMessage.UseVisualStyleBackColor = true;
            this.btnSaveMessage.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtMessage
            // 
            this.txtMessage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(229)))), ((int)(((byte)(231)))));
            this.tlpProxyTest.SetColumnSpan(this.txtMessage, 3);
            this.txtMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtMessage.Location = new System.Drawing.Point(3, 23);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMessage.Size = new System.Drawing.Size(377, 111);
            this.txtMessage.TabIndex = 1;
            // 
            // lblProxyInfo
            // 
            this.lblProxyInfo.AutoSize = true;
            this.lblProxyInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(63)))), ((int)(((byte)(116)))));
            this.tlpProxyTest.SetColumnSpan(this.lblProxyInfo, 4);
            this.lblProxyInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblProxyInfo.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProxyInfo.ForeColor = System.Drawing.Color.White;
            this.lblProxyInfo.Location = new System.Drawing.Point(0, 0);
            this.lblProxyInfo.Margin = new System.Windows.Forms.Padding(0);
            this.lblProxyInfo.Name = "lblProxyInfo";
            this.lblProxyInfo.Size = new System.Drawing.Size(463, 20);
            this.lblProxyInfo.TabIndex = 0;
            this.lblProxyInfo.Text = "CONNECTION TEST: Run the connection test using settings above.";
            // 
            // btnRunQuickTest
            // 
            this.btnRunQuickTest.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnRunQuickTest.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnRunQuickTest.Location = new System.Drawing.Point(306, 143);
            this.btnRunQuickTest.Name = "btnRunQuickTest";
            this.btnRunQuickTest.Size = new System.Drawing.Size(74, 23);
            this.btnRunQuickTest.TabIndex = 4;
            this.btnRunQuickTest.Text = "Quick Test";
            this.btnRunQuickTest.UseVisualStyleBackColor = true;
            this.btnRunQuickTest.Click += new System.EventHandler(this.btnRunQuickTest_Click);
            // 
            // btnRunTest
            // 
            this.btnRunTest.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnRunTest.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnRunTest.Location = new System.Drawing.Point(386, 143);
            this.btnRunTest.Name = "btnRunTest";
            this.btnRunTest.Size = new System.Drawing.Size(74, 23);
            this.btnRunTest.TabIndex = 3;
            this.btnRunTest.Text = "Full Test";
            this.btnRunTest.UseVisualStyleBackColor = true;
            this.btnRunTest.Click += new System.EventHandler(this.btnRunTest_Click);
            // 
            // pnlRtdConfig
            // 
            this.pnlRtdConfig.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlRtdConfig.Controls.Add(this.tlpRtdLocal);
            this.pnlRtdConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRtdConfig.Location = new System.Drawing.Point(0, 3);
            this.pnlRtdConfig.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.pnlRtdConfig.Name = "pnlRtdConfig";
            this.pnlRtdConfig.Size = new System.Drawing.Size(465, 343);
            this.pnlRtdConfig.TabIndex = 0;
            // 
            // tlpRtdLocal
            // 
            this.tlpRtdLocal.ColumnCount = 4;
            this.tlpRtdLocal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tlpRtdLocal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tlpRtdLocal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 145F));
            this.tlpRtdLocal.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpRtdLocal.Controls.Add(this.lblApiUrl, 0, 0);
            this.tlpRtdLocal.Controls.Add(this.txtApiUrl, 1, 0);
            this.tlpRtdLocal.Controls.Add(this.gbProxy, 0, 6);
            this.tlpRtdLocal.Controls.Add(this.lblEnableHttpCompression, 0, 1);
            this.tlpRtdLocal.Controls.Add(this.chkEnableHttpCompression, 2, 1);
            this.tlpRtdLocal.Controls.Add(this.gbLogging, 0, 7);
            this.tlpRtdLocal.Controls.Add(this.btnSaveRtdLocalConfig, 3, 8);
            this.tlpRtdLocal.Controls.Add(this.label4, 3, 2);
            this.tlpRtdLocal.Controls.Add(this.numQueryBatchSize, 2, 2);
            this.tlpRtdLocal.Controls.Add(this.label1, 0, 2);
            this.tlpRtdLocal.Controls.Add(this.label3, 3, 3);
            this.tlpRtdLocal.Controls.Add(this.numQueryTimeout, 2, 3);
            this.tlpRtdLocal.Controls.Add(this.label2, 0, 3);
            this.tlpRtdLocal.Controls.Add(this.label5, 0, 4);
            this.tlpRtdLocal.Controls.Add(this.txtClientCurrency, 2, 4);
            this.tlpRtdLocal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpRtdLocal.Location = new System.Drawing.Point(0, 0);
            this.tlpRtdLocal.Margin = new System.Windows.Forms.Padding(5);
            this.tlpRtdLocal.Name = "tlpRtdLocal";
            this.tlpRtdLocal.RowCount = 9;
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 71F));
            this.tlpRtdLocal.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tlpRtdLocal.Size = new System.Drawing.Size(463, 341);
            this.tlpRtdLocal.TabIndex = 0;
            // 
            // lblApiUrl
            // 
            this.lblApiUrl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblApiUrl.AutoSize = true;
            this.lblApiUrl.Location = new System.Drawing.Point(3, 6);
            this.lblApiUrl.Margin = new System.Windows.Forms.Padding(3);
            this.lblApiUrl.Name = "lblApiUrl";
            this.lblApiUrl.Size = new System.Drawing.Size(50, 13);
            this.lblApiUrl.TabIndex = 0;
            this.lblApiUrl.Text = "Api URL:";
            // 
            // txtApiUrl
            // 
            this.tlpRtdLocal.SetColumnSpan(this.txtApiUrl, 3);
            this.txtApiUrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtApiUrl.Location = new System.Drawing.Point(117, 3);
            this.txtApiUrl.MaxLength = 255;
            this.txtApiUrl.Name = "txtApiUrl";
            this.txtApiUrl.Size = new System.Drawing.Size(343, 20);
            this.txtApiUrl.TabIndex = 1;
            // 
            // gbProxy
            // 
            this.tlpRtdLocal.SetColumnSpan(this.gbProxy, 4);
            this.gbProxy.Controls.Add(this.tlpProxy);
            this.gbProxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbProxy.Location = new System.Drawing.Point(2, 123);
            this.gbProxy.Margin = new System.Windows.Forms.Padding(2);
            this.gbProxy.Name = "gbProxy";
            this.gbProxy.Padding = new System.Windows.Forms.Padding(2);
            this.gbProxy.Size = new System.Drawing.Size(459, 118);
            this.gbProxy.TabIndex = 4;
            this.gbProxy.TabStop = false;
            this.gbProxy.Text = "Proxy";
            // 
            // tlpProxy
            // 
            this.tlpProxy.ColumnCount = 4;
            this.tlpProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tlpProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 195F));
            this.tlpProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpProxy.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.tlpProxy.Controls.Add(this.chkOverrideLanSettings, 0, 0);
            this.tlpProxy.Controls.Add(this.radNoProxy, 1, 1);
            this.tlpProxy.Controls.Add(this.radManualProxy, 1, 2);
            this.tlpProxy.Controls.Add(this.radManualPac, 1, 3);
            this.tlpProxy.Controls.Add(this.txtProxyServerAddress, 2, 2);
            this.tlpProxy.Controls.Add(this.txtPacUri, 2, 3);
            this.tlpProxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpProxy.Location = new System.Drawing.Point(2, 15);
            this.tlpProxy.Name = "tlpProxy";
            this.tlpProxy.RowCount = 4;
            this.tlpProxy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpProxy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpProxy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpProxy.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpProxy.Size = new System.Drawing.Size(455, 101);
            this.tlpProxy.TabIndex = 0;
            // 
            // chkOverrideLanSettings
            // 
            this.chkOverrideLanSettings.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkOverrideLanSettings.AutoSize = true;
            this.tlpProxy.SetColumnSpan(this.chkOverrideLanSettings, 3);
            this.chkOverrideLanSettings.Location = new System.Drawing.Point(3, 4);
            this.chkOverrideLanSettings.Name = "chkOverrideLanSettings";
            this.chkOverrideLanSettings.Size = new System.Drawing.Size(235, 17);
            this.chkOverrideLanSettings.TabIndex = 0;
            this.chkOverrideLanSettings.Text = " Override Local Area Network (LAN) settings";
            this.chkOverrideLanSettings.UseVisualStyleBackColor = true;
            this.chkOverrideLanSettings.CheckedChanged += new System.EventHandler(this.chkOverrideLanSettings_CheckedChanged);
            // 
            // radNoProxy
            // 
            this.radNoProxy.AutoSize = true;
            this.radNoProxy.Location = new System.Drawing.Point(13, 28);
            this.radNoProxy.Name = "radNoProxy";
            this.radNoProxy.Size = new System.Drawing.Size(67, 17);
            this.radNoProxy.TabIndex = 1;
            this.radNoProxy.TabStop = true;
            this.radNoProxy.Text = "No proxy";
            this.radNoProxy.UseVisualStyleBackColor = true;
            this.radNoProxy.CheckedChanged += new System.EventHandler(this.proxyRadioButton_CheckedChanged);
            // 
            // radManualProxy
            // 
            this.radManualProxy.AutoSize = true;
            this.radManualProxy.Location = new System.Drawing.Point(13, 53);
            this.radManualProxy.Name = "radManualProxy";
            this.radManualProxy.Size = new System.Drawing.Size(189, 17);
            this.radManualProxy.TabIndex = 2;
            this.radManualProxy.TabStop = true;
            this.radManualProxy.Text = "Manual proxy config: (HTTP proxy)";
            this.radManualProxy.UseVisualStyleBackColor = true;
            this.radManualProxy.CheckedChanged += new System.EventHandler(this.proxyRadioButton_CheckedChanged);
            // 
            // radManualPac
            // 
            this.radManualPac.AutoSize = true;
            this.radManualPac.Location = new System.Drawing.Point(13, 78);
            this.radManualPac.Name = "radManualPac";
            this.radManualPac.Size = new System.Drawing.Size(169, 17);
            this.radManualPac.TabIndex = 4;
            this.radManualPac.TabStop = true;
            this.radManualPac.Text = "Manual PAC support: (PAC uri)";
            this.radManualPac.UseVisualStyleBackColor = true;
            this.radManualPac.CheckedChanged += new System.EventHandler(this.proxyRadioButton_CheckedChanged);
            // 
            // txtProxyServerAddress
            // 
            this.txtProxyServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtProxyServerAddress.Location = new System.Drawing.Point(208, 53);
            this.txtProxyServerAddress.MaxLength = 255;
            this.txtProxyServerAddress.Name = "txtProxyServerAddress";
            this.txtProxyServerAddress.Size = new System.Drawing.Size(239, 20);
            this.txtProxyServerAddress.TabIndex = 3;
            // 
            // txtPacUri
            // 
            this.txtPacUri.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPacUri.Location = new System.Drawing.Point(208, 78);
            this.txtPacUri.MaxLength = 255;
            this.txtPacUri.Name = "txtPacUri";
            this.txtPacUri.Size = new System.Drawing.Size(239, 20);
            this.txtPacUri.TabIndex = 5;
            // 
            // lblEnableHttpCompression
            // 
            this.lblEnableHttpCompression.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblEnableHttpCompression.AutoSize = true;
            this.tlpRtdLocal.SetColumnSpan(this.lblEnableHttpCompression, 2);
            this.lblEnableHttpCompression.Location = new System.Drawing.Point(3, 30);
            this.lblEnableHttpCompression.Name = "lblEnableHttpCompression";
            this.lblEnableHttpCompression.Size = new System.Drawing.Size(129, 13);
            this.lblEnableHttpCompression.TabIndex = 2;
            this.lblEnableHttpCompression.Text = "Enable Http Compression:";
            // 
            // chkEnableHttpCompression
            // 
            this.chkEnableHttpCompression.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkEnableHttpCompression.AutoSize = true;
            this.chkEnableHttpCompression.Location = new System.Drawing.Point(141, 29);
            this.chkEnableHttpCompression.Name = "chkEnableHttpCompression";
            this.chkEnableHttpCompression.Size = new System.Drawing.Size(15, 14);
            this.chkEnableHttpCompression.TabIndex = 3;
            this.chkEnableHttpCompression.UseVisualStyleBackColor = true;
            // 
            // gbLogging
            // 
            this.tlpRtdLocal.SetColumnSpan(this.gbLogging, 4);
            this.gbLogging.Controls.Add(this.tlpLogging);
            this.gbLogging.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbLogging.Location = new System.Drawing.Point(2, 245);
            this.gbLogging.Margin = new System.Windows.Forms.Padding(2);
            this.gbLogging.Name = "gbLogging";
            this.gbLogging.Padding = new System.Windows.Forms.Padding(2);
            this.gbLogging.Size = new System.Drawing.Size(459, 67);
            this.gbLogging.TabIndex = 5;
            this.gbLogging.TabStop = false;
            this.gbLogging.Text = "Logging";
            // 
            // tlpLogging
            // 
            this.tlpLogging.ColumnCount = 4;
            this.tlpLogging.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 107F));
            this.tlpLogging.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this.tlpLogging.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tlpLogging.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLogging.Controls.Add(this.chkEventLogEnabled, 1, 0);
            this.tlpLogging.Controls.Add(this.lblEventLogEnabled, 0, 0);
            this.tlpLogging.Controls.Add(this.chkLogFileEnabled, 1, 1);
            this.tlpLogging.Controls.Add(this.cboLogFileLevel, 3, 1);
            this.tlpLogging.Controls.Add(this.lblLogFileEnabled, 0, 1);
            this.tlpLogging.Controls.Add(this.cboLogEventLogLevel, 3, 0);
            this.tlpLogging.Controls.Add(this.lblLogFileLevel, 2, 1);
            this.tlpLogging.Controls.Add(this.lblLogEventLogLevel, 2, 0);
            this.tlpLogging.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLogging.Location = new System.Drawing.Point(2, 15);
            this.tlpLogging.Name = "tlpLogging";
            this.tlpLogging.RowCount = 2;
            this.tlpLogging.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpLogging.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpLogging.Size = new System.Drawing.Size(455, 50);
            this.tlpLogging.TabIndex = 0;
            // 
            // chkEventLogEnabled
            // 
            this.chkEventLogEnabled.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkEventLogEnabled.AutoSize = true;
            this.chkEventLogEnabled.Location = new System.Drawing.Point(110, 5);
            this.chkEventLogEnabled.Name = "chkEventLogEnabled";
            this.chkEventLogEnabled.Size = new System.Drawing.Size(15, 14);
            this.chkEventLogEnabled.TabIndex = 1;
            this.chkEventLogEnabled.UseVisualStyleBackColor = true;
            // 
            // lblEventLogEnabled
            // 
            this.lblEventLogEnabled.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblEventLogEnabled.AutoSize = true;
            this.lblEventLogEnabled.Location = new System.Drawing.Point(3, 6);
            this.lblEventLogEnabled.Name = "lblEventLogEnabled";
            this.lblEventLogEnabled.Size = new System.Drawing.Size(101, 13);
            this.lblEventLogEnabled.TabIndex = 0;
            this.lblEventLogEnabled.Text = "Event Log Enabled:";
            // 
            // chkLogFileEnabled
            // 
            this.chkLogFileEnabled.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.chkLogFileEnabled.AutoSize = true;
            this.chkLogFileEnabled.Location = new System.Drawing.Point(110, 30);
            this.chkLogFileEnabled.Name = "chkLogFileEnabled";
            this.chkLogFileEnabled.Size = new System.Drawing.Size(15, 14);
            this.chkLogFileEnabled.TabIndex = 5;
            this.chkLogFileEnabled.UseVisualStyleBackColor = true;
            // 
            // cboLogFileLevel
            // 
            this.cboLogFileLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLogFileLevel.FormattingEnabled = true;
            this.cboLogFileLevel.Location = new System.Drawing.Point(261, 28);
            this.cboLogFileLevel.Name = "cboLogFileLevel";
            this.cboLogFileLevel.Size = new System.Drawing.Size(114, 21);
            this.cboLogFileLevel.TabIndex = 7;
            // 
            // lblLogFileEnabled
            // 
            this.lblLogFileEnabled.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLogFileEnabled.AutoSize = true;
            this.lblLogFileEnabled.Location = new System.Drawing.Point(3, 31);
            this.lblLogFileEnabled.Name = "lblLogFileEnabled";
            this.lblLogFileEnabled.Size = new System.Drawing.Size(89, 13);
            this.lblLogFileEnabled.TabIndex = 4;
            this.lblLogFileEnabled.Text = "Log File Enabled:";
            // 
            // cboLogEventLogLevel
            // 
            this.cboLogEventLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLogEventLogLevel.FormattingEnabled = true;
            this.cboLogEventLogLevel.Location = new System.Drawing.Point(261, 3);
            this.cboLogEventLogLevel.Name = "cboLogEventLogLevel";
            this.cboLogEventLogLevel.Size = new System.Drawing.Size(114, 21);
            this.cboLogEventLogLevel.TabIndex = 3;
            // 
            // lblLogFileLevel
            // 
            this.lblLogFileLevel.AutoSize = true;
            this.lblLogFileLevel.Location = new System.Drawing.Point(141, 31);
            this.lblLogFileLevel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.lblLogFileLevel.Name = "lblLogFileLevel";
            this.lblLogFileLevel.Size = new System.Drawing.Size(76, 13);
            this.lblLogFileLevel.TabIndex = 6;
            this.lblLogFileLevel.Text = "Log File Level:";
            // 
            // lblLogEventLogLevel
            // 
            this.lblLogEventLogLevel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLogEventLogLevel.AutoSize = true;
            this.lblLogEventLogLevel.Location = new System.Drawing.Point(141, 6);
            this.lblLogEventLogLevel.Name = "lblLogEventLogLevel";
            this.lblLogEventLogLevel.Size = new System.Drawing.Size(109, 13);
            this.lblLogEventLogLevel.TabIndex = 2;
            this.lblLogEventLogLevel.Text = "Log Event Log Level:";
            // 
            // btnSaveRtdLocalConfig
            // 
            this.btnSaveRtdLocalConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveRtdLocalConfig.Location = new System.Drawing.Point(356, 315);
            this.btnSaveRtdLocalConfig.Margin = new System.Windows.Forms.Padding(1);
            this.btnSaveRtdLocalConfig.Name = "btnSaveRtdLocalConfig";
            this.btnSaveRtdLocalConfig.Padding = new System.Windows.Forms.Padding(2);
            this.btnSaveRtdLocalConfig.Size = new System.Drawing.Size(106, 23);
            this.btnSaveRtdLocalConfig.TabIndex = 6;
            this.btnSaveRtdLocalConfig.Text = "Save";
            this.btnSaveRtdLocalConfig.UseVisualStyleBackColor = true;
            this.btnSaveRtdLocalConfig.Click += new System.EventHandler(this.btnSaveRtdLocalConfig_Click);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.tlpRtdLocal.SetColumnSpan(this.label1, 2);
            this.label1.Location = new System.Drawing.Point(3, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(92, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Query Batch Size:";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(286, 77);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(111, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "0 = Use server default";
            // 
            // numQueryBatchSize
            // 
            this.numQueryBatchSize.Location = new System.Drawing.Point(141, 51);
            this.numQueryBatchSize.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numQueryBatchSize.Name = "numQueryBatchSize";
            this.numQueryBatchSize.Size = new System.Drawing.Size(139, 20);
            this.numQueryBatchSize.TabIndex = 4;
            // 
            // numQueryTimeout
            // 
            this.numQueryTimeout.Location = new System.Drawing.Point(141, 75);
            this.numQueryTimeout.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numQueryTimeout.Name = "numQueryTimeout";
            this.numQueryTimeout.Size = new System.Drawing.Size(139, 20);
            this.numQueryTimeout.TabIndex = 5;
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 101);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(81, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Client Currency:";
            // 
            // pnlAddinConfig
            // 
            this.pnlAddinConfig.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlAddinConfig.Controls.Add(this.tlpAddinConfig);
            this.pnlAddinConfig.Location = new System.Drawing.Point(3, 13);
            this.pnlAddinConfig.Name = "pnlAddinConfig";
            this.pnlAddinConfig.Size = new System.Drawing.Size(349, 376);
            this.pnlAddinConfig.TabIndex = 3;
            // 
            // tlpAddinConfig
            // 
            this.tlpAddinConfig.ColumnCount = 2;
            this.tlpAddinConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 147F));
            this.tlpAddinConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpAddinConfig.Controls.Add(this.lblFeedItems, 0, 0);
            this.tlpAddinConfig.Controls.Add(this.lblSupportEmail, 0, 2);
            this.tlpAddinConfig.Controls.Add(this.lblLoaderLogDirectoryName, 0, 4);
            this.tlpAddinConfig.Controls.Add(this.pnlFeedItems, 1, 0);
            this.tlpAddinConfig.Controls.Add(this.lblLogDirectoryName, 0, 5);
            this.tlpAddinConfig.Controls.Add(this.txtSupportEmail, 1, 2);
            this.tlpAddinConfig.Controls.Add(this.lblHelpUrl, 0, 1);
            this.tlpAddinConfig.Controls.Add(this.lblMailServer, 0, 3);
            this.tlpAddinConfig.Controls.Add(this.txtHelpUrl, 1, 1);
            this.tlpAddinConfig.Controls.Add(this.txtMailServer, 1, 3);
            this.tlpAddinConfig.Controls.Add(this.txtLoaderLogDirectoryName, 1, 4);
            this.tlpAddinConfig.Controls.Add(this.txtLogDirectoryName, 1, 5);
            this.tlpAddinConfig.Controls.Add(this.btnSaveAddinConfig, 1, 6);
            this.tlpAddinConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpAddinConfig.Location = new System.Drawing.Point(0, 0);
            this.tlpAddinConfig.Margin = new System.Windows.Forms.Padding(5);
            this.tlpAddinConfig.Name = "tlpAddinConfig";
            this.tlpAddinConfig.RowCount = 7;
            this.tlpAddinConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpAddinConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpAddinConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpAddinConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpAddinConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tlpAddinConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tlpAddinConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tlpAddinConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpAddinConfig.Size = new System.Drawing.Size(347, 374);
            this.tlpAddinConfig.TabIndex = 0;
            // 
            // lblFeedItems
            // 
            this.lblFeedItems.AutoSize = true;
            this.lblFeedItems.Location = new System.Drawing.Point(3, 3);
            this.lblFeedItems.Margin = new System.Windows.Forms.Padding(3);
            this.lblFeedItems.Name = "lblFeedItems";
            this.lblFeedItems.Size = new System.Drawing.Size(62, 13);
            this.lblFeedItems.TabIndex = 0;
            this.lblFeedItems.Text = "Feed Items:";
            // 
            // lblSupportEmail
            // 
            this.lblSupportEmail.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSupportEmail.AutoSize = true;
            this.lblSupportEmail.Location = new System.Drawing.Point(3, 246);
            this.lblSupportEmail.Name = "lblSupportEmail";
            this.lblSupportEmail.Size = new System.Drawing.Size(75, 13);
            this.lblSupportEmail.TabIndex = 5;
            this.lblSupportEmail.Text = "Support Email:";
            // 
            // lblLoaderLogDirectoryName
            // 
            this.lblLoaderLogDirectoryName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLoaderLogDirectoryName.AutoSize = true;
            this.lblLoaderLogDirectoryName.Location = new System.Drawing.Point(3, 296);
            this.lblLoaderLogDirectoryName.Name = "lblLoaderLogDirectoryName";
            this.lblLoaderLogDirectoryName.Size = new System.Drawing.Size(140, 13);
            this.lblLoaderLogDirectoryName.TabIndex = 9;
            this.lblLoaderLogDirectoryName.Text = "Loader Log Directory Name:";
            // 
            // pnlFeedItems
            // 
            this.pnlFeedItems.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlFeedItems.Controls.Add(this.tlpFeedItems);
            this.pnlFeedItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFeedItems.Location = new System.Drawing.Point(150, 3);
            this.pnlFeedItems.Name = "pnlFeedItems";
            this.pnlFeedItems.Size = new System.Drawing.Size(194, 209);
            this.pnlFeedItems.TabIndex = 6;
            // 
            // tlpFeedItems
            // 
            this.tlpFeedItems.ColumnCount = 1;
            this.tlpFeedItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpFeedItems.Controls.Add(this.dgvFeedItems, 0, 0);
            this.tlpFeedItems.Controls.Add(this.flpFeedItems, 0, 1);
            this.tlpFeedItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpFeedItems.Location = new System.Drawing.Point(0, 0);
            this.tlpFeedItems.Margin = new System.Windows.Forms.Padding(0);
            this.tlpFeedItems.Name = "tlpFeedItems";
            this.tlpFeedItems.RowCount = 2;
            this.tlpFeedItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpFeedItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tlpFeedItems.Size = new System.Drawing.Size(192, 207);
            this.tlpFeedItems.TabIndex = 0;
            // 
            // dgvFeedItems
            // 
            this.dgvFeedItems.AllowUserToAddRows = false;
            this.dgvFeedItems.AllowUserToDeleteRows = false;
            this.dgvFeedItems.BackgroundColor = System.Drawing.Color.White;
            this.dgvFeedItems.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvFeedItems.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvFeedItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDisplayName,
            this.colUrl});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvFeedItems.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvFeedItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFeedItems.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(229)))), ((int)(((byte)(231)))));
            this.dgvFeedItems.Location = new System.Drawing.Point(3, 3);
            this.dgvFeedItems.Name = "dgvFeedItems";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvFeedItems.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvFeedItems.RowHeadersVisible = false;
            this.dgvFeedItems.RowTemplate.Height = 21;
            this.dgvFeedItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFeedItems.Size = new System.Drawing.Size(186, 171);
            this.dgvFeedItems.TabIndex = 0;
            this.dgvFeedItems.SelectionChanged += new System.EventHandler(this.dgvFeedItems_SelectionChanged);
            // 
            // colDisplayName
            // 
            this.colDisplayName.DataPropertyName = "DisplayName";
            this.colDisplayName.HeaderText = "Display Name";
            this.colDisplayName.MaxInputLength = 255;
            this.colDisplayName.Name = "colDisplayName";
            // 
            // colUrl
            // 
            this.colUrl.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colUrl.DataPropertyName = "Url";
            this.colUrl.HeaderText = "Url";
            this.colUrl.MaxInputLength = 255;
            this.colUrl.Name = "colUrl";
            // 
            // flpFeedItems
            // 
            this.flpFeedItems.Controls.Add(this.btnDeleteFeed);
            this.flpFeedItems.Controls.Add(this.btnAddFeed);
            this.flpFeedItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flpFeedItems.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flpFeedItems.Location = new System.Drawing.Point(0, 177);
            this.flpFeedItems.Margin = new System.Windows.Forms.Padding(0);
            this.flpFeedItems.Name = "flpFeedItems";
            this.flpFeedItems.Size = new System.Drawing.Size(192, 30);
            this.flpFeedItems.TabIndex = 1;
            // 
            // btnDeleteFeed
            // 
            this.btnDeleteFeed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteFeed.Enabled = false;
            this.btnDeleteFeed.Location = new System.Drawing.Point(114, 3);
            this.btnDeleteFeed.Name = "btnDeleteFeed";
            this.btnDeleteFeed.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteFeed.TabIndex = 1;
            this.btnDeleteFeed.Text = "Delete Feed";
            this.btnDeleteFeed.UseVisualStyleBackColor = true;
            this.btnDeleteFeed.Click += new System.EventHandler(this.btnDeleteFeed_Click);
            // 
            // btnAddFeed
            // 
            this.btnAddFeed.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddFeed.Location = new System.Drawing.Point(33, 3);
            this.btnAddFeed.Name = "btnAddFeed";
            this.btnAddFeed.Size = new System.Drawing.Size(75, 23);
            this.btnAddFeed.TabIndex = 0;
            this.btnAddFeed.Text = "Add Feed";
            this.btnAddFeed.UseVisualStyleBackColor = true;
            this.btnAddFeed.Click += new System.EventHandler(this.btnAddFeed_Click);
            // 
            // lblLogDirectoryName
            // 
            this.lblLogDirectoryName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLogDirectoryName.AutoSize = true;
            this.lblLogDirectoryName.Location = new System.Drawing.Point(3, 321);
            this.lblLogDirectoryName.Name = "lblLogDirectoryName";
            this.lblLogDirectoryName.Size = new System.Drawing.Size(104, 13);
            this.lblLogDirectoryName.TabIndex = 11;
            this.lblLogDirectoryName.Text = "Log Directory Name:";
            // 
            // txtSupportEmail
            // 
            this.txtSupportEmail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSupportEmail.Location = new System.Drawing.Point(150, 243);
            this.txtSupportEmail.MaxLength = 255;
            this.txtSupportEmail.Name = "txtSupportEmail";
            this.txtSupportEmail.Size = new System.Drawing.Size(194, 20);
            this.txtSupportEmail.TabIndex = 6;
            // 
            // lblHelpUrl
            // 
            this.lblHelpUrl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblHelpUrl.AutoSize = true;
            this.lblHelpUrl.Location = new System.Drawing.Point(3, 221);
            this.lblHelpUrl.Name = "lblHelpUrl";
            this.lblHelpUrl.Size = new System.Drawing.Size(57, 13);
            this.lblHelpUrl.TabIndex = 1;
            this.lblHelpUrl.Text = "Help URL:";
            // 
            // lblMailServer
            // 
            this.lblMailServer.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblMailServer.AutoSize = true;
            this.lblMailServer.Location = new System.Drawing.Point(3, 271);
            this.lblMailServer.Name = "lblMailServer";
            this.lblMailServer.Size = new System.Drawing.Size(63, 13);
            this.lblMailServer.TabIndex = 7;
            this.lblMailServer.Text = "Mail Server:";
            // 
            // txtHelpUrl
            // 
            this.txtHelpUrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtHelpUrl.Location = new System.Drawing.Point(150, 218);
            this.txtHelpUrl.MaxLength = 255;
            this.txtHelpUrl.Name = "txtHelpUrl";
            this.txtHelpUrl.Size = new System.Drawing.Size(194, 20);
            this.txtHelpUrl.TabIndex = 2;
            // 
            // txtMailServer
            // 
            this.txtMailServer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtMailServer.Location = new System.Drawing.Point(150, 268);
            this.txtMailServer.MaxLength = 255;
            this.txtMailServer.Name = "txtMailServer";
            this.txtMailServer.Size = new System.Drawing.Size(194, 20);
            this.txtMailServer.TabIndex = 8;
            // 
            // txtLoaderLogDirectoryName
            // 
            this.txtLoaderLogDirectoryName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLoaderLogDirectoryName.Location = new System.Drawing.Point(150, 293);
            this.txtLoaderLogDirectoryName.MaxLength = 255;
            this.txtLoaderLogDirectoryName.Name = "txtLoaderLogDirectoryName";
            this.txtLoaderLogDirectoryName.Size = new System.Drawing.Size(194, 20);
            this.txtLoaderLogDirectoryName.TabIndex = 10;
            // 
            // txtLogDirectoryName
            // 
            this.txtLogDirectoryName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLogDirectoryName.Location = new System.Drawing.Point(150, 318);
            this.txtLogDirectoryName.MaxLength = 255;
            this.txtLogDirectoryName.Name = "txtLogDirectoryName";
            this.txtLogDirectoryName.Size = new System.Drawing.Size(194, 20);
            this.txtLogDirectoryName.TabIndex = 12;
            // 
            // btnSaveAddinConfig
            // 
            this.btnSaveAddinConfig.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnSaveAddinConfig.Location = new System.Drawing.Point(269, 346);
            this.btnSaveAddinConfig.Name = "btnSaveAddinConfig";
            this.btnSaveAddinConfig.Size = new System.Drawing.Size(75, 23);
            this.btnSaveAddinConfig.TabIndex = 13;
            this.btnSaveAddinConfig.Text = "Save";
            this.btnSaveAddinConfig.UseVisualStyleBackColor = true;
            this.btnSaveAddinConfig.Click += new System.EventHandler(this.btnSaveAddinConfig_Click);
            // 
            // pnlLiveHelp
            // 
            this.pnlLiveHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlLiveHelp.Controls.Add(this.webHelp);
            this.pnlLiveHelp.Location = new System.Drawing.Point(831, 315);
            this.pnlLiveHelp.Name = "pnlLiveHelp";
            this.pnlLiveHelp.Size = new System.Drawing.Size(194, 100);
            this.pnlLiveHelp.TabIndex = 1;
            // 
            // webHelp
            // 
            this.webHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webHelp.IsWebBrowserContextMenuEnabled = false;
            this.webHelp.Location = new System.Drawing.Point(0, 0);
            this.webHelp.MinimumSize = new System.Drawing.Size(20, 20);
            this.webHelp.Name = "webHelp";
            this.webHelp.ScriptErrorsSuppressed = true;
            this.webHelp.ScrollBarsEnabled = false;
            this.webHelp.Size = new System.Drawing.Size(192, 98);
            this.webHelp.TabIndex = 0;
            this.webHelp.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webHelp_Navigating);
            this.webHelp.NewWindow += new System.ComponentModel.CancelEventHandler(this.webHelp_NewWindow);
            // 
            // supportEmailCtrl
            // 
            this.supportEmailCtrl.AttachmentBoxBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(229)))), ((int)(((byte)(231)))));
            this.supportEmailCtrl.BackColor = System.Drawing.Color.Transparent;
            this.supportEmailCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.supportEmailCtrl.InitialText = null;
            this.supportEmailCtrl.LoaderLogDirectoryName = null;
            this.supportEmailCtrl.Location = new System.Drawing.Point(831, 6);
            this.supportEmailCtrl.LogDirectoryName = null;
            this.supportEmailCtrl.Name = "supportEmailCtrl";
            this.supportEmailCtrl.Reason = default(Sollavo.TalvelixClientCommon.Controls.SupportEmail.EmailReason);
            this.supportEmailCtrl.ShowCancelButton = false;
            this.supportEmailCtrl.ShowReasonLabel = false;
            this.supportEmailCtrl.Size = new System.Drawing.Size(194, 278);
            this.supportEmailCtrl.Status = null;
            this.supportEmailCtrl.StatusBoxBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(229)))), ((int)(((byte)(231)))));
            this.supportEmailCtrl.SupportEmailAddress = null;
            this.supportEmailCtrl.TabIndex = 0;
            // 
            // pnlInfoHeader
            // 
            this.pnlInfoHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(13)))), ((int)(((byte)(63)))), ((int)(((byte)(116)))));
            this.pnlInfoHeader.Controls.Add(this.lblInfoDescription);
            this.pnlInfoHeader.Controls.Add(this.lblInfoHeader);
            this.pnlInfoHeader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInfoHeader.Location = new System.Drawing.Point(150, 5);
            this.pnlInfoHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.pnlInfoHeader.Name = "pnlInfoHeader";
            this.pnlInfoHeader.Size = new System.Drawing.Size(1028, 47);
            this.pnlInfoHeader.TabIndex = 0;
            // 
            // lblInfoDescription
            // 
            this.lblInfoDescription.AutoSize = true;
            this.lblInfoDescription.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoDescription.ForeColor = System.Drawing.Color.White;
            this.lblInfoDescription.Location = new System.Drawing.Point(5, 27);
            this.lblInfoDescription.Name = "lblInfoDescription";
            this.lblInfoDescription.Size = new System.Drawing.Size(239, 14);
            this.lblInfoDescription.TabIndex = 1;
            this.lblInfoDescription.Text = "Just some text to explain what this feature does";
            // 
            // lblInfoHeader
            // 
            this.lblInfoHeader.AutoSize = true;
            this.lblInfoHeader.BackColor = System.Drawing.Color.Transparent;
            this.lblInfoHeader.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfoHeader.ForeColor = System.Drawing.Color.White;
            this.lblInfoHeader.Location = new System.Drawing.Point(3, 3);
            this.lblInfoHeader.Name = "lblInfoHeader";
            this.lblInfoHeader.Size = new System.Drawing.Size(129, 22);
            this.lblInfoHeader.TabIndex = 0;
            this.lblInfoHeader.Text = "Support Email";
            // 
            // sfdSave
            // 
            this.sfdSave.Filter = "Text Documents (*.txt)|*.txt";
            this.sfdSave.Title = "Save Message Log to file";
            // 
            // txtClientCurrency
            // 
            this.txtClientCurrency.Location = new System.Drawing.Point(141, 99);
            this.txtClientCurrency.MaxLength = 255;
            this.txtClientCurrency.Name = "txtClientCurrency";
            this.txtClientCurrency.Size = new System.Drawing.Size(100, 20);
            this.txtClientCurrency.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.Location = new System.Drawing.Point(286, 53);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(111, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "0 = Use server default";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.tlpRtdLocal.SetColumnSpan(this.label2, 2);
            this.label2.Location = new System.Drawing.Point(3, 77);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Query Timeout:";
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(151)))), ((int)(((byte)(169)))));
            this.ClientSize = new System.Drawing.Size(1218, 632);
            this.Controls.Add(this.tlpMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(650, 670);
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Caldera Toolkit Admin Tool";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.tlpMain.ResumeLayout(false);
            this.pnlFooter.ResumeLayout(false);
            this.pnlFooter.PerformLayout();
            this.pnlMain.ResumeLayout(false);
            this.tlpContent.ResumeLayout(false);
            this.pnlMenu.ResumeLayout(false);
            this.flpMenu.ResumeLayout(false);
            this.pnlFunction.ResumeLayout(false);
            this.tlpRTD.ResumeLayout(false);
            this.pnlProxyTest.ResumeLayout(false);
            this.tlpProxyTest.ResumeLayout(false);
            this.tlpProxyTest.PerformLayout();
            this.flpProxy.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbRunning)).EndInit();
            this.pnlRtdConfig.ResumeLayout(false);
            this.tlpRtdLocal.ResumeLayout(false);
            this.tlpRtdLocal.PerformLayout();
            this.gbProxy.ResumeLayout(false);
            this.tlpProxy.ResumeLayout(false);
            this.tlpProxy.PerformLayout();
            this.gbLogging.ResumeLayout(false);
            this.tlpLogging.ResumeLayout(false);
            this.tlpLogging.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numQueryBatchSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numQueryTimeout)).EndInit();
            this.pnlAddinConfig.ResumeLayout(false);
            this.tlpAddinConfig.ResumeLayout(false);
            this.tlpAddinConfig.PerformLayout();
            this.pnlFeedItems.ResumeLayout(false);
            this.tlpFeedItems.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFeedItems)).EndInit();
            this.flpFeedItems.ResumeLayout(false);
            this.pnlLiveHelp.ResumeLayout(false);
            this.pnlInfoHeader.ResumeLayout(false);
            this.pnlInfoHeader.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.Panel pnlWhiteLeft;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlWhiteFooter;
        private System.Windows.Forms.Panel pnlWhiteRight;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.TableLayoutPanel tlpContent;
        private System.Windows.Forms.Panel pnlMenu;
        private System.Windows.Forms.Panel pnlInfoHeader;
        private System.Windows.Forms.Label lblInfoDescription;
        private System.Windows.Forms.Label lblInfoHeader;
        private System.Windows.Forms.Panel pnlFunction;
        private Sollavo.TalvelixClientCommon.Controls.SupportEmail supportEmailCtrl;
        private System.Windows.Forms.LinkLabel llWebHelp;
        private System.Windows.Forms.FlowLayoutPanel flpMenu;
        private System.Windows.Forms.Panel pnlLiveHelp;
        private System.Windows.Forms.WebBrowser webHelp;
        private System.Windows.Forms.Panel pnlAddinConfig;
        private System.Windows.Forms.Panel pnlRtdConfig;
        private Sollavo.TalvelixClientCommon.Controls.RibbonButton rbRtdConfig;
        private Sollavo.TalvelixClientCommon.Controls.RibbonButton rbAddin;
        private Sollavo.TalvelixClientCommon.Controls.RibbonButton rbEmail;
        private Sollavo.TalvelixClientCommon.Controls.RibbonButton rbLiveHelp;
        private System.Windows.Forms.TableLayoutPanel tlpAddinConfig;
        private System.Windows.Forms.Label lblFeedItems;
        private System.Windows.Forms.Label lblSupportEmail;
        private System.Windows.Forms.Label lblLoaderLogDirectoryName;
        private System.Windows.Forms.Label lblLogDirectoryName;
        private System.Windows.Forms.TextBox txtSupportEmail;
        private System.Windows.Forms.Label lblHelpUrl;
        private System.Windows.Forms.Label lblMailServer;
        private System.Windows.Forms.TextBox txtHelpUrl;
        private System.Windows.Forms.TextBox txtMailServer;
        private System.Windows.Forms.TextBox txtLoaderLogDirectoryName;
        private System.Windows.Forms.TextBox txtLogDirectoryName;
        private System.Windows.Forms.TableLayoutPanel tlpRtdLocal;
        private System.Windows.Forms.ComboBox cboLogFileLevel;
        private System.Windows.Forms.CheckBox chkEventLogEnabled;
        private System.Windows.Forms.Label lblApiUrl;
        private System.Windows.Forms.TextBox txtApiUrl;
        private System.Windows.Forms.Label lblEnableHttpCompression;
        private System.Windows.Forms.Label lblEventLogEnabled;
        private System.Windows.Forms.Label lblLogEventLogLevel;
        private System.Windows.Forms.Label lblLogFileEnabled;
        private System.Windows.Forms.Label lblLogFileLevel;
        private System.Windows.Forms.TextBox txtProxyServerAddress;
        private System.Windows.Forms.TextBox txtPacUri;
        private System.Windows.Forms.CheckBox chkLogFileEnabled;
        private System.Windows.Forms.ComboBox cboLogEventLogLevel;
        private System.Windows.Forms.Panel pnlProxyTest;
        private System.Windows.Forms.TableLayoutPanel tlpProxyTest;
        private System.Windows.Forms.Button btnSaveRtdLocalConfig;
        private System.Windows.Forms.Button btnSaveAddinConfig;
        private System.Windows.Forms.Button btnRunTest;
        private System.Windows.Forms.SaveFileDialog sfdSave;
        private System.Windows.Forms.FlowLayoutPanel flpProxy;
        private System.Windows.Forms.PictureBox pbRunning;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnSaveMessage;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.Label lblProxyInfo;
        private System.Windows.Forms.TableLayoutPanel tlpRTD;
        private System.Windows.Forms.DataGridView dgvFeedItems;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDisplayName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colUrl;
        private System.Windows.Forms.Panel pnlFeedItems;
        private System.Windows.Forms.TableLayoutPanel tlpFeedItems;
        private System.Windows.Forms.FlowLayoutPanel flpFeedItems;
        private System.Windows.Forms.Button btnAddFeed;
        private System.Windows.Forms.Button btnDeleteFeed;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.GroupBox gbProxy;
        private System.Windows.Forms.TableLayoutPanel tlpProxy;
        private System.Windows.Forms.CheckBox chkOverrideLanSettings;
        private System.Windows.Forms.RadioButton radNoProxy;
        private System.Windows.Forms.RadioButton radManualProxy;
        private System.Windows.Forms.RadioButton radManualPac;
        private System.Windows.Forms.GroupBox gbLogging;
        private System.Windows.Forms.TableLayoutPanel tlpLogging;
        private System.Windows.Forms.Button btnRunQuickTest;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkEnableHttpCompression;
        private System.Windows.Forms.NumericUpDown numQueryBatchSize;
        private System.Windows.Forms.NumericUpDown numQueryTimeout;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtClientCurrency;
    }
}
