/*
 * Lays out a circular chart plane in which a category sets the angle around the center and a value
 * sets the distance from it. The radius is half the smaller plot dimension, and angle and radius
 * scale from the axis spans. Spokes run from the center to the maximum value at each category
 * tick, and gridlines are polygons that join every category position at one value tick. Category
 * labels sit around the rim, and value labels sit along the spoke at the category maximum.
 * CalculateMargins widens margins so rim labels fit, then CenterPlot centers the circle when there
 * is spare room.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class dmlPolarPlane : dmlBasePlane
{
    internal dmlPolarPlane(ChartAxis firstAxis, ChartAxis secondAxis, ChartRenderContext renderContext, RectangleF bounds, bool categoryFirst)
        : base(firstAxis, secondAxis, renderContext, bounds)
    {
        SetCategoryFirst(categoryFirst);
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    /// <summary>
    /// Half the shorter plot side keeps the whole circle inside the plot; for example, a 400x300
    /// plot gives a radius of 150.
    /// </summary>
    internal float Radius
    {
        get
        {
            if (GetPlotWidth() > GetPlotHeight())
            {
                return GetPlotHeight() / 2f;
            }
            return GetPlotWidth() / 2f;
        }
    }

    /// <summary>
    /// This is the spacing between rings of adjacent value ticks; for example, six ticks on a
    /// radius of 150 are 30 apart.
    /// </summary>
    private float ValueTickRadius
    {
        get { return Radius / (valuesAxis.GetTicks().Length - 1); }
    }

    private int LabelInterval
    {
        get { return LabelIntervalHelper.GetInterval(ValueTickRadius, valuesAxis.GetTextFormat(), context); }
    }

    private float RadiusPerUnit
    {
        get { return Radius / valuesAxis.GetSpan(); }
    }

    /// <summary>
    /// For example, a category span of 4 gives 90 degrees for each category step.
    /// </summary>
    private float AnglePerCategory
    {
        get { return 360f / categoryAxis.GetSpan(); }
    }

    /// <summary>
    /// The categoryFirst flag decides which of x and y is the category coordinate.
    /// </summary>
    public override PointF GetPlotPoint(float x, float y)
    {
        if (categoryFirst)
        {
            return ToPoint(x, y);
        }
        return ToPoint(y, x);
    }

    private PointF ToPoint(float category, float value)
    {
        category -= categoryAxis.GetMinimum();
        value -= valuesAxis.GetMinimum();
        // A value at the axis minimum maps straight to the center, so no zero-size circle is
        // built.
        if (DmlChartUtils.IsZero((double)value))
        {
            return GetCenter();
        }
        float angle = category * AnglePerCategory;
        float radius = value * RadiusPerUnit;
        PointF center = GetCenter();
        RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
        // The arc starts at -90 degrees and sweeps by the category angle, and its end point is the
        // plotted position, so angle 0 is the point the label code treats as the top.
        EllipseArc arc = new EllipseArc(circle, -90d, (double)angle);
        return arc.GetEndPoint();
    }

    public override PointF GetCenter()
    {
        return new PointF(leftMargin + GetPlotWidth() / 2f, topMargin + GetPlotHeight() / 2f);
    }

    protected override void DrawCategoryLines()
    {
        PointF center = GetCenter();
        foreach (AxisTick tick in categoryAxis.GetTicks())
        {
            // Each spoke ends at the maximum value and takes the values axis line format.
            PointF end = ToPoint(tick.GetValue(), valuesAxis.GetMaximum());
            DrawLine(center, end, valuesAxis.GetLineFormat());
            AddLabel(tick, false);
        }
    }

    protected override void DrawValueLabels()
    {
        for (int index = 0; index < valuesAxis.GetTicks().Length; index++)
        {
            // Only every LabelInterval-th tick gets a label; with an interval of 2, ticks 0, 2 and
            // 4 are labeled.
            if (index % LabelInterval == 0)
            {
                AddLabel(valuesAxis.GetTicks()[index], true);
            }
        }
    }

    protected override void PlaceLabel(AxisTick tick, bool isValueLabel)
    {
        ChartAxis axis = isValueLabel ? valuesAxis : categoryAxis;
        // Value labels are anchored on the spoke at the category maximum, and category labels are
        // anchored on the rim at the maximum value.
        float category = isValueLabel ? categoryAxis.GetMaximum() : tick.GetValue();
        float value = isValueLabel ? tick.GetValue() : valuesAxis.GetMaximum();
        PointF anchor = ToPoint(category, value);
        PointF position = anchor;
        AxisLabel label = tick.CreateLabel(context.GetGraphics(), axis.GetTextFormat(), axis.GetLineFormat(), context);
        RectangleF bounds = label.GetBounds();

        if (isValueLabel)
        {
            // A value label sits to the left of its anchor and is centered vertically on it.
            position = new PointF(anchor.X - (bounds.Width + valueLabelSpacing), anchor.Y - bounds.Height / 2f);
        }
        else
        {
            float angle = (tick.GetValue() - categoryAxis.GetMinimum()) * AnglePerCategory;
            // The label goes above the anchor at 0 degrees, to the right between 0 and 180, below
            // at 180, and to the left between 180 and 360.
            if (angle == 0f)
            {
                position = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + labelSpacing));
            }
            else if (angle > 0f && angle < 180f)
            {
                position = new PointF(anchor.X + labelSpacing, anchor.Y - bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                position = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + labelSpacing);
            }
            else if (angle > 180f && angle < 360f)
            {
                position = new PointF(anchor.X - bounds.Width - labelSpacing, anchor.Y - bounds.Height / 2f);
            }
        }

        label.GetShape().GetTransform().Translate(position.X, position.Y);
        context.GetShapes().Add((ShapeElement)label.GetShape());
    }

    /// <summary>
    /// The empty body means this plane draws no tick marks.
    /// </summary>
    protected override void DrawTickMarks()
    {
    }

    protected override void DrawGridlines()
    {
        // Minor polygons are drawn before major ones.
        if (valuesAxis.GetMinorGridlines() != null)
        {
            DrawGridPolygons(false);
        }
        if (valuesAxis.GetMajorGridlines() != null)
        {
            DrawGridPolygons(true);
        }
    }

    private void DrawGridPolygons(bool major)
    {
        AxisTick[] ticks = major ? valuesAxis.GetTicks() : valuesAxis.GetMinorTicks();
        GridlineFormat format = major ? valuesAxis.GetMajorGridlines() : valuesAxis.GetMinorGridlines();
        foreach (AxisTick tick in ticks)
        {
            AxisTick[] categories = categoryAxis.GetTicks();
            // Each value tick gives one polygon with a vertex at every category tick, so gridlines
            // are straight-edged rather than circular.
            PointF[] points = new PointF[categories.Length];
            for (int index = 0; index < categories.Length; index++)
            {
                points[index] = ToPoint(categories[index].GetValue(), tick.GetValue());
            }
            DrawPolygon(points, format, major);
        }
    }

    protected override void CalculateMargins()
    {
        float top = chartTop + labelSpacing;
        topMargin = top;
        foreach (AxisTick tick in categoryAxis.GetTicks())
        {
            float angle = (tick.GetValue() - categoryAxis.GetMinimum()) * AnglePerCategory;
            double radians = DmlChartUtils.DegreesToRadians(angle);
            AxisLabel label = tick.CreateLabel(context.GetGraphics(), categoryAxis.GetTextFormat(), categoryAxis.GetLineFormat(), context);
            float labelWidth = label.GetBounds().Width + labelSpacing;

            // Labels at 0 and 180 degrees are centered horizontally on the rim, so only half their
            // width beyond the radius needs margin.
            if (angle == 0f || angle == 180f)
            {
                leftMargin = Math.Max(leftMargin, labelWidth / 2f - Radius);
                rightMargin = Math.Max(rightMargin, labelWidth / 2f - Radius);
            }

            // This is the label width minus the horizontal room between the label's rim point and
            // the circle's side edge; for example, with radius 100 at 90 degrees, sin is 1 and the
            // overhang is the full label width.
            float overhang = labelWidth - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
            if (angle > 0f && angle < 180f)
            {
                rightMargin = Math.Max(rightMargin, overhang);
            }
            else if (angle > 180f && angle < 360f)
            {
                leftMargin = Math.Max(leftMargin, overhang);
            }

            float vertical = top - (Radius + (float)Math.Cos(radians) * Radius);
            bottomMargin = Math.Max(bottomMargin, vertical);
        }
        CenterPlot();
    }

    private void CenterPlot()
    {
        // For example, a plane 500 wide with radius 150 leaves 100 on each side, which replaces
        // both margins when both are smaller, so the circle is centered.
        float horizontal = (planeBounds.Width - Radius * 2f) / 2f;
        float vertical = (planeBounds.Height - Radius * 2f) / 2f;
        if (leftMargin < horizontal && rightMargin < horizontal)
        {
            leftMargin = horizontal;
            rightMargin = horizontal;
        }
        if (topMargin < vertical && bottomMargin < vertical)
        {
            topMargin = vertical;
            bottomMargin = vertical;
        }
    }
}
