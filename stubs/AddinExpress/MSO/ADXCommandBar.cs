// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>A command bar of the add-in: shown as a tool strip at the top of the host window.</summary>
    public class ADXCommandBar : Component
    {
        private List<ADXCommandBarButton> m_controls = new List<ADXCommandBarButton>();
        private ToolStrip m_strip;
        private bool m_visible = true;

        public ADXCommandBar(IContainer container)
        {
            container.Add(this);
        }

        public string CommandBarName { get; set; }

        public string CommandBarTag { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public int UpdateCounter { get; set; }

        public List<ADXCommandBarButton> Controls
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
            m_strip.Name = CommandBarName;
            m_strip.Dock = DockStyle.Top;
            m_strip.Items.Add(new ToolStripLabel(CommandBarName));
            foreach (ADXCommandBarButton button in m_controls)
            {
                if (button.BeginGroup)
                {
                    m_strip.Items.Add(new ToolStripSeparator());
                }
                m_strip.Items.Add(button.CreateItem());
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
