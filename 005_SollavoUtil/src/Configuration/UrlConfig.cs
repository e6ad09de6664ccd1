using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Configuration
{
    /// <summary>
    /// The base URL of a service as configured; UrlInternal is the one used from inside the network.
    /// </summary>
    public class UrlConfig
    {
        public UrlConfig()
        {
        }

        public UrlConfig(string urlInternal)
        {
            UrlInternal = urlInternal;
        }

        [XmlElement("UrlInternal")]
        public string UrlInternal { get; set; }
    }
}
