/*
 * Lays out a bubble chart. Each point that has an x value, a y value and a size value becomes a
 * round shape, sized relative to the largest size value across all series, and gets a data label.
 * Draw renders the axes first, then maps each series' points through the renderer and adds one
 * path and one label per bubble. The largest size is computed once on first use and cached. The
 * legend shows one marker per point when the first series varies colors, and one marker per series
 * otherwise.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ElementLayout : ChartGroupBase
{
    /// <summary>
    /// The cast throws InvalidCastException unless the chart is a BubbleChartPlot.
    /// </summary>
    public ElementLayout(ChartBase chart) : base(chart)
    {
        this.plot = (BubbleChartPlot)chart;
    }

    /// <summary>
    /// NaN means the value has not been computed yet. If any size value is NaN, Math.Max returns
    /// NaN, and the scan then reruns on every read.
    /// </summary>
    private float MaxBubbleSize
    {
        get
        {
            if (float.IsNaN(this.maxBubbleSize))
            {
                this.ComputeMaxBubbleSize();
            }
            return this.maxBubbleSize;
        }
    }

    internal override void Draw(ChartDrawContext drawContext, ChartContext context)
    {
        // The axes are drawn before the bubbles so that the bubbles paint over them.
        base.Axes.Draw(drawContext, context);
        foreach (object obj in this.plot.GetSeries())
        {
            ChartSeries series = (ChartSeries)obj;
            // The array holds only the points that have all three values, in point order.
            LabelBounds[] array = this.GetBubbles(series, (CartesianPlaneRenderer)drawContext);
            for (int i = 0; i < array.Length; i++)
            {
                LabelBounds bubble = array[i];
                PointF center = bubble.GetCenter();
                // The square is centred on the mapped point, and its side equals the diameter; for
                // example, centre (100, 50) with size 20 gives the rectangle (90, 40, 20, 20).
                RectangleF dst = new RectangleF(center.X - bubble.GetSize() / 2f, center.Y - bubble.GetSize() / 2f, bubble.GetSize(), bubble.GetSize());
                ShapePath shape = ElementLayout.CreateShape(series.GetIndex(), series.GetPointFormats().GetItem(i), dst, context);
                context.GetContent().Add(shape);
                DataLabel2 label = DataLabel2.CreateFromBounds(i, series, this.plot, context, bubble);
                this.AddEntry(label);
            }
        }
    }

    protected override void RenderSeries(ChartSeriesData data, ChartContext context)
    {
        // Only the first series decides whether the legend lists individual points.
        ChartSeries series = (ChartSeries)this.plot.GetSeries()[0];
        if (series.GetPointFormats().GetVaryColors())
        {
            string[] array = ChartGroupBase.GetLabels(this.plot, series);
            for (int i = 0; i < array.Length; i++)
            {
                ContentStream marker = CurveEmitter.CreateMarker(series.GetIndex(), series.GetPointFormats().GetItem(i), data.GetSymbolSize(), context);
                data.Add(marker, array[i]);
            }
            // Returning here skips the one-entry-per-series legend.
            return;
        }
        this.RenderAllSeries(data, context);
    }

    protected override void RenderAllSeries(ChartSeriesData data, ChartContext context)
    {
        foreach (object obj in this.plot.GetSeries())
        {
            ChartSeries series = (ChartSeries)obj;
            // The series-level state is used here, not the per-point formats.
            ContentStream marker = CurveEmitter.CreateMarker(series.GetIndex(), series.GetState(), data.GetSymbolSize(), context);
            data.Add(marker, series.GetName());
        }
    }

    /// <summary>
    /// Builds a path with a single figure holding one arc that spans the bounds, styled from the
    /// theme for the series index.
    /// </summary>
    internal static ShapePath CreateShape(int index, DrawingState state, RectangleF bounds, ChartContext context)
    {
        ShapePath path = new ShapePath();
        ArcGeometry arc = new ArcGeometry(bounds);
        PathFigure2 figure = new PathFigure2();
        figure.Add(arc);
        path.Add(figure);
        ShapeStyler.Apply(path, state.GetPathState(), (ChartStyle)context.GetTheme().GetStyle(), index);
        return path;
    }

    private LabelBounds[] GetBubbles(ChartSeries series, CartesianPlaneRenderer renderer)
    {
        ArrayList arrayList = new ArrayList();
        int index = 0;
        while (index < series.GetPointCount())
        {
            DataValue x = series.GetXValues().GetItem(index);
            DataValue y = series.GetYValues().GetItem(index);
            DataValue size = series.GetBubbleSizes().GetItem(index);
            if (x != null && y != null && size != null)
            {
                arrayList.Add(new LabelBounds(renderer.MapPoint(x.GetValue(), y.GetValue()), this.ComputeSize(renderer, size)));
            }
            index++;
        }
        return (LabelBounds[])arrayList.ToArray(typeof(LabelBounds));
    }

    /// <summary>
    /// Returns a diameter. The largest size value gets a radius of one eighth of the smaller plot
    /// side. Every mode other than Area scales linearly; Area mode takes the square root, so the
    /// bubble's area follows the value. Example: an 800 by 400 plot gives maxRadius 50; with a
    /// largest size of 10 and a size of 5, linear gives radius 25 and Area gives sqrt(1250), about
    /// 35.4.
    /// </summary>
    internal float ComputeSize(CartesianPlaneRenderer renderer, DataValue size)
    {
        float maxRadius = Math.Min(renderer.GetPlotWidth(), renderer.GetPlotHeight()) / 8f;
        float radius;
        // A largest size of zero or less gives zero-sized bubbles, which also avoids dividing by
        // zero.
        if (this.MaxBubbleSize <= 0f)
        {
            radius = 0f;
        }
        else if (this.plot.GetSizeRepresents() != BubbleSizeRepresents.Area)
        {
            float value = size.GetValue();
            radius = value * maxRadius / this.MaxBubbleSize;
        }
        else
        {
            radius = (float)Math.Sqrt((double)(size.GetValue() * (maxRadius * maxRadius) / this.MaxBubbleSize));
        }
        float scaledRadius = radius;
        // The bubble scale is a percentage: at 100, a radius of 25 gives a diameter of 50, and at
        // 50 it gives 25.
        return 2f * scaledRadius * this.plot.GetBubbleScale() / 100f;
    }

    private void ComputeMaxBubbleSize()
    {
        // Starting at 0 means negative sizes never raise the maximum; if every size is negative,
        // every bubble gets size zero.
        this.maxBubbleSize = 0f;
        foreach (object obj in this.plot.GetSeries())
        {
            ChartSeries series = (ChartSeries)obj;
            for (int i = 0; i < series.GetPointCount(); i++)
            {
                DataValue size = series.GetBubbleSizes().GetItem(i);
                if (size != null)
                {
                    this.maxBubbleSize = Math.Max(this.maxBubbleSize, size.GetValue());
                }
            }
        }
    }

    private readonly BubbleChartPlot plot;

    private float maxBubbleSize = float.NaN;
}
