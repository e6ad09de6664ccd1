// Stand-in for NSpring.Logging.Loggers.WindowsEventLogger of the NSpring logging library (not served
// by any registry): writes through System.Diagnostics.EventLog (under Mono the store chosen by
// MONO_EVENTLOG_TYPE; by default entries are discarded there).
using System;
using System.Diagnostics;

namespace NSpring.Logging.Loggers {
    /// <summary>
    /// Writes each event as an entry of the given event source (log "Application" by default);
    /// Exception-level and higher events are errors, Warning-level ones warnings.
    /// </summary>
    public class WindowsEventLogger : Logger {
        private const int MaxEntryLength = 31000;

        private readonly string source;
        private readonly string logName;
        private EventLog eventLog;

        public WindowsEventLogger(string source) : this(source, "Application") { }

        public WindowsEventLogger(string source, string logName) {
            this.source = source;
            this.logName = logName;
        }

        protected override void OnOpen() {
            try {
                if (!EventLog.SourceExists(source)) {
                    EventLog.CreateEventSource(source, logName);
                }
            } catch (Exception) {
                // Creating a source needs rights the process may lack; WriteEntry still tries.
            }
            eventLog = new EventLog(logName);
            eventLog.Source = source;
        }

        protected override void OnClose() {
            if (eventLog != null) {
                eventLog.Dispose();
                eventLog = null;
            }
        }

        protected override void Write(Event _event) {
            if (eventLog == null) {
                return;
            }
            string text = Format(_event);
            if (text.Length > MaxEntryLength) {
                text = text.Substring(0, MaxEntryLength);
            }
            EventLogEntryType type = EventLogEntryType.Information;
            if (_event.Level.Priority >= Level.Exception.Priority) {
                type = EventLogEntryType.Error;
            } else if (_event.Level.Priority >= Level.Warning.Priority) {
                type = EventLogEntryType.Warning;
            }
            eventLog.WriteEntry(text, type);
        }
    }
}
