using System;

namespace Sollavo.Util.Web.AutoProxy
{
    /// <summary>
    /// Raised by AutoProxy for any failed proxy lookup. The message carries the Win32 error code
    /// and its text.
    /// </summary>
    public class AutoProxyException : System.Exception
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="message"></param>
        public AutoProxyException(string message) : base(message)
        { }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public AutoProxyException(String message, Exception innerException) : base(message, innerException)
        { }
    }
}
