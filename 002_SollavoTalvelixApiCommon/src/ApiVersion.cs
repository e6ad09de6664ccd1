using System;
using System.Linq;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
    /// <summary>
    /// This class incorporates XmlAttributes and hence, cannot inherit from TabularData.GlobalElement.
    /// </summary>
    [Serializable()]
    public class ApiVersion
    {
        #region Constructors

        /// <summary>
        /// A parameterless constructor is required so that XmlSerializer can create the object.
        /// </summary>
        public ApiVersion()
        {
        }

        /// <summary>
        /// A convenience constructor to create an instance from a plain string version.
        /// </summary>
        public ApiVersion(string version)
        {
            // A part that is missing or not numeric leaves that number at 0. For example, "3"
            // gives 3.0, and "x.5" gives 0.5. A null string throws.
            string[] versionSplit = version.Split('.');
            if (versionSplit.Length > 0)
            {
                int.TryParse(versionSplit[0], out m_majorVersion);
            }
            if (versionSplit.Length > 1)
            {
                int.TryParse(versionSplit[1], out m_minorVersion);
            }
        }

        #endregion

        #region Inner Properties

        private int m_minorVersion;

        private int m_majorVersion;

        private int m_minimalMinorVersion;

        private int m_minimalMajorVersion;

        [XmlAttribute("MajorVersion")]
        public int MajorVersion
        {
            get { return m_majorVersion; }
            set { m_majorVersion = value; }
        }

        [XmlAttribute("MinorVersion")]
        public int MinorVersion
        {
            get { return m_minorVersion; }
            set { m_minorVersion = value; }
        }

        [XmlAttribute("MinimalMajorVersion")]
        public int MinimalMajorVersion
        {
            get { return m_minimalMajorVersion; }
            set { m_minimalMajorVersion = value; }
        }

        [XmlAttribute("MinimalMinorVersion")]
        public int MinimalMinorVersion
        {
            get { return m_minimalMinorVersion; }
            set { m_minimalMinorVersion = value; }
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            return string.Format("{0}.{1}", m_majorVersion, m_minorVersion);
        }

        /// <summary>
        /// Only the major and minor numbers are compared, and the minimal version fields are
        /// ignored. GetHashCode is not overridden to match.
        /// </summary>
        public override bool Equals(object obj)
        {
            ApiVersion apiVersion = obj as ApiVersion;
            if (apiVersion != null)
            {
                return (MajorVersion == apiVersion.MajorVersion && MinorVersion == apiVersion.MinorVersion);
            }
            return base.Equals(obj);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compares one version against another to see if this version is older than the provided
        /// version.
        /// </summary>
        /// <param name="other">Version to compare against.</param>
        public bool isOlderThan(ApiVersion other)
        {
            if (MajorVersion != other.MajorVersion)
            {
                return MajorVersion < other.MajorVersion;
            }

            return MinorVersion < other.MinorVersion;
        }

        /// <summary>
        /// When a minimal major version is set, the version must be at least the minimal version.
        /// With a minimum of 2.5, the version 3.0 passes and 2.4 fails. Without a minimum, any version
        /// whose major number is at most this one's passes.
        /// </summary>
        public bool isCompatible(ApiVersion other)
        {
            bool result = false;
            if (MinimalMajorVersion > 0)
            {
                result = (other.MajorVersion > MinimalMajorVersion
                    || (other.MajorVersion == MinimalMajorVersion && other.MinorVersion >= MinimalMinorVersion));
            }
            else
            {
                result = other.MajorVersion <= MajorVersion;
            }
            return result;
        }

        #endregion
    }
}
