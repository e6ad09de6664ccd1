/*
 * Describes a ranking limit for one rank type: the type, a direction, a display name, the highest
 * rank and a list of external names. The first four are XML attributes. Direction is stored as an
 * enum but exposed as a string; it defaults to Ascending and MaximumRanking to -1.
 */
using System;
using System.Xml.Serialization;
using Sollavo.Util.Properties;

namespace Sollavo.TalvelixApiCommon.DataModel
{
    public class RankMaximum : BaseElement
    {
        public enum RankDirection
        {
            Ascending,
            Descending
        }

        private string m_rankType = null;
        private string m_displayName;
        private RankDirection m_direction = RankDirection.Ascending;
        private int m_maximumRanking = -1;
        private ExternalNameList m_externalNames = new ExternalNameList();

        public RankMaximum()
        {
        }

        [XmlAttribute("RankType")]
        public string RankType
        {
            get{ return m_rankType; }
            set{ m_rankType = value; }
        }

        [XmlAttribute("Direction")]
        public string Direction
        {
            get { return m_direction.ToString(); }
            set 
            {
                // Parsing ignores case, so "descending" selects Descending; a value that does not
                // parse, such as "Up" or null, leaves the current direction unchanged.
                RankDirection direction = RankDirection.Ascending;
                if (Enum.TryParse<RankDirection>(value, true, out direction))
                {
                    m_direction = direction;
                }
            }
        }

        [XmlAttribute("DisplayName")]
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(m_displayName))
                {
                    return m_displayName;
                }

                // With no display name the getter falls back to RankType, which must then be set.
                return m_rankType.ToString();
            }
            set{ m_displayName = value; }
        }

        [XmlAttribute("MaximumRanking")]
        public int MaximumRanking
        {
            get{ return m_maximumRanking; }
            set{ m_maximumRanking = value; }
        }

        public ExternalNameList ExternalNames
        {
            get{ return m_externalNames; }
            set{ m_externalNames = value; }
        }
    }
}
