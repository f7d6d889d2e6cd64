/*
 * Draws each chart series as a filled area down to the plane's origin line with its data labels,
 * then draws drop lines if the chart has them, then the data table. Draw picks the stacked or the
 * standard pass from the series grouping. Both passes build each outline with CreateAreaPath and
 * place each label halfway up the area it belongs to.
 */
using System.Collections;
using System.Drawing;

internal class BarChartRenderer : ChartSeriesBuilder {
    private readonly DmlChartAdapter adapter;

    public BarChartRenderer(DmlChartBase chart)
        :
        base(chart) {
        this.adapter = (DmlChartAdapter)chart;
    }

    internal override void Draw(IPlaneLayout plane, ChartRenderContext context) {
        switch (this.adapter.GetSeriesGrouping()) {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked:
                this.DrawStacked(plane, context);
                break;
            default:
                this.DrawStandard(plane, context);
                break;
        }
        if (this.adapter.HasDropLines()) {
            // The plane is cast to CartesianPlaneRenderer here, so drop lines need that plane
            // type; any other layout throws InvalidCastException.
            DrawDropLines((CartesianPlaneRenderer)plane, context);
        }
        DataTable().Render(plane, context);
    }

    private void DrawStandard(IPlaneLayout plane, ChartRenderContext context) {
        foreach (DataPoint series in this.adapter.GetSeriesList()) {
            PointF[] points = plane.GetPoints(series);
            PathGeometry2 path = CreateAreaPath(points, plane, context, series);
            context.CurrentShape().Add((PathElement2)path);
            PointF[] labelPoints = GetLabelPoints(plane, points);
            LabelLayout[] labels = LabelLayout.CreateAll(series, this.adapter, context, labelPoints);
            this.AddLabels(labels);
        }
    }

    private static PointF[] GetLabelPoints(IPlaneLayout plane, PointF[] points) {
        PointF origin = plane.Origin();
        PointF[] result = new PointF[points.Length];
        for (int index = 0; index < points.Length; index++) {
            // Each label sits at its point's X, halfway between the point and the origin line; a
            // point at Y 20 with origin Y 100 gets its label at Y 60.
            result[index] = new PointF(points[index].X, (origin.Y + points[index].Y) / 2f);
        }
        return result;
    }

    private void DrawStacked(IPlaneLayout plane, ChartRenderContext context) {
        // Holds, for each point index, the top of the series drawn before; it starts at zero and
        // is sized by the adapter's maximum point count.
        float[] baseline = new float[this.adapter.GetMaxPointCount()];
        Stack paths = new Stack();
        foreach (DataPoint series in this.adapter.GetSeriesList()) {
            PointF[] points = new PointF[this.adapter.GetMaxPointCount()];
            PointF[] labelPoints = new PointF[this.adapter.GetMaxPointCount()];
            for (int index = 0; index < this.adapter.GetMaxPointCount(); index++) {
                float x = series.GetLabels().GetAt(index).ToSingle();
                float y = series.GetBubbleSizes().GetAt(index).ToSingle();
                // Y values are used as given and are not added to the baseline: with a previous
                // top of 4 and a y of 10, the label sits at 7 and the baseline becomes 10.
                float middle = baseline[index] + (y - baseline[index]) / 2f;
                labelPoints[index] = plane.ToPoint(x, middle);
                points[index] = plane.ToPoint(x, y);
                baseline[index] = y;
            }
            PathGeometry2 path = CreateAreaPath(points, plane, context, series);
            paths.Push(path);
            LabelLayout[] labels = LabelLayout.CreateAll(series, this.adapter, context, labelPoints);
            this.AddLabels(labels);
        }
        // Popping the stack adds the paths in reverse order, so the last series is added to the
        // shape first and the first series last.
        while (paths.Count > 0) {
            context.CurrentShape().Add((PathElement2)(PathGeometry2)paths.Pop());
        }
    }

    private static PathGeometry2 CreateAreaPath(PointF[] points, IPlaneLayout plane, ChartRenderContext context, DataPoint series) {
        PointF[] outline = new PointF[points.Length + 2];
        points.CopyTo(outline, 1);
        PointF origin = plane.Origin();
        // The points are bracketed by two extra corners on the origin line: points (10, 5) and
        // (20, 3) with origin Y 50 become (10, 50), (10, 5), (20, 3), (20, 50); an empty points
        // array throws here.
        outline[0] = new PointF(points[0].X, origin.Y);
        outline[outline.Length - 1] = new PointF(points[points.Length - 1].X, origin.Y);
        PathGeometry2 path = PathGeometry2.FromPoints(outline, true);
        TextLayoutHelper.AddSeriesItems(path, series.GetRenderer().GetProperties().GetShapeProperties(), (ShapeStyleBase)context.StyleResolver().GetStyle(), series.GetIndex());
        return path;
    }
}
