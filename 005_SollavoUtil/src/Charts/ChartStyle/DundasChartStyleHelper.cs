/*
 * Copies a style description made of plain strings and numbers onto a Dundas Chart. It sets the
 * image type, chart background, chart areas and their axes, series look and legends.
 * ApplyChartStyle is the entry point: it passes areas to applyChartAreaStyle, which calls
 * applyChartAreaAxisStyle for each axis, and passes series to applySeriesStyle. Every colour and
 * gradient string goes through getColourFromString and getGradientType. Areas and series are
 * matched to styles by position, and legends by name. ApplyChartValueMappings runs on its own and
 * rewrites axis labels only on points that already exist when it is called.
 */
using System;
using System.Text.RegularExpressions;
using System.Drawing;

using Dundas.Charting.WebControl;

namespace Sollavo.Util.Charts.ChartStyle
{
    public static class DundasChartStyleHelper
    {
        public static void ApplyChartStyle(Chart chart, ChartStyle style)
        {
            // Each section below has its own guard, so a style may fill in only some attributes; a
            // null or empty string leaves the chart's current value in place.
            if (chart == null || style == null)
                return;

            //Apply Chart Attributes
            if (style.FileType != null && style.FileType != "")
            {
                // Leading dots are stripped and case is folded, so ".jpg", "jpg" and "JPG" all
                // become "JPG". Any other non-empty value, including "PNG" or "GIF", falls through
                // to Png.
                string fileType = style.FileType.TrimStart (new char[] {'.'}).ToUpper();

                switch (fileType)
                {
                    case "JPG":
                        chart.ImageType = ChartImageType.Jpeg;
                        break;
                    case "JPEG":
                        chart.ImageType = ChartImageType.Jpeg;
                        break;
                    case "BMP":
                        chart.ImageType = ChartImageType.Bmp;
                        break;
                    case "EMF":
                        chart.ImageType = ChartImageType.Emf;
                        break;
                    default:
                        chart.ImageType = ChartImageType.Png;
                        break;
                }
            }

            if (style.BackgroundColour != null && style.BackgroundColour != "")
            {
                // A colour string may be "r,g,b" or anything ColorTranslator.FromHtml accepts; the
                // parsing rules are in getColourFromString.
                chart.BackColor = DundasChartStyleHelper.getColourFromString(style.BackgroundColour);
            }

            if (style.BackgroundGradientEndColour != null && style.BackgroundGradientEndColour != "")
            {
                chart.BackGradientEndColor = DundasChartStyleHelper.getColourFromString(style.BackgroundGradientEndColour);
            }

            if (style.BackgroundGradientType != null && style.BackgroundGradientType != "")
            {
                // An unrecognised gradient name maps to GradientType.None, which sets the chart to
                // no gradient rather than leaving it unchanged.
                chart.BackGradientType = DundasChartStyleHelper.getGradientType(style.BackgroundGradientType);
            }

            //Apply Chart Area Attributes - this code assumes that the ChartAreaStyles have been provided in
            //the same order that the chart areas have been provided to the chart (using AddChartArea)
            if (style.ChartAreaStyles != null && style.ChartAreaStyles.Count > 0)
            {
                //Apply style to all chart areas where there is only 1 ChartArea style
                if (style.ChartAreaStyles.Count == 1 && chart.ChartAreas.Count > 1)
                {
                    // This branch runs only for one style and two or more areas. With one style
                    // and one area, the else branch does the same thing through index 0.
                    foreach (ChartArea ca in chart.ChartAreas)
                    {
                        DundasChartStyleHelper.applyChartAreaStyle(ca, style.ChartAreaStyles.ChartAreaStyles[0]);
                    }
                }
                else
                {
                    //Map ChartArea Styles to correct ChartArea
                    for (int i = 0; i < style.ChartAreaStyles.Count; i++)
                    {
                        // Styles past the chart's area count are dropped, and areas past the style
                        // count keep their look. For example, 3 styles and 2 areas apply styles 0
                        // and 1 only.
                        if (i < chart.ChartAreas.Count)
                        {
                            DundasChartStyleHelper.applyChartAreaStyle(chart.ChartAreas[i], style.ChartAreaStyles.ChartAreaStyles[i]);
                        }
                    }
                }
            }

            //Apply Series Attributes
            if (style.SeriesStyles != null && style.SeriesStyles.Count > 0)
            {
                for (int i = 0; i < style.SeriesStyles.Count; i++)
                {
                    if (i < chart.Series.Count)
                    {
                        // Series are paired with styles by index alone; the style's Name plays no
                        // part here, unlike the legend lookup below.
                        DundasChartStyleHelper.applySeriesStyle(chart.Series[i], style.SeriesStyles.SeriesStyles[i]);
                    }
                }
            }


            //Apply Legend Attributes
            if (style.ChartLegendStyles != null && style.ChartLegendStyles.Count > 0)
            {
                foreach (Legend l in chart.Legends)
                {
                    // Each legend looks up its style by the legend's own Name; a legend with no
                    // match is left untouched.
                    ChartLegendStyle legendStyle = style.ChartLegendStyles.Find(l.Name);
                    if (legendStyle != null)
                    {
                        //Set appropriate chart legend attributes
                        if (legendStyle.BackgroundColour != null && legendStyle.BackgroundColour.Length > 0)
                        {
                            l.BackColor = DundasChartStyleHelper.getColourFromString(legendStyle.BackgroundColour);
                        }
                        if (legendStyle.BackgroundGradientEndColour != null && legendStyle.BackgroundGradientEndColour.Length > 0)
                        {
                            l.BackGradientEndColor = DundasChartStyleHelper.getColourFromString(legendStyle.BackgroundGradientEndColour);
                        }
                        if (legendStyle.BackgroundGradientType != null && legendStyle.BackgroundGradientType.Length > 0)
                        {
                            l.BackGradientType = DundasChartStyleHelper.getGradientType(legendStyle.BackgroundGradientType);
                        }
                        // Enabled is copied whenever a style matches, with no empty check, so a
                        // matched style with Enabled false turns that legend off.
                        l.Enabled = legendStyle.Enabled;
                    }
                }

            }
        }

