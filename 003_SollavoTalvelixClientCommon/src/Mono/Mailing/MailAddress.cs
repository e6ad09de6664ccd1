namespace Mono.Mailing
{
    /// <summary>
    /// A sender or recipient address with its display name, on System.Net.Mail.
    /// </summary>
    public class MailAddress : System.Net.Mail.MailAddress
    {
        public MailAddress(string address, string displayName)
            : base(address, displayName)
        {
        }
    }
}
