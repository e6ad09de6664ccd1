/*
 * Builds exception text in a tagged envelope: an optional client-friendly marker, then the message
 * between ServiceException start and end tags. Each constructor strips any envelope already in the
 * incoming text before wrapping it again. An exception built from another one's Message therefore
 * holds one envelope, not nested ones. Message and ToString return the full envelope,
 * FriendlyMessage returns the inner text, and IsClientFriendly tests for the marker. getInfoText
 * and getInfoHTML render a report that walks the inner-exception chain, and serialization carries
 * only the envelope.
 */
using System;
using System.Text;
using System.Web;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace Sollavo.Util.Exceptions
{
    [Serializable]
    public class ServiceException : Exception
    {

        protected const string LINE_BREAK_HTML = "<br />";
        protected const string LINE_BREAK_TEXT = "\n";

        /// <summary>
        /// Holds the full envelope that Message returns; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private string m_message;
        private const string START_TAG = "<ServiceException>";
        private const string END_TAG = "</ServiceException>";

        private const string IS_CLIENT_FRIENDLY_TAG = "<isClientFriendly>";

        /// <summary>
        /// This constructor is only needed for serialization.
        /// </summary>
        public ServiceException() { }

        /// <summary>
        /// The friendly flag comes from the text: after HTML decoding, a marker anywhere in the
        /// message sets it, so wrapping another ServiceException's Message keeps its flag. Example:
        /// "&lt;isClientFriendly&gt;&lt;ServiceException&gt;Disk full..&lt;/ServiceException&gt;"
        /// gives the same envelope around "Disk full.".
        /// </summary>
        public ServiceException(string message)
        {
            m_message = "";
            //decode the message so that include final messages will not be encoded when the include file in encoded
            //remember, since this is a service, the message could be viewed on the client
            message = HttpUtility.HtmlDecode(message);
            if (isClientFriendly(message))
                m_message += IS_CLIENT_FRIENDLY_TAG;
            m_message += START_TAG + getMessage(message) + END_TAG;
        }

        /// <summary>
        /// Unlike the single-argument form, the flag comes only from the parameter, and the text is
        /// not HTML-decoded.
        /// </summary>
        public ServiceException(string message, bool isClientFriendly)
        {
            m_message = "";
            if (isClientFriendly)
                m_message += IS_CLIENT_FRIENDLY_TAG;
            m_message += START_TAG + getMessage(message) + END_TAG;
        }

        /// <summary>
        /// The raw message also goes to the base class, but the Message override hides it, so
        /// callers see only the envelope.
        /// </summary>
        public ServiceException(string message, Exception innerException, bool isClientFriendly)
            : base(message, innerException)
        {
            m_message = "";
            if (isClientFriendly)
                m_message += IS_CLIENT_FRIENDLY_TAG;
            m_message += START_TAG + getMessage(message) + END_TAG;
        }

        // Take out the extra tags that are near the front and back of the message.
        private string getMessage(string message)
        {
            string result;
            // Only the first start tag and the first end tag after it count. Text before the start
            // tag, including a client-friendly marker, is dropped. Without a start tag the whole
            // text is kept, and a null message throws NullReferenceException here.
            int index = message.IndexOf(START_TAG);
            if (index >= 0)
            {
                result = message.Substring(index + START_TAG.Length);
                index = result.IndexOf(END_TAG);
                if (index >= 0)
                    result = result.Substring(0, index);
            }
            else
            {
                result = message;
            }
            //if ends with double dot
            if (result.EndsWith(".."))
                result = result.Substring(0, result.Length-1);//take single dot off
            return result;
        }

        private bool isClientFriendly(string message)
        {
            // A plain substring search, so the marker counts wherever it appears, even inside the
            // envelope.
            return message.IndexOf(IS_CLIENT_FRIENDLY_TAG) >= 0;
        }

        /// <summary>
        /// Returns true if the exception has been thrown with is-client-friendly tags.
        /// </summary>
        public bool IsClientFriendly
        {
            get { return isClientFriendly(m_message); }
        }

        public string FriendlyMessage
        {
            // Runs getMessage on the envelope, so the marker in front of the start tag is not part
            // of the result.
            get { return getMessage(m_message); }
        }

        public override string Message
        {
            get
            {
                return m_message;
            }
        }

        public override string ToString()
        {
            // ToString is overridden as well, so it gives the envelope alone, without the type
            // name or a stack trace.
            return m_message;
        }

        public string getInfoText()
        {
            return getInfo(false);
        }

        public string getInfoHTML()
        {
            return getInfo(true);
        }

        private string getInfo(bool html)
        {
            // The mode changes only the breaks between report lines; Message and inner messages
            // are appended without HTML encoding.
            string lineBreak = html ? LINE_BREAK_HTML : LINE_BREAK_TEXT;
            Type t = this.GetType();
            StringBuilder buf = new StringBuilder();
            buf.Append("Exception Details: " + t.FullName + ":" + Message);
            buf.Append(lineBreak);
            buf.Append("Source Namespace: ");
            // TargetSite is null when the exception has not been thrown, and then the namespace is
            // left empty.
            buf.Append(TargetSite != null ? TargetSite.DeclaringType.FullName : "");
            buf.Append(lineBreak);
            buf.Append(lineBreak);
            buf.Append(lineBreak);
            buf.Append("Stack Trace:");
            buf.Append(lineBreak);
            // Process InnerExceptions in a loop, since there 0-n inner exceptions:
            for (Exception ex = InnerException; ex != null; ex = ex.InnerException)
            {
                // Each inner entry starts with Environment.NewLine in both modes, ahead of the
                // mode's own break.
                buf.Append(System.Environment.NewLine);
                t = ex.GetType();
                buf.Append("[" + t.FullName + "]");
                buf.Append(lineBreak);
                buf.Append("Source Namespace: ");
                buf.Append(ex.TargetSite != null ? ex.TargetSite.DeclaringType.FullName : "");
                buf.Append(lineBreak);
                buf.Append("Message: " + ex.Message);
                buf.Append(lineBreak);
                buf.Append("Stack trace: " + ex.StackTrace);
                buf.Append(lineBreak);
                buf.Append(lineBreak);
            }
            return buf.ToString();
        }

        // Constructor for deserialization:
        protected ServiceException(SerializationInfo info, StreamingContext context)
        {
          // Reads back the one value GetObjectData stores, under the same "m_message" key, so the
          // two names must stay in step.
          m_message = info.GetString("m_message");
        }

        // Used during serialization:
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_message", m_message);
            base.GetObjectData(info, context);
        }


    }//class
}//namespace
