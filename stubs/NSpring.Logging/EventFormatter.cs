// Stand-in for NSpring.Logging.EventFormatter of the NSpring logging library (not served by any registry).
namespace NSpring.Logging {
    /// <summary>
    /// Turns an event into the text a logger writes.
    /// </summary>
    public abstract class EventFormatter {
        public abstract string Format(Event _event);
    }
}
