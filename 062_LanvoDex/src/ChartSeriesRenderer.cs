/*
 * Draws an area chart group. Plot picks a standard or stacked layout from the group's grouping
 * mode. Each series becomes a closed polygon added to the context's current state, and its data
 * labels are registered through AddElements. Optional drop lines are drawn next, and the primary
 * group's own plot runs last. The constructor casts its argument to AreaChartGroup, so passing any
 * other group type fails at construction.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartSeriesRenderer : ChartPlotter
{
    private readonly AreaChartGroup areaGroup;

    public ChartSeriesRenderer(ChartGroup group) : base(group)
    {
        areaGroup = (AreaChartGroup)group;
    }

    internal override void Plot(IChartPlane plane, ChartContext2 context)
    {
        switch (areaGroup.GroupingMode())
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                PlotStacked(plane, context);
                break;
            default:
                PlotStandard(plane, context);
                break;
        }
        if (areaGroup.DropLinesVisible())
        {
            // The plane is cast to ChartPlane here, so drop lines need that concrete plane type.
            DrawFilled((ChartPlane)plane, context);
        }
        PrimaryGroup().Plot(plane, context);
    }

    private void PlotStandard(IChartPlane plane, ChartContext2 context)
    {
        foreach (ChartModel series in areaGroup.GetSeriesList())
        {
            PointF[] points = plane.PointsFor(series);
            PathShape area = CreateArea(points, plane, context, series);
            context.CurrentState().Add(area);
            PointF[] labelPoints = GetLabelPoints(plane, points);
            DataLabelLayout[] labels = DataLabelLayout.CreateAll(series, areaGroup, context, labelPoints);
            AddElements(labels);
        }
    }

    /// <summary>
    /// Places each label halfway between the series point and the plane centre on the Y axis,
    /// keeping X. For example, centre Y 100 and point Y 40 give a label Y of 70.
    /// </summary>
    private static PointF[] GetLabelPoints(IChartPlane plane, PointF[] points)
    {
        PointF center = plane.Center();
        PointF[] result = new PointF[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            result[i] = new PointF(points[i].X, (center.Y + points[i].Y) / 2f);
        }
        return result;
    }

    /// <summary>
    /// The previous array carries, per point index, the Y value of the series before. Each label
    /// sits midway between that value and the current one: previous 10 and current 30 give 20.
    /// Areas are collected on a stack, so they are added to the state in reverse series order,
    /// while labels are added in series order.
    /// </summary>
    private void PlotStacked(IChartPlane plane, ChartContext2 context)
    {
        float[] previous = new float[areaGroup.GetMaxPointCount()];
        Stack areas = new Stack();

        foreach (ChartModel series in areaGroup.GetSeriesList())
        {
            PointF[] top = new PointF[areaGroup.GetMaxPointCount()];
            PointF[] labelPoints = new PointF[areaGroup.GetMaxPointCount()];
            // The loop runs to the group's maximum point count, so every series must supply a
            // point for each index up to that count.
            for (int i = 0; i < areaGroup.GetMaxPointCount(); i++)
            {
                float x = series.PrimarySeries().GetPoint(i).Value();
                float y = series.SecondarySeries().GetPoint(i).Value();
                float middle = previous[i] + (y - previous[i]) / 2f;
                labelPoints[i] = plane.PointAt(x, middle);
                top[i] = plane.PointAt(x, y);
                previous[i] = y;
            }
            PathShape area = CreateArea(top, plane, context, series);
            areas.Push(area);
            DataLabelLayout[] labels = DataLabelLayout.CreateAll(series, areaGroup, context, labelPoints);
            AddElements(labels);
        }

        while (areas.Count > 0)
        {
            context.CurrentState().Add((PathShape)areas.Pop());
        }
    }

    /// <summary>
    /// Builds a closed outline with two more points than the input. The first and last points drop
    /// from the first and last X down to the plane centre Y. For example, 3 data points give 5
    /// outline points. An empty points array fails at points[0].
    /// </summary>
    private static PathShape CreateArea(PointF[] points, IChartPlane plane, ChartContext2 context, ChartModel series)
    {
        PointF[] outline = new PointF[points.Length + 2];
        points.CopyTo(outline, 1);
        PointF center = plane.Center();
        outline[0] = new PointF(points[0].X, center.Y);
        outline[outline.Length - 1] = new PointF(points[points.Length - 1].X, center.Y);
        PathShape area = PathShape.FromPoints(outline, true);
        ChartDrawingHelper.AppendElements(area, series.Axes().Appearance().ShapeFormat(), (ThemedShapeBase)context.StyleResolver().Theme(), series.Index());
        return area;
    }
}
