/*
 * Lays out a polar chart inside a rectangle. XNear values become angles, and YNear values become
 * distances from the centre. ConvertToLayoutLocation maps each value pair to the end of an arc
 * that starts at -90 degrees. LayoutAxes widens the shared leftSpace, rightSpace, topSpace and
 * bottomSpace margins so category labels fit, then UpdateSpaces centres the circle when both
 * opposite margins allow it. BuildDataSeries draws spokes with category labels, BuildLabels draws
 * value labels, and UpdateSeries draws ring-shaped gridlines.
 */
using System;

using System.Drawing;

using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Text;

internal class PolarChartPlane : ChartPlaneBase
{
    #region Constructors (1) 

    internal PolarChartPlane(IDmlChartRenderer parent, AxisOptions plane, 
        RectangleF layout, bool shouldMesureOnly)
        : base(parent.TextRenderer, parent.Renderer, plane, layout, shouldMesureOnly)
    {
        ShowSeriesAndValueAxis();
    }

    #endregion Constructors 

    #region Properties

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    internal float MaxRadius
    {
        // Half of the smaller side, so the circle fits: 400×300 gives 150.
        get
        {
            if (GlobalWidth > GlobalHeight)
                return GlobalHeight / 2f;
            return GlobalWidth / 2f;
        }
    }

    private float RingSpacing
    {
        // Distance between adjacent value rings: with 5 items and a radius of 150 there are 4 gaps
        // of 37.5.
        get { return MaxRadius / (YNear.Scale.Items.Length - 1); }
    }

    private int LabelStep
    {
        get { return ChartMath.GetLabelStep(RingSpacing, YNear.Font, canvas); }
    }

    private float ScaleY
    {
        // Pixels per value unit, so the YNear range spans exactly MaxRadius.
        get { return MaxRadius / YNear.Scale.Range; }
    }

    private float DegreesPerItem
    {
        // Degrees per value unit on the angle axis: a range of 8 gives 45 degrees per unit.
        get { return 360f / XNear.Scale.Range; }
    }

    #endregion Properties

    #region Methods

    // Public Methods

    public override PointF ToPlanePoint(float x, float y)
    {
        // When isAngleOnX is set, x supplies the angle and y the radius; otherwise the roles swap.
        float angleValue = isAngleOnX ? x : y;
        float radiusValue = isAngleOnX ? y : x;
        return ConvertToLayoutLocation(angleValue, radiusValue);
    }

    public override PointF GetCenter()
    {
        return new PointF(leftSpace + GlobalWidth / 2f,
            topSpace + GlobalHeight / 2f);
    }

    // Protected Methods

    protected override AxisShape BuildDataSeries()
    {
        PointF center = CenterPoint();
        AxisShape shape = new AxisShape();
        canvas.BeginShape(shape);
        ChartSeries[] items = XNear.Scale.Items;
        for (int i = 0; i < items.Length; i++)
        {
            ChartSeries item = items[i];
            // Each spoke runs from the centre out to the ring of the largest value.
            PointF end = ConvertToLayoutLocation(item.Value, YNear.Scale.MaxValue);
            DrawLine(center, end, YNear.Style);
            AddLabel(item, false);
        }
        canvas.EndShape();
        return shape;
    }

    protected override AxisShape BuildLabels()
    {
        AxisShape shape = new AxisShape();
        canvas.BeginShape(shape);
        for (int i = 0; i < YNear.Scale.Items.Length; i++)
        {
            // Only every LabelStep-th ring is labelled: with a step of 2, items 0, 2 and 4 get
            // labels.
            if (i % LabelStep == 0)
                AddLabel(YNear.Scale.Items[i], true);
        }
        canvas.EndShape();
        return shape;
    }

