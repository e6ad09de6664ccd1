/*
 * Lets XPath expressions read caller-set $variables and use the prefixes of a namespace manager.
 * The constructor copies every prefix except xml and xmlns into the context. SetVariable stores
 * one DynamicVariable per name. When the engine meets $name it calls ResolveVariable, and then
 * Evaluate, which converts the stored value to the type VariableType reports. Clone passes the
 * context itself as the namespace manager and gives the copy its own variable holders, so
 * variables can differ per evaluation while the prefixes stay the same.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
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

            /// <summary>
            /// Numbers are handed to XPath as doubles; values that are neither numbers, booleans
            /// nor node sets are handed on as their invariant text.
            /// </summary>
            public XPathResultType VariableType
            {
                get
                {
                    if (Value is bool)
                    {
                        return XPathResultType.Boolean;
                    }
                    if (Value is XPathNodeIterator)
                    {
                        return XPathResultType.NodeSet;
                    }
                    // A null value falls through to String. Example: an int has TypeCode Int32,
                    // inside the SByte..Decimal range, so it is a Number. A char or a DateTime
                    // lies outside that range, so it goes as text.
                    if (Value != null && isNumber(Type.GetTypeCode(Value.GetType())))
                    {
                        return XPathResultType.Number;
                    }
                    return XPathResultType.String;
                }
            }

            public object Evaluate(XsltContext xsltContext)
            {
                switch (VariableType)
                {
                    case XPathResultType.Number:
                        // The int 5 is therefore handed over as the double 5.0.
                        return Convert.ToDouble(Value, CultureInfo.InvariantCulture);
                    case XPathResultType.NodeSet:
                        // Reading a node iterator moves its position, so each evaluation gets a
                        // fresh copy and the stored iterator is never used up by an earlier
                        // evaluation.
                        return ((XPathNodeIterator)Value).Clone();
                    case XPathResultType.String:
                        return Convert.ToString(Value, CultureInfo.InvariantCulture) ?? String.Empty;
                }
                // Only booleans reach this line, and they are returned as they are.
                return Value;
            }

            private static bool isNumber(TypeCode typeCode)
            {
                return typeCode >= TypeCode.SByte && typeCode <= TypeCode.Decimal;
            }
        }

        /// <summary>
        /// Keyed by the bare variable name and case-sensitive. Setting a name again replaces its
        /// holder.
        /// </summary>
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
                // The empty prefix of a default namespace, if the manager lists one, is copied
                // like any other.
                AddNamespace(prefix, nsManager.LookupNamespace(prefix));
            }
        }

        public XSLDynamicContext Clone()
        {
            XSLDynamicContext clone = new XSLDynamicContext(this);
            foreach (KeyValuePair<string, DynamicVariable> variable in m_variables)
            {
                // Each variable gets a new holder for the same value object, so a later
                // SetVariable on either context leaves the other unchanged.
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
            // The prefix is ignored, so $p:x and $x resolve alike. A name that was never set
            // yields null.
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
            // Returning 0 treats every pair of documents as having the same order.
            return 0;
        }
    }
}
