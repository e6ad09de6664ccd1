// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>A category of worksheet functions (as in the Insert Function dialog).</summary>
    public class ADXExcelFunctionCategory : Component
    {
        private List<ADXExcelFunctionDescriptor> m_functionDescriptors = new List<ADXExcelFunctionDescriptor>();

        public ADXExcelFunctionCategory(IContainer container)
        {
            container.Add(this);
        }

        public string CategoryName { get; set; }

        public List<ADXExcelFunctionDescriptor> FunctionDescriptors
        {
            get { return m_functionDescriptors; }
        }
    }
}
