/*
 * A container control with a header strip holding a toggle picture and a caption label. Clicking
 * the toggle, or setting IsCollapsed, shrinks the panel to MinimumSize.Height or restores a
 * remembered height, and swaps the toggle image to match. The Resize handler keeps that remembered
 * height current, and SetContainerHeight reads it back on expand. It also keeps an active-control
 * reference, limited to direct child controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace Sollavo.TalvelixClientCommon.Controls
{
    public class CollapsiblePanel : System.Windows.Forms.ScrollableControl, IContainerControl
    {
        private bool isCollapsed = false;
        private bool isCollapsible = false;
        private Control activeControl = null;
        /// <summary>
        /// Height restored on expand. The Resize handler overwrites it only with heights above the
        /// minimum, so collapsing to 16 leaves, for example, 150 stored.
        /// </summary>
        private int maximumSizeBeforeMinimized;

        private Image collapsedImage = null;
        private Image expandedImage = null;

        private IContainer components = null;
        private Label lblPanelText;
        private PictureBox picTogglePanel;
        private Panel pnlHeader;

        public event ShowHideButtonClickedEventHandler ShowHideButtonClicked;

        [Browsable(false)]
        public bool IsCollapsed
        {
            get { return isCollapsed; }
            set
            {
                // The setter always resizes, even when the value is unchanged.
                isCollapsed = value;
                SetContainerHeight();
            }
        }

        [Category("CollapsiblePanel")]
        [Browsable(true)]
        public override string Text
        {
            get { return lblPanelText.Text; }
            set { lblPanelText.Text = value; }
        }

        [Browsable(true)]
        [Category("CollapsiblePanel")]
        public Image CollapsedImage
        {
            get { return collapsedImage; }
            // A new image shows only after the next SetContainerHeight call; the toggle picture is
            // not refreshed here.
            set { collapsedImage = value; }
        }

        [Browsable(true)]
        [Category("CollapsiblePanel")]
        public Image ExpandedImage
        {
            get { return expandedImage; }
            set { expandedImage = value; }
        }

        [Category("CollapsiblePanel")]
        [Browsable(true)]
        public Font TextFont
        {
            get { return lblPanelText.Font; }
            set
            {
                // Suspending layout lets the resized label be laid out in one pass.
                this.SuspendLayout();
                lblPanelText.Font = value;
                this.ResumeLayout(false);
                this.PerformLayout();
            }
        }

        [Category("CollapsiblePanel")]
        [Browsable(true)]
        public Color TextForeColor
        {
            get { return lblPanelText.ForeColor; }
            set { lblPanelText.ForeColor = value; }
        }

        [Browsable(true)]
        [Category("CollapsiblePanel")]
        public bool IsCollapsible
        {
            get { return isCollapsible; }
            set
            {
                // Expands first, so a panel whose toggle becomes hidden is not left stuck
                // collapsed.
                IsCollapsed = false;

                isCollapsible = value;

                SetShowHideButtonVisible();
            }
        }

        public CollapsiblePanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponent();

            SetShowHideButtonVisible();

            // isCollapsed is still false here from its field initializer, so this takes Height,
            // which InitializeComponent set to 150.
            if (isCollapsed)
                maximumSizeBeforeMinimized = this.MaximumSize.Height;
            else
                maximumSizeBeforeMinimized = this.Height;
        }

        private void SetContainerHeight()
        {
            this.SuspendLayout();

            if (!isCollapsed)
            {
                this.Height = this.maximumSizeBeforeMinimized;

                this.picTogglePanel.BackgroundImage = expandedImage;
            }
            else
            {
                // With the default minimum of 16 this matches the header height, leaving only the
                // header visible.
                this.Height = this.MinimumSize.Height;

                this.picTogglePanel.BackgroundImage = collapsedImage;
            }

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void SetShowHideButtonVisible()
        {
            this.picTogglePanel.Visible = isCollapsible;
        }

        private void picTogglePanel_Click(object sender, EventArgs e)
        {
            // Flips the state, applies the height and image, then notifies subscribers with the
            // picture box as sender.
            isCollapsed = !isCollapsed;
            SetContainerHeight();
            if (ShowHideButtonClicked != null)
                ShowHideButtonClicked(sender, e);
        }

        private void CollapsiblePanel_Resize(object sender, EventArgs e)
        {
            // Ignores heights at or below the minimum so the collapsed size never replaces the
            // restore height.
            if (this.Height > this.MinimumSize.Height)
                this.maximumSizeBeforeMinimized = this.Height;
        }

        public Control ActiveControl
        {
            get { return activeControl; }
            // A value that is not a direct child is silently ignored and the previous control is
            // kept.
            set { if (this.Controls.Contains(value)) { activeControl = value; } }
        }

        public new bool ActivateControl(Control active)
        {
            // Only direct children qualify. On success the control is selected, scrolled into view
            // and recorded. Otherwise false is returned and nothing changes.
            if (this.Controls.Contains(active))
            {
                active.Select();
                ScrollControlIntoView(active);
                this.activeControl = active;
                return true;
            }
            return false;
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds a 16-pixel header docked at the top, holding the 16x16 toggle and the label. Sets
        /// the panel to 300x150 with a minimum height of 16 and wires the click and resize
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPanelText = new System.Windows.Forms.Label();
            this.picTogglePanel = new System.Windows.Forms.PictureBox();
            this.pnlHeader = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.picTogglePanel)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPanelText
            // 
            this.lblPanelText.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblPanelText.AutoSize = true;
            this.lblPanelText.BackColor = System.Drawing.Color.Transparent;
            this.lblPanelText.Font = new System.Drawing.Font("Verdana", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPanelText.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblPanelText.Location = new System.Drawing.Point(18, 0);
            this.lblPanelText.Name = "lblPanelText";
            this.lblPanelText.Size = new System.Drawing.Size(77, 13);
            this.lblPanelText.TabIndex = 11;
            this.lblPanelText.Text = "core detail";
            // 
            // picTogglePanel
            // 
            this.picTogglePanel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.picTogglePanel.BackgroundImage = null;
            this.picTogglePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.picTogglePanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picTogglePanel.Location = new System.Drawing.Point(2, 0);
            this.picTogglePanel.Name = "picTogglePanel";
            this.picTogglePanel.Size = new System.Drawing.Size(16, 16);
            this.picTogglePanel.TabIndex = 12;
            this.picTogglePanel.TabStop = false;
            this.picTogglePanel.Click += new System.EventHandler(this.picTogglePanel_Click);
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.Transparent;
            this.pnlHeader.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlHeader.Controls.Add(this.picTogglePanel);
            this.pnlHeader.Controls.Add(this.lblPanelText);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(300, 16);
            this.pnlHeader.TabIndex = 46;
            // 
            // CollapsiblePanel
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlHeader);
            this.MinimumSize = new System.Drawing.Size(0, 16);
            this.Size = new System.Drawing.Size(300, 150);
            this.Resize += new System.EventHandler(this.CollapsiblePanel_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picTogglePanel)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
