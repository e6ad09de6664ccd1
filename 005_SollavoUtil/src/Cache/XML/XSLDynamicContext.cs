using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Sollavo.Util.Cache.XML
{
    /// <summary>
    /// XPath context with the document's namespaces and variables ($name) that can be set between
    /// evaluations. It defines no custom functions.
    /// </summary>
    public class XSLDynamicContext : XsltContext
    {
        /// <summary>
        /// A variable's current value, handed to the XPath engine on evaluation.
        /// </summary>
        public class DynamicVariable : IXsltContextVariable
        {
            public DynamicVariable(object value)
            {
                Value = value;
            }

            public object Value { get; set; }

            public bool IsLocal
            {
                get { return false; }
            }

            public bool IsParam
            {
                get { return false; }
            }

            public XPathResultType VariableType
            {
                get
                {
                    if (Value is string)
                    {
                        return XPathResultType.String;
                    }
                    if (Value is bool)
                    {
                        return XPathResultType.Boolean;
                    }
                    if (Value is XPathNodeIterator)
                    {
                        return XPathResultType.NodeSet;
                    }
                    if (Value is IConvertible)
                    {
                        return XPathResultType.Number;
                    }
                    return XPathResultType.Any;
                }
            }

            public object Evaluate(XsltContext xsltContext)
            {
                if (VariableType == XPathResultType.Number)
                {
                    return Convert.ToDouble(Value);
                }
                if (Value is XPathNodeIterator)
                {
                    return ((XPathNodeIterator)Value).Clone();
                }
                return Value;
            }
        }

        private Dictionary<string, DynamicVariable> m_variables = new Dictionary<string, DynamicVariable>();

        public XSLDynamicContext(XmlNamespaceManager nsManager)
            : base(nsManager.NameTable as NameTable ?? new NameTable())
        {
            foreach (string prefix in nsManager)
            {
                if (prefix == "xml" || prefix == "xmlns")
                {
                    continue;
                }
                AddNamespace(prefix, nsManager.LookupNamespace(prefix));
            }
        }

        public XSLDynamicContext Clone()
        {
            XSLDynamicContext clone = new XSLDynamicContext(this);
            foreach (KeyValuePair<string, DynamicVariable> variable in m_variables)
            {
                clone.m_variables[variable.Key] = new DynamicVariable(variable.Value.Value);
            }
            return clone;
        }

        public void SetVariable(string name, object value)
        {
            m_variables[name] = new DynamicVariable(value);
        }

        public bool HasVariable(string name)
        {
            return m_variables.ContainsKey(name);
        }

        public override IXsltContextVariable ResolveVariable(string prefix, string name)
        {
            DynamicVariable variable;
            m_variables.TryGetValue(name, out variable);
            return variable;
        }

        public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] argTypes)
        {
            return null;
        }

        public override bool Whitespace
        {
            get { return true; }
        }

        public override bool PreserveWhitespace(XPathNavigator node)
        {
            return true;
        }

        public override int CompareDocument(string baseUri, string nextbaseUri)
        {
            return 0;
        }
    }
}
