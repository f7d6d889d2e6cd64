/*
 * Maps chart values onto a circular plane and draws its spokes, rings and labels. The category
 * axis sets the angle, spread over a full 360 degrees and measured from the top of the circle; the
 * value axis sets the distance from the center. The reversed flag passed to the constructor swaps
 * which input coordinate is the angle. ComputeLayout widens margins so category labels fit, then
 * CenterPlotArea centers the circle when there is room; the draw methods then map each tick
 * through ToPolarPoint.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlaneRenderer : ChartPlaneRenderer
{
	internal PolarChartPlaneRenderer(ChartAxis categoryAxis, ChartAxis valueAxis, ChartContext context, RectangleF bounds, bool reversed) : base(categoryAxis, valueAxis, context, bounds)
	{
		SetReversed(reversed);
	}
	
	public override DmlChartPlaneType PlaneType {
		get {
			return DmlChartPlaneType.Polar;
		}
	}
	
	/// <summary>
	/// Half the smaller plot side, so the circle fits the plot area; a 300 by 200 plot gives 100.
	/// </summary>
	internal float Radius {
		get {
			if (GetPlotWidth() > GetPlotHeight()) {
				return GetPlotHeight() / 2f;
			}
			return GetPlotWidth() / 2f;
		}
	}
	
	/// <summary>
	/// Distance between neighbouring value rings; with radius 100 and 5 major ticks this is 25.
	/// </summary>
	float TickSpacing {
		get {
			return Radius / (valueAxis.GetMajorTicks().Length - 1);
		}
	}
	
	int LabelInterval {
		get {
			return ChartHelper.GetLabelInterval(TickSpacing, valueAxis.GetTextFormat(), context);
		}
	}
	
	float RadiusScale {
		get {
			return Radius / valueAxis.GetRange();
		}
	}
	
	/// <summary>
	/// Degrees per category unit; a category range of 4 gives 90 degrees per unit.
	/// </summary>
	float AngleScale {
		get {
			return 360f / categoryAxis.GetRange();
		}
	}
	
	public override PointF ToPlanePoint(float x, float y)
	{
		// When reversed, x drives the angle and y the radius; otherwise x is the radius and y the
		// angle.
		float angleValue = reversed ? x : y;
		float radiusValue = reversed ? y : x;
		return ToPolarPoint(angleValue, radiusValue);
	}
	
	PointF ToPolarPoint(float angleValue, float radiusValue)
	{
		// Both values are shifted to start at their axis minimum. A zero radius returns the center
		// directly rather than building a zero-size circle. With a value range of 10 and radius
		// 100, a value 5 above the minimum lands 50 from the center.
		angleValue -= categoryAxis.GetMinimum();
		radiusValue -= valueAxis.GetMinimum();
		if (AngleMath.IsZero((double)radiusValue)) {
			return GetCenter();
		}
		float angle = angleValue * AngleScale;
		float radius = radiusValue * RadiusScale;
		PointF center = GetCenter();
		RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
		// Sweeping from -90 degrees makes angle 0 the top of the circle.
		ArcGeometry arc = new ArcGeometry(circle, -90d, (double)angle);
		return arc.GetEndPoint();
	}
	
	public override PointF Center()
	{
		return new PointF(leftMargin + GetPlotWidth() / 2f, topMargin + GetPlotHeight() / 2f);
	}
	
	protected override void DrawSeries()
	{
		PointF center = GetCenter();
		ChartDataPoint[] points = categoryAxis.GetMajorTicks();
		for (int i = 0; i < points.Length; i++) {
			ChartDataPoint point = points[i];
			// Each spoke runs from the center to the outer ring at the value maximum.
			PointF end = ToPolarPoint(point.GetValue(), valueAxis.GetMaximum());
			DrawLine(center, end, valueAxis.GetLineFormat());
			DrawElement(point, false);
		}
	}
	
	protected override void DrawAxisLines()
	{
		for (int i = 0; i < valueAxis.GetMajorTicks().Length; i++) {
			// Only every LabelInterval-th value tick gets a label, starting with the first.
			if (i % LabelInterval == 0) {
				DrawElement(valueAxis.GetMajorTicks()[i], true);
			}
		}
	}
	
	protected override void DrawDataLabel(ChartDataPoint point, bool isValueAxis)
	{
		ChartAxis axis = isValueAxis ? valueAxis : categoryAxis;
		// Value labels sit on the spoke at the category maximum; category labels sit on the outer
		// ring.
		float angleValue = isValueAxis ? categoryAxis.GetMaximum() : point.GetValue();
		float radiusValue = isValueAxis ? point.GetValue() : valueAxis.GetMaximum();
		PointF anchor = ToPolarPoint(angleValue, radiusValue);
		PointF location = anchor;
		DataLabelRenderer label = point.CreateLabel(context.GetTextStyle(), axis.GetTextFormat(), axis.GetLineFormat(), context);
		
		if (isValueAxis) {
			RectangleF labelBounds = label.GetBounds();
			location = new PointF(anchor.X - (labelBounds.Width + axisLabelGap), anchor.Y - labelBounds.Height / 2f);
		} else {
			// The label side follows the angle: above at 0, right between 0 and 180, below at 180,
			// left between 180 and 360. Any other angle leaves the label at its anchor.
			float angle = (point.GetValue() - categoryAxis.GetMinimum()) * AngleScale;
			RectangleF labelBounds = label.GetBounds();
			if (angle == 0f) {
				location = new PointF(anchor.X - labelBounds.Width / 2f, anchor.Y - (labelBounds.Height + labelGap));
			} else if (angle > 0f && angle < 180f) {
				location = new PointF(anchor.X + labelGap, anchor.Y - labelBounds.Height / 2f);
			} else if (angle == 180f) {
				location = new PointF(anchor.X - labelBounds.Width / 2f, anchor.Y + labelGap);
			} else if (angle > 180f && angle < 360f) {
				location = new PointF(anchor.X - labelBounds.Width - labelGap, anchor.Y - labelBounds.Height / 2f);
			}
		}
		
		label.GetShape().GetTransform().Translate(location.X, location.Y);
		context.GetShapes().Add((ChartShape)label.GetShape());
	}
	
	protected override void DrawPlaneArea()
	{
	}
	
	protected override void DrawContent()
	{
		// Minor gridlines go first, so the major ones are drawn over them.
		if (valueAxis.GetMinorGridlines() != null) {
			DrawGridlines(false);
		}
		if (valueAxis.GetMajorGridlines() != null) {
			DrawGridlines(true);
		}
	}
	
	void DrawGridlines(bool major)
	{
		ChartDataPoint[] ticks = major ? valueAxis.GetMajorTicks() : valueAxis.GetMinorTicks();
		SeriesLabel format = major ? valueAxis.GetMajorGridlines() : valueAxis.GetMinorGridlines();
		foreach (ChartDataPoint tick in ticks) {
			// Each ring is a polygon with one vertex per category tick, not a true circle.
			PointF[] points = new PointF[categoryAxis.GetMajorTicks().Length];
			for (int i = 0; i < categoryAxis.GetMajorTicks().Length; i++) {
				ChartDataPoint category = categoryAxis.GetMajorTicks()[i];
				points[i] = ToPolarPoint(category.GetValue(), tick.GetValue());
			}
			DrawElement(points, format, major);
		}
	}
	
	protected override void ComputeLayout()
	{
		float top = topOffset + labelGap;
		topMargin = top;
		ChartDataPoint[] points = categoryAxis.GetMajorTicks();
		for (int i = 0; i < points.Length; i++) {
			ChartDataPoint point = points[i];
			float angle = (point.GetValue() - categoryAxis.GetMinimum()) * AngleScale;
			double radians = AngleMath.ToRadians(angle);
			DataLabelRenderer label = point.CreateLabel(context.GetTextStyle(), categoryAxis.GetTextFormat(), categoryAxis.GetLineFormat(), context);
			RectangleF labelBounds = label.GetBounds();
			float labelWidth = labelBounds.Width + labelGap;
			
			if (angle == 0f || angle == 180f) {
				// At 0 and 180 degrees the label is centered on the spoke, so each side needs half
				// its width minus the radius.
				leftMargin = Math.Max(leftMargin, labelWidth / 2f - Radius);
				rightMargin = Math.Max(rightMargin, labelWidth / 2f - Radius);
			}
			
			// Room left is the gap between the anchor and the side of the circle's square. At 90
			// degrees sin is 1, so all of labelWidth counts as overflow.
			float overflow = labelWidth - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
			if (angle > 0f && angle < 180f) {
				rightMargin = Math.Max(rightMargin, overflow);
			} else if (angle > 180f && angle < 360f) {
				leftMargin = Math.Max(leftMargin, overflow);
			}
			
			float bottom = top - (Radius + (float)Math.Cos(radians) * Radius);
			bottomMargin = Math.Max(bottomMargin, bottom);
		}
		CenterPlotArea();
	}
	
	void CenterPlotArea()
	{
		// Centering applies only when both margins on an axis are below the even leftover space;
		// otherwise the computed margins stay.
		float horizontal = (bounds.Width - Radius * 2f) / 2f;
		float vertical = (bounds.Height - Radius * 2f) / 2f;
		if (leftMargin < horizontal && rightMargin < horizontal) {
			leftMargin = horizontal;
			rightMargin = horizontal;
		}
		if (topMargin < vertical && bottomMargin < vertical) {
			topMargin = vertical;
			bottomMargin = vertical;
		}
	}
}
