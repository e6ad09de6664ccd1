// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a simple bitmap renderer for Chart.Save.
namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// One point of a series: an X value and one or more Y values, with an optional axis label.
    /// </summary>
    public class DataPoint
    {
        private string m_axisLabel = "";

        public DataPoint()
        {
            YValues = new double[1];
        }

        public DataPoint(double xValue, params double[] yValues)
        {
            XValue = xValue;
            YValues = (yValues != null && yValues.Length > 0) ? yValues : new double[1];
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        public string AxisLabel
        {
            get { return m_axisLabel; }
            set { m_axisLabel = value ?? ""; }
        }
    }
}
