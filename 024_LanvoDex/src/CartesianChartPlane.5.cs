/*
 * Maps axis values to pixel positions inside a plot area bounded by four margins, and uses that
 * mapping to draw gridlines, axis lines, tick marks and tick labels. ArrangeElements settles the
 * margins in order: room for Y labels and X edge-label overhang, then room for X labels, then
 * adjustment for fixed axis crossings, then clamping to minimums. ToPlotPoint is the shared
 * conversion and reads the margins, so drawing depends on that layout. Widest label sizes are
 * cached in xLabelMaxSize and yLabelMaxSize, which the constructor empties so they are measured on
 * first use. OffsetPoint reads its two coordinates in the order set by axesSwapped.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianChartPlane : ChartPlane
{
	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Pixels per axis unit, e.g. a plot height of 200 over a range of 50 gives 4.
	/// </summary>
	private float GetYScale()
	{
		return GetPlotHeight() / yAxis.GetRange();
	}

	private float GetXScale()
	{
		return GetPlotWidth() / xAxis.GetRange();
	}

	/// <summary>
	/// Axis units from the crossing value to the axis end drawn first; e.g. min 0, max 100, crosses
	/// at 30 gives 30, or 70 when reversed.
	/// </summary>
	private float GetYLowerSpan()
	{
		return Math.Abs(yAxis.IsReversed() ? (yAxis.GetMaximum() - yAxis.GetCrossesAt()) : (yAxis.GetCrossesAt() - yAxis.GetMinimum()));
	}

	/// <summary>
	/// The rest of the range past the crossing, e.g. 100 − 30 = 70 in the example above.
	/// </summary>
	private float GetYUpperSpan()
	{
		return yAxis.GetRange() - GetYLowerSpan();
	}

	private float GetXLowerSpan()
	{
		return Math.Abs(xAxis.IsReversed() ? (xAxis.GetMaximum() - xAxis.GetCrossesAt()) : (xAxis.GetCrossesAt() - xAxis.GetMinimum()));
	}

	private float GetXUpperSpan()
	{
		return xAxis.GetRange() - GetXLowerSpan();
	}

	/// <summary>
	/// Labels rotate when the widest one exceeds the room for one shown label; e.g. spacing 20 with
	/// interval 2 gives 40, so a 45-wide label rotates.
	/// </summary>
	private bool AreXLabelsRotated()
	{
		return GetXLabelMaxWidth() > GetXTickSpacing() * GetXLabelInterval();
	}

	private float GetYLabelMaxWidth()
	{
		return GetYLabelMaxSize().Width;
	}

	private float GetXLabelMaxWidth()
	{
		return GetXLabelMaxSize().Width;
	}

	/// <summary>
	/// Rotated labels take the height of their 45-degree extent instead of their own height.
	/// </summary>
	private float GetXLabelHeight()
	{
		if (!AreXLabelsRotated())
		{
			return GetXLabelMaxSize().Height;
		}
		return GetRotatedExtent(GetXLabelMaxSize());
	}

	/// <summary>
	/// Pixels between adjacent major ticks, e.g. height 300 with 4 ticks gives 100.
	/// </summary>
	private float GetYTickSpacing()
	{
		// Fewer than two keep the divisor at one.
		return GetPlotHeight() / Math.Max(yAxis.GetMajorTicks().Length - 1, 1);
	}

	private int GetYLabelInterval()
	{
		return TickLabelInterval.Compute(GetYTickSpacing(), yAxis.GetTextProperties(), renderContext);
	}

	private float GetXTickSpacing()
	{
		return GetPlotWidth() / Math.Max(xAxis.GetMajorTicks().Length - 1, 1);
	}

	private int GetXLabelInterval()
	{
		return TickLabelInterval.Compute(GetXTickSpacing(), xAxis.GetTextProperties(), renderContext);
	}

	/// <summary>
	/// Between-category axes shift points by half a tick spacing so they sit in the middle of a
	/// slot.
	/// </summary>
	private float GetXHalfSpacingOffset()
	{
		if (!xAxis.IsBetweenCategories())
		{
			return 0f;
		}
		return GetXTickSpacing() / 2f;
	}

	private float GetYHalfSpacingOffset()
	{
		if (!yAxis.IsBetweenCategories())
		{
			return 0f;
		}
		return GetYTickSpacing() / 2f;
	}

	/// <summary>
	/// SizeF.IsEmpty is true only for 0×0, so a measured size of zero is measured again on each
	/// call.
	/// </summary>
	private SizeF GetXLabelMaxSize()
	{
		if (xLabelMaxSize.IsEmpty)
		{
			xLabelMaxSize = MeasureMaxLabelSize(xAxis.GetMajorTicks(), xAxis);
		}
		return xLabelMaxSize;
	}

	private SizeF GetYLabelMaxSize()
	{
		if (yLabelMaxSize.IsEmpty)
		{
			yLabelMaxSize = MeasureMaxLabelSize(yAxis.GetMajorTicks(), yAxis);
		}
		return yLabelMaxSize;
	}

	public override PointF GetOrigin()
	{
		return ToPlotPoint(xAxis.GetCrossesAt(), yAxis.GetCrossesAt());
	}

	/// <summary>
	/// Unswapped, second is the X value and first the Y value; swapped, first is X and second is Y.
	/// The result moves right and up (smaller Y) by the half-spacing offsets.
	/// </summary>
	public override PointF OffsetPoint(float first, float second)
	{
		float num = ((!axesSwapped) ? second : first);
		float num2 = ((!axesSwapped) ? first : second);
		PointF pointF = ToPlotPoint(num, num2);
		return new PointF(pointF.X + GetXHalfSpacingOffset(), pointF.Y - GetYHalfSpacingOffset());
	}

	/// <summary>
	/// E.g. X min 0, scale 2, left margin 40, value 10 gives 60; reversed with width 200 gives 200
	/// − 20 + 40 = 220. Screen Y grows downward, so unreversed Y values are subtracted from the
	/// plot height: value 10, scale 2, height 200, top margin 10 gives 190.
	/// </summary>
	private PointF ToPlotPoint(float x, float y)
	{
		x -= xAxis.GetMinimum();
		y -= yAxis.GetMinimum();
		if (xAxis.IsReversed())
		{
			x = GetPlotWidth() - x * GetXScale();
		}
		else
		{
			x *= GetXScale();
		}
		x += leftMargin;
		if (yAxis.IsReversed())
		{
			y *= GetYScale();
		}
		else
		{
			y = GetPlotHeight() - y * GetYScale();
		}
		y += topMargin;
		return new PointF(x, y);
	}

	/// <summary>
	/// Vertical gridlines span the Y axis from minimum to maximum; when both kinds are defined,
	/// only the minor ones are drawn.
	/// </summary>
	protected override void ArrangeCategoryAxis()
	{
		PointF pointF = ToPlotPoint(xAxis.GetCrossesAt(), yAxis.GetMinimum());
		PointF pointF2 = ToPlotPoint(xAxis.GetCrossesAt(), yAxis.GetMaximum());
		if (xAxis.GetMinorGridlines() != null)
		{
			this.DrawAxisGridlines(xAxis, pointF, pointF2, vertical: true, major: false);
		}
		else if (xAxis.GetMajorGridlines() != null)
		{
			this.DrawAxisGridlines(xAxis, pointF, pointF2, vertical: true, major: true);
		}
	}

	protected override void ArrangeValueAxis()
	{
		PointF pointF = ToPlotPoint(xAxis.GetMinimum(), yAxis.GetCrossesAt());
		PointF pointF2 = ToPlotPoint(xAxis.GetMaximum(), yAxis.GetCrossesAt());
		if (yAxis.GetMinorGridlines() != null)
		{
			this.DrawAxisGridlines(yAxis, pointF, pointF2, vertical: false, major: false);
		}
		else if (yAxis.GetMajorGridlines() != null)
		{
			this.DrawAxisGridlines(yAxis, pointF, pointF2, vertical: false, major: true);
		}
	}

	private void DrawAxisGridlines(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
	{
		AxisTick[] array = (major ? axis.GetMajorTicks() : axis.GetMinorTicks());
		ChartLabelGroup gridlines = (major ? axis.GetMajorGridlines() : axis.GetMinorGridlines());
		for (int i = 0; i < array.Length; i++)
		{
			AxisTick tick = array[i];
			// The tick value fills both coordinates; vertical lines use only its X and horizontal
			// lines only its Y.
			PointF tickPoint = ToPlotPoint(tick.GetValue(), tick.GetValue());
			PointF lineStart = (vertical ? new PointF(tickPoint.X, start.Y) : new PointF(start.X, tickPoint.Y));
			PointF lineEnd = (vertical ? new PointF(tickPoint.X, end.Y) : new PointF(end.X, tickPoint.Y));
			this.DrawGridline(lineStart, lineEnd, gridlines, major);
		}
	}

	/// <summary>
	/// Draws the X axis line at the Y crossing, then one tick mark per major tick, going up when
	/// the axis is at the top and down otherwise.
	/// </summary>
	protected override void LayoutXTickLabels()
	{
		PointF pointF = ToPlotPoint(xAxis.GetMinimum(), yAxis.GetCrossesAt());
		PointF pointF2 = ToPlotPoint(xAxis.GetMaximum(), yAxis.GetCrossesAt());
		this.DrawLine(pointF, pointF2, xAxis.GetShapeProperties());
		for (int i = 0; i < xAxis.GetMajorTicks().Length; i++)
		{
			AxisTick tick = xAxis.GetMajorTicks()[i];
			PointF lowerPoint = ToPlotPoint(tick.GetValue(), yAxis.GetCrossesAt());
			float y = ((xAxis.GetPosition() == AxisPosition.Top) ? (lowerPoint.Y - xTickLength) : (lowerPoint.Y + xTickLength));
			PointF pointF3 = new PointF(lowerPoint.X, y);
			this.DrawLine(pointF3, lowerPoint, xAxis.GetShapeProperties());
			// Labels start at index 0 and repeat every interval, e.g. interval 3 labels ticks 0, 3
			// and 6.
			if (i % GetXLabelInterval() == 0)
			{
				AddTickLabel(tick, false);
			}
		}
	}

	/// <summary>
	/// Same pattern for Y: the axis line runs at the X crossing and tick marks point left when the
	/// axis is on the left.
	/// </summary>
	protected override void LayoutYTickLabels()
	{
		PointF pointF = ToPlotPoint(xAxis.GetCrossesAt(), yAxis.GetMinimum());
		PointF pointF2 = ToPlotPoint(xAxis.GetCrossesAt(), yAxis.GetMaximum());
		this.DrawLine(pointF, pointF2, yAxis.GetShapeProperties());
		for (int i = 0; i < yAxis.GetMajorTicks().Length; i++)
		{
			AxisTick tick = yAxis.GetMajorTicks()[i];
			PointF pointF3 = ToPlotPoint(xAxis.GetCrossesAt(), tick.GetValue());
			float x = ((yAxis.GetPosition() == AxisPosition.Left) ? (pointF3.X - yTickLength) : (pointF3.X + yTickLength));
			PointF pointF4 = new PointF(x, pointF3.Y);
			this.DrawLine(pointF4, pointF3, yAxis.GetShapeProperties());
			if (i % GetYLabelInterval() == 0)
			{
				AddTickLabel(tick, true);
			}
		}
	}

	/// <summary>
	/// vertical selects a Y-axis label; the label sits at the tick value on its own axis and at the
	/// other axis's label anchor.
	/// </summary>
	protected override void LayoutSeriesLabel(AxisTick tick, bool vertical)
	{
		float num = (vertical ? xAxis.GetLabelAnchor() : tick.GetValue());
		float num2 = (vertical ? tick.GetValue() : yAxis.GetLabelAnchor());
		PointF pointF = ToPlotPoint(num, num2);
		ChartAxis axis = (vertical ? yAxis : xAxis);
		ChartTextBlock textBlock = tick.CreateTextBlock(renderContext.GetDefaultTextStyle(), axis.GetTextProperties(), axis.GetShapeProperties(), renderContext);
		float num3 = pointF.Y;
		float x = pointF.X;
		if (vertical)
		{
			// Y labels are centred on the tick, raised by the half-spacing offset, and placed left
			// of the anchor with a gap on the low side, or right of it otherwise.
			num3 += 0f - GetYHalfSpacingOffset() - textBlock.GetBounds().Height / 2f;
			x += (axis.IsLabelOnLowSide() ? (0f - (textBlock.GetBounds().Width + yLabelGap)) : yLabelGap);
		}
		else
		{
			// X labels go below the anchor on the low side and above it otherwise; unrotated they
			// are centred on the tick, rotated they end (low side) or start at it.
			num3 += (axis.IsLabelOnLowSide() ? xLabelGap : (0f - (textBlock.GetBounds().Height + xLabelGap)));
			if (!AreXLabelsRotated())
			{
				x += GetXHalfSpacingOffset() - textBlock.GetBounds().Width / 2f;
			}
			else
			{
				x += (axis.IsLabelOnLowSide() ? (GetXHalfSpacingOffset() - textBlock.GetBounds().Width) : GetXHalfSpacingOffset());
			}
		}
		PointF point = new PointF(x, num3);
		// The translation sits on the element, and the wrapping shape carries the rotation, so
		// rotation is applied around the already placed label.
		textBlock.GetElement().GetTransform().Translate(point.X, point.Y);
		DrawingShape shape = new DrawingShape();
		shape.AddChild(textBlock.GetElement());
		if (!vertical && AreXLabelsRotated())
		{
			// The pivot is the top-right corner for low-side labels and the bottom-left corner
			// otherwise. Rotating by −45 degrees tilts the label up from that point.
			float num4 = (axis.IsLabelOnLowSide() ? (point.X + textBlock.GetBounds().Width) : point.X);
			float num5 = (axis.IsLabelOnLowSide() ? point.Y : (point.Y + textBlock.GetBounds().Height));
			shape.SetTransform(new DrawingTransform());
			shape.GetTransform().RotateAt(-45f, new PointF(num4, num5));
		}
		renderContext.GetShapes().Add(shape);
	}

	/// <summary>
	/// Divides the Y tick spacing (X when swapped) by whole + percent/100, e.g. 60 / (1 + 50/100) =
	/// 40.
	/// </summary>
	internal float ComputeScaleFactor(int whole, int percent)
	{
		return (axesSwapped ? GetXTickSpacing() : GetYTickSpacing()) / (whole + percent / 100f);
	}

	/// <summary>
	/// Y space comes first because it also widens the side margins for X edge labels; X label
	/// height then depends on rotation, which depends on the plot width those margins leave.
	/// </summary>
	protected override void ArrangeElements()
	{
		ReserveYLabelSpace();
		ReserveXLabelSpace();
		ApplyRangeMargins();
	}

	/// <summary>
	/// With a fixed crossing, only the margin on the label side of each axis is rescaled.
	/// </summary>
	private void ApplyRangeMargins()
	{
		if (xAxis.HasFixedCrossing())
		{
			if (xAxis.IsLabelOnLowSide())
			{
				bottomMargin = AdjustMargin(bottomMargin, bounds.Height, GetYLowerSpan(), yAxis.GetRange(), minVerticalMargin);
			}
			else
			{
				topMargin = AdjustMargin(topMargin, bounds.Height, GetYUpperSpan(), yAxis.GetRange(), minVerticalMargin);
			}
		}
		if (yAxis.HasFixedCrossing())
		{
			if (yAxis.IsLabelOnLowSide())
			{
				leftMargin = AdjustMargin(leftMargin, bounds.Width, GetXLowerSpan(), xAxis.GetRange(), GetXLabelOverhang(atStart: true));
			}
			else
			{
				rightMargin = AdjustMargin(rightMargin, bounds.Width, GetXUpperSpan(), xAxis.GetRange(), GetXLabelOverhang(atStart: false));
			}
		}
		ClampMargins();
	}

	private void ClampMargins()
	{
		leftMargin = Math.Max(leftMargin, minHorizontalMargin);
		rightMargin = Math.Max(rightMargin, minHorizontalMargin);
		topMargin = Math.Max(topMargin, minVerticalMargin);
		bottomMargin = Math.Max(bottomMargin, minVerticalMargin);
	}

	/// <summary>
	/// If the margin's share of the total fits within the span's share of the range, fallback is
	/// used; e.g. 40/400 = 0.1 ≤ 20/100 = 0.2 gives fallback. Otherwise 60/400 = 0.15 &gt; 0.1
	/// gives (1 − 0.1) × 60 = 54.
	/// </summary>
	private static float AdjustMargin(float margin, float total, float span, float range, float fallback)
	{
		if (margin / total <= span / range)
		{
			return fallback;
		}
		return (1f - span / range) * margin;
	}

	/// <summary>
	/// Deleted or hidden X labels leave the top and bottom margins as they were.
	/// </summary>
	private void ReserveXLabelSpace()
	{
		if (!xAxis.IsDeleted() && !xAxis.IsLabelsHidden())
		{
			float a = GetXLabelHeight() + xLabelGap;
			topMargin = (xAxis.IsLabelOnLowSide() ? minVerticalMargin : a);
			bottomMargin = (xAxis.IsLabelOnLowSide() ? a : minVerticalMargin);
		}
	}

	private void ReserveYLabelSpace()
	{
		if (!yAxis.IsDeleted() && !yAxis.IsLabelsHidden())
		{
			float num = GetYLabelMaxWidth() + yLabelGap;
			leftMargin = (yAxis.IsLabelOnLowSide() ? num : minHorizontalMargin);
			rightMargin = (yAxis.IsLabelOnLowSide() ? minHorizontalMargin : num);
		}
		float num2 = GetXLabelOverhang(atStart: true);
		float num3 = GetXLabelOverhang(atStart: false);
		// Widening a margin narrows the plot, which changes tick spacing, rotation and so the
		// overhang, so both overhangs are measured again after each widening.
		while (leftMargin < num2 || rightMargin < num3)
		{
			leftMargin = Math.Max(leftMargin, num2);
			rightMargin = Math.Max(rightMargin, num3);
			num2 = GetXLabelOverhang(atStart: true);
			num3 = GetXLabelOverhang(atStart: false);
		}
	}

	/// <summary>
	/// Unrotated labels overhang by half their width unless they sit between categories. Rotated
	/// labels tilt toward one side only, so the overhang counts on the start side for low-side
	/// labels and on the end side otherwise, less half a spacing between categories.
	/// </summary>
	private float GetXLabelOverhang(bool atStart)
	{
		if (xAxis.IsDeleted() || xAxis.IsLabelsHidden())
		{
			return 0f;
		}
		// On a reversed axis, the start side shows the last tick.
		bool fromStart = (atStart ? (!xAxis.IsReversed()) : xAxis.IsReversed());
		SizeF sizeF = this.GetEdgeLabelSize(fromStart);
		if (!AreXLabelsRotated())
		{
			if (xAxis.IsBetweenCategories())
			{
				return 0f;
			}
			return sizeF.Width / 2f;
		}
		float num = GetRotatedExtent(sizeF);
		if (xAxis.IsLabelOnLowSide() != atStart)
		{
			return 0f;
		}
		if (xAxis.IsBetweenCategories())
		{
			return num - GetXTickSpacing() / 2f;
		}
		return num;
	}

	/// <summary>
	/// Walks inward from the chosen end past ticks whose label state is None and measures the first
	/// labelled one.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		AxisTick[] array = xAxis.GetMajorTicks();
		int num = (fromStart ? 0 : (array.Length - 1));
		AxisTick tick = xAxis.GetMajorTicks()[num];
		if (fromStart)
		{
			while (tick.GetLabelState() == TickLabelState.None && num < xAxis.GetMajorTicks().Length)
			{
				tick = xAxis.GetMajorTicks()[num++];
			}
		}
		else
		{
			while (tick.GetLabelState() == TickLabelState.None && num >= 0)
			{
				tick = xAxis.GetMajorTicks()[num--];
			}
		}
		ChartTextBlock singleLineTextLayout = tick.CreateTextBlock(renderContext.GetDefaultTextStyle(), xAxis.GetTextProperties(), xAxis.GetShapeProperties(), renderContext);
		return singleLineTextLayout.GetBounds().Size;
	}

	/// <summary>
	/// Width and height are maximised separately, so they may come from different labels.
	/// </summary>
	private SizeF MeasureMaxLabelSize(AxisTick[] ticks, ChartAxis axis)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < ticks.Length; i++)
		{
			ChartTextBlock singleLineTextLayout = ticks[i].CreateTextBlock(renderContext.GetDefaultTextStyle(), axis.GetTextProperties(), axis.GetShapeProperties(), renderContext);
			num = Math.Max(num, singleLineTextLayout.GetBounds().Width);
			num2 = Math.Max(num2, singleLineTextLayout.GetBounds().Height);
		}
		return new SizeF(num, num2);
	}

	/// <summary>
	/// Each side times cos 45°, summed, is the extent of a box turned 45 degrees; e.g. 40×10 gives
	/// 28.28 + 7.07 = 35.36.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		float num = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float num2 = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return num + num2;
	}

	internal CartesianChartPlane(ChartAxis xAxis, ChartAxis yAxis, ChartLayoutBounds layoutBounds, RectangleF area, bool swapAxes)
		: base(xAxis, yAxis, layoutBounds, area)
	{
		// Empty sizes mark both label caches as not yet measured.
		xLabelMaxSize = SizeF.Empty;
		yLabelMaxSize = SizeF.Empty;
		SetAxesSwapped(swapAxes);
	}
}
