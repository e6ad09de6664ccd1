/*
 * Describes one identifier as an XML-serializable element: name, type and a ranking flag as
 * attributes, a display name and description, and a list of available values written as repeated
 * AvailableValue elements. Clone builds a new instance field by field, including state held in the
 * base class such as versions, product, parent, hidden, single-date and client type. The copy gets
 * a new list filled with each value's own Clone(), so adding to or removing from one list leaves
 * the other unchanged.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sollavo.Util.Properties;

namespace Sollavo.TalvelixApiCommon.DataModel
{
	public class ApiIdentifier : BaseElement
	{
		private string m_name;
		private string m_type;
		private string m_displayName;
        private string m_description;
        private bool m_supportsRanking;


        public ApiIdentifier() 
		{
		}

        public ApiIdentifier Clone()
        {
            ApiIdentifier res = new ApiIdentifier();

            res.Name = m_name;
            res.DisplayName = m_displayName;
            res.Description = m_description;
            res.VersionAltered = m_versionAltered;
            res.VersionIntroduced = m_versionIntroduced;
            res.Product = m_product;
            res.Parent = m_parent;
            res.Hidden = m_hidden;
            res.SingleDateOnly = m_singleDateOnly;
            res.ClientType = m_clientType;
            res.SupportsRanking = m_supportsRanking;
            res.Category = Category;
            res.Type = m_type;

            // A null AvailableValues stays null on the copy rather than becoming an empty list.
            if (AvailableValues != null)
            {
                res.AvailableValues = new List<ApiAvailableValue>();
                foreach (ApiAvailableValue av in AvailableValues)
                {
                    res.AvailableValues.Add(av.Clone());
                }
            }

            return res;
        }

        [XmlAttribute("Name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[XmlAttribute("Type")]
		public string Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

        public string DisplayName
		{
			get
			{
				// A null or empty display name falls back to Name, so the getter yields null only
				// when both are unset.
				if(string.IsNullOrEmpty( m_displayName ))
				{
					return m_name;
				}
				return m_displayName;
			}
			set { m_displayName = value; }
		}

		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

        [XmlAttribute("supportsRanking")]
        public bool SupportsRanking
        {
            get { return m_supportsRanking; }
            set { m_supportsRanking = value; }
        }

        [XmlElement("AvailableValue")]
        public List<ApiAvailableValue> AvailableValues { get; set; }
	}
}
