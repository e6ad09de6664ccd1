// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>A ribbon button (optionally a toggle button): a tool strip button in the host window.</summary>
    public class ADXRibbonButton : Component, IRibbonControl
    {
        private ToolStripButton m_item;
        private bool m_pressed;

        public event ADXRibbonOnAction_EventHandler OnClick;

        public ADXRibbonButton(IContainer container)
        {
            container.Add(this);
            Image = -1;
        }

        public string Caption { get; set; }

        public string Id { get; set; }

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        public string SuperTip { get; set; }

        public bool ToggleButton { get; set; }

        public bool Pressed
        {
            get { return m_pressed; }
            set
            {
                m_pressed = value;
                if (m_item != null && m_item.Checked != value)
                {
                    m_item.Checked = value;
                }
            }
        }

        string IRibbonControl.Tag
        {
            get { return null; }
        }

        object IRibbonControl.Context
        {
            get { return null; }
        }

        /// <summary>The button as the host window shows it; a click raises OnClick.</summary>
        public ToolStripItem HostItem
        {
            get { return m_item; }
        }

        internal ToolStripItem CreateItem()
        {
            m_item = new ToolStripButton(Caption);
            m_item.Name = Id;
            m_item.ToolTipText = SuperTip;
            if (ImageList != null && Image >= 0 && Image < ImageList.Images.Count)
            {
                m_item.Image = ImageList.Images[Image];
                m_item.TextImageRelation = Size == ADXRibbonXControlSize.Large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText;
            }
            m_item.Checked = m_pressed;
            m_item.Click += delegate
            {
                if (ToggleButton)
                {
                    Pressed = !m_pressed;
                }
                ADXRibbonOnAction_EventHandler handler = OnClick;
                if (handler != null)
                {
                    handler(this, this, m_pressed);
                }
            };
            return m_item;
        }
    }
}
