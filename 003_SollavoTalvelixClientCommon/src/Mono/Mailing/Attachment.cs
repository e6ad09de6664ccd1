using System.IO;

namespace Mono.Mailing
{
    /// <summary>
    /// A file attached from a stream under the given name, on System.Net.Mail.
    /// </summary>
    public class Attachment : System.Net.Mail.Attachment
    {
        public Attachment(Stream contentStream, string name)
            : base(contentStream, name)
        {
        }
    }
}
