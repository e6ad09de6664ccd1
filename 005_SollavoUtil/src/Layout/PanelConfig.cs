/*
 * Describes a named panel as a rectangle. Its size is its preferred size for layout, and its
 * location is the pixel position the layout assigns through setPosition. Name, Width, Height and
 * Visible are written as XML attributes but the position is not, and equality and hashing use only
 * the name.
 */
using System;
using System.Drawing;
using Sollavo.Util.Configuration;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// Configuration class that holds details of an optionally interactive panel.
	/// </summary>
	[Serializable]
	public class PanelConfig : ILayoutable
	{
		private string m_name;
		private Rectangle m_area = new Rectangle(0,0,0,0);
		private bool m_visible = true;

		public PanelConfig()
		{
		}

		public PanelConfig(PanelConfig other)
		{
			// The copy takes the name and size but not the position or visibility, so it starts
			// visible at the origin.
			this.m_name = other.Name;
			this.m_area.Width = other.Width;
			this.m_area.Height = other.Height;
		}

		public PanelConfig(string name, int width, int height)
		{
			this.m_name = name;
			this.m_area.Width = width;
			this.m_area.Height = height;
		}

		[System.Xml.Serialization.XmlAttribute("Name")]
		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		[System.Xml.Serialization.XmlAttribute("Width")]
		public virtual int Width
		{
			get { return m_area.Width; }
			set { m_area.Width = value; }
		}

		[System.Xml.Serialization.XmlAttribute("Height")]
		public virtual int Height
		{
			get { return m_area.Height; }
			set { m_area.Height = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public virtual int Left
		{
			get { return m_area.X; }
			set { m_area.X = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public virtual int Top
		{
			get { return m_area.Y; }
			set { m_area.Y = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		protected internal Rectangle Area
		{
			get { return m_area; }
		}

		public Size getPreferredSize()
		{
			// A zero width or height here makes GridPanelLayout fall back to its cell size when it
			// looks for a free area.
			return m_area.Size;
		}

		public Point getPosition()
		{
			return m_area.Location;
		}

		public void setPosition(Point position)
		{
			m_area.Location = position;
		}

		[System.Xml.Serialization.XmlAttribute("Visible")]
		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		public override bool Equals(object obj)
		{
			// Two panels with the same name are equal whatever their size, so layout lookups that
			// rely on Equals find a panel by its name.
			return  ((obj != null) &&
							(obj is PanelConfig) &&
							((obj as PanelConfig).Name == this.Name));
		}

		public override int GetHashCode()
		{
			return this.m_name.GetHashCode();
		}

		public override string ToString()
		{
			return this.m_name + " [" + m_area.ToString() + "]";
		}
	}
}
