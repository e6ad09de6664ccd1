// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Quality of text anti-aliasing.
    /// </summary>
    public enum TextAntiAliasingQuality
    {
        High
    }
}
