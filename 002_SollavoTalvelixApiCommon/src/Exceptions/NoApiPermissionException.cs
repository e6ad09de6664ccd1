/*
 * Exception carrying code NO_PERMISSION (5), with a fixed default message when none is given.
 */
using System;

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class NoApiPermissionException : ApiException
    {
        public NoApiPermissionException()
            : this("You do not have permission to access the Caldera Toolkit")
        {
        }

        public NoApiPermissionException(String message)
            : base(message, ApiExceptionTypes.NO_PERMISSION)
        {
        }
    }
}
