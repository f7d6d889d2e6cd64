/*
 * Turns the chart model's series into rectangle shapes on a plane, either side by side within each
 * category (clustered) or piled along one slot (stacked and percent stacked), and then renders the
 * labels. Both paths send every point through DrawBar, which computes the bounds, applies
 * per-point formatting, adds the shape to the plane and records the point's data. The barWidth
 * field is set at the start of each path and read by GetBarBounds, so it must be set before any
 * DrawBar call.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

partial class BarChartRenderer : ChartRendererBase
{
    public BarChartRenderer(ChartContext context) : base(context)
    {
        model = (ChartModel)context;
    }

    private BarDirection Direction
    {
        get { return model.GetBarDirection(); }
    }

    internal override void Render(RenderContext2 context, PlaneContext plane)
    {
        switch (model.GetGrouping())
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                RenderStacked((ChartGeometry)context, plane);
                break;
            default:
                RenderClustered((ChartGeometry)context, plane);
                break;
        }
        GetLabels().Render(context, plane);
    }

    private void RenderClustered(ChartGeometry geometry, PlaneContext plane)
    {
        // The series count is passed so each series gets its own slot within a category;
        // GetBarBounds multiplies barWidth by that same count to get the whole group's width.
        barWidth = geometry.CalculateBarWidth(model.GetSeries().Count, model.GetGapWidth());
        PointF origin = geometry.GetOrigin();
        for (int seriesIndex = 0; seriesIndex < model.GetSeries().Count; seriesIndex++)
        {
            ChartSeries series = (ChartSeries)model.GetSeries()[seriesIndex];
            for (int pointIndex = 0; pointIndex < series.GetPointCount(); pointIndex++)
            {
                DataPoint xPoint = series.GetXValues().GetPoint(pointIndex);
                DataPoint yPoint = series.GetYValues().GetPoint(pointIndex);
                // A point missing its x or y value collapses to the origin, which gives a
                // zero-size bar that is still added and recorded.
                PointF end = xPoint != null && yPoint != null
                    ? geometry.ToPoint(xPoint.GetValue(), yPoint.GetValue())
                    : origin;
                DrawBar(model.GetSeries().Count, seriesIndex, pointIndex, origin, end, series, plane);
            }
        }
    }

    private void RenderStacked(ChartGeometry geometry, PlaneContext plane)
    {
        // One slot per category, because stacked segments share a position instead of sitting side
        // by side.
        barWidth = geometry.CalculateBarWidth(1, model.GetGapWidth());
        // starts holds, per point index, where the next series' segment begins; each drawn
        // segment's end becomes the next start, so the order of the series decides the stacking
        // order.
        PointF[] starts = CreateStartPoints(model, geometry);
        foreach (ChartSeries series in model.GetSeries())
        {
            for (int pointIndex = 0; pointIndex < series.GetPointCount(); pointIndex++)
            {
                DataPoint xPoint = series.GetXValues().GetPoint(pointIndex);
                DataPoint yPoint = series.GetYValues().GetPoint(pointIndex);
                PointF end = xPoint != null && yPoint != null ? geometry.ToPoint(xPoint.GetValue(), yPoint.GetValue()) : starts[pointIndex];
                DrawBar(1, 0, pointIndex, starts[pointIndex], end, series, plane);
                starts[pointIndex] = end;
            }
        }
    }

    private static PointF[] CreateStartPoints(ChartModel chartModel, ChartGeometry geometry)
    {
        PointF[] points = new PointF[chartModel.GetPointCount()];
        // Every stack begins at the axis base value mapped with 0 as the other coordinate.
        PointF start = geometry.ToPoint(chartModel.GetAxis().GetBaseValue(), 0f);
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = start;
        }
        return points;
    }

    private void DrawBar(int barCount, int barIndex, int pointIndex, PointF start, PointF end, ChartSeries series, PlaneContext plane)
    {
        RectangleF bounds = GetBarBounds(barCount, barIndex, start, end);
        RectangleShape shape = RectangleShape.FromRectangle(bounds);
        AxisMath.ApplyFormat(shape, series.GetFormats().GetFormat(pointIndex).GetShapeProperties(), (ShapeStyle)plane.GetStyles().GetDefault(), series.GetIndex());
        plane.GetShapes().Add(shape);
        DataPointInfo info = DataPointInfo.Create(pointIndex, series, model, plane, bounds, start, end);
        AddDataPoint(info);
    }

    private RectangleF GetBarBounds(int barCount, int barIndex, PointF start, PointF end)
    {
        // Example: Column, barWidth 10, barCount 3, barIndex 1 gives groupWidth 30 and offset 10,
        // so left = end.X - 15 + 10 = end.X - 5. A reversed axis with barIndex 0 gives offset 30 -
        // 10 = 20, which places the first series last.
        float groupWidth = barWidth * barCount;
        float offset = model.GetAxis().IsReversed()
            ? groupWidth - barWidth * (barIndex + 1)
            : barWidth * barIndex;
        float x = Direction == BarDirection.Column ? end.X - groupWidth / 2f : start.X;
        float y = Direction == BarDirection.Bar ? end.Y + groupWidth / 2f - barWidth : start.Y;
        float left = Direction == BarDirection.Column ? x + offset : x;
        float top = Direction == BarDirection.Bar ? y - offset : end.Y;
        // For columns the length runs from end.Y down to start.Y; for horizontal bars it runs from
        // start.X to end.X.
        float width = Direction == BarDirection.Column ? barWidth : end.X - start.X;
        float height = Direction == BarDirection.Bar ? barWidth : start.Y - end.Y;
        return new RectangleF(left, top, width, height);
    }
}
