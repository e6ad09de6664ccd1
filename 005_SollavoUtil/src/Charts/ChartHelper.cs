using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web.UI.WebControls;
using Dundas.Charting.WebControl;
using Sollavo.Util.Properties;
using Sollavo.Util.FormattingExtensions;
using Sollavo.Util.FunctionsExtensions;
using Sollavo.Util.BaseTypes;

namespace Sollavo.Util.Charts
{
    /// <summary>
    /// Helper class for <see cref="Dundas.Charting.WebControl.Chart"/> controls.
    /// </summary>
    /// <remarks>
    /// Applies template settings, chart definitions, data-dependent formatting and <see cref="PropertyDefinition"/> settings to <see cref="Chart"/> objects. <br />
    /// <br /> 
    /// Substitutions are used to modify text from <see cref="PropertyDefinition"/>
    /// objects for use with <see cref="ChartHelper.applyPropertySettings(Chart)"/>.
    /// </remarks>
    public class ChartHelper
    {
        private PropertyDefinitionList<PropertyDefinition> m_propertyDefinitions;
        /// <summary>
        /// Keys are replaced as literal substrings in dictionary enumeration order, so a key that
        /// also occurs inside another key's replacement text can be rewritten again by a later key.
        /// </summary>
        private Dictionary<string, string> m_substitutions;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="propertyDefinitions">The list of property definitions to use with this helper.</param>
        /// <param name="substitutions">A lookup table of string substitutions to make.</param>
        public ChartHelper(PropertyDefinitionList<PropertyDefinition> propertyDefinitions, 
                           Dictionary<string, string> substitutions)
        {
            m_propertyDefinitions = propertyDefinitions;
            m_substitutions = substitutions;
        }

        /// <summary>
        /// Build a title for a chart axis from a <see cref="PropertyDefinition"/> object.
        /// </summary>
        /// <param name="propertyDef">The object.</param>
        /// <returns>The axis title.</returns>
        /// <remarks>Will use the <see cref="PropertyDefinition.ShortDisplayName"/> and <see cref="PropertyDefinition.Units"/> fields.</remarks>
        public string buildAxisTitle(PropertyDefinition propertyDef)
        {
            string title = propertyDef.ShortDisplayName;
            if (!String.IsNullOrEmpty(propertyDef.Units))
                title += " (" + propertyDef.Units + ")";
            return title;
        }

