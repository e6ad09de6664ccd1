// Stand-in for the market-data API server: one SOAP call as read from the request, and its answer.
using System.Xml;
using Sollavo.TalvelixApiCommon;

namespace TalvelixApiServer
{
    public class SoapCall
    {
        public string Method;
        /// <summary>
        /// The body's wrapper element; its children are the parameters.
        /// </summary>
        public XmlElement Request;
        public ApiSoapHeader Header;
        public string SessionId;
        public string RemoteAddress;

        public object Result;
        public bool IsVoid;
        /// <summary>
        /// Sent back as SOAP header (heartBeat only).
        /// </summary>
        public ApiSoapHeader ResponseHeader;
        /// <summary>
        /// A new session id to send as cookie.
        /// </summary>
        public string NewSessionId;
    }
}
