// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.XL
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>One task pane kind: its class (TaskPaneClassName) and where it docks; holds the created panes.</summary>
    public class ADXExcelTaskPanesCollectionItem : Component
    {
        private List<ADXExcelTaskPane> m_instances = new List<ADXExcelTaskPane>();

        public ADXExcelTaskPanesCollectionItem(IContainer container)
        {
            container.Add(this);
            Position = ADXExcelTaskPanePosition.Right;
        }

        public ADXExcelAllowedDropPositions AllowedDropPositions { get; set; }

        public bool AlwaysShowHeader { get; set; }

        public bool CloseButton { get; set; }

        public bool IsDragDropAllowed { get; set; }

        public bool IsHiddenStateAllowed { get; set; }

        public ADXExcelTaskPanePosition Position { get; set; }

        public string TaskPaneClassName { get; set; }

        /// <summary>The panes created so far (one per host window).</summary>
        public List<ADXExcelTaskPane> TaskPaneInstances
        {
            get { return m_instances; }
        }

        /// <summary>The pane of the active window (the first one), or null before the pane is created.</summary>
        public ADXExcelTaskPane TaskPaneInstance
        {
            get { return m_instances.Count > 0 ? m_instances[0] : null; }
        }

        internal void CreatePane(Assembly assembly, Form host)
        {
            Type paneType = assembly.GetType(TaskPaneClassName, true);
            ADXExcelTaskPane pane = (ADXExcelTaskPane)Activator.CreateInstance(paneType);
            m_instances.Add(pane);
            pane.DockInto(host, Position, AlwaysShowHeader || CloseButton, CloseButton);
        }

        internal void ClosePanes()
        {
            foreach (ADXExcelTaskPane pane in m_instances)
            {
                pane.Undock();
            }
            m_instances.Clear();
        }
    }
}
