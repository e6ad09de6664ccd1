/*
 * Base exception that carries a numeric type code with its message; subclasses set the code
 * through the protected constructor.
 */
using System;
using Sollavo.Util; 

namespace Sollavo.TalvelixApiCommon.Exceptions
{
    /********************************************************************************************
    * Most of these actually map to values from the CoreConstants.APIException_ExceptionType
    * **************************************************************************************** */
    public class ApiException : Exception
    {
        private int m_exceptionType;

        /// <summary>
        /// This constructor leaves ExceptionType at 0.
        /// </summary>
        public ApiException(string message) : base(message)
        {
            
        }
        
        /// <summary>
        /// The code is returned unchanged by ExceptionType.
        /// </summary>
        protected ApiException( string userMessage, int exceptionType )
            : base( userMessage )
        {
            m_exceptionType = exceptionType;
        }

        public int ExceptionType
        {
            get { return m_exceptionType; }
        }
    }
}
