using System;

namespace Sollavo.Util.Charts
{
	/// <summary>
	/// Which axes of a chart area the user may zoom with the cursor.
	/// </summary>
	public enum ChartZoomType
	{
		Both,
		XAxis,
		YAxis,
		None
	}
}
