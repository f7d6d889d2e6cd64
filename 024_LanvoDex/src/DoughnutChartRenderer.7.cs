/*
 * Draws each value of the chart's first series as a ring slice, or as a pie wedge when the chart
 * is not a doughnut, and then attaches the data labels. Render sizes an outer square and a hole
 * square around the data point's center. It turns the values into sweep angles that split 360
 * degrees by share. It then walks the slices in turn, starting from the model's angle shifted back
 * 90 degrees. Each slice may be moved outward by its explosion percentage, is clamped to the
 * point's bounds, and is then built into a path and styled. AddLabels adds one label for each
 * label text.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Renders the slices and data labels of a doughnut chart.
/// </summary>
internal class DoughnutChartRenderer : ChartElementBase
{
    /// <summary>
    /// Set from the chart passed to the constructor. The explicit cast throws InvalidCastException
    /// if that chart is not a ChartModel.
    /// </summary>
    private readonly ChartModel chartModel;

    public DoughnutChartRenderer(Chart chart) : base(chart)
    {
        this.chartModel = (ChartModel)chart;
    }

    /// <summary>
    /// Only the model's first series is read, for values, formats and explosion.
    /// </summary>
    private ChartSeries PrimaryDoughnutSerie
    {
        get { return (ChartSeries)this.chartModel.ikt()[0]; }
    }

    private bool IsDoughnutChart
    {
        // When this is false, CreateSerieRect returns an empty rectangle, and CreatePath then
        // draws solid wedges with no hole.
        get { return this.chartModel.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart; }
    }

    internal override void Render(ChartItem item, PlaneContext context)
    {
        DataPoint dataPoint = (DataPoint)item;
        PointF zeroPoint = dataPoint.__n9f14025af0065b30e47e23eb();
        float size = this.GetSeriesSize(dataPoint);
        RectangleF boundsRect = CreateBoundsRect(zeroPoint, size);
        RectangleF serieRect = CreateSerieRect(zeroPoint, size);
        float[] values = GetValues(this.PrimaryDoughnutSerie);
        float itemSize = GetRatio(values);
        // CreateExplosionOffset adds these 90 degrees back before its own trigonometry.
        float angle = this.chartModel.__n6b86b273ff34fce19d6b804e() - 90;

        for (int seriesItemIndex = 0; seriesItemIndex < values.Length; seriesItemIndex++)
        {
            // The sweep is proportional to the value. For example, values {1, 3} give a ratio of
            // 90 and sweeps of 90 and 270 degrees.
            float sweepAngle = values[seriesItemIndex] * itemSize;

            PointFormat style = this.PrimaryDoughnutSerie.aobx().qmx(seriesItemIndex);
            // The offset is applied to both the outer and the hole rectangles, so an exploded
            // slice keeps its ring width.
            PointOffset offset = CreateExplosionOffset(angle, sweepAngle, size, style.xhl(), dataPoint);
            RectangleF outRect = offset.ajcl(boundsRect);
            RectangleF innerRect = offset.ajcl(serieRect);

            SliceGraphic itemPath = CreatePath(outRect, innerRect, angle, sweepAngle);
            SliceStyleApplier.agxy(itemPath, style.xhq(), (FillStyle)context.afnd().nuu(), seriesItemIndex);
            context.afnc().ifa(itemPath);
            SliceGraphicFactory wf = SliceGraphicFactory.aoan(seriesItemIndex, this.PrimaryDoughnutSerie, this.chartModel, context, outRect, innerRect, angle, sweepAngle);
            this.__n5feceb66ffc86f38d952786c(wf);
            // Each slice starts where the previous one ended.
            angle += sweepAngle;
        }
    }

    /// <summary>
    /// Label texts are matched by index to the series' point formats.
    /// </summary>
    protected override void AddLabels(ChartLabels labels, PlaneContext context)
    {
        String[] labelTexts = ChartElementBase.__n5feceb66ffc86f38d952786c(this.chartModel, this.PrimaryDoughnutSerie);
        for (var index = 0; index < labelTexts.Length; index++)
        {
            DataLabel label = DataLabelFactory.vco(index,
                this.PrimaryDoughnutSerie.aobx().qmx(index), labels.anzo(), context);
            labels.aoab(label, labelTexts[index]);
        }
    }

    private RectangleF CreateBoundsRect(PointF ptCenter, float fSize)
    {
        // This is a square with a side of twice the size, centered on the point.
        return new RectangleF(ptCenter.X - fSize, ptCenter.Y - fSize, fSize * 2, fSize * 2);
    }

    /// <summary>
    /// The hole radius is the given percentage of the outer radius. For example, a size of 100 with
    /// adfr() of 50 gives a 100x100 square.
    /// </summary>
    private RectangleF CreateSerieRect(PointF ptCenter, float fSize)
    {
        if (this.IsDoughnutChart)
        {
            DoughnutSettings settings = (DoughnutSettings)(object)this.chartModel;
            float newSize = fSize * settings.adfr() / 100f;
            return new RectangleF(ptCenter.X - newSize, ptCenter.Y - newSize, newSize * 2, newSize * 2);
        }

        return RectangleF.Empty;
    }

    /// <summary>
    /// The radius is shrunk so that exploded slices still fit. For example, a size of 100 with a
    /// series explosion of 25 gives 100 / 1.25 = 80. A negative explosion leaves the size
    /// unchanged.
    /// </summary>
    private float GetSeriesSize(DataPoint dataPoint)
    {
        float size = dataPoint.aiyb();
        return this.PrimaryDoughnutSerie.aobw().xhl() >= 0 ? size / (1 + this.PrimaryDoughnutSerie.aobw().xhl() / 100f) : size;
    }

    /// <summary>
    /// The offset moves the slice along its middle angle by the explosion percentage of the size.
    /// The angle is measured with 0 pointing up, since y is negated. For example, a middle angle of
    /// 90 moves the slice right by the full distance. An explosion of zero or less returns an empty
    /// offset.
    /// </summary>
    private static PointOffset CreateExplosionOffset(float angle, float sweepAngle, float size, int explosion, DataPoint dataPoint)
    {
        if (explosion <= 0)
            return new PointOffset();

        float startAngle = angle + 90f;
        double middleAngleRad = AngleUtil.ahpz(startAngle + sweepAngle / 2f);
        float distance = size * (explosion / 100f);
        float shiftX = distance * (float)Math.Sin(middleAngleRad);
        float shiftY = -distance * (float)Math.Cos(middleAngleRad);
        SizeF extent = CalculateShift(startAngle, sweepAngle, size);
        RectangleF bounds = dataPoint.__n4fc82b26aecb47d2868c4efb();

        // If the slice's reach plus the shift exceeds half the bounds, the shift on that axis is
        // cut to the remaining room, keeping its sign. The other component is then recomputed with
        // the tangent so the slice stays on the same ray.
        if (extent.Width + Math.Abs(shiftX) > bounds.Width / 2f)
        {
            shiftX = (bounds.Width / 2f - extent.Width) * (shiftX < 0f ? -1 : 1);
            shiftY = -shiftX / (float)Math.Tan(middleAngleRad);
        }

        if (extent.Height + Math.Abs(shiftY) > bounds.Height / 2f)
        {
            shiftY = (bounds.Height / 2f - extent.Height) * (shiftY < 0f ? -1 : 1);
            shiftX = -shiftY * (float)Math.Tan(middleAngleRad);
        }

        PointOffset offset = new PointOffset();
        offset.ajcl(shiftX, shiftY);
        return offset;
    }

    /// <summary>
    /// Estimates how far the slice reaches from the center on each axis. The slice is clipped to
    /// the quadrant that holds its middle angle, and the method takes the larger absolute sine and
    /// cosine at the clipped ends, times the size. For example, a start of 30 with a sweep of 90
    /// has a middle of 75, and its end is clipped from 120 to 90. That gives a width equal to the
    /// size and a height of 0.866 times the size.
    /// </summary>
    private static SizeF CalculateShift(Single angle, Single sweepAngle, float size)
    {
        float stopAngle = angle + sweepAngle;
        float middleAngle = angle + sweepAngle / 2f;
        // Removes whole turns based on the middle angle. For example, a middle angle of 400
        // becomes 40, and the start and end angles are shifted by the same 360.
        float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
        angle -= turns;
        stopAngle -= turns;
        middleAngle -= turns;

        if (middleAngle >= 0f && middleAngle <= 90f)
        {
            angle = angle < 0f ? 0f : angle;
            stopAngle = stopAngle > 90f ? 90f : stopAngle;
        }
        else if (middleAngle > 90f && middleAngle <= 180f)
        {
            angle = angle < 90f ? 90f : angle;
            stopAngle = stopAngle > 180f ? 180f : stopAngle;
        }
        else if (middleAngle > 180f && middleAngle <= 270f)
        {
            angle = angle < 180f ? 180f : angle;
            stopAngle = stopAngle > 270f ? 270f : stopAngle;
        }
        else if (middleAngle > 270f && middleAngle <= 360f)
        {
            angle = angle < 270f ? 270f : angle;
            stopAngle = stopAngle > 360f ? 360f : stopAngle;
        }

        double fistSliceAngleRad = AngleUtil.ahpz(angle);
        double localStopRad = AngleUtil.ahpz(stopAngle);

        float width = CalculateSize(size * (float)Math.Sin(fistSliceAngleRad), size * (float)Math.Sin(localStopRad));

        float height = CalculateSize(size * (float)Math.Cos(fistSliceAngleRad), size * (float)Math.Cos(localStopRad));
        return new SizeF(width, height);
    }

    private static float CalculateSize(float valY1, float valY2)
    {
        return Math.Max(Math.Abs(valY1), Math.Abs(valY2));
    }

    /// <summary>
    /// For a ring, the outer arc runs forward and a line joins it to the inner arc. The inner arc
    /// uses a negative sweep so it runs back toward the start angle, and a final line closes the
    /// outline. Without a hole, the outline goes through three points of the outer arc instead.
    /// </summary>
    private static SliceGraphic CreatePath(RectangleF outRect, RectangleF innerRect, float angle, float sweepAngle)
    {
        SliceGraphic slice = new SliceGraphic();
        PathBuilder path = new PathBuilder();
        ArcGeometry outerArc = new ArcGeometry(outRect, angle, sweepAngle);
        path.nkl(outerArc);

        if (!innerRect.IsEmpty)
        {
            ArcGeometry innerArc = new ArcGeometry(innerRect, angle + sweepAngle, -sweepAngle);
            path.nkk(outerArc.akur(), innerArc.akuy());
            path.nkl(innerArc);
            path.nkk(innerArc.akur(), outerArc.akuy());
        }
        else
        {
            path.nkn(new PointF[] { outerArc.akur(), outerArc.akux(), outerArc.akuy() });
        }

        path.nkl(true);
        slice.ifa(path);
        return slice;
    }

    /// <summary>
    /// Each value is cast to NumericValue, so a value of any other type throws
    /// InvalidCastException.
    /// </summary>
    private static float[] GetValues(ChartSeries serie)
    {
        float[] values = new float[serie.aobq()];
        for (int i = 0; i < serie.aobq(); i++)
            values[i] = (float)((NumericValue)serie.aobo().aqqa(i)).agyh();
        return values;
    }

    private static float GetRatio(float[] values)
    {
        float summ = 0;
        for (var index = 0; index < values.Length; index++)
            summ += values[index];
        // This gives degrees per unit of value. A zero sum returns 0, so every sweep is 0 and
        // nothing divides by zero.
        float ratio = (summ == 0f) ? 0f : 360f / summ;
        return ratio;
    }
}
