// Stand-in for NSpring.Logging.Logger of the NSpring logging library (not served by any registry).
// Written from the callers in this repository: level filter, optional buffering flushed on a timer,
// Open/Close, formatted output through the subclass's Write.
using System;
using System.Collections.Generic;
using System.Threading;
using NSpring.Logging.EventFormatters;
using NSpring.Logging.Loggers;

namespace NSpring.Logging {
    /// <summary>
    /// Base of all loggers. Events below Level are dropped, as is anything logged while the logger is
    /// not open. With buffering on, events are kept and handed to Write(Event[], int) every
    /// AutoFlushInterval milliseconds and on Flush/Close; otherwise each goes to Write(Event) at once.
    /// </summary>
    public abstract class Logger {
        public const string DefaultPattern = "{timestamp} [{levelName:case=upper}] {message}";

        protected EventFormatter eventFormatter = new PatternEventFormatter(DefaultPattern);

        private readonly object writeLock = new object();
        private readonly List<Event> buffer = new List<Event>();
        private Level level = Level.All;
        private bool isOpen;
        private bool isBufferingEnabled;
        private int autoFlushInterval = 1000;
        private Timer flushTimer;

        protected Logger() { }

        public static WindowsEventLogger CreateWindowsEventLogger(string source) {
            return new WindowsEventLogger(source);
        }

        public EventFormatter EventFormatter {
            get { return eventFormatter; }
            set { eventFormatter = value ?? new PatternEventFormatter(DefaultPattern); }
        }

        public Level Level {
            get { return level; }
            set { level = value ?? Level.All; }
        }

        public bool IsOpen {
            get { return isOpen; }
        }

        public bool IsBufferingEnabled {
            get { return isBufferingEnabled; }
            set {
                isBufferingEnabled = value;
                if (!value) {
                    Flush();
                }
            }
        }

        /// <summary>Milliseconds between flushes of the buffer (0: only on Flush/Close).</summary>
        public int AutoFlushInterval {
            get { return autoFlushInterval; }
            set {
                autoFlushInterval = Math.Max(0, value);
                lock (writeLock) {
                    if (flushTimer != null) {
                        flushTimer.Change(Period, Period);
                    }
                }
            }
        }

        private int Period {
            get { return autoFlushInterval > 0 ? autoFlushInterval : Timeout.Infinite; }
        }

        public void Open() {
            lock (writeLock) {
                if (isOpen) {
                    return;
                }
                try {
                    OnOpen();
                } catch (Exception) {
                    // Opening never fails the caller; a Write that then fails is the caller's to see.
                }
                flushTimer = new Timer(delegate { FlushQuietly(); }, null, Period, Period);
                isOpen = true;
            }
        }

        public void Close() {
            lock (writeLock) {
                if (!isOpen) {
                    return;
                }
                try {
                    Flush();
                } finally {
                    flushTimer.Dispose();
                    flushTimer = null;
                    isOpen = false;
                    OnClose();
                }
            }
        }

        /// <summary>Writes the buffered events, if any.</summary>
        public void Flush() {
            lock (writeLock) {
                if (buffer.Count == 0) {
                    return;
                }
                Event[] events = buffer.ToArray();
                buffer.Clear();
                Write(events, events.Length);
            }
        }

        public void Log(string message) {
            Log(Level.Info, message, null);
        }

        public void Log(Exception exception) {
            Log(Level.Exception, exception);
        }

        public void Log(Level level, string message) {
            Log(level, message, null);
        }

        public void Log(Level level, Exception exception) {
            Dispatch(new Event(level ?? Level.Exception, exception == null ? "" : exception.ToString(), null, exception));
        }

        public void Log(Level level, string message, string category) {
            Dispatch(new Event(level ?? Level.Info, message, category, null));
        }

        /// <summary>Filters an event by this logger's state and level, then buffers or writes it.</summary>
        protected internal void Dispatch(Event _event) {
            if (!isOpen || _event.Level.Priority < level.Priority) {
                return;
            }
            lock (writeLock) {
                if (isBufferingEnabled) {
                    buffer.Add(_event);
                } else {
                    Write(_event);
                }
            }
        }

        /// <summary>The event as text, by the current formatter.</summary>
        protected string Format(Event _event) {
            return eventFormatter.Format(_event);
        }

        protected abstract void Write(Event _event);

        protected virtual void Write(Event[] events, int length) {
            for (int i = 0; i < length; i++) {
                Write(events[i]);
            }
        }

        /// <summary>Acquires what the logger writes to; called by Open.</summary>
        protected virtual void OnOpen() { }

        /// <summary>Releases what the logger writes to; called by Close after the last flush.</summary>
        protected virtual void OnClose() { }

        private void FlushQuietly() {
            try {
                Flush();
            } catch (Exception) {
                // A failed timed flush must not end the process; the events are dropped.
            }
        }
    }
}
