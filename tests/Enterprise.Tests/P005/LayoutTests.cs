/*
 * Places panels in a 2×2 grid of 210 by 210 with 10-pixel spacing, so each cell is (210 − 10) / 2
 * = 100 and panels sit at 0 or 110 on each axis. The test fills the grid, checks pixel positions
 * after layout, moves a panel by dropping it on a point, and round-trips the config through XML.
 */
using System;
using System.Drawing;
using System.IO;
using Sollavo.Util.Layout;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class LayoutTests
	{
		/// <summary>
		/// Formats the panel's cell as "row,col" for compact assertions.
		/// </summary>
		static string at(GridPanelLayout layout, ILayoutable panel)
		{
			GridPosition position = layout.getCurrentGridPosition(panel);
			return position.Row + "," + position.Col;
		}

		[Fact]
		public void GridPlacesMovesAndRoundTrips()
		{
			GridPanelLayoutConfig config = new GridPanelLayoutConfig { Name = "desk", Rows = 2, Cols = 2, RowSpacing = 10, ColSpacing = 10, Width = 210, Height = 210 };
			GridPanelLayout layout = config.PanelLayout;
			// wide is 210 across and spans both columns, so it takes row 1 once a and b fill row
			// 0.
			PanelConfig a = new PanelConfig("a", 100, 100), b = new PanelConfig("b", 100, 100), wide = new PanelConfig("wide", 210, 100);
			layout.addLayoutable(a);
			layout.addLayoutable(b);
			layout.addLayoutable(wide);
			// No cell is left for a fourth panel, and a panel already placed cannot be added
			// again.
			Assert.False(layout.canAddLayoutable(new PanelConfig("full", 100, 100)));
			Assert.False(layout.canAddLayoutable(a));

			layout.layout();
			Assert.Equal(new Point(0, 0), a.getPosition());
			Assert.Equal(new Point(110, 0), b.getPosition());
			Assert.Equal(new Point(0, 110), wide.getPosition());

			// dropping b on a swaps them; the wide panel cannot go into one column
			Assert.False(layout.canMoveLayoutableTo(wide, new Point(115, 5)));
			// (5,5) lies in cell 0,0, which a holds, so b and a swap and a takes b's old pixel
			// position 110,0.
			layout.moveLayoutableTo(b, new Point(5, 5));
			Assert.Equal("0,0", at(layout, b));
			Assert.Equal("0,1", at(layout, a));
			Assert.Equal(new Point(110, 0), a.getPosition());

			// fromXml builds a new config, and initialiseFromXml fills an existing one. The copy
			// keeps names, size, and each panel's order and cell.
			GridPanelLayoutConfig copy = GridPanelLayoutConfig.fromXml(config.toXml());
			Assert.Equal("desk", copy.Name);
			Assert.Equal(210, copy.Width);
			Assert.Equal(new[] { "b@0,0", "a@0,1", "wide@1,0" }, Array.ConvertAll(copy.GridPanels, p => p.Config.Name + "@" + p.Position.Row + "," + p.Position.Col));

			GridPanelLayoutConfig loaded = new GridPanelLayoutConfig();
			loaded.initialiseFromXml(config.toXml());
			Assert.Equal(3, loaded.GridPanels.Length);
			// Removing wide frees row 1, so another 100×100 panel fits again.
			Assert.True(layout.removeLayoutable(wide));
			Assert.True(layout.canAddLayoutable(new PanelConfig("c", 100, 100)));
		}
	}
}
