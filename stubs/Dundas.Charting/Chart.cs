// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a plain bitmap that Chart.Save writes.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// A chart: areas, series and legends, saved as an image of Width x Height pixels.
    /// A new chart has one legend named "Default" and no areas or series.
    /// </summary>
    public class Chart
    {
        private readonly NamedElementCollection<ChartArea> m_chartAreas = new NamedElementCollection<ChartArea>();
        private readonly NamedElementCollection<Series> m_series = new NamedElementCollection<Series>();
        private readonly NamedElementCollection<Legend> m_legends = new NamedElementCollection<Legend>();

        public Chart()
        {
            ID = "Chart1";
            Width = 400;
            Height = 300;
            BackColor = Color.White;
            BackGradientEndColor = Color.Empty;
            TitleFontColor = Color.Black;
            TextAntiAliasingQuality = TextAntiAliasingQuality.High;
            ImageType = ChartImageType.Png;
            m_legends.Add("Default");
        }

        public string ID { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public Color BackColor { get; set; }

        public GradientType BackGradientType { get; set; }

        public Color BackGradientEndColor { get; set; }

        public Font TitleFont { get; set; }

        public Color TitleFontColor { get; set; }

        public TextAntiAliasingQuality TextAntiAliasingQuality { get; set; }

        public ChartImageType ImageType { get; set; }

        public NamedElementCollection<ChartArea> ChartAreas
        {
            get { return m_chartAreas; }
        }

        public NamedElementCollection<Series> Series
        {
            get { return m_series; }
        }

        public NamedElementCollection<Legend> Legends
        {
            get { return m_legends; }
        }

        /// <summary>The legend named "Default", else the first legend (null when there is none).</summary>
        public Legend Legend
        {
            get
            {
                Legend legend = m_legends["Default"];
                return legend != null ? legend : (m_legends.Count > 0 ? m_legends[0] : null);
            }
        }

        /// <summary>Writes a plain bitmap of Width x Height filled with BackColor, as ImageType (Emf is written as Png).</summary>
        public void Save(Stream imageStream)
        {
            using (Bitmap bitmap = new Bitmap(Width, Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(BackColor);
                }
                bitmap.Save(imageStream, GetImageFormat());
            }
        }

        private ImageFormat GetImageFormat()
        {
            switch (ImageType)
            {
                case ChartImageType.Jpeg:
                    return ImageFormat.Jpeg;
                case ChartImageType.Bmp:
                    return ImageFormat.Bmp;
                default:
                    return ImageFormat.Png;
            }
        }
    }
}
