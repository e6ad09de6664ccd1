/*
 * Exception raised for faults in the environment configuration, such as an unknown variable block,
 * a missing identification file or a self-referencing variable; each constructor only passes its
 * arguments on to Exception.
 */
using System;

namespace Sollavo.Util.Configuration.DataModel
{
    public class EnvironmentConfigException : Exception
    {
        public EnvironmentConfigException()
        {
        }

        public EnvironmentConfigException(string message)
            : base(message)
        {
        }

        public EnvironmentConfigException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public EnvironmentConfigException(System.Runtime.Serialization.SerializationInfo info,
           System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
