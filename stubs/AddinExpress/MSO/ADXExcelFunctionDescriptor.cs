// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>Describes one worksheet function of the XLL module.</summary>
    public class ADXExcelFunctionDescriptor : Component
    {
        private List<ADXExcelParameterDescriptor> m_parameterDescriptors = new List<ADXExcelParameterDescriptor>();

        public ADXExcelFunctionDescriptor(IContainer container)
        {
            container.Add(this);
        }

        public string Description { get; set; }

        public string FunctionName { get; set; }

        public bool IsHidden { get; set; }

        public List<ADXExcelParameterDescriptor> ParameterDescriptors
        {
            get { return m_parameterDescriptors; }
        }
    }
}
