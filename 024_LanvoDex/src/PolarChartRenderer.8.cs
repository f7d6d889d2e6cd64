/*
 * Maps chart values onto a circular plot and draws its spokes, labels and polygon grid rings.
 * Angle-axis values fill one full 360-degree turn starting from the top of the circle, and
 * value-axis values grow outward from the center up to Radius(). ToPoint, the label code and the
 * grid code all get their positions from ToPolarPoint. LayoutLabels widens the margin fields so
 * angle labels fit beside the circle, and BalanceMargins then centers the circle. Center(), and
 * with it every computed point, depends on those margins.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

/// <summary>
/// For internal usage only.
/// </summary>
internal class PolarChartRenderer : ChartPlaneRenderer
{
    /// <summary>
    /// Inverted swaps which of ToPoint's two coordinates is the angle; the axes and bounds go to
    /// the base class unchanged.
    /// </summary>
    internal PolarChartRenderer(ChartAxis firstAxis, ChartAxis secondAxis, ChartStyle style, RectangleF bounds, bool inverted)
        : base(firstAxis, secondAxis, style, bounds)
    {
        SetInverted(inverted);
    }
    #region Public Read-Only Properties
    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }
    #endregion Public Read-Only Properties

    #region Internal Read-Only Properties
    /// <summary>
    /// Returns the radius of the polar plane.
    /// </summary>
    internal float Radius()
    {
        // Half of the smaller plot side keeps the circle inside both dimensions; e.g. a 300 by 200
        // plot gives a radius of 100.
        if (PlotWidth() > PlotHeight())
            return PlotHeight() / 2.0f;
        else
            return PlotWidth() / 2.0f;
    }

    /// <summary>
    /// Returns the distance between the major tick-marks
    /// of the value axis.
    /// </summary>
    private float MajorTickSpacing()
    {
        // The ticks split the radius into count minus one gaps; e.g. a radius of 100 with 5 major
        // ticks gives 25 between ticks.
        return Radius() / (valueAxis.MajorTicks().Length - 1);
    }

    /// <summary>
    /// Returns the label interval for the value axis.
    /// </summary>
    private int LabelInterval()
    {
        return LabelIntervalCalculator.Calculate(MajorTickSpacing(), valueAxis.TextStyle(), context);
    }

    /// <summary>
    /// Returns the radius per unit of the value axis.
    /// </summary>
    private float UnitRadius()
    {
        // Pixels per value unit; e.g. a radius of 100 over a value range of 50 gives 2, so a value
        // 10 above the minimum lands 20 from the center.
        return Radius() / valueAxis.Range();
    }

    /// <summary>
    /// Returns the angle in degrees per unit of the angle axis.
    /// </summary>
    private float UnitAngle()
    {
        // The angle range always spans one full turn; e.g. a range of 12 gives 30 degrees per
        // unit, so the axis maximum maps to 360, the same direction as the minimum.
        return 360.0f / angleAxis.Range();
    }
    #endregion Internal Read-Only Properties

    #region Public Methods
    public override PointF ToPoint(float first, float second)
    {
        float angle, value;

        // When inverted, the first coordinate is the angle and the second is the distance;
        // otherwise the roles swap.
        if (isInverted)
        {
            angle = first;
            value = second;
        }
        else
        {
            angle = second;
            value = first;
        }

        return ToPolarPoint(angle, value);
    }
    #endregion Public Methods

    #region Private Methods
    private PointF ToPolarPoint(float angleValue, float radiusValue)
    {
        // Both values are made relative to their axis minimum, so the minimum angle points to the
        // arc start and the minimum value sits at the center.
        angleValue -= angleAxis.Minimum();
        radiusValue -= valueAxis.Minimum();

        // A zero distance returns the center directly instead of building an arc on a zero-size
        // circle.
        if (AlphaHelper.IsZero(radiusValue))
            return Center();

        // Calculate coordinates for angle and radius.
        float angle = angleValue * UnitAngle();
        float radius = radiusValue * UnitRadius();
        // Calculate circle dimension depending on the center.
        PointF center = Center();
        RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
        // The arc starts at -90 degrees and sweeps by the computed angle, and its end point is the
        // result; DrawLabel treats 0 degrees as the top of the circle.
        ArcGeometry arc = new ArcGeometry(circle, -90.0, angle);

        return arc.EndPoint();
    }

    public override PointF Center()
    {
        // The center lies inside the left and top margins, in the middle of the plot area, so it
        // moves whenever LayoutLabels or BalanceMargins change those margins.
        return new PointF(
            marginLeft + PlotWidth() / 2.0f,
            marginTop + PlotHeight() / 2.0f
        );
    }

    protected override void RenderSeries()
    {
        // Center coordinates.
        PointF center = Center();
        AxisTick[] ticks = angleAxis.MajorTicks();

        // Each angle-axis major tick gets a spoke from the center out to the value-axis maximum
        // and a label just past the spoke's end.
        for (int index = 0; index < ticks.Length; index++)
        {
            AxisTick tick = ticks[index];

            PointF end = ToPolarPoint(tick.Value(), valueAxis.Maximum());
            DrawLine(center, end, valueAxis.LineStyle());
            DrawAxisLabel(tick, false);
        }
    }

    protected override void RenderPoints()
    {
        for (int index = 0; index < valueAxis.MajorTicks().Length; index++)
        {
            // Only every LabelInterval-th value tick is labelled, starting with index 0; e.g. an
            // interval of 2 over 5 ticks labels indices 0, 2 and 4.
            if (index % LabelInterval() == 0)
                DrawAxisLabel(valueAxis.MajorTicks()[index], true);
        }
    }

    protected override void DrawLabel(AxisTick tick, bool isValueAxis)
    {
        ChartAxis axis;
        if (!isValueAxis)
            axis = angleAxis;
        else
            axis = valueAxis;

        // Value labels sit on the spoke at the angle maximum, which maps to 360 degrees and so is
        // the same top spoke as the minimum. Angle labels sit on the outer circle at the value
        // maximum.
        float angleValue = isValueAxis ? angleAxis.Maximum() : tick.Value();
        float radiusValue = isValueAxis ? tick.Value() : valueAxis.Maximum();

        // Coordinates.
        PointF point = ToPolarPoint(angleValue, radiusValue);
        PointF position = point;

        TextLayout layout = tick.CreateLayout(context.Graphics(), axis.TextStyle(), axis.LineStyle(), context);

        if (isValueAxis)
        {
            // Text on the left side of the tick-mark.
            RectangleF bounds = layout.Bounds();
            // Value labels end labelOffset to the left of the tick point and are centered
            // vertically on it.
            position = new PointF(point.X - (bounds.Width + labelOffset), point.Y - bounds.Height / 2.0f);
        }
        else
        {
            // The degrees from the angle minimum choose the side. Exactly 0 or 180 centers the
            // text above or below the point, values between them put it on the right, and values
            // past 180 put it on the left. Any other value, such as exactly 360, leaves the text
            // at the point itself.
            float degrees = (tick.Value() - angleAxis.Minimum()) * UnitAngle();
            RectangleF bounds = layout.Bounds();

            if (degrees == 0f)
            {
                // Text right above the point.
                position = new PointF(point.X - bounds.Width / 2.0f, point.Y - (bounds.Height + labelSpacing));
            }
            else if (degrees > 0f && degrees < 180f)
            {
                // Text on the right side.
                position = new PointF(point.X + labelSpacing, point.Y - bounds.Height / 2.0f);
            }
            else if (degrees == 180f)
            {
                // Text right below the point.
                position = new PointF(point.X - bounds.Width / 2.0f, point.Y + labelSpacing);
            }
            else if (degrees > 180f && degrees < 360f)
            {
                // Text on the left side.
                position = new PointF(point.X - bounds.Width - labelSpacing, point.Y - bounds.Height / 2.0f);
            }
        }

        // Set the position of the text.
        layout.Command().Transform().Translate(position.X, position.Y);

        // The translation is set before the command is queued, so the queued command already
        // carries its final position.
        fhjAdd(layout);
    }

    private void fhjAdd(TextLayout layout)
    {
        // The layout's command is cast to DrawCommand and appended to the context's command list.
        context.Commands().Add((DrawCommand)layout.Command());
    }

    /// <summary>
    /// This plane has nothing left to do after the other rendering passes.
    /// </summary>
    protected override void Finish()
    {
    }

    protected override void RenderOverlays()
    {
        // Minor rings are queued before major ones, so major rings come later in the command list;
        // a null grid style skips that set of rings.
        if (valueAxis.MinorGridStyle() != null)
            DrawGridLines(false);

        if (valueAxis.MajorGridStyle() != null)
            DrawGridLines(true);
    }

    private void DrawGridLines(bool major)
    {
        AxisTick[] ticks = major ? valueAxis.MajorTicks() : valueAxis.MinorTicks();
        LabelStyle style = major ? valueAxis.MajorGridStyle() : valueAxis.MinorGridStyle();

        for (int index = 0; index < ticks.Length; index++)
        {
            AxisTick tick = ticks[index];
            // Each ring is a polygon with one corner per angle major tick; e.g. 6 angle ticks give
            // hexagonal rings instead of circles.
            PointF[] points = new PointF[angleAxis.MajorTicks().Length];

            for (int corner = 0; corner < angleAxis.MajorTicks().Length; corner++)
            {
                AxisTick angleTick = angleAxis.MajorTicks()[corner];
                points[corner] = ToPolarPoint(angleTick.Value(), tick.Value());
            }

            DrawPolygon(points, style, major);
        }
    }

    protected override void LayoutLabels()
    {
        // Angle labels at the top need room below the header, so the top margin is reset to the
        // header height plus the label spacing.
        float top = headerHeight + labelSpacing;
        marginTop = top;

        AxisTick[] ticks = angleAxis.MajorTicks();

        for (int index = 0; index < ticks.Length; index++)
        {
            AxisTick tick = ticks[index];
            float degrees = (tick.Value() - angleAxis.Minimum()) * UnitAngle();
            double radians = AlphaHelper.ToRadians(degrees);
            TextLayout layout = tick.CreateLayout(context.Graphics(), angleAxis.TextStyle(), angleAxis.LineStyle(), context);
            RectangleF bounds = layout.Bounds();
            float width = bounds.Width + labelSpacing;

            // Labels at 0 or 180 degrees are centered on their point, so any half-width beyond the
            // radius must fit in the margin on each side.
            if (degrees == 0f || degrees == 180f)
            {
                // Centered text reaches out on both sides.
                marginLeft = Math.Max(marginLeft, width / 2f - Radius());
                marginRight = Math.Max(marginRight, width / 2f - Radius());
            }

            // The label point lies |sin|·R from the vertical line through the center, which leaves
            // R minus that distance beside the circle. Whatever the padded label width exceeds
            // goes into the margin on its side; e.g. R 100 at 30 degrees leaves 50, so a label 70
            // wide needs 20.
            float overflow = width - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());

            if (degrees > 0f && degrees < 180f)
                marginRight = Math.Max(marginRight, overflow);
            else if (degrees > 180f && degrees < 360f)
                marginLeft = Math.Max(marginLeft, overflow);

            // At 180 degrees cos is -1, so this candidate equals top; at 0 degrees it is top minus
            // 2R. The bottom margin keeps the largest candidate.
            float height = top - (Radius() + (float)Math.Cos(radians) * Radius());
            marginBottom = Math.Max(marginBottom, height);
        }

        // Margins gathered from all labels are evened out afterwards, so the circle stays centered
        // when the labels need less than the free space.
        BalanceMargins();
    }

    private void BalanceMargins()
    {
        // Horizontal space left beside the circle.
        float horizontal = (plotBounds.Width - Radius() * 2.0f) / 2.0f;

        // Vertical space left above and below the circle.
        float vertical = (plotBounds.Height - Radius() * 2.0f) / 2.0f;

        // The two sides are set equal to the free space only when both need less than it; e.g. a
        // plot width of 400 and a radius of 100 give 100 on each side, replacing margins of 30 and
        // 50. If either side needs more, both keep their values.
        if (marginLeft < horizontal && marginRight < horizontal)
        {
            marginLeft = horizontal;
            marginRight = horizontal;
        }

        // The same rule applies vertically, using the space above and below the circle.
        if (marginTop < vertical && marginBottom < vertical)
        {
            marginTop = vertical;
            marginBottom = vertical;
        }
    }
    #endregion Private Methods
}
