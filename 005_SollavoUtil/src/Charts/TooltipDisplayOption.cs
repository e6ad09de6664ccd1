/*
 * Holds a period string and an integer interval, defaulting to empty and 1, and serializes as a
 * TooltipDisplayOption XML element or through the runtime serializer.
 */
#region "Namespaces"

using System;
using System.Xml.Serialization;

#endregion

namespace Sollavo.Util.Charts
{
	[Serializable()]
	[XmlRoot("TooltipDisplayOption")]
	public class TooltipDisplayOption
	{
		#region "Member Variables"
		private string m_timePeriod = "";
		private int m_displayInterval = 1;
		#endregion
		
		#region "Public Properties"
		public string TimePeriod
		{
			get { return m_timePeriod; }
			set { m_timePeriod = value; }
		}

		public int DisplayInterval
		{
			get { return m_displayInterval; }
			set { m_displayInterval = value;}
		}
		#endregion
	}
}
