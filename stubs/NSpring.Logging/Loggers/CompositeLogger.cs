// Stand-in for NSpring.Logging.Loggers.CompositeLogger of the NSpring logging library (not served by
// any registry).
using System.Collections.Generic;

namespace NSpring.Logging.Loggers {
    /// <summary>
    /// Hands every event that passes its own level on to each child, which applies its own level.
    /// Open and Close open and close the children.
    /// </summary>
    public class CompositeLogger : Logger {
        private readonly List<Logger> children = new List<Logger>();

        public CompositeLogger(params Logger[] children) {
            if (children != null) {
                foreach (Logger child in children) {
                    if (child != null) {
                        this.children.Add(child);
                    }
                }
            }
        }

        public Logger[] Children {
            get { return children.ToArray(); }
        }

        protected override void OnOpen() {
            foreach (Logger child in children) {
                child.Open();
            }
        }

        protected override void OnClose() {
            foreach (Logger child in children) {
                child.Close();
            }
        }

        protected override void Write(Event _event) {
            foreach (Logger child in children) {
                child.Dispatch(_event);
            }
        }
    }
}
