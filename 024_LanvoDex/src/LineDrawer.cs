/*
 * Draws a chart built from three or four series, with optional lines between two bound series and
 * up/down bars between two others. RenderCore first lets the base drawer render, then
 * ComputeSeriesPoints maps each series to a numbered slot and caches its plane points. After that
 * it draws the bound lines, one up/down bar per category and the series curves, and finishes with
 * trendlines. Every later step reads the slot fields and point arrays, so ComputeSeriesPoints must
 * run first.
 */
using System.Drawing;

internal class LineDrawer : ChartPlot
{
    private readonly ChartModel2 _barChart;
    /// <summary>
    /// Slot fields are filled in series order by ComputeSeriesPoints. The three-series branch never
    /// assigns slot 1.
    /// </summary>
    private ChartSeries _region1;
    private ChartSeries _region2;
    private ChartSeries _region3;
    private ChartSeries _region4;

    private PointF[] _pointF1;
    private PointF[] _pointF2;
    private PointF[] _pointF3;
    private PointF[] _pointF4;
    /// <summary>
    /// Used as the bar width in DrawBar. It is computed for one bar from the up/down bars' gap
    /// width, or from a gap of 0 when there are none.
    /// </summary>
    private float _barHeight;

    public LineDrawer(ChartModel chart)
        : base(chart)
    {
        // The chart must actually be a ChartModel2, or this cast throws.
        _barChart = (ChartModel2)chart;
    }

    protected override void RenderCore(ChartDrawContext drawContext, RenderContext3 context)
    {
        Drawer.RenderSeries(drawContext, context);
        CartesianPlane plane = (CartesianPlane)drawContext;
        // Fills the slot fields and point arrays that every step below reads.
        ComputeSeriesPoints(plane);

        // Slots 2 and 3 serve as the lower and upper bounds, so lines are drawn only when both are
        // set.
        if (LowerBounds != null && UpperBounds != null)
        {
            if (_barChart.ShowHighLowLines)
            {
                RenderLineSeries(plane, context);
            }
            RenderSeriesLines(plane, context);
        }

        // Each bar indexes the point arrays by category, so those arrays need at least
        // GetCategoryCount entries.
        for (int i = 0; i < _barChart.GetCategoryCount(); i++)
        {
            DrawUpDownBar(i, context);
        }

        // Curves are drawn in slot order 1, 4, 2, 3, so later ones land on top. Unset slots are
        // skipped inside DrawSeries.
        DrawSeries(context, _pointF1, _region1);
        DrawSeries(context, _pointF4, _region4);
        DrawSeries(context, _pointF2, _region2);
        DrawSeries(context, _pointF3, _region3);
        TrendlineRenderer.Render(_barChart, drawContext, context);
    }

    protected override void RenderCategories(ChartLegend legend, RenderContext3 context)
    {
        // The legend lists series, not categories, even when asked for categories.
        RenderSeries(legend, context);
    }

    protected override void RenderSeries(ChartLegend legend, RenderContext3 context)
    {
        foreach (ChartSeries series in _barChart.Series)
        {
            // Each legend entry is a rectangle swatch built from the series' own format.
            ShapeGroup2 shape = ChartShapeBuilder.BuildRectangleChart(series.SeriesIndex, series.Writer.Format, legend.Layout.Bounds, context);
            legend.AddEntry(shape, series.DisplayName);
        }
    }

    private void DrawUpDownBar(int index, RenderContext3 context)
    {
        // Bars need both slot 1 and slot 4, and only the four-series branch assigns slot 1.
        if (_region1 != null && _region4 != null)
        {
            DrawBar(_pointF1[index], _pointF4[index], _barHeight, _barChart.UpDownBars, context);
        }
    }

    internal static void DrawBar(PointF start, PointF end, float width, UpDownBarsFormat bars, RenderContext3 context)
    {
        // Example: start.Y 100 and end.Y 60 give height -40. A negative height picks the up style
        // below. With width 10 and start.X 50, the rectangle begins at x 45, centred on start.X.
        float height = end.Y - start.Y;
        float x = start.X - width / 2f;
        float y = start.Y;
        RectangleF rectangle = new RectangleF(x, y, width, height);

        FillStyle fill;
        if (height < 0f)
        {
            fill = context.Theme.UpBarStyle;
        }
        else
        {
            fill = context.Theme.DownBarStyle;
        }

        // An empty AxisGroup is the format when no UpDownBarsFormat is given.
        AxisGroup format = new AxisGroup();
        if (bars != null)
        {
            format = height < 0f ? bars.UpBars : bars.DownBars;
        }

        PdfPath2 path = PdfPath2.FromRectangle(rectangle);
        ChartGeometry.DrawPlotSeries(path, format, null, fill, 0);
        context.CurrentGroup.Add(path);
    }

    private void DrawSeries(RenderContext3 context, PointF[] points, ChartSeries series)
    {
        if (series != null)
        {
            // Points, markers and labels all come from the same cached array, so labels line up
            // with the drawn curve.
            SeriesRenderer2.AddCurveShape(points, true, context, series, false, false);
            SeriesRenderer2.DrawMarkers(points, context, series);
            ChartPath[] labels = ChartPath.CreateAll(RenderContext, series, points);
            AddChildren(labels);
        }
    }

    private void ComputeSeriesPoints(CartesianPlane plane)
    {
        // Any count other than 3 or 4 assigns no slot, so the later steps skip the series and
        // bound lines.
        int count = _barChart.Series.Count;
        if (count == 3)
        {
            int index = 1;
            foreach (ChartSeries series in _barChart.Series)
            {
                switch (index)
                {
                    case 1:
                        _region2 = series;
                        _pointF2 = plane.GetSeriesPoints(_region2);
                        break;
                    case 2:
                        _region3 = series;
                        _pointF3 = plane.GetSeriesPoints(_region3);
                        break;
                    case 3:
                        _region4 = series;
                        _pointF4 = plane.GetSeriesPoints(_region4);
                        break;
                }
                index++;
            }
        }
        else if (count == 4)
        {
            int index = 1;
            foreach (ChartSeries series in _barChart.Series)
            {
                switch (index)
                {
                    case 1:
                        _region1 = series;
                        _pointF1 = plane.GetSeriesPoints(_region1);
                        break;
                    case 2:
                        _region2 = series;
                        _pointF2 = plane.GetSeriesPoints(_region2);
                        break;
                    case 3:
                        _region3 = series;
                        _pointF3 = plane.GetSeriesPoints(_region3);
                        break;
                    case 4:
                        _region4 = series;
                        _pointF4 = plane.GetSeriesPoints(_region4);
                        break;
                }
                index++;
            }
        }

        // This runs whatever the count is, using a gap of 0 when UpDownBars is null.
        _barHeight = plane.CalculateBarWidth(1, _barChart.UpDownBars != null ? _barChart.UpDownBars.GapWidth : 0, 0);
    }

    protected override ChartSeries LowerBounds
    {
        get { return _region2; }
    }

    protected override ChartSeries UpperBounds
    {
        get { return _region3; }
    }
}
