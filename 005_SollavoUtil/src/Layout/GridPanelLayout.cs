using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// GridPanelLayout implements a grid layout where layoutable objects may span multiple
	/// rows and columns.
	/// </summary>
	public class GridPanelLayout : IInteractiveLayout
	{
		private int m_width;
		private int m_height;
		private int m_panelWidth;
		private int m_panelHeight;
		private int m_rows = 3;
		private int m_cols = 2;
		private int m_rowSpacing = 20;
		private int m_colSpacing = 20;
		private ArrayList m_layoutableObjects = new ArrayList();
		/// <summary>
		/// Keys compare and match by top-left cell only, so the map iterates row by row, then
		/// column by column. Two areas at the same cell are the same key whatever their spans.
		/// </summary>
		private SortedDictionary<GridArea,ILayoutable> m_gridLayout = new SortedDictionary<GridArea, ILayoutable>();
		private bool m_layoutRequired = true;
	
		public GridPanelLayout()
		{
		}

		/// <summary>
		/// Copies only the grid size and spacing; the panels are not carried over.
		/// </summary>
		public GridPanelLayout clone()
		{
			GridPanelLayout clone = new GridPanelLayout(this.Rows,this.Cols,this.RowSpacing,this.ColSpacing,this.Width,this.Height);			
			return clone;
		}
		
		public GridPanelLayout(int rows, int columns, int rowSpacing, int colSpacing, int width, int height)
		{
			m_rows = rows;
			m_cols = columns;
			m_rowSpacing = rowSpacing;
			m_colSpacing = colSpacing;
			m_width = width;
			m_height = height;

			// Integer division truncates. For example, width 620 with 2 columns and spacing 20
			// gives (620 - 20) / 2 = 300. Zero rows or columns throws DivideByZeroException.
			m_panelWidth = (m_width - (m_cols - 1) * m_colSpacing) / m_cols;
			m_panelHeight = (m_height - (m_rows - 1) * m_rowSpacing) / m_rows;
		}

		public virtual int Rows
		{
			get { return m_rows; }
			set { m_rows = value; invalidateLayout(); }
		}

		public virtual int Cols
		{
			get { return m_cols; }
			set { m_cols = value; invalidateLayout(); }
		}

		public virtual int RowSpacing
		{
			get { return m_rowSpacing; }
			set { m_rowSpacing = value; invalidateLayout(); }
		}

		public virtual int ColSpacing
		{
			get { return m_colSpacing; }
			set { m_colSpacing = value; invalidateLayout(); }
		}

		public virtual int Width
		{
			get { return m_width; }
			set { m_width = value; invalidateLayout(); }
		}

		public virtual int Height
		{
			get { return m_height; }
			set { m_height = value; invalidateLayout(); }
		}

		/// <summary>
		/// 	Add the given layoutable at the given position.
		/// </summary>
		/// <returns>
		/// 	The GridPosition of where the layoutable was placed.
		/// </returns>
		public GridPosition addLayoutable(ILayoutable layoutable, GridPosition position)
		{
			// Rejects a panel that is already placed (by Equals) or that fits nowhere. Placement
			// starts at the given cell and wraps to the start of the grid, so the returned
			// position can differ from the one asked for. Returns null on failure.
			if (canAddLayoutable(layoutable))
			{
				GridArea positionUsed = addLayoutableTo(layoutable, position, m_gridLayout);
				if (positionUsed != null)
				{
					invalidateLayout();
					return positionUsed.Position;
				}
			}
			return null;
		}

		public GridPosition getCurrentGridPosition(ILayoutable layoutable)
		{
			GridArea area = getCurrentGridArea(layoutable);
			if (area != null)
			{
				return area.Position;
			}
			return null;
		}

		public GridArea getCurrentGridArea(ILayoutable layoutable)
		{
			// Linear scan matching by Equals. For PanelConfig that means by Name.
			foreach (GridArea position in m_gridLayout.Keys)
			{
				if (layoutable.Equals(m_gridLayout[position]))
				{
					return position;
				}
			}
			return null;
		}

		public ICollection getLayoutableObjects()
		{
			return m_gridLayout.Values;
		}

		/// <summary>
		/// 	Arrange layout so that there are no free cells except at the end. As each object
		/// 	is processed, ensure that its actual position is in the row asked for. If not then adjust
		/// 	by adding the object in the next free area and change our record of where it is.
		/// </summary>
		public void layout()
		{
			// Rebuilds only after something has invalidated the layout.
			if (m_layoutRequired)
			{
				SortedDictionary<GridArea,ILayoutable> layoutClone = new SortedDictionary<GridArea, ILayoutable>(m_gridLayout);
				try
				{
					m_gridLayout.Clear();
					GridPosition startGridPosition = new GridPosition(0,0);
					// Panels are replaced in row-major order at their recorded cell, or at the
					// next free one after it with wrapping. A panel that fits nowhere is left out
					// of the layout.
					foreach (GridArea area in layoutClone.Keys)
					{
						ILayoutable layoutable = layoutClone[area];
						// getNextFreeGridArea writes the found cell back into this object, so it
						// is reset for every panel.
						startGridPosition.Row = area.Row;
						startGridPosition.Col = area.Col;
						GridArea actualArea = getNextFreeGridArea(layoutable, startGridPosition, true, m_gridLayout);
						if (actualArea != null)
						{
							m_gridLayout.Add(actualArea, layoutable);
							layoutable.Visible = true;
						}
					}
					setPositions();
					m_layoutRequired = false;
				}
				catch (Exception )
				{
					// Any failure puts back the layout as it was before the rebuild.
					m_gridLayout = layoutClone;
				}
			}
		}

		public void addLayoutable(ILayoutable layoutable)
		{
			addLayoutable
			(
					layoutable
					,new GridPosition(0,0)
			);
		}

		public bool removeLayoutable(ILayoutable layoutable)
		{
			GridArea area = getCurrentGridArea(layoutable);
			if (area != null)
			{
				m_gridLayout.Remove(area);
				invalidateLayout();
				return true;
			}
			return false;
		}

		public bool canAddLayoutable(ILayoutable layoutable)
		{
			if ((getCurrentGridArea(layoutable) == null) &&
				(getNextFreeGridArea(layoutable, new GridPosition(0,0), false, m_gridLayout) != null))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public Size getPreferredLayoutableSize(ILayoutable layoutable)
		{
			Size prefSize = layoutable.getPreferredSize();
			if (prefSize.Width == 0)
			{
				prefSize.Width = m_panelWidth;
			}
			if (prefSize.Height == 0)
			{
				prefSize.Height = m_panelHeight;
			}
			return prefSize;
		}
		
		public void removeAllLayoutable()
		{
			m_gridLayout.Clear();
			invalidateLayout();
		}

		public bool canMoveLayoutableTo(ILayoutable layoutable, Point to)
		{
			// Brings pixel positions up to date so the point maps to the cells shown.
			layout();
			bool canMove = false;
			GridArea desiredArea = getGridAreaFromPixelPosition(to);
			GridArea currentArea = getCurrentGridArea(layoutable);

			// Null means the point lies outside every cell. Dropping onto the panel's own area is
			// not a move.
			if (desiredArea == null ||
					((currentArea != null) && (currentArea.Equals(desiredArea))))
			{
				return false;
			}

			// Checks only that the column span stays inside the grid at the target; occupancy is
			// settled by the trial below.
			if (doesLayoutableFitAtPosition(layoutable, desiredArea.Position))
			{
				// Save copy of current layout.
				SortedDictionary<GridArea,ILayoutable> layoutClone = 
					new SortedDictionary<GridArea, ILayoutable>(m_gridLayout);
				SortedDictionary<GridArea,ILayoutable> newLayout = new SortedDictionary<GridArea, ILayoutable>();
				try
				{
					// We move the object as it is part of the layout.
					if (currentArea != null)
					{
						// The choice is to wrap or not:
						// If we wrap then a call to moveLayoutable would succeed always
						// If we don't wrap then you couldn't move to a later area off the end

						desiredArea = addLayoutableTo(layoutable, desiredArea.Position, newLayout);
						// The mover's old cell is freed before the overlaps are moved, so they can
						// take it.
						m_gridLayout.Remove(currentArea);
						// Check for any areas in the way...
						ArrayList overlapping = getExistingAt(desiredArea, m_gridLayout);
						if (overlapping.Count > 0)
						{							
							foreach (ILayoutable existing in overlapping)
							{
								GridArea existingArea = getCurrentGridArea(existing);
								m_gridLayout.Remove(existingArea);
								// Panels displaced by the mover go to its old cell. A second one
								// takes the next free cell after it, with wrapping.
								addLayoutableTo(existing, currentArea.Position, newLayout);
							}
						}
						moveLayoutablesTo(m_gridLayout, newLayout);
						// Now see if everything fitted into position.
						canMove = (layoutClone.Count == newLayout.Count) ? true : false;
					}
					else
					{
						// Not part of the layout
						// We don't wrap as we don't auto-layout when a panel is hovered over!
						canMove = (addLayoutableTo(layoutable, desiredArea.Position, m_gridLayout) != null);
					}
				}
				finally
				{
					// restore the original layout
					m_gridLayout = layoutClone;
				}
			}
			return canMove;
		}
		
		public void moveLayoutableTo(ILayoutable layoutable, Point to)
		{
			layout();
			// The same trial as canMoveLayoutableTo, this time kept. It is reached only after the
			// trial succeeded.
			if (canMoveLayoutableTo(layoutable, to))
			{
				GridArea desiredArea = getGridAreaFromPixelPosition(to);
				GridArea currentArea = getCurrentGridArea(layoutable);

				// Save copy of current layout.
				SortedDictionary<GridArea,ILayoutable> layoutClone = 
						new SortedDictionary<GridArea, ILayoutable>(m_gridLayout);
				SortedDictionary<GridArea,ILayoutable> newLayout = 
						new SortedDictionary<GridArea, ILayoutable>();
				try
				{
					// We move the object as it is part of the layout.
					if (currentArea != null)
					{
						// The choice is to wrap or not:
						// If we wrap then a call to moveLayoutable would succeed always
						// If we don't wrap then you couldn't move to a later area off the end

						desiredArea = addLayoutableTo(layoutable, desiredArea.Position, newLayout);
						m_gridLayout.Remove(currentArea);
						// Check for any areas in the way...
						ArrayList overlapping = getExistingAt(desiredArea, m_gridLayout);
						if (overlapping.Count > 0)
						{
							foreach (ILayoutable existing in overlapping)
							{
								GridArea existingArea = getCurrentGridArea(existing);
								m_gridLayout.Remove(existingArea);
								addLayoutableTo(existing, currentArea.Position, newLayout);
							}
						}
						moveLayoutablesTo(m_gridLayout, newLayout);
						m_gridLayout = newLayout;
					}
					else
					{
						// Not part of the layout
						// We don't wrap as we don't auto-layout when a panel is hovered over!
						addLayoutableTo(layoutable, desiredArea.Position, m_gridLayout);
					}
				}
				catch (Exception ex)
				{
					// Restores the layout before rethrowing, so a failed move leaves the grid
					// unchanged.
					m_gridLayout = layoutClone;
					throw ex;
				}
				// Applies the new cells as pixel positions.
				setPositions();
			}
		}

		public void invalidateLayout()
		{
			// The same formula as the constructor. Setters call this one at a time, so the sizes
			// are right only once every dimension has been set.
			m_panelWidth = (m_width - (m_cols - 1) * m_colSpacing) / m_cols;
			m_panelHeight = (m_height - (m_rows - 1) * m_rowSpacing) / m_rows;
			m_layoutRequired = true;
		}

		/// <summary>
		/// Scans row-major from startPosition. Only the first row starts at startPosition.Col.
		/// Every panel spans one row, and the column span comes from its preferred width. On
		/// success the found cell is written back into startPosition.
		/// </summary>
		private GridArea getNextFreeGridArea(ILayoutable layoutable, GridPosition startPosition, bool wrapSearch,
													  SortedDictionary<GridArea,ILayoutable> gridLayout)
		{
			GridArea testArea = null;
			bool foundPosition = false;

			int startRow = startPosition.Row;
			int startCol = startPosition.Col;

			Size size = getPreferredLayoutableSize(layoutable);
			int rowSpan = 1;
			int colSpan = getRequiredCols(size.Width);

			// If no fit, skip out early
			if (colSpan > m_cols)
			{
				return null;
			}
			else
			{
				for (int row = startRow; (row < m_rows) && (foundPosition == false); row++)
				{
					for (int col = startCol; (col < m_cols) && (foundPosition == false); col++)
					{
						// The span must end inside the grid. With 2 columns and a span of 2, only
						// column 0 qualifies.
						if ((col + colSpan) <= m_cols) // Fits in the space
						{
							testArea = new GridArea(row, col, rowSpan, colSpan);
							if (!isOccupied(testArea, gridLayout))
							{
								foundPosition = true;
							}
						}
					}
					// Prepare for the next row
					startCol = 0;
				}
			}

			if (foundPosition == true)
			{
				startPosition.Row = testArea.Row;
				startPosition.Col = testArea.Col;
				return testArea;
			}
			else
			{
				// The second pass from (0,0) covers the cells before the start. It does not wrap
				// again.
				if (wrapSearch)
				{
					startPosition.Row = 0;
					startPosition.Col = 0;
					return getNextFreeGridArea(layoutable, startPosition, false, gridLayout);
				}
				else
				{
					return null;
				}
			}
		}

		private bool isOccupied
		(
				GridArea testGridArea
				,SortedDictionary<GridArea,ILayoutable> gridLayout
		)
		{
			foreach (GridArea existingGridArea in gridLayout.Keys)
			{
				// Rectangle intersection in grid units, so areas that only share an edge do not
				// overlap.
				if (existingGridArea.Overlaps(testGridArea))
				{
					return true;
				}
			}

			// OK, we got here and none of the occupied positions are ones we want.
			return false;
		}

		private void setPositions()
		{
			foreach (GridArea area in m_gridLayout.Keys)
			{
				ILayoutable layoutable = m_gridLayout[area];
				Rectangle pixelArea = getPixelArea(area, layoutable.getPreferredSize());
				layoutable.setPosition(pixelArea.Location);
			}
		}

		private Rectangle getPixelArea(GridArea gridArea, Size preferredSize)
		{
			// The top is the sum, over the rows above, of each row's tallest panel plus spacing.
			// Rows can therefore differ in height.
			int top = 0;
			if (gridArea.Row > 0)
			{
				for (int row = 0; row < gridArea.Row; row++)
				{
					top += getMaxRowHeight(row);
					top += m_rowSpacing;
				}
			}

			// Columns have a fixed width. For example, column 1 with width 300 and spacing 20
			// starts at 320.
			int left = gridArea.Col * m_panelWidth;
			if (gridArea.Col > 0)
			{
				left += gridArea.Col * m_colSpacing;
			}

			// Sized to the panel's preferred size, not to the cell.
			return new Rectangle( left, top, preferredSize.Width, preferredSize.Height);
		}

		private int getTotalWidth(int columns)
		{
			if (columns > 0)
			{
				// Width of n adjacent columns including the gaps between them. For example, 2 ×
				// 300 + 1 × 20 = 620.
				return (columns * m_panelWidth) + ((columns - 1) * m_colSpacing);
			}
			else
			{
				return 0;
			}
		}

		private int getRequiredCols(int panelWidth)
		{
			// Rounds up to whole columns. Widths 350 and 620 both need 2 columns when the column
			// width is 300 and spacing is 20. A width of 0 gives 0 columns.
			int requiredCols = panelWidth / m_panelWidth;
			if (getTotalWidth(requiredCols) < panelWidth)
			{
				++requiredCols;
			}
			return requiredCols;
		}

		private GridArea getRequiredGridArea(GridPosition atPos, ILayoutable layoutable)
		{
			int requiredCols = getRequiredCols(layoutable.getPreferredSize().Width);
			// We always only require one row
			return new GridArea(atPos, 1, requiredCols);
		}

		// Work out the height of the given row as the maximum height of requested heights for
		// all panels in the given row - or the preferred height if no current entry.
		private int getMaxRowHeight(int row)
		{
			int maxRowHeight = 0;
			foreach (GridArea area in m_gridLayout.Keys)
			{
				// An empty row falls back to the default panel height.
				if (area.ContainsRow(row))
				{
					Size prefSize = m_gridLayout[area].getPreferredSize();
					if (prefSize.Height > maxRowHeight)
					{
						maxRowHeight = prefSize.Height;
					}
				}
			}
			if (maxRowHeight == 0)
			{
				maxRowHeight = m_panelHeight;
			}
			return maxRowHeight;
		}


		private bool doesLayoutableFitAtPosition(ILayoutable layoutable, GridPosition pos)
		{
			Size size = layoutable.getPreferredSize();
			int rowSpan = 1;
			int colSpan = getRequiredCols(size.Width);
			// If no fit, skip out early
			if ((pos.Col + colSpan) > m_cols)
			{
				return false;
			}
			if ((pos.Row + rowSpan) > m_rows)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// A point over a placed panel returns that panel's area, over its whole preferred size.
		/// Otherwise the point is tested against 1x1 cells of column width by row height.
		/// </summary>
		private GridArea getGridAreaFromPixelPosition(Point pixelPosition)
		{
			foreach (GridArea gridArea in m_gridLayout.Keys)
			{
				ILayoutable layoutable = m_gridLayout[gridArea];
				Rectangle pixelArea = getPixelArea(gridArea, layoutable.getPreferredSize());
				if (pixelArea.Contains(pixelPosition))
				{
					return gridArea;
				}
			}
			// We didn't find it in the layout, so go through
			// the layoutable space seeing if we find it.

			Size testSize = new Size(m_panelWidth,m_panelHeight);
			GridArea testArea = new GridArea(0,0,1,1);
			for (int row = 0; row < m_rows; row++)
			{
				int rowHeight = getMaxRowHeight(row);
				for (int col = 0; col < m_cols; col++)
				{
					testArea.Row = row;
					testArea.Col = col;
					testSize.Height = rowHeight;
					Rectangle pixelArea = getPixelArea(testArea, testSize);
					if (pixelArea.Contains(pixelPosition))
					{
						return testArea;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Steps row-major and wraps from the last cell back to (0,0).
		/// </summary>
		private GridPosition incrementGridPosition(GridPosition gridPosition)
		{
			int row = gridPosition.Row;
			int col = gridPosition.Col;
			if (col < (m_cols - 1))
			{
				++col;
			}
			else
			{
				col = 0;
				if (row < (m_rows - 1))
				{
					++row;
				}
				else
				{
					row = 0;
				}
			}
			return new GridPosition(row,col);
		}

		private void moveLayoutablesTo
		(
				SortedDictionary<GridArea,ILayoutable> fromLayout
				,SortedDictionary<GridArea,ILayoutable> toLayout
		)
		{
			// Re-places in key order, each panel at its recorded cell or the next free one with
			// wrapping.
			foreach (GridArea area in fromLayout.Keys)
			{
				addLayoutableTo(fromLayout[area], area.Position, toLayout);
			}
		}

		private GridArea addLayoutableTo
		(
				ILayoutable layoutable
				,GridPosition position
				,SortedDictionary<GridArea, ILayoutable> toLayout
		)
		{
			// Passes a copy because getNextFreeGridArea overwrites the start position it is given.
			GridArea positionUsed = getNextFreeGridArea(layoutable, new GridPosition(position), true, toLayout);
			if (positionUsed != null)
			{
				toLayout.Add(positionUsed, layoutable);
				return positionUsed;
			}
			else
			{
				return null;
			}
		}

		private ArrayList getExistingAt
		(
				GridArea atArea
				,SortedDictionary<GridArea, ILayoutable> layout
		)
		{
			ArrayList existing = new ArrayList();
			foreach (GridArea area in layout.Keys)
			{
				if (area.Overlaps(atArea))
				{
					existing.Add(layout[area]);
				}
			}
			return existing;
		}
	}
}
