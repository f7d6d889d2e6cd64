using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
///     Represents a pie and doughnut chart renderer.
/// </summary>
internal class DoughnutChartRenderer : SeriesRenderer
{
    private ChartSeriesModel m_chart;

    /// <summary>
    ///     Initializes a new instance of the
    ///     <see cref="DoughnutChartRenderer" />
    ///     class.
    /// </summary>
    /// <param name="chart">The chart.</param>
    public DoughnutChartRenderer(ChartHost2 chart)
        : base(chart)
    {
        m_chart = (ChartSeriesModel) chart;
    }

    #region Properties

    /// <summary>
    ///     Gets the series of the chart.
    /// </summary>
    /// <value>
    ///     The series of the chart.
    /// </value>
    private SeriesData Series
    {
        get
        {
            return (SeriesData) m_chart.Series[0];
        }
    }

    /// <summary>
    ///     Gets a value indicating whether this instance is doughnut.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance is doughnut; otherwise, <c>false</c>.
    /// </value>
    private bool IsDoughnut
    {
        get
        {
            return m_chart.ChartType == DmlChartType.DoughnutChart;
        }
    }

    #endregion

    /// <summary>
    ///     Measures the slices.
    /// </summary>
    /// <param name="chartFrame">The chart frame.</param>
    /// <param name="info">The info.</param>
    internal override void Render(ChartPanel chartFrame, RenderContext info)
    {
        PieSlice slice = (PieSlice) chartFrame;
        PointF center = slice.Center;
        float radius = MeasureRadius(slice);
        RectangleF outerRect = MeasureCenterRect(center, radius);
        RectangleF innerRect = MeasureHoleRect(center, radius);
        float[] values = ReadValues(Series);
        float angleRate = MeasureAngleRate(values);
        float startAngle = m_chart.StartAngle - 90;

        for (int index = 0; index < values.Length; index++)
        {
            float sweepAngle = values[index]*angleRate;

            SliceInfo dataPoint = Series.DataPoints[index];

            LabelPlacement piePoints = MeasureSlicePoints(startAngle, sweepAngle, radius,
                dataPoint.Explosion, slice);

            RectangleF outerRectangle = piePoints.Offset(outerRect);
            RectangleF innerRectangle = piePoints.Offset(innerRect);

            GradientPath path = MeasurePath(outerRectangle, innerRectangle, startAngle, sweepAngle);

            ElementUtil.FillPathGeometry(path, dataPoint.Fill, (ColorPalette) info.Style.Palette, index);

            info.Slices.Add(path);

            SliceElement drawableSlice = SliceElement.Create(index, Series, m_chart, info, outerRectangle,
                innerRectangle, startAngle,
                sweepAngle);

            MeasureDataLabel(drawableSlice);

            startAngle += sweepAngle;
        }
    }

    /// <summary>
    ///     Measures the legend.
    /// </summary>
    /// <param name="legend">The legend.</param>
    /// <param name="info">The info.</param>
    protected override void MeasureLegend(LegendRenderer legend, RenderContext info)
    {
        string[] names = ReadCategoryNames(m_chart, Series);

        for (int index = 0; index < names.Length; index++)
        {
            LabelElement label = LabelFactory.Create(index, Series.DataPoints[index], legend.Style, info);

            legend.Add(label, names[index]);
        }
    }

    #region Methods

    /// <summary>
    ///     Measures the rectangle of the given radius around the center.
    /// </summary>
    /// <param name="center">The center.</param>
    /// <param name="radius">The radius.</param>
    /// <returns>The rectangle.</returns>
    private RectangleF MeasureCenterRect(PointF center, float radius)
    {
        return new RectangleF(center.X - radius, center.Y - radius, radius*2f, radius*2f);
    }

