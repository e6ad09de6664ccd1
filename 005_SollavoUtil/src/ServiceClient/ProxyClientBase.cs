/*
 * Base class for SOAP web-service proxies. The constructor builds the endpoint URL by appending
 * the service query to the configuration's internal URL, and raises the call timeout to 240
 * seconds.
 */
using System.Web.Services;
using System.Web.Services.Protocols;

using Sollavo.Util.Configuration;

namespace Sollavo.Util.ServiceClient
{
	/// <summary>
	/// ProxyClientBase.
	/// </summary>
	public class ProxyClientBase :System.Web.Services.Protocols.SoapHttpClientProtocol 
	{
        private string m_serviceQuery;

		public ProxyClientBase(UrlConfig config, string serviceQuery )
		{
            m_serviceQuery = serviceQuery;

            this.Url = getServiceUrl(config);

            //This is done to override the default of 100 seconds
            this.Timeout = 240000;
		}

        private string getServiceUrl(UrlConfig config)
        {
            string url = config.UrlInternal;
            // This is plain concatenation, so no separator is added between the internal URL and
            // the query.
            url += m_serviceQuery;

            return url;
        }
	}
}
