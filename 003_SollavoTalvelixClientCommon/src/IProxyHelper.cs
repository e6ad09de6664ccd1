/*
 * Exposes the proxy user name and domain; ProxyHelper implements it with its captured credentials.
 */
namespace Sollavo.TalvelixClientCommon
{
    public interface IProxyHelper
    {
        string ProxyUser { get; }
        string ProxyDomain { get; }
    }
}
