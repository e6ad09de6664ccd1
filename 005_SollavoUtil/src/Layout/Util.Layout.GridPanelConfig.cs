/*
 * Pairs a grid position with a panel config, so both serialize together as Position and Config XML
 * elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Sollavo.Util.Layout {
/// <summary>
/// Stores the <see cref="GridPosition">GridPosition</see>
/// and <see cref="PanelConfig">PanelConfig</see>
/// for a single panel in a grid layout.
/// </summary>
[Serializable]
[XmlInclude(typeof(GridPosition)), XmlInclude(typeof(PanelConfig))]
public class GridPanelConfig {
	private GridPosition m_gridPosition;
	private PanelConfig m_panelConfig;

	public GridPanelConfig() {
	}

	/// <summary>
	/// Copy constructor: it builds new GridPosition and PanelConfig objects from the other
	/// instance's parts instead of sharing them. other must be non-null.
	/// </summary>
	public GridPanelConfig(GridPanelConfig other) {
		m_gridPosition = new GridPosition(other.Position);
		m_panelConfig = new PanelConfig(other.Config);
	}

	/// <summary>
	/// Stores the given objects by reference, unlike the copy constructor.
	/// </summary>
	public GridPanelConfig(GridPosition position, PanelConfig panelConfig) {
		m_gridPosition = position;
		m_panelConfig = panelConfig;
	}

	[XmlElement("Position")]
	public GridPosition Position {
		get { return m_gridPosition; }
		set { m_gridPosition = value; }
	}

	[XmlElement("Config")]
	public PanelConfig Config {
		get { return m_panelConfig; }
		set { m_panelConfig = value; }
	}
}
}
