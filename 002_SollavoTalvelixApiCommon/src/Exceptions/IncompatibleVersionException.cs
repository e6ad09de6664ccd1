/*
 * Exception carrying code INCOMPATIBLE_VERSION (7), with a fixed default message when none is
 * given.
 */
using System;

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class IncompatibleVersionException : ApiException
    {
        public IncompatibleVersionException()
            : this("Caldera Toolkit version is out of date")
        {
        }

        public IncompatibleVersionException(String message)
            : base(message, ApiExceptionTypes.INCOMPATIBLE_VERSION)
        {
        }
    }
}
