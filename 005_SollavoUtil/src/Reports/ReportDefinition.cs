/*
 * Describes one report's display and behaviour for XmlSerializer. Most settings are XML
 * attributes, ChartDefinition is a child element, and WidthPct is not serialized. The copy
 * constructor copies every field except Width, Height, WidthPct, HasHelp, HasHeaderBar and
 * HasBorder, which keep the defaults set by the field initializers.
 */
using System.Xml.Serialization;
using Sollavo.Util.Charts;

namespace Sollavo.Util.Reports
{
	public class ReportDefinition
	{
		#region variables

		private string m_name;
		private string m_title;
		private string m_pageUrl;
		/// <summary>
		/// XmlSerializer creates the object through the parameterless constructor, so an attribute
		/// missing from the XML keeps the initial value set here.
		/// </summary>
		private RequiredData m_requiredData = RequiredData.Instrument;
		private ChartDefinition m_chartDefinition;
		/// <summary>
		/// CanAddToFavourites, TitleIsClickable, IsTimeSeries, HasHeaderBar and HasBorder default
		/// to true. The other flags default to false.
		/// </summary>
		private bool m_canAddToFavourites = true;
		private string m_colourSet = "Default";
		private int m_width;
		private int m_height;
		private string m_widthPct;
		private bool m_titleIsClickable = true;
		private bool m_collapsible;
		private bool m_configurable;
		private bool m_printable;
		private bool m_exportable;
		private int m_exportOptions;
		private bool m_hasHelp;
		private int m_minWidth;
		private bool m_fillContainer;
		private bool m_isTimeSeries = true;
		/// <summary>
		/// These strings start as empty, while Name, Title, PageUrl and WidthPct start as null.
		/// </summary>
		private string m_theme = string.Empty;
		private string m_iconURL = string.Empty;
		private string m_subReportName = string.Empty;
		private string m_guid = string.Empty;
		private bool m_hasHeaderBar = true;
		private bool m_hasBorder = true;

		#endregion

		#region Constructors and Destructors
		public ReportDefinition()
		{
		}

		public ReportDefinition(ReportDefinition other)
			: this()
		{
			// A null source leaves every field at its initial value.
			if (other != null)
			{
				// Strings
				m_name = other.Name;
				m_title = other.Title;
				// Reading a few fields directly gives the same values as their properties, because
				// those getters return the fields unchanged.
				m_pageUrl = other.m_pageUrl;

				// Objects
				m_requiredData = other.RequiredData;
				m_chartDefinition = other.ChartDefinition;

				// Value Types
				m_canAddToFavourites = other.CanAddToFavourites;
				m_colourSet = other.ColourSet;
				m_titleIsClickable = other.TitleIsClickable;
				m_isTimeSeries = other.IsTimeSeries;
				m_theme = other.Theme;
				m_iconURL = other.IconUrl;
				m_subReportName = other.SubReportName;

				m_collapsible = other.Collapsible;
				m_configurable = other.Configurable;
				m_printable = other.Printable;
				m_exportable = other.m_exportable;
				m_guid = other.m_guid;
				m_exportOptions = other.m_exportOptions;
				m_minWidth = other.m_minWidth;
				m_fillContainer = other.m_fillContainer;
			}
		}

		#endregion

		#region properties

		[XmlAttribute("Name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[XmlAttribute("Title")]
		public string Title
		{
			get { return m_title; }
			set { m_title = value; }
		}

		[XmlAttribute("PageUrl")]
		public string PageUrl
		{
			get { return m_pageUrl; }
			set { m_pageUrl = value; }
		}

		[XmlAttribute("ColourSet")]
		public string ColourSet
		{
			get { return m_colourSet; }
			set { m_colourSet = value; }
		}

		[XmlAttribute("RequiredData")]
		public RequiredData RequiredData
		{
			get { return m_requiredData; }
			set { m_requiredData = value; }
		}

		[XmlElement("ChartDefinition")]
		public ChartDefinition ChartDefinition
		{
			get { return m_chartDefinition; }
			set { m_chartDefinition = value; }
		}

		[XmlAttribute("CanAddToFavourites")]
		public bool CanAddToFavourites
		{
			get { return m_canAddToFavourites; }
			set { m_canAddToFavourites = value; }
		}

		[XmlAttribute("TitleIsClickable")]
		public bool TitleIsClickable
		{
			get { return m_titleIsClickable; }
			set { m_titleIsClickable = value; }
		}

		[XmlAttribute("Collapsible")]
		public bool Collapsible
		{
			get { return m_collapsible; }
			set { m_collapsible = value; }
		}

		[XmlAttribute("Configurable")]
		public bool Configurable
		{
			get { return m_configurable; }
			set { m_configurable = value; }
		}

		[XmlAttribute("Printable")]
		public bool Printable
		{
			get { return m_printable; }
			set { m_printable = value; }
		}

		[XmlAttribute("Exportable")]
		public bool Exportable
		{
			get { return m_exportable; }
			set { m_exportable = value; }
		}

		/// <summary>
		/// The XML attribute is named "ExportOption" although the property is ExportOptions, so XML
		/// files must use the singular name.
		/// </summary>
		[XmlAttribute("ExportOption")]
		public int ExportOptions
		{
			get { return m_exportOptions; }
			set { m_exportOptions = value; }
		}

		[XmlAttribute("FillContainer")]
		public bool FillContainer
		{
			get { return m_fillContainer; }
			set { m_fillContainer = value; }
		}

		[XmlAttribute("MinWidth")]
		public int MinWidth
		{
			get { return m_minWidth; }
			set { m_minWidth = value; }
		}

		[XmlAttribute("HasHeaderBar")]
		public bool HasHeaderBar
		{
			get { return m_hasHeaderBar; }
			set { m_hasHeaderBar = value; }
		}

		[XmlAttribute("HasBorder")]
		public bool HasBorder
		{
			get { return m_hasBorder; }
			set { m_hasBorder = value; }
		}

		[XmlAttribute("HasHelp")]
		public bool HasHelp
		{
			get { return m_hasHelp; }
			set { m_hasHelp = value; }
		}

		[XmlAttribute("IsTimeSeries")]
		public bool IsTimeSeries
		{
			get { return m_isTimeSeries; }
			set { m_isTimeSeries = value; }
		}

		[XmlAttribute("Theme")]
		public string Theme
		{
			get { return m_theme; }
			set { m_theme = value; }
		}

		[XmlAttribute("SubReportName")]
		public string SubReportName
		{
			get { return m_subReportName; }
			set { m_subReportName = value; }
		}

		[XmlAttribute("IconUrl")]
		public string IconUrl
		{
			get { return m_iconURL; }
			set { m_iconURL = value; }
		}

		/// <summary>
		/// Width in pixels
		/// </summary>
		[XmlAttribute("Width")]
		public int Width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		/// <summary>
		/// Because it is ignored by XML, WidthPct is set only from code and is lost on a save and
		/// reload.
		/// </summary>
		[XmlIgnore]
		public string WidthPct
		{
			get { return m_widthPct; }
			set { m_widthPct = value; }
		}

		/// <summary>
		/// Height in pixels
		/// </summary>
		[XmlAttribute("Height")]
		public int Height
		{
			get { return m_height; }
			set { m_height = value; }
		}

		/// <summary>
		/// Stored as a plain string that starts empty. Nothing here checks its format.
		/// </summary>
		[XmlAttribute("Guid")]
		public string Guid
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

		#endregion
	}
}
