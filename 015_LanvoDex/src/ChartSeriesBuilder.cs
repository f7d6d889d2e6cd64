/*
 * Supplies chart-wide helpers to concrete chart builders: legend entries, deferred label layouts
 * and vertical lines between series values. RenderSeries makes one legend entry per category of
 * the first series when the legend has a single entry, and otherwise one entry per series. Label
 * layouts are collected with AddLabelLayout, and each gets AttachGroup when AttachLabels runs. The
 * connector-line methods read two merged series, UpperSeries and LowerSeries, which BuildSeries
 * fills together on first access from every series in the chart.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal abstract partial class ChartSeriesBuilder
{
    #region 字段
    private readonly DmlChartBase chart;
    /// <summary>
    /// Created on the first read of DataTable and reused afterwards.
    /// </summary>
    private ChartSeriesRenderer dataTable;
    /// <summary>
    /// Null until BuildSeries runs; reading either UpperSeries or LowerSeries fills both this field
    /// and lowerSeries.
    /// </summary>
    private DataPoint upperSeries;
    private DataPoint lowerSeries;
    /// <summary>
    /// Holds LabelLayout items in the order they were added; null entries are never stored.
    /// </summary>
    private readonly System.Collections.ArrayList labelLayouts = new System.Collections.ArrayList();
    #endregion

    #region 构造方法

    internal ChartSeriesBuilder(DmlChartBase pDmlChart) 
    {
        this.chart = pDmlChart;
    }

    #endregion

    #region 属性

    protected ChartSeriesRenderer DataTable
    {
        get
        {
            if (dataTable == null)
            {
                dataTable = new ChartSeriesRenderer(this.chart);
            }
            return dataTable;
        }
    }

    /// <summary>
    /// Built lazily, so the chart needs at least one series when this is first read, because
    /// BuildSeries indexes the series list at 0.
    /// </summary>
    protected virtual DataPoint UpperSeries
    {
        get
        {
            if (upperSeries == null)
            {
                BuildSeries();
            }
            return upperSeries;
        }
    }

    protected virtual DataPoint LowerSeries
    {
        get
        {
            if (lowerSeries == null)
            {
                BuildSeries();
            }
            return lowerSeries;
        }
    }

    #endregion

    internal abstract void RenderPlot(IPlaneLayout pLayout, ChartRenderContext pRenderer);

    internal void RenderSeries(LegendLayout pChart, ChartRenderContext pRenderer)
    {
        if (pChart.HasSingleEntry)
        {
            this.AddCategoryEntries(pChart, pRenderer);
        }
        else
        {
            this.AddSeries(pChart, pRenderer);
        }
    }

    internal void AttachLabels(ChartRenderContext pFormat)
    {
        foreach (LabelLayout item in labelLayouts)
        {
            item.AttachGroup();
        }
    }

    /// <summary>
    /// Only the first series is used. Each category label gets one swatch, styled by that series'
    /// point style at the same index, so three labels give three entries.
    /// </summary>
    protected virtual void AddCategoryEntries(LegendLayout pChart, ChartRenderContext pFormat)
    {
        DataPoint firstData = (DataPoint)chart.GetSeriesList()[0];
        string[] labels = GetCategoryLabels(chart, firstData);
        for (int i = 0; i < labels.Length; i++)
        {
            ChartSeriesElement brush = ShapeFactory2.CreateRectangle(firstData.GetIndex(), firstData.GetRenderer().GetPointStyle(i), pChart.LegendBounds, pFormat);
            pChart.AddEntries(brush, labels[i]);
        }
    }

    /// <summary>
    /// Each series gets one swatch built from its own options and a label from BuildLabel.
    /// </summary>
    protected virtual void AddSeries(LegendLayout pChart, ChartRenderContext pFormat)
    {
        foreach (DataPoint item in chart.GetSeriesList())
        {
            ChartSeriesElement brush = ShapeFactory2.CreateRectangle(item.GetIndex(), item.GetOptions(), pChart.LegendBounds, pFormat);
            pChart.AddEntries(brush, item.BuildLabel());
        }
    }

    /// <summary>
    /// Passes true, so the lines take their style from the DropLines attribute and run from each
    /// point down to the plot origin's Y.
    /// </summary>
    protected void RenderConnectorLines(CartesianPlaneRenderer pChart, ChartRenderContext pRenderer)
    {
        // Drop lines are drawn only for area, line and stock charts.
        if (chart.GetChartType() != DmlChartType.AreaChart
            && chart.GetChartType() != DmlChartType.Area3DChart
            && chart.GetChartType() != DmlChartType.LineChart
            && chart.GetChartType() != DmlChartType.Line3DChart
            && chart.GetChartType() != DmlChartType.StockChart)
        {
            return;
        }
        this.DrawConnectorLines(pChart, pRenderer, true);
    }

    /// <summary>
    /// Passes false, so the lines take their style from the HiLowLines attribute and join the upper
    /// and lower values at each index.
    /// </summary>
    protected void RenderDropLines(CartesianPlaneRenderer pChart, ChartRenderContext pRenderer)
    {
        if (chart.GetChartType() != DmlChartType.LineChart
            && chart.GetChartType() != DmlChartType.Line3DChart
            && chart.GetChartType() != DmlChartType.StockChart)
        {
            return;
        }
        this.DrawConnectorLines(pChart, pRenderer, false);
    }

    /// <summary>
    /// Walks indexes up to the chart's largest point count and skips an index when the upper label,
    /// upper value or lower value is missing. X comes from the upper series labels, and Y comes
    /// from the bubble-size values. With pConnect true, both points drop to a shared base at
    /// origin.Y; otherwise one line joins them.
    /// </summary>
    private void DrawConnectorLines(CartesianPlaneRenderer pChart, ChartRenderContext pRenderer,bool pConnect)
    {
        PointF origin = pChart.Origin();
        ElementConfig connectLines=null;
        DataPoint2 dataYs, dataXs, dataYs2;
        PointF beginPoints, endPoints;
        if (pConnect == true)
        {
            connectLines = (ElementConfig)this.chart.GetAttributes().GetValue(DmlChartAttrs.DropLines);
            for (int i = 0; i < this.chart.GetMaxPointCount(); i++)
            {
                dataXs = this.UpperSeries.GetLabels().GetPoint(i);
                dataYs = this.UpperSeries.GetBubbleSizes().GetPoint(i);
                dataYs2 = this.LowerSeries.GetBubbleSizes().GetPoint(i);
                if (dataYs != null && dataXs != null && dataYs2 != null)
                {
                    beginPoints = pChart.ToPoint(dataXs.GetValue(), dataYs.GetValue());
                    endPoints = pChart.ToPoint(dataXs.GetValue(), dataYs2.GetValue());
                    // The base uses beginPoints.X, which endPoints shares because both points map
                    // the same X value.
                    PointF basePoint = new PointF(beginPoints.X, origin.Y);
                    DrawLine(beginPoints, basePoint, connectLines, pRenderer);
                    DrawLine(endPoints, basePoint, connectLines, pRenderer);
                }
            }
        }
        else
        {
            connectLines = (ElementConfig)this.chart.GetAttributes().GetValue(DmlChartAttrs.HiLowLines);
            for (int i = 0; i < this.chart.GetMaxPointCount(); i++)
            {
                dataXs = this.UpperSeries.GetLabels().GetPoint(i);
                dataYs = this.UpperSeries.GetBubbleSizes().GetPoint(i);
                dataYs2 = this.LowerSeries.GetBubbleSizes().GetPoint(i);

                if (dataYs != null && dataXs != null&&dataYs2!=null)
                {
                    beginPoints = pChart.ToPoint(dataXs.GetValue(), dataYs.GetValue());
                    endPoints = pChart.ToPoint(dataXs.GetValue(), dataYs2.GetValue());
                    DrawLine(beginPoints, endPoints, connectLines,pRenderer);
                }
            }
        }
    }

    /// <summary>
    /// Outlines a straight path with the style resolved from pLines and the context's shape style,
    /// then adds it to the context's current state.
    /// </summary>
    internal static void DrawLine(PointF pStart, PointF pEnd, ElementConfig pLines,ChartRenderContext pFormat)
    {
        PathGeometry2 shape = PathGeometry2.FromLine(pStart,pEnd);
        shape.Outline(TextLayoutHelper.GetOrCreateItem(pLines, pFormat.StyleResolver().GetShapeStyle(), 0));
        pFormat.CurrentState().AddElement(shape);
    }

    /// <summary>
    /// The array length is the series' value count, and each entry is the formatted label point at
    /// that index.
    /// </summary>
    internal static string[] GetCategoryLabels(DmlChartBase pChart, DataPoint pData)
    {
        string[] results = new string[pData.GetValueCount()];
        for (int i = 0; i < pData.GetValueCount(); i++)
        {
            results[i] = TextLayoutHelper.FormatValue(pData.GetLabels().GetPoint(i));
        }
        return results;
    }

    #region 公开方法

    /// <summary>
    /// Null layouts are ignored.
    /// </summary>
    internal void AddLabelLayout(LabelLayout pOption)
    {
        if (pOption == null)
            return;
        labelLayouts.Add(pOption);
    }

    /// <summary>
    /// Each element goes through the single-item overload, so null elements are skipped.
    /// </summary>
    internal void AddLabelLayout(LabelLayout[] pOptions)
    {
        foreach (LabelLayout item in pOptions)
        {
            this.AddLabelLayout(item);
        }
    }

    #endregion

    #region 私有方法

    /// <summary>
    /// Creates empty upper and lower series whose label and value series take their value types
    /// from the first series, then walks every series index by index. Each non-null label point is
    /// appended to both merged label series. A non-null value is appended to the lower series when
    /// that series' point at the index is missing or larger, and to the upper series when its point
    /// is missing or smaller.
    /// </summary>
    private void BuildSeries()
    {
        DataPoint firstData = (DataPoint)chart.GetSeriesList()[0];
        upperSeries = new DataPoint();
        upperSeries.GetLabels().SetSeries(new ChartValueSeries(firstData.GetLabels().GetSeries().ValueType,false));
        upperSeries.GetBubbleSizes().SetSeries(new ChartValueSeries(firstData.GetBubbleSizes().GetSeries().ValueType, false));

        lowerSeries = new DataPoint();
        lowerSeries.GetLabels().SetSeries(new ChartValueSeries(firstData.GetLabels().GetSeries().ValueType, false));
        lowerSeries.GetBubbleSizes().SetSeries(new ChartValueSeries(firstData.GetBubbleSizes().GetSeries().ValueType, false));

        foreach (DataPoint item in chart.GetSeriesList())
        {
            DataPoint2 value1 = null;
            DataPoint2 value2 = null;
            DataPoint2 value3 = null;
            for (int i = 0; i < chart.GetMaxPointCount(); i++)
            {
                value1 = item.GetLabels().GetPoint(i);
                if (value1 != null)
                {
                    upperSeries.GetLabels().GetSeries().Add(value1);
                    lowerSeries.GetLabels().GetSeries().Add(value1);
                }

                value2 = item.GetBubbleSizes().GetPoint(i);
                if (value2 == null)
                {
                    // A missing value skips both comparisons, even though its label was already
                    // appended.
                    continue;
                }

                value3 = lowerSeries.GetBubbleSizes().GetPoint(i);
                if (value3 == null || value3.GetValue() > value2.GetValue())
                {
                    lowerSeries.GetBubbleSizes().GetSeries().Add(value2);
                }

                value3 = upperSeries.GetBubbleSizes().GetPoint(i);
                if (value3 == null || value3.GetValue() < value2.GetValue())
                {
                    upperSeries.GetBubbleSizes().GetSeries().Add(value2);
                }
            }
        }
    }

    #endregion
}
