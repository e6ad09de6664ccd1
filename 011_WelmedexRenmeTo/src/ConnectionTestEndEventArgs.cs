/*
 * An EventArgs subclass that holds one message string, set by the constructor and replaceable
 * afterwards through a public setter.
 */
namespace Welmedex.RenmeTo
{
    using System;

    public class ConnectionTestEndEventArgs : EventArgs
    {
        public ConnectionTestEndEventArgs(string message)
        {
            this.Message = message;
        }

        public string Message { get; set; }
    }
}
