/*
 * Contract for a set of ILayoutable objects: members add, remove and list them, and layout places
 * them using each object's preferred size.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Sollavo.Util.Layout
{
	/// <summary>
	/// Places a set of layoutable objects.
	/// </summary>
	public interface ILayout
	{
		void layout();

		void addLayoutable(ILayoutable layoutable);

		bool removeLayoutable(ILayoutable layoutable);

		bool canAddLayoutable(ILayoutable layoutable);

		ICollection getLayoutableObjects();

		void invalidateLayout();

		void removeAllLayoutable();

		Size getPreferredLayoutableSize(ILayoutable layoutable);
	}
}
