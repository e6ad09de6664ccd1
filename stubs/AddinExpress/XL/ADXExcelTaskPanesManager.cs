// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.XL
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using AddinExpress.MSO;

    /// <summary>Creates the task panes of its items in the host window once the add-in has started.</summary>
    public class ADXExcelTaskPanesManager : Component
    {
        private List<ADXExcelTaskPanesCollectionItem> m_items = new List<ADXExcelTaskPanesCollectionItem>();
        private ADXAddinModule m_owner;

        public ADXExcelTaskPanesManager(IContainer container)
        {
            container.Add(this);
        }

        public List<ADXExcelTaskPanesCollectionItem> Items
        {
            get { return m_items; }
        }

        public void SetOwner(ADXAddinModule owner)
        {
            m_owner = owner;
        }

        internal void CreatePanes(ADXAddinModule module, Form host)
        {
            ADXAddinModule owner = m_owner ?? module;
            foreach (ADXExcelTaskPanesCollectionItem item in m_items)
            {
                item.CreatePane(owner.GetType().Assembly, host);
            }
        }

        internal void ClosePanes()
        {
            foreach (ADXExcelTaskPanesCollectionItem item in m_items)
            {
                item.ClosePanes();
            }
        }
    }
}
