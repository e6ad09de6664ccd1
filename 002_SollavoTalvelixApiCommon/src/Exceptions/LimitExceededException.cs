/*
 * Exception carrying code LIMIT_EXCEEDED (4) together with the caller's message.
 */
using System;

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class LimitExceededException : ApiException
    {
        public LimitExceededException(String userMessage) : base(userMessage, ApiExceptionTypes.LIMIT_EXCEEDED)
        {
        }
    }
}