        /// <summary>
        /// Rewrites each point's AxisLabel using the remove and replace rules of the series style
        /// at the same index.
        /// </summary>
        public static void ApplyChartValueMappings(Chart chart, ChartStyle style)
        {
            if (chart == null || style == null)
                return;

            //NOTE: This is specific to multiple series (hence a map for each serie) or
            //it must modified to suit a single series chart.

            //Apply value maps to the axis labels:

            if (style.SeriesStyles != null && style.SeriesStyles.Count > 0)
            {
                // The loop stops at the shorter of the style count and the series count, so extra
                // styles are skipped and extra series keep their labels.
                for (int s = 0; s < style.SeriesStyles.Count && s < chart.Series.Count; s++)
                {
                    SeriesStyle ss = style.SeriesStyles.SeriesStyles[s];
                    // This indexes chart.Series by the style's position. Extra styles are skipped.
                    Series ser = chart.Series[s];

                    // A null style ends the whole loop, so later series get no mapping. A null
                    // series returns from the method at once.
                    if (ss == null)
                        break;

                    if (ser == null)
                        return;

                    //Loop through each point
                    if (ser.Points != null && ser.Points.Count > 0)
                    {
                        foreach (DataPoint point in ser.Points)
                        {
                            // Rule values are regex patterns, not literal text, so "." or "(" keep
                            // their regex meaning. Within a map all removals run before
                            // replacements, and maps run in order on the result so far. For
                            // example, label "Week 5" with remove "Week " and replace "^5$" to
                            // "Five" becomes "5" and then "Five".
                            string label = point.AxisLabel;

                            if (ss.AxisValueMaps != null && ss.AxisValueMaps.Count > 0)
                            {
                                foreach (AxisValueMap avm in ss.AxisValueMaps.AxisValueMaps)
                                {
                                    foreach (AxisMapRemoveValue r in avm.RemoveValues)
                                    {
                                        label = Regex.Replace(label, r.Value, string.Empty);
                                    }
                                    foreach (AxisMapReplaceValue rep in avm.ReplaceValues)
                                    {
                                        label = Regex.Replace(label, rep.OldValue, rep.NewValue);
                                    }
                                }
                                // The label is written back only when the style has at least one
                                // map, so points of a style without maps keep their label.
                                point.AxisLabel = label;
                            }
                        }
                    }
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Sets the area background from its non-empty strings and then applies each axis style in
        /// list order. Two axis styles naming the same axis leave the later one's StartFromZero in
        /// force.
        /// </summary>
        private static void applyChartAreaStyle(ChartArea chartArea, ChartAreaStyle chartAreaStyle)
        {
            if (chartAreaStyle.BackgroundColour != null && chartAreaStyle.BackgroundColour != "")
            {
                chartArea.BackColor = DundasChartStyleHelper.getColourFromString(chartAreaStyle.BackgroundColour);
            }

            if (chartAreaStyle.BackgroundGradientEndColour != null && chartAreaStyle.BackgroundGradientEndColour != "")
            {
                chartArea.BackGradientEndColor = DundasChartStyleHelper.getColourFromString(chartAreaStyle.BackgroundGradientEndColour);
            }

            if (chartAreaStyle.BackgroundGradientType != null && chartAreaStyle.BackgroundGradientType != "")
            {
                chartArea.BackGradientType = DundasChartStyleHelper.getGradientType(chartAreaStyle.BackgroundGradientType);
            }

            //Apply Axis style
            if (chartAreaStyle.AxisStyles != null && chartAreaStyle.AxisStyles.Count > 0)
            {
                foreach (AxisStyle a in chartAreaStyle.AxisStyles.AxisStyles)
                {
                    DundasChartStyleHelper.applyChartAreaAxisStyle(chartArea, a);
                }
            }
        }

        private static void applyChartAreaAxisStyle(ChartArea chartArea, AxisStyle axisStyle)
        {
            Axis a = null;


            // Axis names are matched case-insensitively against four fixed names. Any other name
            // leaves a null, and the axis style is ignored.
            switch (axisStyle.Name.ToUpper())
            {
                case "XAXIS":
                    a = chartArea.AxisX;
                    break;
                case "YAXIS":
                    a = chartArea.AxisY;
                    break;
                case "X2AXIS":
                    a = chartArea.AxisX2;
                    break;
                case "Y2AXIS":
                    a = chartArea.AxisY2;
                    break;
            }

            if (a != null)
            {
                // StartFromZero is the only axis attribute this code copies.
                a.StartFromZero = axisStyle.StartFromZero;
            }
        }

        /// <summary>
        /// Each attribute is applied on its own, so a style can change, for example, only the
        /// colour. Returns without change if either argument is null.
        /// </summary>
        private static void applySeriesStyle(Series series, SeriesStyle seriesStyle)
        {
            if (series == null || seriesStyle == null)
                return;

            if (seriesStyle.Colour != null && seriesStyle.Colour.Length > 0)
            {
                series.Color = DundasChartStyleHelper.getColourFromString(seriesStyle.Colour);
            }

            if (seriesStyle.Type != null && seriesStyle.Type.Length > 0)
            {
                // Case is folded but spaces are not trimmed, so "Pie " or any unknown name falls
                // back to Line.
                switch (seriesStyle.Type.ToUpper())
                {
                    case "AREA":
                        series.Type = SeriesChartType.Area;
                        break;
                    case "BAR":
                        series.Type = SeriesChartType.Bar;
                        break;
                    case "BUBBLE":
                        series.Type = SeriesChartType.Bubble;
                        break;
                    case "COLUMN":
                        series.Type = SeriesChartType.Column;
                        break;
                    case "PIE":
                        series.Type = SeriesChartType.Pie;
                        break;
                    case "POINT":
                        series.Type = SeriesChartType.Point;
                        break;
                    case "SPLINE":
                        series.Type = SeriesChartType.Spline;
                        break;
                    case "STOCK":
                        series.Type = SeriesChartType.Stock;
                        break;
                    case "STEPLINE":
                        series.Type = SeriesChartType.StepLine;
                        break;
                    default:
                        series.Type = SeriesChartType.Line;
                        break;
                }
            }

            if (seriesStyle.MarkerShape != null && seriesStyle.MarkerShape != "")
            {
                // An unrecognised marker name sets MarkerStyle.None, which removes markers rather
                // than keeping the current ones.
                switch (seriesStyle.MarkerShape.ToUpper())
                {
                    case "SQUARE":
                        series.MarkerStyle = MarkerStyle.Square;
                        break;
                    case "CIRCLE":
                        series.MarkerStyle = MarkerStyle.Circle;
                        break;
                    case "DIAMOND":
                        series.MarkerStyle = MarkerStyle.Diamond;
                        break;
                    case "CROSS":
                        series.MarkerStyle = MarkerStyle.Cross;
                        break;
                    default:
                        series.MarkerStyle = MarkerStyle.None;
                        break;
                }
            }

            // SeriesStyle starts Width and MarkerSize at -1, so only positive values override the
            // series; 0 also leaves it unchanged.
            if (seriesStyle.MarkerSize > 0)
            {
                series.MarkerSize = seriesStyle.MarkerSize;
            }

            if (seriesStyle.Width > 0)
            {
                series.BorderWidth = seriesStyle.Width;
            }

            if (seriesStyle.XAxis != null && seriesStyle.XAxis != "")
            {
                // Only "SECONDARY", in any case, selects the secondary axis. Any other non-empty
                // text, such as "Second", selects the primary axis.
                if (seriesStyle.XAxis.ToUpper() == "SECONDARY")
                {
                    series.XAxisType = AxisType.Secondary;
                }
                else
                {
                    series.XAxisType = AxisType.Primary;
                }
            }

            if (seriesStyle.YAxis != null && seriesStyle.YAxis != "")
            {
                if (seriesStyle.YAxis.ToUpper() == "SECONDARY")
                {
                    series.YAxisType = AxisType.Secondary;
                }
                else
                {
                    series.YAxisType = AxisType.Primary;
                }
            }

            if (seriesStyle.LineStyle != null && seriesStyle.LineStyle != "")
            {
                // An unknown line style name gives ChartDashStyle.NotSet.
                switch (seriesStyle.LineStyle.ToUpper())
                {
                    case "SOLID":
                        series.BorderStyle = ChartDashStyle.Solid;
                        break;
                    case "DASH":
                        series.BorderStyle = ChartDashStyle.Dash;
                        break;
                    case "DOT":
                        series.BorderStyle = ChartDashStyle.Dot;
                        break;
                    case "DASHDOT":
                        series.BorderStyle = ChartDashStyle.DashDot;
                        break;
                    case "DASHDOTDOT":
                        series.BorderStyle = ChartDashStyle.DashDotDot;
                        break;
                    default:
                        series.BorderStyle = ChartDashStyle.NotSet;
                        break;
                }
            }
        }

        /// <summary>
        /// Turns a colour string into a Color. The initial Black is overwritten in both branches.
        /// </summary>
        private static Color getColourFromString(string colourString)
        {
            Color colour = System.Drawing.Color.Black;
            // A comma selects decimal "r,g,b" parsing, and alpha is always 255. "255,128,0" gives
            // FromArgb(255,128,0). Any count of parts other than three leaves all three at 0,
            // which is black. int.Parse accepts spaces around numbers but throws on non-numeric
            // parts, and FromArgb throws for values outside 0 to 255. Strings without a comma go
            // to ColorTranslator.FromHtml, which takes "#RRGGBB" forms or colour names.
            if (colourString.Contains(","))
            {
                //RGB
                string[] arr = colourString.Split (new char[] {','});
                int red = 0;
                int green = 0;
                int blue = 0;
                if (arr != null && arr.Length == 3)
                {
                    red = int.Parse(arr[0]);
                    green = int.Parse(arr[1]);
                    blue = int.Parse(arr[2]);
                }
                colour = System.Drawing.Color.FromArgb(red, green, blue);
            }
            else
            {
                //HTML
                colour = System.Drawing.ColorTranslator.FromHtml(colourString);
            }
            return colour;
        }

        /// <summary>
        /// The match ignores case, but spellings are mixed: "CENTRE" maps to Center, while the
        /// horizontal and vertical cases use "CENTER". So "Center" on its own gives None. Unknown
        /// names also give None.
        /// </summary>
        private static GradientType getGradientType(string gradientStyle)
        {
            GradientType type = GradientType.None;
            switch (gradientStyle.ToUpper())
            {
                case "TOPBOTTOM":
                    type = GradientType.TopBottom;
                    break;
                case "CENTRE":
                    type = GradientType.Center;
                    break;
                case "DIAGONALLEFT":
                    type = GradientType.DiagonalLeft;
                    break;
                case "DIAGONALRIGHT":
                    type = GradientType.DiagonalRight;
                    break;
                case "LEFTRIGHT":
                    type = GradientType.LeftRight;
                    break;
                case "HORIZONTALCENTER":
                    type = GradientType.HorizontalCenter;
                    break;
                case "VERTICALCENTER":
                    type = GradientType.VerticalCenter;
                    break;
                default:
                    type = GradientType.None;
                    break;
            }

            return type;
        }

        #endregion
    }
}
