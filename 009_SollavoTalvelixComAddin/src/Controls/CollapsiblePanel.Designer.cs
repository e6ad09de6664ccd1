using Sollavo.TalvelixComAddin.Forms;
namespace Sollavo.TalvelixComAddin.Controls
{
    partial class CollapsiblePanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollapsiblePanel));
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lnkShowHide = new System.Windows.Forms.LinkLabel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.chkShowFieldNames = new System.Windows.Forms.CheckBox();
            this.grpQueryOptions = new System.Windows.Forms.GroupBox();
            this.lblNoOptions = new System.Windows.Forms.Label();
            this.pnlFilterOptions = new System.Windows.Forms.Panel();
            this.btnAddToFilter = new ButtonEx();
            this.btnFilterReference = new ReferenceButton();
            this.numFilterValue = new System.Windows.Forms.NumericUpDown();
            this.lnkRemoveFromFilter = new System.Windows.Forms.LinkLabel();
            this.lstFilter = new System.Windows.Forms.ListBox();
            this.cmbFilterType = new System.Windows.Forms.ComboBox();
            this.lnkClearAll = new System.Windows.Forms.LinkLabel();
            this.lblFilter = new System.Windows.Forms.Label();
            this.txtFilterReference = new System.Windows.Forms.TextBox();
            this.cmbFilterValue = new System.Windows.Forms.ComboBox();
            this.txtFilterValue = new System.Windows.Forms.TextBox();
            this.pnlModifierOptions = new System.Windows.Forms.Panel();
            this.btnModifierReference = new ReferenceButton();
            this.txtModifierReference = new System.Windows.Forms.TextBox();
            this.lblModifier = new System.Windows.Forms.Label();
            this.numRangedModifierValue = new System.Windows.Forms.NumericUpDown();
            this.cmbModifierValue = new System.Windows.Forms.ComboBox();
            this.cmbModifierType = new System.Windows.Forms.ComboBox();
            this.pnlDateOptions = new System.Windows.Forms.Panel();
            this.txtReferenceDate = new System.Windows.Forms.TextBox();
            this.btnDateReference = new ReferenceButton();
            this.chkUseAbsoluteDates = new System.Windows.Forms.CheckBox();
            this.cmbRangeType = new System.Windows.Forms.ComboBox();
            this.numRangeValue = new System.Windows.Forms.NumericUpDown();
            this.radDateRange = new System.Windows.Forms.RadioButton();
            this.radSingleDate = new System.Windows.Forms.RadioButton();
            this.radLatestDate = new System.Windows.Forms.RadioButton();
            this.dtSingleDate = new System.Windows.Forms.DateTimePicker();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.lblOption = new System.Windows.Forms.Label();
            this.cmbOptions = new ImageCombo();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlHeader.SuspendLayout();
            this.grpQueryOptions.SuspendLayout();
            this.pnlFilterOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numFilterValue)).BeginInit();
            this.pnlModifierOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRangedModifierValue)).BeginInit();
            this.pnlDateOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRangeValue)).BeginInit();
            this.pnlBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.FromArgb(0, 55, 106);
            this.pnlHeader.Controls.Add(this.lnkShowHide);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(426, 20);
            this.pnlHeader.TabIndex = 0;
            // 
            // lnkShowHide
            // 
            this.lnkShowHide.ActiveLinkColor = System.Drawing.Color.White;
            this.lnkShowHide.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnkShowHide.ImageIndex = 3;
            this.lnkShowHide.ImageList = this.imageList1;
            this.lnkShowHide.LinkColor = System.Drawing.Color.White;
            this.lnkShowHide.Location = new System.Drawing.Point(3, 4);
            this.lnkShowHide.Name = "lnkShowHide";
            this.lnkShowHide.Size = new System.Drawing.Size(117, 13);
            this.lnkShowHide.TabIndex = 0;
            this.lnkShowHide.TabStop = true;
            this.lnkShowHide.Text = "Advanced Options";
            this.lnkShowHide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkShowHide.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lnkShowHide_MouseClick);
            this.lnkShowHide.MouseEnter += new System.EventHandler(this.lnkShowHide_MouseEnter);
            this.lnkShowHide.MouseLeave += new System.EventHandler(this.lnkShowHide_MouseLeave);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Date.png");
            this.imageList1.Images.SetKeyName(1, "Modifier.png");
            this.imageList1.Images.SetKeyName(2, "Filter.png");
            this.imageList1.Images.SetKeyName(3, "collapse_down.png");
            this.imageList1.Images.SetKeyName(4, "expand_up.png");
            // 
            // chkShowFieldNames
            // 
            this.chkShowFieldNames.AutoSize = true;
            this.chkShowFieldNames.Location = new System.Drawing.Point(5, 5);
            this.chkShowFieldNames.Name = "chkShowFieldNames";
            this.chkShowFieldNames.Size = new System.Drawing.Size(122, 17);
            this.chkShowFieldNames.TabIndex = 0;
            this.chkShowFieldNames.Text = "Include Field Names";
            this.toolTip1.SetToolTip(this.chkShowFieldNames, "Writes the name of the field in a cell adjacent to the formula");
            this.chkShowFieldNames.UseVisualStyleBackColor = true;
            this.chkShowFieldNames.CheckedChanged += new System.EventHandler(this.chkShowFieldNames_CheckedChanged);
            // 
            // grpQueryOptions
            // 
            this.grpQueryOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grpQueryOptions.Controls.Add(this.lblNoOptions);
            this.grpQueryOptions.Controls.Add(this.pnlFilterOptions);
            this.grpQueryOptions.Controls.Add(this.pnlModifierOptions);
            this.grpQueryOptions.Controls.Add(this.pnlDateOptions);
            this.grpQueryOptions.Location = new System.Drawing.Point(5, 28);
            this.grpQueryOptions.Name = "grpQueryOptions";
            this.grpQueryOptions.Size = new System.Drawing.Size(414, 246);
            this.grpQueryOptions.TabIndex = 3;
            this.grpQueryOptions.TabStop = false;
            this.grpQueryOptions.Text = "Query Options";
            // 
            // lblNoOptions
            // 
            this.lblNoOptions.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblNoOptions.AutoSize = true;
            this.lblNoOptions.Location = new System.Drawing.Point(135, 123);
            this.lblNoOptions.Name = "lblNoOptions";
            this.lblNoOptions.Size = new System.Drawing.Size(103, 13);
            this.lblNoOptions.TabIndex = 3;
            this.lblNoOptions.Text = "No options available";
            this.lblNoOptions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlFilterOptions
            // 
            this.pnlFilterOptions.Controls.Add(this.btnAddToFilter);
            this.pnlFilterOptions.Controls.Add(this.btnFilterReference);
            this.pnlFilterOptions.Controls.Add(this.numFilterValue);
            this.pnlFilterOptions.Controls.Add(this.lnkRemoveFromFilter);
            this.pnlFilterOptions.Controls.Add(this.lstFilter);
            this.pnlFilterOptions.Controls.Add(this.cmbFilterType);
            this.pnlFilterOptions.Controls.Add(this.lnkClearAll);
            this.pnlFilterOptions.Controls.Add(this.lblFilter);
            this.pnlFilterOptions.Controls.Add(this.txtFilterReference);
            this.pnlFilterOptions.Controls.Add(this.cmbFilterValue);
            this.pnlFilterOptions.Controls.Add(this.txtFilterValue);
            this.pnlFilterOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFilterOptions.Location = new System.Drawing.Point(3, 16);
            this.pnlFilterOptions.Name = "pnlFilterOptions";
            this.pnlFilterOptions.Size = new System.Drawing.Size(408, 227);
            this.pnlFilterOptions.TabIndex = 1;
            this.pnlFilterOptions.Visible = false;
            // 
            // btnAddToFilter
            // 
            this.btnAddToFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddToFilter.Location = new System.Drawing.Point(313, 6);
            this.btnAddToFilter.Name = "btnAddToFilter";
            this.btnAddToFilter.Size = new System.Drawing.Size(44, 23);
            this.btnAddToFilter.TabIndex = 4;
            this.btnAddToFilter.Text = "Add";
            this.btnAddToFilter.UseVisualStyleBackColor = true;
            this.btnAddToFilter.Click += new System.EventHandler(this.btnAddToFilter_Click);
            // 
            // btnFilterReference
            // 
            this.btnFilterReference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFilterReference.AutoSize = true;
            this.btnFilterReference.CellRefBoxPrompt = "Please select a cell which contains a filter specification";
            this.btnFilterReference.CellRefBoxTitle = "Select Filter";
            this.btnFilterReference.CellReferenceMode = false;
            this.btnFilterReference.ControlsMenuText = "Filter List";
            this.btnFilterReference.Location = new System.Drawing.Point(361, 6);
            this.btnFilterReference.Name = "btnFilterReference";
            this.btnFilterReference.Size = new System.Drawing.Size(41, 23);
            this.btnFilterReference.TabIndex = 8;
            this.btnFilterReference.CellReferenceChanged += new System.EventHandler<StringEventArgs>(this.btnFilterReference_CellReferenceChanged);
            this.btnFilterReference.ModeChanged += new System.EventHandler(this.btnFilterReference_ModeChanged);
            // 
            // numFilterValue
            // 
            this.numFilterValue.Location = new System.Drawing.Point(151, 7);
            this.numFilterValue.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.numFilterValue.Name = "numFilterValue";
            this.numFilterValue.Size = new System.Drawing.Size(65, 20);
            this.numFilterValue.TabIndex = 2;
            this.numFilterValue.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numFilterValue.Visible = false;
            // 
            // lnkRemoveFromFilter
            // 
            this.lnkRemoveFromFilter.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkRemoveFromFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkRemoveFromFilter.AutoSize = true;
            this.lnkRemoveFromFilter.LinkColor = System.Drawing.Color.FromArgb(0, 55, 106);
            this.lnkRemoveFromFilter.Location = new System.Drawing.Point(5, 204);
            this.lnkRemoveFromFilter.Name = "lnkRemoveFromFilter";
            this.lnkRemoveFromFilter.Size = new System.Drawing.Size(143, 13);
            this.lnkRemoveFromFilter.TabIndex = 6;
            this.lnkRemoveFromFilter.TabStop = true;
            this.lnkRemoveFromFilter.Text = "Remove Selected From Filter";
            this.lnkRemoveFromFilter.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemoveFromFilter_LinkClicked);
            // 
            // lstFilter
            // 
            this.lstFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lstFilter.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.lstFilter.FormattingEnabled = true;
            this.lstFilter.Location = new System.Drawing.Point(8, 34);
            this.lstFilter.Name = "lstFilter";
            this.lstFilter.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.lstFilter.Size = new System.Drawing.Size(394, 160);
            this.lstFilter.TabIndex = 5;
            this.lstFilter.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstFilter_DrawItem);
            // 
            // cmbFilterType
            // 
            this.cmbFilterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilterType.FormattingEnabled = true;
            this.cmbFilterType.Location = new System.Drawing.Point(42, 7);
            this.cmbFilterType.Name = "cmbFilterType";
            this.cmbFilterType.Size = new System.Drawing.Size(104, 21);
            this.cmbFilterType.TabIndex = 1;
            this.cmbFilterType.SelectedValueChanged += new System.EventHandler(this.cmbFilterType_SelectedValueChanged);
            // 
            // lnkClearAll
            // 
            this.lnkClearAll.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkClearAll.AutoSize = true;
            this.lnkClearAll.LinkColor = System.Drawing.Color.FromArgb(0, 55, 105);
            this.lnkClearAll.Location = new System.Drawing.Point(357, 204);
            this.lnkClearAll.Name = "lnkClearAll";
            this.lnkClearAll.Size = new System.Drawing.Size(45, 13);
            this.lnkClearAll.TabIndex = 7;
            this.lnkClearAll.TabStop = true;
            this.lnkClearAll.Text = "Clear All";
            this.lnkClearAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkClearAll_LinkClicked);
            // 
            // lblFilter
            // 
            this.lblFilter.AutoSize = true;
            this.lblFilter.Location = new System.Drawing.Point(5, 11);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Size = new System.Drawing.Size(32, 13);
            this.lblFilter.TabIndex = 0;
            this.lblFilter.Text = "Filter:";
            // 
            // txtFilterReference
            // 
            this.txtFilterReference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilterReference.ForeColor = System.Drawing.Color.Blue;
            this.txtFilterReference.Location = new System.Drawing.Point(152, 7);
            this.txtFilterReference.Name = "txtFilterReference";
            this.txtFilterReference.Size = new System.Drawing.Size(155, 20);
            this.txtFilterReference.TabIndex = 9;
            this.txtFilterReference.Visible = false;
            // 
            // cmbFilterValue
            // 
            this.cmbFilterValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFilterValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilterValue.FormattingEnabled = true;
            this.cmbFilterValue.Location = new System.Drawing.Point(151, 7);
            this.cmbFilterValue.Name = "cmbFilterValue";
            this.cmbFilterValue.Size = new System.Drawing.Size(156, 21);
            this.cmbFilterValue.TabIndex = 3;
            // 
            // txtFilterValue
            // 
            this.txtFilterValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilterValue.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txtFilterValue.Location = new System.Drawing.Point(152, 7);
            this.txtFilterValue.Name = "txtFilterValue";
            this.txtFilterValue.Size = new System.Drawing.Size(155, 20);
            this.txtFilterValue.TabIndex = 10;
            this.txtFilterValue.Visible = false;
            // 
            // pnlModifierOptions
            // 
            this.pnlModifierOptions.Controls.Add(this.btnModifierReference);
            this.pnlModifierOptions.Controls.Add(this.txtModifierReference);
            this.pnlModifierOptions.Controls.Add(this.lblModifier);
            this.pnlModifierOptions.Controls.Add(this.numRangedModifierValue);
            this.pnlModifierOptions.Controls.Add(this.cmbModifierValue);
            this.pnlModifierOptions.Controls.Add(this.cmbModifierType);
            this.pnlModifierOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlModifierOptions.Location = new System.Drawing.Point(3, 16);
            this.pnlModifierOptions.Name = "pnlModifierOptions";
            this.pnlModifierOptions.Size = new System.Drawing.Size(408, 227);
            this.pnlModifierOptions.TabIndex = 2;
            this.pnlModifierOptions.Visible = false;
            // 
            // btnModifierReference
            // 
            this.btnModifierReference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnModifierReference.AutoSize = true;
            this.btnModifierReference.CellRefBoxPrompt = "Please select a cell which contains a modifier specification";
            this.btnModifierReference.CellRefBoxTitle = "Select Modifier";
            this.btnModifierReference.CellReferenceMode = false;
            this.btnModifierReference.ControlsMenuText = "Modifier List";
            this.btnModifierReference.Location = new System.Drawing.Point(340, 5);
            this.btnModifierReference.Name = "btnModifierReference";
            this.btnModifierReference.Size = new System.Drawing.Size(41, 24);
            this.btnModifierReference.TabIndex = 14;
            this.btnModifierReference.CellReferenceChanged += new System.EventHandler<StringEventArgs>(this.btnModifierReference_CellReferenceChanged);
            this.btnModifierReference.ModeChanged += new System.EventHandler(this.btnModifierReference_ModeChanged);
            // 
            // txtModifierReference
            // 
            this.txtModifierReference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtModifierReference.ForeColor = System.Drawing.Color.Blue;
            this.txtModifierReference.Location = new System.Drawing.Point(140, 7);
            this.txtModifierReference.Name = "txtModifierReference";
            this.txtModifierReference.Size = new System.Drawing.Size(194, 20);
            this.txtModifierReference.TabIndex = 13;
            this.txtModifierReference.Visible = false;
            // 
            // lblModifier
            // 
            this.lblModifier.AutoSize = true;
            this.lblModifier.Location = new System.Drawing.Point(5, 11);
            this.lblModifier.Name = "lblModifier";
            this.lblModifier.Size = new System.Drawing.Size(47, 13);
            this.lblModifier.TabIndex = 12;
            this.lblModifier.Text = "Modifier:";
            // 
            // numRangedModifierValue
            // 
            this.numRangedModifierValue.Location = new System.Drawing.Point(140, 7);
            this.numRangedModifierValue.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numRangedModifierValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRangedModifierValue.Name = "numRangedModifierValue";
            this.numRangedModifierValue.Size = new System.Drawing.Size(54, 20);
            this.numRangedModifierValue.TabIndex = 3;
            this.numRangedModifierValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRangedModifierValue.Visible = false;
            // 
            // cmbModifierValue
            // 
            this.cmbModifierValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbModifierValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModifierValue.FormattingEnabled = true;
            this.cmbModifierValue.Location = new System.Drawing.Point(140, 7);
            this.cmbModifierValue.Name = "cmbModifierValue";
            this.cmbModifierValue.Size = new System.Drawing.Size(194, 21);
            this.cmbModifierValue.TabIndex = 2;
            // 
            // cmbModifierType
            // 
            this.cmbModifierType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModifierType.FormattingEnabled = true;
            this.cmbModifierType.Location = new System.Drawing.Point(58, 7);
            this.cmbModifierType.Name = "cmbModifierType";
            this.cmbModifierType.Size = new System.Drawing.Size(76, 21);
            this.cmbModifierType.TabIndex = 1;
            this.cmbModifierType.SelectedValueChanged += new System.EventHandler(this.cmbModifierType_SelectedValueChanged);
            // 
            // pnlDateOptions
            // 
            this.pnlDateOptions.Controls.Add(this.txtReferenceDate);
            this.pnlDateOptions.Controls.Add(this.btnDateReference);
            this.pnlDateOptions.Controls.Add(this.chkUseAbsoluteDates);
            this.pnlDateOptions.Controls.Add(this.cmbRangeType);
            this.pnlDateOptions.Controls.Add(this.numRangeValue);
            this.pnlDateOptions.Controls.Add(this.radDateRange);
            this.pnlDateOptions.Controls.Add(this.radSingleDate);
            this.pnlDateOptions.Controls.Add(this.radLatestDate);
            this.pnlDateOptions.Controls.Add(this.dtSingleDate);
            this.pnlDateOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDateOptions.Location = new System.Drawing.Point(3, 16);
            this.pnlDateOptions.Name = "pnlDateOptions";
            this.pnlDateOptions.Size = new System.Drawing.Size(408, 227);
            this.pnlDateOptions.TabIndex = 0;
            // 
            // txtReferenceDate
            // 
            this.txtReferenceDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReferenceDate.ForeColor = System.Drawing.Color.Blue;
            this.txtReferenceDate.Location = new System.Drawing.Point(92, 24);
            this.txtReferenceDate.Name = "txtReferenceDate";
            this.txtReferenceDate.Size = new System.Drawing.Size(262, 20);
            this.txtReferenceDate.TabIndex = 16;
            this.txtReferenceDate.Visible = false;
            // 
            // btnDateReference
            // 
            this.btnDateReference.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDateReference.AutoSize = true;
            this.btnDateReference.CellRefBoxPrompt = "Please select a cell which contains a valid date";
            this.btnDateReference.CellRefBoxTitle = "Select Date";
            this.btnDateReference.CellReferenceMode = false;
            this.btnDateReference.ControlsMenuText = "Calendar";
            this.btnDateReference.Location = new System.Drawing.Point(360, 22);
            this.btnDateReference.Name = "btnDateReference";
            this.btnDateReference.Size = new System.Drawing.Size(41, 24);
            this.btnDateReference.TabIndex = 15;
            this.btnDateReference.CellReferenceChanged += new System.EventHandler<StringEventArgs>(this.btnDateReference_CellReferenceChanged);
            this.btnDateReference.ModeChanged += new System.EventHandler(this.btnDateReference_ModeChanged);
            // 
            // chkUseAbsoluteDates
            // 
            this.chkUseAbsoluteDates.AutoSize = true;
            this.chkUseAbsoluteDates.Enabled = false;
            this.chkUseAbsoluteDates.Location = new System.Drawing.Point(92, 74);
            this.chkUseAbsoluteDates.Name = "chkUseAbsoluteDates";
            this.chkUseAbsoluteDates.Size = new System.Drawing.Size(82, 17);
            this.chkUseAbsoluteDates.TabIndex = 6;
            this.chkUseAbsoluteDates.Text = "Fixed Dates";
            this.toolTip1.SetToolTip(this.chkUseAbsoluteDates, "Toggles between fixed dates and dates that are relative to the latest data set date");
            this.chkUseAbsoluteDates.UseVisualStyleBackColor = true;
            // 
            // cmbRangeType
            // 
            this.cmbRangeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRangeType.Enabled = false;
            this.cmbRangeType.FormattingEnabled = true;
            this.cmbRangeType.Items.AddRange(new object[] {
            "Days",
            "Weeks",
            "Months",
            "Quarters"});
            this.cmbRangeType.Location = new System.Drawing.Point(149, 47);
            this.cmbRangeType.Name = "cmbRangeType";
            this.cmbRangeType.Size = new System.Drawing.Size(88, 21);
            this.cmbRangeType.TabIndex = 5;
            this.cmbRangeType.SelectedIndexChanged += new System.EventHandler(this.cmbRangeType_SelectedIndexChanged);
            // 
            // numRangeValue
            // 
            this.numRangeValue.Enabled = false;
            this.numRangeValue.Location = new System.Drawing.Point(92, 47);
            this.numRangeValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRangeValue.Name = "numRangeValue";
            this.numRangeValue.Size = new System.Drawing.Size(51, 20);
            this.numRangeValue.TabIndex = 4;
            this.numRangeValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // radDateRange
            // 
            this.radDateRange.AutoSize = true;
            this.radDateRange.Location = new System.Drawing.Point(6, 49);
            this.radDateRange.Name = "radDateRange";
            this.radDateRange.Size = new System.Drawing.Size(83, 17);
            this.radDateRange.TabIndex = 3;
            this.radDateRange.Text = "Date Range";
            this.radDateRange.UseVisualStyleBackColor = true;
            this.radDateRange.CheckedChanged += new System.EventHandler(this.radDateRange_CheckedChanged);
            // 
            // radSingleDate
            // 
            this.radSingleDate.AutoSize = true;
            this.radSingleDate.Location = new System.Drawing.Point(6, 26);
            this.radSingleDate.Name = "radSingleDate";
            this.radSingleDate.Size = new System.Drawing.Size(80, 17);
            this.radSingleDate.TabIndex = 1;
            this.radSingleDate.Text = "Single Date";
            this.radSingleDate.UseVisualStyleBackColor = true;
            // 
            // radLatestDate
            // 
            this.radLatestDate.AutoSize = true;
            this.radLatestDate.Checked = true;
            this.radLatestDate.Location = new System.Drawing.Point(6, 3);
            this.radLatestDate.Name = "radLatestDate";
            this.radLatestDate.Size = new System.Drawing.Size(80, 17);
            this.radLatestDate.TabIndex = 0;
            this.radLatestDate.TabStop = true;
            this.radLatestDate.Text = "Latest Date";
            this.radLatestDate.UseVisualStyleBackColor = true;
            // 
            // dtSingleDate
            // 
            this.dtSingleDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dtSingleDate.Enabled = false;
            this.dtSingleDate.Location = new System.Drawing.Point(92, 24);
            this.dtSingleDate.Name = "dtSingleDate";
            this.dtSingleDate.Size = new System.Drawing.Size(262, 20);
            this.dtSingleDate.TabIndex = 2;
            // 
            // pnlBody
            // 
            this.pnlBody.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBody.Controls.Add(this.lblOption);
            this.pnlBody.Controls.Add(this.cmbOptions);
            this.pnlBody.Controls.Add(this.grpQueryOptions);
            this.pnlBody.Controls.Add(this.chkShowFieldNames);
            this.pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBody.Location = new System.Drawing.Point(0, 20);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(426, 292);
            this.pnlBody.TabIndex = 1;
            // 
            // lblOption
            // 
            this.lblOption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOption.AutoSize = true;
            this.lblOption.Location = new System.Drawing.Point(251, 7);
            this.lblOption.Name = "lblOption";
            this.lblOption.Size = new System.Drawing.Size(41, 13);
            this.lblOption.TabIndex = 1;
            this.lblOption.Text = "Option:";
            // 
            // cmbOptions
            // 
            this.cmbOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbOptions.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbOptions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOptions.FormattingEnabled = true;
            this.cmbOptions.Location = new System.Drawing.Point(298, 3);
            this.cmbOptions.Name = "cmbOptions";
            this.cmbOptions.Size = new System.Drawing.Size(121, 21);
            this.cmbOptions.TabIndex = 1;
            this.cmbOptions.SelectedIndexChanged += new System.EventHandler(this.cmbOptions_SelectedIndexChanged);
            // 
            // CollapsiblePanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlHeader);
            this.Name = "CollapsiblePanel";
            this.Size = new System.Drawing.Size(426, 312);
            this.Load += new System.EventHandler(this.CollapsiblePanel_Load);
            this.pnlHeader.ResumeLayout(false);
            this.grpQueryOptions.ResumeLayout(false);
            this.grpQueryOptions.PerformLayout();
            this.pnlFilterOptions.ResumeLayout(false);
            this.pnlFilterOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numFilterValue)).EndInit();
            this.pnlModifierOptions.ResumeLayout(false);
            this.pnlModifierOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRangedModifierValue)).EndInit();
            this.pnlDateOptions.ResumeLayout(false);
            this.pnlDateOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRangeValue)).EndInit();
            this.pnlBody.ResumeLayout(false);
            this.pnlBody.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.LinkLabel lnkShowHide;
        private System.Windows.Forms.ImageList imageList1;
        public System.Windows.Forms.CheckBox chkShowFieldNames;
        private System.Windows.Forms.GroupBox grpQueryOptions;
        private System.Windows.Forms.Panel pnlFilterOptions;
        public System.Windows.Forms.ComboBox cmbFilterValue;
        public System.Windows.Forms.ComboBox cmbFilterType;
        private System.Windows.Forms.Label lblFilter;
        private System.Windows.Forms.Panel pnlModifierOptions;
        public System.Windows.Forms.ComboBox cmbModifierValue;
        public System.Windows.Forms.ComboBox cmbModifierType;
        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.LinkLabel lnkRemoveFromFilter;
        private System.Windows.Forms.ListBox lstFilter;
        private ButtonEx btnAddToFilter;
        private System.Windows.Forms.Panel pnlDateOptions;
        public System.Windows.Forms.DateTimePicker dtSingleDate;
        private System.Windows.Forms.Label lblOption;
        private ImageCombo cmbOptions;
        private System.Windows.Forms.LinkLabel lnkClearAll;
        public System.Windows.Forms.RadioButton radDateRange;
        public System.Windows.Forms.RadioButton radSingleDate;
        public System.Windows.Forms.RadioButton radLatestDate;
        public System.Windows.Forms.CheckBox chkUseAbsoluteDates;
        public System.Windows.Forms.ComboBox cmbRangeType;
        public System.Windows.Forms.NumericUpDown numRangeValue;
        private System.Windows.Forms.NumericUpDown numFilterValue;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.NumericUpDown numRangedModifierValue;
        private ReferenceButton btnFilterReference;
        private System.Windows.Forms.TextBox txtFilterReference;
        private System.Windows.Forms.Label lblModifier;
        private System.Windows.Forms.TextBox txtModifierReference;
        private ReferenceButton btnModifierReference;
        private ReferenceButton btnDateReference;
        private System.Windows.Forms.TextBox txtReferenceDate;
        private System.Windows.Forms.Label lblNoOptions;
        private System.Windows.Forms.TextBox txtFilterValue;
    }
}
