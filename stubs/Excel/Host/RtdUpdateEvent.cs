// Excel stand-in: the IRTDUpdateEvent Excel hands to ServerStart.
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    internal class RtdUpdateEvent : IRTDUpdateEvent
    {
        private readonly RtdServerConnection m_connection;

        internal RtdUpdateEvent(RtdServerConnection connection)
        {
            m_connection = connection;
            HeartbeatInterval = 15000;
        }

        public int HeartbeatInterval { get; set; }

        public void UpdateNotify()
        {
            m_connection.OnUpdateNotify();
        }

        public void Disconnect()
        {
            m_connection.OnDisconnect();
        }
    }
}
