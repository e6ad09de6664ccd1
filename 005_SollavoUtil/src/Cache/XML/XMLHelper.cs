/*
 * Builds and queries XML data configuration from sample documents. GenerateXPathFromUrl maps each
 * node and attribute of a loaded document to its positional XPath. GenerateXPath uses those paths
 * to add an XMLProperty for each attribute and text leaf to the best-matching node config of each
 * source in the XMLDataConfig singleton, through AddProperty. GenerateApiProperties writes the
 * properties of the same configs into a MethodDefinitions tree of an XmlDocument. QueryXML reads
 * property values through XMLDataProvider into one record per result index, and Format
 * pretty-prints a document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.Web.Services.Protocols;
using System.Net;
using Sollavo.Util.Logging;
using System.Xml;
using System.Text.RegularExpressions;

namespace Sollavo.Util.Cache.XML
{
    public class XMLHelper
    {
        /// <summary>
        /// Indents with two spaces and writes every line break as Environment.NewLine. The writer
        /// is disposed before ToString so that all buffered output has reached sb.
        /// </summary>
        public static String Format(XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "  ";
            settings.NewLineChars = Environment.NewLine;
            settings.NewLineHandling = NewLineHandling.Replace;
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                doc.Save(writer);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps every descendant node, including text, comments and processing instructions, and
        /// every attribute of each element to its GetXPath string. Any exception during loading or
        /// walking is logged and whatever was collected so far is returned, so an unreadable URL
        /// yields an empty dictionary.
        /// </summary>
        public static Dictionary<XObject, string> GenerateXPathFromUrl(string url)
        {
            Dictionary<XObject, string> result = new Dictionary<XObject, string>();

            try
            {
                XDocument doc = XDocument.Load(url);

                // DescendantNodes does not include attributes, so they are added separately for
                // each element.
                foreach (XObject xobj in doc.DescendantNodes())
                {
                    result.Add(xobj, xobj.GetXPath());
                    XElement element = xobj as XElement;
                    if (element != null)
                    {
                        foreach(XAttribute attrib in element.Attributes())
                        {
                            result.Add(attrib, attrib.GetXPath());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.log(ex);
            }

            return result;
        }

        /// <summary>
        /// For each configured source, the given key values form a data key, and sources whose key
        /// reports errors are skipped. Each attribute or text leaf of the source's data document is
        /// assigned to the node config whose predicate-free path is the longest prefix of the
        /// leaf's path ending at a '/' boundary. A property is added only when that node has none
        /// of that name.
        /// </summary>
        public static void GenerateXPath(Dictionary<string, object> keys)
        {
            foreach (XMLDataSourceConfig xmlSource in XMLDataConfig.getInstance().XMLSources)
            {
                XMLDataKey key = new XMLDataKey(xmlSource.Name, null);
                foreach (string keyName in keys.Keys)
                {
                    key.AddKey(keyName, keys[keyName]);
                }

                if (!key.HasErrors)
                {
                
                    string url = XMLDataCache.getInstance().getDataUrl(xmlSource, key);
                    Dictionary<XObject, string> xpaths = GenerateXPathFromUrl(url);

                    XMLDataNodeConfig currentNode = null;
                    foreach (XObject xobj in xpaths.Keys)
                    {
                        if (isProperty(xobj))
                        {
                            string xpath = getNodeXPath(xpaths[xobj]);
                            string propertyName = getPropertyName(xobj);
                            int len = 0;
                            foreach (XMLDataNodeConfig nodeCfg in xmlSource.Nodes)
                            {
                                string nodeXPath = getNodeXPath(nodeCfg.Path);
                                // Example: for the leaf "/ns:Root/ns:Items/ns:Item/@id", the
                                // configs "/ns:Root/ns:Items" and "/ns:Root/ns:Items/ns:Item" both
                                // match and the longer one wins. The boundary check stops
                                // "/ns:Root/ns:Item" from matching "/ns:Root/ns:Items/...".
                                if (xpath.StartsWith(nodeXPath) && (xpath.Length == nodeXPath.Length || xpath[nodeXPath.Length] == '/') && nodeXPath.Length > len)
                                {
                                    len = nodeXPath.Length;
                                    currentNode = nodeCfg;
                                }
                            }

                            if (currentNode != null)
                            {
                                XMLProperty property = currentNode.FindProperty(propertyName);
                                if (property == null)
                                {
                                    property = new XMLProperty();
                                    property.Name = propertyName;
                                    property.Namespace = currentNode.Name;
                                    // ValuePath becomes the leaf's path relative to the node, e.g.
                                    // "@id" for the leaf above, or "ns:Name/text()" for a text
                                    // child.
                                    property.ValuePath = getPropertyXPath(xpath, getNodeXPath(currentNode.Path));
                                    currentNode.AddProperty(property);
                                    LogHelper.log(string.Format("{0} - {1} - {2}", currentNode.Name, propertyName, property.ValuePath), LogLevel.INFO);
                                    
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Ensures /Root/MethodDefinitions exists. If the document already has a document element
        /// that is not Root, AppendChild throws, because an XmlDocument takes only one. For each
        /// source, a MethodDefinition is keyed by the source Namespace and is shared by sources
        /// with the same Namespace. A DataDefinition is keyed by the source Name. Each is created
        /// once, with all of its descriptive attributes set to that value.
        /// </summary>
        public static void GenerateApiProperties(XmlDocument document)
        {
            Dictionary<string, XMLProperty> properties = new Dictionary<string, XMLProperty>();

            XmlNode documentElement = document.SelectSingleNode("/Root");
            if (documentElement == null)
            {
                documentElement = document.CreateElement("Root");
                document.AppendChild(documentElement);
            }

            XmlNode methodDefinitions = document.SelectSingleNode("/Root/MethodDefinitions");
            if (methodDefinitions == null)
            {
                methodDefinitions = document.CreateElement("MethodDefinitions");
                documentElement.AppendChild(methodDefinitions);
            }

            foreach (XMLDataSourceConfig xmlSource in XMLDataConfig.getInstance().XMLSources)
            {
                // The lookup is relative to MethodDefinitions and matches the method attribute, so
                // a rerun finds the definitions created earlier instead of adding duplicates.
                XmlNode methodDefinition = methodDefinitions.SelectSingleNode(string.Format("{0}[@method=\"{1}\"]", "MethodDefinition", xmlSource.Namespace));
                if (methodDefinition == null)
                {
                    methodDefinition = document.CreateElement("MethodDefinition");
                    XmlAttribute attrib = document.CreateAttribute("method");
                    attrib.Value = xmlSource.Namespace;
                    methodDefinition.Attributes.Append(attrib);

                    attrib = document.CreateAttribute("namespace");
                    attrib.Value = xmlSource.Namespace;
                    methodDefinition.Attributes.Append(attrib);

                    attrib = document.CreateAttribute("defaultDefinitionNamespace");
                    attrib.Value = xmlSource.Namespace;
                    methodDefinition.Attributes.Append(attrib);

                    attrib = document.CreateAttribute("displayName");
                    attrib.Value = xmlSource.Namespace;
                    methodDefinition.Attributes.Append(attrib);

                    attrib = document.CreateAttribute("description");
                    attrib.Value = xmlSource.Namespace;
                    methodDefinition.Attributes.Append(attrib);

                    methodDefinitions.AppendChild(methodDefinition);
                }

                XmlNode dataDefinition = methodDefinition.SelectSingleNode(string.Format("{0}[@dataType=\"{1}\"]", "DataDefinition", xmlSource.Name));
                if (dataDefinition == null)
                {
                    dataDefinition = document.CreateElement("DataDefinition");
                    XmlAttribute attrib = document.CreateAttribute("dataType");
                    attrib.Value = xmlSource.Name;
                    dataDefinition.Attributes.Append(attrib);

                    attrib = document.CreateAttribute("namespace");
                    attrib.Value = xmlSource.Name;
                    dataDefinition.Attributes.Append(attrib);

                    attrib = document.CreateAttribute("displayName");
                    attrib.Value = xmlSource.Name;
                    dataDefinition.Attributes.Append(attrib);

                    methodDefinition.AppendChild(dataDefinition);
                }

                XmlNode properyDefinition = dataDefinition.SelectSingleNode(string.Format("{0}", "Properties"));
                if (properyDefinition == null)
                {
                    properyDefinition = document.CreateElement("Properties");
                    dataDefinition.AppendChild(properyDefinition);
                }

                // Properties from all nodes of a source go into one Properties element. A
                // UniqueName already present, compared case-insensitively, is not added again.
                foreach (XMLDataNodeConfig node in xmlSource.Nodes)
                {
                    foreach (XMLProperty property in node.Properties)
                    {
                        string propertyName = property.UniqueName;
                        XmlElement propertyElement = findProperty(properyDefinition, propertyName);

                        if (propertyElement == null)
                        {
                            propertyElement = createApiPropertyElement(document, property);
                            properyDefinition.AppendChild(propertyElement);
                            LogHelper.log(string.Format("{0} - {1} - {2}", xmlSource.Namespace, xmlSource.Name, propertyName, propertyName), LogLevel.INFO);
                        }
                        else
                        {
                            string.Format("Property {0} exists already", propertyName);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Returns records indexed 0 to maxIndex - 1, each mapping property names to string values;
        /// the default maxIndex of 1 yields at most one record and 0 yields none. A property is
        /// read only when its Namespace equals nameSpace, its Name is in properties and the
        /// provider accepts it for the key. Keys with errors are logged and skipped.
        /// </summary>
        public static List<Dictionary<string, object>> QueryXML(List<XMLDataKey> keys, XMLDataContext dataContext, string nameSpace, List<string> properties, int maxIndex = 1)
        {
            List<Dictionary<string, object>> result = new List<Dictionary<string, object>>();

            XMLDataProvider dataProvider = new XMLDataProvider(keys);
            dataProvider.Context = dataContext;

            foreach (XMLDataKey key in keys)
            {
                if (!key.HasErrors)
                {
                    // The source config is looked up by the key's Namespace.
                    XMLDataSourceConfig xmlCfg = XMLDataConfig.getInstance().getXMLConfig(key.Namespace);
                    LogHelper.log(string.Format("SOURCE - {0}\n", xmlCfg.Name), LogLevel.INFO);
                    foreach (XMLDataNodeConfig node in xmlCfg.Nodes)
                    {
                        foreach (XMLProperty property in node.Properties)
                        {
                            if (nameSpace == property.Namespace && properties.Contains(property.Name) && dataProvider.isValidProperty(key, property.Namespace, property.Name))
                            {
                                // Records are shared across keys and properties, so a name seen
                                // twice at the same index keeps the last value.
                                for (int i = 0; i < maxIndex; i++)
                                {
                                    Dictionary<string, object> record;
                                    // Indices are visited in order from 0, so when no record
                                    // exists yet, Count equals i and Insert appends.
                                    if (result.Count > i)
                                    {
                                        record = result[i];
                                    }
                                    else
                                    {
                                        record = new Dictionary<string, object>();
                                        result.Insert(i, record);
                                    }

                                    string value = dataProvider.getValueAsString(key, property.Namespace, property.Name, i);

                                    // A null value together with key errors ends the remaining
                                    // indices for this property. The record for this index has
                                    // already been created and stays in the result. A null value
                                    // without errors is stored as null.
                                    if (value == null && key.HasErrors) //If error, don't add to result
                                    {
                                        break;
                                    }

                                    record[property.Name] = value;


                                    LogHelper.log(string.Format("{0} - {1} - {2}", i, property.Name, value), LogLevel.INFO);
                                }

                            }
                        }
                    }
                }
                else
                {
                    LogHelper.log(string.Format("ERROR: {0} - {1}", key.Namespace, string.Join(",", key.Errors.ToArray())), LogLevel.WARNING);
                }

            }

            return result;
        }

        public static void LoadSchemas()
        {
            System.Xml.Schema.XmlSchema schema = null;

            string schemaText = new WebClient().DownloadString(@"http://xml.equities.caldera.com/Caldera.Web/Schemas/7.0/etpEncyclopedia.xsd");

            using (StringReader fs = new StringReader(schemaText))
            {
                schema = System.Xml.Schema.XmlSchema.Read(fs, null);
            }

            var encyclopedia = schema.Items[0];

            foreach (var item in schema.Items.OfType<System.Xml.Schema.XmlSchemaElement>())
            {
                var schemaEl = item as System.Xml.Schema.XmlSchemaElement;
                if (schemaEl != null)
                {
                    var complexType = schemaEl.ElementSchemaType as System.Xml.Schema.XmlSchemaComplexType;

                    if (complexType != null)
                    {
                        var attributeCount = complexType.Attributes.Count;

                        var seq = complexType.ContentTypeParticle as System.Xml.Schema.XmlSchemaSequence;
                        if (seq != null)
                        {
                            foreach (var seqItem in seq.Items)
                            {
                                var type = seqItem.GetType();

                                if (!type.Equals(typeof(System.Xml.Schema.XmlSchemaElement)) &&
                                    !type.Equals(typeof(System.Xml.Schema.XmlSchemaSequence)) &&
                                    !type.Equals(typeof(System.Xml.Schema.XmlSchemaAny)) &&
                                    type.Equals(typeof(System.Xml.Schema.XmlSchemaChoice)))
                                {
                                    foreach (var choiceItem in (seqItem as System.Xml.Schema.XmlSchemaChoice).Items)
                                    {

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #region Private
        private static bool hasProperty(XmlNode parentElement, string name)
        {
            return findProperty(parentElement, name) != null;
        }

        /// <summary>
        /// Searches only direct element children, matches their name attribute case-insensitively
        /// and returns the first match or null.
        /// </summary>
        private static XmlElement findProperty(XmlNode parentElement, string name)
        {
            foreach (XmlNode child in parentElement.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    XmlAttribute attribute = child.Attributes["name"];
                    if (attribute != null && attribute.Value.Equals(name, StringComparison.OrdinalIgnoreCase))
                        return child as XmlElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds &lt;Property name=UniqueName latestDateOnly="true"&gt;, holding a
        /// ShortDisplayName text from getPropertyDisplayName and a single Group with the property
        /// Namespace.
        /// </summary>
        private static XmlElement createApiPropertyElement(XmlDocument doc, XMLProperty property)
        {
            XmlElement result = doc.CreateElement("Property");
            XmlAttribute attrib = doc.CreateAttribute("name");
            attrib.Value = property.UniqueName;
            result.Attributes.Append(attrib);

            attrib = doc.CreateAttribute("latestDateOnly");
            attrib.Value = "true";
            result.Attributes.Append(attrib);

            XmlElement shortDisplayName = doc.CreateElement("ShortDisplayName");
            XmlText textDisplayName = doc.CreateTextNode(getPropertyDisplayName(property));
            shortDisplayName.AppendChild(textDisplayName);
            result.AppendChild(shortDisplayName);

            XmlElement groups = doc.CreateElement("Groups");
            XmlElement group = doc.CreateElement("Group");
            textDisplayName = doc.CreateTextNode(property.Namespace);
            group.AppendChild(textDisplayName);
            groups.AppendChild(group);
            result.AppendChild(groups);

            return result;
        }

        private static string getPropertyXPath(string xPath, string nodePath)
        {
            string drillXPath = xPath;

            int index = xPath.IndexOf(nodePath);

            if (index >= 0)
            {
                index = xPath.IndexOf('/', index + nodePath.Length);
            }
            drillXPath = xPath.Substring(index + 1);

            return drillXPath;
        }

        private static string getNodeXPath(string xPath)
        {
            string drillXPath = xPath;

            drillXPath = Regex.Replace(xPath, @"\[[,$@a-zA-Z0-9= \-\(\)\""]+\]", string.Empty);

            return drillXPath;
        }

        /// <summary>
        /// Leaves that become properties are attributes other than namespace declarations and
        /// schemaLocation, and every text node, CDATA included.
        /// </summary>
        private static bool isProperty(XObject xobj)
        {
            bool result = false;

            XAttribute attrib = xobj as XAttribute;
            if (attrib != null)
            {
                if (!attrib.IsNamespaceDeclaration && attrib.Name.LocalName != "schemaLocation")
                {
                    result = true;
                }
            }
            else
            {
                XText text = xobj as XText;
                if (text != null)
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// An attribute is named after itself, prefixed with its element's name and '_' when that
        /// element has no child elements, e.g. &lt;Price currency="x"/&gt; gives "Price_currency".
        /// A text node takes its parent element's local name.
        /// </summary>
        private static string getPropertyName(XObject xobj)
        {
            string propertyName = string.Empty;

            XElement element = xobj as XElement;
            if (element != null)
            {
                propertyName = element.Name.LocalName;
            }
            else
            {
                XAttribute attrib = xobj as XAttribute;
                if (attrib != null)
                {
                    propertyName = attrib.Name.LocalName;
                    if (!attrib.Parent.HasElements)
                    {
                        propertyName = attrib.Parent.Name.LocalName + "_" + propertyName;
                    }
                }
                else
                {
                    XText text = xobj as XText;
                    if (text != null)
                        propertyName = text.Parent.Name.LocalName;
                }
            }

            return propertyName;
        }

        /// <summary>
        /// Drops everything up to and including the first '_' (nothing is dropped when there is no
        /// '_'). It capitalises the first letter and each letter after '_', turns '_' into a space
        /// and inserts a space before an uppercase letter that follows a non-uppercase one.
        /// Example: "Item_unitPrice" starts at index 5 and gives "Unit Price", and
        /// "Quote_last_trade" gives "Last Trade".
        /// </summary>
        private static string getPropertyDisplayName(XMLProperty property)
        {
            StringBuilder sb = new StringBuilder();
            string name = property.UniqueName;
            int begin = name.IndexOf('_') + 1;
            if (begin < 0)
                begin = 0;

            for (int i = begin; i < name.Length; i++)
            {
                char value = name[i];
                if (i == begin || name[i - 1] == '_')
                {
                    value = Char.ToUpper(value);
                }
                else if (Char.IsUpper(value) && !Char.IsUpper(name[i - 1]))     //Separate words
                {
                    sb.Append(' ');
                }
                else if (value == '_')
                {
                    value = ' ';
                }

                sb.Append(value);
            }

            return sb.ToString();
        }

        #endregion
    }
}
