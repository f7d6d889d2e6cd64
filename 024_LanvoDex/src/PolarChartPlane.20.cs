/*
 * Lays out a polar chart: each x value becomes an angle measured from the top of a circle, and
 * each y value becomes a distance from its center. The radius is half the smaller of the plane's
 * width and height. ConvertToPoint swaps the pair when values are not on the x axis, then
 * Conversion2LP does the mapping shared by spokes, polygon grid lines and labels.
 * ComputeLayoutExtents grows the four offsets so category labels fit, and BalanceMargins then
 * centers the circle when there is room.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

/// <summary>
/// Chart plane that places its values on a circle.
/// </summary>
internal class PolarChartPlane : CircleRenderer
{
    #region ctr
    internal PolarChartPlane(ChartAxis aixs,
                             ChartAxis aiy,
                             ChartStyle style,
                             RectangleF plotLayout,
                             bool isValueOnXAxis)
        : base(aixs, aiy, style, plotLayout)
    {
        IsValueOnXAxis = isValueOnXAxis;
    }
    #endregion

    #region override DmlChartPlaneType GetPlaneType
    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Polar;
    }
    #endregion

    #region internal GetRadius
    internal float GetRadius()
    {
        // Using the smaller side keeps the whole circle inside the plane.
        return Math.Min(Width, Height) / 2.0f;
    }
    #endregion

    #region private GetAngle
    private float GetAngle()
    {
        // Radial space per value label: radius 100 with 5 labels gives 25.
        return GetRadius() / (AxisY.Labels.Length - 1);
    }
    #endregion

    #region private GetAngleStep
    private int GetAngleStep()
    {
        return ChartHelper.GetLabelInterval(this.GetAngle(), AxisY.Font, Style);
    }
    #endregion

    #region private GetBase
    private float GetBase()
    {
        // Pixels per y unit: radius 100 and a y range of 50 give 2.
        return GetRadius() / AxisY.Range;
    }
    #endregion

    #region private baseDegree
    private float baseDegree()
    {
        // Degrees per x unit: an x range of 4 gives 90, so successive categories sit a quarter
        // turn apart.
        return 360f / AxisX.Range;
    }
    #endregion

    #region public override PointF ConvertToPoint(float x, float y)
    public override PointF ConvertToPoint(float x, float y)
    {
        // When values lie on y, the pair arrives swapped, so it is put back into (angle, distance)
        // order first.
        if (!IsValueOnXAxis)
        {
            float num = x;
            x = y;
            y = num;
        }
        return this.Conversion2LP(x, y);
    }
    #endregion

    #region private PointF Conversion2LP(float x, float y)
    private PointF Conversion2LP(float x, float y)
    {
        // Measuring from the axis minima puts the lowest x at the top and the lowest y at the
        // center.
        x -= AxisX.MinValue;
        y -= AxisY.MinValue;

        // A zero distance is the center itself, so no arc is built for a zero-size rectangle.
        if (MathUtil2.EqualsZero(y))
        {
            return GetCenter();
        }

        float num = x * this.baseDegree();
        float num2 = y * this.GetBase();
        PointF canvasCenter = GetCenter();
        // The square of side 2 × distance around the center bounds the circle the point lies on.
        // The arc starts at -90 degrees (the top) and sweeps num degrees, and its end point is the
        // result; with minima 0 and range 4, x = 2 sweeps 180 degrees to the bottom.
        RectangleF rect = new RectangleF(canvasCenter.X - num2, canvasCenter.Y - num2, num2 * 2f, num2 * 2f);
        ArcSegment arc = new ArcSegment(rect, -90.0, (double)num);
        return arc.EndPoint();
    }
    #endregion

    #region public override PointF GetCenter()
    public override PointF GetCenter()
    {
        return new PointF(LeftOffset + Width / 2.0f, TopOffset + Height / 2.0f);
    }
    #endregion

    #region override void PlaceCategoryLabels()
    protected override void PlaceCategoryLabels()
    {
        PointF point = GetCenter();
        AxisLabel[] labels = AxisX.Labels;
        foreach (AxisLabel label in labels)
        {
            // Each category gets a spoke from the center to the outer ring at AxisY.MaxValue.
            PointF point2 = Conversion2LP(label.Value, AxisY.MaxValue);
            this.DrawLine(point, point2, AxisY.Format);
            this.DrawLabel(label, false);
        }
    }
    #endregion

    #region override void PlaceValueLabels()
    protected override void PlaceValueLabels()
    {
        for (int k = 0; k < AxisY.Labels.Length; k++)
        {
            // Only every GetAngleStep()-th value label is drawn; a step of 2 shows labels 0, 2, 4
            // and so on.
            if ((k % this.GetAngleStep()) == 0)
            {
                this.DrawLabel(AxisY.Labels[k], true);
            }
        }
    }
    #endregion

    #region override void PlaceLabel()
    protected override void PlaceLabel(AxisLabel label, bool isValueLabel)
    {
        ChartAxis axis = isValueLabel ? AxisY : AxisX;
        // Value labels sit at the angle of AxisX.MaxValue. Category labels sit on the outer ring.
        float x = isValueLabel ? AxisX.MaxValue : label.Value;
        float y = isValueLabel ? label.Value : AxisY.MaxValue;
        PointF point = Conversion2LP(x, y);
        PointF position = point;
        TextElement text = label.CreateText(Style.Canvas, axis.Font, axis.Format, Style);

        if (isValueLabel)
        {
            // The value label ends AxisLabelSpacing left of its point and is centered vertically
            // on it.
            position = new PointF(point.X - (text.GetBounds().Width + AxisLabelSpacing),
                point.Y - text.GetBounds().Height / 2f);
        }
        else
        {
            // Category labels move away from the circle by angle band: above at 0, right between 0
            // and 180, below at 180, left between 180 and 360. Any other angle, such as exactly
            // 360, leaves the text at the point.
            float angle = (label.Value - AxisX.MinValue) * this.baseDegree();
            if (angle == 0f)
            {
                position = new PointF(point.X - text.GetBounds().Width / 2f,
                    point.Y - (text.GetBounds().Height + LabelSpacing));
            }
            else if (angle > 0f && angle < 180f)
            {
                position = new PointF(point.X + LabelSpacing,
                    point.Y - text.GetBounds().Height / 2f);
            }
            else if (angle == 180f)
            {
                position = new PointF(point.X - text.GetBounds().Width / 2f,
                    point.Y + LabelSpacing);
            }
            else if (angle > 180f && angle < 360f)
            {
                position = new PointF(point.X - text.GetBounds().Width - LabelSpacing,
                    point.Y - text.GetBounds().Height / 2f);
            }
        }

        text.Element.Offset.Set(position.X, position.Y);
        Style.Elements.Add((ChartElement)text.Element);
    }
    #endregion

    #region override void Prepare()
    protected override void Prepare()
    {
    }
    #endregion

    #region override void PlaceAllLabels()
    protected override void PlaceAllLabels()
    {
        // Minor grid lines are drawn before major ones.
        if (AxisY.MinorGridLines != null)
        {
            DrawGridLines(false);
        }
        if (AxisY.MajorGridLines != null)
        {
            DrawGridLines(true);
        }
    }
    #endregion

    #region private DrawGridLines
    private void DrawGridLines(bool major)
    {
        // Each value label becomes a polygon joining its distance at every category angle, so the
        // grid is polygonal rather than round.
        AxisLabel[] labels = major ? AxisY.Labels : AxisY.MinorLabels;
        LineFormat format = major ? AxisY.MajorGridLines : AxisY.MinorGridLines;
        foreach (AxisLabel label in labels)
        {
            PointF[] points = new PointF[AxisX.Labels.Length];
            for (int i = 0; i < AxisX.Labels.Length; i++)
            {
                AxisLabel category = AxisX.Labels[i];
                points[i] = Conversion2LP(category.Value, label.Value);
            }
            DrawPolygon(points, format, major);
        }
    }
    #endregion

    #region override void ComputeLayoutExtents()
    protected override void ComputeLayoutExtents()
    {
        // The other offsets only grow through Math.Max, starting from their current values.
        float top = HeaderHeight + LabelSpacing;
        TopOffset = top;
        AxisLabel[] labels = AxisX.Labels;
        for (int i = 0; i < labels.Length; i++)
        {
            AxisLabel label = labels[i];
            float angle = (label.Value - AxisX.MinValue) * this.baseDegree();
            double radians = MathUtil2.ToRadians(angle);
            TextElement text = label.CreateText(Style.Canvas, AxisX.Font, AxisX.Format, Style);
            RectangleF bounds = text.GetBounds();
            float width = bounds.Width + LabelSpacing;

            if (angle == 0f || angle == 180f)
            {
                // Labels at the top or bottom are centered on their point, so half their width may
                // reach past the radius on either side.
                LeftOffset = Math.Max(LeftOffset, width / 2f - GetRadius());
                RightOffset = Math.Max(RightOffset, width / 2f - GetRadius());
            }

            // overflow is the label width minus the horizontal gap between the label point and the
            // circle's bounding edge. With radius 100 at 30 degrees the gap is 50, so a 60-wide
            // label overflows by 10. At 90 degrees the gap is 0 and the whole width overflows.
            float overflow = width - (GetRadius() - (float)Math.Abs(Math.Sin(radians)) * GetRadius());
            if (angle > 0f && angle < 180f)
            {
                RightOffset = Math.Max(RightOffset, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                LeftOffset = Math.Max(LeftOffset, overflow);
            }

            // For example, at 180 degrees cos is -1, so this value equals top.
            float bottom = top - (GetRadius() + (float)Math.Cos(radians) * GetRadius());
            BottomOffset = Math.Max(BottomOffset, bottom);
        }
        BalanceMargins();
    }
    #endregion

    #region private BalanceMargins
    private void BalanceMargins()
    {
        // horizontal and vertical are the per-side slack if the circle were centered. A width of
        // 300 with radius 100 gives 50 each side, used only when both computed offsets are
        // smaller.
        float horizontal = (PlotLayout.Width - GetRadius() * 2f) / 2f;
        float vertical = (PlotLayout.Height - GetRadius() * 2f) / 2f;
        if (LeftOffset < horizontal && RightOffset < horizontal)
        {
            LeftOffset = horizontal;
            RightOffset = horizontal;
        }
        if (TopOffset < vertical && BottomOffset < vertical)
        {
            TopOffset = vertical;
            BottomOffset = vertical;
        }
    }
    #endregion
}
