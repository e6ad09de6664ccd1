using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Sollavo.TalvelixClientCommon;

namespace Welmedex.RenmeTo
{
    /// <summary>
    /// Test update event used when testing the RTD server from the connection test.
    /// </summary>
    [Guid("DCBAE3A2-9F72-40DA-957F-DB7AAF9B8F78")]
    [ComVisible(true)]
    [ProgId("MSFRTD.UpdateEvent")]
    public class TestUpdateEvent : IRTDUpdateEvent
    {
        public int HeartbeatInterval { get; set; }

        public TestUpdateEvent()
        {
            // -1 is the value the server starts with before assigning its own interval.
            HeartbeatInterval = -1;
        }

        public void Disconnect() { }

        /// <summary>
        /// Left empty because the test polls RefreshData on its own timer rather than waiting for
        /// notification.
        /// </summary>
        public void UpdateNotify() { }
    }
}
