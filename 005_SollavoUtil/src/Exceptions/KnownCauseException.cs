/*
 * Exception type offering the standard constructors, including a protected one for serialization.
 * It carries no data of its own, so GetObjectData only forwards to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Sollavo.Util.Exceptions
{
    [Serializable]
    public class KnownCauseException : Exception
    {
        public KnownCauseException()
            : base()
        { }

        /// <summary>
        /// Called when a serialized instance is rebuilt from its stored data.
        /// </summary>
        protected KnownCauseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public KnownCauseException(String message)
            : base(message)
        { }

        public KnownCauseException(String message, Exception innerException)
            : base(message, innerException)
        { }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
