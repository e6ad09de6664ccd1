/*
 * Keeps the user's add-in preferences as one shared instance, stored as XML in a product folder
 * under the user's Personal special folder. initConfig must run first. It builds the instance,
 * swaps in the file's contents when the file loads, and writes defaults back when it doesn't.
 * getInstance then hands out that instance through the base class's checkInstance. The mail server
 * has two sources: a value from the file and one from the add-in configuration, and the file value
 * wins when it is set. ApplicationDir and StoragePath share one static field, so setting
 * ApplicationDir changes where saveConfig writes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using Sollavo.Util.Configuration;
using Sollavo.Util.Serialization;

namespace Sollavo.TalvelixClientCommon.DataModel
{
    [XmlRoot("Preferences")]
    [XmlInclude(typeof(Message))]
    public class Preferences : Config
    {
        private const string PRODUCT_NAME = "Caldera Toolkit";
        private const string PREF_FILENAME = "Preferences.xml";
        private const int RELOAD_DELAY = 1;

        /// <summary>
        /// The shared instance that initConfig builds, saveConfig writes and getInstance returns.
        /// It is null until initConfig runs or checkInstance assigns it.
        /// </summary>
        private static Preferences s_instance = null;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object when the
        /// file is read.
        /// </summary>
        public Preferences()
        {
        }

        /// <summary>
        /// Passes the folder and file name to the base class. The mail server given here is the
        /// fallback that MailServer returns when the file has no value.
        /// </summary>
        public Preferences(string dirName ,string addinConfigMailServer)
            : base(dirName, PREF_FILENAME, false)
        {
            this.m_addinConfigMailServer = addinConfigMailServer;
        }

        public static void initConfig(string addinConfigMailServer = null)
        {
            // On its first read, StoragePath builds the folder path and creates the folder if it
            // is missing.
            string userDir = StoragePath;
            bool loaded = false;
            // Built before loading so that load can copy this object's ApplicationDir and add-in
            // mail server onto what it reads. If loading throws, this default instance stays in
            // place.
            s_instance = new Preferences(userDir, addinConfigMailServer);

            if (!(string.IsNullOrEmpty(userDir))
                && File.Exists(Path.Combine(userDir, PREF_FILENAME)))
            {
                // wrap this in whole in try catch since we do not want anything thrown out of it. 
                // Especially, in case of prefs there can be older fileformats, etc., that we want to ignore.
                try
                {
                    s_instance = (Preferences)s_instance.load();
                    loaded = true;
                }
                catch { }
            }
            // Reached on first run or when the file could not be read. The file is then
            // overwritten with this instance's default values.
            if (!loaded)
            {
                // Most likely this is first time user.. Hence, 
                // need to upgrade the file with most defaults..
                s_instance.saveConfig();
            }

            // Do it after load.. since user does not care if this is pre-configured..
            s_instance.ReloadDelay = RELOAD_DELAY;
            if (s_instance != null)
            {
                // Both properties are XmlIgnore, so they are never in the file and are set here
                // after any load.
                s_instance.ApplicationDir = userDir;
                s_instance.AddinConfigMailServer = addinConfigMailServer;   
            }
        }

        /// <summary>
        /// Always writes s_instance, not this object, so calling it on any Preferences saves the
        /// shared instance. It returns true whenever the save call returns.
        /// </summary>
        public bool saveConfig()
        {
            string strConfigPath = Path.Combine(StoragePath, PREF_FILENAME);
            ObjectXmlSerializationHelper<Preferences>.save(s_instance, strConfigPath);
            return true;
        }

        /// <summary>
        /// Stores whatever checkInstance returns back into s_instance before returning it.
        /// </summary>
        public static Preferences getInstance()
        {
            s_instance = (Preferences)checkInstance(s_instance);
            return s_instance;
        }

        /// <summary>
        /// Copies the XmlIgnore values, which the file never holds, from this object onto the
        /// loaded one. Returns null when the base result is not a Preferences.
        /// </summary>
        public override Config load()
        {
            Preferences t = base.load() as Preferences;
            if (t != null)
            {
                t.ApplicationDir = this.ApplicationDir;
                t.AddinConfigMailServer = this.AddinConfigMailServer;
            }
            return t;
        }


        /// <summary>
        /// Static, so one value serves every instance. Both ApplicationDir and StoragePath read and
        /// write it.
        /// </summary>
        private static string m_storagePath = null;

        [XmlIgnore()]
        public string ApplicationDir
        {
            get { return m_storagePath; }
            set { m_storagePath = value; }
        }

        private bool m_showFieldNames = false;
        public bool ShowFieldNames
        {
            get { return m_showFieldNames; }
            set { m_showFieldNames = value; }
        }

        private bool m_showDeltaFields = true;
        public bool ShowDeltaFields
        {
            get { return m_showDeltaFields; }
            set { m_showDeltaFields = value; }
        }

        private bool m_showQuantityFields = true;
        public bool ShowQuantityFields
        {
            get { return m_showQuantityFields; }
            set { m_showQuantityFields = value; }
        }

        private bool m_showValueFields = true;
        public bool ShowValueFields
        {
            get { return m_showValueFields; }
            set { m_showValueFields = value; }
        }

        private bool m_showAdvancedOptions = false;
        public bool ShowAdvancedOptions
        {
            get { return m_showAdvancedOptions; }
            set { m_showAdvancedOptions = value; }
        }

        private bool m_paneVisible = true;
        public bool PaneVisible
        {
            get { return m_paneVisible; }
            set { m_paneVisible = value; }
        }

        private bool m_overwriteExisting = false;
        public bool OverwriteExisting
        {
            get { return m_overwriteExisting; }
            set { m_overwriteExisting = value; }
        }

        private bool m_horizontalOutput = true;
        public bool HorizontalOutput
        {
            get { return m_horizontalOutput; }
            set { m_horizontalOutput = value; }
        }

        private int m_instrumentSearchIdType = 1;
        public int InstrumentSearchIdType
        {
            get { return m_instrumentSearchIdType; }
            set { m_instrumentSearchIdType = value; }
        }
 
        private int m_instrumentSearchType = 0;
        public int InstrumentSearchType
        {
            get { return m_instrumentSearchType; }
            set { m_instrumentSearchType = value; }
        }

        private int m_instrumentQueryType = 0;
        public int InstrumentQueryType
        {
            get { return m_instrumentQueryType; }
            set { m_instrumentQueryType = value; }
        }

        private bool m_outputDisplayNames = true;
        public bool OutputDisplayNames
        {
            get { return m_outputDisplayNames; }
            set { m_outputDisplayNames = value; }
        }

        private string m_emailAddress;
        public string EmailAddress
        {
            get { return m_emailAddress; }
            set { m_emailAddress = value; }
        }

        private string m_mailServer;

        /// <summary>
        /// Reads the file value if it is non-empty, otherwise the add-in value. Setting the add-in
        /// value stores null, so the add-in value keeps applying and is not saved. For example,
        /// with add-in server A, setting A stores null and setting B stores B.
        /// </summary>
        [XmlIgnore()]
        public string MailServer
        {
            get 
            {
                if (!String.IsNullOrEmpty(this.m_mailServer))
                {
                    return this.m_mailServer;
                }
                else
                {
                    return this.m_addinConfigMailServer;
                }
            }
            set
            {
                if (value != this.m_addinConfigMailServer)
                {
                    m_mailServer = value;
                }
                else
                {
                    m_mailServer = null;
                }
            }
        }

        private string m_addinConfigMailServer;

        [XmlIgnore()]
        public string AddinConfigMailServer
        {
            get { return m_addinConfigMailServer; }
            set { m_addinConfigMailServer = value; }
        }

        /// <summary>
        /// Exposes the raw file value under the MailServer element, bypassing the fallback, so the
        /// add-in value is never written to the file.
        /// </summary>
        [XmlElement("MailServer")]
        public string MailServerFromFile
        {
            get { return m_mailServer; }
            set { m_mailServer = value; }
        }

        private bool m_useAdvancedEmail = true;
        public bool UseAdvancedEmail
        {
            get { return m_useAdvancedEmail; }
            set { m_useAdvancedEmail = value; }
        }

        [XmlIgnore()]
        static string StoragePath
        {
            get
            {
                // Builds the Personal folder plus the product name once, creating the folder if
                // needed. A non-empty path already set through ApplicationDir is returned as it is
                // and is not created.
                if (String.IsNullOrEmpty(m_storagePath))
                {
                    m_storagePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), PRODUCT_NAME);
                    if (!Directory.Exists(m_storagePath))
                    {
                        Directory.CreateDirectory(m_storagePath);
                    }
                }
                return m_storagePath;
            }
        }

        #region Supress messages
        /// <summary>
        /// Clears this object's list, then saves the shared instance. The cleared list reaches the
        /// file only when this object is s_instance. Returns saveConfig's result.
        /// </summary>
        public bool ResetSupressedMessages()
        {
            this.m_supressedMessages.Clear();
            return this.saveConfig();
        }

        /// <summary>
        /// Starts empty, so a file without the element means nothing is suppressed. MessageHelper
        /// treats a null list the same way.
        /// </summary>
        List<Message> m_supressedMessages = new List<Message>();

        [XmlArray("SuppressedMessages")]
        [XmlArrayItem("Message")]
        public List<Message> SuppressedMessages
        {
            get { return this.m_supressedMessages; }
            set { this.m_supressedMessages = value; }
        }
        #endregion

        DateTime? m_latestDataPublishDate = null;
        public DateTime? LatestDataPublishDate
        {
            get { return m_latestDataPublishDate; }
            set { m_latestDataPublishDate = value; }
        }
    }
}
