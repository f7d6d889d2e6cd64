/*
 * Groups chart axes by id together with the chart series that use them, and lays those series out
 * against a plot rectangle. Registering an axis or adding a series sets that object's
 * back-reference to this group. RenderSeries walks each series that exposes a leading and trailing
 * axis pair and gives both axes bounds and the render context. It then lays out every data point's
 * labels on the leading axis and its bubble sizes on the trailing axis. Finally, it marks the
 * trailing axis as having pending layout when the series is percent stacked.
 */
using System;
using System.Collections;
using System.Drawing;

internal class AxisCollection
{
    /// <summary>
    /// Maps axis id to axis. Registering a second axis with the same id replaces the first.
    /// </summary>
    private readonly Hashtable axes = new Hashtable();
    private readonly ArrayList seriesItems = new ArrayList();

    private ElementConfig grid;
    private ChartSeriesFlags theme;
    private PlotLayout palette;

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList GetSeriesItems()
    {
        return this.seriesItems;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Hashtable GetSeriesTable()
    {
        return this.axes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartSeriesFlags GetTheme()
    {
        return this.theme;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTheme(ChartSeriesFlags value)
    {
        this.theme = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PlotLayout GetPalette()
    {
        return this.palette;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPalette(PlotLayout value)
    {
        this.palette = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementConfig GetGrid()
    {
        // Created on first access, so callers never receive null.
        if (this.grid == null)
            this.grid = new ElementConfig();
        return this.grid;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSeries()
    {
        // This counts registered axes, not entries in the series list.
        return this.axes.Count > 0;
    }

    internal void RegisterAxis(ChartAxis axis)
    {
        axis.SetAxisGroup(this);
        this.axes[axis.AxisId] = axis;
    }

    internal void AddSeries(DmlChartBase cs)
    {
        cs.SetAxes(this);
        this.seriesItems.Add(cs);
    }

    internal ChartAxis GetAxis(int index)
    {
        // Hashtable returns null for an absent key, so an unregistered id gives null here instead
        // of throwing.
        return (ChartAxis)this.axes[index];
    }

    internal void RenderSeries(RectangleF axisRectangle, ChartRenderContext chartGraphics)
    {
        foreach (DmlChartBase cs in this.GetSeriesItems())
        {
            // Series without a leading and trailing axis pair are not laid out at all.
            if (!(cs is IChartAxisPair))
                continue;

            IChartAxisPair cs1 = (IChartAxisPair)cs;
            cs1.Leading().SetPlotBounds(axisRectangle);
            cs1.Trailing().SetPlotBounds(axisRectangle);

            if (cs.GetChartType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart)
            {
                // Radar charts get a square with sides two thirds of the smaller dimension,
                // anchored at the same top-left corner. For example, a 300x240 rectangle becomes
                // 160x160.
                float r = Math.Min(axisRectangle.Width, axisRectangle.Height) * 2.0f / 3.0f;

                var a = new RectangleF(axisRectangle.X, axisRectangle.Y, r, r);
                cs1.Leading().SetPlotBounds(a);
                cs1.Trailing().SetPlotBounds(a);
            }

            cs1.Leading().SetRenderContext(chartGraphics);
            cs1.Trailing().SetRenderContext(chartGraphics);

            foreach (DataPoint ser in cs.GetSeriesList())
            {
                // Numeric labels may be turned into strings before the leading axis lays them out.
                PrepareAxisData(ser.GetLabels(), cs1.Leading());
                cs1.Leading().LayoutSeries(ser.GetLabels(), ser.GetXErrorBar(), ser.GetValueCount());
            }

            // The trailing axis is laid out only after every leading-axis layout for this series
            // has finished.
            foreach (DataPoint ser in cs.GetSeriesList())
            {
                cs1.Trailing().LayoutSeries(ser.GetBubbleSizes(), ser.GetYErrorBar(), ser.GetValueCount());
            }

            cs1.Trailing().HasPendingLayout = IsPercentStacked(cs);
        }
    }

    /// <summary>
    /// Conversion happens only for axes of type 0 that are not auto. It applies only when the
    /// active label series is numeric, and data with no active series is left unchanged.
    /// </summary>
    private static void PrepareAxisData(SeriesData data, ChartAxis axis)
    {
        if (axis.AxisType != 0)
            return;

        if (axis.Auto)
            return;

        if (data.ActiveSeries != null)
        {
            if (data.ActiveSeries.ValueType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric)
            {
                data.ActiveSeries.ConvertToStrings();
            }
        }
    }

    private static bool IsPercentStacked(DmlChartBase cs)
    {
        // The grouping attribute is cast to the Grouping enum. Only PercentStacked counts as a
        // match.
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping groupStyle = (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)cs.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
        return groupStyle == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked;
    }
}
