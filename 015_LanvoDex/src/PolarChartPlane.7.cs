using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System.Drawing;

/// <summary>
/// Provides a chart plane that lays out and draws a polar chart.
/// </summary>
internal class PolarChartPlane : ChartPlane
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PolarChartPlane"/> class
    /// with the specified axes, layout, bounds and orientation.
    /// </summary>
    internal PolarChartPlane(Axis primaryAxis, Axis secondaryAxis, ChartLayout layout,
        RectangleF bounds, bool horizontal) : base(primaryAxis, secondaryAxis, layout, bounds) { SetHorizontal(horizontal); }

    /// <summary>
    /// Gets the type of chart plane displayed in an associated chart.
    /// </summary>
    public override DmlChartPlaneType GetPlaneType()
    { return DmlChartPlaneType.Polar; }

    /// <summary>
    /// Transforms the specified point in terms of axes to its equivalent
    /// in terms of device units, taking the orientation into account.
    /// </summary>
    public override PointF ToDevicePoint(float first, float second)
    {
        // The orientation decides which argument is the category angle and which is the value
        // radius. Callers can therefore pass values in axis order.
        float angleValue, radiusValue; if (IsHorizontal) { angleValue = first; radiusValue = second; } else { angleValue = second;
            radiusValue = first; } return ToPolarPoint(angleValue, radiusValue);
    }

    /// <summary>
    /// Returns the radius of the plane, half of the smaller plot dimension.
    /// </summary>
    internal float GetRadius()
    { return GetPlotWidth() > GetPlotHeight() ? GetPlotHeight() / 2F : GetPlotWidth() / 2F; }

    /// <summary>
    /// Gets the gap between adjacent rings of the value axis.
    /// </summary>
    private float GetRingGap()
    { return GetRadius() / (HorizontalAxis.GetItems().Length - 1); }

    /// <summary>
    /// Gets the number of value axis items per drawn label.
    /// </summary>
    private int GetLabelInterval()
    { return ChartMath.CalculateLabelInterval(GetRingGap(), HorizontalAxis.GetFont(), Layout); }

    /// <summary>
    /// Gets the radius in device units per unit of the value axis.
    /// </summary>
    private float GetRadiusPerUnit() { return GetRadius() / HorizontalAxis.GetRange(); }

    ///<summary>
    /// Gets the angle in degrees per unit of the category axis.
    ///</summary>
    private float GetDegreesPerUnit() { return 360F / VerticalAxis.GetRange(); }

    /// <summary>
    /// Transforms the specified point in terms of axes to its equivalent
    /// in terms of device units.
    /// </summary>
    /// <param name="angleValue">The category axis value.</param>
    /// <param name="radiusValue">The value axis value.</param>
    /// <returns>
    /// The point in terms of device units equivalent to the specified
    /// point in terms of axes.
    /// </returns>
    private PointF ToPolarPoint(float angleValue, float radiusValue)
    {
        // Both values are shifted so that the axis minimums map to angle 0 and radius 0. A zero
        // radius returns the origin at once, so no zero-sized square is built for the arc.
        angleValue -= VerticalAxis.GetMinimum(); radiusValue -= HorizontalAxis.GetMinimum(); if (ColorMath.IsZero(radiusValue)) { return GetOrigin(); }

        // With a start of -90 degrees the minimum category lies straight above the origin. Each
        // category unit adds 360 / range degrees, so a range of 4 gives 90 degrees per unit. The
        // end point of the arc over the circle of this radius is the device point.
        float angle = angleValue * GetDegreesPerUnit(); float radius = radiusValue * GetRadiusPerUnit(); var origin = GetOrigin(); var square =
            new RectangleF(origin.X - radius, origin.Y - radius, radius * 2F, radius * 2F); var arc =
            new ArcSegment(square, -90D, angle); return arc.GetEndPoint();
    }

    /// <summary>
    /// Returns the origin in terms of the device coordinate system.
    /// </summary>
    public override PointF GetOrigin()
    { return new PointF(LeftMargin + GetPlotWidth() / 2F, TopMargin + GetPlotHeight() / 2F); }

    /// <summary>
    /// Draws the spokes of the polar chart plane and their category labels.
    /// </summary>
    protected override void DrawPlane()
    {
        var origin = GetOrigin(); foreach (var item in VerticalAxis.GetItems())
        {
            var end = ToPolarPoint(item.GetValue(), HorizontalAxis.GetMaximum()); DrawLine(origin, end, HorizontalAxis.GetLineFormat()); DrawLabel(item,
                false);
        }
    }

    /// <summary>
    /// Draws the labels of the value axis at the label interval.
    /// </summary>
    protected override void DrawValueLabels()
    {
        for (int index = 0; index < HorizontalAxis.GetItems().Length; index++)
        {
            if (index % GetLabelInterval() == 0) { DrawLabel(HorizontalAxis.GetItems()[index], true); }
        }
    }

    /// <summary>
    /// Positions the label of the specified axis item and adds it to the layout.
    /// </summary>
    /// <param name="item">An axis item.</param>
    /// <param name="isValueLabel">Indicating whether the item belongs to
    /// the value axis or to the category axis.</param>
    protected override void AddLabel(ChartSeriesItem item, bool isValueLabel)
    {
        var axis = isValueLabel ? HorizontalAxis : VerticalAxis;
        // Value labels sit along the spoke of the maximum category. Category labels sit at the
        // outer ring.
        float angleValue = isValueLabel ? VerticalAxis.GetMaximum() : item.GetValue();
        float radiusValue = isValueLabel ? item.GetValue() : HorizontalAxis.GetMaximum();
        var anchor = ToPolarPoint(angleValue, radiusValue); var location = anchor;
        var label = item.CreateLabel(Layout.GetGraphics(), axis.GetFont(), axis.GetLineFormat(), Layout);
        var size = label.GetBounds();
        if (isValueLabel)
        {
            // Value labels end TickLabelSpacing left of their ring point and are centred on it
            // vertically.
            location = new PointF(anchor.X - (size.Width + TickLabelSpacing), anchor.Y - size.Height / 2F);
        }
        else
        {
            float angle = (item.GetValue() - VerticalAxis.GetMinimum()) * GetDegreesPerUnit();
            // The comparisons are exact. Only categories landing exactly on 0 or 180 degrees get a
            // centred label above or below. Others go to the right for 0–180 and to the left for
            // 180–360.
            if (angle == 0F) { location = new PointF(anchor.X - size.Width / 2F, anchor.Y - (size.Height + LabelSpacing)); }
            else if (angle > 0F && angle < 180F) { location = new PointF(anchor.X + LabelSpacing, anchor.Y - size.Height / 2F); }
            else if (angle == 180F) { location = new PointF(anchor.X - size.Width / 2F, anchor.Y + LabelSpacing); }
            else if (angle > 180F && angle < 360F) { location = new PointF(anchor.X - size.Width - LabelSpacing, anchor.Y - size.Height / 2F); }
        }
        // The label shape is built at the origin and moved into place by its transform before it
        // is added to the layout.
        label.GetShape().GetTransform().Translate(location.X, location.Y);
        Layout.GetElements().Add((DrawableElement)label.GetShape());
    }

    /// <summary>
    /// Draws nothing; a polar chart plane has no background of its own.
    /// </summary>
    protected override void DrawBackground() { }

    /// <summary>
    /// Draws the minor and major gridlines of the associated chart.
    /// </summary>
    protected override void DrawGridlines()
    {
        // Draw minor gridlines

        if (HorizontalAxis.GetMinorGridlines() != null) { DrawGridlines(false); }

        // Draw major gridlines

        if (HorizontalAxis.GetMajorGridlines() != null) { DrawGridlines(true); }
    }

    /// <summary>
    /// Draws the specified major or minor gridlines as rings through all
    /// categories.
    /// </summary>
    /// <param name="isMajor">
    /// <see langword="true"/> to draw the major gridlines; otherwise,
    /// <see langword="false"/> to draw the minor gridlines.
    /// </param>
    private void DrawGridlines(bool isMajor)
    {
        var items = isMajor ? HorizontalAxis.GetItems() : HorizontalAxis.GetMinorItems(); var gridlines =
             isMajor ? HorizontalAxis.GetMajorGridlines() : HorizontalAxis.GetMinorGridlines(); foreach (var item in items)
        {
            // Each ring is a polygon with one point per category, so it follows the spokes rather
            // than a true circle.
            var points = new PointF[VerticalAxis.GetItems().Length];
            for (int index = 0; index < VerticalAxis.GetItems().Length; index++)
            {
                var category = VerticalAxis.GetItems()[index]; points[index] = ToPolarPoint(category.GetValue(), item.GetValue());
            }
            DrawGridline(points, gridlines, isMajor);
        }
    }

    /// <summary>
    /// Calculates the plane margins needed by the category labels.
    /// </summary>
    protected override void CalculateMargins() {
        // The top margin always reserves the tallest label plus spacing, whatever the category
        // angles.
        float top = MaxLabelHeight + LabelSpacing;
        TopMargin = top;

        foreach (var item in VerticalAxis.GetItems())
        {
            float angle = (item.GetValue() - VerticalAxis.GetMinimum()) * GetDegreesPerUnit();
            double radians = ColorMath.ToRadians(angle);
            var label = item.CreateLabel(Layout.GetGraphics(), VerticalAxis.GetFont(), VerticalAxis.GetLineFormat(), Layout);
            float width = label.GetBounds().Width + LabelSpacing;

            // Labels at 0 and 180 degrees are centred on the vertical spoke. Only the part of
            // their half width that reaches past the radius needs margin on each side. With width
            // 60 and radius 20 that is 10.
            if (angle == 0F || angle == 180F) {
                LeftMargin = System.Math.Max(LeftMargin, width / 2F - GetRadius());
                RightMargin = System.Math.Max(RightMargin, width / 2F - GetRadius());
            }

            // A side label starts at the spoke end, r·|sin| from the centre horizontally, leaving
            // r − r·|sin| before the circle's edge. With r = 100 at 30 degrees, a label 80 wide
            // (spacing included) overhangs by 80 − 50 = 30.
            float overhang = width - (GetRadius() - (float)System.Math.Abs(System.Math.Sin(radians)) * GetRadius());
            if (angle > 0F && angle < 180F) {
                RightMargin = System.Math.Max(RightMargin, overhang);
            } else if (angle > 180F && angle < 360F) {
                LeftMargin = System.Math.Max(LeftMargin, overhang);
            }

            // The spoke end lies r + r·cos below the top of the circle. At 180 degrees cos is −1,
            // so the bottom gets the full top allowance. At 0 degrees the result is top − 2r, and
            // Max keeps the larger margin already set.
            float bottom = top - (GetRadius() + (float)System.Math.Cos(radians) * GetRadius());
            BottomMargin = System.Math.Max(BottomMargin, bottom);
        }

        // Centring runs last because it only widens margins that the labels left smaller than the
        // centring margin.
        CenterPlane();
    }

    /// <summary>
    /// Widens the margins so that the plane is centered within the bounds
    /// where the labels leave room for it.
    /// </summary>
    private void CenterPlane()
    {
        float horizontal = (Bounds.Width - GetRadius() * 2F) / 2F; float vertical = (Bounds.Height - GetRadius() * 2F) / 2F;
        // Both opposite margins must be below the centring margin before either is replaced. This
        // keeps a wider label-driven margin from being shrunk.
        if (LeftMargin < horizontal && RightMargin < horizontal) { LeftMargin = RightMargin = horizontal; }
        if (TopMargin < vertical && BottomMargin < vertical) { TopMargin = BottomMargin = vertical; }
    }
}
