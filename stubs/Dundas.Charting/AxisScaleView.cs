// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// The zoomed view of an axis: the smallest size the user may zoom to.
    /// </summary>
    public class AxisScaleView
    {
        public AxisScaleView()
        {
            MinSize = double.NaN;
            MinSizeType = DateTimeIntervalType.Auto;
        }

        public double MinSize { get; set; }

        public DateTimeIntervalType MinSizeType { get; set; }
    }
}
