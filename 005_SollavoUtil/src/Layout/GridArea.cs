/*
 * Holds a rectangle measured in grid cells, with the column as X, the row as Y and the spans as
 * width and height, and answers containment and overlap questions about it. Equality, hashing and
 * ordering use only the top-left cell, so two areas at the same cell count as equal whatever their
 * spans.
 */
using System;
using System.Drawing;
using Size = System.Drawing.Size;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// This class represents an area in a grid layout. It is basically
	/// just a rectangle but one with grid units as the measurements rather
	/// than pixels.
	/// </summary>
	public class GridArea : IComparable
	{
		private Rectangle m_area = System.Drawing.Rectangle.Empty;

		public GridArea(int row, int col, int rowSpan, int colSpan)
		{
			// Rectangle takes X, Y, width and height, so the column and row go in the reverse of
			// the parameter order.
			m_area = new Rectangle(col, row, colSpan, rowSpan);
		}

		public GridArea(GridPosition position, int rowSpan, int colSpan)
		{
			m_area = new Rectangle(position.Col, position.Row, colSpan, rowSpan);
		}

		public int Row
		{
			get { return m_area.Y; }
			set { m_area.Y = value; }
		}

		public int RowSpan
		{
			get { return m_area.Height; }
		}

		public int Col
		{
			get { return m_area.X; }
			set { m_area.X = value; }
		}

		public int ColSpan
		{
			get { return m_area.Width; }
		}

		public GridPosition Position
		{
			get { return new GridPosition(Row, Col); }
		}

		public bool ContainsRow(int row)
		{
			// The range is half-open: an area at row 2 with a span of 2 contains rows 2 and 3 but
			// not row 4.
			return ((row >= this.Row) && row < (this.Row + this.RowSpan));
		}

		public bool ContainsCol(int col)
		{
			return ((col >= this.Col) && col < (this.Col + this.ColSpan));
		}

		public bool ContainsPosition(GridPosition position)
		{
			return (ContainsRow(position.Row) && ContainsCol(position.Col));
		}

		public bool Overlaps(GridArea other)
		{
			return m_area.IntersectsWith(other.m_area);
		}

		public override bool Equals(object obj)
		{
			return ((obj is GridArea) && (Position.Equals((obj as GridArea).Position)));
		}

		public override int GetHashCode()
		{
			return m_area.Location.GetHashCode();
		}

		public int CompareTo(Object obj)
		{
			GridArea other = obj as GridArea;
			return Position.CompareTo(other.Position);
		}
	}
}
