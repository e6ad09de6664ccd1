using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts.ChartStyle
{
	/// <summary>
	/// Serialisable style for one chart series. The helper reads every string field without regard
	/// to case.
	/// </summary>
	[XmlInclude(typeof(AxisValueMap))]
	[XmlRoot("SeriesStyle")]
	public class SeriesStyle
	{
		#region "Member Variables"
		/// <summary>
		/// The name is the collection key. If it is left empty, SeriesStyleCollection.Add fills it
		/// in.
		/// </summary>
		private string m_name;
		private string m_colour;
		/// <summary>
		/// The -1 values mean "not set". The helper only applies width and marker size when they
		/// are greater than zero.
		/// </summary>
		private int		m_width = -1;
		private string m_type;
		private string m_lineStyle;
		private string m_markerShape;
		private int		m_markerSize = -1;
		private string m_xAxis;
		private string m_yAxis;
		private AxisValueMapCollection<AxisValueMap> m_axisValueMaps;
		#endregion

		#region "Public Properties"
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// The Colour of the Series
		/// </summary>
		/// <remarks>The colour can be a name, hexadecimal value or combined RGB values (csv)</remarks>
		[XmlElement("Colour")]
		public string Colour
		{
			get { return m_colour; }
			set { m_colour = value; }
		}
		
		///<summary>
		///The width of the series outline
		///</summary>
		[XmlElement("Width")]
		public int Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		///<summary>
		///The type of chart (column, bar, area, line, spline, stepline, point, bubble, pie)
		///</summary>
		[XmlElement("Type")]
		public string  Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		///<summary>
		///The style of the line (Solid, Dash, Dot, DashDot, DashDotDot)
		///</summary>
		[XmlElement("LineStyle")]
		public string LineStyle
		{
			get { return m_lineStyle; }
			set { m_lineStyle = value; }
		}

		///<summary>
		///The shape of the data point marker (Square, Circle, Diamond, Cross)
		///</summary>
		[XmlElement("MarkerShape")]
		public string MarkerShape
		{
			get { return m_markerShape; }
			set { m_markerShape = value; }
		}
		
		///<summary>
		///The size of the data point marker
		///</summary>
		[XmlElement("MarkerSize")]
		public int MarkerSize
		{
			get { return m_markerSize; }
			set { m_markerSize = value; }
		}
		
		///<summary>
		///Which XAxis should the data be linked to (Primary or Secondary)
		///</summary>
		[XmlElement("XAxis")]
		public string XAxis
		{
			get { return m_xAxis; }
			set { m_xAxis = value; }
		}
		
		///<summary>
		///Which YAxis should the data be linked to (Primary or Secondary)
		///</summary>
		[XmlElement("YAxis")]
		public string YAxis
		{
			get { return m_yAxis; }
			set { m_yAxis = value; }
		}


		/// <summary>
		/// Each map's remove and replace values are regular expressions that are applied to the
		/// axis labels of this series.
		/// </summary>
		[XmlElement("AxisValueMaps")]
		public AxisValueMapCollection<AxisValueMap> AxisValueMaps
		{
			get { return m_axisValueMaps; }
			set { m_axisValueMaps = value; }
		}
		#endregion
	
	}
}