    /// <summary>
    ///     Measures the rectangle of the doughnut hole.
    /// </summary>
    /// <param name="center">The center.</param>
    /// <param name="radius">The radius.</param>
    /// <returns>The hole rectangle, or an empty rectangle for a pie.</returns>
    private RectangleF MeasureHoleRect(PointF center, float radius)
    {
        RectangleF rect = RectangleF.Empty;
        if (IsDoughnut)
        {
            DoughnutOptions doughnut = (DoughnutOptions) m_chart;
            float holeRadius = radius*doughnut.HoleSize/100f;
            rect = new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius*2f, holeRadius*2f);
        }
        return rect;
    }

    /// <summary>
    ///     Measures the radius, leaving room for the explosion.
    /// </summary>
    /// <param name="slice">The slice.</param>
    /// <returns>The radius.</returns>
    private float MeasureRadius(PieSlice slice)
    {
        float radius = slice.Radius;
        if (Series.Format.Explosion >= 0)
            radius /= 1f + Series.Format.Explosion/100f;
        return radius;
    }

    /// <summary>
    ///     Measures the offset of an exploded slice.
    /// </summary>
    /// <param name="startAngle">The start angle.</param>
    /// <param name="sweepAngle">The sweep angle.</param>
    /// <param name="radius">The radius.</param>
    /// <param name="explosion">The explosion.</param>
    /// <param name="slice">The slice.</param>
    /// <returns>The slice offset.</returns>
    private static LabelPlacement MeasureSlicePoints(float startAngle, float sweepAngle, float radius, int explosion,
        PieSlice slice)
    {
        if (explosion <= 0)
            return new LabelPlacement();

        float angle = startAngle + 90f;
        double middleAngle = AngleUtil.ToRadians(angle + sweepAngle/2f);
        float distance = radius*(explosion/100f);
        float offsetX = distance*(float) Math.Sin(middleAngle);
        float offsetY = -distance*(float) Math.Cos(middleAngle);
        SizeF size = MeasureSliceSize(angle, sweepAngle, radius);
        RectangleF bounds = slice.Bounds;

        if (size.Width + Math.Abs(offsetX) > bounds.Width/2f)
        {
            offsetX = (bounds.Width/2f - size.Width)*(offsetX < 0f ? -1 : 1);
            offsetY = -offsetX/(float) Math.Tan(middleAngle);
        }

        if (size.Height + Math.Abs(offsetY) > bounds.Height/2f)
        {
            offsetY = (bounds.Height/2f - size.Height)*(offsetY < 0f ? -1 : 1);
            offsetX = -offsetY*(float) Math.Tan(middleAngle);
        }

        LabelPlacement points = new LabelPlacement();
        points.Offset(offsetX, offsetY);
        return points;
    }

    /// <summary>
    ///     Measures the extent of a slice within its quadrant.
    /// </summary>
    /// <param name="startAngle">The start angle.</param>
    /// <param name="sweepAngle">The sweep angle.</param>
    /// <param name="radius">The radius.</param>
    /// <returns>The size of the slice.</returns>
    private static SizeF MeasureSliceSize(float startAngle, float sweepAngle, float radius)
    {
        float endAngle = startAngle + sweepAngle;
        float middleAngle = startAngle + sweepAngle/2f;
        float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middleAngle -= turns;

        if (middleAngle >= 0f && middleAngle <= 90f)
        {
            startAngle = startAngle < 0f ? 0f : startAngle;
            endAngle = endAngle > 90f ? 90f : endAngle;
        }
        else if (middleAngle > 90f && middleAngle <= 180f)
        {
            startAngle = startAngle < 90f ? 90f : startAngle;
            endAngle = endAngle > 180f ? 180f : endAngle;
        }
        else if (middleAngle > 180f && middleAngle <= 270f)
        {
            startAngle = startAngle < 180f ? 180f : startAngle;
            endAngle = endAngle > 270f ? 270f : endAngle;
        }
        else if (middleAngle > 270f && middleAngle <= 360f)
        {
            startAngle = startAngle < 270f ? 270f : startAngle;
            endAngle = endAngle > 360f ? 360f : endAngle;
        }

        double start = AngleUtil.ToRadians(startAngle);
        double end = AngleUtil.ToRadians(endAngle);
        float width = MaxAbs(radius*(float) Math.Sin(start), radius*(float) Math.Sin(end));
        float height = MaxAbs(radius*(float) Math.Cos(start), radius*(float) Math.Cos(end));
        return new SizeF(width, height);
    }

    /// <summary>
    ///     Gets the larger absolute value.
    /// </summary>
    /// <param name="first">The first value.</param>
    /// <param name="second">The second value.</param>
    /// <returns>The larger absolute value.</returns>
    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    /// <summary>
    ///     Measures the path of a slice.
    /// </summary>
    /// <param name="outerRect">The outer rectangle.</param>
    /// <param name="innerRect">The inner rectangle.</param>
    /// <param name="startAngle">The start angle.</param>
    /// <param name="sweepAngle">The sweep angle.</param>
    /// <returns>The path of the slice.</returns>
    private static GradientPath MeasurePath(RectangleF outerRect, RectangleF innerRect, float startAngle,
        float sweepAngle)
    {
        GradientPath path = new GradientPath();
        PathBuilder builder = new PathBuilder();
        ArcSegment outerArc = new ArcSegment(outerRect, startAngle, sweepAngle);
        builder.AddArc(outerArc);

        if (!innerRect.IsEmpty)
        {
            ArcSegment innerArc = new ArcSegment(innerRect, startAngle + sweepAngle, -sweepAngle);
            builder.AddLine(outerArc.EndPoint, innerArc.StartPoint);
            builder.AddArc(innerArc);
            builder.AddLine(innerArc.EndPoint, outerArc.StartPoint);
        }
        else
        {
            builder.AddLines(new PointF[] {outerArc.EndPoint, outerArc.Center, outerArc.StartPoint});
        }

        builder.CloseFigure(true);
        path.Add(builder);
        return path;
    }

    /// <summary>
    ///     Measures the angle rate.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <returns>The angle rate.</returns>
    private static float MeasureAngleRate(float[] values)
    {
        //get the sum value.
        float sumValue = 0;
        for (int index = 0; index < values.Length; index++)
            sumValue += values[index];
        //get the angle rate through the sum value.
        return (sumValue == 0f) ? 0f : 360/sumValue;
    }

    /// <summary>
    ///     Reads the values.
    /// </summary>
    /// <param name="series">The series.</param>
    /// <returns>The float array of the values.</returns>
    private static float[] ReadValues(SeriesData series)
    {
        float[] value = new float[series.Count];

        for (int index = 0; index < series.Count; index++)
            value[index] = (float) ((DataPoint) series.Values[index]).Value;
        return value;
    }

    #endregion
}
