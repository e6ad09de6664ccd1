/*
 * An ApiException whose ExceptionType is always the password-expired code from CoreConstants.
 */
using Sollavo.Util; 

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class PasswordExpiredException : ApiException
    {
        public PasswordExpiredException(string message) : base( message, (int)CoreConstants.APIException_ExceptionType.APIExceptionPasswordExpired )
        {
        }
    }
}
