/*
 * Draws bar or column series on a cartesian plane, either side by side or stacked depending on the
 * chart's grouping, and then renders the labels. Both layouts first store a bar width in a field,
 * then send each point through AddBar. AddBar turns the point into a rectangle with GetBarBounds,
 * adds a filled element to the canvas and records a slice element. The stacked layout keeps a
 * running end point for each category, so each series starts where the previous one ended. The
 * constructor's context must be a BarChartDefinition and the render context a
 * CartesianPlaneRenderer, otherwise the casts throw.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;

class BarChartRenderer : LabelRendererBase
{
    private BarChartDefinition chart;
    /// <summary>
    /// Set by RenderClustered or RenderStacked before any AddBar call, and read by GetBarBounds, so
    /// rendering order matters.
    /// </summary>
    private float barWidth;

    public BarChartRenderer(ChartContext context) : base(context)
    {
        this.chart = (BarChartDefinition) context;
    }

	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection Direction() => 
		this.chart.GetDirection();

    internal override void RenderSeries(RenderContext context, ChartContext2 chartContext)
    {
        switch (this.chart.GetGrouping())
        {
            case Grouping.Clustered:
            case Grouping.Standard:
                this.RenderClustered((CartesianPlaneRenderer) context, chartContext);
                break;

            case Grouping.PercentStacked:
            case Grouping.Stacked:
                this.RenderStacked((CartesianPlaneRenderer) context, chartContext);
                break;

            // Any grouping not listed falls back to the side-by-side layout.
            default:
                this.RenderClustered((CartesianPlaneRenderer) context, chartContext);
                break;
        }
        this.Labels().Render(context, chartContext);
    }

    private void RenderClustered(CartesianPlaneRenderer plane, ChartContext2 chartContext)
    {
        // The width is split by series count so every series gets its own bar inside one category
        // slot.
        this.barWidth = plane.GetBarWidth(this.chart.Series().Count, this.chart.GapWidth());
        PointF empty = plane.GetOrigin();
        int index = 0;
        foreach (SeriesCollection series in this.chart.Series())
        {
            for (int j = 0; j < series.PointCount(); j++)
            {
                ChartElement2 xData = series.XValues().ItemAt(j);
                ChartElement2 yData = series.YValues().ItemAt(j);
                // A missing x or y value gives from equal to to, so the bar has zero length at the
                // origin.
                PointF to = ((xData == null) || (yData == null)) ? empty : plane.ToPoint(xData.Value(), yData.Value());
                this.AddBar(this.chart.Series().Count, index, j, empty, to, series, chartContext);
            }
            index++;
        }
    }

    private void RenderStacked(CartesianPlaneRenderer plane, ChartContext2 chartContext)
    {
        // Stacked bars share one slot per category, so the width is computed as if there were a
        // single series.
        this.barWidth = plane.GetBarWidth(1, this.chart.GapWidth());
        PointF[] pointArray = CreateBaselinePoints(this.chart, plane);
        foreach (SeriesCollection current in this.chart.Series())
        {
            for (int j = 0; j < current.PointCount(); j++)
            {
                ChartElement2 xData = current.XValues().ItemAt(j);
                ChartElement2 yData = current.YValues().ItemAt(j);
                // A missing value reuses the current stack end, which gives a zero-length bar and
                // leaves the stack unchanged.
                PointF to = xData != null && yData != null ? plane.ToPoint(xData.Value(), yData.Value()) : pointArray[j];
                this.AddBar(1, 0, j, pointArray[j], to, current, chartContext);
                // The next series' bar for this category starts from this point.
                pointArray[j] = to;
            }
        }
    }

    private static PointF[] CreateBaselinePoints(BarChartDefinition chart, CartesianPlaneRenderer plane)
    {
        // Indexed by point index, so every series must have no more points than the chart has
        // categories.
        PointF[] pointArray = new PointF[chart.CategoryCount()];
        PointF empty = plane.ToPoint(chart.Axis().CrossesAt(), 0f);
        for (int i = 0; i < pointArray.Length; i++)
        {
            pointArray[i] = empty;
        }
        return pointArray;
    }

    private void AddBar(int seriesCount, int seriesIndex, int pointIndex, PointF from, PointF to, SeriesCollection series, ChartContext2 chartContext)
    {
        RectangleF bounds = this.GetBarBounds(seriesCount, seriesIndex, from, to);
        ElementKey brush = ElementKey.FromRectangle(bounds);
        MathHelper2.ApplyFill(brush, series.Points().GetPoint(pointIndex).Fill(), (ChartTheme) chartContext.GetDocument().GetTheme(), series.Index());
        chartContext.Canvas().Add(brush);
        SliceElement item = SliceElement.Create(pointIndex, series, this.chart, chartContext, bounds, from, to);
        this.AddElement(item);
    }

    private RectangleF GetBarBounds(int seriesCount, int seriesIndex, PointF from, PointF to)
    {
        // For a column with barWidth 10 and 3 series, groupWidth is 30. Series 0 gets offset 0, or
        // 20 when the axis is reversed. Its x is then to.X - 15 + offset, its width is 10, and its
        // height is from.Y - to.Y. For horizontal bars the offset is subtracted from to.Y + 5
        // instead.
        float groupWidth = this.barWidth * seriesCount;
        float offset = this.chart.Axis().IsReversed() ? (groupWidth - (this.barWidth * (seriesIndex + 1))) : (this.barWidth * seriesIndex);
        float num = (this.Direction() == BarDirection.Column) ? (to.X - (groupWidth / 2f)) : from.X;
        float num2 = (this.Direction() == BarDirection.Bar) ? ((to.Y + (groupWidth / 2f)) - this.barWidth) : from.Y;
        float num3 = (this.Direction() == BarDirection.Column) ? (num + offset) : num;
        float num4 = (this.Direction() == BarDirection.Bar) ? (num2 - offset) : to.Y;
        float num5 = (this.Direction() == BarDirection.Column) ? this.barWidth : (to.X - from.X);
        float num6 = (this.Direction() == BarDirection.Bar) ? this.barWidth : (from.Y - to.Y);
        return new RectangleF(num3, num4, num5, num6);
    }
}
