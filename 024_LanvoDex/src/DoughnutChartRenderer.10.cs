/*
 * Draws a pie or doughnut chart from series 0 of the chart model, one slice per value, and adds
 * one data label per name. RenderSlices turns each value into a sweep angle, shifts exploded
 * slices by an offset clamped to the plot area, builds a closed ring or wedge path, and passes
 * each slice's geometry to __n5feceb66ffc86f38d952786c.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutChartRenderer : ChartRendererBase
{
    private readonly ChartModel chartModel;

    public DoughnutChartRenderer(ChartObject drawingList) : base(drawingList)
    {
        // An object that is not a ChartModel makes this cast throw InvalidCastException.
        chartModel = (ChartModel) drawingList;
    }

    /// <summary>
    /// Only element 0 of iia() is read, so the other series never reach this renderer.
    /// </summary>
    private ChartSeries FirstSeries => (ChartSeries) chartModel.iia()[0];

    private bool IsDoughnut => chartModel.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;

    internal override void RenderSlices(RenderArgs args, GraphicsContext context)
    {
        var slice = (PieSlice) args;
        var center = slice.__n9f14025af0065b30e47e23eb();
        var radius = GetRadius(slice);
        var outerCircle = GetOuterCircle(center, radius);
        var innerCircle = GetInnerCircle(center, radius);

        var dataPointRatios = GetRatios(FirstSeries);
        var angleScale = GetAngleScale(dataPointRatios);

        // GetExplosionOffset adds the 90 back, so its angles count from the top, where sin gives
        // the horizontal shift and minus cos the vertical one.
        float startAngle = chartModel.__n6b86b273ff34fce19d6b804e() - 90;
        for (var pointIndex = 0; pointIndex < dataPointRatios.Length; pointIndex++)
        {
            // Values 1, 1 and 2 give a scale of 90 and sweeps of 90, 90 and 180, which together
            // close the circle.
            var sweepAngle = dataPointRatios[pointIndex] * angleScale;

            var point = FirstSeries.amoq().qga(pointIndex);
            var offset = GetExplosionOffset(startAngle, sweepAngle, radius, point.wpt(), slice);
            // Both rectangles take the same offset, so the hole moves with its slice.
            var outerBounds = offset.ahwe(outerCircle);
            var innerBounds = offset.ahwe(innerCircle);

            var arcPath = CreateSlicePath(outerBounds, innerBounds, startAngle, sweepAngle);
            ChartHelper.afti(arcPath, point.wpy(), (ChartTheme) context.aejs().nqh(), pointIndex);
            context.aejr().icg(arcPath);

            var data = SliceShape.amng(pointIndex, FirstSeries, chartModel, context, outerBounds, innerBounds, startAngle, sweepAngle);
            __n5feceb66ffc86f38d952786c(data);

            // Each slice starts where the previous one ended, so the order of the values fixes
            // where each slice sits around the circle.
            startAngle += sweepAngle;
        }
    }

    protected override void AddLabels(DataLabelCollection labels, GraphicsContext context)
    {
        var names = ChartRendererBase.__n5feceb66ffc86f38d952786c(chartModel, FirstSeries);
        // The loop count comes from the names, not from the number of values drawn.
        for (int idx = 0; idx < names.Length; idx++)
        {
            DataLabel node =
                DataLabelFactory.uof(idx, FirstSeries.amoq().qga(idx),
                                       labels.ammh(), context);
            labels.ammu(node, names[idx]);
        }
    }

    private RectangleF GetOuterCircle(PointF center, float outerRadius)
    {
        return new RectangleF(
                center.X - outerRadius, center.Y - outerRadius,
                outerRadius * 2f, outerRadius * 2f);
    }

    private RectangleF GetInnerCircle(PointF center, float radius)
    {
        if (IsDoughnut)
        {
            var donut = (ChartOptions) chartModel;
            // With radius 100 and acfg() of 50, the hole has radius 50.
            var holeRadius = radius * donut.acfg() / 100f;
            return new RectangleF(
                    center.X - holeRadius, center.Y - holeRadius,
                    holeRadius * 2f, holeRadius * 2f);
        }
        // An empty rectangle makes CreateSlicePath draw a wedge instead of a ring.
        return RectangleF.Empty;
    }

    private float GetRadius(PieSlice slice)
    {
        var radius = slice.ahru();
        // The radius shrinks so that an exploded slice still fits: 120 with a value of 20 becomes
        // 100, and 100 plus 20 percent reaches 120 again.
        if (FirstSeries.amop().wpt() >= 0)
            radius /= 1f + FirstSeries.amop().wpt()/100f;
        return radius;
    }

    private static LabelPosition GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion,
                                       PieSlice slice)
    {
        if (explosion <= 0)
            return new LabelPosition();

        var rotatedStart = startAngle + 90.0f;
        var angle = AngleHelper.aglg(rotatedStart + sweepAngle/2);
        var distance = radius*(explosion/100f);
        var dx = distance * (float) Math.Sin(angle);
        var dy = -distance * (float) Math.Cos(angle);

        var arcSize = GetArcExtent(rotatedStart, sweepAngle, radius);
        var area = slice.__n4fc82b26aecb47d2868c4efb();

        // If the slice plus its shift passes half the area width, dx is cut to the room that is
        // left and dy is recomputed from the same angle; radius 100, half width 120 and dx 30 give
        // dx 20.
        if (arcSize.Width + Math.Abs(dx) > area.Width/2)
        {
            dx = (area.Width/2 - arcSize.Width)*(dx < 0 ? -1 : 1);
            dy = -dx / (float) Math.Tan(angle);
        }
        // This check runs second and may shrink dx again.
        if (arcSize.Height + Math.Abs(dy) > area.Height/2)
        {
            dy = (area.Height/2 - arcSize.Height)*(dy < 0 ? -1 : 1);
            dx = -dy * (float) Math.Tan(angle);
        }
        var offset = new LabelPosition();
        offset.ahwe(dx, dy);
        return offset;
    }

    /// <summary>
    /// Gives the slice's horizontal and vertical reach from the centre, using only the part of the
    /// arc inside the quarter turn that holds its middle.
    /// </summary>
    private static SizeF GetArcExtent(float start, float sweepAngle, float radius)
    {
        var end = start + sweepAngle;
        var middle = start + sweepAngle/2;
        // Whole turns are removed from the middle angle, so a middle of -30 becomes 330.
        var turns = (float)Math.Floor(middle / 360f) * 360f;
        start -= turns;
        end -= turns;
        middle -= turns;

        // Start 30 with sweep 120 has its middle at 90, so end is clamped to 90; radius 100 then
        // gives width 100 and height about 87.
        if (middle >= 0.0f && middle <= 90f)
        {
            if (start < 0f)
                start = 0f;
            if (end > 90f)
                end = 90f;
        }
        else if (middle > 90f && middle <= 180f)
        {
            if (start < 90f)
                start = 90f;
            if (end > 180f)
                end = 180f;
        }
        else if (middle > 180f && middle <= 270f)
        {
            if (start < 180f)
                start = 180f;
            if (end > 270f)
                end = 270f;
        }
        else if (middle > 270f && middle <= 360f)
        {
            if (start < 270f)
                start = 270f;
            if (end > 360f)
                end = 360f;
        }

        var startA = AngleHelper.aglg(start);
        var endA = AngleHelper.aglg(end);

        var width = MaxAbs(radius*(float)Math.Sin(startA), radius*(float)Math.Sin(endA));
        var height = MaxAbs(radius*(float)Math.Cos(startA), radius*(float)Math.Cos(endA));

        return new SizeF(width, height);
    }

    private static float MaxAbs(float a, float b)
    {
        return Math.Max(Math.Abs(a), Math.Abs(b));
    }

    private static SlicePath CreateSlicePath(RectangleF outerCircle, RectangleF innerCircle,
                                       float startAngle,
                                       float sweepAngle)
    {
        var wrapper = new SlicePath();
        var outerArc = new PathBuilder();
        var startCurve = new ArcSegment(outerCircle, startAngle, sweepAngle);
        outerArc.nga(startCurve);
        if (!innerCircle.IsEmpty)
        {
            // The inner arc runs backwards from the slice end, so the two joining lines close one
            // outline around the ring segment.
            var endCurve = new ArcSegment(innerCircle, startAngle + sweepAngle, -sweepAngle);

            outerArc.nfz(startCurve.ajmx(), endCurve.ajne());
            outerArc.nga(endCurve);
            outerArc.nfz(endCurve.ajmx(), startCurve.ajne());
        }
        else
        {
            outerArc.ngc(new PointF[] { startCurve.ajmx(), startCurve.ajnd(), startCurve.ajne() });
        }
        outerArc.nga(true);

        wrapper.icg(outerArc);
        return wrapper;
    }

    private static float[] GetRatios(ChartSeries series)
    {
        // Values stay raw, and GetAngleScale turns them into degrees; a value that is not a
        // NumericValue makes the cast throw.
        var ratios = new float[series.amoj()];
        for (var index = 0; index < series.amoj(); index++)
        {
            ratios[index] = (float) ((NumericValue) series.amoh().apbf(index)).aftr();
        }
        return ratios;
    }

    private static float GetAngleScale(float[] ratios)
    {
        // Values 10 and 30 give 9 degrees per unit.
        var sum = 0f;
        for (var i = 0; i < ratios.Length; i++)
        {
            sum += ratios[i];
        }
        // A sum of zero gives a scale of zero, so every sweep is empty.
        var max = (sum == 0f) ? 0f : 360f/sum;
        return max;
    }
}
