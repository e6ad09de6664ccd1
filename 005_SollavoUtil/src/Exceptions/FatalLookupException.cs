using System;
using System.Runtime.Serialization;

namespace Sollavo.Util.Exceptions
{
    /// <summary>
    /// Used when the entire application cant function without this exception.
    /// </summary>
    [Serializable]
    public class FatalLookupException : Exception
    {
        public FatalLookupException() {}

        public FatalLookupException(string message) : base(message) { }

        public FatalLookupException(string message, Exception innerException) : base(message, innerException) {}

        /// <summary>
        /// Rebuilds the exception from serialized data; the runtime needs this constructor to cross
        /// application-domain or remoting boundaries.
        /// </summary>
        protected FatalLookupException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
