/*
 * Maps category and value pairs onto a circle that fills the plot area. Category positions become
 * angles and value positions become distances from the centre. MeasureMargins widens the margins
 * so the spoke labels fit, then ClampMargins centres the circle. The drawing overrides add one
 * spoke per category, a polygon ring for each value item and labels anchored on the circle. No
 * axis lines are drawn.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane
     : ChartPlane
{
    internal PolarChartPlane(ChartAxis categoryAxis, ChartAxis valueAxis, ChartCanvas canvas, RectangleF bounds, bool categoryFirst)
        : base(categoryAxis, valueAxis, canvas, bounds)
    {
        // categoryFirst decides which GetPoint argument is the angle and which is the radius.
        this.SetCategoryFirst(categoryFirst);
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// The radius is half the smaller plot dimension, so a 400 by 300 plot gives 150.
    /// </summary>
    internal float Radius()
    {
        return this.PlotWidth() > this.PlotHeight() ? this.PlotHeight() / 2f : this.PlotWidth() / 2f;
    }

    /// <summary>
    /// This assumes the value items are evenly spaced. With radius 150 and 6 items, the spacing is
    /// 30.
    /// </summary>
    private float RingSpacing()
    {
        return this.Radius() / (this.valueAxis.Items().Length - 1);
    }
    private int LabelStep()
    {
        return ChartTickSpacing.GetLabelStep(this.RingSpacing(), this.valueAxis.TextStyle(), this.canvas);
    }
    /// <summary>
    /// With radius 150 and a value span of 50, each unit moves a point 3 units outward.
    /// </summary>
    private float RadiusPerUnit()
    {
        return this.Radius() / this.valueAxis.Span();
    }
    /// <summary>
    /// A category span of 4 gives 90 degrees per category.
    /// </summary>
    private float DegreesPerCategory()
    {
        return 360F / this.categoryAxis.Span();
    }
    public override PointF GetPoint(float first, float second)
    {
        float angleValue;
        float radiusValue;
        if (this.categoryFirst == true)
        {
            angleValue = first;
            radiusValue = second;
        }
        else
        {
            angleValue = second;
            radiusValue = first;
        }

        return this.ToPoint(angleValue, radiusValue);
    }
    private PointF ToPoint(float angleValue, float radiusValue)
    {
        // Subtracting the axis minimums puts the minimum value at the centre and the minimum
        // category at the arc start.
        angleValue -= this.categoryAxis.Minimum();
        radiusValue -= this.valueAxis.Minimum();

        // A zero radius returns the centre directly instead of building a zero-size circle.
        if (ChartMath.IsZero(radiusValue))
        {
            return this.Center();
        }
        else
        {
            // With 90 degrees per category and 3 per unit, the category value 1 and the value 10
            // give a sweep of 90 degrees on a circle of radius 30.
            float angle = angleValue * this.DegreesPerCategory();
            float radius = radiusValue * this.RadiusPerUnit();

            // Centre of the plot area.
            PointF center = this.Center();

            RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2F, radius * 2F);

            // The arc starts at -90 degrees and sweeps by the category angle, and its end point is
            // the mapped position.
            ArcGeometry arc = new ArcGeometry(circle, -90.0, angle);

            return arc.EndPoint();
        }
    }

    public override PointF Center()
    {
        return new PointF(this.leftMargin + this.PlotWidth() / 2F, this.topMargin + this.PlotHeight() / 2F);
    }

    /// <summary>
    /// Each spoke runs from the centre to the value axis maximum, uses the value axis format and is
    /// followed by its category label.
    /// </summary>
    protected override void DrawCategoryLines()
    {
        PointF center = this.Center();
        ChartAxisItem[] items = this.categoryAxis.Items();
        for (int index = 0; index < items.Length; index++)
        {
            ChartAxisItem item = items[index];
            PointF end = this.ToPoint(item.Position(), this.valueAxis.Maximum());
            this.DrawLine(center, end, this.valueAxis.Format());
            this.RenderItemLabel(item, false);
        }
    }

    protected override void DrawValueLabels()
    {
        for (int index = 0; index < this.valueAxis.Items().Length; index++)
        {
            // Only every LabelStep-th ring is labelled. A step of 2 labels indices 0, 2 and 4.
            if (index % this.LabelStep() == 0)
            {
                this.RenderItemLabel(this.valueAxis.Items()[index], true);
            }
        }
    }

    protected override void DrawLabel(ChartAxisItem item, bool isValueLabel)
    {
        // Value labels sit where their ring meets the category maximum angle. Category labels sit
        // on the outer circle at their spoke angle.
        ChartAxis axis = isValueLabel ? this.valueAxis : this.categoryAxis;
        float angleValue = isValueLabel ? this.categoryAxis.Maximum() : item.Position();
        float radiusValue = isValueLabel ? item.Position() : this.valueAxis.Maximum();

        PointF anchor = this.ToPoint(angleValue, radiusValue);
        PointF location = anchor;
        ChartTextBlock label = item.CreateLabel(this.canvas.Measurer(), axis.TextStyle(), axis.Format(), this.canvas);

        if (isValueLabel)
        {
            // Value labels go left of the anchor, with a gap, and are centred on it vertically.
            location = new PointF(anchor.X - (label.Bounds().Width + this.valueLabelSpacing), anchor.Y - label.Bounds().Height / 2f);
        }
        else
        {
            float angle = (item.Position() - this.categoryAxis.Minimum()) * this.DegreesPerCategory();
            // At 0 degrees the label is centred above the anchor, between 0 and 180 it goes right,
            // at 180 it is centred below, and between 180 and 360 it goes left. Any other angle
            // leaves it at the anchor.
            if (angle == 0f)
            {
                location = new PointF(anchor.X - label.Bounds().Width / 2f, anchor.Y - (label.Bounds().Height + this.labelSpacing));
            }
            else if (angle > 0f && angle < 180f)
            {
                location = new PointF(anchor.X + this.labelSpacing, anchor.Y - label.Bounds().Height / 2f);
            }
            else if (angle == 180f)
            {
                location = new PointF(anchor.X - label.Bounds().Width / 2f, anchor.Y + this.labelSpacing);
            }
            else if (angle > 180f && angle < 360f)
            {
                location = new PointF(anchor.X - label.Bounds().Width - this.labelSpacing, anchor.Y - label.Bounds().Height / 2f);
            }
        }

        // The shape is moved to the computed location before it is added to the canvas output.
        label.Shape().Transform().Translate(location.X, location.Y);
        this.canvas.Output().Add((IChartShape)label.Shape());
    }

    /// <summary>
    /// No axis lines are drawn on this plane.
    /// </summary>
    protected override void DrawAxisLines()
    {
    }

    /// <summary>
    /// The top margin is set outright, but the side and bottom margins only grow through Math.Max
    /// from their current values.
    /// </summary>
    protected override void MeasureMargins()
    {
        float top = this.headerHeight + this.labelSpacing;
        this.topMargin = top;

        ChartAxisItem[] items = this.categoryAxis.Items();
        for (int index = 0; index < items.Length; index++)
        {
            ChartAxisItem item = items[index];
            float angle = (item.Position() - this.categoryAxis.Minimum()) * this.DegreesPerCategory();
            double radians = ChartMath.ToRadians(angle);
            ChartTextBlock label = item.CreateLabel(this.canvas.Measurer(), this.categoryAxis.TextStyle(), this.categoryAxis.Format(), this.canvas);
            float labelWidth = label.Bounds().Width + this.labelSpacing;

            if (angle == 0f || angle == 180f)
            {
                // Labels at 0 and 180 degrees are centred, so each side needs only half the label
                // width beyond the radius.
                this.leftMargin = Math.Max(this.leftMargin, labelWidth / 2f - this.Radius());
                this.rightMargin = Math.Max(this.rightMargin, labelWidth / 2f - this.Radius());
            }

            // The overflow is the label width minus the gap between the spoke end and the circle's
            // side. With radius 100 at 90 degrees the gap is 0, so the whole width overflows. At
            // 30 degrees the gap is 50.
            float overflow = labelWidth - (this.Radius() - (float)Math.Abs(Math.Sin(radians)) * this.Radius());
            if (angle > 0f && angle < 180f)
            {
                this.rightMargin = Math.Max(this.rightMargin, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                this.leftMargin = Math.Max(this.leftMargin, overflow);
            }

            // With top 20 and radius 100, an angle of 180 gives 20 - (100 - 100) = 20, and an
            // angle of 0 gives -180.
            float bottom = top - (this.Radius() + (float)Math.Cos(radians) * this.Radius());
            this.bottomMargin = Math.Max(this.bottomMargin, bottom);
        }

        this.ClampMargins();
    }
    /// <summary>
    /// Each ring is a polygon through every spoke at the ring's value, not a true circle.
    /// </summary>
    private void DrawGrid(bool major)
    {
        ChartAxisItem[] rings = major
                     ? this.valueAxis.Items()
                     : this.valueAxis.MinorItems();
        ChartLineFormat lineFormat = major
                     ? this.valueAxis.MajorGridLines()
                     : this.valueAxis.MinorGridLines();

        for (int ringIndex = 0; ringIndex < rings.Length; ringIndex++)
        {
            ChartAxisItem ring = rings[ringIndex];
            PointF[] points = new PointF[this.categoryAxis.Items().Length];
            for (int index = 0; index < this.categoryAxis.Items().Length; index++)
            {
                ChartAxisItem spoke = this.categoryAxis.Items()[index];
                points[index] = this.ToPoint(spoke.Position(), ring.Position());
            }

            this.DrawPolygon(points, lineFormat, major);
        }
    }

    protected override void DrawGridLines()
    {
        // Minor rings are drawn before major ones, so major rings are painted over them.
        if (this.valueAxis.MinorGridLines() != null)
        {
            this.DrawGrid(false);
        }
        if (this.valueAxis.MajorGridLines() != null)
        {
            this.DrawGrid(true);
        }
    }

    /// <summary>
    /// The slack is the space left beside the circle on each side. With width 400 and radius 150 it
    /// is 50. Both margins on an axis are raised to the slack only when both are below it, which
    /// centres the circle.
    /// </summary>
    private void ClampMargins()
    {
        float horizontal = (this.plotBounds.Width - this.Radius() * 2f) / 2f;
        float vertical = (this.plotBounds.Height - this.Radius() * 2f) / 2f;

        if (this.leftMargin < horizontal && this.rightMargin < horizontal)
        {
            this.leftMargin = horizontal;
            this.rightMargin = horizontal;
        }
        if (this.topMargin < vertical && this.bottomMargin < vertical)
        {
            this.topMargin = vertical;
            this.bottomMargin = vertical;
        }
    }
}
