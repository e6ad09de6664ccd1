/*
 * Holds one e-mail template read by XmlSerializer: a Name attribute, a Subject, a body given
 * inline or as a file path, and an Attachments list of Attachment items. getContent resolves which
 * body to use, preferring the file over the inline text.
 */
using System.Configuration;

namespace Sollavo.Util.Configuration
{
    /// <summary>
    /// The node we're interested in within the XML configuration file
    /// </summary>
    public class EmailTemplate
    {
        private string m_name;
        private string m_subject;
        private string m_content;
        private string m_contentFile;
        private string[] m_attachments;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build instances.
        /// </summary>
        public EmailTemplate()
        { }

        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [System.Xml.Serialization.XmlElement("Subject")]
        public string Subject
        {
            get { return m_subject; }
            set { m_subject = value; }
        }

        [System.Xml.Serialization.XmlElement("Content")]
        public string Content
        {
            get { return m_content; }
            set { m_content = value; }
        }


        [System.Xml.Serialization.XmlElement("ContentFile")]
        public string ContentFile
        {
            get { return m_contentFile; }
            set { m_contentFile = value; }
        }

        [System.Xml.Serialization.XmlArray("Attachments")]
        [System.Xml.Serialization.XmlArrayItem("Attachment")]
        public string[] Attachments
        {
            get { return m_attachments; }
            set { m_attachments = value; }
        }

        /// <summary>
        /// Get the email meessage to be sent, it maybe in a file
        /// </summary>
        /// <param name="rootDirectory">The root to where it may be</param>
        /// <returns></returns>
        public string getContent(string rootDirectory = null)
        {
            // Returned unchanged when both ContentFile and Content are null or empty.
            string content = "No content supplied";

            // A non-empty ContentFile wins even when Content is also set, and the file is read
            // again on each call.
            if (ContentFile != null && ContentFile.Length > 0)
            {
                // The root is prefixed by plain concatenation with no separator added, so C:\mail\
                // plus welcome.txt works but C:\mail gives C:\mailwelcome.txt; read failures
                // propagate to the caller.
                content = System.IO.File.ReadAllText((rootDirectory == null ? "" : rootDirectory) + ContentFile);
            }
            else if (Content != null && Content.Length > 0)
            {
                content = Content;
            }
            return content;
        }

    }
}