    protected override void DrawLabel(ChartSeries series, bool isValueLabel)
    {
        AxisContext axis = isValueLabel ? YNear : XNear;
        // Value labels sit along the angle of XNear's maximum, and category labels sit on the
        // outermost ring.
        float angleValue = isValueLabel ? XNear.Scale.MaxValue : series.Value;
        float radiusValue = isValueLabel ? series.Value : YNear.Scale.MaxValue;
        PointF point = ConvertToLayoutLocation(angleValue, radiusValue);
        PointF location = point;
        AxisLabel label = series.CreateLabel(canvas.Measurer, axis.Font, axis.Style, canvas);
        if (isValueLabel)
        {
            // A value label ends LabelSpacing to the left of its point and is centred on it
            // vertically.
            location = new PointF(point.X - (label.Bounds.Width + YNear.LabelSpacing),
                point.Y - label.Bounds.Height / 2f);
        }
        else
        {
            float angle = (series.Value - XNear.Scale.MinValue) * DegreesPerItem;
            // Angle 0 is the top of the circle, so the label goes above the point; below 180 it
            // goes to the right, at 180 below, and above 180 to the left. Angles of 360 or more
            // match no branch and leave the label at the point.
            if (angle == 0f)
            {
                location = new PointF(point.X - label.Bounds.Width / 2f,
                    point.Y - (label.Bounds.Height + XNear.LabelSpacing));
            }
            else if (angle > 0f && angle < 180f)
            {
                location = new PointF(point.X + XNear.LabelSpacing,
                    point.Y - label.Bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                location = new PointF(point.X - label.Bounds.Width / 2f,
                    point.Y + XNear.LabelSpacing);
            }
            else if (angle > 180f && angle < 360f)
            {
                location = new PointF(point.X - label.Bounds.Width - XNear.LabelSpacing,
                    point.Y - label.Bounds.Height / 2f);
            }
        }
        label.Text.Transform.Translate(location.X, location.Y);
        canvas.Commands.Add(label.Text);
    }

    protected override void ResetLayout()
    {
    }

    protected override void UpdateSeries()
    {
        if (YNear.MinorGridLines != null)
            DrawGridLines(false);
        // Minor gridlines are drawn before major ones.
        if (YNear.MajorGridLines != null)
            DrawGridLines(true);
    }

    protected override void LayoutAxes()
    {
        // The top margin always fits one row of category labels, the one at angle 0.
        float top = XNear.LabelHeight + XNear.LabelSpacing;
        topSpace = top;
        ChartSeries[] items = XNear.Scale.Items;
        for (int i = 0; i < items.Length; i++)
        {
            ChartSeries item = items[i];
            float angle = (item.Value - XNear.Scale.MinValue) * DegreesPerItem;
            double radian = AngleHelper.ToRadians(angle);
            AxisLabel label = item.CreateLabel(canvas.Measurer, XNear.Font, XNear.Style, canvas);
            float labelWidth = label.Bounds.Width + XNear.LabelSpacing;
            if (angle == 0f || angle == 180f)
            {
                // Labels at the top and bottom stick out sideways by half their width, less the
                // radius.
                leftSpace = Math.Max(leftSpace, labelWidth / 2f - MaxRadius);
                rightSpace = Math.Max(rightSpace, labelWidth / 2f - MaxRadius);
            }
            // The space left beside the circle at this angle is R - |sin|·R. With R = 150, a label
            // at 30 degrees overflows by its width minus 75, and one at 90 degrees by its full
            // width.
            float overflow = labelWidth - (MaxRadius - (float)Math.Abs(Math.Sin(radian)) * MaxRadius);
            if (angle > 0f && angle < 180f)
                rightSpace = Math.Max(rightSpace, overflow);
            else if (angle > 180f && angle < 360f)
                leftSpace = Math.Max(leftSpace, overflow);
            // At 180 degrees cos is -1, so the bottom margin equals the top; at 0 it is top - 2R
            // and usually has no effect.
            float bottom = top - (MaxRadius + (float)Math.Cos(radian) * MaxRadius);
            bottomSpace = Math.Max(bottomSpace, bottom);
        }
        // Runs last, so centring sees the margins that every label required.
        UpdateSpaces();
    }

    // Private Methods

    private PointF ConvertToLayoutLocation(float x, float y)
    {
        x -= XNear.Scale.MinValue;
        y -= YNear.Scale.MinValue;
        // A zero radius always maps to the centre, whatever the angle.
        if (AngleHelper.IsZero(y))
            return CenterPoint();
        float angle = x * DegreesPerItem;
        float radius = y * ScaleY;
        PointF centerPoint = CenterPoint();
        RectangleF arcRect = new RectangleF(centerPoint.X - radius, centerPoint.Y - radius, radius * 2, radius * 2);
        // The sweep is measured from -90 degrees, so value 0 lands at the top.
        Arc arc = new Arc(arcRect, -90d, angle);
        return arc.GetEndPoint();
    }

    private void DrawGridLines(bool major)
    {
        ChartSeries[] values = major ? YNear.Scale.Items : YNear.Scale.MinorItems;
        AxisLineSet lines = major ? YNear.MajorGridLines : YNear.MinorGridLines;
        for (int i = 0; i < values.Length; i++)
        {
            ChartSeries value = values[i];
            PointF[] points = new PointF[XNear.Scale.Items.Length];
            for (int j = 0; j < XNear.Scale.Items.Length; j++)
            {
                ChartSeries item = XNear.Scale.Items[j];
                // Each gridline is a polygon through every category at one grid value.
                points[j] = GetPlanePoint(item.Value, value.Value);
            }
            DrawGridLine(points, lines, major);
        }
    }

    private void UpdateSpaces()
    {
        if (MaxRadius < 0f)
        {
            leftSpace = 0f;
            rightSpace = 0f;
            topSpace = 0f;
            bottomSpace = 0f;
        }
        // Leftover width split evenly: a 400 width with R = 150 gives 50 per side.
        float horizontal = (layoutRect.Width - MaxRadius * 2f) / 2f;
        float vertical = (layoutRect.Height - MaxRadius * 2f) / 2f;
        // The margins are equalised only when both sides fit; otherwise the larger label margins
        // stay.
        if (leftSpace < horizontal && rightSpace < horizontal)
        {
            leftSpace = horizontal;
            rightSpace = horizontal;
        }
        if (topSpace < vertical && bottomSpace < vertical)
        {
            topSpace = vertical;
            bottomSpace = vertical;
        }
    }

    #endregion Methods 
}
