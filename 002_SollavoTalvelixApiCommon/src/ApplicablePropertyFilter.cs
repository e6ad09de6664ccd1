using System;
using Sollavo.Util.Properties;
using System.Xml.Serialization;

namespace Sollavo.TalvelixApiCommon
{
	/// <summary>
	/// Class used to describe an InternalProperty's filter in relation to its applicable
	/// filters.
	/// </summary>
    [Serializable()]
    public class ApplicablePropertyFilter : BaseElement
    {
        /// <summary>
        /// The empty-string default means Value is never null unless it is set to null explicitly.
        /// </summary>
        protected string m_value = string.Empty;

        public ApplicablePropertyFilter()
            : base()
        {
        }

        [XmlText]
        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
	}
}
