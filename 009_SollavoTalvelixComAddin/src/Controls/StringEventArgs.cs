using System;

namespace Sollavo.TalvelixComAddin.Controls
{
    /// <summary>
    /// An event carrying one string, e.g. the cell reference picked with a ReferenceButton.
    /// </summary>
    public class StringEventArgs : EventArgs
    {
        public StringEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
