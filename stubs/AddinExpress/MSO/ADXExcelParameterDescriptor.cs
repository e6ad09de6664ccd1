// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.ComponentModel;

    /// <summary>Describes one parameter of a worksheet function.</summary>
    public class ADXExcelParameterDescriptor : Component
    {
        public ADXExcelParameterDescriptor(IContainer container)
        {
            container.Add(this);
        }

        public string Description { get; set; }

        public string ParameterName { get; set; }

        public bool AcceptAsArray { get; set; }
    }
}
