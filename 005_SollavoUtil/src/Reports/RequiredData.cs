namespace Sollavo.Util.Reports
{
	/// <summary>
	/// What a report needs from its page before it can show.
	/// </summary>
	public enum RequiredData
	{
		Instrument
	}
}
