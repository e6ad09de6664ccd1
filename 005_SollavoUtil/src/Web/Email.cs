using System;
using System.Collections;

using System.Linq;
using System.Text.RegularExpressions;

using System.Web;
using System.Web.Mail;

namespace Sollavo.Util.Web
{
    /// <summary>
    /// Summary description for Email. The email sender object. 
    /// An email sender object encapsulates the sending of an email 
    /// or series of emails. 
    /// </summary>
    public class Email
    {
        #region Statics

        /// <summary>
        /// Appended to every body by the first sendEmail, and by the other overloads when
        /// disclaimer is true.
        /// </summary>
        private const string m_disclaimer = "This message is confidential. It must not be read, copied, disclosed or used by any person(s) other than the above-named addressee(s).  Unauthorised use, disclosure or copying is strictly prohibited and may be unlawful.  If you have received this message in error, please contact Caldera immediately.";

        /// <summary>
        /// This method sends an email message.
        /// </summary>
        /// <param name="mailServer">The computer that will send the message.</param>
        /// <param name="from">The email address that will show up in the "From" field for the recipient.</param>
        /// <param name="to">The email address of the message's recipient.</param>
        /// <param name="cc">The email address(es) that will be carbon-copied on this message.</param>
        /// <param name="bcc">The email address(es) that will be blind carbon-copied on this message.</param>
        /// <param name="subject">The subject line of the message.</param>
        /// <param name="text">The body of the email message.</param>
        /// <returns>True if the message was sent successfully.</returns>
        public static bool sendEmail(string to, string from, string cc, string bcc, string subject, string text, string mailServer)
        {
            MailMessage oMessage = new MailMessage();

            oMessage.To = to;
            oMessage.From = from;
            oMessage.Cc = cc;
            oMessage.Bcc = bcc;
            oMessage.Subject = subject;
            // This overload always adds the disclaimer, separated by three newlines, and leaves
            // the body format at its default.
            oMessage.Body = text + "\n\n\n" + m_disclaimer;

            try
            {
                // SmtpServer is static, so the value is shared across the whole process. The last
                // assignment before Send is the one used.
                SmtpMail.SmtpServer = mailServer;
                SmtpMail.Send(oMessage);

                return true;
            }
            catch (HttpException)
            {
                // Only HttpException becomes false here. Any other exception reaches the caller.
                return false;
            }
        }

        public static bool sendEmail(string to, string from, string cc, string bcc, string subject, string text, string mailServer, MailFormat mailFormat, bool disclaimer)
        {
            ArrayList ar = new ArrayList();

            try
            {
                // Sends with an empty attachment list. Any exception is reported as false.
                return sendEmail(to, from, cc, bcc, subject, text, mailServer, mailFormat, disclaimer, ar);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool sendEmail(string to, string from, string cc, string bcc, string subject, string text, string mailServer, MailFormat mailFormat, bool disclaimer, ArrayList attachments)
        {
            MailMessage myMessage = null;
            MailAttachment myAttachment = null;
            try
            {
                // Every failure inside this block, including an unreadable attachment path,
                // returns false and is written to the console.
                myMessage = new MailMessage();

                myMessage.To = to;
                myMessage.From = from;
                myMessage.Cc = cc;
                myMessage.Bcc = bcc;
                myMessage.Subject = subject;
                myMessage.BodyFormat = mailFormat;
                myMessage.Body = text;

                if (disclaimer)
                {
                    // HTML bodies use line-break tags for the gap, because plain newlines collapse
                    // when HTML is rendered.
                    if (mailFormat == MailFormat.Html)
                    {
                        myMessage.Body = myMessage.Body + "<br><br><br>" + m_disclaimer;
                    }
                    else
                    {
                        myMessage.Body = myMessage.Body + "\n\n\n" + m_disclaimer;
                    }
                }

                // A null or empty list sends no attachments. Each entry must be a file path
                // string, or the foreach cast throws and the method returns false.
                if (attachments != null)
                {
                    if (attachments.Count > 0)
                    {
                        foreach (string attchment in attachments)
                        {
                            myAttachment = new MailAttachment(attchment);
                            myMessage.Attachments.Add(myAttachment);
                        }
                    }
                }

                SmtpMail.SmtpServer = mailServer;
                SmtpMail.Send(myMessage);

                return true;
            }
            catch ( Exception exception)
            {
                Console.WriteLine("Email Error: " + exception.Message + ": " + exception.StackTrace);
                return false;
            }
            finally
            {
                myAttachment = null;
                myMessage = null;
            }
        }

        /// <summary>
        /// Validate the email iaddress using Regular expression to have the basic validation
        /// </summary>
        /// <returns></returns>
        public static bool isEmailSyntaxValid(string inputEmail)
        {
            string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
          @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
          @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";

            Regex reStrict = new Regex(strRegex);
            // A null input makes IsMatch throw rather than return false.
            return reStrict.IsMatch(inputEmail);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Only static members are used, so the private constructor blocks instances.
        /// </summary>
        private Email()
        {}
        #endregion
    }
}
