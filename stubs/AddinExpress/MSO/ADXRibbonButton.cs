// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>A ribbon button (optionally a toggle button): a tool strip button in the host window.</summary>
    public class ADXRibbonButton : HostButton, IRibbonControl
    {
        public event ADXRibbonOnAction_EventHandler OnClick;

        public ADXRibbonButton(IContainer container) : base(container)
        {
        }

        public string Id { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        public string SuperTip { get; set; }

        public bool ToggleButton { get; set; }

        public bool Pressed
        {
            get { return Checked; }
            set { Checked = value; }
        }

        internal ToolStripItem CreateItem()
        {
            ToolStripButton item = CreateButton(Id, SuperTip);
            if (item.Image != null && Size == ADXRibbonXControlSize.Large)
            {
                item.TextImageRelation = TextImageRelation.ImageAboveText;
            }
            return item;
        }

        internal override void OnItemClick()
        {
            if (ToggleButton)
            {
                Pressed = !Pressed;
            }
            ADXRibbonOnAction_EventHandler handler = OnClick;
            if (handler != null)
            {
                handler(this, this, Pressed);
            }
        }
    }
}
