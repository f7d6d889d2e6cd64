/*
 * Draws the error bars of each series on a Cartesian plane and skips every other plane type. Each
 * series gets its own pushed content stream, which is popped when its points are done; for
 * clustered bar charts that stream is shifted to line up with the series' own bar. Each point that
 * has both values is passed through the primary and then the secondary error bars. An origin is
 * found first, then one path per minus and plus value runs to the cross point from GetCrossPoint.
 * Each path is styled from the error bar's shape properties and added to the current container.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartSeriesRenderer
{
    private readonly ChartBase _renderer;

    internal ChartSeriesRenderer(ChartBase renderer)
    {
        _renderer = renderer;
    }

    private Grouping Grouping
    {
        get { return (Grouping)_renderer.ChartSpec[DmlChartAttrs.Grouping]; }
    }

    internal void Render(ChartDrawContext plane, ChartContext context)
    {
        if (plane.PlaneType != DmlChartPlaneType.Cartesian) return;

        DrawCartesian((CartesianPlaneRenderer)plane, context);
    }

    private void DrawCartesian(CartesianPlaneRenderer plane, ChartContext context)
    {
        for (int i = 0; i < _renderer.SeriesInfo.Count; i++)
        {
            SeriesData series = (SeriesData)_renderer.SeriesInfo[i];
            PointF center = GetBarCenter(plane, i);

            context.Push(new ContentStream());

            // GetBarCenter returns PointF.Empty for all but clustered bar charts, so their streams
            // get no translation.
            if (center != PointF.Empty)
            {
                context.Container.Transform = new TransformMatrix2();
                context.Container.Transform.Translate(center.X, center.Y);
            }

            for (int j = 0; j < series.PointCount; j++)
            {
                DataValue xValue = series.XValues.GetValue(j);
                DataValue yValue = series.YValues.GetValue(j);

                // A point is skipped when either value is missing.
                if (xValue == null || yValue == null)
                    continue;

                if (series.PrimaryErrorBars != null)
                    DrawCartesian(plane, series.PrimaryErrorBars, context, xValue, yValue, j);

                if (series.SecondaryErrorBars != null)
                    DrawCartesian(plane, series.SecondaryErrorBars, context, xValue, yValue, j);
            }

            // Pairs with the Push above, one per series, so later series do not inherit this
            // series' transform.
            context.Pop();
        }
    }

    private static void DrawCartesian(CartesianPlaneRenderer plane, Axis bar,
        ChartContext context, DataValue xValue, DataValue yValue, int index)
    {
        PointF origin;
        // Without a base value the bar starts at the data point. With one, the base replaces the
        // coordinate along the bar's direction: a Y bar with base 2 at point (5,8) starts at the
        // plane point for (5,2).
        if (!bar.HasBaseValue)
            origin = plane.GetPoint(xValue.ToFloat(), yValue.ToFloat());
        else
            origin = GetCrossPoint(plane, bar.ErrorBarDirection, bar.BaseValue, xValue, yValue);

        if (bar.HasMinus)
            DrawCartesian(plane, bar, context, origin, xValue, yValue, bar.ValMinus.GetValue(index));

        if (bar.HasPlus)
            DrawCartesian(plane, bar, context, origin, xValue, yValue, bar.ValPlus.GetValue(index));
    }

    private static PointF GetCrossPoint(ChartDrawContext plane,
        ErrorBarDirection direction, DataValue errValue, DataValue xData, DataValue yData)
    {
        float xValue;
        float yValue;

        // Only the coordinate named by direction takes errValue, and the other comes from the data
        // point. For example, direction X, errValue 7 and point (3,4) give the plane point for
        // (7,4).
        if (direction == ErrorBarDirection.X)
            xValue = errValue.ToFloat();
        else
            xValue = xData.ToFloat();

        if (direction == ErrorBarDirection.Y)
            yValue = errValue.ToFloat();
        else
            yValue = yData.ToFloat();

        return plane.GetPoint(xValue, yValue);
    }

    private PointF GetBarCenter(CartesianPlaneRenderer chartPlane, int seriesIndex)
    {
        if (_renderer.ChartType != DmlChartType.BarChart && _renderer.ChartType != DmlChartType.Bar3DChart)
            return PointF.Empty;

        // Stacked and percent-stacked groupings get no per-series offset.
        if (Grouping == Grouping.PercentStacked)
            return PointF.Empty;

        if (Grouping == Grouping.Stacked)
            return PointF.Empty;

        BarChartRenderer bar = (BarChartRenderer)_renderer;
        int seriesCount = bar.SeriesInfo.Count;
        float barWidth = chartPlane.GetBarWidth(seriesCount, bar.GapWidth);
        float totalBarWidth = barWidth * seriesCount;
        // The offsets center the group on zero. With barWidth 10 and 3 series, totalBarWidth is 30
        // and totalGap is -10, so series 0, 1 and 2 get x of -10, 0 and 10. A reversed category
        // axis flips this, giving series 0 an x of 10.
        float totalGap = (barWidth - totalBarWidth) / 2;

        float x = totalGap;
        x += bar.CategoryAxis.IsReversed() ? totalBarWidth - (seriesIndex + 1) * barWidth : (seriesIndex) * barWidth;
        // Columns shift along X. Horizontal bars shift along Y with the sign flipped, so x 10
        // becomes (0,-10).
        if (bar.Dir != BarDirection.Bar)
            return new PointF(x, 0);

        return new PointF(0, -x);
    }

    private static void DrawCartesian(CartesianPlaneRenderer plane, Axis bar,
        ChartContext context, PointF origin, DataValue xValue, DataValue yValue, DataValue errValue)
    {
        PointF crossPt = GetCrossPoint(plane, bar.ErrorBarDirection, errValue, xValue, yValue);

        ShapePath path;
        if (bar.NoEndCap)
        {
            path = ShapePath.FromLine(origin, crossPt);
        }
        else
        {
            // The bar is vertical when origin and end share an X, and its cap then lies flat
            // across the end. With capWidth 6 and end (50,20), the cap points are (47,20) and
            // (53,20). The four points run from the origin to the end and then to both cap ends.
            bool isVertical = MathHelper.IsZero(origin.X - crossPt.X);
            float capWidth = context.Settings.ErrorBarCapWidth;
            PointF[] lineExp = new PointF[4];
            lineExp[0] = origin;
            lineExp[1] = crossPt;
            lineExp[2] = isVertical
                ? new PointF(crossPt.X - capWidth / 2, crossPt.Y)
                : new PointF(crossPt.X, crossPt.Y - capWidth / 2);
            lineExp[3] = isVertical
                ? new PointF(crossPt.X + capWidth / 2, crossPt.Y)
                : new PointF(crossPt.X, crossPt.Y + capWidth / 2);
            path = ShapePath.FromPoints(lineExp, false);
        }

        // The settings' style must be a ChartStyle, or this cast throws.
        ShapeStyler.Apply(path, bar.ShapeProperties, (ChartStyle)context.Settings.GetStyle(), 0);
        context.Container.Add(path);
    }
}
