// Excel stand-in: Microsoft.Office.Interop.Excel.IRTDUpdateEvent, the callback Excel hands to an RTD server.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComVisible(true), Guid("A43788C1-D91B-11D3-8F39-00C04F3651B8")]
    public partial interface IRTDUpdateEvent
    {
        void UpdateNotify();

        int HeartbeatInterval { get; set; }

        void Disconnect();
    }
}
