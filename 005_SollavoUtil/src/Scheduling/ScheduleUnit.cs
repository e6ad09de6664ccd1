using System;

namespace Sollavo.Util.Scheduling
{
	/// <summary>
	/// The unit a frequency pattern counts its period in.
	/// </summary>
	public enum ScheduleUnit
	{
		Days,
		Weeks,
		Months,
		Years
	}
}
