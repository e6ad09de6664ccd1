using System;

namespace Sollavo.TalvelixComAddin.Forms
{
    partial class MarginDataIdentifierForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MarginDataIdentifierForm));
            this.txtRankTypeReference = new System.Windows.Forms.TextBox();
            this.mnuRankValue = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCancel = new System.Windows.Forms.Button();
            this.mnuCellReference = new System.Windows.Forms.ToolStripMenuItem();
            this.lblRankType = new System.Windows.Forms.Label();
            this.cmsRankType = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btnOK = new System.Windows.Forms.Button();
            this.rbInstrument = new System.Windows.Forms.RadioButton();
            this.lblEntity = new System.Windows.Forms.Label();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.rbRank = new System.Windows.Forms.RadioButton();
            this.txtEntity = new Sollavo.TalvelixComAddin.Controls.TextIdentifierControl();
            this.cmbRankType = new Sollavo.TalvelixComAddin.Controls.ImageCombo();
            this.numRank = new Sollavo.TalvelixComAddin.Controls.NumericUpDownControl();
            this.txtInstrument = new Sollavo.TalvelixComAddin.Controls.TextIdentifierControl();
            this.btnReferenceRankType = new Sollavo.TalvelixComAddin.Controls.ReferenceButton();
            this.cmsRankType.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtRankTypeReference
            // 
            this.txtRankTypeReference.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRankTypeReference.Location = new System.Drawing.Point(97, 86);
            this.txtRankTypeReference.Name = "txtRankTypeReference";
            this.txtRankTypeReference.Size = new System.Drawing.Size(97, 20);
            this.txtRankTypeReference.TabIndex = 22;
            this.txtRankTypeReference.Visible = false;
            this.txtRankTypeReference.TextChanged += new System.EventHandler(this.txtRankTypeReference_TextChanged);
            // 
            // mnuRankValue
            // 
            this.mnuRankValue.Checked = true;
            this.mnuRankValue.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuRankValue.Name = "mnuRankValue";
            this.mnuRankValue.Size = new System.Drawing.Size(149, 22);
            this.mnuRankValue.Text = "Rank Type";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(290, 132);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(61, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // mnuCellReference
            // 
            this.mnuCellReference.Name = "mnuCellReference";
            this.mnuCellReference.Size = new System.Drawing.Size(149, 22);
            this.mnuCellReference.Text = "Cell Reference";
            // 
            // lblRankType
            // 
            this.lblRankType.AutoSize = true;
            this.lblRankType.Location = new System.Drawing.Point(33, 91);
            this.lblRankType.Name = "lblRankType";
            this.lblRankType.Size = new System.Drawing.Size(63, 13);
            this.lblRankType.TabIndex = 20;
            this.lblRankType.Text = "Rank Type:";
            // 
            // cmsRankType
            // 
            this.cmsRankType.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCellReference,
            this.mnuRankValue});
            this.cmsRankType.Name = "contextMenuStrip1";
            this.cmsRankType.Size = new System.Drawing.Size(150, 48);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(223, 132);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(61, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // rbInstrument
            // 
            this.rbInstrument.AutoSize = true;
            this.rbInstrument.Location = new System.Drawing.Point(13, 36);
            this.rbInstrument.Name = "rbInstrument";
            this.rbInstrument.Size = new System.Drawing.Size(77, 17);
            this.rbInstrument.TabIndex = 23;
            this.rbInstrument.TabStop = true;
            this.rbInstrument.Text = "Instrument:";
            this.rbInstrument.UseVisualStyleBackColor = true;
            this.rbInstrument.CheckedChanged += new System.EventHandler(this.rbInstrument_CheckedChanged);
            // 
            // lblEntity
            // 
            this.lblEntity.AutoSize = true;
            this.lblEntity.Location = new System.Drawing.Point(33, 11);
            this.lblEntity.Name = "lblEntity";
            this.lblEntity.Size = new System.Drawing.Size(36, 13);
            this.lblEntity.TabIndex = 25;
            this.lblEntity.Text = "Entity:";
            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMain.Controls.Add(this.rbRank);
            this.pnlMain.Controls.Add(this.lblEntity);
            this.pnlMain.Controls.Add(this.txtEntity);
            this.pnlMain.Controls.Add(this.lblRankType);
            this.pnlMain.Controls.Add(this.cmbRankType);
            this.pnlMain.Controls.Add(this.txtRankTypeReference);
            this.pnlMain.Controls.Add(this.numRank);
            this.pnlMain.Controls.Add(this.rbInstrument);
            this.pnlMain.Controls.Add(this.txtInstrument);
            this.pnlMain.Controls.Add(this.btnReferenceRankType);
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(365, 122);
            this.pnlMain.TabIndex = 0;
            // 
            // rbRank
            // 
            this.rbRank.AutoSize = true;
            this.rbRank.Location = new System.Drawing.Point(13, 61);
            this.rbRank.Name = "rbRank";
            this.rbRank.Size = new System.Drawing.Size(54, 17);
            this.rbRank.TabIndex = 26;
            this.rbRank.TabStop = true;
            this.rbRank.Text = "Rank:";
            this.rbRank.UseVisualStyleBackColor = true;
            this.rbRank.CheckedChanged += new System.EventHandler(this.rbRank_CheckedChanged);
            // 
            // txtEntity
            // 
            this.txtEntity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEntity.AutoSize = true;
            this.txtEntity.CellRefBoxPrompt = "Please select a cell which contains a valid fund identifier";
            this.txtEntity.CellRefBoxTitle = "Select Fund";
            this.txtEntity.Identifier = "";
            this.txtEntity.Location = new System.Drawing.Point(97, 7);
            this.txtEntity.Name = "txtEntity";
            this.txtEntity.Size = new System.Drawing.Size(254, 20);
            this.txtEntity.TabIndex = 0;
            this.txtEntity.IdentifierTextChanged += new System.EventHandler(this.txtEntity_TextChanged);
            // 
            // cmbRankType
            // 
            this.cmbRankType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbRankType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbRankType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRankType.FormattingEnabled = true;
            this.cmbRankType.Location = new System.Drawing.Point(97, 86);
            this.cmbRankType.Name = "cmbRankType";
            this.cmbRankType.Size = new System.Drawing.Size(207, 21);
            this.cmbRankType.TabIndex = 3;
            this.cmbRankType.SelectedValueChanged += new System.EventHandler(this.cmbRankType_SelectedValueChanged);
            // 
            // numRank
            // 
            this.numRank.AutoSize = true;
            this.numRank.CellReference = "";
            this.numRank.Location = new System.Drawing.Point(97, 59);
            this.numRank.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numRank.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRank.Name = "numRank";
            this.numRank.Size = new System.Drawing.Size(121, 21);
            this.numRank.TabIndex = 2;
            this.numRank.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // txtInstrument
            // 
            this.txtInstrument.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtInstrument.AutoSize = true;
            this.txtInstrument.CellRefBoxPrompt = "Please select a cell which contains a valid identifier";
            this.txtInstrument.CellRefBoxTitle = "Select Identifier";
            this.txtInstrument.Identifier = "";
            this.txtInstrument.Location = new System.Drawing.Point(97, 33);
            this.txtInstrument.Name = "txtInstrument";
            this.txtInstrument.Size = new System.Drawing.Size(254, 22);
            this.txtInstrument.TabIndex = 1;
            this.txtInstrument.IdentifierTextChanged += new System.EventHandler(this.txtInstrument_TextChanged);
            // 
            // btnReferenceRankType
            // 
            this.btnReferenceRankType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReferenceRankType.AutoSize = true;
            this.btnReferenceRankType.CellRefBoxPrompt = "Please select a cell which contains a valid rank type";
            this.btnReferenceRankType.CellRefBoxTitle = "Select Rank Type";
            this.btnReferenceRankType.CellReferenceMode = false;
            this.btnReferenceRankType.ControlsMenuText = "Rank Type";
            this.btnReferenceRankType.Location = new System.Drawing.Point(310, 86);
            this.btnReferenceRankType.Name = "btnReferenceRankType";
            this.btnReferenceRankType.Size = new System.Drawing.Size(41, 23);
            this.btnReferenceRankType.TabIndex = 4;
            this.btnReferenceRankType.CellReferenceChanged += new System.EventHandler<Sollavo.TalvelixComAddin.Controls.StringEventArgs>(this.btnReferenceRankType_CellReferenceChanged);
            this.btnReferenceRankType.ModeChanged += new System.EventHandler(this.btnReferenceRankType_ModeChanged);
            // 
            // MarginDataIdentifierForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(363, 167);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.btnOK);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MarginDataIdentifierForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Margin Identifier";
            this.Load += new System.EventHandler(this.MarginDataIdentifierForm_Load);
            this.cmsRankType.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox txtRankTypeReference;
        private Controls.ReferenceButton btnReferenceRankType;
        private Controls.TextIdentifierControl txtInstrument;
        private Controls.NumericUpDownControl numRank;
        private System.Windows.Forms.ToolStripMenuItem mnuRankValue;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ToolStripMenuItem mnuCellReference;
        private Controls.ImageCombo cmbRankType;
        private System.Windows.Forms.Label lblRankType;
        private System.Windows.Forms.ContextMenuStrip cmsRankType;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.RadioButton rbInstrument;
        private Controls.TextIdentifierControl txtEntity;
        private System.Windows.Forms.Label lblEntity;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.RadioButton rbRank;

    }
}
