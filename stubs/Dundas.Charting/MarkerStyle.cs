// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Marker drawn at each point of a series.
    /// </summary>
    public enum MarkerStyle
    {
        None, Circle, Square, Diamond, Cross
    }
}
