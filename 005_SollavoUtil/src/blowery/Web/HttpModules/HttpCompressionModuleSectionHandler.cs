using System.Configuration;
using System.Xml;

namespace blowery.Web.HttpModules
{
	/// <summary>
	/// Creates an HttpCompressionModuleSettings instance with the configuration XML Node passed.
	/// </summary>
	/// <remarks>See <a href="http://www.dotnetjunkies.com/articles/f5d45672-91e3-40d9-92e5-655b2bc0f7ca.dcik">Writing Custom Configuration Handlers</a></remarks>
	/// <seealso cref="HttpCompressionModuleSettings">HttpCompressionModuleSettings</seealso>
	/// <seealso cref="IConfigurationSectionHandler">IConfigurationSectionHandler</seealso>
	internal class HttpCompressionModuleSectionHandler : IConfigurationSectionHandler
	{
        #region IConfigurationSectionHandler Members

        /// <summary>
        /// Only configSection is used. The XML node goes straight to HttpCompressionModuleSettings.
        /// </summary>
        object IConfigurationSectionHandler.Create(
			object parent,
			object configContext,
			XmlNode configSection
			)
		{
			return new HttpCompressionModuleSettings(configSection);
		}
        #endregion
    }
}
