using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts
{
	/// <summary>
	/// Serialisable chart settings of a report: the definitions of its chart areas.
	/// </summary>
	[Serializable()]
	[XmlRoot("ChartDefinition")]
	public class ChartDefinition
	{
		#region "Member Variables"
		private List<ChartAreaDefinition> m_chartAreaDefinitions = new List<ChartAreaDefinition>();
		#endregion

		#region "Public Properties"
		[XmlElement("ChartAreaDefinition")]
		public List<ChartAreaDefinition> ChartAreaDefinitions
		{
			get { return m_chartAreaDefinitions; }
			set { m_chartAreaDefinitions = value; }
		}
		#endregion

		#region "Public Methods"
		/// <summary>
		/// The definition whose name matches, ignoring case, or null.
		/// </summary>
		public ChartAreaDefinition FindChartAreaDefinition(string areaName)
		{
			foreach (ChartAreaDefinition definition in m_chartAreaDefinitions)
			{
				if (string.Equals(definition.Name, areaName, StringComparison.OrdinalIgnoreCase))
				{
					return definition;
				}
			}
			return null;
		}
		#endregion
	}
}
