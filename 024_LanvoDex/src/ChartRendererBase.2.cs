/*
 * Renders a chart's series as geometry and legend entries, and collects label placers for a later
 * layout pass. Render builds the shared render state and then hands off to the subclass's
 * RenderCore, which may add placers through AddLayer or AddLayers; ApplyLayerLayouts later runs
 * them in the order they were added. Draw fills a Canvas6 with one entry per category or per
 * series, then adds trendlines. Drop lines and high-low lines come from two series that are built
 * together on first access and cached for the renderer's lifetime.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal abstract class ChartRendererBase
{
    /// <summary>
    /// Holds LabelPlacer2 objects only, because ApplyLayerLayouts casts each entry back to that
    /// type.
    /// </summary>
    protected ArrayList layers = new ArrayList();
    /// <summary>
    /// Built together with lowValues by ComputeUpDownValues on the first call to PrimarySeries or
    /// SecondarySeries, then reused.
    /// </summary>
    private ChartSeries highValues;
    private ChartSeries lowValues;
    private readonly ChartBase chart;
    /// <summary>
    /// Null until Render runs, so RenderState() returns null if a subclass reads it earlier.
    /// </summary>
    private ChartRenderState renderState;
    private ChartLayout layout;

    internal ChartRendererBase(ChartBase oChart)
    {
        chart = oChart;
    }

    protected abstract void RenderCore(IGeometryBuilder oRenderer, ChartContext3 oSurface);

    internal void Render(IGeometryBuilder oRenderer, ChartContext3 oSurface)
    {
        // The render state is set before RenderCore because subclasses read it through
        // RenderState() while building labels.
        renderState = new ChartRenderState(oSurface, chart, oRenderer.ClipBounds());
        RenderCore(oRenderer, oSurface);
    }

    internal void Draw(Canvas6 oRenderer, ChartContext3 oSurface)
    {
        // When colors vary by point, entries follow the categories of the first series instead of
        // the series.
        if (oRenderer.VaryColorsByPoint())
        {
            RenderCategoryBars(oRenderer, oSurface);
        }
        else
        {
            RenderSeriesBars(oRenderer, oSurface);
        }

        TrendlineRenderer.DrawTrendlines(chart, oRenderer, oSurface);
    }

    internal void ApplyLayerLayouts(ChartContext3 oSurface)
    {
        LabelPlacer2 oTitles;
        foreach (object arObj in layers)
        {
            oTitles = (LabelPlacer2) arObj;
            oTitles.ApplyLayout();
        } //foreach
    }

    protected virtual void RenderCategoryBars(Canvas6 oRenderer, ChartContext3 oSurface)
    {
        // Only the first series supplies the categories, and an empty series list makes the
        // ArrayList indexer throw.
        ChartSeries oSeries = (ChartSeries) chart.SeriesList()[0];
        string[] sNames = GetCategoryNames(chart, oSeries);
        for (int i = 0; i < sNames.Length; i++)
        {
            AddEntry(oRenderer, oSurface, oSeries.Index(), oSeries.CategoryInfos().GetAt(i), sNames[i]);
        }
    }

    protected virtual void RenderSeriesBars(Canvas6 oRenderer, ChartContext3 oSurface)
    {
        if (DrawInReverseOrder())
        {
            // Walks the series from last to first, e.g. with three series the entries are added
            // for indexes 2, 1, 0.
            for (int i = chart.SeriesList().Count - 1; i >= 0; i--)
            {
                ChartSeries oSeries = (ChartSeries) chart.SeriesList()[i];
                AddEntry(oRenderer, oSurface, oSeries.Index(), oSeries.Info(), oSeries.Name());
            }
        }
        else
        {
            foreach (object o in chart.SeriesList())
            {
                ChartSeries oSeries = (ChartSeries) o;
                AddEntry(oRenderer, oSurface, oSeries.Index(), oSeries.Info(), oSeries.Name());
            }
        }
    }

    private static void AddEntry(Canvas6 oRenderer, ChartContext3 oSurface, int nIndex, AxisInfo oEntitySeparators, string sName)
    {
        LayoutNode oTitle = ChartFactory.BuildChart(nIndex, oEntitySeparators, oRenderer.PlotArea().Bounds(), oSurface);
        oRenderer.AddEntry(oTitle, sName);
    }

   protected void DrawDropLines(PointF[] pointsNodes, PointF pointsAxis, ChartContext3 oSurface, LayoutNode oTitle)
    {
        // Drop lines are drawn only for 3D line and 3D area charts, and other types leave the node
        // untouched.
        if (chart.ChartType() == DmlChartType.Line3DChart || chart.ChartType() == DmlChartType.Area3DChart)
        {
            LineStyle oAppr = (LineStyle) chart.GetAttributes().GetAttribute(DmlChartAttrs.DropLines);
            foreach (PointF pointsNode in pointsNodes)
            {
                // Keeps the point's X and takes Y from the axis point, so each segment runs
                // vertically to the axis.
                PointF pointsTemp = new PointF(pointsNode.X, pointsAxis.Y);
                AddLine(pointsNode, pointsTemp, oAppr, oSurface, oTitle);
            } //foreach
        }
    }

    protected void RenderLineSeries(CartesianAxisRenderer oRenderer, ChartContext3 oSurface)
    {
        // Area, line and stock charts get drop lines, while RenderStockSeries below adds high-low
        // lines for line and stock charts only.
        if (chart.ChartType() == DmlChartType.AreaChart
            || chart.ChartType() == DmlChartType.LineChart
            || chart.ChartType() == DmlChartType.StockChart)
        {
            DrawSeriesLines(oRenderer, oSurface, true);
        }
    }

    protected void RenderStockSeries(CartesianAxisRenderer oRenderer, ChartContext3 oSurface)
    {
        if (chart.ChartType() == DmlChartType.LineChart
            || chart.ChartType() == DmlChartType.StockChart)
        {
            DrawSeriesLines(oRenderer, oSurface, false);
        }
    }

    private void DrawSeriesLines(CartesianAxisRenderer oRenderer, ChartContext3 oSurface, bool bLine)
    {
        PointF pointsTemp;
        LineStyle oAppr;
        // The renderer's current point gives the Y level that drop lines reach.
        pointsTemp = oRenderer.CurrentPoint();
        if (bLine)
        {
            oAppr = (LineStyle) chart.GetAttributes().GetAttribute(DmlChartAttrs.DropLines);
        }
        else
        {
            oAppr = (LineStyle) chart.GetAttributes().GetAttribute(DmlChartAttrs.HiLowLines);
        }

        // Indexes run up to the chart's largest point count, and an index where the X value, high
        // Y or low Y is missing draws nothing.
        for (int i = 0; i < chart.GetMaxPointCount(); i++)
        {
            AxisSegment oLowValue = this.PrimarySeries().XValues().ItemAt(i);
            AxisSegment oHighValue = this.PrimarySeries().YValues().ItemAt(i);
            AxisSegment oCloseValue = this.SecondarySeries().YValues().ItemAt(i);
            if (oLowValue == null)
            {
                continue;
            }

            if (oHighValue == null)
            {
                continue;
            }

            if (oCloseValue == null)
            {
                continue;
            }

            // Both points share the same X, with pointsLow at the high-series Y and pointsClose at
            // the low-series Y.
            PointF pointsLow = oRenderer.MakePoint(oLowValue.GetValue(), oHighValue.GetValue());
            PointF pointsClose = oRenderer.MakePoint(oLowValue.GetValue(), oCloseValue.GetValue());
            if (bLine)
            {
                // Drop-line mode draws two vertical segments from those points to the current
                // point's Y, and high-low mode draws one segment joining them.
                PointF pointsNewTemp = new PointF(pointsLow.X, pointsTemp.Y);
                AddLine(pointsLow, pointsNewTemp, oAppr, oSurface, oSurface.RootNode());
                AddLine(pointsClose, pointsNewTemp, oAppr, oSurface, oSurface.RootNode());
            }
            else
            {
                AddLine(pointsLow, pointsClose, oAppr, oSurface, oSurface.RootNode());
            }
        } //for
    }

    private static void AddLine(PointF pointsOne, PointF pointsTwo, LineStyle oAppr, ChartContext3 oSurface, LayoutNode oOelement)
    {
        ChartPath oElement = ChartPath.CreateLine(pointsOne, pointsTwo);
        // The stroke comes from the chart's line style combined with the theme's default fill.
        oElement.SetStroke(NumberFormatter.RenderGroupAt(oAppr, (FillStyle2) oSurface.Theme().DefaultFill(), 0));
        oOelement.Add(oElement);
    }

    internal static string[] GetCategoryNames(ChartBase cscChart, ChartSeries series)
    {
        // One name per point of the given series, taken from the text of its X values.
        string[] sReturn = new string[series.PointCount()];
        for (int i = 0; i < series.PointCount(); i++)
        {
            sReturn[i] = series.XValues().ItemAt(i).GetText();
        } //for

        return sReturn;
    }

    internal void AddLayer(LabelPlacer2 oResult)
    {
        // Null results are dropped here, so layers never holds null.
        if (oResult 
== 
null)
        {
            return;
        }

        layers.Add(oResult);
    }

    internal void AddLayers(LabelPlacer2[] results)
    {
        foreach (LabelPlacer2 oResult in results)
        {
            this.AddLayer(oResult);
        } //foreach
    }

    protected ChartLayout Layout()
    {
        // Created on first request and reused for every later call.
        if (layout == null)
        {
            layout = new ChartLayout(chart);
        }

        return layout;
    }

    private void ComputeUpDownValues()
    {
        // Needs at least one series, whose X and Y format codes seed both derived series.
        ChartSeries series = (ChartSeries) chart.SeriesList()[0];
        highValues = new ChartSeries();
        // Format codes are copied from the first series.
        highValues.XValues().SetValues(new ChartValue(series.XValues().Values().FormatCode(), false));
        highValues.YValues().SetValues(new ChartValue(series.YValues().Values().FormatCode(), false));
        lowValues = new ChartSeries();
        lowValues.XValues().SetValues(new ChartValue(series.XValues().Values().FormatCode(), false));
        lowValues.YValues().SetValues(new ChartValue(series.YValues().Values().FormatCode(), false));
        foreach (object obj in chart.SeriesList())
        {
            ChartSeries oTemp = (ChartSeries) obj;
            for (int i = 0; i < chart.GetMaxPointCount(); i++)
            {
                AxisSegment oValue = oTemp.XValues().ItemAt(i);
                if (oValue != null)
                {
                    // Every non-null X value of every series is added to both X lists, so with two
                    // series each index contributes two entries.
                    highValues.XValues().Values().Add(oValue);
                    lowValues.XValues().Values().Add(oValue);
                }

                AxisSegment oValue2 = oTemp.YValues().ItemAt(i);
                if (oValue2 == null)
                {
                    continue;
                }

                // A Y value is added to the low list when no item exists at this index or the
                // existing one is larger, and to the high list when none exists or the existing
                // one is smaller. For example, if the first series gives 5 at index 0 and a later
                // series gives 3, both lists get 5, and then 3 goes only to the low list.
                AxisSegment oLowest = lowValues.YValues().ItemAt(i);
                if (oLowest == null || oLowest.GetValue() > oValue2.GetValue())
                {
                    lowValues.YValues().Values().Add(oValue2);
                }

                AxisSegment oHighest = highValues.YValues().ItemAt(i);
                if (oHighest == null || oHighest.GetValue() < oValue2.GetValue())
                {
                    highValues.YValues().Values().Add(oValue2);
                }
            }
        } //foreach
    } //ComputeUpDownValues

    /// <summary>
    /// Gets all the high value in the series
    /// </summary>
    protected virtual ChartSeries PrimarySeries()
    {
        // Calling either accessor builds both series, so the other accessor no longer triggers a
        // rebuild.
        if (highValues == null)
        {
            ComputeUpDownValues();
        }

        return highValues;
    }

    /// <summary>
    /// Gets all the low value in the series
    /// </summary>
    protected virtual ChartSeries SecondarySeries()
    {
        if (lowValues == null)
        {
            ComputeUpDownValues();
        }

        return lowValues;
    }

    private bool DrawInReverseOrder()
    {
        if (chart.HasAxes())
        {
            // The chart must also implement IPositioned, or this cast throws.
            IPositioned oSurface = (IPositioned) (object) chart;
            ChartAxis oCore = oSurface.Origin();
            // Reverse order applies only when the origin axis is visible and not reversed and the
            // grouping is not stacked, while charts without axes keep the natural order.
            if (!oCore.IsVisible())
            {
                return false;
            }

            if (oCore.IsReversed())
            {
                return false;
            }

            return !NumberFormatter.IsStackedGrouping(chart);
        }

        return false;
    }

    /// <summary>
    /// Gets the render state.
    /// </summary>
    protected ChartRenderState RenderState()
    {
        return renderState;
    }
}
