// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>A group of ribbon buttons in a ribbon tab.</summary>
    public class ADXRibbonGroup : Component
    {
        private List<ADXRibbonButton> m_controls = new List<ADXRibbonButton>();

        public ADXRibbonGroup(IContainer container)
        {
            container.Add(this);
        }

        public string Caption { get; set; }

        public string Id { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public List<ADXRibbonButton> Controls
        {
            get { return m_controls; }
        }
    }
}
