/*
 * Wraps one parsed XML document (a root navigator) together with its data source config and an
 * XSLT variable context, and answers node and property lookups against it. getDataNodes takes the
 * configured node path, optionally adds a sort, runs it from the root and caches cloned result
 * navigators per node name. getPropertyValue caches one XMLPropertyValue per property UniqueName,
 * each created with this instance. setContext loads variables into the shared context that every
 * later path and sort evaluation uses. Results already cached keep the variables that were in
 * effect when they were computed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using Sollavo.Util.Cache.XML;

namespace Sollavo.Util.Cache.XML
{
    public class XMLData
    {
        private XMLData()
        { }
        
        public XMLData(XPathNavigator rootNode, XMLDataSourceConfig xmlDataSourceConfig, XSLDynamicContext context)
        {
            m_rootNode = rootNode;
            m_xmlDataSourceConfig = xmlDataSourceConfig;
            m_context = context;
        }

        /// <summary>
        /// Copies the root navigator and the context so the clone can move and change variables on
        /// its own, while the config object is shared. Both caches start empty in the clone because
        /// the private constructor runs the field initializers.
        /// </summary>
        public XMLData Clone()
        {
            XMLData clone = new XMLData();

            clone.m_rootNode = this.m_rootNode.Clone();
            clone.m_context = this.m_context.Clone();
            clone.m_xmlDataSourceConfig = m_xmlDataSourceConfig;

            return clone;
        }
        public XMLProperty getProperty(string propertyNamespace, string propertyName)
        {
            XMLProperty result = m_xmlDataSourceConfig.FindProperty(propertyNamespace, propertyName);

            return result;
        }

        /// <summary>
        /// True only when the config knows the property and that property has a compiled value
        /// path; a property found without one counts as invalid.
        /// </summary>
        public bool isValidProperty(string propertyNamespace, string propertyName)
        {
            bool result = false;
            XMLProperty property = m_xmlDataSourceConfig.FindProperty(propertyNamespace, propertyName);
            if (property != null)
            {
                if (property.CompiledValuePath != null)
                {
                    result = true;
                }
            }
            return result;
        }
 
        /// <summary>
        /// Copies each variable of dataContext into m_context. No cache is cleared, so node lists
        /// already built by getDataNodes keep the values that were used when they were selected.
        /// </summary>
        internal void setContext(XMLDataContext dataContext)
        {
            foreach (string key in dataContext.Variables.Keys)
            {
                m_context.SetVariable(key, dataContext.Variables[key]);
            }
        }

        internal XSLDynamicContext Context
        {
            get { 
                return m_context; }
        }

        /// <summary>
        /// The first lookup uses the caller's name as key, but entries are stored under the
        /// property's UniqueName, so it only hits when that name equals a UniqueName. Otherwise the
        /// config property is resolved and the second lookup finds or creates its cached value.
        /// Returns null when the config has no such property.
        /// </summary>
        internal XMLPropertyValue getPropertyValue(string propertyNamespace, string propertyName)
        {
            XMLPropertyValue result = null;

            if (!m_propertyValueMap.TryGetValue(propertyName, out result))
            {
                XMLProperty xmlProperty = getProperty(propertyNamespace, propertyName);

                if (xmlProperty != null)
                {
                    if (!m_propertyValueMap.TryGetValue(xmlProperty.UniqueName, out result))
                    {
                        result = new XMLPropertyValue(this, xmlProperty);
                        m_propertyValueMap.Add(xmlProperty.UniqueName, result);
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Returns the nodes selected by the named node config, or null with error set. The error
        /// is MISSING_NODE_CONFIG_ERROR when no config exists on the first call and
        /// NO_NODE_DATA_ERROR when the selection is empty.
        /// </summary>
        internal List<XPathNavigator> getDataNodes(string nodeName, out XMLDataKey.Error error)
        {
            List<XPathNavigator> result = null;
            List<XPathNavigator> copyList = null;
            error = XMLDataKey.Error.NO_ERROR;

            if (!m_nodeValueMap.TryGetValue(nodeName, out copyList))
            {
                copyList = new List<XPathNavigator>();
                // The list is cached before the config lookup, so a repeated call for a name
                // without config finds this empty list and reports NO_NODE_DATA_ERROR instead.
                m_nodeValueMap.Add(nodeName, copyList);

                XMLDataNodeConfig node = m_xmlDataSourceConfig.FindNode(nodeName);
                if (node != null)
                {
                    // Compiled expressions from the shared config are cloned before SetContext and
                    // AddSort, which both change the expression; this keeps sorts from piling up
                    // on the config's copy across calls.
                    XPathExpression path = node.CompiledPath.Clone();
                    path.SetContext(m_context);
                    
                    if (node.CompiledSortPath != null)
                    {
                        XPathExpression sortPath = node.CompiledSortPath.Clone();
                        sortPath.SetContext(m_context);
                        XPathExpression orderPath = node.CompiledSortOrder.Clone();
                        orderPath.SetContext(m_context);

                        // The sort order is itself an XPath result. A non-string result, an empty
                        // string or text that Enum.TryParse rejects falls back to Ascending, e.g.
                        // "Descending" sorts descending while "desc" sorts ascending.
                        string order = m_rootNode.Evaluate(orderPath) as string;


                        XmlSortOrder sortOrder = XmlSortOrder.Ascending;
                        if (!string.IsNullOrEmpty(order))
                        {
                            if (!Enum.TryParse(order, out sortOrder))
                                sortOrder = XmlSortOrder.Ascending;
                        }

                        // A comparer supplied by the node takes precedence. Otherwise the sort
                        // compares as text, or as numbers when SortType is Number, with no case
                        // ordering and no language.
                        var comparer = node.getSortComparer(m_context, sortOrder);
                        if (comparer != null)
                        {
                            path.AddSort(sortPath, comparer);
                        }
                        else
                        {
                            XmlDataType dataType = XmlDataType.Text;
                            if (node.SortType == XMLDataNodeConfig.SortDataType.Number)
                                dataType = XmlDataType.Number;

                            path.AddSort(sortPath, sortOrder, XmlCaseOrder.None, string.Empty, dataType);
                        }
                    }
                    

                    XPathNodeIterator iterator = m_rootNode.Select(path);
                    while (iterator.MoveNext())
                    {
                        XPathNavigator current = iterator.Current;
                        // The iterator reuses its Current navigator as it moves, so each hit is
                        // cloned to keep its position.
                        copyList.Add(current.Clone());
                    }
                }
                else
                {
                    error = XMLDataKey.Error.MISSING_NODE_CONFIG_ERROR;
                    return null;
                }
            }

            if (copyList.Count > 0)
            {
                result = copyList;
            }
            else
            {
                error = XMLDataKey.Error.NO_NODE_DATA_ERROR;
            }

            return result;
        }

        private XMLDataSourceConfig m_xmlDataSourceConfig;
        private XSLDynamicContext m_context;
        private Dictionary<string, List<XPathNavigator>> m_nodeValueMap = new Dictionary<string, List<XPathNavigator>>();

        /// <summary>
        /// Keyed by XMLProperty.UniqueName and filled lazily by getPropertyValue.
        /// </summary>
        public Dictionary<string, XMLPropertyValue> m_propertyValueMap = new Dictionary<string, XMLPropertyValue>();

        private XPathNavigator m_rootNode;
    }

}
