// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// How a series is drawn.
    /// </summary>
    public enum SeriesChartType
    {
        Line, Spline, StepLine, Column, Bar, Area, Point, Bubble, Pie, Stock
    }
}
