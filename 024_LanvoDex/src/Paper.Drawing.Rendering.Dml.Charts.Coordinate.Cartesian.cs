/*
 * Turns chart values into pixel positions on a two-axis plot and draws the gridlines, axis lines,
 * tick marks and tick labels onto the render context. ValueToPoint is the central mapping and
 * every drawing method goes through it. It subtracts the axis minimum, scales by plot size over
 * axis range, flips the result for reversed axes and for the downward screen Y, then adds the left
 * and top padding. CalculatePadding sizes that padding from measured label extents before any
 * positions are used. The measured maximum label sizes are cached in two fields.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : PlaneRendererBase
{
	/// <summary>
	/// Zero means not yet measured, so a measured size of zero for every label is measured again on
	/// each read.
	/// </summary>
	private SizeF cachedLabelSize = SizeF.Empty;

	private SizeF cachedTitleSize = SizeF.Empty;

	internal CartesianPlaneRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, PlaneOptions options, RectangleF bounds, bool reverseOrder) : base(horizontalAxis, verticalAxis, options, bounds)
	{
		this.ReverseOrder(reverseOrder);
	}

	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	private float VerticalUnitLength
	{
		get
		{
			return this.GetPlotHeight() / this.verticalAxis.Range;
		}
	}

	private float HorizontalUnitLength
	{
		get
		{
			return this.GetPlotWidth() / this.horizontalAxis.Range;
		}
	}

	/// <summary>
	/// Distance in axis units from the start of the drawn axis to where the other axis crosses it.
	/// For example, with min 0, max 100 and cross value 20, this is 20, or 80 when the axis is
	/// reversed.
	/// </summary>
	private float VerticalCrossOffset
	{
		get
		{
			return Math.Abs(this.verticalAxis.IsReversed ? (this.verticalAxis.Maximum - this.verticalAxis.GetCrossValue()) : (this.verticalAxis.GetCrossValue() - this.verticalAxis.GetMinimum()));
		}
	}

	private float VerticalRemainingRange
	{
		get
		{
			return this.verticalAxis.Range - this.VerticalCrossOffset;
		}
	}

	private float HorizontalCrossOffset
	{
		get
		{
			return Math.Abs(this.horizontalAxis.IsReversed ? (this.horizontalAxis.Maximum - this.horizontalAxis.GetCrossValue()) : (this.horizontalAxis.GetCrossValue() - this.horizontalAxis.GetMinimum()));
		}
	}

	private float HorizontalRemainingRange
	{
		get
		{
			return this.horizontalAxis.Range - this.HorizontalCrossOffset;
		}
	}

	/// <summary>
	/// Labels are tilted when the widest label does not fit in the room between shown labels. For
	/// example, width 50 against spacing 30 and interval 1 gives rotated labels.
	/// </summary>
	private bool AreHorizontalLabelsRotated
	{
		get
		{
			return this.HorizontalLabelWidth > this.HorizontalLabelSpacing * this.HorizontalLabelInterval;
		}
	}

	private float VerticalLabelWidth
	{
		get
		{
			return this.MaxVerticalLabelSize.Width;
		}
	}

	private float HorizontalLabelWidth
	{
		get
		{
			return this.MaxHorizontalLabelSize.Width;
		}
	}

	/// <summary>
	/// When rotated, the vertical room needed is the height of the tilted label box rather than its
	/// plain height.
	/// </summary>
	private float HorizontalLabelHeight
	{
		get
		{
			if (!this.AreHorizontalLabelsRotated)
			{
				return this.MaxHorizontalLabelSize.Height;
			}
			return GetRotatedExtent(this.MaxHorizontalLabelSize);
		}
	}

	private float VerticalLabelSpacing
	{
		get
		{
			// Fewer than two keep the divisor at one.
			return this.GetPlotHeight() / Math.Max(this.verticalAxis.Labels.Length - 1, 1);
		}
	}

	private int VerticalLabelInterval
	{
		get
		{
			return LabelIntervalHelper.GetInterval(this.VerticalLabelSpacing, this.verticalAxis.TextFormat, this.renderContext);
		}
	}

	private float HorizontalLabelSpacing
	{
		get
		{
			return this.GetPlotWidth() / Math.Max(this.horizontalAxis.Labels.Length - 1, 1);
		}
	}

	private int HorizontalLabelInterval
	{
		get
		{
			return LabelIntervalHelper.GetInterval(this.HorizontalLabelSpacing, this.horizontalAxis.TextFormat, this.renderContext);
		}
	}

	/// <summary>
	/// When the axis crosses between categories, values sit midway between ticks, so positions and
	/// labels are shifted by half a label spacing.
	/// </summary>
	private float HorizontalHalfStep
	{
		get
		{
			if (!this.horizontalAxis.CrossesBetween())
			{
				return 0f;
			}
			return this.HorizontalLabelSpacing / 2f;
		}
	}

	private float VerticalHalfStep
	{
		get
		{
			if (!this.verticalAxis.CrossesBetween())
			{
				return 0f;
			}
			return this.VerticalLabelSpacing / 2f;
		}
	}

	private SizeF MaxHorizontalLabelSize
	{
		get
		{
			if (this.cachedLabelSize.IsEmpty)
			{
				this.cachedLabelSize = this.GetMaxLabelSize(this.horizontalAxis.Labels, this.horizontalAxis);
			}
			return this.cachedLabelSize;
		}
	}

	private SizeF MaxVerticalLabelSize
	{
		get
		{
			if (this.cachedTitleSize.IsEmpty)
			{
				this.cachedTitleSize = this.GetMaxLabelSize(this.verticalAxis.Labels, this.verticalAxis);
			}
			return this.cachedTitleSize;
		}
	}

	public override PointF GetAxesCrossPoint()
	{
		return this.ValueToPoint(this.horizontalAxis.GetCrossValue(), this.verticalAxis.GetCrossValue());
	}

	/// <summary>
	/// Arguments arrive as category and value and are swapped when categories run vertically. The
	/// half step is subtracted from Y because screen Y grows downward.
	/// </summary>
	public override PointF TransformToPoint(float x, float y)
	{
		float horizontalValue = this.categoriesHorizontal ? x : y;
		float verticalValue = this.categoriesHorizontal ? y : x;
		PointF point = this.ValueToPoint(horizontalValue, verticalValue);
		return new PointF(point.X + this.HorizontalHalfStep, point.Y - this.VerticalHalfStep);
	}

	/// <summary>
	/// Example: with horizontal min 0, range 10 and plot width 200, one unit is 20 px, so x = 3
	/// maps to 60, or to 140 on a reversed axis, before paddingLeft is added. With vertical min 0,
	/// range 100 and height 300, y = 50 maps to 300 - 150 = 150, before paddingTop is added.
	/// </summary>
	private PointF ValueToPoint(float x, float y)
	{
		x -= this.horizontalAxis.GetMinimum();
		y -= this.verticalAxis.GetMinimum();
		float pointX = this.horizontalAxis.IsReversed ? (this.GetPlotWidth() - x * this.HorizontalUnitLength) : (x * this.HorizontalUnitLength);
		pointX += this.paddingLeft;
		float pointY = this.verticalAxis.IsReversed ? (y * this.VerticalUnitLength) : (this.GetPlotHeight() - y * this.VerticalUnitLength);
		pointY += this.paddingTop;
		return new PointF(pointX, pointY);
	}

	protected override void RenderHorizontalGridlines()
	{
		// The horizontal axis's gridlines are vertical lines spanning the full vertical range at
		// the crossing X. Minor lines are added before major lines.
		PointF start = this.ValueToPoint(this.horizontalAxis.GetCrossValue(), this.verticalAxis.GetMinimum());
		PointF end = this.ValueToPoint(this.horizontalAxis.GetCrossValue(), this.verticalAxis.Maximum);
		if (this.horizontalAxis.GetMinorGridlines() != null)
		{
			this.RenderGridlines(this.horizontalAxis, start, end, true, false);
		}
		if (this.horizontalAxis.MajorGridlines != null)
		{
			this.RenderGridlines(this.horizontalAxis, start, end, true, true);
		}
	}

	protected override void RenderVerticalGridlines()
	{
		PointF start = this.ValueToPoint(this.horizontalAxis.GetMinimum(), this.verticalAxis.GetCrossValue());
		PointF end = this.ValueToPoint(this.horizontalAxis.Maximum, this.verticalAxis.GetCrossValue());
		if (this.verticalAxis.GetMinorGridlines() != null)
		{
			this.RenderGridlines(this.verticalAxis, start, end, false, false);
		}
		if (this.verticalAxis.MajorGridlines != null)
		{
			this.RenderGridlines(this.verticalAxis, start, end, false, true);
		}
	}

	private void RenderGridlines(ChartAxis axis, PointF start, PointF end, bool isHorizontal, bool isMajor)
	{
		// Major gridlines follow the labels, and minor gridlines follow the minor ticks.
		TickLabel[] ticks = isMajor ? axis.Labels : axis.GetMinorTicks();
		ChartLine line = isMajor ? axis.MajorGridlines : axis.GetMinorGridlines();
		for (int i = 0; i < ticks.Length; i++)
		{
			TickLabel tick = ticks[i];
			// The tick value is passed for both coordinates, but only the coordinate along this
			// axis is kept from the result.
			PointF position = this.ValueToPoint(tick.GetValue(), tick.GetValue());
			PointF lineStart = isHorizontal ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
			PointF lineEnd = isHorizontal ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
			this.DrawGridline(lineStart, lineEnd, line, isMajor);
		}
	}

	protected override void RenderHorizontalAxis()
	{
		PointF start = this.ValueToPoint(this.horizontalAxis.GetMinimum(), this.verticalAxis.GetCrossValue());
		PointF end = this.ValueToPoint(this.horizontalAxis.Maximum, this.verticalAxis.GetCrossValue());
		this.DrawLine(start, end, this.horizontalAxis.GetLine());
		for (int i = 0; i < this.horizontalAxis.Labels.Length; i++)
		{
			TickLabel label = this.horizontalAxis.Labels[i];
			PointF tickEnd = this.ValueToPoint(label.GetValue(), this.verticalAxis.GetCrossValue());
			// Tick marks point away from the plot: upward for a top axis and downward otherwise.
			float tickY = (this.horizontalAxis.GetPosition() == AxisPosition.Top) ? (tickEnd.Y - this.horizontalTickLength) : (tickEnd.Y + this.horizontalTickLength);
			PointF tickStart = new PointF(tickEnd.X, tickY);
			this.DrawLine(tickStart, tickEnd, this.horizontalAxis.GetLine());
			// Every label gets a tick mark, but text is only drawn for every interval-th label.
			if (i % this.HorizontalLabelInterval == 0)
			{
				this.RenderLabel(label, false);
			}
		}
	}

	protected override void RenderVerticalAxis()
	{
		PointF start = this.ValueToPoint(this.horizontalAxis.GetCrossValue(), this.verticalAxis.GetMinimum());
		PointF end = this.ValueToPoint(this.horizontalAxis.GetCrossValue(), this.verticalAxis.Maximum);
		this.DrawLine(start, end, this.verticalAxis.GetLine());
		for (int i = 0; i < this.verticalAxis.Labels.Length; i++)
		{
			TickLabel label = this.verticalAxis.Labels[i];
			PointF tickEnd = this.ValueToPoint(this.horizontalAxis.GetCrossValue(), label.GetValue());
			float tickX = (this.verticalAxis.GetPosition() == AxisPosition.Left) ? (tickEnd.X - this.verticalTickLength) : (tickEnd.X + this.verticalTickLength);
			PointF tickStart = new PointF(tickX, tickEnd.Y);
			this.DrawLine(tickStart, tickEnd, this.verticalAxis.GetLine());
			if (i % this.VerticalLabelInterval == 0)
			{
				this.RenderLabel(label, true);
			}
		}
	}

	/// <summary>
	/// Places a measured label beside its anchor point on the opposite axis's label anchor.
	/// Vertical-axis labels are centred on the tick height. Horizontal labels are centred under the
	/// tick when upright, or aligned by one end when rotated.
	/// </summary>
	protected override void DrawLabel(TickLabel label, bool isVertical)
	{
		float x = isVertical ? this.horizontalAxis.GetLabelAnchor() : label.GetValue();
		float y = isVertical ? label.GetValue() : this.verticalAxis.GetLabelAnchor();
		ChartAxis axis = isVertical ? this.verticalAxis : this.horizontalAxis;
		PointF anchor = this.ValueToPoint(x, y);
		LabelLayout layout = label.CreateLayout(this.renderContext.GetMeasureGraphics(), axis.TextFormat, axis.GetLine(), this.renderContext);
		float top = anchor.Y;
		float left = anchor.X;
		if (isVertical)
		{
			top += -this.VerticalHalfStep - layout.GetBounds().Height / 2f;
			left += axis.LabelsAtLowSide() ? (-(layout.GetBounds().Width + this.labelGapX)) : this.labelGapX;
		}
		else
		{
			top += axis.LabelsAtLowSide() ? this.labelGapY : (-(layout.GetBounds().Height + this.labelGapY));
			if (!this.AreHorizontalLabelsRotated)
			{
				left += this.HorizontalHalfStep - layout.GetBounds().Width / 2f;
			}
			else
			{
				// A rotated label on the low side ends at the tick, so it can tilt down and to the
				// left from its right end.
				left += axis.LabelsAtLowSide() ? (this.HorizontalHalfStep - layout.GetBounds().Width) : this.HorizontalHalfStep;
			}
		}
		PointF location = new PointF(left, top);
		layout.GetShape().GetTransform().Translate(location.X, location.Y);
		ShapeGroup group = new ShapeGroup();
		group.Add((IChartElement)layout.GetShape());
		if (!isVertical && this.AreHorizontalLabelsRotated)
		{
			// The pivot is the label corner nearest the tick, so the -45 degree turn keeps that
			// corner fixed at the axis.
			float pivotX = axis.LabelsAtLowSide() ? (location.X + layout.GetBounds().Width) : location.X;
			float pivotY = axis.LabelsAtLowSide() ? location.Y : (location.Y + layout.GetBounds().Height);
			group.SetTransform(new ShapeTransform());
			group.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
		}
		this.renderContext.GetElements().Add((IChartElement)group);
	}

	/// <summary>
	/// Splits one category's spacing among the series plus the gap, with the gap given in percent
	/// of a series width. For example, spacing 60, count 2 and gap 150 give 60 / 3.5 ≈ 17.14.
	/// </summary>
	internal float GetCategoryWidth(int count, int gapPercent)
	{
		float spacing = this.categoriesHorizontal ? this.HorizontalLabelSpacing : this.VerticalLabelSpacing;
		return spacing / (count + gapPercent / 100f);
	}

	/// <summary>
	/// Vertical-axis padding is set first, then the top and bottom padding from horizontal labels,
	/// then both are shrunk where labels sit at an inner axis crossing.
	/// </summary>
	protected override void CalculatePadding()
	{
		this.CalculateVerticalLabelPadding();
		this.CalculateHorizontalLabelPadding();
		this.AdjustPaddingToCrossing();
	}

	/// <summary>
	/// When labels follow an axis that crosses inside the plot, part of the label room already lies
	/// inside the plot, so the outer padding can shrink.
	/// </summary>
	private void AdjustPaddingToCrossing()
	{
		if (this.horizontalAxis.LabelsNextToAxis)
		{
			if (this.horizontalAxis.LabelsAtLowSide())
			{
				this.paddingBottom = ScalePadding(this.paddingBottom, this.plotBounds.Height, this.VerticalCrossOffset, this.verticalAxis.Range, this.minPaddingY);
			}
			else
			{
				this.paddingTop = ScalePadding(this.paddingTop, this.plotBounds.Height, this.VerticalRemainingRange, this.verticalAxis.Range, this.minPaddingY);
			}
		}
		if (this.verticalAxis.LabelsNextToAxis)
		{
			if (this.verticalAxis.LabelsAtLowSide())
			{
				this.paddingLeft = ScalePadding(this.paddingLeft, this.plotBounds.Width, this.HorizontalCrossOffset, this.horizontalAxis.Range, this.GetHorizontalLabelOverflow(true));
			}
			else
			{
				this.paddingRight = ScalePadding(this.paddingRight, this.plotBounds.Width, this.HorizontalRemainingRange, this.horizontalAxis.Range, this.GetHorizontalLabelOverflow(false));
			}
		}
		this.ApplyMinimumPadding();
	}

	private void ApplyMinimumPadding()
	{
		this.paddingLeft = Math.Max(this.paddingLeft, this.minPaddingX);
		this.paddingRight = Math.Max(this.paddingRight, this.minPaddingX);
		this.paddingTop = Math.Max(this.paddingTop, this.minPaddingY);
		this.paddingBottom = Math.Max(this.paddingBottom, this.minPaddingY);
	}

	/// <summary>
	/// Returns the minimum when the padding ratio fits within the crossing's share of the range.
	/// Otherwise the padding is scaled down by the remaining share. For example, padding 40 on size
	/// 400 (0.1) against distance 30 of range 100 (0.3) returns the minimum. Padding 80 (0.2)
	/// against distance 10 (0.1) gives 0.9 × 80 = 72.
	/// </summary>
	private static float ScalePadding(float padding, float size, float distance, float range, float minimum)
	{
		float paddingRatio = padding / size;
		float distanceRatio = distance / range;
		if (paddingRatio <= distanceRatio)
		{
			return minimum;
		}
		return (1f - distanceRatio) * padding;
	}

	private void CalculateHorizontalLabelPadding()
	{
		if (this.horizontalAxis.IsDeleted || this.horizontalAxis.LabelsHidden())
		{
			return;
		}
		float labelSpace = this.HorizontalLabelHeight + this.labelGapY;
		// Label room goes on the low side, which is the bottom, and the opposite side keeps the
		// minimum.
		this.paddingTop = this.horizontalAxis.LabelsAtLowSide() ? this.minPaddingY : labelSpace;
		this.paddingBottom = this.horizontalAxis.LabelsAtLowSide() ? labelSpace : this.minPaddingY;
	}

	private void CalculateVerticalLabelPadding()
	{
		if (!this.verticalAxis.IsDeleted && !this.verticalAxis.LabelsHidden())
		{
			float labelSpace = this.VerticalLabelWidth + this.labelGapX;
			this.paddingLeft = this.verticalAxis.LabelsAtLowSide() ? labelSpace : this.minPaddingX;
			this.paddingRight = this.verticalAxis.LabelsAtLowSide() ? this.minPaddingX : labelSpace;
		}
		// The edge labels of the horizontal axis may stick out past the plot sides, so the side
		// padding must cover that overflow as well. Overflow is recomputed after each widening,
		// and the loop ends once both sides cover it.
		float leftOverflow = this.GetHorizontalLabelOverflow(true);
		float rightOverflow = this.GetHorizontalLabelOverflow(false);
		while (this.paddingLeft < leftOverflow || this.paddingRight < rightOverflow)
		{
			this.paddingLeft = Math.Max(this.paddingLeft, leftOverflow);
			this.paddingRight = Math.Max(this.paddingRight, rightOverflow);
			leftOverflow = this.GetHorizontalLabelOverflow(true);
			rightOverflow = this.GetHorizontalLabelOverflow(false);
		}
	}

	private float GetHorizontalLabelOverflow(bool left)
	{
		if (this.horizontalAxis.IsDeleted || this.horizontalAxis.LabelsHidden())
		{
			return 0f;
		}
		bool fromStart = left ? (!this.horizontalAxis.IsReversed) : this.horizontalAxis.IsReversed;
		SizeF labelSize = this.GetEdgeLabelSize(fromStart);
		// Upright labels are centred on edge ticks, so half the width overflows. Between-category
		// labels sit half a spacing inward and are treated as not overflowing.
		if (!this.AreHorizontalLabelsRotated)
		{
			if (this.horizontalAxis.CrossesBetween())
			{
				return 0f;
			}
			return labelSize.Width / 2f;
		}
		float extent = GetRotatedExtent(labelSize);
		// Rotated labels stretch toward one side only: left when labels are on the low side, right
		// otherwise. The other side gets no overflow.
		if (this.horizontalAxis.LabelsAtLowSide() ? (!left) : left)
		{
			return 0f;
		}
		if (this.horizontalAxis.CrossesBetween())
		{
			// Between-category labels start half a spacing inside the edge, so only the remainder
			// overflows.
			return extent - this.HorizontalLabelSpacing / 2f;
		}
		return extent;
	}

	/// <summary>
	/// Starts at the first or last label and steps inward past labels whose text kind is None, so
	/// that the outermost label with text is measured.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		int index = fromStart ? 0 : (this.horizontalAxis.Labels.Length - 1);
		TickLabel label = this.horizontalAxis.Labels[index];
		if (fromStart)
		{
			while (label.GetTextKind() == LabelTextKind.None && index < this.horizontalAxis.Labels.Length)
			{
				label = this.horizontalAxis.Labels[index++];
			}
		}
		else
		{
			while (label.GetTextKind() == LabelTextKind.None && index >= 0)
			{
				label = this.horizontalAxis.Labels[index--];
			}
		}
		LabelLayout layout = label.CreateLayout(this.renderContext.GetMeasureGraphics(), this.horizontalAxis.TextFormat, this.horizontalAxis.GetLine(), this.renderContext);
		return layout.GetBounds().Size;
	}

	/// <summary>
	/// Measures every label and keeps the largest width and the largest height separately, so the
	/// result may be wider and taller than any single label. An empty array gives a zero size.
	/// </summary>
	private SizeF GetMaxLabelSize(TickLabel[] labels, ChartAxis axis)
	{
		float maxWidth = 0f;
		float maxHeight = 0f;
		for (int i = 0; i < labels.Length; i++)
		{
			LabelLayout layout = labels[i].CreateLayout(this.renderContext.GetMeasureGraphics(), axis.TextFormat, axis.GetLine(), this.renderContext);
			maxWidth = Math.Max(maxWidth, layout.GetBounds().Width);
			maxHeight = Math.Max(maxHeight, layout.GetBounds().Height);
		}
		return new SizeF(maxWidth, maxHeight);
	}

	/// <summary>
	/// Width of a box rotated by 45 degrees, which is w·cos45 + h·sin45. For example, 20 × 10 gives
	/// about 14.14 + 7.07 = 21.21.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		float horizontal = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float vertical = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return horizontal + vertical;
	}
}
