using System.Xml.Serialization;

namespace Sollavo.TalvelixComAddin.DataModel
{
    /// <summary>
    /// A news feed of addin_config.xml: &lt;FeedItem url="..." displayName="..."/&gt;.
    /// </summary>
    public class FeedItem
    {
        [XmlAttribute("url")]
        public string Url { get; set; }

        [XmlAttribute("displayName")]
        public string DisplayName { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
