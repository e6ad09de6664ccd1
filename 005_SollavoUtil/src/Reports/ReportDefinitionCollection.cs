/*
 * Holds report definitions keyed by Name in a Hashtable and shows them to XmlSerializer as an
 * array. Setting the array rebuilds the table through add.
 */
using System.Collections;
using System.Xml.Serialization;

namespace Sollavo.Util.Reports
{
	public class ReportDefinitionCollection
	{
		private Hashtable m_definitions = new Hashtable();

		public ReportDefinitionCollection()
		{
		}

		public void add(ReportDefinition definition)
		{
			// Hashtable.Add throws on a duplicate Name or a null Name, so either one in the XML
			// fails the whole assignment.
			m_definitions.Add(definition.Name, definition);
		}

		public ReportDefinition find(string name)
		{
			// Returns null when the name is unknown.
			return (ReportDefinition) m_definitions[name];
		}

		[XmlElement(ElementName = "ReportDefinition")]
		public ReportDefinition[] ReportDefinitions
		{
			get
			{
				// The order follows the Hashtable's enumeration, not the order the definitions
				// were added.
				ReportDefinition[] ret = new ReportDefinition[m_definitions.Count];
				int i = 0;
				foreach (ReportDefinition report in m_definitions.Values)
				{
					ret[i++] = report;
				}
				return ret;
			}

			set
			{
				m_definitions = new Hashtable();

				if (value != null)
				{
					for (int i = 0; i < value.Length; i++)
					{
						add(value[i]);
					}
				}
			}
		}
	}
}
