/*
 * An NSpring Logger that formats each event and writes it with System.Diagnostics.Debug.WriteLine.
 * The event's own category is passed as the Debug category, or DefaultCategory when the event has
 * none. By default only the message text is formatted and events are buffered, and a caller such
 * as LogHelper can change both after construction.
 */
using System.Diagnostics;
using NSpring.Logging;
using NSpring.Logging.EventFormatters;

namespace Sollavo.Util.Logging
{
    public sealed class SystemDebugLogger : NSpring.Logging.Logger
    {
        public SystemDebugLogger( TraceListener listener = null )
        {
            eventFormatter = new PatternEventFormatter( "{message}" );

            // Debug.AutoFlush is process-wide, so building this logger turns it off for all Debug
            // output, not just for this logger.
            Debug.AutoFlush = false;
            IsBufferingEnabled = true;
            AutoFlushInterval = 10000;

            // Each construction that passes a listener adds it to the shared Debug.Listeners
            // collection, and nothing here removes it.
            if ( listener != null ) {
                Debug.Listeners.Add( listener );
            }
        }

        public string DefaultCategory
        {
            get
            {
                return defaultCategory;
            }
            set
            {
                // Values are trimmed and a blank result is stored as null. For example, "  Import
                // " becomes "Import" and "   " becomes null, so events without a category are then
                // written with no category.
                if ( value != null ) {
                    value = value.Trim();
                    if ( value.Equals( "" ) ) {
                        value = null;
                    }
                    this.defaultCategory = value;
                } else {
                    this.defaultCategory = null;
                }
            }
        }

        /// <summary>
        /// Both Write overrides write each event, formatted, to Debug under the event's category,
        /// else the default category.
        /// </summary>
        protected override void Write( Event _event )
        {
            if ( _event.Category != null ) {
                Debug.WriteLine( eventFormatter.Format( _event ), _event.Category );
            } else {
                string category = defaultCategory;
                Debug.WriteLine( eventFormatter.Format( _event ), category );
            }
        }

        protected override void Write( Event[] events, int length )
        {
            Event _event;

            // Only the first length entries of events are written. Branching on defaultCategory
            // once just avoids the fallback test inside the loop, and the output matches
            // Write(Event) for each event.
            if ( defaultCategory == null ) {
                for ( int i = 0; i < length; i++ ) {
                    _event = events[i];
                    string category = _event.Category;
                    Debug.WriteLine( eventFormatter.Format( _event ), category );
                }
            } else {
                for ( int i = 0; i < length; i++ ) {
                    _event = events[i];
                    string category = _event.Category;
                    Debug.WriteLine( eventFormatter.Format( _event ), category ?? defaultCategory );
                }
            }
        }

        private string defaultCategory = null;
    }
}
