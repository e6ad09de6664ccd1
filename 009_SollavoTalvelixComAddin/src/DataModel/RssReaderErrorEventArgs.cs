using System;

namespace Sollavo.TalvelixComAddin.DataModel
{
    /// <summary>
    /// The error met while a feed was retrieved.
    /// </summary>
    public class RssReaderErrorEventArgs : EventArgs
    {
        public RssReaderErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
