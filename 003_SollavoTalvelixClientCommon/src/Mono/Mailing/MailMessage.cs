namespace Mono.Mailing
{
    /// <summary>
    /// The support e-mail's message: System.Net.Mail's message under the name SupportEmail uses.
    /// </summary>
    public class MailMessage : System.Net.Mail.MailMessage
    {
        public MailMessage()
        {
        }
    }
}
