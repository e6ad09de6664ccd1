// Stand-in for NSpring.Logging.Level of the NSpring logging library (not served by any registry).
// Written from the callers in this repository: named levels ordered by priority.
using System;
using System.Collections.Generic;

namespace NSpring.Logging {
    /// <summary>
    /// A named logging level. A logger writes an event when the event's priority is at least the
    /// priority of the logger's own level.
    /// </summary>
    public sealed class Level {
        private static readonly Dictionary<string, Level> s_levels = new Dictionary<string, Level>(StringComparer.OrdinalIgnoreCase);

        public static readonly Level All = Register(int.MinValue, "All");
        public static readonly Level Verbose = Register(10, "Verbose");
        public static readonly Level Debug = Register(20, "Debug");
        public static readonly Level Config = Register(30, "Config");
        public static readonly Level Info = Register(40, "Info");
        public static readonly Level Warning = Register(50, "Warning");
        public static readonly Level Exception = Register(60, "Exception");
        public static readonly Level None = Register(int.MaxValue, "None");

        private readonly int priority;
        private readonly string name;

        private Level(int priority, string name) {
            this.priority = priority;
            this.name = name;
        }

        public string Name {
            get { return name; }
        }

        public int Priority {
            get { return priority; }
        }

        /// <summary>
        /// The level registered under the name (case is ignored), or null when there is none.
        /// </summary>
        public static Level GetLevel(string name) {
            if (name == null) {
                return null;
            }
            lock (s_levels) {
                Level level;
                return s_levels.TryGetValue(name.Trim(), out level) ? level : null;
            }
        }

        /// <summary>
        /// Creates and registers a level; an existing level of the same name and priority is returned.
        /// </summary>
        public static Level CreateLevel(int priority, string name) {
            if (name == null || name.Trim().Length == 0) {
                throw new ArgumentException("A level needs a name", "name");
            }
            lock (s_levels) {
                Level level;
                if (s_levels.TryGetValue(name.Trim(), out level) && level.priority == priority) {
                    return level;
                }
                return Register(priority, name.Trim());
            }
        }

        private static Level Register(int priority, string name) {
            Level level = new Level(priority, name);
            lock (s_levels) {
                s_levels[name] = level;
            }
            return level;
        }

        public override string ToString() {
            return name;
        }
    }
}
