/*
 * Event data for the start case: one message string, taken by the constructor and writable again
 * later through its property.
 */
namespace Welmedex.RenmeTo
{
    using System;

    public class ConnectionTestStartEventArgs : EventArgs
    {
        public ConnectionTestStartEventArgs(string message)
        {
            this.Message = message;
        }

        public string Message { get; set; }
    }
}
