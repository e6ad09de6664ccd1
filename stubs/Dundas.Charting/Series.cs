// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Drawing;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// A named data series drawn in the chart area it names (default "Default").
    /// </summary>
    public class Series : ChartNamedElement
    {
        private readonly DataPointCollection m_points = new DataPointCollection();
        private string m_legendText = "";
        private string m_chartArea = "Default";

        public Series()
        {
            Color = Color.Empty;
            Type = SeriesChartType.Line;
            BorderStyle = ChartDashStyle.Solid;
            BorderWidth = 1;
            MarkerStyle = MarkerStyle.None;
            MarkerSize = 5;
        }

        public Color Color { get; set; }

        public string LegendText
        {
            get { return m_legendText; }
            set { m_legendText = value ?? ""; }
        }

        public string ChartArea
        {
            get { return m_chartArea; }
            set { m_chartArea = value ?? ""; }
        }

        public AxisType XAxisType { get; set; }

        public AxisType YAxisType { get; set; }

        public ChartValueTypes XValueType { get; set; }

        public bool XValueIndexed { get; set; }

        public DataPointCollection Points
        {
            get { return m_points; }
        }

        public SeriesChartType Type { get; set; }

        public ChartDashStyle BorderStyle { get; set; }

        public int BorderWidth { get; set; }

        public MarkerStyle MarkerStyle { get; set; }

        public int MarkerSize { get; set; }
    }
}
