// Stand-in for the Dundas chart control (Dundas.Charting.WebControl), a renderer that is not rebuilt here:
// a plain object model with the members Sollavo.Util sets, and a simple bitmap renderer for Chart.Save.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dundas.Charting.WebControl
{
    /// <summary>
    /// Draws a chart plainly: background, the areas stacked top to bottom with their X and Y axis
    /// lines, each series in its area (lines, bars, areas or markers) and the legend's colour keys.
    /// No titles or axis labels.
    /// </summary>
    internal static class ChartRenderer
    {
        private static readonly Color[] s_palette = new Color[] {
            Color.SteelBlue, Color.DarkOrange, Color.ForestGreen, Color.Firebrick, Color.MediumPurple, Color.SaddleBrown };

        public static Bitmap Render(Chart chart)
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, chart.Width), Math.Max(1, chart.Height));
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                Fill(g, bounds, chart.BackColor, chart.BackGradientType, chart.BackGradientEndColor);

                Legend legend = chart.Legend;
                int legendWidth = (legend != null && legend.Enabled && chart.Series.Count > 0) ? Math.Min(80, bounds.Width / 4) : 0;
                if (legendWidth > 0)
                {
                    DrawLegend(g, chart, legend, new Rectangle(bounds.Right - legendWidth, 10, legendWidth - 10, 14 * chart.Series.Count + 6));
                }

                int count = chart.ChartAreas.Count;
                if (count == 0)
                {
                    return bitmap;
                }
                int slice = bounds.Height / count;
                for (int i = 0; i < count; i++)
                {
                    ChartArea area = chart.ChartAreas[i];
                    Rectangle areaRect = new Rectangle(10, i * slice + 10, bounds.Width - legendWidth - 20, slice - 20);
                    if (areaRect.Width > 0 && areaRect.Height > 0)
                    {
                        DrawArea(g, chart, area, i == 0, areaRect);
                    }
                }
            }
            return bitmap;
        }

        private static void DrawArea(Graphics g, Chart chart, ChartArea area, bool isFirst, Rectangle rect)
        {
            Fill(g, rect, area.BackColor, area.BackGradientType, area.BackGradientEndColor);
            if (area.BorderStyle != ChartDashStyle.NotSet && area.BorderWidth > 0)
            {
                using (Pen pen = MakePen(area.BorderColor, area.BorderWidth, area.BorderStyle))
                {
                    g.DrawRectangle(pen, rect);
                }
            }
            using (Pen xPen = new Pen(area.AxisX.LineColor), yPen = new Pen(area.AxisY.LineColor))
            {
                g.DrawLine(xPen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                g.DrawLine(yPen, rect.Left, rect.Top, rect.Left, rect.Bottom);
            }

            List<Series> seriesList = new List<Series>();
            foreach (Series series in chart.Series)
            {
                bool inArea = series.ChartArea == area.Name || (isFirst && chart.ChartAreas[series.ChartArea] == null);
                if (inArea && series.Points.Count > 0)
                {
                    seriesList.Add(series);
                }
            }
            if (seriesList.Count == 0)
            {
                return;
            }

            foreach (AxisType axisType in new AxisType[] { AxisType.Primary, AxisType.Secondary })
            {
                Axis yAxis = axisType == AxisType.Primary ? area.AxisY : area.AxisY2;
                double yMin = double.MaxValue, yMax = double.MinValue, xMin = double.MaxValue, xMax = double.MinValue;
                int maxPoints = 0;
                foreach (Series series in seriesList)
                {
                    if (series.YAxisType != axisType) continue;
                    maxPoints = Math.Max(maxPoints, series.Points.Count);
                    foreach (DataPoint point in series.Points)
                    {
                        yMin = Math.Min(yMin, point.YValues[0]);
                        yMax = Math.Max(yMax, point.YValues[0]);
                        xMin = Math.Min(xMin, point.XValue);
                        xMax = Math.Max(xMax, point.XValue);
                    }
                }
                if (maxPoints == 0) continue;
                if (yAxis.StartFromZero)
                {
                    yMin = Math.Min(yMin, 0);
                    yMax = Math.Max(yMax, 0);
                }
                if (yMax == yMin) yMax = yMin + 1;

                for (int s = 0; s < seriesList.Count; s++)
                {
                    Series series = seriesList[s];
                    if (series.YAxisType != axisType) continue;
                    bool indexed = series.XValueIndexed || xMax == xMin;
                    PointF[] points = new PointF[series.Points.Count];
                    for (int p = 0; p < points.Length; p++)
                    {
                        DataPoint point = series.Points[p];
                        double xFraction = indexed ? (p + 0.5) / maxPoints : (0.5 + (point.XValue - xMin) / (xMax - xMin) * (maxPoints - 1)) / maxPoints;
                        double yFraction = (point.YValues[0] - yMin) / (yMax - yMin);
                        points[p] = new PointF((float)(rect.Left + xFraction * rect.Width), (float)(rect.Bottom - yFraction * rect.Height));
                    }
                    float zeroY = (float)(rect.Bottom - (Math.Max(yMin, Math.Min(yMax, 0)) - yMin) / (yMax - yMin) * rect.Height);
                    DrawSeries(g, series, SeriesColor(chart, series), points, zeroY, Math.Max(2f, rect.Width / (2f * maxPoints * seriesList.Count)));
                }
            }
        }

        private static void DrawSeries(Graphics g, Series series, Color color, PointF[] points, float zeroY, float barWidth)
        {
            switch (series.Type)
            {
                case SeriesChartType.Column:
                case SeriesChartType.Bar:
                case SeriesChartType.Stock:
                    using (Brush brush = new SolidBrush(color))
                    {
                        foreach (PointF point in points)
                        {
                            float top = Math.Min(point.Y, zeroY);
                            g.FillRectangle(brush, point.X - barWidth / 2, top, barWidth, Math.Max(1f, Math.Abs(zeroY - point.Y)));
                        }
                    }
                    break;
                case SeriesChartType.Area:
                    if (points.Length > 1)
                    {
                        PointF[] polygon = new PointF[points.Length + 2];
                        points.CopyTo(polygon, 0);
                        polygon[points.Length] = new PointF(points[points.Length - 1].X, zeroY);
                        polygon[points.Length + 1] = new PointF(points[0].X, zeroY);
                        using (Brush brush = new SolidBrush(color))
                        {
                            g.FillPolygon(brush, polygon);
                        }
                    }
                    break;
                case SeriesChartType.Point:
                case SeriesChartType.Bubble:
                case SeriesChartType.Pie:
                    DrawMarkers(g, points, color, series.MarkerStyle == MarkerStyle.None ? MarkerStyle.Circle : series.MarkerStyle, Math.Max(3, series.MarkerSize));
                    break;
                default:
                    if (points.Length > 1)
                    {
                        using (Pen pen = MakePen(color, Math.Max(1, series.BorderWidth), series.BorderStyle))
                        {
                            if (series.Type == SeriesChartType.Spline)
                                g.DrawCurve(pen, points);
                            else
                                g.DrawLines(pen, series.Type == SeriesChartType.StepLine ? Steps(points) : points);
                        }
                    }
                    break;
            }
            if (series.MarkerStyle != MarkerStyle.None && series.Type != SeriesChartType.Point && series.Type != SeriesChartType.Bubble)
            {
                DrawMarkers(g, points, color, series.MarkerStyle, Math.Max(3, series.MarkerSize));
            }
        }

        private static PointF[] Steps(PointF[] points)
        {
            List<PointF> steps = new List<PointF>();
            for (int i = 0; i < points.Length; i++)
            {
                if (i > 0) steps.Add(new PointF(points[i].X, points[i - 1].Y));
                steps.Add(points[i]);
            }
            return steps.ToArray();
        }

        private static void DrawMarkers(Graphics g, PointF[] points, Color color, MarkerStyle style, int size)
        {
            float h = size / 2f;
            using (Brush brush = new SolidBrush(color))
            using (Pen pen = new Pen(color, 2))
            {
                foreach (PointF p in points)
                {
                    switch (style)
                    {
                        case MarkerStyle.Square:
                            g.FillRectangle(brush, p.X - h, p.Y - h, size, size);
                            break;
                        case MarkerStyle.Diamond:
                            g.FillPolygon(brush, new PointF[] { new PointF(p.X, p.Y - h), new PointF(p.X + h, p.Y), new PointF(p.X, p.Y + h), new PointF(p.X - h, p.Y) });
                            break;
                        case MarkerStyle.Cross:
                            g.DrawLine(pen, p.X - h, p.Y - h, p.X + h, p.Y + h);
                            g.DrawLine(pen, p.X - h, p.Y + h, p.X + h, p.Y - h);
                            break;
                        default:
                            g.FillEllipse(brush, p.X - h, p.Y - h, size, size);
                            break;
                    }
                }
            }
        }

        private static void DrawLegend(Graphics g, Chart chart, Legend legend, Rectangle rect)
        {
            Fill(g, rect, legend.BackColor, legend.BackGradientType, legend.BackGradientEndColor);
            for (int i = 0; i < chart.Series.Count; i++)
            {
                using (Brush brush = new SolidBrush(SeriesColor(chart, chart.Series[i])))
                {
                    g.FillRectangle(brush, rect.Left + 4, rect.Top + 4 + 14 * i, 10, 10);
                }
            }
        }

        private static Color SeriesColor(Chart chart, Series series)
        {
            if (!series.Color.IsEmpty)
            {
                return series.Color;
            }
            int index = 0;
            while (index < chart.Series.Count && chart.Series[index] != series) index++;
            return s_palette[index % s_palette.Length];
        }

        private static Pen MakePen(Color color, int width, ChartDashStyle style)
        {
            Pen pen = new Pen(color, width);
            switch (style)
            {
                case ChartDashStyle.Dash: pen.DashStyle = DashStyle.Dash; break;
                case ChartDashStyle.Dot: pen.DashStyle = DashStyle.Dot; break;
                case ChartDashStyle.DashDot: pen.DashStyle = DashStyle.DashDot; break;
                case ChartDashStyle.DashDotDot: pen.DashStyle = DashStyle.DashDotDot; break;
            }
            return pen;
        }

        private static void Fill(Graphics g, Rectangle rect, Color color, GradientType gradient, Color endColor)
        {
            if (color.IsEmpty || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            if (gradient == GradientType.None || endColor.IsEmpty)
            {
                using (Brush brush = new SolidBrush(color))
                {
                    g.FillRectangle(brush, rect);
                }
                return;
            }
            float angle = 90f;
            switch (gradient)
            {
                case GradientType.LeftRight: case GradientType.VerticalCenter: angle = 0f; break;
                case GradientType.DiagonalLeft: angle = 45f; break;
                case GradientType.DiagonalRight: angle = 135f; break;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, color, endColor, angle))
            {
                if (gradient == GradientType.Center || gradient == GradientType.HorizontalCenter || gradient == GradientType.VerticalCenter)
                {
                    brush.SetBlendTriangularShape(0.5f);
                }
                g.FillRectangle(brush, rect);
            }
        }
    }
}
