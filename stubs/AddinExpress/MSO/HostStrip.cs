// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>What a command bar and a ribbon tab share: a tool strip at the top of the host window.</summary>
    public abstract class HostStrip : Component
    {
        private ToolStrip m_strip;
        private bool m_visible = true;

        protected HostStrip(IContainer container)
        {
            container.Add(this);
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

        /// <summary>Names the strip and adds its items.</summary>
        internal abstract void Fill(ToolStrip strip);

        internal void Install(Form host)
        {
            if (host == null || m_strip != null)
            {
                return;
            }
            m_strip = new ToolStrip();
            m_strip.Dock = DockStyle.Top;
            Fill(m_strip);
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
