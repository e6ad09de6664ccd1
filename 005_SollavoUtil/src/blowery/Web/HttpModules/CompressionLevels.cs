namespace blowery.Web.HttpModules
{
	/// <summary>
	/// How hard the filters compress: High is the best compression, Low the fastest.
	/// </summary>
	public enum CompressionLevels
	{
		High,
		Normal,
		Low
	}
}
