// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Drawing;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Major or minor grid lines of an axis.
    /// </summary>
    public class Grid
    {
        public Grid()
        {
            Enabled = true;
            Interval = double.NaN;
            LineColor = Color.Black;
            LineStyle = ChartDashStyle.Solid;
            LineWidth = 1;
        }

        public bool Enabled { get; set; }

        public double Interval { get; set; }

        public Color LineColor { get; set; }

        public ChartDashStyle LineStyle { get; set; }

        public int LineWidth { get; set; }
    }
}
