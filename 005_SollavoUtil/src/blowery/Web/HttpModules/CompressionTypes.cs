namespace blowery.Web.HttpModules
{
	/// <summary>
	/// The content encodings the module writes.
	/// </summary>
	public enum CompressionTypes
	{
		Deflate,
		GZip
	}
}
