/*
 * Extends ServiceException so that every instance is flagged client-friendly, and can carry a call
 * type and a string that the constructors name a JavaScript callback. The constructors that take
 * only a callback string set the type to javaScriptCall. Without a callback, Type stays none and
 * StringType stays null. StringType can still be set after construction.
 */
using System;
using System.Web;
using System.Runtime.Serialization;

namespace Sollavo.Util.Exceptions
{
    [Serializable]
    public class UserVisibleException : ServiceException
    {
        private string m_string;
        private UserVisibleExceptionType m_type = UserVisibleExceptionType.none;


        protected UserVisibleException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public UserVisibleException(string message)
            : base(message, true)
        {
        }

        public UserVisibleException(string message, Exception innerException)
            : base(message, innerException, true)
        {
        }

        public UserVisibleException(string message, Exception innerException, string jsCallBack)
            : this(message, innerException, UserVisibleExceptionType.javaScriptCall, jsCallBack) { }

        public UserVisibleException(string message, string jsCallBack)
            : this(message, UserVisibleExceptionType.javaScriptCall, jsCallBack) { }

        /// <summary>
        /// Chains through this(message), so no inner exception is kept. Type and string are set
        /// after the base envelope has been built.
        /// </summary>
        public UserVisibleException(string message, UserVisibleExceptionType typeOfCall, string jsCallBack) : this(message) 
        {
            m_type = typeOfCall;
            m_string = jsCallBack;
        }

        public UserVisibleException(string message, Exception innerException, UserVisibleExceptionType typeOfCall, string jsCallBack)
            : base(message, innerException, true) 
        {
            m_type = typeOfCall;
            m_string = jsCallBack;
        }

        public string StringType
        {
            get { return m_string; }
            set { m_string = value; }
        }

        public UserVisibleExceptionType Type
        {
            get { return m_type; }
        }
    }//class
}//namespace
