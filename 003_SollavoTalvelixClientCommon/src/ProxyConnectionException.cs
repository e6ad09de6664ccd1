using System;

namespace Sollavo.TalvelixClientCommon
{
    /// <summary>
    /// Thrown by ProxyHelper.InitialiseConnection when no proxy, failover address or the default
    /// proxy could reach the service, or when the connection failed with any other error.
    /// </summary>
    public class ProxyConnectionException : Exception
    {
        public ProxyConnectionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the message of the last connection error.
        /// </summary>
        public ProxyConnectionException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
