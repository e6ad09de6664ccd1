/*
 * A named value from the XML, with the name from an attribute and the value from element text.
 * Equals compares names only, ignoring case, which is how the hierarchy's List.Contains calls
 * detect same-named duplicates.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Configuration.DataModel
{
    public class Variable
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlText]
        public string Value { get; set; }

        /// <summary>
        /// Falls back to Value while no earlier value has been recorded, null or empty alike.
        /// </summary>
        [XmlIgnore]
        public string OriginalActualValue 
        {
            get
            {
                if (!String.IsNullOrEmpty(this.m_originalActualValue))
                {
                    return this.m_originalActualValue;
                }
                else
                {
                    return this.Value;
                }
            }

            set
            {
                this.m_originalActualValue = value;
            }
        }

        /// <summary>
        /// The namespace or block name the variable was taken from.
        /// </summary>
        [XmlIgnore]
        public string SourceNamespace { get; set; }

        /// <summary>
        /// Shallow copy; the strings are shared, but assigning Value on the copy leaves the source
        /// untouched.
        /// </summary>
        public Variable Clone()
        {
            return (Variable)this.MemberwiseClone();
        }

        public override bool Equals(object obj)
        {
            Variable other = obj as Variable;
            return this.Name.Equals(other.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        private string m_originalActualValue = String.Empty;
    }
}
