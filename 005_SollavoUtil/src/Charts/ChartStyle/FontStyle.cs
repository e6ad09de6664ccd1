/*
 * Holds a font name, weight, size and colour string, and serializes as a FontStyle XML element.
 * Weight and Size start at -1, so an element missing from the XML leaves -1 rather than 0.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
	[XmlRoot("FontStyle")]
	public class FontStyle
	{
		#region "Member Variables"
		private string m_fontName;
		private String m_colour;
		private int		m_weight = -1;
		private int		m_size = -1;
		#endregion

		#region "Public Properties"
		[XmlElement("FontName")]
		public string FontName
		{
			get { return m_fontName; }
			set { m_fontName = value; }
		}
		
		[XmlElement("Weight")]
		public int Weight
		{
			get { return m_weight; }
			set { m_weight = value; }
		}
		
		[XmlElement("Size")]
		public int Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		[XmlElement("Colour")]
		public string Colour
		{
			get { return m_colour; }
			set { m_colour = value; }
		}
		#endregion
	
	}
}
