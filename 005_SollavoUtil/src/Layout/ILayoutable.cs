using System;
using System.Drawing;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// An object that a layout can place: it has a preferred size and a position.
	/// </summary>
	public interface ILayoutable
	{
		Size getPreferredSize();

		Point getPosition();

		void setPosition(Point position);

		bool Visible { get; set; }
	}
}
