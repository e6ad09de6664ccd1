/*
 * Describes one value that may validly be supplied, with a name, an optional display name and a
 * description, and it inherits the shared element fields from BaseElement. DisplayName falls back
 * to Name when empty, while Clone and ToString use the raw fields.
 */
using System;
using System.Xml.Serialization;
using Sollavo.Util.Properties;
using System.ComponentModel;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    /// <summary>
    /// Used for a value which can be validly provided for some idType. It has the same general idea as an
    /// ApiResult, it's just that we only want Name, DisplayName and Description.
    /// </summary>
    [Serializable()]
    public class ApiAvailableValue : BaseElement
    {
        #region Fields

        private string m_name;

        private string m_displayName;

        private string m_description;

        #endregion

        #region Constructor
        public ApiAvailableValue() : base()
        {

        }
        #endregion 

        #region Properties

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Returns Name when no display name is set or it is empty, so a value named "X" with no
        /// display name shows as "X".
        /// </summary>
        public string DisplayName
        {
            get 
            {
                if (!string.IsNullOrEmpty(m_displayName)) return m_displayName;

                return m_name;
            }
            set { m_displayName = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        #endregion

        /// <summary>
        /// Copies the raw m_displayName rather than the DisplayName fallback, so a display name
        /// left unset stays unset in the copy. The inherited BaseElement fields are copied as well.
        /// </summary>
        public ApiAvailableValue Clone()
        {
            return new ApiAvailableValue
            {
                Name = m_name,
                DisplayName = m_displayName,
                Description = m_description,
                VersionAltered = m_versionAltered,
                VersionIntroduced = m_versionIntroduced,
                Product = m_product,
                Parent = m_parent,
                Hidden = m_hidden,
                SingleDateOnly = m_singleDateOnly,
                ClientType = m_clientType
            };
        }

        /// <summary>
        /// Returns the raw field, not DisplayName, so it gives null when only Name was set.
        /// </summary>
        public override string ToString()
        {
            return m_displayName;
        }
    }
}
