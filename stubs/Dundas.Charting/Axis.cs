// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Drawing;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// One axis of a chart area.
    /// </summary>
    public class Axis
    {
        private string m_title = "";
        private readonly LabelStyle m_labelStyle = new LabelStyle();
        private readonly Grid m_majorGrid = new Grid();
        private readonly Grid m_minorGrid = new Grid();
        private readonly AxisScaleView m_view = new AxisScaleView();

        public Axis()
        {
            LineColor = Color.Black;
            TitleColor = Color.Black;
            StartFromZero = true;
            m_minorGrid.Enabled = false;
        }

        public string Title
        {
            get { return m_title; }
            set { m_title = value ?? ""; }
        }

        public Font TitleFont { get; set; }

        public Color TitleColor { get; set; }

        public Color LineColor { get; set; }

        public bool StartFromZero { get; set; }

        public LabelStyle LabelStyle
        {
            get { return m_labelStyle; }
        }

        public Grid MajorGrid
        {
            get { return m_majorGrid; }
        }

        public Grid MinorGrid
        {
            get { return m_minorGrid; }
        }

        public AxisScaleView View
        {
            get { return m_view; }
        }
    }
}
