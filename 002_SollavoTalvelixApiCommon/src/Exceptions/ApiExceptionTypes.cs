/*
 * Numeric codes sent in the ExceptionType attribute of SOAP fault details and mapped back to
 * exception classes by ApiExceptionFactory. Both ends compare the numbers, so existing values must
 * not change.
 */
using System;

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class ApiExceptionTypes
    {
        public const Int32 UNKNOWN = 0;
        public const Int32 LOGIN_EXPIRED = 1;
        public const Int32 GENERAL_USER = 2;
        public const Int32 GENERAL_SYSTEM = 3;
        public const Int32 LIMIT_EXCEEDED = 4;
        public const Int32 NO_PERMISSION = 5;
        public const Int32 CANNOT_AUTHENTICATE = 6;
        public const Int32 INCOMPATIBLE_VERSION = 7;
        public const Int32 RESTRICTED_IP_ACCESS = 8;
        public const Int32 EMULATION = 9;
        public const Int32 EXPIRED_PASSWORD = 10;
    }
}
