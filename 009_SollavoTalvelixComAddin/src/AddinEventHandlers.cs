/*
 * Declares a delegate signature taking a sender object and plain EventArgs.
 */
namespace Sollavo.TalvelixComAddin
{
    public delegate void AddinEventHandler(object sender, System.EventArgs e);
}
