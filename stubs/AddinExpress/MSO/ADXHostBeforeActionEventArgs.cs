// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System;

    /// <summary>Arguments of an event raised before the host acts on an object (e.g. closes a workbook).</summary>
    public class ADXHostBeforeActionEventArgs : EventArgs
    {
        private object m_hostObject;

        public ADXHostBeforeActionEventArgs(object hostObject, bool cancel)
        {
            m_hostObject = hostObject;
            Cancel = cancel;
        }

        public object HostObject
        {
            get { return m_hostObject; }
        }

        public bool Cancel { get; set; }
    }
}
