/*
 * Holds a permission name read from the element's text content and an optional short name from the
 * shortname attribute.
 */
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    public class PermissionCategory
    {
        private string m_name;
        private string m_shortName;

        [XmlText]
        public string PermissionName
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlAttribute("shortname")]
        public string ShortName
        {
            get { return m_shortName; }
            set { m_shortName = value; }
        }
    }
}
