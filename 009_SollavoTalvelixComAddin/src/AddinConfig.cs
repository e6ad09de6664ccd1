using Sollavo.TalvelixComAddin.DataModel;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Sollavo.Util.Serialization;

namespace Sollavo.TalvelixComAddin
{
    /// <summary>
    /// This class is responsible for saving and loading the Addin's configuration
    /// </summary>
    public class AddinConfig
    {
        /// <summary>
        /// The location of our log - each service will have an
        /// extended version of this directory name
        /// </summary>
        private string m_logDirectoryName = "Caldera Toolkit";
        
        /// <summary>
        /// the helpful links
        /// </summary>
        private BindingList<FeedItem> m_feedItems;

        /// <summary>
        /// Preserve spaces in the serialised XML file
        /// </summary>
        [XmlAttribute("xml:space")]
        public string Space = "preserve";

        /// <summary>
        /// Stays null until set. GetHelpUrl then builds on a null base URL.
        /// </summary>
        private string m_helpUrl;
        /// <summary>
        /// Only help URLs that start with one of these prefixes get the Live Chat query parameters.
        /// The match is a case-sensitive StartsWith on the trimmed URL.
        /// </summary>
        private static readonly string[] s_defaultLiveChatLinks = new[] { "https://caldera.force.com", "https://caldera.secure.force.com" };

        private string m_supportEmail;

        /// <summary>
        /// Show hidden sheets?
        /// </summary>
        private bool m_showHiddenSheets = false;

        /// <summary>
        /// Defaults to false, and stays false when the XML file has no element for it.
        /// </summary>
        private bool m_autoDeselectFields;

        /// <summary>
        /// A pointer to our instance of the singleton
        /// </summary>
        private static AddinConfig s_instance = null;

        /// <summary>
        /// The name of the mail server to use for e-mail preferences
        /// </summary>
        private string m_mailServer;

        /// <summary>
        /// Callers are expected to call init() ...or create a new object
        /// and overwrite the instance themselves
        /// </summary>
        public AddinConfig()
        {

        }

