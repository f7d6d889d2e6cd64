/*
 * Maps category and series values onto pixel positions inside a chart area and draws a two-axis
 * plane's axis lines, tick marks, grid lines and tick labels. ValueToPixel is the one conversion
 * used by the origin, ToChartPoint and every drawing method, and it depends on the four margins
 * and each axis's scale, reversal and crossing settings. LayoutAll sets those margins: first room
 * for vertical-axis labels and horizontal edge-label overhang, then horizontal label height, then
 * corrections for axes crossing inside the plot, then minimum floors. Label sizes are measured
 * once and cached in fields that the constructor clears.
 */
using System;
using System.Drawing;
using System.Security.Authentication;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlane : ChartPlane
{
	internal CartesianPlane(ChartAxis xAxis, ChartAxis yAxis, ChartDataModel data, RectangleF area, bool autoLayout)
		: base(xAxis, yAxis, data, area)
	{
		// An empty size marks a label size as not yet measured, so the first read of
		// HorizontalLabelSize or VerticalLabelSize after construction measures all major tick
		// labels.
		cachedHorizontalLabelSize = SizeF.Empty;
		cachedVerticalLabelSize = SizeF.Empty;
		Initialize(autoLayout);
	}

	public override DmlChartPlaneType PlaneType
	{
		get { return DmlChartPlaneType.Cartesian; }
	}

	/// <summary>
	/// Pixels per axis unit: a plot 300 high over a range of 60 gives 5 pixels per unit.
	/// </summary>
	private float VerticalScale
	{
		get { return GetPlotHeight() / verticalAxis.GetRange(); }
	}

	private float HorizontalScale
	{
		get { return GetPlotWidth() / horizontalAxis.GetRange(); }
	}

	/// <summary>
	/// Axis units between the crossing point and the bottom end of the plot. A reversed vertical
	/// axis puts its maximum at the bottom (see ValueToPixel), so the span is measured from the
	/// maximum. For example, minimum 0 and crossing at 4 give 4.
	/// </summary>
	private float VerticalSpanBelowCrossing
	{
		get
		{
			float span;
			if (verticalAxis.IsReversed())
			{
				span = verticalAxis.GetMaximum() - verticalAxis.GetCrossesAt();
			}
			else
			{
				span = verticalAxis.GetCrossesAt() - verticalAxis.GetMinimum();
			}
			return Math.Abs(span);
		}
	}

	/// <summary>
	/// The rest of the range, between the crossing and the top edge: with range 10 and 4 below, 6
	/// lie above.
	/// </summary>
	private float VerticalSpanAboveCrossing
	{
		get { return verticalAxis.GetRange() - VerticalSpanBelowCrossing; }
	}

	/// <summary>
	/// Axis units between the crossing and the left edge. A reversed horizontal axis draws its
	/// maximum on the left, so the span is measured from the maximum.
	/// </summary>
	private float HorizontalSpanBeforeCrossing
	{
		get
		{
			float span;
			if (horizontalAxis.IsReversed())
			{
				span = horizontalAxis.GetMaximum() - horizontalAxis.GetCrossesAt();
			}
			else
			{
				span = horizontalAxis.GetCrossesAt() - horizontalAxis.GetMinimum();
			}
			return Math.Abs(span);
		}
	}

	private float HorizontalSpanAfterCrossing
	{
		get { return horizontalAxis.GetRange() - HorizontalSpanBeforeCrossing; }
	}

	/// <summary>
	/// Labels are rotated when the widest label exceeds the room one label gets: with a step of 30
	/// and an interval of 2, a label wider than 60 triggers rotation.
	/// </summary>
	private bool AreHorizontalLabelsRotated
	{
		get { return HorizontalLabelWidth > HorizontalStep * HorizontalLabelInterval; }
	}

	private float VerticalLabelWidth
	{
		get { return VerticalLabelSize.Width; }
	}

	private float HorizontalLabelWidth
	{
		get { return HorizontalLabelSize.Width; }
	}

	/// <summary>
	/// A rotated label's vertical reach is its 45-degree extent, not its plain height.
	/// </summary>
	private float HorizontalLabelHeight
	{
		get
		{
			if (AreHorizontalLabelsRotated)
			{
				return GetRotatedExtent(HorizontalLabelSize);
			}
			return HorizontalLabelSize.Height;
		}
	}

	private float VerticalStep
	{
		// A tick list with n items has n - 1 gaps. Fewer than two keep the divisor at one.
		get { return GetPlotHeight() / Math.Max(verticalAxis.GetMajorTickItems().Length - 1, 1); }
	}

	/// <summary>
	/// Only every n-th major tick gets a label. The draw loops test i % interval, so labels fall on
	/// ticks 0, n, 2n and so on.
	/// </summary>
	private int VerticalLabelInterval
	{
		get { return ScaleUtility.ComputeLabelInterval(VerticalStep, verticalAxis.GetNumberFormat(), chartData); }
	}

	private float HorizontalStep
	{
		get { return GetPlotWidth() / Math.Max(horizontalAxis.GetMajorTickItems().Length - 1, 1); }
	}

	private int HorizontalLabelInterval
	{
		get { return ScaleUtility.ComputeLabelInterval(HorizontalStep, horizontalAxis.GetNumberFormat(), chartData); }
	}

	/// <summary>
	/// When the axis crosses between categories, points shift half a step so they sit in the middle
	/// of each category slot instead of on the tick.
	/// </summary>
	private float HorizontalHalfStepOffset
	{
		get
		{
			if (horizontalAxis.IsCrossBetween())
			{
				return HorizontalStep / 2f;
			}
			return 0f;
		}
	}

	private float VerticalHalfStepOffset
	{
		get
		{
			if (verticalAxis.IsCrossBetween())
			{
				return VerticalStep / 2f;
			}
			return 0f;
		}
	}

	/// <summary>
	/// Measured lazily and reused, because margin layout and label drawing read it many times.
	/// </summary>
	private SizeF HorizontalLabelSize
	{
		get
		{
			if (cachedHorizontalLabelSize.IsEmpty)
			{
				cachedHorizontalLabelSize = MeasureLabels(horizontalAxis.GetMajorTickItems(), horizontalAxis);
			}
			return cachedHorizontalLabelSize;
		}
	}

	private SizeF VerticalLabelSize
	{
		get
		{
			if (cachedVerticalLabelSize.IsEmpty)
			{
				cachedVerticalLabelSize = MeasureLabels(verticalAxis.GetMajorTickItems(), verticalAxis);
			}
			return cachedVerticalLabelSize;
		}
	}

	/// <summary>
	/// The pixel where the two axes cross.
	/// </summary>
	public override PointF GetOriginPoint()
	{
		return ValueToPixel(horizontalAxis.GetCrossesAt(), verticalAxis.GetCrossesAt());
	}

	/// <summary>
	/// Category and series values are swapped when categories run vertically. The half-step offset
	/// is added to X but subtracted from Y, because screen Y grows downward.
	/// </summary>
	public override PointF ToChartPoint(float categoryValue, float seriesValue)
	{
		PointF result = categoriesOnHorizontalAxis
			? ValueToPixel(categoryValue, seriesValue)
			: ValueToPixel(seriesValue, categoryValue);
		return new PointF(result.X + HorizontalHalfStepOffset, result.Y - VerticalHalfStepOffset);
	}

	/// <summary>
	/// Values are first made relative to the axis minimum and then scaled. With a plot width of 200
	/// and a horizontal scale of 20, an offset of 3 lands 60 pixels from the left, or 140 if the
	/// axis is reversed, before leftMargin is added. The vertical axis is flipped unless reversed,
	/// so larger values sit higher on screen.
	/// </summary>
	private PointF ValueToPixel(float horizontalValue, float verticalValue)
	{
		horizontalValue -= horizontalAxis.GetMinimum();
		verticalValue -= verticalAxis.GetMinimum();
		float x;
		if (horizontalAxis.IsReversed())
		{
			x = GetPlotWidth() - horizontalValue * HorizontalScale;
		}
		else
		{
			x = horizontalValue * HorizontalScale;
		}
		x += leftMargin;
		float y;
		if (verticalAxis.IsReversed())
		{
			y = verticalValue * VerticalScale;
		}
		else
		{
			y = GetPlotHeight() - verticalValue * VerticalScale;
		}
		y += topMargin;
		return new PointF(x, y);
	}

	/// <summary>
	/// Draws the horizontal axis's grid lines as vertical lines from the vertical minimum to the
	/// vertical maximum. Minor lines are drawn before major ones, so the major lines come later in
	/// drawing order.
	/// </summary>
	protected override void DrawPrimaryAxis()
	{
		PointF a = ValueToPixel(horizontalAxis.GetCrossesAt(), verticalAxis.GetMinimum());
		PointF pointF = ValueToPixel(horizontalAxis.GetCrossesAt(), verticalAxis.GetMaximum());
		if (horizontalAxis.GetMinorGridLines() != null)
		{
			DrawAxisGridLines(horizontalAxis, a, pointF, isHorizontalAxis: true, isMajor: false);
		}
		if (horizontalAxis.GetMajorGridLines() != null)
		{
			DrawAxisGridLines(horizontalAxis, a, pointF, isHorizontalAxis: true, isMajor: true);
		}
	}

	/// <summary>
	/// Draws the vertical axis's grid lines as horizontal lines spanning the horizontal minimum to
	/// maximum.
	/// </summary>
	protected override void DrawSecondaryAxis()
	{
		PointF a = ValueToPixel(horizontalAxis.GetMinimum(), verticalAxis.GetCrossesAt());
		PointF pointF = ValueToPixel(horizontalAxis.GetMaximum(), verticalAxis.GetCrossesAt());
		if (verticalAxis.GetMinorGridLines() != null)
		{
			DrawAxisGridLines(verticalAxis, a, pointF, isHorizontalAxis: false, isMajor: false);
		}
		if (verticalAxis.GetMajorGridLines() != null)
		{
			DrawAxisGridLines(verticalAxis, a, pointF, isHorizontalAxis: false, isMajor: true);
		}
	}

	/// <summary>
	/// Each tick value is passed as both coordinates, but only the coordinate along the axis being
	/// drawn is kept; the other comes from start and end, so each line crosses the full plot.
	/// </summary>
	private void DrawAxisGridLines(ChartAxis axis, PointF start, PointF end, bool isHorizontalAxis, bool isMajor)
	{
		ChartSeries[] items = (isMajor ? axis.GetMajorTickItems() : axis.GetMinorTickItems());
		ChartLineFormat format = (isMajor ? axis.GetMajorGridLines() : axis.GetMinorGridLines());
		foreach (ChartSeries item in items)
		{
			PointF pointF = ValueToPixel(item.GetValue(), item.GetValue());
			PointF inner = (isHorizontalAxis ? new PointF(pointF.X, start.Y) : new PointF(start.X, pointF.Y));
			PointF outer = (isHorizontalAxis ? new PointF(pointF.X, end.Y) : new PointF(end.X, pointF.Y));
			DrawGridLine(inner, outer, format, isMajor);
		}
	}

	/// <summary>
	/// Draws the horizontal axis line at the vertical crossing, plus a tick at every major item.
	/// Ticks point up for an axis placed at the top and down otherwise, and labels follow
	/// HorizontalLabelInterval.
	/// </summary>
	protected override void DrawValueGridLines()
	{
		PointF a = ValueToPixel(horizontalAxis.GetMinimum(), verticalAxis.GetCrossesAt());
		PointF pointF = ValueToPixel(horizontalAxis.GetMaximum(), verticalAxis.GetCrossesAt());
		DrawLine(a, pointF, horizontalAxis.GetFormat());
		for (int i = 0; i < horizontalAxis.GetMajorTickItems().Length; i++)
		{
			ChartSeries item = horizontalAxis.GetMajorTickItems()[i];
			PointF p = ValueToPixel(item.GetValue(), verticalAxis.GetCrossesAt());
			PointF outer;
			if (horizontalAxis.GetPosition() == AxisPosition.Top)
			{
				outer = new PointF(p.X, p.Y - horizontalTickLength);
			}
			else
			{
				outer = new PointF(p.X, p.Y + horizontalTickLength);
			}
			DrawLine(outer, p, horizontalAxis.GetFormat());
			if (i % HorizontalLabelInterval == 0)
			{
				DrawLabel(item, false);
			}
		}
	}

	/// <summary>
	/// Draws the vertical axis line at the horizontal crossing, with ticks and labels at its major
	/// items. Ticks extend left when the axis is placed on the left and right otherwise.
	/// </summary>
	protected override void DrawCategoryGridLines()
	{
		PointF p = ValueToPixel(horizontalAxis.GetCrossesAt(), verticalAxis.GetMinimum());
		PointF p2 = ValueToPixel(horizontalAxis.GetCrossesAt(), verticalAxis.GetMaximum());
		DrawLine(p, p2, verticalAxis.GetFormat());
		for (int i = 0; i < verticalAxis.GetMajorTickItems().Length; i++)
		{
			ChartSeries item = verticalAxis.GetMajorTickItems()[i];
			PointF p3 = ValueToPixel(horizontalAxis.GetCrossesAt(), item.GetValue());
			PointF outer = new PointF((verticalAxis.GetPosition() != AxisPosition.Left) ? (p3.X + verticalTickLength) : (p3.X - verticalTickLength), p3.Y);
			DrawLine(outer, p3, verticalAxis.GetFormat());
			if (i % VerticalLabelInterval == 0)
			{
				DrawLabel(item, true);
			}
		}
	}

	/// <summary>
	/// Places one tick label. The anchor pairs the item's value with the other axis's label anchor,
	/// and the offsets then move the label beside its tick.
	/// </summary>
	protected override void DrawDataLabel(ChartSeries item, bool isVerticalAxis)
	{
		float horizontalValue = (isVerticalAxis ? horizontalAxis.GetLabelAnchor() : item.GetValue());
		float verticalValue = (isVerticalAxis ? item.GetValue() : verticalAxis.GetLabelAnchor());
		ChartAxis axis = (isVerticalAxis ? verticalAxis : horizontalAxis);
		PointF anchor = ValueToPixel(horizontalValue, verticalValue);
		ChartTextLabel label = item.CreateLabel(chartData.GetTextProperties(), axis.GetNumberFormat(), axis.GetFormat(), chartData);
		float y = anchor.Y;
		float x = anchor.X;
		if (isVerticalAxis)
		{
			// Centres the label vertically on its tick and applies the half-step shift, which is
			// subtracted because Y grows downward.
			y += -VerticalHalfStepOffset - label.GetBounds().Height / 2f;
			if (axis.IsTickLabelLow())
			{
				x += -(label.GetBounds().Width + verticalLabelOffset);
			}
			else
			{
				x += verticalLabelOffset;
			}
		}
		else
		{
			if (axis.IsTickLabelLow())
			{
				y += horizontalLabelOffset;
			}
			else
			{
				y += -(label.GetBounds().Height + horizontalLabelOffset);
			}
			// A rotated low-side label is right-aligned to its tick so it hangs down and to the
			// left after turning. A rotated high-side label is left-aligned. Unrotated labels are
			// centred on the tick.
			if (AreHorizontalLabelsRotated)
			{
				if (axis.IsTickLabelLow())
				{
					x += HorizontalHalfStepOffset - label.GetBounds().Width;
				}
				else
				{
					x += HorizontalHalfStepOffset;
				}
			}
			else
			{
				x += HorizontalHalfStepOffset - label.GetBounds().Width / 2f;
			}
		}
		PointF position = new PointF(x, y);
		label.GetElement().GetTransform().Translate(position.X, position.Y);
		LayoutMetrics group = new LayoutMetrics();
		group.AddChild(label.GetElement());
		// Rotated labels turn by -45 degrees about a corner: the top-right corner for low-side
		// labels, the bottom-left for high-side ones. That corner stays next to the tick.
		if (!isVerticalAxis && AreHorizontalLabelsRotated)
		{
			float pivotX;
			if (axis.IsTickLabelLow())
			{
				pivotX = position.X + label.GetBounds().Width;
			}
			else
			{
				pivotX = position.X;
			}
			float pivotY;
			if (!axis.IsTickLabelLow())
			{
				pivotY = position.Y + label.GetBounds().Height;
			}
			else
			{
				pivotY = position.Y;
			}
			group.SetTransform(new ChartTransform());
			group.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
		}
		chartData.GetCanvas().AddElement(group);
	}

	/// <summary>
	/// Divides one category step among the bars plus the gap as a fraction of a bar. A step of 60,
	/// 2 bars and a gap of 150 give 60 / 3.5, about 17.1.
	/// </summary>
	internal float ComputeBarWidthRatio(int count, int gapPercent)
	{
		float step = (categoriesOnHorizontalAxis ? HorizontalStep : VerticalStep);
		return step / (count + gapPercent / 100f);
	}

	/// <summary>
	/// Order matters. The crossing adjustment overwrites margins set by the two reserve steps, and
	/// the minimum floors are applied last.
	/// </summary>
	protected override void LayoutAll()
	{
		ReserveVerticalAxisLabelSpace();
		ReserveHorizontalAxisLabelSpace();
		AdjustMarginsForCrossing();
	}

	/// <summary>
	/// When an axis crosses inside the plot, its labels sit at the crossing rather than at the
	/// edge, so the margin on the label side may shrink.
	/// </summary>
	private void AdjustMarginsForCrossing()
	{
		if (horizontalAxis.IsCrossingInside())
		{
			if (horizontalAxis.IsTickLabelLow())
			{
				bottomMargin = AdjustMargin(bottomMargin, bounds.Height, VerticalSpanBelowCrossing, verticalAxis.GetRange(), minVerticalMargin);
			}
			else
			{
				topMargin = AdjustMargin(topMargin, bounds.Height, VerticalSpanAboveCrossing, verticalAxis.GetRange(), minVerticalMargin);
			}
		}
		if (verticalAxis.IsCrossingInside())
		{
			if (verticalAxis.IsTickLabelLow())
			{
				leftMargin = AdjustMargin(leftMargin, bounds.Width, HorizontalSpanBeforeCrossing, horizontalAxis.GetRange(), GetLabelOverhang(true));
			}
			else
			{
				rightMargin = AdjustMargin(rightMargin, bounds.Width, HorizontalSpanAfterCrossing, horizontalAxis.GetRange(), GetLabelOverhang(false));
			}
		}
		ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		leftMargin = Math.Max(leftMargin, minHorizontalMargin);
		rightMargin = Math.Max(rightMargin, minHorizontalMargin);
		topMargin = Math.Max(topMargin, minVerticalMargin);
		bottomMargin = Math.Max(bottomMargin, minVerticalMargin);
	}

	/// <summary>
	/// Compares the margin's share of the total size with the part's share of the range. For margin
	/// 100 of 400 (0.25) against part 2 of 10 (0.2), the result is 0.8 × 100 = 80. For margin 40
	/// (0.1) the minimum is returned.
	/// </summary>
	private static float AdjustMargin(float margin, float total, float part, float range, float minimum)
	{
		float marginRatio = margin / total;
		float partRatio = part / range;
		if (!(marginRatio <= partRatio))
		{
			return (1f - partRatio) * margin;
		}
		return minimum;
	}

	/// <summary>
	/// The label side gets label height plus offset; the opposite side gets only the minimum.
	/// </summary>
	private void ReserveHorizontalAxisLabelSpace()
	{
		if (horizontalAxis.IsDeleted() || horizontalAxis.HasNoTickLabels())
		{
			return;
		}
		float num = HorizontalLabelHeight + horizontalLabelOffset;
		topMargin = (horizontalAxis.IsTickLabelLow() ? minVerticalMargin : num);
		bottomMargin = (horizontalAxis.IsTickLabelLow() ? num : minVerticalMargin);
	}

	/// <summary>
	/// After sizing for the vertical labels, the left and right margins are widened to fit the
	/// first and last horizontal labels. The overhangs are re-read after each widening, and the
	/// loop ends once both margins cover them.
	/// </summary>
	private void ReserveVerticalAxisLabelSpace()
	{
		if (!verticalAxis.IsDeleted() && !verticalAxis.HasNoTickLabels())
		{
			float num = VerticalLabelWidth + verticalLabelOffset;
			leftMargin = (verticalAxis.IsTickLabelLow() ? num : minHorizontalMargin);
			rightMargin = (verticalAxis.IsTickLabelLow() ? minHorizontalMargin : num);
		}
		float num2 = GetLabelOverhang(true);
		float num3 = GetLabelOverhang(false);
		while (leftMargin < num2 || rightMargin < num3)
		{
			leftMargin = Math.Max(leftMargin, num2);
			rightMargin = Math.Max(rightMargin, num3);
			num2 = GetLabelOverhang(true);
			num3 = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// How far the first or last horizontal label reaches past the plot edge. Unrotated labels
	/// centred on the edge tick overhang by half their width, or by nothing when they are centred
	/// in a slot. Rotated labels overhang only on the side matching the label position, by their
	/// extent less half a step when centred in a slot.
	/// </summary>
	private float GetLabelOverhang(bool leftSide)
	{
		if (horizontalAxis.IsDeleted() || horizontalAxis.HasNoTickLabels())
		{
			return 0f;
		}
		bool fromStart = (leftSide ? !horizontalAxis.IsReversed() : horizontalAxis.IsReversed());
		SizeF sizeF = GetEdgeLabelSize(fromStart);
		if (!AreHorizontalLabelsRotated)
		{
			if (horizontalAxis.IsCrossBetween())
			{
				return 0f;
			}
			return sizeF.Width / 2f;
		}
		float extent = GetRotatedExtent(sizeF);
		if (leftSide != horizontalAxis.IsTickLabelLow())
		{
			return 0f;
		}
		if (horizontalAxis.IsCrossBetween())
		{
			return extent - HorizontalStep / 2f;
		}
		return extent;
	}

	/// <summary>
	/// Sizes the label at the start or end of the horizontal axis, moving inward past items whose
	/// value type is None.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		ChartSeries[] items = horizontalAxis.GetMajorTickItems();
		int index = (fromStart ? 0 : (items.Length - 1));
		ChartSeries item = items[index];
		while (item.GetValueType() == ChartValueType.None)
		{
			if (fromStart ? (index >= items.Length) : (index < 0))
			{
				break;
			}
			item = (fromStart ? items[index++] : items[index--]);
		}
		ChartTextLabel label = item.CreateLabel(chartData.GetTextProperties(), horizontalAxis.GetNumberFormat(), horizontalAxis.GetFormat(), chartData);
		return label.GetBounds().Size;
	}

	/// <summary>
	/// Width and height are maximised separately, so they may come from different labels. An empty
	/// list yields an empty size, which the caches treat as unmeasured.
	/// </summary>
	private SizeF MeasureLabels(ChartSeries[] items, ChartAxis axis)
	{
		float num = 0f;
		float height = 0f;
		for (int i = 0; i < items.Length; i++)
		{
			ChartTextLabel label = items[i].CreateLabel(chartData.GetTextProperties(), axis.GetNumberFormat(), axis.GetFormat(), chartData);
			num = Math.Max(num, label.GetBounds().Width);
			height = Math.Max(height, label.GetBounds().Height);
		}
		return new SizeF(num, height);
	}

	/// <summary>
	/// Horizontal reach of a box turned 45 degrees, (w + h) / √2. A 20 × 10 label gives about 14.14
	/// + 7.07 = 21.21.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		return (float)Math.Sqrt(size.Width * size.Width / 2f) + (float)Math.Sqrt(size.Height * size.Height / 2f);
	}
}
