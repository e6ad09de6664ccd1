/*
 * Stores a grid layout as XML by wrapping a GridPanelLayout. The name, grid size and spacing
 * properties pass through to that layout, and GridPanels turns its placed panels into
 * GridPanelConfig entries and back. Cloning, the copy constructor, file loading and XML reading
 * all go through copyFrom. It sets the dimensions and then re-adds every panel, so placement runs
 * against the new grid.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Sollavo.Util.Configuration;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// 	Configuration class holding details of a GridPanelLayout
	/// </summary>
	[Serializable]
	[XmlRoot("GridLayout")]
	[XmlInclude(typeof(GridPosition))]
	[XmlInclude(typeof(PanelConfig))]
	[XmlInclude(typeof(GridPanelConfig))]
	public class GridPanelLayoutConfig : Config, ILayoutConfig, ICloneable
	{
		private string m_name = String.Empty;
		public const string USER_DATA_NAME_SPACE = "GridPanelLayout";
		/// <summary>
		/// Set by initConfig and passed through checkInstance on each getInstance call.
		/// </summary>
		private static GridPanelLayoutConfig s_instance = null;
		private GridPanelLayout m_panelLayout;

		public GridPanelLayoutConfig()
		{
			m_panelLayout = new GridPanelLayout();
		}

		public GridPanelLayoutConfig(GridPanelLayoutConfig other)
		{
			m_panelLayout = new GridPanelLayout();
			// Do the copy
			copyFrom(other);
		}

		public GridPanelLayoutConfig(string dirName, string fileName)
				:
		base(dirName, fileName, false)
		{
			m_panelLayout = new GridPanelLayout();
			// Must load it straightaway so that we get the sizing info read in initially
			copyFrom(this.load() as GridPanelLayoutConfig);
		}

		public static void initConfig(string dirName, string fileName)
		{
			s_instance = new GridPanelLayoutConfig(dirName, fileName);
			// The instance built by the constructor is replaced by whatever its load call returns,
			// so the cached object is the loaded one.
			s_instance = (GridPanelLayoutConfig)s_instance.load();
		}

		public static GridPanelLayoutConfig getInstance()
		{
			s_instance = (GridPanelLayoutConfig)checkInstance
				(s_instance);
			return s_instance;
		}

		[XmlIgnore]
		public GridPanelLayout PanelLayout
		{
			get { return m_panelLayout; }
		}

		public ILayout Layout
		{
			get { return this.PanelLayout; }
		}

		[XmlAttribute("Name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>
		/// Each grid setter calls invalidateLayout on the wrapped layout, which recomputes the cell
		/// width and height and flags that a new layout pass is needed.
		/// </summary>
		[XmlAttribute("Rows")]
		public int Rows
		{
			get { return m_panelLayout.Rows; }
			set { m_panelLayout.Rows = value; }
		}

		[XmlAttribute("Cols")]
		public int Cols
		{
			get { return m_panelLayout.Cols; }
			set { m_panelLayout.Cols = value; }
		}

		[XmlAttribute("RowSpacing")]
		public int RowSpacing
		{
			get { return m_panelLayout.RowSpacing; }
			set { m_panelLayout.RowSpacing = value; }
		}

		[XmlAttribute("ColSpacing")]
		public int ColSpacing
		{
			get { return m_panelLayout.ColSpacing; }
			set { m_panelLayout.ColSpacing = value; }
		}

		[XmlAttribute("Width")]
		public int Width
		{
			get { return m_panelLayout.Width; }
			set { m_panelLayout.Width = value; }
		}

		[XmlAttribute("Height")]
		public int Height
		{
			get { return m_panelLayout.Height; }
			set { m_panelLayout.Height = value; }
		}

		[XmlElement("GridPanel")]
		public GridPanelConfig[] GridPanels
		{
			get
			{
				// The array is sized to the number of placed objects, and each placed object must
				// be a PanelConfig because the loop casts it.
				GridPanelConfig[] configs = new GridPanelConfig[m_panelLayout.getLayoutableObjects().Count];
				int count = 0;
				foreach (PanelConfig layoutable in m_panelLayout.getLayoutableObjects())
				{
					configs[count++] = new GridPanelConfig(m_panelLayout.getCurrentGridPosition(layoutable), layoutable);
				}
				return configs;
			}
			set
			{
				// Every existing panel is replaced. Each new one goes through addLayoutable, which
				// adds nothing and returns null when the panel is already placed or no free area
				// fits it, so such panels are dropped without error.
				this.m_panelLayout.removeAllLayoutable();
				if (value != null)
				{
					foreach (GridPanelConfig config in value)
					{
						m_panelLayout.addLayoutable(config.Config, config.Position);
					}
				}
			}
		}

		public string toXml()
		{
			XmlSerializer ser = new XmlSerializer(this.GetType());
			StringBuilder stringBuilder = new StringBuilder();
			StringWriter sw = new StringWriter(stringBuilder);
			// PanelLayout is marked XmlIgnore, so only the name, the grid attributes and the
			// GridPanel elements reach the output.
			ser.Serialize(sw, this);
			return stringBuilder.ToString();
		}

		public void initialiseFromXml(string xml)
		{
			// Null or empty text leaves this object unchanged, whereas fromXml returns null for
			// the same input.
			if (!String.IsNullOrEmpty(xml))
			{
				XmlSerializer ser = new XmlSerializer(this.GetType());
				ILayoutConfig config = ser.Deserialize
				(
						new XmlTextReader(new StringReader(xml))
				) as ILayoutConfig;
				copyFrom(config);
			}
		}

		public static GridPanelLayoutConfig fromXml(string xml)
		{
			if (xml == null || xml == "")
			{
				return null;
			}
			else
			{
				XmlSerializer ser = new XmlSerializer(typeof (GridPanelLayoutConfig));
				return ser.Deserialize
				(
						new XmlTextReader(new StringReader(xml))
				) as GridPanelLayoutConfig;
			}
		}

		public object Clone()
		{
			GridPanelLayoutConfig clone = new GridPanelLayoutConfig();
			clone.copyFrom(this);
			return clone;
		}

		public void copyFrom(ILayoutConfig otherConfig)
		{
			// A config of another runtime type is ignored without error, and a null argument fails
			// here on GetType.
			if (otherConfig.GetType() != GetType())
			{
				return;
			}

			GridPanelLayoutConfig otherPanelLayout = otherConfig as GridPanelLayoutConfig;
			this.Name = otherPanelLayout.Name;
			// Dimensions are copied before the panels because placing each panel uses the row and
			// column counts and the cell size they set.
			this.Width = otherPanelLayout.Width;
			this.Height = otherPanelLayout.Height;
			this.Rows = otherPanelLayout.Rows;
			this.Cols = otherPanelLayout.Cols;
			this.RowSpacing = otherPanelLayout.RowSpacing;
			this.ColSpacing = otherPanelLayout.ColSpacing;
			GridPanelConfig[] otherGridPanels = otherPanelLayout.GridPanels;
			GridPanelConfig[] thisGridPanels = new GridPanelConfig[otherGridPanels.Length];
			int index = 0;
			foreach (GridPanelConfig otherGridPanel in otherGridPanels)
			{
				thisGridPanels[index++] = new GridPanelConfig(otherGridPanel);
			}
			this.GridPanels = thisGridPanels;
		}
	}
}
