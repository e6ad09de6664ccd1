// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Drawing;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Look and number format of an axis's labels.
    /// </summary>
    public class LabelStyle
    {
        private string m_format = "";

        public Font Font { get; set; }

        public Color FontColor { get; set; }

        public string Format
        {
            get { return m_format; }
            set { m_format = value ?? ""; }
        }
    }
}
