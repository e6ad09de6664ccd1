/*
 * Carries the attributes that field configuration elements share: version marks, product,
 * permitted client types, flags, date restriction and category. Versions are kept as
 * System.Version and pass through string companions. The nullable flags pass through bool
 * companions that write null as false. Parent is not serialised, so after loading it stays null
 * until it is set through the property.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Properties
{
    /// <summary>
    /// Common base of the field configuration elements. The nullable and Version members are
    /// written through plain companions so that XmlSerializer can read and write them.
    /// </summary>
    [Serializable()]
    public class BaseElement : IElement
    {
        /// <summary>
        /// A caller presenting this client type is always refused, whatever its letter case.
        /// </summary>
        private const string CLIENT_TYPE_NONE = "NONE";

        protected Version m_versionIntroduced;
        protected Version m_versionAltered;
        protected Version m_versionRequired;
        protected string m_product;
        protected string m_clientType;
        protected IElement m_parent;
        /// <summary>
        /// The flags start as false rather than null, so a new element reads as visible and not
        /// limited to one date.
        /// </summary>
        protected bool? m_hidden = false;
        protected bool? m_singleDateOnly = false;
        protected string m_dateRestrictionName;
        protected string m_category;

        public BaseElement()
        {
        }

        /// <summary>
        /// Copies every member of the other element; the parent is shared.
        /// </summary>
        public BaseElement(BaseElement other)
        {
            m_versionIntroduced = other.m_versionIntroduced;
            m_versionAltered = other.m_versionAltered;
            m_versionRequired = other.m_versionRequired;
            m_product = other.m_product;
            m_clientType = other.m_clientType;
            // The parent reference is copied, so the copy sits under the same parent. The Version
            // objects are shared too, which is harmless because Version cannot be changed.
            m_parent = other.m_parent;
            m_hidden = other.m_hidden;
            m_singleDateOnly = other.m_singleDateOnly;
            m_dateRestrictionName = other.m_dateRestrictionName;
            m_category = other.m_category;
        }

        [XmlIgnore]
        public Version VersionIntroduced
        {
            get { return m_versionIntroduced; }
            set { m_versionIntroduced = value; }
        }

        [XmlIgnore]
        public Version VersionAltered
        {
            get { return m_versionAltered; }
            set { m_versionAltered = value; }
        }

        [XmlIgnore]
        public Version VersionRequired
        {
            get { return m_versionRequired; }
            set { m_versionRequired = value; }
        }

        [XmlAttribute("versionIntroduced")]
        public string VersionIntroducedForXml
        {
            get { return m_versionIntroduced == null ? null : m_versionIntroduced.ToString(); }
            // A missing or empty attribute gives null. "2.5.1" parses to major 2, minor 5 and
            // build 1 and is written back the same way. Text that is not a version makes the
            // Version constructor throw.
            set { m_versionIntroduced = string.IsNullOrEmpty(value) ? null : new Version(value); }
        }

        [XmlAttribute("versionAltered")]
        public string VersionAlteredForXml
        {
            get { return m_versionAltered == null ? null : m_versionAltered.ToString(); }
            set { m_versionAltered = string.IsNullOrEmpty(value) ? null : new Version(value); }
        }

        [XmlAttribute("versionRequired")]
        public string VersionRequiredForXml
        {
            get { return m_versionRequired == null ? null : m_versionRequired.ToString(); }
            set { m_versionRequired = string.IsNullOrEmpty(value) ? null : new Version(value); }
        }

        [XmlAttribute("product")]
        public string Product
        {
            get { return m_product; }
            set { m_product = value; }
        }

        [XmlAttribute("clientType")]
        public string ClientType
        {
            get { return m_clientType; }
            set { m_clientType = value; }
        }

        /// <summary>
        /// An element without a client type applies to everyone. Otherwise the given type must be
        /// non-empty, not NONE, and contained in the element's upper-cased client type list.
        /// </summary>
        public bool ClientTypePermitted(string clientType)
        {
            // An element with no client type list is open to every caller, including one with no
            // type.
            if (string.IsNullOrEmpty(m_clientType))
            {
                return true;
            }
            // Otherwise a caller must name a type: an empty one, or NONE in any letter case, is
            // refused.
            if (string.IsNullOrEmpty(clientType)
                || string.Compare(clientType, CLIENT_TYPE_NONE, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return false;
            }
            // This is a substring test against the upper-cased list. For "web,mobile" the list
            // becomes "WEB,MOBILE", so "WEB" and "MOBILE" match while "web" does not.
            return m_clientType.ToUpper().Contains(clientType);
        }

        [XmlIgnore]
        public IElement Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        [XmlIgnore]
        public bool? Hidden
        {
            get { return m_hidden; }
            set { m_hidden = value; }
        }

        [XmlAttribute("hidden")]
        public bool HiddenForXml
        {
            // A null value counts as false here, so it is written as hidden="false".
            get { return m_hidden.HasValue && m_hidden.Value; }
            // Reading the XML always stores true or false, never null.
            set { m_hidden = value; }
        }

        [XmlIgnore]
        public bool? SingleDateOnly
        {
            get { return m_singleDateOnly; }
            set { m_singleDateOnly = value; }
        }

        [XmlAttribute("singleDateOnly")]
        public bool SingleDateOnlyForXml
        {
            // A null value counts as false here, in the same way as for hidden.
            get { return m_singleDateOnly.HasValue && m_singleDateOnly.Value; }
            set { m_singleDateOnly = value; }
        }

        [XmlAttribute("dateRestriction")]
        public string DateRestrictionName
        {
            get { return m_dateRestrictionName; }
            set { m_dateRestrictionName = value; }
        }

        [XmlAttribute("category")]
        public string Category
        {
            get { return m_category; }
            set { m_category = value; }
        }
    }
}
