/*
 * Named, reusable set of variables declared once at the config root and pulled into levels by
 * name.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Configuration.DataModel
{
    public class VariableBlock
    {
        [XmlAttribute("name")]
        public String Name { get; set; }

        [XmlArray("Variables")]
        [XmlArrayItem("Variable")]
        public Variable[] Variables { get; set; }
    }
}
