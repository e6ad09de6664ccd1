// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Line dash style.
    /// </summary>
    public enum ChartDashStyle
    {
        NotSet, Solid, Dash, Dot, DashDot, DashDotDot
    }
}
