// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>What a command bar button and a ribbon button share: a tool strip button in the host window.</summary>
    public abstract class HostButton : Component
    {
        private ToolStripButton m_item;
        private bool m_checked;

        protected HostButton(IContainer container)
        {
            container.Add(this);
            Image = -1;
        }

        public string Caption { get; set; }

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        /// <summary>Down (command bar) or pressed (ribbon): the host window's button is checked.</summary>
        internal bool Checked
        {
            get { return m_checked; }
            set
            {
                m_checked = value;
                if (m_item != null)
                {
                    m_item.Checked = value;
                }
            }
        }

        /// <summary>Raises the button's click event.</summary>
        internal abstract void OnItemClick();

        internal ToolStripButton CreateButton(string name, string toolTip)
        {
            m_item = new ToolStripButton(Caption);
            m_item.Name = name;
            m_item.ToolTipText = toolTip;
            if (ImageList != null && Image >= 0 && Image < ImageList.Images.Count)
            {
                m_item.Image = ImageList.Images[Image];
            }
            m_item.Checked = m_checked;
            m_item.Click += delegate { OnItemClick(); };
            return m_item;
        }
    }
}
