/*
 * One localised entry of an ExternalNameList: a culture code with the name and display name for
 * it, all stored as XML attributes. ExternalNameList.Find compares Culture without regard to case,
 * first against a culture's full name and then against its two-letter language.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Properties
{
    /// <summary>
    /// The name and display name of an element in one culture (e.g. "de-DE" or "de").
    /// </summary>
    [Serializable()]
    public class ExternalName
    {
        private string m_culture;
        private string m_name;
        private string m_displayName;

        /// <summary>
        /// XmlSerializer needs this constructor: it creates the object first and then sets the
        /// attributes it reads.
        /// </summary>
        public ExternalName()
        {
        }

        public ExternalName(string culture, string name, string displayName)
        {
            m_culture = culture;
            m_name = name;
            m_displayName = displayName;
        }

        [XmlAttribute("Culture")]
        public string Culture
        {
            get { return m_culture; }
            set { m_culture = value; }
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlAttribute("DisplayName")]
        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }
    }
}
