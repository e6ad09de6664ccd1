// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Drawing;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// A plotting area with its four axes; series name it by ChartArea.
    /// </summary>
    public class ChartArea : ChartNamedElement
    {
        private readonly Axis m_axisX = new Axis();
        private readonly Axis m_axisX2 = new Axis();
        private readonly Axis m_axisY = new Axis();
        private readonly Axis m_axisY2 = new Axis();
        private readonly Cursor m_cursorX = new Cursor();
        private readonly Cursor m_cursorY = new Cursor();

        public ChartArea()
        {
            BackColor = Color.Empty;
            BorderColor = Color.Black;
            BorderStyle = ChartDashStyle.NotSet;
            BorderWidth = 1;
            ShadowColor = Color.FromArgb(128, 0, 0, 0);
            BackImage = "";
        }

        public Axis AxisX { get { return m_axisX; } }

        public Axis AxisX2 { get { return m_axisX2; } }

        public Axis AxisY { get { return m_axisY; } }

        public Axis AxisY2 { get { return m_axisY2; } }

        public Cursor CursorX { get { return m_cursorX; } }

        public Cursor CursorY { get { return m_cursorY; } }

        public Color ShadowColor { get; set; }

        public int ShadowOffset { get; set; }

        public string BackImage { get; set; }

        public ChartImageAlign BackImageAlign { get; set; }

        public ChartImageWrapMode BackImageMode { get; set; }

        public Color BorderColor { get; set; }

        public ChartDashStyle BorderStyle { get; set; }

        public int BorderWidth { get; set; }

        public Color BackColor { get; set; }

        public GradientType BackGradientType { get; set; }

        public Color BackGradientEndColor { get; set; }
    }
}
