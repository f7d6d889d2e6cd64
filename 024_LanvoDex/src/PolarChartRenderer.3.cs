/*
 * Lays out and draws a polar chart plane, where category values map to angles around a circle and
 * values map to distances from its center. PointFromValues does that mapping for spokes and label
 * anchors, using Radius, AnglePerCategory and RadiusPerValue. LayoutAxes measures each category
 * label and grows the margins so the labels fit, then BalanceMargins centers the circle when there
 * is spare room. BuildItems draws a spoke and a label per category, BuildMarkers draws value
 * labels at an interval, and RenderSeries draws the value gridlines as polygons.
 */
using System;
using System.Linq;

internal class PolarChartRenderer : ChartPlaneBase
{
    internal PolarChartRenderer(ChartAxisPair axes, SeriesLayout layout, System.Drawing.RectangleF bounds, bool visible)
        : base(axes.First(), axes.Second(), layout, bounds, visible)
    {
        // Initialize runs only after the base constructor has received the axes, layout, bounds
        // and visibility flag.
        Initialize();
    }

    /// <inheritdoc />
    public override System.Drawing.PointF PolarPointAt(float first, float second)
    {
        // CategoryFirst tells which argument holds the category value, so both orders reach
        // PointFromValues as (category, value).
        if (CategoryFirst)
            return PointFromValues(first, second);
        return PointFromValues(second, first);
    }

    private System.Drawing.PointF PointFromValues(float categoryValue, float value)
    {
        // Both inputs are shifted by their axis minimum, so the minimum category lies at the start
        // angle and the minimum value lies at the center.
        categoryValue -= CategoryAxis.Scale().Minimum();
        value -= ValueAxis.Scale().Minimum();
        // A zero value offset returns the center directly, without building a zero-size arc.
        if (ColorMath.IsZero(value))
            return CenterPoint();
        // Example: a category span of 4 gives 90 degrees per unit, so a category 1 above the
        // minimum gets angle 90; with Radius 100 and a value span of 50, a value 25 above the
        // minimum gets radius 50.
        var angle = categoryValue*AnglePerCategory();
        var radius = value*RadiusPerValue();
        var center = CenterPoint();
        var bounds = new System.Drawing.RectangleF(center.X - radius, center.Y - radius, radius*2, radius*2);
        // The arc on a square of that radius around the center starts at -90 degrees and sweeps by
        // angle; its end point is the plotted point.
        var arc = new ArcSegment(bounds, -90, angle);
        return arc.EndPoint();
    }

    /// <inheritdoc />
    public override System.Drawing.PointF GetCenter()
    {
        return new System.Drawing.PointF(LeftMargin + PlotWidth()/2, TopMargin + PlotHeight()/2);
    }

    /// <inheritdoc />
    protected override AxisLine BuildItems()
    {
        var center = CenterPoint();
        var line = new AxisLine();
        Context.BeginGroup(line);
        var labels = CategoryAxis.Scale().Labels();
        // Draws one spoke per category label, from the center out to the maximum value, followed
        // by that label.
        for (var index = 0; index < labels.Length; ++index)
        {
            var label = labels[index];
            var point = PointFromValues(label.Value(), ValueAxis.Scale().Maximum());
            DrawLine(center, point, ValueAxis.ShapeProperties());
            DrawLabel(label, false);
        }
        Context.EndGroup();
        return line;
    }

    /// <inheritdoc />
    protected override AxisLine BuildMarkers()
    {
        var line = new AxisLine();
        Context.BeginGroup(line);
        var index = 0;
        while (index < ValueAxis.Scale().Labels().Length)
        {
            // Only every LabelInterval-th value label is drawn, starting at index 0, so an
            // interval of 2 draws labels 0, 2, 4.
            if (index%(LabelInterval()) != 0)
            {
                ++index;
                continue;
            }
            DrawLabel(ValueAxis.Scale().Labels()[index], true);
            ++index;
        }
        Context.EndGroup();
        return line;
    }

    /// <inheritdoc />
    protected override void DrawDataLabel(AxisLabel label, bool isValueLabel)
    {
        var axis = isValueLabel ? ValueAxis : CategoryAxis;
        // Value labels are anchored on the spoke of the category maximum; category labels are
        // anchored at the maximum value, on the rim.
        var categoryValue = isValueLabel ? CategoryAxis.Scale().Maximum() : label.Value();
        var value = isValueLabel ? label.Value() : ValueAxis.Scale().Maximum();
        var anchor = PointFromValues(categoryValue, value);
        var position = anchor;

        var text = label.CreateTextBlock(Context.Measurer(), axis.TextProperties(), axis.ShapeProperties(), Context);
        if (isValueLabel)
        {
            // Value labels sit to the left of the anchor, with spacing, and are centered
            // vertically on it.
            position = new System.Drawing.PointF(anchor.X - (text.Bounds().Width + ValueAxis.LabelSpacing()),
                anchor.Y - text.Bounds().Height/2);
        }
        else
        {
            var angle = (label.Value() - CategoryAxis.Scale().Minimum())*AnglePerCategory();
            // A category label at angle 0 is centered above the anchor, one between 0 and 180 sits
            // to its right, one at 180 is centered below and one between 180 and 360 sits to its
            // left; any other angle, such as exactly 360, leaves the text at the anchor.
            if (angle == 0f)
            {
                position = new System.Drawing.PointF(anchor.X - text.Bounds().Width/2,
                    anchor.Y - (text.Bounds().Height + CategoryAxis.LabelSpacing()));
            }
            else if (angle > 0f && angle < 180f)
            {
                position = new System.Drawing.PointF(anchor.X + CategoryAxis.LabelSpacing(),
                    anchor.Y - text.Bounds().Height/2);
            }
            else if (angle == 180f)
            {
                position = new System.Drawing.PointF(anchor.X - text.Bounds().Width/2,
                    anchor.Y + CategoryAxis.LabelSpacing());
            }
            else if (angle > 180f && angle < 360f)
            {
                position = new System.Drawing.PointF(anchor.X - text.Bounds().Width - CategoryAxis.LabelSpacing(),
                    anchor.Y - text.Bounds().Height/2);
            }
        }

        text.Element().Transform().Translate(position.X, position.Y);

        // The text joins the group that Context currently has open.
        Context.CurrentGroup().Add((DrawingElement)text.Element());
    }

