// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a simple bitmap renderer for Chart.Save.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Alignment of a background image.
    /// </summary>
    public enum ChartImageAlign
    {
        TopLeft, Top, TopRight, Right, BottomRight, Bottom, BottomLeft, Left, Center
    }
}
