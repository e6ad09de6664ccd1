namespace Sollavo.TalvelixComAddin.DataModel
{
    /// <summary>
    /// Declares a delegate signature receiving a sender and RssReaderErrorEventArgs instance.
    /// </summary>
    public delegate void RssReaderErrorEventHandler(object sender, RssReaderErrorEventArgs e);
}
