/*
 * Exception for failed authentication, carrying code CANNOT_AUTHENTICATE (6) by default. The
 * two-argument constructor lets a caller send another code, which then comes back from SOAP as
 * whatever type that code maps to.
 */
using System;

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class AuthenticationException : ApiException
    {
        public AuthenticationException() : this("Incorrect login details supplied")
        {
        }
        public AuthenticationException(String message) : base(message, ApiExceptionTypes.CANNOT_AUTHENTICATE)
        { }

        public AuthenticationException(String message, Int32 exceptionCode) : base(message, exceptionCode)
        { }
    }
}
