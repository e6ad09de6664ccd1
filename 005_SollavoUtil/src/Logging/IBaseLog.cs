using System;

namespace Sollavo.Util.Logging
{
    /// <summary>
    /// The log that LogHelper hands its messages to once it is assigned.
    /// </summary>
    public interface IBaseLog
    {
        void log( string message, string category, LogLevel level );

        void log( string message, LogLevel level );

        void log( Exception e );
    }
}
