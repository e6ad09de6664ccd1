/*
 * Carries API exceptions across a SOAP boundary in both directions. The server side puts an
 * exception's message and its numeric ApiExceptionTypes code into attributes on a SOAP detail
 * element, then throws a SoapException. The client side reads those attributes back from a caught
 * SoapException and rethrows the matching ApiException subclass. Each public method ends by
 * throwing and never returns normally.
 */
using System;
using System.Linq;
using System.Web.Services.Protocols;
using System.Xml;

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class ApiExceptionFactory
    {
        private const String URI = "http://www.caldera.example";
        
        private const String USER_MESSAGE = "UserMessage";
        private const String EXCEPTION_TYPE = "ExceptionType";

        private static XmlNode buildNode(String userMessage, int exceptionType)
        {
            // Builds the standard SOAP detail element in a throwaway XmlDocument. Its UserMessage
            // and ExceptionType attributes are the ones throwExceptionFromSoap reads back.
            XmlDocument document = new XmlDocument();
            XmlNode node = document.CreateNode(XmlNodeType.Element,
                SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);

            XmlAttribute attribute = document.CreateAttribute(USER_MESSAGE);
            attribute.Value = userMessage;
            node.Attributes.Append(attribute);

            attribute = document.CreateAttribute(EXCEPTION_TYPE);
            attribute.Value = exceptionType.ToString();
            node.Attributes.Append(attribute);

            return node;
        }

        public static void throwExceptionToSoap(Exception ex)
        {
            // Exceptions that are not ApiExceptions travel as code 0 (UNKNOWN) and come back as a
            // plain ApiException.
            int exceptionType = 0;
            
            ApiException apiException = ex as ApiException;
            if (apiException != null)
            {
                exceptionType = apiException.ExceptionType;
            }

            throw new SoapException(ex.Message, SoapException.ServerFaultCode, URI, buildNode(ex.Message, exceptionType));
        }

        public static void throwExceptionToSoap(String userMessage)
        {
            // A message-only fault always carries code 0.
            throw new SoapException(userMessage, SoapException.ServerFaultCode, URI, buildNode(userMessage, 0));
        }

        public static void throwExceptionFromSoap(SoapException soapException)
        {
            XmlNode exceptionDetails = soapException.Detail;
            String message = soapException.Message;
            Int32 exceptionType = 0;
            XmlAttribute att = exceptionDetails.Attributes[USER_MESSAGE];

            // A UserMessage attribute, when present, is preferred over the SOAP exception's own
            // message.
            if (att != null)
            {
                message = att.Value;
            }

            att = exceptionDetails.Attributes[EXCEPTION_TYPE];
            if (att != null)
            {
                // A missing or unparsable ExceptionType leaves the code at 0, because TryParse
                // sets its out value to 0 on failure.
                Int32.TryParse(att.Value, out exceptionType);
            }

            Exception e = null;

            // Codes 1, 4, 5, 6, 7, 8 and 9 map to their own exception types. Codes 0, 2, 3, 10 and
            // any other value become a plain ApiException with the message.
            switch (exceptionType)
            {
                case ApiExceptionTypes.LOGIN_EXPIRED:
                    e = new LoginExpiredException(message);
                    break;
                case ApiExceptionTypes.LIMIT_EXCEEDED:
                    e = new LimitExceededException(message);
                    break;
                case ApiExceptionTypes.NO_PERMISSION:
                    e = new NoApiPermissionException(message);
                    break;
                case ApiExceptionTypes.CANNOT_AUTHENTICATE:
                    e = new AuthenticationException(message);
                    break;
                case ApiExceptionTypes.INCOMPATIBLE_VERSION:
                    e = new IncompatibleVersionException(message);
                    break;
                case ApiExceptionTypes.RESTRICTED_IP_ACCESS:
                    e = new RestrictedIpAccessException(message);
                    break;
                case ApiExceptionTypes.EMULATION:
                    e = new EmulationException(message);
                    break;
                default:
                    e = new ApiException(message);
                    break;
            }

            throw e;
        }
    }
}
