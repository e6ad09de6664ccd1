// Stand-in for NSpring.Logging.Loggers.CompositeLogger of the NSpring logging library (not served by
// any registry).
using System.Collections.Generic;

namespace NSpring.Logging.Loggers {
    /// <summary>
    /// Hands every event that passes its own level on to each child, which applies its own level.
    /// Nothing in this code creates one (Logging only looks for one), so it has no children.
    /// </summary>
    public class CompositeLogger : Logger {
        private readonly List<Logger> children = new List<Logger>();

        public Logger[] Children {
            get { return children.ToArray(); }
        }

        protected override void Write(Event _event) {
            foreach (Logger child in children) {
                child.Dispatch(_event);
            }
        }
    }
}
