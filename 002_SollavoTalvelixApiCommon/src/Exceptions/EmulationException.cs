/*
 * An ApiException whose ExceptionType is always the emulation code from CoreConstants.
 */
namespace Sollavo.TalvelixApiCommon.Exceptions
{
    public class EmulationException : ApiException
    {
        public EmulationException(string message) : base( message, (int)Sollavo.Util.CoreConstants.APIException_ExceptionType.ApiExceptionEmulation )
        {
            
        }
    }
}
