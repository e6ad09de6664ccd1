/*
 * Holds one chart area's zoom settings as XML attributes and is matched to a chart area by Name.
 * ChartDefinition finds a definition by comparing names without regard to case. A new instance
 * allows no zoom, uses Auto for both minimum-size types and has minimum sizes of 0.
 */
using System;
using System.Xml.Serialization;

namespace Sollavo.Util.Charts
{
	/// <summary>
	/// Serialisable zoom settings of one named chart area.
	/// </summary>
	[Serializable()]
	public class ChartAreaDefinition
	{
		#region "Member Variables"
		private string m_name = "";
		private ChartZoomType m_chartZoom = ChartZoomType.None;
		/// <summary>
		/// 0 until set. The unit of the number is given by XAxisViewMinSizeType, for example 7 with
		/// Days.
		/// </summary>
		private double m_xAxisViewMinSize;
		private ChartMinSizeType m_xAxisViewMinSizeType = ChartMinSizeType.Auto;
		/// <summary>
		/// Works like the X axis pair, with its unit taken from YAxisViewMinSizeType.
		/// </summary>
		private double m_yAxisViewMinSize;
		private ChartMinSizeType m_yAxisViewMinSizeType = ChartMinSizeType.Auto;
		#endregion

		#region "Public Properties"
		[XmlAttribute("Name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[XmlAttribute("ChartZoom")]
		public ChartZoomType ChartZoom
		{
			get { return m_chartZoom; }
			set { m_chartZoom = value; }
		}

		[XmlAttribute("XAxisViewMinSize")]
		public double XAxisViewMinSize
		{
			get { return m_xAxisViewMinSize; }
			set { m_xAxisViewMinSize = value; }
		}

		[XmlAttribute("XAxisViewMinSizeType")]
		public ChartMinSizeType XAxisViewMinSizeType
		{
			get { return m_xAxisViewMinSizeType; }
			set { m_xAxisViewMinSizeType = value; }
		}

		[XmlAttribute("YAxisViewMinSize")]
		public double YAxisViewMinSize
		{
			get { return m_yAxisViewMinSize; }
			set { m_yAxisViewMinSize = value; }
		}

		[XmlAttribute("YAxisViewMinSizeType")]
		public ChartMinSizeType YAxisViewMinSizeType
		{
			get { return m_yAxisViewMinSizeType; }
			set { m_yAxisViewMinSizeType = value; }
		}
		#endregion
	}
}
