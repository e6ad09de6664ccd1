// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>A button of a command bar: a tool strip button in the host window.</summary>
    public class ADXCommandBarButton : Component
    {
        private ToolStripButton m_item;
        private ADXMsoButtonState m_state = ADXMsoButtonState.adxMsoButtonUp;

        public event ADXClick_EventHandler Click;

        public ADXCommandBarButton(IContainer container)
        {
            container.Add(this);
            Image = -1;
        }

        public bool BeginGroup { get; set; }

        public string Caption { get; set; }

        public string ControlTag { get; set; }

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXMsoButtonStyle Style { get; set; }

        public string TooltipText { get; set; }

        public int UpdateCounter { get; set; }

        public ADXMsoButtonState State
        {
            get { return m_state; }
            set
            {
                m_state = value;
                if (m_item != null)
                {
                    m_item.Checked = value == ADXMsoButtonState.adxMsoButtonDown;
                }
            }
        }

        /// <summary>The button as the host window shows it; a click raises Click.</summary>
        public ToolStripItem HostItem
        {
            get { return m_item; }
        }

        internal ToolStripItem CreateItem()
        {
            m_item = new ToolStripButton(Caption);
            m_item.Name = ControlTag;
            m_item.ToolTipText = TooltipText;
            if (ImageList != null && Image >= 0 && Image < ImageList.Images.Count)
            {
                m_item.Image = ImageList.Images[Image];
                m_item.DisplayStyle = Style == ADXMsoButtonStyle.adxMsoButtonIcon ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            }
            m_item.Checked = m_state == ADXMsoButtonState.adxMsoButtonDown;
            m_item.Click += delegate
            {
                ADXClick_EventHandler handler = Click;
                if (handler != null)
                {
                    handler(this);
                }
            };
            return m_item;
        }
    }
}
