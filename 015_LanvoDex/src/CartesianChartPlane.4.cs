/*
 * Lays out and draws a two-axis chart plane: it maps axis values to drawing coordinates, reserves
 * margins for tick labels, and draws gridlines, axis lines, tick marks and labels. LayoutPlane
 * sizes the margins first, from y-label widths, x-edge-label overflow, x-label heights and then
 * the axis crossing points. Every drawing method goes through ToPlanePoint, which reads those
 * margins. Both axes' label sizes are measured once and cached in two fields, and they decide
 * whether x labels are rotated by 45 degrees.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;

internal class CartesianChartPlane : ChartPlane
{
	/// <summary>
	/// Cached widest and tallest x label; Empty means not yet measured, so a zero-size result is
	/// measured again on the next call.
	/// </summary>
	private System.Drawing.SizeF xLabelSize;

	private System.Drawing.SizeF yLabelSize;

	internal CartesianChartPlane(ChartAxis xAxis, ChartAxis yAxis, ChartContext context, RectangleF bounds, bool isHorizontal) : base(xAxis, yAxis, context, bounds)
	{
		this.xLabelSize = System.Drawing.SizeF.Empty;
		this.yLabelSize = System.Drawing.SizeF.Empty;
		this.Initialize(isHorizontal);
	}

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	private float GetYScale()
	{
		return this.GetPlotHeight() / this.yAxis.GetRange();
	}

	private float GetXScale()
	{
		return this.GetPlotWidth() / this.xAxis.GetRange();
	}

	/// <summary>
	/// Distance from the axis start to its crossing point, measured from the maximum when reversed;
	/// min 0, max 10, crosses 3 gives 3, or 7 if reversed.
	/// </summary>
	private float GetYCrossOffset()
	{
		float distance;
		if (this.yAxis.IsReversed())
		{
			distance = this.yAxis.GetMaximum() - this.yAxis.GetCrossesAt();
		}
		else
		{
			distance = this.yAxis.GetCrossesAt() - this.yAxis.GetMinimum();
		}
		return System.Math.Abs(distance);
	}

	private float GetYRemainingRange()
	{
		return this.yAxis.GetRange() - this.GetYCrossOffset();
	}

	private float GetXCrossOffset()
	{
		float distance;
		if (this.xAxis.IsReversed())
		{
			distance = this.xAxis.GetMaximum() - this.xAxis.GetCrossesAt();
		}
		else
		{
			distance = this.xAxis.GetCrossesAt() - this.xAxis.GetMinimum();
		}
		return System.Math.Abs(distance);
	}

	private float GetXRemainingRange()
	{
		return this.xAxis.GetRange() - this.GetXCrossOffset();
	}

	/// <summary>
	/// Rotates when the widest label is wider than the room between shown labels; spacing 30 with
	/// interval 2 gives 60, so a 70-wide label rotates.
	/// </summary>
	private bool IsXLabelsRotated()
	{
		return this.GetMaxXLabelWidth() > this.GetXTickSpacing() * this.GetXLabelInterval();
	}

	private float GetMaxYLabelWidth()
	{
		return this.GetYLabelSize().Width;
	}

	private float GetMaxXLabelWidth()
	{
		return this.GetXLabelSize().Width;
	}

	private float GetXLabelHeight()
	{
		if (!this.IsXLabelsRotated())
		{
			return this.GetXLabelSize().Height;
		}
		// A 45-degree rotated label needs its rotated vertical extent rather than its plain
		// height.
		return CartesianChartPlane.GetRotatedHeight(this.GetXLabelSize());
	}

	private float GetYTickSpacing()
	{
		// Fewer than two keep the divisor at one.
		return this.GetPlotHeight() / Math.Max(this.yAxis.GetTicks().Length - 1, 1);
	}

	private int GetYLabelInterval()
	{
		return IndexHelper.GetLabelInterval(this.GetYTickSpacing(), this.yAxis.GetTextProperties(), this.context);
	}

	/// <summary>
	/// Five ticks over a 200-wide plot give 50 per step.
	/// </summary>
	private float GetXTickSpacing()
	{
		return this.GetPlotWidth() / Math.Max(this.xAxis.GetTicks().Length - 1, 1);
	}

	private int GetXLabelInterval()
	{
		return IndexHelper.GetLabelInterval(this.GetXTickSpacing(), this.xAxis.GetTextProperties(), this.context);
	}

	/// <summary>
	/// Categories placed between tick marks are shifted half a step so points sit mid-category.
	/// </summary>
	private float GetXCategoryOffset()
	{
		if (!this.xAxis.IsBetweenTickMarks())
		{
			return 0f;
		}
		return this.GetXTickSpacing() / 2f;
	}

	private float GetYCategoryOffset()
	{
		if (!this.yAxis.IsBetweenTickMarks())
		{
			return 0f;
		}
		return this.GetYTickSpacing() / 2f;
	}

	private System.Drawing.SizeF GetXLabelSize()
	{
		if (this.xLabelSize.IsEmpty)
		{
			this.xLabelSize = this.MeasureLabels(this.xAxis.GetTicks(), this.xAxis);
		}
		return this.xLabelSize;
	}

	private System.Drawing.SizeF GetYLabelSize()
	{
		if (this.yLabelSize.IsEmpty)
		{
			this.yLabelSize = this.MeasureLabels(this.yAxis.GetTicks(), this.yAxis);
		}
		return this.yLabelSize;
	}

	public override PointF GetOrigin()
	{
		return this.ToPlanePoint(this.xAxis.GetCrossesAt(), this.yAxis.GetCrossesAt());
	}

	/// <summary>
	/// When isHorizontal is false, first is mapped to y and second to x; the result is then shifted
	/// right and up by the category offsets.
	/// </summary>
	public override PointF ConvertPoint(float first, float second)
	{
		float num;
		if (this.isHorizontal)
		{
			num = first;
		}
		else
		{
			num = second;
		}
		float num2;
		if (this.isHorizontal)
		{
			num2 = second;
		}
		else
		{
			num2 = first;
		}
		PointF pointF = this.ToPlanePoint(num, num2);
		return new PointF(pointF.X + this.GetXCategoryOffset(), pointF.Y - this.GetYCategoryOffset());
	}

	/// <summary>
	/// Scales the offset from the axis minimum; with min 0, range 10 and width 200 the scale is 20,
	/// so 3 maps to 60, or 140 when reversed. Y is flipped unless reversed, since drawing y grows
	/// downward.
	/// </summary>
	private PointF ToPlanePoint(float xValue, float yValue)
	{
		xValue -= this.xAxis.GetMinimum();
		yValue -= this.yAxis.GetMinimum();
		float x;
		if (this.xAxis.IsReversed())
		{
			x = this.GetPlotWidth() - xValue * this.GetXScale();
		}
		else
		{
			x = xValue * this.GetXScale();
		}
		x += this.leftMargin;
		float y;
		if (this.yAxis.IsReversed())
		{
			y = yValue * this.GetYScale();
		}
		else
		{
			y = this.GetPlotHeight() - yValue * this.GetYScale();
		}
		y += this.topMargin;
		return new PointF(x, y);
	}

	/// <summary>
	/// The x axis's gridlines are vertical lines spanning the y range at each tick; minor lines are
	/// drawn first so major lines lie on top.
	/// </summary>
	protected override void DrawXAxis()
	{
		PointF start = this.ToPlanePoint(this.xAxis.GetCrossesAt(), this.yAxis.GetMinimum());
		PointF end = this.ToPlanePoint(this.xAxis.GetCrossesAt(), this.yAxis.GetMaximum());
		if (this.xAxis.GetMinorGridlines() != null)
		{
			this.DrawGridlines(this.xAxis, start, end, true, false);
		}
		if (this.xAxis.GetMajorGridlines() != null)
		{
			this.DrawGridlines(this.xAxis, start, end, true, true);
		}
	}

	protected override void DrawYAxis()
	{
		PointF start = this.ToPlanePoint(this.xAxis.GetMinimum(), this.yAxis.GetCrossesAt());
		PointF end = this.ToPlanePoint(this.xAxis.GetMaximum(), this.yAxis.GetCrossesAt());
		if (this.yAxis.GetMinorGridlines() != null)
		{
			this.DrawGridlines(this.yAxis, start, end, false, false);
		}
		if (this.yAxis.GetMajorGridlines() != null)
		{
			this.DrawGridlines(this.yAxis, start, end, false, true);
		}
	}

	private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool isVertical, bool isMajor)
	{
		AxisTick[] ticks;
		if (isMajor)
		{
			ticks = axis.GetTicks();
		}
		else
		{
			ticks = axis.GetMinorTicks();
		}
		ChartText gridlines;
		if (isMajor)
		{
			gridlines = axis.GetMajorGridlines();
		}
		else
		{
			gridlines = axis.GetMinorGridlines();
		}
		foreach (AxisTick tick in ticks)
		{
			// Only X of the result is used for vertical lines and only Y for horizontal ones, so
			// passing the value twice is enough.
			PointF point = this.ToPlanePoint(tick.GetValue(), tick.GetValue());
			PointF from;
			PointF to;
			if (isVertical)
			{
				from = new PointF(point.X, start.Y);
				to = new PointF(point.X, end.Y);
			}
			else
			{
				from = new PointF(start.X, point.Y);
				to = new PointF(end.X, point.Y);
			}
			this.DrawGridline(from, to, gridlines, isMajor);
		}
	}

	/// <summary>
	/// The axis line is drawn at the y crossing; tick marks point up when the axis sits at the top,
	/// otherwise down, and only every interval-th tick gets a label.
	/// </summary>
	protected override void DrawXTicks()
	{
		PointF start = this.ToPlanePoint(this.xAxis.GetMinimum(), this.yAxis.GetCrossesAt());
		PointF pointF = this.ToPlanePoint(this.xAxis.GetMaximum(), this.yAxis.GetCrossesAt());
		this.DrawLine(start, pointF, this.xAxis.GetShapeProperties());
		for (int i = 0; i < this.xAxis.GetTicks().Length; i++)
		{
			AxisTick tick = this.xAxis.GetTicks()[i];
			PointF tickPoint = this.ToPlanePoint(tick.GetValue(), this.yAxis.GetCrossesAt());
			float y;
			if (this.xAxis.GetPosition() == AxisPosition.Top)
			{
				y = tickPoint.Y - this.xTickLength;
			}
			else
			{
				y = tickPoint.Y + this.xTickLength;
			}
			PointF tickEnd = new PointF(tickPoint.X, y);
			this.DrawLine(tickEnd, tickPoint, this.xAxis.GetShapeProperties());
			if (i % this.GetXLabelInterval() == 0)
			{
				this.RenderTickLabel(tick, false);
			}
		}
	}

	/// <summary>
	/// Y tick marks point left when the axis is on the left, otherwise right.
	/// </summary>
	protected override void DrawYTicks()
	{
		PointF start = this.ToPlanePoint(this.xAxis.GetCrossesAt(), this.yAxis.GetMinimum());
		PointF pointF = this.ToPlanePoint(this.xAxis.GetCrossesAt(), this.yAxis.GetMaximum());
		this.DrawLine(start, pointF, this.yAxis.GetShapeProperties());
		for (int i = 0; i < this.yAxis.GetTicks().Length; i++)
		{
			AxisTick tick = this.yAxis.GetTicks()[i];
			PointF tickPoint = this.ToPlanePoint(this.xAxis.GetCrossesAt(), tick.GetValue());
			float x;
			if (this.yAxis.GetPosition() == AxisPosition.Left)
			{
				x = tickPoint.X - this.yTickLength;
			}
			else
			{
				x = tickPoint.X + this.yTickLength;
			}
			PointF tickEnd = new PointF(x, tickPoint.Y);
			this.DrawLine(tickEnd, tickPoint, this.yAxis.GetShapeProperties());
			if (i % this.GetYLabelInterval() == 0)
			{
				this.RenderTickLabel(tick, true);
			}
		}
	}

	/// <summary>
	/// Labels are anchored at the other axis's label anchor; y labels are centred vertically on the
	/// tick and placed right of the anchor, or left of it when low; x labels go below when low,
	/// otherwise above.
	/// </summary>
	protected override void DrawTickLabel(AxisTick tick, bool isYAxis)
	{
		float xValue;
		if (isYAxis)
		{
			xValue = this.xAxis.GetLabelAnchor();
		}
		else
		{
			xValue = tick.GetValue();
		}
		float yValue;
		if (isYAxis)
		{
			yValue = tick.GetValue();
		}
		else
		{
			yValue = this.yAxis.GetLabelAnchor();
		}
		ChartAxis axis;
		if (isYAxis)
		{
			axis = this.yAxis;
		}
		else
		{
			axis = this.xAxis;
		}
		PointF anchor = this.ToPlanePoint(xValue, yValue);
		TickLabel label = tick.CreateLabel(this.context.GetRenderer(), axis.GetTextProperties(), axis.GetShapeProperties(), this.context);
		float top = anchor.Y;
		float left = anchor.X;
		if (isYAxis)
		{
			top += -this.GetYCategoryOffset() - label.GetBounds().Height / 2f;
			if (!axis.IsLabelLow())
			{
				left += this.yLabelGap;
			}
			else
			{
				left += -(label.GetBounds().Width + this.yLabelGap);
			}
		}
		else
		{
			if (!axis.IsLabelLow())
			{
				top += -(label.GetBounds().Height + this.xLabelGap);
			}
			else
			{
				top += this.xLabelGap;
			}
			if (!this.IsXLabelsRotated())
			{
				// Unrotated x labels are centred on their tick or category.
				left += this.GetXCategoryOffset() - label.GetBounds().Width / 2f;
			}
			else if (!axis.IsLabelLow())
			{
				left += this.GetXCategoryOffset();
			}
			else
			{
				// Rotated low labels end at the tick, so the pivot at their right/top corner
				// stays on the tick.
				left += this.GetXCategoryOffset() - label.GetBounds().Width;
			}
		}
		PointF position = new PointF(left, top);
		label.GetContent().GetTransform().Translate(position.X, position.Y);
		ShapeTransform transform = new ShapeTransform();
		transform.AddChild(label.GetContent());
		// The -45 degree rotation pivots at the label corner that touches the tick: the right top
		// corner for low labels, the left bottom one otherwise.
		if (!isYAxis && this.IsXLabelsRotated())
		{
			float pivotX;
			if (axis.IsLabelLow())
			{
				pivotX = position.X + label.GetBounds().Width;
			}
			else
			{
				pivotX = position.X;
			}
			float pivotY;
			if (!axis.IsLabelLow())
			{
				pivotY = position.Y + label.GetBounds().Height;
			}
			else
			{
				pivotY = position.Y;
			}
			transform.SetMatrix(new TransformMatrix());
			transform.GetMatrix().RotateAt(-45f, new PointF(pivotX, pivotY));
		}
		this.context.GetTarget().Add(transform);
	}

	/// <summary>
	/// Splits one tick step among count items plus a gap fraction; spacing 60, count 2 and gap 50
	/// give 60/2.5 = 24.
	/// </summary>
	internal float GetScaledSpacing(int count, int gapPercent)
	{
		if (this.isHorizontal)
		{
			return this.GetXTickSpacing() / (count + gapPercent / 100f);
		}
		return this.GetYTickSpacing() / (count + gapPercent / 100f);
	}

	/// <summary>
	/// Side margins are set before top and bottom, and crossing adjustments come last so they act
	/// on the label-based margins.
	/// </summary>
	protected override void LayoutPlane()
	{
		this.MeasureYLabels();
		this.MeasureXLabels();
		this.AdjustMarginsForCrossing();
	}

	/// <summary>
	/// When labels follow an axis that crosses inside the plot, part of the reserved label space
	/// lies inside the plot, so that margin can shrink; minimums are enforced afterwards.
	/// </summary>
	private void AdjustMarginsForCrossing()
	{
		if (this.xAxis.IsLabelNextToAxis())
		{
			if (this.xAxis.IsLabelLow())
			{
				this.bottomMargin = CartesianChartPlane.GetCrossMargin(this.bottomMargin, this.plotArea.Height, this.GetYCrossOffset(), this.yAxis.GetRange(), this.minVerticalMargin);
			}
			else
			{
				this.topMargin = CartesianChartPlane.GetCrossMargin(this.topMargin, this.plotArea.Height, this.GetYRemainingRange(), this.yAxis.GetRange(), this.minVerticalMargin);
			}
		}
		if (this.yAxis.IsLabelNextToAxis())
		{
			if (this.yAxis.IsLabelLow())
			{
				this.leftMargin = CartesianChartPlane.GetCrossMargin(this.leftMargin, this.plotArea.Width, this.GetXCrossOffset(), this.xAxis.GetRange(), this.GetLabelOverflow(true));
			}
			else
			{
				this.rightMargin = CartesianChartPlane.GetCrossMargin(this.rightMargin, this.plotArea.Width, this.GetXRemainingRange(), this.xAxis.GetRange(), this.GetLabelOverflow(false));
			}
		}
		this.ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		this.leftMargin = System.Math.Max(this.leftMargin, this.minHorizontalMargin);
		this.rightMargin = System.Math.Max(this.rightMargin, this.minHorizontalMargin);
		this.topMargin = System.Math.Max(this.topMargin, this.minVerticalMargin);
		this.bottomMargin = System.Math.Max(this.bottomMargin, this.minVerticalMargin);
	}

	/// <summary>
	/// If the margin fraction is no more than the crossing fraction, the labels fit inside and only
	/// the minimum is needed; margin 30 of 300 (0.1) with offset 0.5 of 10 (0.05) gives 0.95 × 30 =
	/// 28.5.
	/// </summary>
	private static float GetCrossMargin(float margin, float length, float offset, float range, float minimum)
	{
		if (margin / length <= offset / range)
		{
			return minimum;
		}
		return (1f - offset / range) * margin;
	}

	private void MeasureXLabels()
	{
		if (!this.xAxis.IsDeleted() && !this.xAxis.IsLabelHidden())
		{
			float num = this.GetXLabelHeight() + this.xLabelGap;
			// Label space goes on the side where labels hang; the opposite side gets only the
			// minimum.
			this.topMargin = this.xAxis.IsLabelLow() ? this.minVerticalMargin : num;
			this.bottomMargin = this.xAxis.IsLabelLow() ? num : this.minVerticalMargin;
		}
	}

	private void MeasureYLabels()
	{
		if (!this.yAxis.IsDeleted() && !this.yAxis.IsLabelHidden())
		{
			float num = this.GetMaxYLabelWidth() + this.yLabelGap;
			this.leftMargin = this.yAxis.IsLabelLow() ? num : this.minHorizontalMargin;
			this.rightMargin = this.yAxis.IsLabelLow() ? this.minHorizontalMargin : num;
		}
		// Edge x labels may stick out past the sides; overflow is recomputed after each change,
		// since it may depend on the margins just set, until both sides are covered.
		float leftOverflow = this.GetLabelOverflow(true);
		float rightOverflow = this.GetLabelOverflow(false);
		while (this.leftMargin < leftOverflow || this.rightMargin < rightOverflow)
		{
			this.leftMargin = System.Math.Max(this.leftMargin, leftOverflow);
			this.rightMargin = System.Math.Max(this.rightMargin, rightOverflow);
			leftOverflow = this.GetLabelOverflow(true);
			rightOverflow = this.GetLabelOverflow(false);
		}
	}

	/// <summary>
	/// Returns how far the outermost x label on one side extends past the plot edge, and zero when
	/// x labels are not shown.
	/// </summary>
	private float GetLabelOverflow(bool isLeft)
	{
		if (this.xAxis.IsDeleted() || this.xAxis.IsLabelHidden())
		{
			return 0f;
		}
		bool fromStart;
		if (isLeft)
		{
			fromStart = !this.xAxis.IsReversed();
		}
		else
		{
			fromStart = this.xAxis.IsReversed();
		}
		System.Drawing.SizeF labelSize = this.GetEdgeLabelSize(fromStart);
		// Unrotated labels centred on an edge tick stick out half their width; labels centred in a
		// category do not.
		if (!this.IsXLabelsRotated())
		{
			if (this.xAxis.IsBetweenTickMarks())
			{
				return 0f;
			}
			return labelSize.Width / 2f;
		}
		float rotatedHeight = CartesianChartPlane.GetRotatedHeight(labelSize);
		// Rotated low labels end at their tick and hang left, and the others hang right, so only
		// one side overflows.
		if (isLeft != this.xAxis.IsLabelLow())
		{
			return 0f;
		}
		if (this.xAxis.IsBetweenTickMarks())
		{
			// Between tick marks the label starts half a step inward, which removes that much
			// overflow.
			return rotatedHeight - this.GetXTickSpacing() / 2f;
		}
		return rotatedHeight;
	}

	/// <summary>
	/// Picks the outermost tick from the chosen end, scanning inward past ticks whose label kind is
	/// 0.
	/// </summary>
	private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
	{
		AxisTick[] ticks = this.xAxis.GetTicks();
		int index;
		if (fromStart)
		{
			index = 0;
		}
		else
		{
			index = ticks.Length - 1;
		}
		AxisTick tick = ticks[index];
		if (fromStart)
		{
			while (tick.GetLabelKind() == 0 && index < ticks.Length)
			{
				tick = ticks[index++];
			}
		}
		else
		{
			while (tick.GetLabelKind() == 0 && index >= 0)
			{
				tick = ticks[index--];
			}
		}
		TickLabel label = tick.CreateLabel(this.context.GetRenderer(), this.xAxis.GetTextProperties(), this.xAxis.GetShapeProperties(), this.context);
		return label.GetBounds().Size;
	}

	/// <summary>
	/// Width and height maxima are taken independently, so they may come from different labels.
	/// </summary>
	private System.Drawing.SizeF MeasureLabels(AxisTick[] ticks, ChartAxis axis)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < ticks.Length; i++)
		{
			AxisTick tick = ticks[i];
			TickLabel label = tick.CreateLabel(this.context.GetRenderer(), axis.GetTextProperties(), axis.GetShapeProperties(), this.context);
			num = System.Math.Max(num, label.GetBounds().Width);
			num2 = System.Math.Max(num2, label.GetBounds().Height);
		}
		return new System.Drawing.SizeF(num, num2);
	}

	/// <summary>
	/// Each side contributes its length times cos 45; a 20 by 10 label gives 14.14 + 7.07 = 21.21.
	/// </summary>
	private static float GetRotatedHeight(System.Drawing.SizeF size)
	{
		float num = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
		float num2 = (float)System.Math.Sqrt((double)(size.Height * size.Height / 2f));
		return num + num2;
	}
}