        /// <summary>
        /// Turns on cursor zoom per chart area from the matching ChartAreaDefinition. Does nothing
        /// when the definition is null or the chart has no areas; areas with no matching definition
        /// are left untouched.
        /// </summary>
        public void applyChartDefinition(Chart chart, ChartDefinition chartDefinition)
        {
            ChartAreaDefinition chartAreaDef = null;

            if ((chartDefinition != null) && (chart.ChartAreas.Count > 0))
            {
                foreach (ChartArea area in chart.ChartAreas)
                {
                    chartAreaDef = chartDefinition.FindChartAreaDefinition(area.Name);

                    if (chartAreaDef != null)
                    {
                        switch (chartAreaDef.ChartZoom)
                        {
                            case ChartZoomType.Both:
                                area.CursorX.UserEnabled = true;
                                area.AxisX.View.MinSize = chartAreaDef.XAxisViewMinSize;
                                // The min-size type is mapped by enum member name, so every
                                // ChartMinSizeType member must have a DateTimeIntervalType member
                                // of the same name, or Enum.Parse throws ArgumentException.
                                area.AxisX.View.MinSizeType = (DateTimeIntervalType)
                                   Enum.Parse(typeof(DateTimeIntervalType), Enum.GetName(typeof(ChartMinSizeType), chartAreaDef.XAxisViewMinSizeType));

                                area.CursorY.UserEnabled = true;
                                area.AxisY.View.MinSize = chartAreaDef.YAxisViewMinSize;
                                area.AxisY.View.MinSizeType = (DateTimeIntervalType)
                                   Enum.Parse(typeof(DateTimeIntervalType), Enum.GetName(typeof(ChartMinSizeType), chartAreaDef.YAxisViewMinSizeType));

                                break;


                            case ChartZoomType.XAxis:
                                area.CursorX.UserEnabled = true;
                                area.AxisX.View.MinSize = chartAreaDef.XAxisViewMinSize;
                                area.AxisX.View.MinSizeType = (DateTimeIntervalType)
                                    Enum.Parse(typeof(DateTimeIntervalType), Enum.GetName(typeof(ChartMinSizeType), chartAreaDef.XAxisViewMinSizeType));
                                break;

                            case ChartZoomType.YAxis:
                                area.CursorY.UserEnabled = true;
                                area.AxisY.View.MinSize = chartAreaDef.YAxisViewMinSize;
                                area.AxisY.View.MinSizeType = (DateTimeIntervalType)
                                    Enum.Parse(typeof(DateTimeIntervalType), Enum.GetName(typeof(ChartMinSizeType), chartAreaDef.YAxisViewMinSizeType));
                                break;

                            // The None case disables both cursors, while the XAxis and YAxis cases
                            // only enable one and leave the other axis's cursor as it was.
                            case ChartZoomType.None:
                                area.CursorX.UserEnabled = false;
                                area.CursorY.UserEnabled = false;
                                break;
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Apply a default chart template to a (possibly dynamic) chart.
        /// </summary>
        /// <param name="template">The chart template, which will typically be created in advance at design type with the Dundas chart wizard or stored in a database.</param>
        /// <param name="chart">The dynamic chart.</param>
        public void applyDefaultSettings(Chart template, Chart chart)
        {
            chart.BackColor = template.BackColor;
            chart.TitleFont = template.TitleFont;
            chart.TitleFontColor = template.TitleFontColor;
            chart.TextAntiAliasingQuality = template.TextAntiAliasingQuality;

            // The template must have an area and a series named "Default"; every area and series
            // in the target chart is styled from those.
            ChartArea templateArea = template.ChartAreas["Default"];
            foreach (ChartArea area in chart.ChartAreas)
            {
                applyDefaultAreaSettings(templateArea, area);
            }

            Series templateSeries = template.Series["Default"];
            foreach (Series series in chart.Series)
            {
                applyDefaultSeriesSettings(templateSeries, series);

                // Series-specific settings run after the default ones, so a template series with
                // the same name overrides what "Default" set.
                if (template.Series.Contains(series.Name))
                {
                    Series tmplSeries = template.Series[series.Name];
                    applyMatchingSeriesSettings(tmplSeries, series);
                }
            }

            applyDefaultLegendSettings(template.Legend, chart.Legend);
        }

        /// <summary>
        /// Applies area settings from a template to a destination chart area.
        /// </summary>
        /// <param name="template">The source.</param>
        /// <param name="area">The destination.</param>
        protected virtual void applyDefaultAreaSettings(ChartArea template, ChartArea area)
        {
            area.ShadowColor = template.ShadowColor;
            area.ShadowOffset = template.ShadowOffset;
            area.BackImage = template.BackImage;
            area.BackImageAlign = template.BackImageAlign;
            area.BackImageMode = template.BackImageMode;
            area.BorderColor = template.BorderColor;
            area.BorderStyle = template.BorderStyle;
            area.BorderWidth = template.BorderWidth;
            area.BackColor = template.BackColor;
            area.BackGradientEndColor = template.BackGradientEndColor;
            area.BackGradientType = template.BackGradientType;

            applyDefaultAxisSettings(template.AxisX, area.AxisX);
            applyDefaultAxisSettings(template.AxisX2, area.AxisX2);
            applyDefaultAxisSettings(template.AxisY, area.AxisY);
            applyDefaultAxisSettings(template.AxisY2, area.AxisY2);
        }

        /// <summary>
        /// Applies series settings from a template to a destination series.
        /// </summary>
        /// <param name="template">The source.</param>
        /// <param name="series">The destination.</param>
        protected virtual void applyDefaultSeriesSettings(Series template, Series series)
        { }

        /// <summary>
        /// Applies series settings from a template to a destination series, when the two series have matching names.
        /// </summary>
        /// <param name="template">The source.</param>
        /// <param name="series">The destination.</param>
        protected virtual void applyMatchingSeriesSettings(Series template, Series series)
        {
            series.Color = template.Color;
        }

        /// <summary>
        /// Applies legend settings from a template to a destination legend area.
        /// </summary>
        /// <param name="template">The source.</param>
        /// <param name="legend">The destination.</param>
        protected virtual void applyDefaultLegendSettings(Legend template, Legend legend)
        {
            legend.Font = template.Font;
            legend.LegendStyle = template.LegendStyle;
            legend.FontColor = template.FontColor;
        }

        /// <summary>
        /// Copies line, title, label and grid look from one axis to another. Null on either side
        /// skips the copy.
        /// </summary>
        protected virtual void applyDefaultAxisSettings(Axis template, Axis axis)
        {
            if ((template == null) || (axis == null))
                return;

            axis.LineColor = template.LineColor;
            axis.TitleFont = template.TitleFont;
            axis.TitleColor = template.TitleColor;
            axis.LabelStyle.Font = template.LabelStyle.Font;
            axis.LabelStyle.FontColor = template.LabelStyle.FontColor;
            axis.MajorGrid.Enabled = template.MajorGrid.Enabled;
            axis.MajorGrid.Interval = template.MajorGrid.Interval;
            axis.MajorGrid.LineColor = template.MajorGrid.LineColor;
            axis.MajorGrid.LineStyle = template.MajorGrid.LineStyle;
            axis.MajorGrid.LineWidth = template.MajorGrid.LineWidth;
            axis.MinorGrid.Enabled = template.MinorGrid.Enabled;
            axis.MinorGrid.Interval = template.MinorGrid.Interval;
            axis.MinorGrid.LineColor = template.MinorGrid.LineColor;
            axis.MinorGrid.LineStyle = template.MinorGrid.LineStyle;
            axis.MinorGrid.LineWidth = template.MinorGrid.LineWidth;
        }

        /// <summary>
        /// The label modifier is appended to the current title, so calling this twice on one axis
        /// gives " (K) (K)" and, with ",,", scales the labels twice.
        /// </summary>
        private void scaleAxis(Axis axis, string styleModifier, string labelModifier)
        {
            axis.Title = axis.Title + labelModifier;

            // If there are a set of decimal places specified, the separator
            // will be inserted before the "." indicating decimal places;
            // otherwise, it will be appended to the end. For example, if
            // units are "0.000", it will become "0,.000" for a scale of
            // 1E3, and "0,,.000" for 1E6.
            string format = axis.LabelStyle.Format;
            // Every "." in the format is replaced, so a format with more than one dot receives the
            // scaling commas at each dot.
            if (format.Contains(".")) format = format.Replace(".", styleModifier + ".");
            else format = format + styleModifier;

            axis.LabelStyle.Format = format;
        }

        private void autoScale(MinMaxHistory minmax, Axis axis)
        {
            // The thresholds differ: millions start at exactly 2,000,000 inclusive, thousands
            // start above 2,000. A maximum of 2,000 stays unscaled, 2,001 shows as 2 (K) and
            // 1,999,999 shows as 2000 (K).
            if (minmax.MaxValue >= 2E6)
            {
                scaleAxis(axis, ",,", " (M)");
            }
            else if (minmax.MaxValue > 2E3)
            {
                scaleAxis(axis, ",", " (K)");
            }
        }

        /// <summary>
        /// Applies data-dependent formatting to a chart, after series and format settings have been applied.
        /// </summary>
        /// <param name="chart">The chart object.</param>
        /// <param name="useXValIndexing">True if x-values indexing is to be attempted.</param>
        /// <param name="autoScaleAxes">True if the Y axes are to be scaled to thousands or millions.</param>
        /// <remarks>X-value indexing is essentially an aggressive form of axis labeling
        /// that displays X-axis data more evenly, while taking up less space
        /// It is done here because it requires actual series data to work properly</remarks>
        public void applyDataDependentFormatting(Chart chart, bool useXValIndexing, bool autoScaleAxes)
        {
            // -1 means no series has been seen yet; the first series sets the point count that
            // every other series must match.
            int samples = -1;
            bool canIndex = useXValIndexing;

            // Dundas wants the series to have date x-axis types before
            // it will do indexed labels. If all series in this chart are
            // date types with the same number of samples, then enable that
            // sort of indexing now that all series data has been added.
            if (useXValIndexing)
            {
                foreach (Series series in chart.Series)
                {
                    if (samples == -1) samples = series.Points.Count;

                    if ((samples != series.Points.Count) ||
                        ((series.XValueType != ChartValueTypes.Date) &&
                         (series.XValueType != ChartValueTypes.DateTime)))
                    {
                        canIndex = false;
                        break;
                    }
                }
            }

            // Indexing is written to every series, so all of them are set to false when any single
            // series fails the date or count check.
            foreach (Series series in chart.Series)
            {
                series.XValueIndexed = canIndex;
            }

            if (autoScaleAxes)
            {
                // Series on the secondary Y axis are tracked apart from those on the primary axis,
                // so each axis scales on its own maximum.
                MinMaxHistory yAxisLeftMinMax = new MinMaxHistory();
                MinMaxHistory yAxisRightMinMax = new MinMaxHistory();

                foreach (Series series in chart.Series)
                {
                    MinMaxHistory minmax = yAxisLeftMinMax;
                    if (series.YAxisType == AxisType.Secondary) minmax = yAxisRightMinMax;

                    foreach (DataPoint point in series.Points)
                    {
                        // The date argument is not used for scaling; only the first Y value of
                        // each point is tracked, cast to float.
                        minmax.track(DateTime.Today, (float)point.YValues[0]);
                    }
                }

                // Only the first chart area's Y axes are scaled, even when series are placed in
                // other areas.
                autoScale(yAxisLeftMinMax, chart.ChartAreas[0].AxisY);
                autoScale(yAxisRightMinMax, chart.ChartAreas[0].AxisY2);
            }
        }

        /// <summary>
        /// Applies property settings to all series in a chart, based on <see cref="PropertyDefinition"/> templates.
        /// </summary>
        /// <param name="chart">The chart object.</param>
        /// <remarks>
        /// Series names in the chart are looked up in the set of property definitions. For each series found, legend labels 
        /// will be set using <see cref="PropertyDefinition.ShortDisplayName"/> and axis titles will be set using
        /// <see cref="PropertyDefinition.LongDisplayName"/> and <see cref="PropertyDefinition.Units"/>. Axis labels will be fomatted
        /// according to <see cref="PropertyDefinition.FormatString"/>.
        /// </remarks>
        /// <seealso cref="PropertyDefinition"/>
        /// <seealso cref="Sollavo.Util.Properties.PropertyDefinitionList{PropertyDefinition}"/>
        public void applyPropertySettings(Chart chart)
        {
            foreach (Series series in chart.Series)
            {
                PropertyDefinition propertyDef = m_propertyDefinitions.Find(series.Name);
                applyPropertySettings(chart, series, propertyDef);
            }
        }

        /// <summary>
        /// ASsigns axis and legend label values for a series based on a <see cref="PropertyDefinition"/> object.
        /// </summary>
        /// <param name="chart">The chart object, used to identify the chart area for the series and, from that, its axes.</param>
        /// <param name="series">The series object.</param>
        /// <param name="property">The <see cref="PropertyDefinition"/> object corresponding to the series.</param>
        protected void applyPropertySettings(Chart chart, Series series, PropertyDefinition property)
        {
            // Series with no matching property definition keep their legend text and axis settings
            // unchanged.
            if (property != null)
            {
                series.LegendText = makeSubstitutions(property.ShortDisplayName);

                // The series must name an area that exists in the chart, otherwise the area lookup
                // has nothing to return.
                ChartArea chartArea = chart.ChartAreas[series.ChartArea];
                Axis axis;

                if (series.YAxisType == AxisType.Primary)
                {
                    axis = chartArea.AxisY;
                }
                else
                {
                    axis = chartArea.AxisY2;
                }

                applyPropertySettings(axis, property);
            }
        }

        /// <summary>
        /// Assigns axis settings based on a <see cref="PropertyDefinition"/> object.
        /// </summary>
        /// <param name="axis">The axis object.</param>
        /// <param name="property">The <see cref="PropertyDefinition"/> object corresponding to the series that will be attached to this axis.</param>
        protected void applyPropertySettings(Axis axis, PropertyDefinition property)
        {
            if (property != null)
            {
                string axisTitle = property.LongDisplayName;
                // Units are only added when there is a long display name, so a property with units
                // and no name gets an empty title. Units must not be null here, unlike in
                // buildAxisTitle.
                if (axisTitle.Length > 0 && property.Units.Length > 0) axisTitle += " (" + property.Units + ")";

                axisTitle = makeSubstitutions(axisTitle);

                axis.Title = axisTitle;
                // The format string is copied without substitutions, and is overwritten by every
                // series on this axis, so the last series processed wins.
                axis.LabelStyle.Format = property.FormatString;
            }
        }

        private string makeSubstitutions(string source)
        {
            string formatted = source;
            foreach (string key in m_substitutions.Keys)
            {
                formatted = formatted.Replace(key, m_substitutions[key]);
            }
            return formatted;
        }
    }
}
