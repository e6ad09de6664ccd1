using System.Xml;

namespace blowery.Web.HttpModules
{
	/// <summary>
	/// The compression module's settings, created from its web.config section; nothing here reads them.
	/// </summary>
	public class HttpCompressionModuleSettings
	{
		public HttpCompressionModuleSettings(XmlNode configSection)
		{
		}
	}
}
