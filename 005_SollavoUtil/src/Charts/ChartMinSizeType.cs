using System;

namespace Sollavo.Util.Charts
{
	/// <summary>
	/// Unit of the smallest zoomed view of an axis. ChartHelper maps each member by name to the
	/// chart's DateTimeIntervalType, so every name here must exist there.
	/// </summary>
	public enum ChartMinSizeType
	{
		Auto,
		Number,
		Years,
		Months,
		Weeks,
		Days,
		Hours,
		Minutes,
		Seconds
	}
}
