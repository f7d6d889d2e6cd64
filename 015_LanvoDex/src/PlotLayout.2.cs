/*
 * Lays out and draws a chart's plot area. The constructor adjusts the chart rectangle by the
 * plot's layout. Render then opens a content stream, collects margins from every sheet, draws the
 * plot-area rectangle inside the largest margins, and draws each sheet's axes and content in a
 * clipped stream. Sheets with the same X/Y axis pair share one layout manager, cached in _charts
 * under a key built from both axis IDs. CalculateSheets must run before CalculatePlotLayout,
 * because only it accumulates the margins that GetBounds uses.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class PlotLayout
{
    private readonly AxisLookupTable _plot;
    private readonly ChartContext _chart;
    private readonly RectangleF _chartRect;
    /// <summary>
    /// Margins start at zero and only grow, since Add keeps the largest value that any sheet's
    /// layout manager reports.
    /// </summary>
    private float _topMargin;
    private float _rightMargin;
    private float _bottomMargin;
    private float _leftMargin;

    /// <summary>
    /// Maps an axis-pair key, or 0 for sheets without axes, to the ChartDrawContext that pair uses.
    /// </summary>
    private readonly Hashtable _charts = new Hashtable();

    internal PlotLayout(AxisLookupTable plot, ChartContext chart, RectangleF chartRect)
    {
        _chartRect = ShapeStyler.ApplyLayout(chartRect, plot.GetLayout(), chart);
        _plot = plot;
        _chart = chart;
    }

    private float GetLayoutWidth()
    {
        return _chartRect.Width - (_leftMargin + _rightMargin);
    }

    private float GetLayoutHeight()
    {
        return _chartRect.Height - (_bottomMargin + _topMargin);
    }

    private bool IsChartLayoutsInner()
    {
        // True only when a layout exists and targets the inner plot area. The value is passed to
        // each new layout manager.
        return _plot.GetLayout() != null && _plot.GetLayout().GetLayoutTarget() == LayoutTarget.Inner;
    }

    internal void Render()
    {
        ContentStream buffer = new ContentStream();
        _chart.Add(buffer);
        CalculateSheets();
        CalculatePlotLayout();
        CalculateAxis();
        // The transform, set after the drawing calls, translates the stream by the adjusted chart
        // rectangle's top-left corner.
        buffer.SetTransform(new TransformMatrix2());
        buffer.GetTransform().Translate(_chartRect.X, _chartRect.Y);
        _chart.Dec();
    }

    private void CalculatePlotLayout()
    {
        RectangleF rect = GetBounds();
        ShapePath shape = ShapePath.FromRect2(rect);
        ShapeStyler.ApplyStyle(shape, _plot.GetPlotAreaStyle(), (ChartStyle)_chart.GetStyleSheet().GetPlotAreaStyle(), 1);
        _chart.GetContext().DrawRect((ContentElement)shape);
    }

    private void CalculateSheets()
    {
        _plot.Layout(_chartRect, _chart);
        foreach (ChartBase sheet in _plot.GetSheets())
        {
            ChartDrawContext l = GetLayoutManager(sheet);
            Add(l);
        }
        // After all margins are merged, every manager receives the same combined margins, so all
        // sheets share one plot rectangle.
        foreach (DictionaryEntry entry in _charts)
        {
            ChartDrawContext manager = (ChartDrawContext)entry.Value;
            manager.SetMargins(_leftMargin, _rightMargin, _bottomMargin, _topMargin);
        }
    }

    private ChartDrawContext GetLayoutManager(ChartBase sheet)
    {
        long key = 0;
        if (sheet.HasAxes())
        {
            IAxisProvider axes = (IAxisProvider)sheet;
            key = GetKeyFromSize(axes.GetXAxis(), axes.GetYAxis());
            // Only the first sheet for an axis pair chooses the manager type. A radar sheet that
            // shares axes with a non-radar sheet gets whichever manager was created first.
            if (_charts[key] == null)
            {
                if (sheet.GetChartType() == DmlChartType.RadarChart)
                {
                    _charts[key] = new RadarChartPlane(axes.GetXAxis(), axes.GetYAxis(), _chart, _chartRect, IsChartLayoutsInner());
                }
                else
                {
                    _charts[key] = new CartesianPlaneRenderer(axes.GetXAxis(), axes.GetYAxis(), _chart, _chartRect, IsChartLayoutsInner());
                }
            }
        }
        else
        {
            // All sheets without axes share key 0 and one SizedLayout of the chart rectangle's
            // size.
            if (_charts[key] == null)
            {
                _charts[key] = new SizedLayout(_chartRect.Size, IsChartLayoutsInner());
            }
        }
        return (ChartDrawContext)_charts[key];
    }

    private static long GetKeyFromSize(ChartAxis xAxis, ChartAxis yAxis)
    {
        long xId = xAxis.AxisId;
        long yId = yAxis.AxisId;
        // The X ID fills the high 32 bits and the Y ID is added below it. For example, X 2 and Y 5
        // give 8589934592 + 5 = 8589934597.
        return (xId << 32) + yId;
    }

    private void CalculateAxis()
    {
        foreach (ChartBase sheet in _plot.GetSheets())
        {
            DrawSheet(sheet);
        }
    }

    private void DrawSheet(ChartBase sheet)
    {
        // This lookup returns the manager that CalculateSheets already cached, now carrying the
        // merged margins.
        ChartDrawContext l = GetLayoutManager(sheet);
        l.Calculate();
        ContentStream buffer = new ContentStream();
        // Axes are drawn in a stream clipped to the manager's plot rectangle. The sheet's own
        // content is appended after Dec closes that stream.
        buffer.SetClip(ShapePath.FromRect2(l.GetPlotRect()));
        _chart.Add(buffer);
        sheet.PutAxis(l, _chart);
        _chart.Dec();
        sheet.Append(_chart);
        l.Dispose();
    }

    private void Add(ChartDrawContext l)
    {
        _leftMargin = Math.Max(_leftMargin, l.GetLeftMargin());
        _rightMargin = Math.Max(_rightMargin, l.GetRightMargin());
        _bottomMargin = Math.Max(_bottomMargin, l.GetBottomMargin());
        _topMargin = Math.Max(_topMargin, l.GetTopMargin());
    }

    internal RectangleF GetBounds()
    {
        // The origin is taken from the margins, not the chart rectangle's position. For example, a
        // 400x300 rectangle with margins left 30, right 10, bottom 20 and top 15 gives (30, 20,
        // 360, 265).
        return new RectangleF(_leftMargin, _bottomMargin, GetLayoutWidth(), GetLayoutHeight());
    }
}
