using System.Xml.Serialization;

namespace Sollavo.TalvelixRtdServer
{
    /// <summary>
    /// A named base address of the spreadsheet templates (SysInfo TemplatesUrl uses "Default").
    /// </summary>
    public class TemplateUrl
    {
        private string m_name;
        private string m_url;

        [XmlAttribute("Name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlAttribute("Url")]
        public string Url
        {
            get { return m_url; }
            set { m_url = value; }
        }
    }
}