    /// <inheritdoc />
    protected override void ClearState()
    {
    }

    /// <inheritdoc />
    protected override void RenderSeries()
    {
        // Minor gridlines are drawn before major ones, and each kind only when the value axis
        // defines it.
        if (ValueAxis.MinorGridlines() != null)
            RenderGridlines(false);
        if (ValueAxis.MajorGridlines() != null)
            RenderGridlines(true);
    }

    /// <summary>
    /// Renders the value gridlines of the polar plane as polygons through all categories.
    /// </summary>
    /// <param name="major">True for the major gridlines, false for the minor gridlines.</param>
    private void RenderGridlines(bool major)
    {
        AxisLabel[] labels;
        if (major)
            labels = ValueAxis.Scale().Labels();
        else
            labels = ValueAxis.Scale().MinorLabels();

        AxisElement gridlines;
        if (major)
            gridlines = ValueAxis.MajorGridlines();
        else
            gridlines = ValueAxis.MinorGridlines();

        for (var index = 0; index < labels.Length; ++index)
        {
            var label = labels[index];

            // Each gridline is a polygon with one vertex per category label, all at the same
            // value.
            var points = new System.Drawing.PointF[CategoryAxis.Scale().Labels().Length];
            for (var categoryIndex = 0; categoryIndex < CategoryAxis.Scale().Labels().Length; ++categoryIndex)
            {
                var category = CategoryAxis.Scale().Labels()[categoryIndex];
                points[categoryIndex] = PlotPoint(category.Value(), label.Value());
            }

            DrawGridline(points, gridlines, major);
        }
    }

    /// <inheritdoc />
    protected override void LayoutAxes()
    {
        // The top margin is set to one label height plus spacing, the room a label centered above
        // the circle needs.
        var labelHeight = CategoryAxis.MaxLabelHeight() + CategoryAxis.LabelSpacing();
        TopMargin = labelHeight;
        foreach (var item in CategoryAxis.Scale().Labels())
        {
            var angle = (item.Value() - CategoryAxis.Scale().Minimum())*AnglePerCategory();
            var radians = ColorMath.ToRadians(angle);
            var text = item.CreateTextBlock(Context.Measurer(), CategoryAxis.TextProperties(), CategoryAxis.ShapeProperties(), Context);
            var width = text.Bounds().Width + CategoryAxis.LabelSpacing();

            // Labels at 0 or 180 degrees are centered horizontally, so only the half-width beyond
            // the radius can spill into the side margins.
            if (angle == 0f || angle == 180f)
            {
                LeftMargin = Math.Max(LeftMargin, width/2f - Radius());
                RightMargin = Math.Max(RightMargin, width/2f - Radius());
            }

            // At 90 degrees |sin| is 1 and the whole width sticks out; near 0 degrees the radius
            // absorbs all but width minus radius.
            var extent = width - (Radius() - (float)Math.Abs(Math.Sin(radians))*Radius());
            if (angle > 0f && angle < 180f)
            {
                RightMargin = Math.Max(RightMargin, extent);
            }
            else if (angle > 180f && angle < 360f)
            {
                LeftMargin = Math.Max(LeftMargin, extent);
            }

            // At 180 degrees cos is -1, so the full label height is needed below the circle; at 0
            // degrees the diameter covers it.
            BottomMargin = Math.Max(BottomMargin, labelHeight - (Radius() + (float)Math.Cos(radians)*Radius()));
        }
        BalanceMargins();
    }

    private void BalanceMargins()
    {
        // A negative radius resets all margins to zero before balancing.
        if (Radius() < 0)
        {
            LeftMargin = RightMargin = TopMargin = BottomMargin = 0;
        }

        // Spare space per side once the diameter is taken from the plane bounds; for example,
        // width 300 and radius 100 give 50.
        var horizontal = (PlaneBounds.Width - Radius()*2)/2;
        var vertical = (PlaneBounds.Height - Radius()*2)/2;

        // When both margins on an axis fit inside that spare space, both are set to it, which
        // centers the circle; otherwise the measured margins stay.
        if (LeftMargin < horizontal && RightMargin < horizontal)
        {
            LeftMargin = RightMargin = horizontal;
        }

        if (TopMargin < vertical && BottomMargin < vertical)
        {
            TopMargin = BottomMargin = vertical;
        }
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }

    internal float Radius()
    {
        // Half the smaller plot dimension, so the circle fits inside the plot area.
        if (PlotWidth() > PlotHeight())
            return PlotHeight()/2;
        else
            return PlotWidth()/2;
    }

    private float ValueStep()
    {
        // Pixel distance between adjacent value labels spread along the radius.
        return Radius()/(ValueAxis.Scale().Labels().Length - 1);
    }

    private int LabelInterval()
    {
        // BuildMarkers uses this step as the modulus for skipping value labels.
        return GeometryUtil.LabelStep(ValueStep(), ValueAxis.TextProperties(), Context);
    }

    private float RadiusPerValue()
    {
        return Radius()/ValueAxis.Scale().Span();
    }

    private float AnglePerCategory()
    {
        // Degrees per category unit, so the full category span maps to 360 degrees.
        return 360f/CategoryAxis.Scale().Span();
    }
}
