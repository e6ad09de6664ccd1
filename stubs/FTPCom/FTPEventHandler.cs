// Stand-in for the FTPCom FTP component (event-based FTP client): the members and events Sollavo.Util
// calls, handing on to System.Net.FtpWebRequest.
namespace FTPCom
{
    public delegate void FTPEventHandler(object sender, FTPEventArgs e);
}
