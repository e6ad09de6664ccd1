// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>A ribbon tab of the add-in: shown as a tool strip (tab caption, then each group) in the host window.</summary>
    public class ADXRibbonTab : Component
    {
        private List<ADXRibbonGroup> m_controls = new List<ADXRibbonGroup>();
        private ToolStrip m_strip;
        private bool m_visible = true;

        public ADXRibbonTab(IContainer container)
        {
            container.Add(this);
        }

        public string Caption { get; set; }

        public string Id { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public List<ADXRibbonGroup> Controls
        {
            get { return m_controls; }
        }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                m_visible = value;
                if (m_strip != null)
                {
                    m_strip.Visible = value;
                }
            }
        }

        internal void Install(Form host)
        {
            if (host == null || m_strip != null)
            {
                return;
            }
            m_strip = new ToolStrip();
            m_strip.Name = Id;
            m_strip.Dock = DockStyle.Top;
            ToolStripLabel tabLabel = new ToolStripLabel(Caption);
            tabLabel.Font = new System.Drawing.Font(tabLabel.Font, System.Drawing.FontStyle.Bold);
            m_strip.Items.Add(tabLabel);
            foreach (ADXRibbonGroup group in m_controls)
            {
                m_strip.Items.Add(new ToolStripSeparator());
                m_strip.Items.Add(new ToolStripLabel(group.Caption + ":"));
                foreach (ADXRibbonButton button in group.Controls)
                {
                    m_strip.Items.Add(button.CreateItem());
                }
            }
            m_strip.Visible = m_visible;
            host.Controls.Add(m_strip);
        }

        internal void Uninstall()
        {
            if (m_strip != null)
            {
                if (m_strip.Parent != null)
                {
                    m_strip.Parent.Controls.Remove(m_strip);
                }
                m_strip.Dispose();
                m_strip = null;
            }
        }
    }
}
