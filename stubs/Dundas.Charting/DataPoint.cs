// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// One point of a series: its Y values and an optional axis label.
    /// </summary>
    public class DataPoint
    {
        private string m_axisLabel = "";

        public double[] YValues { get; set; }

        public string AxisLabel
        {
            get { return m_axisLabel; }
            set { m_axisLabel = value ?? ""; }
        }
    }
}
