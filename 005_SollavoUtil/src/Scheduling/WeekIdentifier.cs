using System;

namespace Sollavo.Util.Scheduling
{
	/// <summary>
	/// The week of the month a monthly schedule runs in.
	/// </summary>
	public enum WeekIdentifier
	{
		First,
		Second,
		Third,
		Fourth,
		Last
	}
}
