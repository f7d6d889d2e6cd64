/*
 * Lays out and draws a polar chart plane, where category values become angles around a center and
 * values become distances from it. PolarToPoint is the one mapping used for spokes, labels and
 * gridline polygons. LayoutLabels grows the margins so category labels fit around the circle, then
 * FitMargins centers the plot where the margins allow. Radius, angle step and radius step are
 * computed from the current plot size and axis scales on every access.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : ChartRendererBase
{
    #region 初始化

    internal PolarChartPlane(ChartAxes axes, AxisOptions options, RectangleF bounds, bool primary)
        : base(axes.GetCategoryAxis(), axes.GetValueAxis(), options, bounds, primary)
    {
        Initialize();
    }

    #endregion

    #region 重写或新增方法

    public override PointF TransformPoint(float x, float y)
    {
        // When naturalOrder is false the inputs swap roles, so x is read as the value and y as the
        // category.
        float categoryValue = naturalOrder ? x : y;
        float value = naturalOrder ? y : x;
        return PolarToPoint(categoryValue, value);
    }

    private PointF PolarToPoint(float categoryValue, float value)
    {
        // Shifting by each scale's minimum puts the first category at angle zero and the minimum
        // value at the center.
        categoryValue -= categoryAxis.Scale.Minimum;
        value -= valueAxis.Scale.Minimum;
        // A value offset that AngleHelper.IsInvalid rejects collapses the point onto the center.
        if (AngleHelper.IsInvalid((double)value))
        {
            return GetCenterPoint();
        }

        // Example: a category span of 4 gives 90 degrees per category, so offset 1 lands at 90;
        // with Radius 100 and value span 10, offset 5 gives radius 50.
        float angle = categoryValue * AnglePerCategory;
        float radius = value * RadiusPerUnit;
        PointF center = GetCenterPoint();
        RectangleF rect = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
        // The plotted point is the end of an arc that starts at -90 degrees and sweeps the
        // category angle on the circle of that radius.
        EllipseGeometry arc = new EllipseGeometry(rect, -90d, (double)angle);
        return arc.GetEndPoint();
    }

    /// <summary>
    /// 获得坐标系的中心点。
    /// </summary>
    /// <returns></returns>
    public override PointF GetCenterPoint()
    {
        return new PointF(leftMargin + PlotWidth / 2f, topMargin + PlotHeight / 2f);
    }

    /// <summary>
    /// Draws a spoke from the center to the maximum-value circle at each category major tick and
    /// labels it, inside a state popped before returning.
    /// </summary>
    protected override GraphicsState BuildDataSeries()
    {
        PointF center = GetCenterPoint();
        GraphicsState state = new GraphicsState();
        canvas.PushState(state);
        ChartSeries[] ticks = categoryAxis.Scale.MajorTicks;
        for (int i = 0; i < ticks.Length; i++)
        {
            ChartSeries tick = ticks[i];
            PointF end = PolarToPoint(tick.GetValue(), valueAxis.Scale.Maximum);
            DrawLine(center, end, valueAxis.ShapeFormat);
            RenderLabel(tick, false);
        }
        canvas.PopState();
        return state;
    }

    protected override GraphicsState BuildLabelSeries()
    {
        GraphicsState state = new GraphicsState();
        canvas.PushState(state);
        // Only ticks whose index is a multiple of LabelInterval are labelled, starting with index
        // 0.
        for (int i = 0; i < valueAxis.Scale.MajorTicks.Length; i++)
        {
            if (i % LabelInterval == 0)
            {
                RenderLabel(valueAxis.Scale.MajorTicks[i], true);
            }
        }
        canvas.PopState();
        return state;
    }

    protected override void DrawLabel(ChartSeries tick, bool isValueLabel)
    {
        AxisData axis = isValueLabel ? valueAxis : categoryAxis;
        // Value labels sit on the spoke at the category maximum, a full 360 degrees; category
        // labels sit on the outer circle.
        float categoryValue = isValueLabel ? categoryAxis.Scale.Maximum : tick.GetValue();
        float value = isValueLabel ? tick.GetValue() : valueAxis.Scale.Maximum;
        PointF point = PolarToPoint(categoryValue, value);
        PointF location = point;
        LabelLayout label = tick.CreateLabel(canvas.Graphics, axis.TextFormat, axis.ShapeFormat, canvas);
        RectangleF labelBounds = label.Bounds;

        if (isValueLabel)
        {
            // Value labels go left of their point, vertically centered, with the label offset as a
            // gap.
            location = new PointF(point.X - (labelBounds.Width + valueAxis.LabelOffset), point.Y - labelBounds.Height / 2f);
        }
        else
        {
            float angle = (tick.GetValue() - categoryAxis.Scale.Minimum) * AnglePerCategory;
            // Category labels go centered above at 0, right of the point below 180, centered below
            // at 180, and left beyond it; any other angle, such as exactly 360, leaves the label
            // at the point itself.
            if (angle == 0f)
            {
                location = new PointF(point.X - labelBounds.Width / 2f, point.Y - (labelBounds.Height + categoryAxis.LabelOffset));
            }
            else if (angle > 0f && angle < 180f)
            {
                location = new PointF(point.X + categoryAxis.LabelOffset, point.Y - labelBounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                location = new PointF(point.X - labelBounds.Width / 2f, point.Y + categoryAxis.LabelOffset);
            }
            else if (angle > 180f && angle < 360f)
            {
                location = new PointF(point.X - labelBounds.Width - categoryAxis.LabelOffset, point.Y - labelBounds.Height / 2f);
            }
        }

        label.TextElement.Position.MoveTo(location.X, location.Y);
        canvas.CurrentGroup.Add(label.TextElement);
    }

    protected override void ResetLayout()
    {
    }

    protected override void RenderAll()
    {
        // Minor gridlines are drawn before major ones, each only when the value axis defines it.
        if (valueAxis.MinorGridlines != null)
        {
            DrawGridlines(false);
        }
        if (valueAxis.MajorGridlines != null)
        {
            DrawGridlines(true);
        }
    }

    private void DrawGridlines(bool major)
    {
        ChartSeries[] ticks = major ? valueAxis.Scale.MajorTicks : valueAxis.Scale.MinorTicks;
        ChartDataSet gridlines = major ? valueAxis.MajorGridlines : valueAxis.MinorGridlines;
        for (int i = 0; i < ticks.Length; i++)
        {
            ChartSeries tick = ticks[i];
            // Each value tick yields one polygon with a vertex on every category spoke at that
            // tick's radius.
            PointF[] points = new PointF[categoryAxis.Scale.MajorTicks.Length];
            for (int j = 0; j < categoryAxis.Scale.MajorTicks.Length; j++)
            {
                ChartSeries category = categoryAxis.Scale.MajorTicks[j];
                points[j] = PolarToPoint(category.GetValue(), tick.GetValue());
            }
            DrawGridPolygon(points, gridlines, major);
        }
    }

    protected override void LayoutLabels()
    {
        float labelSpace = categoryAxis.MaxLabelHeight + categoryAxis.LabelOffset;
        topMargin = labelSpace;
        ChartSeries[] ticks = categoryAxis.Scale.MajorTicks;
        for (int i = 0; i < ticks.Length; i++)
        {
            ChartSeries tick = ticks[i];
            float angle = (tick.GetValue() - categoryAxis.Scale.Minimum) * AnglePerCategory;
            double radians = AngleHelper.ToRadians(angle);
            LabelLayout label = tick.CreateLabel(canvas.Graphics, categoryAxis.TextFormat, categoryAxis.ShapeFormat, canvas);
            RectangleF labelBounds = label.Bounds;
            float width = labelBounds.Width + categoryAxis.LabelOffset;

            // Labels at 0 or 180 degrees are centered on their spoke, so half their padded width
            // beyond the radius is needed on both sides.
            if (angle == 0f || angle == 180f)
            {
                leftMargin = Math.Max(leftMargin, width / 2f - Radius);
                rightMargin = Math.Max(rightMargin, width / 2f - Radius);
            }

            // Width the label needs beyond the gap from its spoke end to the circle's side; at 90
            // degrees sin is 1, so the whole padded width overflows.
            float overflow = width - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
            if (angle > 0f && angle < 180f)
            {
                rightMargin = Math.Max(rightMargin, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                leftMargin = Math.Max(leftMargin, overflow);
            }

            // At 180 degrees cos is -1, so the spoke end touches the bottom and the full reserved
            // label space becomes bottom overflow; margins only ever grow here.
            float bottomOverflow = labelSpace - (Radius + (float)Math.Cos(radians) * Radius);
            bottomMargin = Math.Max(bottomMargin, bottomOverflow);
        }
        FitMargins();
    }

    private void FitMargins()
    {
        if (Radius < 0f)
        {
            leftMargin = 0f;
            rightMargin = 0f;
            topMargin = 0f;
            bottomMargin = 0f;
        }

        // Both sides are set to center the circle only when both are smaller; 400-wide bounds with
        // Radius 150 give 50 per side.
        float horizontal = (bounds.Width - Radius * 2f) / 2f;
        float vertical = (bounds.Height - Radius * 2f) / 2f;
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

    #endregion

    #region 属性

    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Polar;
        }
    }

    internal float Radius
    {
        get
        {
            // Half the smaller plot dimension, so a 400 by 300 plot gives 150.
            return PlotWidth > PlotHeight ? PlotHeight / 2f : PlotWidth / 2f;
        }
    }

    private float TickSpacing
    {
        get
        {
            // With a single major tick this divides by zero, giving infinity for a positive
            // radius.
            return Radius / (valueAxis.Scale.MajorTicks.Length - 1);
        }
    }

    private int LabelInterval
    {
        get
        {
            return AxisUtilities.GetLabelInterval(TickSpacing, valueAxis.TextFormat, canvas);
        }
    }

    private float RadiusPerUnit
    {
        get
        {
            return Radius / valueAxis.Scale.Span;
        }
    }

    private float AnglePerCategory
    {
        get
        {
            return 360f / categoryAxis.Scale.Span;
        }
    }

    #endregion
}