        /// <summary>
        /// the instance
        /// </summary>
        public static AddinConfig Instance
        {
            get
            {
                // The null check sits outside the lock, so two threads can each build an instance
                // and the last one wins. init() also replaces s_instance directly, so a reference
                // read before init() may point to a discarded object.
                if (s_instance == null)
                {
                    lock (typeof(AddinConfig))
                    {
                        s_instance = new AddinConfig();
                    }
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Load our configuration.  Returns false if the config file does not exist.  This is expected if this is
        /// running for the first time on this machine.
        /// </summary>
        public static bool init()
        {
            // Now read the config file (if it exists...)
            bool configFileFound = false;

            // Looking the path up through GetFileName keeps loading and saving on the same file
            // under AddinHelper.AppPath.
            string filename = GetFileName();

            if (File.Exists(filename))
            {
                // This replaces the singleton wholesale. Any value missing from the file falls
                // back to its field initializer, for example LogDirectoryName "Caldera Toolkit".
                s_instance = ObjectXmlSerializationHelper<AddinConfig>.load(filename);
                configFileFound = true;
            }

            // Returns false when the file is absent, and the existing or default instance stays in
            // place. A file that exists but fails to load throws out of here, before
            // configFileFound is set.
            return configFileFound;

        }

        /// <summary>
        /// the helpful links
        /// </summary>
        [XmlArray(ElementName = "FeedItems")]
        [XmlArrayItem(ElementName = "FeedItem")]
        public BindingList<FeedItem> FeedItems
        {
            get { return m_feedItems; }
            set { m_feedItems = value; }
        }

        public string HelpUrl
        {
            get
            {
                return m_helpUrl;
            }

            set
            {
                m_helpUrl = value;
            }
        }

        public string SupportEmail
        {
            get
            {
                return m_supportEmail;
            }

            set
            {
                m_supportEmail = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the log directory.
        /// </summary>
        public string LogDirectoryName
        {
            get
            {
                return m_logDirectoryName;
            }

            set
            {
                m_logDirectoryName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the loader log directory.
        /// </summary>
        public string LoaderLogDirectoryName { get; set; } = "Add-in Express";

        public bool ShowHiddenSheets
        {
            get
            {
                return m_showHiddenSheets;
            }

            set
            {
                m_showHiddenSheets = value;
            }
        }

        public bool AutoDeselectFields
        {
            get
            {
                return m_autoDeselectFields;
            }

            set
            {
                m_autoDeselectFields = value;
            }
        }

        public string MailServer
        {
            get
            {
                return m_mailServer;
            }

            set
            {
                m_mailServer = value;
            }
        }

        /// <summary>
        /// Returns the file name for this config
        /// </summary>
        public static string GetFileName()
        {
            // The file sits beside the add-in assembly rather than in a per-user folder.
            return Path.Combine(AddinHelper.AppPath, "addin_config.xml");
        }


        /// <summary>
        /// Saves the config back to the existing file, preserving its formatting.
        /// </summary>
        public static void saveXmlToFilePreserveFormatting()
        {
            // Does nothing when the file does not exist. A first save never creates the file.
            string filename = GetFileName();
            if (File.Exists(filename))
            {
                // read the existing file
                XDocument document = XDocument.Load(filename);

                // Only these five values and the FeedItems list are written back.
                // ShowHiddenSheets and AutoDeselectFields keep whatever the file already holds.
                updateElement(document.Root, "HelpUrl", s_instance.HelpUrl);
                updateElement(document.Root, "SupportEmail", s_instance.SupportEmail);
                updateElement(document.Root, "MailServer", s_instance.MailServer);
                updateElement(document.Root, "LogDirectoryName", s_instance.LogDirectoryName);
                updateElement(document.Root, "LoaderLogDirectoryName", s_instance.LoaderLogDirectoryName);

                updateFeedItems(document.Root);

                // Because the loaded XDocument is edited in place, comments and layout elsewhere
                // in the file survive the save.
                document.Save(filename);
            }
        }


        /// <summary>
        /// If an element with this name already exists, its value is replaced and its position is
        /// kept. Otherwise it is appended at the end of the parent.
        /// </summary>
        protected static void updateElement(XElement parent, string name, string value)
        {
            XElement element = parent.Element(name);
            if (element != null)
            {
                // A null value makes SetValue throw, so callers must pass a non-null string for an
                // existing element.
                element.SetValue(value);
            }
            else
            {
                // element not found - create a new element and insert it before the closing tag
                addNewElement(parent, name, value);
            }
        }


        /// <summary>
        /// The level is the number of tab characters written before the node. Level 1 suits
        /// children of the root and level 2 suits FeedItem entries. Every call also appends a
        /// trailing newline, so each node ends up on its own line.
        /// </summary>
        protected static XElement addNewElement(XElement parent, string name, string value, int level = 1)
        {
            // create an indent for the new node
            for (int i = 0; i < level; i++)
            {
                parent.Add(new XText("\t"));
            }
            var newNode = new XElement(name, value);
            parent.Add(newNode);
            parent.Add(new XText(Environment.NewLine));
            return newNode;
        }


        protected static void updateFeedItems(XElement parent)
        {
            // Clearing the node and rebuilding it lets removed links disappear from the file
            // rather than linger.
            string parentTag = "FeedItems";
            XElement itemsNode = parent.Element(parentTag);
            if (itemsNode != null)
            {
                // remove all the current nodes from the collection
                itemsNode.RemoveNodes();
            }
            else
            {
                // <FeedItems> collection not found - create a new element and insert it before the closing tag
                itemsNode = addNewElement(parent, parentTag, string.Empty);
            }

            // add the newline and indent
            itemsNode.Add(new XText(Environment.NewLine));

            // add all the current helpful links
            foreach (FeedItem element in AddinConfig.Instance.FeedItems ?? new BindingList<FeedItem>())
            {
                // Both attributes come from each item. A null Url or DisplayName makes the
                // XAttribute constructor throw, and the save is abandoned before the file is
                // written.
                var node = addNewElement(itemsNode, "FeedItem", string.Empty, 2);
                node.Add(new XAttribute("url", element.Url));
                node.Add(new XAttribute("displayName", element.DisplayName));
            }

            // add indent for closing tag
            itemsNode.Add(new XText("\t"));
        }


        /// <summary>
        /// Format the help URL for sending to the user, optionally pre-filling parameters on
        /// recognised Live Chat links.
        /// </summary>
        /// <param name="email">Optional e-mail to pre-fill into the Live Chat Support window.</param>
        /// <returns>The URL for the user's context of usage.</returns>
        public string GetHelpUrl(string email = null)
        {
            // This stays empty for URLs that are not Live Chat links, so AppendQueryToUrl receives
            // no parameters for them.
            var queryParameters = new Dictionary<string, string>();
            string helpUrl = HelpUrl;

            if (HelpUrl != null)
            {
                // The trimmed copy is used only for Live Chat URLs. Other URLs are returned
                // untrimmed.
                string trimmedUrl = HelpUrl.Trim();
                if (s_defaultLiveChatLinks.Any(url => trimmedUrl.StartsWith(url)))
                {
                    // For 'Chat Now' and 'Log a Case' we should not show the subject and description from the user's snapshot, so remove some params.
                    trimmedUrl = Util.Web.URLPath.RemoveParametersFromUrl(trimmedUrl, 
                        new List<string> { "buttonOrigin", "suppliedProduct" });
                    helpUrl = trimmedUrl;

                    // Pre-fill the chat's e-mail field with the user's e-mail address (if saved)
                    queryParameters.Add("buttonOrigin", "WELMEDEX");
                    // A null email is passed through as a value. How it is rendered depends on
                    // AppendQueryToUrl.
                    queryParameters.Add("suppliedEmail", email);
                    queryParameters.Add("suppliedProduct", "SFT");
                }
            }

            return Util.Web.URLPath.AppendQueryToUrl(helpUrl, queryParameters);
        }
    }
}
