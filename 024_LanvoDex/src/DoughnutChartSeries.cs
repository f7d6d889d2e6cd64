using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using System;
using System.Drawing;

/// <summary>
/// Renders the slices and category labels of a pie or doughnut chart series.
/// </summary>
internal class DoughnutChartSeries : SeriesBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DoughnutChartSeries"/> class.
    /// </summary>
    /// <param name="model">The model<see cref="ChartModel"/></param>
    public DoughnutChartSeries(ChartModel model)
        : base(model)
    {
        // The model passed in is also kept as a series model; later casts to DoughnutModel and
        // ChartModel rely on it being both.
        why = (ChartSeriesModel)model;
    }

    /// <summary>
    /// Gets the first series of the chart.
    /// </summary>
    /// <returns>The <see cref="SeriesData"/></returns>
    private SeriesData GetSeries() { return (SeriesData)why.ico()[0]; }

    /// <summary>
    /// Tells whether the chart is a doughnut chart.
    /// </summary>
    /// <returns>The <see cref="bool"/></returns>
    private bool IsDoughnut() { return why.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart; }

    /// <summary>
    /// Draws one slice for each value of the series.
    /// </summary>
    /// <param name="context">The context<see cref="PlotContext"/></param>
    /// <param name="layout">The layout<see cref="ChartLayoutContext"/></param>
    internal override void RenderDataPoints(PlotContext context, ChartLayoutContext layout)
    {
        DataPoint point = (DataPoint)context;
        PointF center = point.__n9f14025af0065b30e47e23eb();
        float radius = GetRadius(point);
        var outerBounds = GetOuterBounds(center, radius);
        var innerBounds = GetInnerBounds(center, radius);
        float[] values = GetValues(GetSeries());
        float angleScale = GetAngleScale(values);
        // Subtracting 90 turns the first-slice angle, counted from the top, into the drawing
        // convention where zero degrees points right; for example a first-slice angle of 0 starts
        // drawing at -90.
        float startAngle = why.__n6b86b273ff34fce19d6b804e() - 90;
        for (int index = 0; index < values.Length; index++)
        {
            // Slices share 360 degrees in proportion to their values; with values 1, 1 and 2 the
            // sweeps are 90, 90 and 180.
            float sweepAngle = values[index] * angleScale;
            var item = GetSeries().alsu().pza(index);
            // The slice offset is applied to both rings, so an exploded doughnut segment moves as
            // one piece.
            var offset = GetSliceOffset(startAngle, sweepAngle, radius, item.win(), point);
            var outer = offset.ahgb(outerBounds);
            var inner = offset.ahgb(innerBounds);
            var path = CreateSegmentPath(outer, inner, startAngle, sweepAngle);
            ShapeUtil.afgo(path, item.wis(), (RenderTarget)layout.adwn().nla(), index);
            layout.adwm().hwv((ChartElement)path);
            var seriesPoint = SeriesPointFactory.alrk(index, GetSeries(), (ChartModel)why, layout, outer, inner, startAngle, sweepAngle);
            this.__n5feceb66ffc86f38d952786c(seriesPoint);
            // Each slice starts where the previous one ended, so the order of values fixes the
            // order of slices around the circle.
            startAngle += sweepAngle;
        }
    }

    /// <summary>
    /// Adds a label for each category of the series.
    /// </summary>
    /// <param name="context">The context<see cref="CategoryContext"/></param>
    /// <param name="layout">The layout<see cref="ChartLayoutContext"/></param>
    protected override void AddCategoryLabels(CategoryContext context, ChartLayoutContext layout)
    {
        // Only as many labels are added as this call returns, which may differ from the number of
        // slices.
        string[] labels = SeriesBase.__n5feceb66ffc86f38d952786c((ChartModel)why, GetSeries());
        for (int index = 0; index < labels.Length; index++)
        {
            var label = CategoryLabelFactory.uhq(index, GetSeries().alsu().pza(index), context.alql(), layout);
            context.alqy((ChartElement)label, labels[index]);
        }
    }

    /// <summary>
    /// Gets the bounds of the outer circle.
    /// </summary>
    /// <param name="center">The center<see cref="PointF"/></param>
    /// <param name="radius">The radius<see cref="float"/></param>
    /// <returns>The <see cref="RectangleF"/></returns>
    private RectangleF GetOuterBounds(PointF center, float radius)
    { return new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2); }

    /// <summary>
    /// Gets the bounds of the doughnut hole, or an empty rectangle for a pie chart.
    /// </summary>
    /// <param name="center">The center<see cref="PointF"/></param>
    /// <param name="radius">The radius<see cref="float"/></param>
    /// <returns>The <see cref="RectangleF"/></returns>
    private RectangleF GetInnerBounds(PointF center, float radius)
    {
        RectangleF bounds;
        if (IsDoughnut())
        {
            var doughnut = (DoughnutModel)why;
            // The hole size is a percentage of the outer radius; a radius of 80 at 50 percent
            // gives a hole radius of 40.
            float holeRadius = radius * doughnut.abug() / 100;
            bounds = new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2, holeRadius * 2);
        }
        else
            bounds = RectangleF.Empty;
        return bounds;
    }

    /// <summary>
    /// Gets the radius, reduced so that an offset slice still fits.
    /// </summary>
    /// <param name="point">The point<see cref="DataPoint"/></param>
    /// <returns>The <see cref="float"/></returns>
    private float GetRadius(DataPoint point)
    {
        float radius = point.ahbr();
        // Shrinking by the series-wide offset leaves room for slices pushed outward; a radius of
        // 100 with a 25 percent offset becomes 80, so 80 plus 20 still fits.
        if (GetSeries().alst().win() >= 0)
            radius /= (1 + (GetSeries().alst().win() / 100F));
        return radius;
    }

    /// <summary>
    /// Gets the offset of a slice away from the center, kept inside the plot area.
    /// </summary>
    /// <param name="startAngle">The startAngle<see cref="float"/></param>
    /// <param name="sweepAngle">The sweepAngle<see cref="float"/></param>
    /// <param name="radius">The radius<see cref="float"/></param>
    /// <param name="percent">The percent<see cref="int"/></param>
    /// <param name="point">The point<see cref="DataPoint"/></param>
    /// <returns>The <see cref="LabelPosition"/></returns>
    private static LabelPosition GetSliceOffset(float startAngle, float sweepAngle, float radius, int percent, DataPoint point)
    {
        // A zero or negative percent leaves the slice in place without computing any offset.
        if (percent <= 0)
            return new LabelPosition();
        // Adding 90 undoes the shift made when drawing, so angles here are measured clockwise from
        // the top, matching the sine for X and negative cosine for Y below.
        float angle = startAngle + 90;
        double middleAngle = AngleUtil.afyl(angle + sweepAngle / 2);
        float distance = radius * (percent / 100F);
        float offsetX = distance * (float)Math.Sin(middleAngle);
        float offsetY = -distance * (float)Math.Cos(middleAngle);
        SizeF extent = GetSegmentExtent(angle, sweepAngle, radius);
        RectangleF area = point.__n4fc82b26aecb47d2868c4efb();
        if ((extent.Width + Math.Abs(offsetX)) > area.Width / 2)
        {
            // When the slice would cross the side of the plot area, X is clamped to the space left
            // and Y is recomputed from the tangent so the slice still moves along its middle
            // angle.
            offsetX = (area.Width / 2 - extent.Width) * (offsetX < 0 ? -1 : 1);
            offsetY = -offsetX / (float)Math.Tan(middleAngle);
        }
        if ((extent.Height + Math.Abs(offsetY)) > area.Height / 2)
        {
            // The vertical check runs after the horizontal one and can shrink X again through the
            // same direction ratio.
            offsetY = (area.Height / 2 - extent.Height) * (offsetY < 0 ? -1 : 1);
            offsetX = -offsetY * (float)Math.Tan(middleAngle);
        }
        var result = new LabelPosition();
        result.ahgb(offsetX, offsetY);
        return result;
    }

    /// <summary>
    /// Gets the extent of a segment within the quadrant of its middle angle.
    /// </summary>
    /// <param name="startAngle">The startAngle<see cref="float"/></param>
    /// <param name="sweepAngle">The sweepAngle<see cref="float"/></param>
    /// <param name="radius">The radius<see cref="float"/></param>
    /// <returns>The <see cref="SizeF"/></returns>
    private static SizeF GetSegmentExtent(float startAngle, float sweepAngle, float radius)
    {
        float endAngle = startAngle + sweepAngle;
        float middleAngle = startAngle + sweepAngle / 2;
        // Only the part of the segment within the quadrant of its middle angle is measured, since
        // that part faces the direction the slice is pushed.
        if (0 <= middleAngle && middleAngle <= 90)
        {
            startAngle = startAngle < 0 ? 0 : startAngle;
            endAngle = endAngle > 90 ? 90 : endAngle;
        }
        else if (90 < middleAngle && middleAngle <= 180)
        {
            startAngle = startAngle < 90 ? 90 : startAngle;
            endAngle = endAngle > 180 ? 180 : endAngle;
        }
        else if (180 < middleAngle && middleAngle <= 270)
        {
            startAngle = startAngle < 180 ? 180 : startAngle;
            endAngle = endAngle > 270 ? 270 : endAngle;
        }
        else if (270 < middleAngle && middleAngle <= 360)
        {
            startAngle = startAngle < 270 ? 270 : startAngle;
            endAngle = endAngle > 360 ? 360 : endAngle;
        }
        double startRadians = AngleUtil.afyl(startAngle);
        double endRadians = AngleUtil.afyl(endAngle);
        float width = MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
        float height = MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
        return new SizeF(width, height);
    }

    /// <summary>
    /// Gets the larger of two absolute values.
    /// </summary>
    /// <param name="first">The first<see cref="float"/></param>
    /// <param name="second">The second<see cref="float"/></param>
    /// <returns>The <see cref="float"/></returns>
    private static float MaxAbs(float first, float second) { return Math.Max(Math.Abs(first), Math.Abs(second)); }

    /// <summary>
    /// Builds the path of a slice, or of a ring segment when an inner bound is given.
    /// </summary>
    /// <param name="outer">The outer<see cref="RectangleF"/></param>
    /// <param name="inner">The inner<see cref="RectangleF"/></param>
    /// <param name="startAngle">The startAngle<see cref="float"/></param>
    /// <param name="sweepAngle">The sweepAngle<see cref="float"/></param>
    /// <returns>The <see cref="GraphicsPath2"/></returns>
    private static GraphicsPath2 CreateSegmentPath(RectangleF outer, RectangleF inner, float startAngle, float sweepAngle)
    {
        var result = new GraphicsPath2();
        PathBuilder builder = new PathBuilder();
        var outerArc = new ArcSegment(outer, startAngle, sweepAngle);
        builder.nau(outerArc);
        if (!inner.IsEmpty)
        {
            // The inner arc runs backward from the end angle so that outer arc, join, inner arc
            // and join form one continuous outline.
            var innerArc = new ArcSegment(inner, startAngle + sweepAngle, -sweepAngle);
            builder.nat(outerArc.aiux(), innerArc.aive());
            builder.nau(innerArc);
            builder.nat(innerArc.aiux(), outerArc.aive());
        }
        else
        {
            // Without a hole the wedge closes through the center point given by aivd between the
            // arc's two endpoints.
            builder.naw(new PointF[]{
                outerArc.aiux(), outerArc.aivd(), outerArc.aive()
            });
        }
        builder.nau(true);
        result.hwv((ChartElement)builder);
        return result;
    }

    /// <summary>
    /// Reads the values of the series.
    /// </summary>
    /// <param name="series">The series<see cref="SeriesData"/></param>
    /// <returns>The <see cref="float[]"/></returns>
    private static float[] GetValues(SeriesData series)
    {
        var result = new float[series.alsn()];
        for (int index = 0; index < series.alsn(); index++)
            result[index] = (float)((DataValue)series.alsl().aofa(index)).afgx();
        return result;
    }

    /// <summary>
    /// Gets the angle in degrees that one unit of value takes.
    /// </summary>
    /// <param name="values">The values<see cref="float[]"/></param>
    /// <returns>The <see cref="float"/></returns>
    private static float GetAngleScale(float[] values)
    {
        float result = 0;
        for (int index = 0; index < values.Length; index++)
            result += values[index];
        // A zero total gives a scale of zero, so every sweep is empty; a negative total turns the
        // slices the other way.
        return (result == 0f) ? 0f : 360 / result;
    }
}
