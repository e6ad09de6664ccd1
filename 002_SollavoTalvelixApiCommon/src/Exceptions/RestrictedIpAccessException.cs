/*
 * Exception carrying code RESTRICTED_IP_ACCESS (8), with a fixed default message about access
 * location when none is given.
 */
using System;

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class RestrictedIpAccessException : ApiException
    {
        public RestrictedIpAccessException() : 
            this("You are not entitled to access the system from your current location")
        {
        }

        public RestrictedIpAccessException(String message) : base(message, ApiExceptionTypes.RESTRICTED_IP_ACCESS)
        {
        }
    }
}
