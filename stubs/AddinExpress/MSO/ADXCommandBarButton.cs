// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>A button of a command bar: a tool strip button in the host window.</summary>
    public class ADXCommandBarButton : HostButton
    {
        public event ADXClick_EventHandler Click;

        public ADXCommandBarButton(IContainer container) : base(container)
        {
        }

        public bool BeginGroup { get; set; }

        public string ControlTag { get; set; }

        public ADXMsoButtonStyle Style { get; set; }

        public string TooltipText { get; set; }

        public int UpdateCounter { get; set; }

        public ADXMsoButtonState State
        {
            get { return Checked ? ADXMsoButtonState.adxMsoButtonDown : ADXMsoButtonState.adxMsoButtonUp; }
            set { Checked = value == ADXMsoButtonState.adxMsoButtonDown; }
        }

        internal ToolStripItem CreateItem()
        {
            ToolStripButton item = CreateButton(ControlTag, TooltipText);
            if (item.Image != null && Style == ADXMsoButtonStyle.adxMsoButtonIcon)
            {
                item.DisplayStyle = ToolStripItemDisplayStyle.Image;
            }
            return item;
        }

        internal override void OnItemClick()
        {
            ADXClick_EventHandler handler = Click;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
