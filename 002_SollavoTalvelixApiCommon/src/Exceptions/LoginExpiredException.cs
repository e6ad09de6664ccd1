/*
 * Exception carrying code LOGIN_EXPIRED (1) together with the given message.
 */
using System;

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class LoginExpiredException : ApiException
    {
        public LoginExpiredException(String message) : base(message, ApiExceptionTypes.LOGIN_EXPIRED)
        {
        }
    }
}
