/*
 * Renders a polar chart plane: the primary axis supplies the angle, where its whole range spans
 * 360 degrees, and the secondary axis supplies the distance from the center. Values pass through
 * ConvertToPolarPlanePosition, which both the drawing and the inset code use. BuildLayout draws
 * one spoke per primary major tick with its label, BuildMarkerLayout places the radial labels, and
 * OnMeasure draws ring polygons. OnCalculateInsets grows the insets so that the angular labels
 * fit, then CheckValidity centers the circle.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarSeriesRenderer : PlaneRenderer
{
    #region ctor.
    internal PolarSeriesRenderer(IPlaneAxisSource parent, RenderContext2 context, RectangleF bounds, bool swapped)
        : base(parent.GetPrimaryAxis(), parent.GetSecondaryAxis(), context, bounds, swapped)
    {
        this.ClampInsetsToBounds();
    }
    #endregion

    #region overriders
    public override PointF MapValueToPoint(float valueX, float valueY)
    {
        float align, value;

        // Unswapped, the Y value is the angle and the X value the radius; swapped, the roles
        // reverse.
        switch (this.isSwapped)
        {
            case true:
                align = valueX;
                value = valueY;
                break;
            case false:
            default:
                align = valueY;
                value = valueX;
                break;
        }

        return this.ConvertToPolarPlanePosition(align, value);
    }
    #endregion

    #region private methods.
    /// <param name="valueX">Theta值,根据极坐标转化到角坐标后的值.</param>
    /// <param name="valueY">Value值,根据极坐标转化经向坐标后的值</param>
    private PointF ConvertToPolarPlanePosition(float valueX, float valueY)
    {
        // Both values become offsets from their axis minimum, so the minimum of the secondary axis
        // sits at the center.
        valueX = valueX - this.primaryAxis.Format.GetMinimum();
        valueY = valueY - this.secondaryAxis.Format.GetMinimum();

        // A zero or NaN radial offset maps straight to the center, whatever the angle.
        if (MathHelper.IsNaNOrZero(valueY))
        {
            return this.CurrentPoint();
        }

        // With a primary range of 4, each unit is 90 degrees; with Radius 200 and a secondary
        // range of 100, an offset of 50 gives length 100.
        float angle = valueX * this.AngleEachValue;
        float length = valueY * this.LengthEachValue;

        PointF center = this.CurrentPoint();

        RectangleF path = new RectangleF(center.X - length, center.Y - length, length * 2, length * 2);
        // The segment starts at -90 degrees on a circle of radius length. The label placement
        // below treats angle 0 as the top and increasing angles as moving to the right side.
        AngularSegment core = new AngularSegment(path, -90d, angle);
        return core.EndPoint();
    }
    #endregion

    #region override
    public override PointF BottomInset()
    {
        // This is the middle of the content area: left inset plus half the content width, and top
        // inset plus half the content height.
        return new PointF(this.leftInset + this.ContentWidth() / 2f, this.topInset + this.ContentHeight() / 2f);
    }

    protected override GraphicItemNode BuildLayout()
    {
        PointF center = this.CurrentPoint();
        GraphicItemNode node = new GraphicItemNode();
        // Elements added through CurrentNode until PopNode go into this node, which is why
        // PositionLabel must run between the two calls.
        this.chartContext.PushNode(node);

        PointF end;
        foreach (AxisTick tick in this.primaryAxis.Format.GetMajorTicks())
        {
            // Each spoke runs from the center to the secondary maximum, which is the outer ring.
            end = this.ConvertToPolarPlanePosition(tick.GetValue(), this.secondaryAxis.Format.GetMaximum());
            this.DrawLine(center, end, this.secondaryAxis.ShapeProperties);
            this.PositionLabel(tick, false);
        }

        this.chartContext.PopNode();
        return node;
    }

    protected override GraphicItemNode BuildMarkerLayout()
    {
        GraphicItemNode node = new GraphicItemNode();
        this.chartContext.PushNode(node);

        for (int i = 0; i < this.secondaryAxis.Format.GetMajorTicks().Length; i++)
        {
            // Only every LabelInterval-th ring is labeled; with a step of 2, rings 0, 2 and 4 get
            // labels.
            if (i % this.LabelInterval == 0)
                this.PositionLabel(this.secondaryAxis.Format.GetMajorTicks()[i], true);
        }

        this.chartContext.PopNode();
        return node;
    }

    protected override void PositionLabel(AxisTick tick, bool isRadial)
    {
        ChartAxis axis = isRadial ? this.secondaryAxis : this.primaryAxis;
        // Radial labels sit on the ray at the primary maximum, and angular labels sit just outside
        // the outer ring.
        float angleValue = isRadial ? this.primaryAxis.Format.GetMaximum() : tick.GetValue();
        float radialValue = isRadial ? tick.GetValue() : this.secondaryAxis.Format.GetMaximum();

        PointF anchor = this.ConvertToPolarPlanePosition(angleValue, radialValue);
        PointF location = anchor;
        ElementLayout layout = tick.CreateLayout(this.chartContext.GetMeasureContext(), axis.TextDefaults, axis.ShapeProperties, this.chartContext);
        RectangleF size;

        if (isRadial)
        {
            size = layout.Bounds();
            // Radial labels go to the left of their point, centered vertically.
            location = new PointF(anchor.X - (size.Width + this.secondaryAxis.LabelExtent), anchor.Y - size.Height / 2f);
        }
        else
        {
            float angle = (tick.GetValue() - this.primaryAxis.Format.GetMinimum()) * this.AngleEachValue;
            size = layout.Bounds();

            // Angle 0 puts the label centered above, 0 to 180 to the right, 180 centered below,
            // and 180 to 360 to the left. Any other angle leaves the label's corner on the anchor.
            if (angle == 0f)
                location = new PointF(anchor.X - size.Width / 2f, anchor.Y - (size.Height + this.primaryAxis.LabelExtent));
            else if (angle > 0f && angle < 180f)
                location = new PointF(anchor.X + this.primaryAxis.LabelExtent, anchor.Y - size.Height / 2f);
            else if (angle == 180f)
                location = new PointF(anchor.X - size.Width / 2f, anchor.Y + this.primaryAxis.LabelExtent);
            else if (angle > 180f && angle < 360f)
                location = new PointF(anchor.X - size.Width - this.primaryAxis.LabelExtent, anchor.Y - size.Height / 2f);
        }

        layout.Element().Transform().Translate(location.X, location.Y);
        this.chartContext.CurrentNode().Add((ChartElement)layout.Element());
    }

    protected override void OnPrepare()
    {
    }

    protected override void OnMeasure()
    {
        // Minor rings are drawn first, so the major rings come after them.
        if (this.secondaryAxis.MinorGridlines != null)
            this.DrawGridlines(false);

        if (this.secondaryAxis.MajorGridlines != null)
            this.DrawGridlines(true);
    }

    private void DrawGridlines(bool major)
    {
        AxisTick[] rings = major ? this.secondaryAxis.Format.GetMajorTicks() : this.secondaryAxis.Format.GetMinorTicks();
        AxisPath line = major ? this.secondaryAxis.MajorGridlines : this.secondaryAxis.MinorGridlines;

        PointF[] points;
        AxisTick spoke;
        foreach (AxisTick ring in rings)
        {
            // Each ring is a polygon with one vertex per primary major tick, taken from
            // ComputeMidpoint.
            points = new PointF[this.primaryAxis.Format.GetMajorTicks().Length];
            for (int i = 0; i < this.primaryAxis.Format.GetMajorTicks().Length; i++)
            {
                spoke = this.primaryAxis.Format.GetMajorTicks()[i];
                points[i] = this.ComputeMidpoint(spoke.GetValue(), ring.GetValue());
            }

            this.DrawPolygon(points, line, major);
        }
    }

    protected override void OnCalculateInsets()
    {
        float labelSpace = this.primaryAxis.LabelHeight + this.primaryAxis.LabelExtent;
        // The top label, at angle 0, needs its height plus the gap above the circle.
        this.topInset = labelSpace;

        float angle, width, sideValue, bottomValue;
        double radians;
        ElementLayout layout;
        foreach (AxisTick tick in this.primaryAxis.Format.GetMajorTicks())
        {
            angle = (tick.GetValue() - this.primaryAxis.Format.GetMinimum()) * this.AngleEachValue;
            radians = MathHelper.ToRadians(angle);
            layout = tick.CreateLayout(this.chartContext.GetMeasureContext(), this.primaryAxis.TextDefaults, this.primaryAxis.ShapeProperties, this.chartContext);
            width = layout.Bounds().Width + this.primaryAxis.LabelExtent;

            if (angle == 0f || angle == 180f)
            {
                // Labels at 0 and 180 degrees are centered horizontally, so only the half width
                // that extends past the radius needs side room.
                this.leftInset = System.Math.Max(this.leftInset, width / 2f - this.Radius);
                this.rightInset = System.Math.Max(this.rightInset, width / 2f - this.Radius);
            }

            // The circle's point lies R minus |sin|·R inside the content edge, and the label may
            // use that room. With R 100, 30 degrees and width 80, the room is 50, so 30 is needed.
            sideValue = width - (this.Radius - (float)System.Math.Abs(System.Math.Sin(radians)) * this.Radius);
            if (angle > 0f && angle < 180f)
                this.rightInset = System.Math.Max(this.rightInset, sideValue);
            else if (angle > 180f && angle < 360f)
                this.leftInset = System.Math.Max(this.leftInset, sideValue);

            // R plus cos·R is the label point's height above the circle's bottom. At 180 degrees
            // this is 0, so the whole label space goes to the bottom inset.
            bottomValue = labelSpace - (this.Radius + (float)System.Math.Cos(radians) * this.Radius);
            this.bottomInset = System.Math.Max(this.bottomInset, bottomValue);
        }

        CheckValidity();
    }

    private void CheckValidity()
    {
        float valueX, valueY;

        // A negative radius means the content area is too small, so all insets are reset.
        if (this.Radius < 0f)
        {
            this.leftInset = 0f;
            this.rightInset = 0f;
            this.topInset = 0f;
            this.bottomInset = 0f;
        }

        // This is half the width left over beside the diameter. With width 400 and Radius 150 it
        // is 50, so insets of 20 and 30 both become 50, centering the circle; if either inset is
        // larger, both stay as they are.
        valueX = (this.bounds.Width - this.Radius * 2f) / 2f;
        valueY = (this.bounds.Height - this.Radius * 2f) / 2f;

        if (this.leftInset < valueX && this.rightInset < valueX)
        {
            this.leftInset = valueX;
            this.rightInset = valueX;
        }

        if (this.topInset < valueY && this.bottomInset < valueY)
        {
            this.topInset = valueY;
            this.bottomInset = valueY;
        }
    }

    public override DmlChartPlaneType TopInset
    {
        get
        {
            return DmlChartPlaneType.Polar;
        }
    }
    #endregion

    #region private method
    internal float Radius
    {
        get
        {
            // The radius is half of the smaller content dimension, so the circle always fits.
            if (this.ContentWidth() > this.ContentHeight())
                return this.ContentHeight() / 2f;
            else
                return this.ContentWidth() / 2f;
        }
    }

    private float RingSpacing
    {
        get
        {
            // With Radius 200 and 5 major ticks, rings are 50 apart; this spacing sets how many
            // labels fit.
            return this.Radius / (this.secondaryAxis.Format.GetMajorTicks().Length - 1);
        }
    }

    private int LabelInterval
    {
        get
        {
            return ChartHelper.GetTickLabelStep(this.RingSpacing, this.secondaryAxis.TextDefaults, this.chartContext);
        }
    }

    private float LengthEachValue
    {
        get
        {
            // This is the pixels per unit of secondary value, so the secondary maximum lands
            // exactly on Radius.
            return this.Radius / this.secondaryAxis.Format.GetRange();
        }
    }

    /// <summary>
    /// 每个值累加的度数.
    /// </summary>
    private float AngleEachValue
    {
        get
        {
            return 360f / this.primaryAxis.Format.GetRange();
        }
    }
    #endregion
}
