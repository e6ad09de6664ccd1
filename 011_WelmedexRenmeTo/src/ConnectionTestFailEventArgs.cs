/*
 * Same shape as the end variant: an EventArgs holding one message string, passed in at
 * construction and settable later.
 */
namespace Welmedex.RenmeTo
{
    using System;

    public class ConnectionTestFailEventArgs : EventArgs
    {
        public ConnectionTestFailEventArgs(string message)
        {
            this.Message = message;
        }

        public string Message { get; set; }
    }
}
