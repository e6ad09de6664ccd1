/*
 * Extension helpers for LINQ to XML that build a positional XPath string for a node or attribute
 * and that set a namespace on unqualified elements. GetXPath walks the node's ancestors from the
 * root down, renders each step with NameWithPredicate and joins the steps with StrCat. It then
 * appends a final step for the node's own kind. Qualified names come from GetQName, which uses the
 * prefix in scope or a fixed "ns" prefix for unprefixed elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Web.Services.Protocols;
using Sollavo.Util.Logging;

namespace Sollavo.Util.Cache.XML
{
    public static class XMLExtensions
    {
        /// <summary>
        /// Elements with no namespace, or whose namespace has no prefix declared in scope (such as
        /// a default namespace), get the literal prefix ns, e.g. &lt;item&gt; becomes "ns:item".
        /// </summary>
        static string GetQName(XElement xe)
        {
            string prefix = xe.GetPrefixOfNamespace(xe.Name.Namespace);
            return (xe.Name.Namespace == XNamespace.None || prefix == null)
                ? "ns:" + xe.Name.LocalName.ToString()
                : prefix + ":" + xe.Name.LocalName.ToString();
        }

        /// <summary>
        /// Attributes without a namespace keep their plain local name. A namespaced attribute with
        /// no prefix in scope falls back to XName.ToString, which gives the {uri}local form.
        /// </summary>
        static string GetQName(XAttribute xa)
        {
            string prefix = xa.Parent.GetPrefixOfNamespace(xa.Name.Namespace);
            return (xa.Name.Namespace == XNamespace.None || prefix == null)
                 ? xa.Name.ToString()
                 : prefix + ":" + xa.Name.LocalName;
        }

        /// <summary>
        /// A position predicate is added only when the parent has more than one child of the same
        /// name. The position is the count of earlier same-name siblings plus one, e.g. the third
        /// &lt;row&gt; gives "ns:row[3]", while an only child or the root gets no predicate.
        /// </summary>
        static string NameWithPredicate(XElement el)
        {
            if (el.Parent == null || el.Parent.Elements(el.Name).Count() == 1) return GetQName(el);
            return GetQName(el) + "[" + (el.ElementsBeforeSelf(el.Name).Count() + 1) + "]";
        }

        /// <summary>
        /// Assigns xmlns to this element and to every descendant element that has no namespace.
        /// Elements already in a namespace keep it, but their children are still visited;
        /// attributes are left unchanged.
        /// </summary>
        public static void SetDefaultXmlNamespace(this XElement xelem, XNamespace xmlns)
        {
            if (xelem.Name.NamespaceName == string.Empty)
                xelem.Name = xmlns + xelem.Name.LocalName;

            foreach (XElement e in xelem.Elements())
                SetDefaultXmlNamespace(e, xmlns);
        }

        /// <summary>
        /// Appends the separator after every item, including the last, e.g. {"a","b"} with "/"
        /// gives "a/b/" and an empty sequence gives "". GetXPath relies on that trailing separator
        /// before it appends the final step.
        /// </summary>
        public static string StrCat<T>(this IEnumerable<T> source, string separator)
        {
            return source.Aggregate(new StringBuilder(), (sb, i) => sb.Append(i.ToString()).Append(separator), s => s.ToString());
        }

        // Returns an XPath expression that navigates from the document’s root to the given node.
        // Note that the expression does not identify uniquely a node, e.g., a comment or a PI.
        public static string GetXPath(this XObject xobj)
        {
            // A parentless object is a document, a root-level node or a detached node. The root
            // element gives e.g. "/ns:Root", and a parentless text node gives null.
            if (xobj.Parent == null)
            {
                XDocument doc = xobj as XDocument;
                if (doc != null) return ".";
                XElement elem = xobj as XElement;
                if (elem != null) return "/" + NameWithPredicate(elem);
                XText text = xobj as XText;
                if (text != null) return null;
                XComment comm = xobj as XComment;
                if (comm != null) return "/" + (comm.Document.Nodes().OfType<XComment>().Count() == 1 ? "comment()" : "comment()[" + (comm.NodesBeforeSelf().OfType<XComment>().Count() + 1) + "]");
                XProcessingInstruction pi = xobj as XProcessingInstruction;
                if (pi != null) return "/" + (pi.Document.Nodes().OfType<XProcessingInstruction>().Count() == 1 ? "processing-instruction()" : "processing-instruction()[" + (pi.NodesBeforeSelf().OfType<XProcessingInstruction>().Count() + 1) + "]");
                return null;
            }
            else
            {
                XElement xParent = xobj as XElement;
                // Ancestors are listed root first, so for <a><b/><b><c/></b></a> the element c
                // yields "/ns:a/ns:b[2]/ns:c".
                if (xParent != null) return "/" + xParent.Ancestors().InDocumentOrder().Select(e => NameWithPredicate(e)).StrCat("/") + NameWithPredicate(xParent);

                XAttribute attr = xobj as XAttribute;
                // For an attribute, the path runs through its owning element and ends in @name,
                // e.g. "/ns:a/ns:b/@id".
                if (attr != null) return "/" + attr.Parent.AncestorsAndSelf().InDocumentOrder().Select(e => NameWithPredicate(e)).StrCat("/") + "@" + GetQName(attr);

                // XCData derives from XText, so this branch has to come before the XText one. Both
                // give the same result, and the text() index counts CDATA and plain text siblings
                // together.
                XCData cdata = xobj as XCData;
                if (cdata != null) return "/" + cdata.Parent.AncestorsAndSelf().InDocumentOrder().Select(e => NameWithPredicate(e)).StrCat("/") + (cdata.Parent.Nodes().OfType<XText>().Count() == 1 ? "text()" : "text()[" + (cdata.NodesBeforeSelf().OfType<XText>().Count() + 1) + "]");

                XText text = xobj as XText;
                if (text != null) return "/" + text.Parent.AncestorsAndSelf().InDocumentOrder().Select(e => NameWithPredicate(e)).StrCat("/") + (text.Parent.Nodes().OfType<XText>().Count() == 1 ? "text()" : "text()[" + (text.NodesBeforeSelf().OfType<XText>().Count() + 1) + "]");

                XComment comm = xobj as XComment;
                if (comm != null) return "/" + comm.Parent.AncestorsAndSelf().InDocumentOrder().Select(e => NameWithPredicate(e)).StrCat("/") + (comm.Parent.Nodes().OfType<XComment>().Count() == 1 ? "comment()" : "comment()[" + (comm.NodesBeforeSelf().OfType<XComment>().Count() + 1) + "]");

                XProcessingInstruction pi = xobj as XProcessingInstruction;
                if (pi != null) return "/" + pi.Parent.AncestorsAndSelf().InDocumentOrder().Select(e => NameWithPredicate(e)).StrCat("/") + (pi.Parent.Nodes().OfType<XProcessingInstruction>().Count() == 1 ? "processing-instruction()" : "processing-instruction()[" + (pi.NodesBeforeSelf().OfType<XProcessingInstruction>().Count() + 1) + "]");

            }
            return null;
        }
    }
}
