/*
 * Stores a grid row and column in a Point, with the column as X and the row as Y, so equality and
 * hashing follow the pair. Ordering compares the row first and then the column.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// A row and column position in a grid layout.
	/// </summary>
	[Serializable]
	public class GridPosition : IComparable
	{
		private Point m_position = Point.Empty;

		public GridPosition()
		{
			m_position = new Point();
		}

		public GridPosition(int row, int col)
		{
			m_position = new Point(col,row);
		}

		public GridPosition(GridPosition other)
		{
			this.Row = other.Row;
			this.Col = other.Col;
		}

		[XmlAttribute("Row")]
		public int Row
		{
			get { return m_position.Y; }
			set { m_position.Y = value; }
		}

		[XmlAttribute("Col")]
		public int Col
		{
			get { return m_position.X; }
			set { m_position.X = value; }
		}

		public override bool Equals(object obj)
		{
			return (obj is GridPosition) && (this.m_position.Equals((obj as GridPosition).m_position));
		}

		public override int GetHashCode()
		{
			return this.m_position.GetHashCode();
		}

		public int CompareTo(Object obj)
		{
			GridPosition other = obj as GridPosition;
			// For example, row 1 col 5 against row 2 col 0 gives -1, so it sorts first. Equal rows
			// fall back to the column difference.
			int compare = this.Row - other.Row;
			if (compare == 0)
			{
				compare = this.Col - other.Col;
			}
			return compare;
		}
	}
}
