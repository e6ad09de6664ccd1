/*
 * Holds a list of permission strings and an abbreviation for both runtime and XML serialization.
 * XmlElement on the List writes each entry as its own DefaultPermissions element, with no wrapper.
 * The list field starts null.
 */
using System;
using System.Collections.Generic;

using Sollavo.Util.Configuration;
using System.Xml.Serialization;

namespace Sollavo.Util.Configuration
{
    [Serializable]
    public class ApplicationConfig
    {
        #region "Member Variables"
        private List<string> m_defaultPermissionList;
        private string m_abbreviation;
        #endregion

        #region "public Properties"
        [XmlElement("DefaultPermissions")]
        public List<string> DefaultPermissionList
        {
            get { return m_defaultPermissionList; }
            set { m_defaultPermissionList = value; }
        }

        [XmlElement("Abbreviation")]
        public string Abbreviation
        {
            get { return m_abbreviation; }
            set { m_abbreviation = value; }
        }
        #endregion
    }
}
