/*
 * Draws a chart of three or four series as open, high, low and close lines, with up-down bars
 * between open and close. Draw first renders the plot area. CollectSeries then assigns the series
 * by position and stores their device points and the bar width in fields, and the later drawing
 * steps read those fields. Drop lines and high-low lines need both the high and the low series,
 * which the CurrentNode and NextNode overrides expose; bars need open and close. RenderChildren
 * adds one legend entry per series.
 */
using System.Drawing;

internal class ShapeTreeRenderer : ChartRendererBase
{
    private readonly LayoutNode layout;
    private DataPoint2 openSeries;
    private DataPoint2 highSeries;
    private DataPoint2 lowSeries;
    private DataPoint2 closeSeries;
    private PointF[] openPoints;
    private PointF[] highPoints;
    private PointF[] lowPoints;
    private PointF[] closePoints;
    private float barWidth;

    public ShapeTreeRenderer(ChartContext context) : base(context)
    {
        // The chart context must also be a LayoutNode, otherwise this cast throws
        // InvalidCastException.
        layout = (LayoutNode)context;
    }

    protected override void Draw(ChartElement element, RenderContext3 context)
    {
        GetPlotAreaRenderer().Draw(element, context);
        // The element is expected to be a Cartesian plane, and its series points feed every
        // drawing step below.
        CartesianPlaneRenderer plane = (CartesianPlaneRenderer)element;
        CollectSeries(plane);

        if (CurrentNode != null && NextNode != null)
        {
            if (layout.HasDropLines())
                DrawDropLines(plane, context);
            DrawHighLowLines(plane, context);
        }

        // Relies on openPoints and closePoints holding at least GetPointCount entries whenever
        // both of these series are present.
        for (int i = 0; i < layout.GetPointCount(); i++)
            DrawUpDownBar(i, context);

        // Series lines and markers are added to the shapes after the bars.
        DrawSeries(context, openPoints, openSeries);
        DrawSeries(context, closePoints, closeSeries);
        DrawSeries(context, highPoints, highSeries);
        DrawSeries(context, lowPoints, lowSeries);
        TrendlineRenderer.DrawTrendlines((ChartContext)layout, element, context);
    }

    protected override void RenderShapes(ShapeCollection shapes, RenderContext3 context)
    {
        RenderChildren(shapes, context);
    }

    protected override void RenderChildren(ShapeCollection shapes, RenderContext3 context)
    {
        foreach (DataPoint2 series in layout.GetSeries())
        {
            // Each legend entry uses the series kind and its first format, is sized to the legend
            // bounds, and is keyed by the series index.
            PdfAnnotation entry = ElementBuilder.CreateLegendEntry(series.GetKind(), series.GetFormats().First, shapes.GetBounds().GetSize(), context);
            shapes.AddEntry(entry, series.GetIndex());
        }
    }

    private void DrawUpDownBar(int index, RenderContext3 context)
    {
        // No bar can be drawn without both an open and a close series.
        if (openSeries == null || closeSeries == null)
            return;

        DrawUpDownBar(openPoints[index], closePoints[index], barWidth, layout.GetUpDownBars(), context);
    }

    /// <summary>
    /// A negative height means close sits above open in device space (Y grows downward), which
    /// selects the up-bar style and format.
    /// </summary>
    internal static void DrawUpDownBar(PointF open, PointF close, float width, LayoutSpacing upDownBars, RenderContext3 context)
    {
        // Height stays signed, so an up bar is built from a rectangle with negative height
        // anchored at the open point.
        float height = close.Y - open.Y;
        // The bar is centred on the open point: open X 50 with width 10 gives a left edge of 45.
        float left = open.X - width / 2f;
        float top = open.Y;
        RectangleF bounds = new RectangleF(left, top, width, height);

        // Open Y 200 and close Y 150 give height -50 and therefore the up style; equal values give
        // height 0 and the down style.
        ChartDataSeries style = height >= 0f
            ? context.GetDefaultStyles().GetDownBarStyle()
            : context.GetDefaultStyles().GetUpBarStyle();
        ShapeProperties properties = new ShapeProperties();
        // Without up-down bar settings, formatting falls back to an empty ShapeProperties, so only
        // the default style applies.
        if (upDownBars != null)
            properties = height >= 0f ? upDownBars.GetDownBarsFormat() : upDownBars.GetUpBarsFormat();

        GraphicsPath3 path = GraphicsPath3.FromRectangle(bounds);
        ChartDrawing.ApplyFormat(path, properties, null, style, 0);
        context.GetShapes().Add(path);
    }

    private void DrawSeries(RenderContext3 context, PointF[] points, DataPoint2 series)
    {
        if (series == null)
            return;

        ChartSeriesRenderer.AppendSegmentShape(points, true, context, series, false, false);
        ChartSeriesRenderer.DrawMarkers(points, context, series);
        BarElement[] elements = BarElement.CreateElements(GetChartElement(), series, points);
        RegisterElements(elements);
    }

    private void CollectSeries(CartesianPlaneRenderer plane)
    {
        // Series are assigned in enumeration order, and any count other than 3 or 4 leaves the
        // series fields unchanged.
        int count = layout.GetSeries().Count;
        if (count == 3)
        {
            int index = 1;
            foreach (DataPoint2 series in layout.GetSeries())
            {
                switch (index)
                {
                    case 1:
                        highSeries = series;
                        highPoints = plane.GetSeriesPoints(highSeries);
                        break;
                    case 2:
                        lowSeries = series;
                        lowPoints = plane.GetSeriesPoints(lowSeries);
                        break;
                    case 3:
                        closeSeries = series;
                        closePoints = plane.GetSeriesPoints(closeSeries);
                        break;
                }
                index++;
            }
        }
        else if (count == 4)
        {
            int index = 1;
            foreach (DataPoint2 series in layout.GetSeries())
            {
                switch (index)
                {
                    case 1:
                        openSeries = series;
                        openPoints = plane.GetSeriesPoints(openSeries);
                        break;
                    case 2:
                        highSeries = series;
                        highPoints = plane.GetSeriesPoints(highSeries);
                        break;
                    case 3:
                        lowSeries = series;
                        lowPoints = plane.GetSeriesPoints(lowSeries);
                        break;
                    case 4:
                        closeSeries = series;
                        closePoints = plane.GetSeriesPoints(closeSeries);
                        break;
                }
                index++;
            }
        }

        // When there are no up-down bar settings, the bar width is computed with a gap width of 0.
        int gapWidth = layout.GetUpDownBars() != null ? layout.GetUpDownBars().GetGapWidth() : 0;
        barWidth = plane.ComputeStepSize(1, gapWidth, 0);
    }

    protected override DataPoint2 CurrentNode
    {
        get { return highSeries; }
    }

    protected override DataPoint2 NextNode
    {
        get { return lowSeries; }
    }
}
