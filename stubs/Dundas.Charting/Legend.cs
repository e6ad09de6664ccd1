// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Drawing;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// A chart legend listing the series by their LegendText (or Name).
    /// </summary>
    public class Legend : ChartNamedElement
    {
        public Legend()
        {
            Enabled = true;
            FontColor = Color.Black;
            BackColor = Color.Empty;
        }

        public bool Enabled { get; set; }

        public Font Font { get; set; }

        public Color FontColor { get; set; }

        public LegendStyle LegendStyle { get; set; }

        public Color BackColor { get; set; }

        public GradientType BackGradientType { get; set; }

        public Color BackGradientEndColor { get; set; }
    }
}
