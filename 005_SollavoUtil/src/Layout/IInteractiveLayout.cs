using System;
using System.Drawing;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// A layout whose objects the user can move.
	/// </summary>
	public interface IInteractiveLayout : ILayout
	{
		bool canMoveLayoutableTo(ILayoutable layoutable, Point to);

		void moveLayoutableTo(ILayoutable layoutable, Point to);
	}
}
