// Excel stand-in: Microsoft.Office.Interop.Excel.IRtdServer, the interface Excel calls on an RTD server.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    [ComVisible(true), Guid("EC0E6191-DB51-11D3-8F3E-00C04F3651B8")]
    public partial interface IRtdServer
    {
        int ServerStart(IRTDUpdateEvent CallbackObject);

        object ConnectData(int TopicID, ref Array Strings, ref bool GetNewValues);

        Array RefreshData(ref int TopicCount);

        void DisconnectData(int TopicID);

        int Heartbeat();

        void ServerTerminate();
    }
}
