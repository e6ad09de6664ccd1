namespace Sollavo.Util
{
    /// <summary>
    /// Constants shared by the libraries built on Sollavo.Util.
    /// </summary>
    public static class CoreConstants
    {
        /// <summary>
        /// Exception type codes carried in the SOAP fault detail (ExceptionType attribute).
        /// The numbers are those of Sollavo.TalvelixApiCommon.Exceptions.ApiExceptionTypes.
        /// </summary>
        public enum APIException_ExceptionType
        {
            ApiExceptionUnknown = 0,
            ApiExceptionLoginExpired = 1,
            ApiExceptionGeneralUser = 2,
            ApiExceptionGeneralSystem = 3,
            ApiExceptionLimitExceeded = 4,
            ApiExceptionNoPermission = 5,
            ApiExceptionCannotAuthenticate = 6,
            ApiExceptionIncompatibleVersion = 7,
            ApiExceptionRestrictedIpAccess = 8,
            ApiExceptionEmulation = 9,
            APIExceptionPasswordExpired = 10
        }
    }
}
