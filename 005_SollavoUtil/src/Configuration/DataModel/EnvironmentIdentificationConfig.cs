/*
 * XML-bound settings loaded from the file named by FILE_NAME, giving the environment's namespace
 * in the hierarchy and the system variable that holds the path to the environment config. The
 * parameterless constructor lets XmlSerializer create the object.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Sollavo.Util.Configuration.DataModel
{
    public class EnvironmentIdentificationConfig
    {
        public const string FILE_NAME = "EnvironmentIdentificationConfig.xml";

        [XmlElement("EnvironmentNamespace")]
        public string EnvironmentNamespace { get; set; }

        [XmlElement("EnvironmentConfigPathSystemVariable")]
        public string EnvironmentConfigPathSystemVariable { get; set; }

        public EnvironmentIdentificationConfig()
        {
        }

        public EnvironmentIdentificationConfig(string environmentNamespace, string environmentConfigPathSystemVariable)
        {
            this.EnvironmentNamespace  = environmentNamespace;
            this.EnvironmentConfigPathSystemVariable  = environmentConfigPathSystemVariable;
        }
    }
}
