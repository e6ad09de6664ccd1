/*
 * Declares the ways outgoing SMTP mail can be delivered and the signature for handlers of
 * asynchronous send completion.
 */
namespace Mono.Mailing
{
    public enum SmtpDeliveryMethod
    {
        Network,
        SpecifiedPickupDirectory,
        PickupDirectoryFromIis
    }

    public delegate void SendCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
