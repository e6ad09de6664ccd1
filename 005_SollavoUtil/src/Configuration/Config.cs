/*
 * Base class for XML-serialized settings objects that are read from a local file, a merged file
 * set or a URL. Readers are expected to go through checkInstance, which throttles change checks to
 * one every ReloadDelay seconds. When the source timestamp differs from the loaded one,
 * checkInstance returns a freshly deserialized object. load builds that object from the runtime
 * type and copies back the source fields marked [XmlIgnore]. save writes the object back to a
 * file.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using System.Net;
using System.IO;

using Sollavo.Util.Exceptions;

namespace Sollavo.Util.Configuration
{
    /// <summary>
    /// Subclasses supply the serialized members and keep the returned instance from checkInstance,
    /// because a reload produces a new object rather than updating the old one.
    /// </summary>
    public abstract class Config
    {
        private string  m_fullFileName;
        private Uri     m_uri;
        private DateTime m_timeStamp;
        /// <summary>
        /// When true, checkInstance returns the instance without any reload check.
        /// </summary>
        protected bool m_instanceInitialised;

        private const int RELOAD_DELAY_DEFAULT = 60;
        private int     m_reloadDelay = RELOAD_DELAY_DEFAULT;

        /// <summary>
        /// MinValue makes the first checkInstance call check the source right away.
        /// </summary>
        private DateTime m_lastTimeCheck = DateTime.MinValue;

        [XmlIgnore]
        public string FullFileName
        {
            get { return m_fullFileName; }
            set { m_fullFileName = value; }
        }

        [XmlIgnore]
        public Uri Uri
        {
            get { return m_uri; }
            set { m_uri = value; }
        }

        [XmlIgnore]
        public DateTime TimeStamp
        {
            get { return m_timeStamp; }
            set { m_timeStamp = value; }
        }

        /// <summary>
        /// Seconds between source checks. It has no [XmlIgnore], so the XML itself can set it.
        /// </summary>
        public int ReloadDelay
        {
            get { return m_reloadDelay; }
            set {m_reloadDelay = value;}
        }

        [XmlIgnore]
        public DateTime LastTimeCheck
        {
            get { return m_lastTimeCheck; }
            set { m_lastTimeCheck = value; }
        }

        [XmlIgnore]
        public bool IsMergeFileFormat { get; set; }

        public Config()
        {
        }

        public Config(Uri uri)
        {
            m_uri = uri;
        }

        public Config(string dirName, string fileName, bool isMergeFileFormat = false)
        {
            // Joins the directory and file name with the platform's path separator, as the
            // callers that save the same file do.
            m_fullFileName = System.IO.Path.Combine(dirName, fileName);

            IsMergeFileFormat = isMergeFileFormat;
        }

        /// <summary>
        /// Throws if the instance was never created. Otherwise it may return a new instance loaded
        /// from the same source, or the one passed in.
        /// </summary>
        protected static Config checkInstance(Config instance)
        {
            if (instance == null) throw new Exception("You must call initConfig before accessing any of its members");

            if (!instance.InstanceInitialised)
            {
                // For example, with ReloadDelay 60 and a check at time t, calls before t + 60 s
                // skip the timestamp lookup entirely.
                if (instance.LastTimeCheck.AddSeconds(instance.ReloadDelay) < DateTime.Now)
                {
                    DateTime timeStamp = DateTime.MinValue;
                    instance.LastTimeCheck = DateTime.Now;  // Update first in case the load fails this prevents repeated retries on error

                    if (instance.Uri != null)
                    {
                        // A URL that cannot be reached leaves timeStamp at MinValue, so no reload
                        // is attempted.
                        checkUriExists(instance.Uri, out timeStamp);
                    }
                    else
                    {
                        if (instance.IsMergeFileFormat)
                        {
                            timeStamp = XmlMergeHelper.GetLastWriteTime(instance.FullFileName);
                        }
                        else
                        {
                            timeStamp = System.IO.File.GetLastWriteTime(instance.FullFileName);
                        }
                    }

                    // Any change in timestamp causes a reload, including a timestamp older than
                    // the loaded one.
                    if (timeStamp != DateTime.MinValue && instance.TimeStamp != timeStamp)
                    {
                        return instance.load();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Reads the text from the URI if one is set, otherwise from the file. It deserializes the
        /// text into the object's runtime type and throws with the source named when the XML does
        /// not match.
        /// </summary>
        public virtual Config load()
        {
            Config result;
            DateTime timeStamp = DateTime.MinValue;

            string xml = string.Empty;

            if (m_uri != null)
            {
                xml = load(m_uri, out timeStamp);
            }
            else
            {
                xml = load(m_fullFileName, out timeStamp);
            }

            // ConfigEnvironment.Instance.Replace is applied to the text only for non-merge files,
            // and only when an instance exists.
            if (ConfigEnvironment.Instance != null && !IsMergeFileFormat)
            {
                xml = ConfigEnvironment.Instance.Replace(xml);
            }

            try
            {
                XmlSerializer serializer = new XmlSerializer(GetType());
                TextReader reader = new StringReader(xml);

                result = (Config)serializer.Deserialize(reader);

                reader.Close();
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Failed to deserialise configuration xml from {0} with error {1}.", m_uri != null ? m_uri.PathAndQuery : m_fullFileName, e.Message), e);
            }

            // These members are [XmlIgnore], so deserialization leaves them unset and they are
            // copied from this object.
            result.TimeStamp = timeStamp;
            result.FullFileName = m_fullFileName;
            result.Uri = m_uri;

            return result;
        }

        /// <summary>
        /// Only file-based configs are written. A URI-based config throws NotImplementedException,
        /// and a config with neither does nothing.
        /// </summary>
        public void save()
        {
            if (!string.IsNullOrEmpty(m_fullFileName))
            {
                XmlSerializer serializer = new XmlSerializer(GetType());

                StreamWriter s = new StreamWriter(m_fullFileName);

                serializer.Serialize(s, this);

                s.Close();

                return;
            }

            if (m_uri != null)
            {
                throw new System.NotImplementedException();
            }
        }

        [XmlIgnore]
        public bool InstanceInitialised
        {
            get { return m_instanceInitialised; }
            set { m_instanceInitialised = value; }
        }

        /// <summary>
        /// A missing file throws UserVisibleException before any read is attempted. The timestamp
        /// comes from the same source as the text, merged or plain.
        /// </summary>
        protected virtual string load(string fileName, out DateTime lastModified)
        {
            string xml = string.Empty;

            if (!File.Exists(fileName))
            {
                throw new UserVisibleException("A critical file is missing from the system: " + fileName);
            }

            if (IsMergeFileFormat)
            {
                xml = XmlMergeHelper.LoadAsString(fileName, XmlMergeHelper.DuplicateAction.Exception);
                lastModified = XmlMergeHelper.GetLastWriteTime(fileName);
            }
            else
            {
                lastModified = File.GetLastWriteTime(fileName);

                using (TextReader tr = getReader(fileName))
                {
                    xml = tr.ReadToEnd();
                }
            }

            return xml;
        }

        /// <summary>
        /// Wraps any failure to open the file in an exception that names the file.
        /// </summary>
        protected virtual TextReader getReader(string fileName)
        {
            TextReader tr = null;

            try
            {
                tr = new StreamReader(fileName);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to load configuration file " + fileName + ".", e);
            }

            return tr;
        }

        /// <summary>
        /// A HEAD request first confirms that the URL answers 200 and supplies its Last-Modified
        /// time. The document is then read with a separate GET through XmlReader.
        /// </summary>
        protected string load(Uri uri, out DateTime lastModified)
        {
            bool exists = checkUriExists(uri, out lastModified);

            if (!exists)
            {
                throw new UserVisibleException(string.Format("The URL {0} does not exist.", m_uri.AbsoluteUri));
            }

            string xml = string.Empty;

            try
            {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
                // Appends the outer markup of each node the reader stops on, building one string.
                using (XmlReader xmlReader = XmlReader.Create(uri.AbsoluteUri))
                {
                    while (xmlReader.Read())
                    {
                        xml += xmlReader.ReadOuterXml();
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Failed to load URL {0}.", uri.PathAndQuery), e);
            }

            return xml;
        }

        protected virtual TextReader getXml(string fileName)
        {
            StreamReader reader = new StreamReader(fileName);

            return reader;
        }

        /// <summary>
        /// Sends a HEAD request with the process's default credentials. It returns true only for a
        /// 200 response, with lastModified taken from that response.
        /// </summary>
        private static bool checkUriExists(Uri uri, out DateTime lastModified)
        {
            bool result = false;

            lastModified = DateTime.MinValue;

            try
            {
                WebRequest httpWebRequest = System.Net.WebRequest.Create(uri);

                // Prepare request...
                httpWebRequest.Method = WebRequestMethods.Http.Head;

                // Prepare credentials...
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;

                using (HttpWebResponse httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        result = true;

                        lastModified = httpResponse.LastModified;
                    }
                }
            }
            catch (WebException webException)
            {
                // Any WebException, whether a 404, another status or a network failure, yields
                // false. Other exceptions reach the caller.
                HttpWebResponse response = webException.Response as HttpWebResponse;

                if (response != null && response.StatusCode == HttpStatusCode.NotFound)
                {
                    result = false;
                }
            }

            return result;
        }
    }
}
