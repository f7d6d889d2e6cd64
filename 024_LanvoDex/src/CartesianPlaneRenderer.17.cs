/*
 * Maps chart category and value pairs to pixel points on a flat two-axis plot, draws the axis
 * lines, ticks, grid lines and tick labels, and sizes the four margins so the labels fit. Every
 * position goes through ToPlanePoint, which scales an axis value by plot size over axis range,
 * flips it for reversed axes and adds the left or top margin. AdjustMargins sets the margins in
 * order: vertical label width, horizontal label height, a reduction toward the axis crossing, then
 * the minimums. The two label-size fields cache the largest major-label box per axis. Horizontal
 * labels turn -45 degrees when the widest one overflows its slot, which changes their height,
 * their overhang past the plot edges and where they are placed.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartPlaneBase
{
	/// <summary>
	/// Cached widest and tallest major label of the X axis. SizeF.Empty marks it unmeasured, so a
	/// measured 0 by 0 result is measured again on each read.
	/// </summary>
	private SizeF horizontalLabelSize;
	private SizeF verticalLabelSize;

	internal CartesianPlaneRenderer(ChartAxis xAxis, ChartAxis yAxis, ChartPlaneContext context, RectangleF rect, bool fromRight)
		: base(xAxis, yAxis, context, rect)
	{
		this.horizontalLabelSize = SizeF.Empty;
		this.verticalLabelSize = SizeF.Empty;
		this.Initialize(fromRight);
	}

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Pixels per Y axis unit; for example a 200 pixel plot height over a range of 50 gives 4.
	/// </summary>
	private float VerticalUnit
	{
		get
		{
			return this.GetPlotHeight() / this.YAxis.GetRange();
		}
	}

	private float HorizontalUnit
	{
		get
		{
			return this.GetPlotWidth() / this.XAxis.GetRange();
		}
	}

	/// <summary>
	/// Axis units from the end where the Y axis starts to the crossing point; with minimum 0,
	/// maximum 100 and crossing at 30, this is 30, or 70 when the axis is reversed.
	/// </summary>
	private float VerticalOriginDistance
	{
		get
		{
			float span;
			if (this.YAxis.IsReversed())
				span = this.YAxis.GetMaximum() - this.YAxis.GetCrossesAt();
			else
				span = this.YAxis.GetCrossesAt() - this.YAxis.GetMinimum();
			return Math.Abs(span);
		}
	}

	/// <summary>
	/// Units on the other side of the crossing: with a range of 100 and an origin distance of 30
	/// this is 70.
	/// </summary>
	private float VerticalOppositeDistance
	{
		get
		{
			return this.YAxis.GetRange() - this.VerticalOriginDistance;
		}
	}

	private float HorizontalOriginDistance
	{
		get
		{
			float span;
			if (this.XAxis.IsReversed())
				span = this.XAxis.GetMaximum() - this.XAxis.GetCrossesAt();
			else
				span = this.XAxis.GetCrossesAt() - this.XAxis.GetMinimum();
			return Math.Abs(span);
		}
	}

	private float HorizontalOppositeDistance
	{
		get
		{
			return this.XAxis.GetRange() - this.HorizontalOriginDistance;
		}
	}

	/// <summary>
	/// Rotation is chosen when the widest label exceeds the pixels between shown labels. For
	/// example a step of 40 and an interval of 2 give 80, so a label 90 pixels wide turns all
	/// labels.
	/// </summary>
	private bool AreHorizontalLabelsRotated
	{
		get
		{
			return this.HorizontalLabelWidth > this.HorizontalLabelStep * this.HorizontalLabelInterval;
		}
	}

	private float VerticalLabelWidth
	{
		get
		{
			return this.VerticalLabelSize.Width;
		}
	}

	private float HorizontalLabelWidth
	{
		get
		{
			return this.HorizontalLabelSize.Width;
		}
	}

	/// <summary>
	/// Rotated labels need the projected height of the box, not its upright height.
	/// </summary>
	private float HorizontalLabelHeight
	{
		get
		{
			if (!this.AreHorizontalLabelsRotated)
				return this.HorizontalLabelSize.Height;

			return GetRotatedExtent(this.HorizontalLabelSize);
		}
	}

	/// <summary>
	/// Pixel spacing between neighbouring major labels: n labels span n - 1 gaps, so 4 labels over
	/// 300 pixels give 100.
	/// </summary>
	private float VerticalLabelStep
	{
		get
		{
			// Fewer than two keep the divisor at one.
			return this.GetPlotHeight() / Math.Max(this.YAxis.GetMajorLabels().Length - 1, 1);
		}
	}

	private int VerticalLabelInterval
	{
		get
		{
			return ChartLayoutHelper.CountSegments(this.VerticalLabelStep, this.YAxis.GetTextProperties(), this.Context);
		}
	}

	private float HorizontalLabelStep
	{
		get
		{
			return this.GetPlotWidth() / Math.Max(this.XAxis.GetMajorLabels().Length - 1, 1);
		}
	}

	private int HorizontalLabelInterval
	{
		get
		{
			return ChartLayoutHelper.CountSegments(this.HorizontalLabelStep, this.XAxis.GetTextProperties(), this.Context);
		}
	}

	/// <summary>
	/// Between categories, points and labels sit in the middle of a slot, so they shift by half a
	/// step, for example 50 for a step of 100.
	/// </summary>
	private float HorizontalCategoryOffset
	{
		get
		{
			if (!this.XAxis.IsBetweenCategories())
				return 0f;

			return this.HorizontalLabelStep / 2f;
		}
	}

	private float VerticalCategoryOffset
	{
		get
		{
			if (!this.YAxis.IsBetweenCategories())
				return 0f;

			return this.VerticalLabelStep / 2f;
		}
	}

	private SizeF HorizontalLabelSize
	{
		get
		{
			if (this.horizontalLabelSize.IsEmpty)
				this.horizontalLabelSize = this.MeasureLabels(this.XAxis.GetMajorLabels(), this.XAxis);

			return this.horizontalLabelSize;
		}
	}

	private SizeF VerticalLabelSize
	{
		get
		{
			if (this.verticalLabelSize.IsEmpty)
				this.verticalLabelSize = this.MeasureLabels(this.YAxis.GetMajorLabels(), this.YAxis);

			return this.verticalLabelSize;
		}
	}

	public override PointF GetOriginPoint()
	{
		return this.ToPlanePoint(this.XAxis.GetCrossesAt(), this.YAxis.GetCrossesAt());
	}

	/// <summary>
	/// When categories run vertically the two inputs swap axes. The vertical offset is subtracted
	/// because screen y grows downward.
	/// </summary>
	public override PointF GetPoint(float category, float value)
	{
		float xValue = this.IsCategoryHorizontal ? category : value;
		float yValue = this.IsCategoryHorizontal ? value : category;
		PointF point = this.ToPlanePoint(xValue, yValue);
		return new PointF(point.X + this.HorizontalCategoryOffset, point.Y - this.VerticalCategoryOffset);
	}

	/// <summary>
	/// Worked example: minimum 0, range 100 and width 400 give 4 pixels per unit, so x = 25 maps to
	/// 100, or 300 if reversed. For y, height 200 and range 50 give 4 per unit, so y = 10 maps to
	/// 160 because unreversed values grow upward, or to 40 when reversed. Margins are added last.
	/// </summary>
	private PointF ToPlanePoint(float xValue, float yValue)
	{
		xValue -= this.XAxis.GetMinimum();
		yValue -= this.YAxis.GetMinimum();

		float x = this.XAxis.IsReversed()
			? this.GetPlotWidth() - xValue * this.HorizontalUnit
			: xValue * this.HorizontalUnit;
		x += this.LeftMargin;

		float y = this.YAxis.IsReversed()
			? yValue * this.VerticalUnit
			: this.GetPlotHeight() - yValue * this.VerticalUnit;
		y += this.TopMargin;

		return new PointF(x, y);
	}

	/// <summary>
	/// Vertical lines run from the Y minimum to the Y maximum. Minor lines are drawn before major
	/// ones so the major lines lie on top.
	/// </summary>
	protected override void DrawPrimaryGridLines()
	{
		PointF start = this.ToPlanePoint(this.XAxis.GetCrossesAt(), this.YAxis.GetMinimum());
		PointF end = this.ToPlanePoint(this.XAxis.GetCrossesAt(), this.YAxis.GetMaximum());

		if (this.XAxis.GetMinorGridStyle() != null)
			this.DrawGridLines(this.XAxis, start, end, true, false);

		if (this.XAxis.GetMajorGridStyle() != null)
			this.DrawGridLines(this.XAxis, start, end, true, true);
	}

	protected override void DrawSecondaryGridLines()
	{
		PointF start = this.ToPlanePoint(this.XAxis.GetMinimum(), this.YAxis.GetCrossesAt());
		PointF end = this.ToPlanePoint(this.XAxis.GetMaximum(), this.YAxis.GetCrossesAt());

		if (this.YAxis.GetMinorGridStyle() != null)
			this.DrawGridLines(this.YAxis, start, end, false, false);

		if (this.YAxis.GetMajorGridStyle() != null)
			this.DrawGridLines(this.YAxis, start, end, false, true);
	}

	/// <summary>
	/// The label value is passed as both coordinates; only X is kept for vertical lines and only Y
	/// for horizontal ones, and the other coordinate comes from start and end.
	/// </summary>
	private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
	{
		ChartLabel[] labels = major ? axis.GetMajorLabels() : axis.GetMinorLabels();
		ChartGridStyle style = major ? axis.GetMajorGridStyle() : axis.GetMinorGridStyle();

		for (int index = 0; index < labels.Length; index++)
		{
			ChartLabel label = labels[index];
			PointF point = this.ToPlanePoint(label.GetValue(), label.GetValue());
			PointF from = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF to = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			this.DrawGridLine(from, to, style, major);
		}
	}

	/// <summary>
	/// Draws the X axis line at the Y crossing, then one tick per major label pointing away from
	/// the plot: upward for a top axis, downward otherwise. Only labels at indices divisible by the
	/// interval get text, starting with index 0.
	/// </summary>
	protected override void DrawPrimaryTicks()
	{
		PointF start = this.ToPlanePoint(this.XAxis.GetMinimum(), this.YAxis.GetCrossesAt());
		PointF end = this.ToPlanePoint(this.XAxis.GetMaximum(), this.YAxis.GetCrossesAt());
		this.DrawLine(start, end, this.XAxis.GetLineFormat());

		for (int index = 0; index < this.XAxis.GetMajorLabels().Length; index++)
		{
			ChartLabel label = this.XAxis.GetMajorLabels()[index];
			PointF tickEnd = this.ToPlanePoint(label.GetValue(), this.YAxis.GetCrossesAt());
			float tickY = this.XAxis.GetPosition() == AxisPosition.Top
				? tickEnd.Y - this.XTickLength
				: tickEnd.Y + this.XTickLength;
			PointF tickStart = new PointF(tickEnd.X, tickY);
			this.DrawLine(tickStart, tickEnd, this.XAxis.GetLineFormat());

			if (index % this.HorizontalLabelInterval == 0)
				this.DrawTickLabel(label, false);
		}
	}

	/// <summary>
	/// Same as the X axis but for Y: ticks point left for a left axis, right otherwise, and the
	/// line sits at the X crossing.
	/// </summary>
	protected override void DrawSecondaryTicks()
	{
		PointF start = this.ToPlanePoint(this.XAxis.GetCrossesAt(), this.YAxis.GetMinimum());
		PointF end = this.ToPlanePoint(this.XAxis.GetCrossesAt(), this.YAxis.GetMaximum());
		this.DrawLine(start, end, this.YAxis.GetLineFormat());

		for (int index = 0; index < this.YAxis.GetMajorLabels().Length; index++)
		{
			ChartLabel label = this.YAxis.GetMajorLabels()[index];
			PointF tickEnd = this.ToPlanePoint(this.XAxis.GetCrossesAt(), label.GetValue());
			float tickX = this.YAxis.GetPosition() == AxisPosition.Left
				? tickEnd.X - this.YTickLength
				: tickEnd.X + this.YTickLength;
			PointF tickStart = new PointF(tickX, tickEnd.Y);
			this.DrawLine(tickStart, tickEnd, this.YAxis.GetLineFormat());

			if (index % this.VerticalLabelInterval == 0)
				this.DrawTickLabel(label, true);
		}
	}

	/// <summary>
	/// Labels are anchored on the axis at the crossing point. Vertical labels are centred on their
	/// tick and placed left of the axis, with their right edge a gap away, when labels are at the
	/// low side. Horizontal labels go below the axis when at the low side, centred on the tick
	/// unless rotated; rotated low-side labels are right-aligned so the text ends at the tick.
	/// </summary>
	protected override void PlaceLabel(ChartLabel label, bool vertical)
	{
		float xValue = vertical ? this.XAxis.GetCrossesAt() : label.GetValue();
		float yValue = vertical ? label.GetValue() : this.YAxis.GetCrossesAt();
		ChartAxis axis = vertical ? this.YAxis : this.XAxis;

		PointF anchor = this.ToPlanePoint(xValue, yValue);
		ChartTextLayout layout = label.CreateTextLayout(this.Context.GetPageGraphics(), axis.GetTextProperties(), axis.GetLineFormat(), this.Context);
		float top = anchor.Y;
		float left = anchor.X;

		if (vertical)
		{
			top += -this.VerticalCategoryOffset - layout.GetBounds().Height / 2f;
			left += axis.HasLabelsAtLow()
				? -(layout.GetBounds().Width + this.YLabelGap)
				: this.YLabelGap;
		}
		else
		{
			top += axis.HasLabelsAtLow()
				? this.XLabelGap
				: -(layout.GetBounds().Height + this.XLabelGap);

			if (this.AreHorizontalLabelsRotated)
				left += axis.HasLabelsAtLow()
					? this.HorizontalCategoryOffset - layout.GetBounds().Width
					: this.HorizontalCategoryOffset;
			else
				left += this.HorizontalCategoryOffset - layout.GetBounds().Width / 2f;
		}

		PointF position = new PointF(left, top);
		// The text is moved to its position first, then wrapped in a node so the rotation is
		// applied to the node as a whole.
		layout.GetElement().TransformMatrix().Translate(position.X, position.Y);
		ShapeNode node = new ShapeNode();
		node.AddChild((CanvasElement)layout.GetElement());

		if (!vertical && this.AreHorizontalLabelsRotated)
		{
			// The pivot is the label corner nearest the axis: top right when labels are at the
			// low side, bottom left otherwise. This keeps that corner fixed at -45 degrees.
			float pivotX = axis.HasLabelsAtLow() ? position.X + layout.GetBounds().Width : position.X;
			float pivotY = axis.HasLabelsAtLow() ? position.Y : position.Y + layout.GetBounds().Height;
			node.SetTransform(new TransformMatrix());
			node.TransformMatrix().RotateAt(-45f, new PointF(pivotX, pivotY));
		}

		this.Context.GetCanvas().AddChild((CanvasElement)node);
	}

	/// <summary>
	/// Divides the category step by whole plus percent hundredths; for example a step of 100 with 1
	/// and 50 gives 100 / 1.5, about 66.7.
	/// </summary>
	internal float ComputeScaledRatio(int whole, int percent)
	{
		float step = this.IsCategoryHorizontal ? this.HorizontalLabelStep : this.VerticalLabelStep;
		return step / (whole + percent / 100f);
	}

	/// <summary>
	/// The order matters: the label passes set the margins and the crossing pass can only reduce
	/// them before the minimums are enforced.
	/// </summary>
	protected override void AdjustMargins()
	{
		this.FitVerticalAxisLabels();
		this.FitHorizontalAxisLabels();
		this.FitMarginsToCrossing();
	}

	/// <summary>
	/// When labels follow the axis rather than the plot edge, part of the reserved margin may fall
	/// inside the plot, so that margin is reduced. The left and right floors are the edge-label
	/// overhang so end labels still fit.
	/// </summary>
	private void FitMarginsToCrossing()
	{
		if (this.XAxis.IsLabelNextToAxis())
		{
			if (this.XAxis.HasLabelsAtLow())
				this.BottomMargin = ReduceMargin(this.BottomMargin, this.Bounds.Height, this.VerticalOriginDistance, this.YAxis.GetRange(), this.MinVerticalMargin);
			else
				this.TopMargin = ReduceMargin(this.TopMargin, this.Bounds.Height, this.VerticalOppositeDistance, this.YAxis.GetRange(), this.MinVerticalMargin);
		}

		if (this.YAxis.IsLabelNextToAxis())
		{
			if (this.YAxis.HasLabelsAtLow())
				this.LeftMargin = ReduceMargin(this.LeftMargin, this.Bounds.Width, this.HorizontalOriginDistance, this.XAxis.GetRange(), this.GetHorizontalOverhang(true));
			else
				this.RightMargin = ReduceMargin(this.RightMargin, this.Bounds.Width, this.HorizontalOppositeDistance, this.XAxis.GetRange(), this.GetHorizontalOverhang(false));
		}

		this.ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		this.LeftMargin = Math.Max(this.LeftMargin, this.MinHorizontalMargin);
		this.RightMargin = Math.Max(this.RightMargin, this.MinHorizontalMargin);
		this.TopMargin = Math.Max(this.TopMargin, this.MinVerticalMargin);
		this.BottomMargin = Math.Max(this.BottomMargin, this.MinVerticalMargin);
	}

	/// <summary>
	/// If the margin's share of the bounds is no more than the crossing's share of the range, the
	/// minimum is used. Otherwise it is scaled: margin 80 of 200 is 0.4, above a distance ratio of
	/// 0.3, so it becomes 0.7 * 80 = 56.
	/// </summary>
	private static float ReduceMargin(float margin, float size, float distance, float range, float minimum)
	{
		float marginRatio = margin / size;
		float distanceRatio = distance / range;
		if (marginRatio <= distanceRatio)
			return minimum;

		return (1f - distanceRatio) * margin;
	}

	/// <summary>
	/// The label side reserves label height plus gap and the opposite side gets the minimum.
	/// Deleted or hidden labels leave both margins unchanged.
	/// </summary>
	private void FitHorizontalAxisLabels()
	{
		if (this.XAxis.IsDeleted() || this.XAxis.IsLabelHidden())
			return;

		float height = this.HorizontalLabelHeight + this.XLabelGap;
		this.TopMargin = this.XAxis.HasLabelsAtLow() ? this.MinVerticalMargin : height;
		this.BottomMargin = this.XAxis.HasLabelsAtLow() ? height : this.MinVerticalMargin;
	}

	/// <summary>
	/// Left and right margins are raised to at least the end-label overhangs. The overhangs are
	/// recomputed after each raise, and the loop ends only once both margins cover them.
	/// </summary>
	private void FitVerticalAxisLabels()
	{
		if (!this.YAxis.IsDeleted() && !this.YAxis.IsLabelHidden())
		{
			float width = this.VerticalLabelWidth + this.YLabelGap;
			this.LeftMargin = this.YAxis.HasLabelsAtLow() ? width : this.MinHorizontalMargin;
			this.RightMargin = this.YAxis.HasLabelsAtLow() ? this.MinHorizontalMargin : width;
		}

		float left = this.GetHorizontalOverhang(true);
		float right = this.GetHorizontalOverhang(false);
		while (this.LeftMargin < left || this.RightMargin < right)
		{
			this.LeftMargin = Math.Max(this.LeftMargin, left);
			this.RightMargin = Math.Max(this.RightMargin, right);
			left = this.GetHorizontalOverhang(true);
			right = this.GetHorizontalOverhang(false);
		}
	}

	/// <summary>
	/// Unrotated labels are centred on their tick, so half the edge label sticks out, or none
	/// between categories. Rotated low-side labels hang only to the left and high-side ones only to
	/// the right. Between categories, half a step of the extent is already inside the plot. The
	/// left edge label is the first unless the axis is reversed.
	/// </summary>
	private float GetHorizontalOverhang(bool leftSide)
	{
		if (this.XAxis.IsDeleted() || this.XAxis.IsLabelHidden())
			return 0f;

		bool fromStart = leftSide ? !this.XAxis.IsReversed() : this.XAxis.IsReversed();
		SizeF size = this.MeasureEdgeLabel(fromStart);

		if (!this.AreHorizontalLabelsRotated)
		{
			if (this.XAxis.IsBetweenCategories())
				return 0f;

			return size.Width / 2f;
		}

		float extent = GetRotatedExtent(size);
		if (leftSide != this.XAxis.HasLabelsAtLow())
			return 0f;

		if (this.XAxis.IsBetweenCategories())
			return extent - this.HorizontalLabelStep / 2f;

		return extent;
	}

	/// <summary>
	/// Walks inward from the chosen end past labels of kind None and measures the label where it
	/// stops.
	/// </summary>
	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		int index = fromStart ? 0 : this.XAxis.GetMajorLabels().Length - 1;
		ChartLabel label = this.XAxis.GetMajorLabels()[index];

		if (fromStart)
		{
			while (label.GetKind() == ChartLabelKind.None && index < this.XAxis.GetMajorLabels().Length)
				label = this.XAxis.GetMajorLabels()[index++];
		}
		else
		{
			while (label.GetKind() == ChartLabelKind.None && index >= 0)
				label = this.XAxis.GetMajorLabels()[index--];
		}

		ChartTextLayout layout = label.CreateTextLayout(this.Context.GetPageGraphics(), this.XAxis.GetTextProperties(), this.XAxis.GetLineFormat(), this.Context);
		return layout.GetBounds().Size;
	}

	/// <summary>
	/// Width and height are maxima taken on their own, so they may come from different labels; an
	/// empty array gives 0 by 0.
	/// </summary>
	private SizeF MeasureLabels(ChartLabel[] labels, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		for (int index = 0; index < labels.Length; index++)
		{
			ChartTextLayout layout = labels[index].CreateTextLayout(this.Context.GetPageGraphics(), axis.GetTextProperties(), axis.GetLineFormat(), this.Context);
			width = Math.Max(width, layout.GetBounds().Width);
			height = Math.Max(height, layout.GetBounds().Height);
		}

		return new SizeF(width, height);
	}

	/// <summary>
	/// A box turned 45 degrees projects w/√2 + h/√2 on each axis; for example 60 by 20 gives about
	/// 42.4 + 14.1 = 56.6.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		float horizontal = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float vertical = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return horizontal + vertical;
	}
}
