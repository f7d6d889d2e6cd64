/*
 * Lays out and draws a circular chart plane in which category values become angles around the plot
 * centre and value-axis values become distances from it. ConvertPolar is the single mapping used
 * for spokes, axis labels and series points. ComputeBounds grows the margins so category labels
 * around the ring fit, and ClampMargins then centres the circle in any leftover space. Every drawn
 * label is added to the shared Options.Shapes list.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlaneRenderer : ChartPlaneRenderer
{
    internal PolarPlaneRenderer(ChartAxis axisX, ChartAxis axisY, ChartPlaneOptions options, RectangleF bounds, bool build)
        : base(axisX, axisY, options, bounds)
    {
        Build(build);
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    internal float Radius
    {
        get
        {
            // Half the smaller plot dimension, so the circle fits both ways; a 300x200 plot gives
            // 100.
            if (!(PlotWidth > PlotHeight))
            {
                return PlotWidth / 2f;
            }
            return PlotHeight / 2f;
        }
    }

    private float TickSpacing
    {
        // Space between value-axis ticks; a radius of 100 with 5 ticks gives 25.
        get { return Radius / (ValueAxis.Items.Length - 1); }
    }

    private int LabelStep
    {
        get { return SeriesIndexer.GetLabelInterval(TickSpacing, ValueAxis.TextProperties, Options); }
    }

    private float RadiusStep
    {
        // Pixels per value unit; a radius of 100 over a range of 50 gives 2.
        get { return Radius / ValueAxis.Range; }
    }

    private float AngleStep
    {
        // Degrees per category unit; a range of 4 gives 90 degrees.
        get { return 360f / CategoryAxis.Range; }
    }

    public override PointF ConvertPoint(float x, float y)
    {
        // When inverted, x carries the category (angle) and y the value (radius); otherwise the
        // roles swap.
        float angleValue = IsInverted ? x : y;
        float radiusValue = IsInverted ? y : x;
        return ConvertPolar(angleValue, radiusValue);
    }

    private PointF ConvertPolar(float angleValue, float radiusValue)
    {
        // Offsetting by the axis minimums makes the minimum value land at the centre and the
        // minimum category at the arc's start angle.
        angleValue -= CategoryAxis.Minimum;
        radiusValue -= ValueAxis.Minimum;
        // A zero radius returns the centre directly instead of building a zero-size arc.
        if (MathUtil.IsZero((double)radiusValue))
        {
            return CenterPoint();
        }
        float angle = angleValue * AngleStep;
        float radius = radiusValue * RadiusStep;
        PointF center = CenterPoint();
        RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
        // The point is the end of an arc on a circle of this radius that starts at -90 degrees and
        // sweeps by the category angle.
        ArcSegment arc = new ArcSegment(circle, -90d, (double)angle);
        return arc.EndPoint;
    }

    public override PointF CenterPoint()
    {
        return new PointF(LeftMargin + PlotWidth / 2f, TopMargin + PlotHeight / 2f);
    }

    protected override void DrawPlane()
    {
        PointF center = CenterPoint();
        // Draws one spoke per category from the centre out to the value maximum, with that
        // category's label at the outer end.
        foreach (ChartSeries item in CategoryAxis.Items)
        {
            PointF end = ConvertPolar(item.Value, ValueAxis.Maximum);
            DrawLine(center, end, ValueAxis.LineFormat);
            DrawDataLabel(item, false);
        }
    }

    protected override void MeasureLayout()
    {
        for (int index = 0; index < ValueAxis.Items.Length; index++)
        {
            // Only every LabelStep-th value tick gets a label, always starting at index 0; a step
            // of 2 labels indices 0, 2, 4.
            if (index % LabelStep == 0)
            {
                DrawDataLabel(ValueAxis.Items[index], true);
            }
        }
    }

    protected override void DrawDataLabel(ChartSeries series, bool isValueLabel)
    {
        ChartAxis axis = isValueLabel ? ValueAxis : CategoryAxis;
        // Value labels sit along the spoke at the category maximum, while category labels sit on
        // the outer ring at their own angle.
        float angleValue = isValueLabel ? CategoryAxis.Maximum : series.Value;
        float radiusValue = isValueLabel ? series.Value : ValueAxis.Maximum;
        PointF anchor = ConvertPolar(angleValue, radiusValue);
        PointF position = anchor;
        ChartTextLabel label = series.CreateLabel(Options.DefaultTextFormat, axis.TextProperties, axis.LineFormat, Options);
        RectangleF bounds = label.Bounds;
        if (isValueLabel)
        {
            // Value labels are placed just left of their anchor and centred vertically on it.
            position = new PointF(anchor.X - (bounds.Width + AxisLabelSpacing), anchor.Y - bounds.Height / 2f);
        }
        else
        {
            float angle = (series.Value - CategoryAxis.Minimum) * AngleStep;
            // At 0 degrees the label goes above the anchor, between 0 and 180 to its right, at 180
            // below it, and between 180 and 360 to its left; any other angle keeps the anchor as
            // the label's top-left corner.
            if (angle == 0f)
            {
                position = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + LabelSpacing));
            }
            else if (angle > 0f && angle < 180f)
            {
                position = new PointF(anchor.X + LabelSpacing, anchor.Y - bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                position = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + LabelSpacing);
            }
            else if (angle > 180f && angle < 360f)
            {
                position = new PointF(anchor.X - bounds.Width - LabelSpacing, anchor.Y - bounds.Height / 2f);
            }
        }
        label.Shape.Transform.Translate(position.X, position.Y);
        Options.Shapes.Add((ChartShape)label.Shape);
    }

    protected override void Initialize()
    {
    }

    protected override void DrawSeries()
    {
        if (ValueAxis.SecondarySeriesGroup != null)
        {
            // The secondary group is drawn before the primary group.
            DrawSeriesGroup(false);
        }
        if (ValueAxis.SeriesGroup != null)
        {
            DrawSeriesGroup(true);
        }
    }

    private void DrawSeriesGroup(bool primary)
    {
        ChartSeries[] seriesItems = primary ? ValueAxis.Items : ValueAxis.SecondaryItems;
        ChartSeriesGroup group = primary ? ValueAxis.SeriesGroup : ValueAxis.SecondarySeriesGroup;
        foreach (ChartSeries series in seriesItems)
        {
            // Each value-axis item yields one point per category, all at the same radius.
            PointF[] points = new PointF[CategoryAxis.Items.Length];
            for (int index = 0; index < CategoryAxis.Items.Length; index++)
            {
                ChartSeries category = CategoryAxis.Items[index];
                points[index] = ConvertPolar(category.Value, series.Value);
            }
            DrawSeriesPoints(points, group, primary);
        }
    }

    protected override void ComputeBounds()
    {
        // The top margin is reset here; the other margins only ever grow through Math.Max.
        float topOffset = HeaderHeight + LabelSpacing;
        TopMargin = topOffset;
        foreach (ChartSeries item in CategoryAxis.Items)
        {
            float angle = (item.Value - CategoryAxis.Minimum) * AngleStep;
            double radians = MathUtil.ToRadians(angle);
            ChartTextLabel label = item.CreateLabel(Options.DefaultTextFormat, CategoryAxis.TextProperties, CategoryAxis.LineFormat, Options);
            RectangleF bounds = label.Bounds;
            float labelWidth = bounds.Width + LabelSpacing;
            if (angle == 0f || angle == 180f)
            {
                // Labels at 0 or 180 degrees are centred horizontally, so half their width can
                // extend beyond the radius on each side.
                LeftMargin = Math.Max(LeftMargin, labelWidth / 2f - Radius);
                RightMargin = Math.Max(RightMargin, labelWidth / 2f - Radius);
            }
            // Radius minus |sin|*Radius is the horizontal gap between the label point and the
            // circle's side; at 30 degrees with radius 100 the gap is 50, so an 80-wide label
            // overflows by 30.
            float overflow = labelWidth - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
            if (angle > 0f && angle < 180f)
            {
                RightMargin = Math.Max(RightMargin, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                LeftMargin = Math.Max(LeftMargin, overflow);
            }
            // With a top offset of 20, radius 100 and angle 0 this is 20 - 200 = -180, which
            // leaves the bottom margin unchanged.
            float bottom = topOffset - (Radius + (float)Math.Cos(radians) * Radius);
            BottomMargin = Math.Max(BottomMargin, bottom);
        }
        ClampMargins();
    }

    private void ClampMargins()
    {
        RectangleF plotBounds = PlotBounds;
        // The slack on each side when the circle is centred; if both margins fit within it they
        // are set equal, centring the circle, and otherwise they stay as computed.
        float horizontal = (plotBounds.Width - Radius * 2f) / 2f;
        float vertical = (plotBounds.Height - Radius * 2f) / 2f;
        if (LeftMargin < horizontal && RightMargin < horizontal)
        {
            LeftMargin = horizontal;
            RightMargin = horizontal;
        }
        if (TopMargin < vertical && BottomMargin < vertical)
        {
            TopMargin = vertical;
            BottomMargin = vertical;
        }
    }
}
