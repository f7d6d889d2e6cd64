/*
 * Draws a pie or doughnut chart from the first series only. RenderSeries shrinks the radius to
 * leave room for exploded slices and gives each value a sweep proportional to its share of 360
 * degrees. It moves exploded slices outward along their bisector within the plot area, then fills
 * and adds a closed path and a label for each slice. The chart must also be a ChartData, and a
 * RingShape when it is a doughnut.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class SeriesRenderer : SeriesRendererBase
{
    // Fields
    private ChartData _data;

    // Methods
    public SeriesRenderer(Chart chart) : base(chart)
    {
        _data = (ChartData)chart;
    }

    // Properties
    private Series FirstSeries
    {
        get { return (Series)_data.AllSeries[0]; }
    }

    private bool IsDoughnut
    {
        get { return _data.ChartType == DmlChartType.DoughnutChart; }
    }

    internal override void RenderSeries(RenderContext context, Canvas2 canvas)
    {
        SliceInfo slice = (SliceInfo)context;
        PointF center = slice.Center;
        float radius = GetRadius(slice);
        RectangleF outerBounds = GetOuterBounds(center, radius);
        RectangleF innerBounds = GetInnerBounds(center, radius);
        float[] values = GetValues(FirstSeries);
        float scale = GetScale(values);
        // Angles here run clockwise from the positive x axis, so subtracting 90 makes a
        // first-slice angle of 0 start at the top.
        float startAngle = _data.FirstSliceAngle - 90;
        for (int i = 0; i < values.Length; i++)
        {
            // With values 1, 1 and 2 the scale is 90, which gives sweeps of 90, 90 and 180
            // degrees.
            float sweep = values[i] * scale;
            SeriesPoint point = FirstSeries.Points.GetAt(i);
            ArcGeometry offset = GetExplosionOffset(startAngle, sweep, radius, point.Explosion, slice);
            RectangleF outerRect = offset.Offset(outerBounds);
            RectangleF innerRect = offset.Offset(innerBounds);
            GradientPath path = CreateSlicePath(outerRect, innerRect, startAngle, sweep);
            LabelHelper.ApplyFill(path, point.Format, (Palette)canvas.Style.Palette, i);
            canvas.Shapes.Add(path);
            SliceLabel label = SliceLabel.Create(i, FirstSeries, _data, canvas, outerRect, innerRect, startAngle, sweep);
            AddLabel(label);
            startAngle += sweep;
        }
    }

    protected override void RenderLabels(LabelRenderContext context, Canvas2 canvas)
    {
        string[] texts = SeriesRendererBase.GetLabelTexts(_data, FirstSeries);
        for (int i = 0; i < texts.Length; i++)
        {
            Label label = LabelFactory.Create(i, FirstSeries.Points.GetAt(i), context.Options, canvas);
            context.AddLabel(label, texts[i]);
        }
    }

    private RectangleF GetOuterBounds(PointF center, float radius)
    {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    }

    private RectangleF GetInnerBounds(PointF center, float radius)
    {
        RectangleF bounds = RectangleF.Empty;
        // A pie keeps RectangleF.Empty, which tells CreateSlicePath to close the wedge through the
        // center.
        if (IsDoughnut)
        {
            RingShape ring = (RingShape)_data;
            // HoleSize is a percentage of the radius: radius 100 with HoleSize 50 gives a hole
            // radius of 50.
            float holeRadius = radius * ring.HoleSize / 100f;
            bounds = new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
        }
        return bounds;
    }

    private float GetRadius(SliceInfo slice)
    {
        float radius = slice.Radius;
        // Shrinks the radius so a slice exploded by the default amount still reaches the original
        // edge: radius 100 with explosion 25 becomes 80, and 25 percent of 80 pushes the slice
        // back out to 100.
        if (FirstSeries.DefaultPoint.Explosion >= 0)
        {
            radius /= 1f + FirstSeries.DefaultPoint.Explosion / 100f;
        }
        return radius;
    }

    private static ArcGeometry GetExplosionOffset(float startAngle, float sweep, float radius, int explosion, SliceInfo slice)
    {
        if (explosion <= 0)
        {
            return new ArcGeometry();
        }
        // Adding 90 returns to angles measured from the top, so sin gives the horizontal part and
        // negative cos the vertical part; a bisector at 90 moves the slice right by the full
        // distance.
        float angle = startAngle + 90f;
        double middle = ColorMath.ToRadians(angle + sweep / 2f);
        float distance = radius * (explosion / 100f);
        float dx = distance * (float)Math.Sin(middle);
        float dy = -distance * (float)Math.Cos(middle);
        SizeF extent = GetSliceExtent(angle, sweep, radius);
        RectangleF plotArea = slice.PlotArea;
        // When the extent plus the shift passes half the plot area, the shift is cut to the
        // remaining room with its sign kept, and the tangent recomputes the other part so the
        // slice stays on its bisector.
        if (extent.Width + Math.Abs(dx) > plotArea.Width / 2f)
        {
            dx = (plotArea.Width / 2f - extent.Width) * (dx < 0f ? -1 : 1);
            dy = -dx / (float)Math.Tan(middle);
        }
        if (extent.Height + Math.Abs(dy) > plotArea.Height / 2f)
        {
            dy = (plotArea.Height / 2f - extent.Height) * (dy < 0f ? -1 : 1);
            dx = -dy * (float)Math.Tan(middle);
        }
        ArcGeometry offset = new ArcGeometry();
        offset.Offset(dx, dy);
        return offset;
    }

    private static SizeF GetSliceExtent(float startAngle, float sweep, float radius)
    {
        float endAngle = startAngle + sweep;
        float middle = startAngle + sweep / 2f;
        // Subtracting whole turns brings the bisector into 0–360, so a bisector at 370 becomes 10.
        float turns = (float)Math.Floor(middle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middle -= turns;
        // Clips both ends to the quadrant that holds the bisector, where sine and cosine are
        // monotonic, so the extremes fall at the ends; start 30 with sweep 40 gives width r·sin 70
        // and height r·cos 30.
        if (middle >= 0f && middle <= 90f)
        {
            startAngle = startAngle < 0f ? 0f : startAngle;
            endAngle = endAngle > 90f ? 90f : endAngle;
        }
        else if (middle > 90f && middle <= 180f)
        {
            startAngle = startAngle < 90f ? 90f : startAngle;
            endAngle = endAngle > 180f ? 180f : endAngle;
        }
        else if (middle > 180f && middle <= 270f)
        {
            startAngle = startAngle < 180f ? 180f : startAngle;
            endAngle = endAngle > 270f ? 270f : endAngle;
        }
        else if (middle > 270f && middle <= 360f)
        {
            startAngle = startAngle < 270f ? 270f : startAngle;
            endAngle = endAngle > 360f ? 360f : endAngle;
        }
        double start = ColorMath.ToRadians(startAngle);
        double end = ColorMath.ToRadians(endAngle);
        float width = MaxAbs(radius * (float)Math.Sin(start), radius * (float)Math.Sin(end));
        float height = MaxAbs(radius * (float)Math.Cos(start), radius * (float)Math.Cos(end));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    private static GradientPath CreateSlicePath(RectangleF outerRect, RectangleF innerRect, float startAngle, float sweep)
    {
        GradientPath result = new GradientPath();
        PathBuilder builder = new PathBuilder();
        ArcSegment outerArc = new ArcSegment(outerRect, (double)startAngle, (double)sweep);
        builder.AddSegment(outerArc);
        if (!innerRect.IsEmpty)
        {
            // The inner arc runs backwards from the end angle, so the outline goes out along the
            // outer arc and returns along the inner one to form a ring segment.
            ArcSegment innerArc = new ArcSegment(innerRect, (double)(startAngle + sweep), (double)(-sweep));
            builder.AddLine(outerArc.EndPoint, innerArc.StartPoint);
            builder.AddSegment(innerArc);
            builder.AddLine(innerArc.EndPoint, outerArc.StartPoint);
        }
        else
        {
            builder.AddLines(new PointF[] { outerArc.EndPoint, outerArc.Center, outerArc.StartPoint });
        }
        builder.SetClosed(true);
        result.Add(builder);
        return result;
    }

    private static float[] GetValues(Series series)
    {
        float[] values = new float[series.PointCount];
        for (int i = 0; i < series.PointCount; i++)
        {
            // Every value must be a NumericValue, or the cast throws InvalidCastException.
            values[i] = (float)((NumericValue)series.Values.GetAt(i)).Value;
        }
        return values;
    }

    private static float GetScale(float[] values)
    {
        float total = 0f;
        for (int i = 0; i < values.Length; i++)
        {
            total += values[i];
        }
        // A zero total gives scale 0, so every sweep is 0 instead of dividing by zero.
        return (total == 0f) ? 0f : 360f / total;
    }
}
