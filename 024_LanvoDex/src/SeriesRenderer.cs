/*
 * Draws a circle marker for each data point whose x, y and size values all exist. The point is
 * placed with plane.OffsetPoint and its diameter comes from ComputeMarkerSize, scaled against the
 * largest size across all series. CreateMarkerShape may swap a solid fill for ArcPresenter's
 * radial gradient. A label layout is queued per marker, and ChartSeriesRenderer.RenderChart runs
 * last. Legend entries are made per category of the first series or per series.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;

internal class SeriesRenderer : ChartRendererBase
{
    private ChartView chart;
    
    /// <summary>
    /// NaN marks the cached largest size as not yet computed; MaxBubbleSize fills it on first use.
    /// </summary>
    private float maxSize = float.NaN;
    
    public SeriesRenderer(ChartBase chart) : base(chart)
    {
        this.chart = (ChartView)chart;
    }
    
    protected override void __n5feceb66ffc86f38d952786c(IPlaneLayout plane, ChartContext context)
    {
        this.Painter().otm(plane, context);
        foreach (ChartSeries series in this.chart.GetSeries())
        {
            for (int i = 0; i < series.aqmo(); i++)
            {
                DataPoint xValue = series.aqml().atff(i);
                DataPoint yValue = series.aqmm().atff(i);
                DataPoint sizeValue = series.aqmp().atff(i);
                // A point is drawn only when x, y and size all exist at index i; any null skips
                // that index.
                if (xValue == null)
                {
                    continue;
                }
                if (yValue == null)
                {
                    continue;
                }
                if (sizeValue == null)
                {
                    continue;
                }
                PointMarker marker = new PointMarker(plane.OffsetPoint(xValue.__n6b86b273ff34fce19d6b804e(), yValue.__n6b86b273ff34fce19d6b804e()), this.ComputeMarkerSize((CartesianChartPlane)plane, sizeValue));
                // A square of side marker.Offset() centered on marker.Position(), which is the box
                // the circle is built inside.
                RectangleF bounds = new RectangleF(marker.Position().X - (marker.Offset() / 2f), marker.Position().Y - (marker.Offset() / 2f), marker.Offset(), marker.Offset());
                LineShape shape = SeriesRenderer.CreateMarkerShape(series.aqme(), this.chart.vag(), series.aqmw().rtq(i), bounds, context);
                context.ahlp().Add3(shape);
                this.__n5feceb66ffc86f38d952786c(LabelLayout.CreateForMarker(this.RenderState(), i, series, marker));
            }
        }
        // Runs once, after every marker and label for all series has been queued.
        ChartSeriesRenderer.RenderChart(this.chart, plane, context);
    }
    
    /// <summary>
    /// When the first series' aqmw().rtq() is false, each series gets one legend entry. Otherwise
    /// each name from the base helper gets an entry styled for its index in the first series.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(GroupContext group, ChartContext context)
    {
        // Indexing [0] requires at least one series.
        ChartSeries first = (ChartSeries)this.chart.GetSeries()[0];
        if (!first.aqmw().rtq())
        {
            this.RenderAllSeries(group, context);
            return;
        }
        string[] names = ChartRendererBase.__n5feceb66ffc86f38d952786c(this.chart, first);
        for (int i = 0; i < names.Length; i++)
        {
            LayoutElement2 entry = ChartElementFactory.wry(first.aqme(), this.chart.vag(), first.aqmw().rtq(i), group.aqkb().adqr(), context);
            group.aqjw(entry, names[i]);
        }
    }
    
    protected override void RenderAllSeries(GroupContext group, ChartContext context)
    {
        foreach (ChartSeries series in this.chart.GetSeries())
        {
            LayoutElement2 entry = ChartElementFactory.wry(series.aqme(), this.chart.vag(), series.aqmv(), group.aqkb().adqr(), context);
            group.aqjw(entry, series.aqmx());
        }
    }
    
    /// <summary>
    /// Builds a circle inside bounds and formats it with fill and index. When varyColors or
    /// fill.ywk() holds, a solid brush is swapped for BuildRadialShape's gradient.
    /// </summary>
    internal static LineShape CreateMarkerShape(int index, bool varyColors, AngleRange fill, RectangleF bounds, ChartContext context)
    {
        LineShape shape = new LineShape();
        ArcBezierBuilder arc = new ArcBezierBuilder(bounds);
        PdfPath2 path = new PdfPath2();
        path.AddSegments(arc);
        shape.Add3(path);
        ChartFormatHelper.RenderChartElement(shape, fill, context.ahlq().oxc(), index);
        if (varyColors || fill.ywk())
        {
            shape.izr(ArcPresenter.BuildRadialShape(shape.izs(), bounds));
        }
        return shape;
    }
    
    /// <summary>
    /// The largest radius is an eighth of the smaller inner side: 400x300 gives 37.5. With vaj() at
    /// 0, area follows size, so size 25 with a maximum of 100 gives sqrt(25*1406.25/100) = 18.75.
    /// Otherwise radius is linear: 25*37.5/100 = 9.375. The diameter is then scaled by vah() as a
    /// percentage, so 100 keeps 37.5.
    /// </summary>
    internal float ComputeMarkerSize(CartesianChartPlane plane, DataPoint size)
    {
        float maxRadius = Math.Min(plane.InnerWidth(), plane.InnerHeight()) / 8f;
        float radius;
        if (this.chart.vaj() != 0)
        {
            radius = size.__n6b86b273ff34fce19d6b804e() * maxRadius / this.MaxBubbleSize();
        }
        else
        {
            radius = (float)Math.Sqrt((double)(size.__n6b86b273ff34fce19d6b804e() * (maxRadius * maxRadius) / this.MaxBubbleSize()));
        }
        float scaled = radius;
        return ((2f * scaled) * this.chart.vah()) / 100f;
    }
    
    /// <summary>
    /// Starts from 0, so negative sizes never raise the result and no sizes leaves it 0. Every
    /// non-null size in every series is scanned.
    /// </summary>
    private void ComputeMaxSize()
    {
        this.maxSize = 0f;
        foreach (ChartSeries series in this.chart.GetSeries())
        {
            for (int i = 0; i < series.aqmo(); i++)
            {
                DataPoint sizeValue = series.aqmp().atff(i);
                if (sizeValue == null)
                {
                    continue;
                }
                this.maxSize = Math.Max(this.maxSize, sizeValue.__n6b86b273ff34fce19d6b804e());
            }
        }
    }
    
    /// <summary>
    /// Computed once per renderer; nothing in this class resets maxSize to NaN, so later data
    /// changes are not picked up.
    /// </summary>
    [SpecialName]
    private float MaxBubbleSize()
    {
        if (float.IsNaN(this.maxSize))
        {
            this.ComputeMaxSize();
        }
        return this.maxSize;
    }
}
