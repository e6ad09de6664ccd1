// Stand-in for Add-in Express (plain stand-in written from the calls of the Excel add-in, 009): not the real library.
namespace AddinExpress.MSO
{
    using System;

    /// <summary>Arguments of the alert an XLL module may suppress.</summary>
    public class ADXBeforeDisplayEventArgs : EventArgs
    {
        public string Text { get; }

        public bool Handled { get; set; }
    }
}
