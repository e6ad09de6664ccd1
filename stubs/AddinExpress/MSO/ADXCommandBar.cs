// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>A command bar of the add-in: shown as a tool strip at the top of the host window.</summary>
    public class ADXCommandBar : HostStrip
    {
        private List<ADXCommandBarButton> m_controls = new List<ADXCommandBarButton>();

        public ADXCommandBar(IContainer container) : base(container)
        {
        }

        public string CommandBarName { get; set; }

        public string CommandBarTag { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public int UpdateCounter { get; set; }

        public List<ADXCommandBarButton> Controls
        {
            get { return m_controls; }
        }

        internal override void Fill(ToolStrip strip)
        {
            strip.Name = CommandBarName;
            strip.Items.Add(new ToolStripLabel(CommandBarName));
            foreach (ADXCommandBarButton button in m_controls)
            {
                if (button.BeginGroup)
                {
                    strip.Items.Add(new ToolStripSeparator());
                }
                strip.Items.Add(button.CreateItem());
            }
        }
    }
}
