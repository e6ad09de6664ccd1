// Stand-in for NSpring.Logging.Event of the NSpring logging library (not served by any registry).
using System;

namespace NSpring.Logging {
    /// <summary>
    /// One logged occurrence: when, at which level, in which category, with which text or exception.
    /// </summary>
    public sealed class Event {
        private readonly DateTime timestamp;
        private readonly Level level;
        private readonly string message;
        private readonly string category;
        private readonly Exception exception;

        public Event(Level level, string message, string category, Exception exception) {
            this.timestamp = DateTime.Now;
            this.level = level;
            this.message = message;
            this.category = category;
            this.exception = exception;
        }

        public DateTime Timestamp {
            get { return timestamp; }
        }

        public Level Level {
            get { return level; }
        }

        public string Message {
            get { return message; }
        }

        public string Category {
            get { return category; }
        }

        public Exception Exception {
            get { return exception; }
        }
    }
}
