/*
 * Static logging entry point. The log overloads pass their arguments to whatever IBaseLog is
 * assigned to Log and do nothing while Log is null. The debug method writes through a
 * console-backed SystemDebugLogger that the static constructor builds before any member is used.
 * Nothing here assigns Log, so callers must set it themselves.
 */
using System;
using System.Diagnostics;
using NSpring.Logging;
using NSpring.Logging.EventFormatters;

namespace Sollavo.Util.Logging
{
    public class LogHelper
    {
        private LogHelper()
        {
        }

        static LogHelper()
        {
            initialiseSystemLogger();
        }

        public static void log( string message, string category, LogLevel level )
        {
            if ( Log != null ) {
                Log.log( message, category, level );
            }
        }

        public static void log( string message, LogLevel level )
        {
            if ( Log != null ) {
                Log.log( message, level );
            }
        }

        public static void log( Exception e )
        {
            if ( Log != null ) {
                Log.log( e );
            }
        }

        /// <summary>
        /// Calls to debug, including the evaluation of their arguments, are removed from builds
        /// compiled without the DEBUG symbol.
        /// </summary>
        [Conditional( "DEBUG" )]
        public static void debug( string message, string category )
        {
            if ( DebugLogger != null ) {
                DebugLogger.Log( Level.Debug, message, category );
            }
        }

        public static IBaseLog Log { get; set; }

        static NSpring.Logging.Logger DebugLogger
        {
            get
            {
                return s_logger;
            }
        }

        private static void initialiseSystemLogger()
        {
            // Because of the null check, a second call keeps the existing logger and does not
            // build or reopen another.
            if ( s_logger == null ) {
                // Log output to console.
                TextWriterTraceListener listener = new TextWriterTraceListener( Console.Out );
                // The listener joins the process-wide Debug listeners, so this logger's lines and
                // any other Debug output also reach the console.
                s_logger = new SystemDebugLogger( listener );
                s_logger.EventFormatter = new PatternEventFormatter( "{timestamp} [{levelName:case=upper}] {message}" );
                // This overrides the buffering that the SystemDebugLogger constructor turns on, so
                // each debug line is written at once instead of waiting for a flush.
                s_logger.IsBufferingEnabled = false;
                s_logger.Open();
            }
        }
        static private NSpring.Logging.Logger s_logger;
    }
}
