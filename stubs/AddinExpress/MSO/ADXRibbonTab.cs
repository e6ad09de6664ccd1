// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>A ribbon tab of the add-in: shown as a tool strip (tab caption, then each group) in the host window.</summary>
    public class ADXRibbonTab : HostStrip
    {
        private List<ADXRibbonGroup> m_controls = new List<ADXRibbonGroup>();

        public ADXRibbonTab(IContainer container) : base(container)
        {
        }

        public string Caption { get; set; }

        public string Id { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public List<ADXRibbonGroup> Controls
        {
            get { return m_controls; }
        }

        internal override void Fill(ToolStrip strip)
        {
            strip.Name = Id;
            ToolStripLabel tabLabel = new ToolStripLabel(Caption);
            tabLabel.Font = new System.Drawing.Font(tabLabel.Font, System.Drawing.FontStyle.Bold);
            strip.Items.Add(tabLabel);
            foreach (ADXRibbonGroup group in m_controls)
            {
                strip.Items.Add(new ToolStripSeparator());
                strip.Items.Add(new ToolStripLabel(group.Caption + ":"));
                foreach (ADXRibbonButton button in group.Controls)
                {
                    strip.Items.Add(button.CreateItem());
                }
            }
        }
    }
}
