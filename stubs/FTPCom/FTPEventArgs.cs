// Stand-in for the FTPCom FTP component (event-based FTP client): the members and events Sollavo.Util
// calls, handing on to System.Net.FtpWebRequest.
using System;

namespace FTPCom
{
    /// <summary>
    /// What an FTPC event reports: a message, and for transfers the bytes moved and the time taken (ms).
    /// </summary>
    public class FTPEventArgs : EventArgs
    {
        public FTPEventArgs(string message, long totalBytes, long timeElapsed)
        {
            Message = message;
            TotalBytes = totalBytes;
            TimeElapsed = timeElapsed;
        }

        public string Message { get; private set; }

        public long TotalBytes { get; private set; }

        public long TimeElapsed { get; private set; }
    }
}
