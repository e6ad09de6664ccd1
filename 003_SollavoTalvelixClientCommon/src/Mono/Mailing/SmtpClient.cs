namespace Mono.Mailing
{
    /// <summary>
    /// Sends over SMTP through System.Net.Mail: the port and other defaults come from the
    /// system.net/mailSettings section of the host's configuration (port 25 without one).
    /// </summary>
    public class SmtpClient : System.Net.Mail.SmtpClient
    {
        public SmtpClient()
        {
        }
    }
}
