/*
 * Lays out and draws a cartesian chart plane with one horizontal and one vertical axis. It maps
 * axis values to pixel positions inside the bounds, reserves margins for axis labels, and draws
 * axis lines, tick marks, gridlines and label text boxes. LayoutAxes sets the four margins from
 * measured label sizes and the axis crossing positions. GetChartPoint adds LeftMargin and
 * TopMargin, so points taken before layout finishes use whatever margins were set at that moment.
 * Label sizes are measured once and kept in two cached fields, and HorizontalCategories decides
 * which axis receives the category and which receives the value.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianAxisRenderer : ChartRendererBase
{
	internal CartesianAxisRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, ChartPlane plane, RectangleF bounds, bool horizontalCategories) : base(horizontalAxis, verticalAxis, plane, bounds)
	{
		// An empty size marks a cache as not yet measured. If every label measures zero wide and
		// zero high, the cache stays empty and is measured again on the next read.
		_yValuesSize = SizeF.Empty;
		_xValuesSize = SizeF.Empty;

		SetCategoriesHorizontal(horizontalCategories);
	}

	public override DmlChartPlaneType GetChartPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Pixels per axis unit. For example, a plot height of 200 and an axis range of 50 give 4.
	/// </summary>
	private float VerticalScale { get { return GetPlotHeight() / VerticalAxis.GetRange(); } }

	private float HorizontalScale { get { return GetPlotWidth() / HorizontalAxis.GetRange(); } }

	/// <summary>
	/// Distance in axis units from the crossing value to the end of the axis drawn lowest, which is
	/// the maximum when the axis is reversed. With min 0, max 100 and cross 20, this is 20
	/// unreversed and 80 reversed.
	/// </summary>
	private float VerticalLowRange
	{
		get
		{
			float range;
			if (!VerticalAxis.IsReversed())
				range = VerticalAxis.GetCrossValue() - VerticalAxis.GetMinimum();
			else
				range = VerticalAxis.GetMaximum() - VerticalAxis.GetCrossValue();
			return Math.Abs(range);
		}
	}

	/// <summary>
	/// The rest of the range, on the other side of the crossing.
	/// </summary>
	private float VerticalHighRange { get { return VerticalAxis.GetRange() - VerticalLowRange; } }

	private float HorizontalLowRange
	{
		get
		{
			float range;
			if (!HorizontalAxis.IsReversed())
				range = HorizontalAxis.GetCrossValue() - HorizontalAxis.GetMinimum();
			else
				range = HorizontalAxis.GetMaximum() - HorizontalAxis.GetCrossValue();
			return Math.Abs(range);
		}
	}

	private float HorizontalHighRange { get { return HorizontalAxis.GetRange() - HorizontalLowRange; } }

	/// <summary>
	/// Horizontal labels are turned once the widest label is wider than the space between two drawn
	/// labels, which is the step times the label interval.
	/// </summary>
	private bool RotateHorizontalLabels { get { return HorizontalLabelWidth > HorizontalStep * HorizontalLabelInterval; } }

	private float VerticalLabelWidth { get { return YValuesSize.Width; } }

	private float HorizontalLabelWidth { get { return XValuesSize.Width; } }

	/// <summary>
	/// A turned label needs the vertical extent of its box rotated by 45 degrees instead of its
	/// plain height.
	/// </summary>
	private float HorizontalLabelHeight
	{
		get
		{
			if (!RotateHorizontalLabels)
				return XValuesSize.Height;
			return HypotenuseOfSquare(XValuesSize);
		}
	}

	/// <summary>
	/// Spacing between neighbouring labels. Fewer than two keep the divisor at one.
	/// </summary>
	private float VerticalStep { get { return GetPlotHeight() / Math.Max(VerticalAxis.GetLabels().Length - 1, 1); } }

	private int VerticalLabelInterval { get { return LabelCalculator.GetInterval(VerticalStep, VerticalAxis.GetTextProperties(), Context); } }

	/// <summary>
	/// For example, a plot width of 300 with 4 labels gives a step of 100.
	/// </summary>
	private float HorizontalStep { get { return GetPlotWidth() / Math.Max(HorizontalAxis.GetLabels().Length - 1, 1); } }

	private int HorizontalLabelInterval { get { return LabelCalculator.GetInterval(HorizontalStep, HorizontalAxis.GetTextProperties(), Context); } }

	/// <summary>
	/// For cross-between axes, plotted points shift half a step right here (and half a step up in
	/// VerticalOffset). This centres them between neighbouring label positions.
	/// </summary>
	private float HorizontalOffset
	{
		get
		{
			if (!HorizontalAxis.IsCrossBetween())
				return 0f;
			return HorizontalStep / 2f;
		}
	}

	private float VerticalOffset
	{
		get
		{
			if (!VerticalAxis.IsCrossBetween())
				return 0f;
			return VerticalStep / 2f;
		}
	}

	private SizeF XValuesSize
	{
		get
		{
			if (_xValuesSize.IsEmpty)
				_xValuesSize = MeasureLabels(HorizontalAxis.GetLabels(), HorizontalAxis);
			return _xValuesSize;
		}
	}

	private SizeF YValuesSize
	{
		get
		{
			if (_yValuesSize.IsEmpty)
				_yValuesSize = MeasureLabels(VerticalAxis.GetLabels(), VerticalAxis);
			return _yValuesSize;
		}
	}

	public override PointF GetOrigin()
	{
		return GetChartPoint(HorizontalAxis.GetCrossValue(), VerticalAxis.GetCrossValue());
	}

	/// <summary>
	/// The y offset is subtracted because screen y grows downward, so moving "up" the value axis
	/// means a smaller y.
	/// </summary>
	public override PointF OffsetPoint(float category, float value)
	{
		float x = HorizontalCategories ? category : value;
		float y = HorizontalCategories ? value : category;
		PointF point = GetChartPoint(x, y);
		return new PointF(point.X + HorizontalOffset, point.Y - VerticalOffset);
	}

	/// <summary>
	/// Values are measured from the axis minimum and scaled to pixels. Unreversed y counts up from
	/// the plot bottom. For example, with min 0, a value of 25 and a scale of 4, y = plot height −
	/// 100 + TopMargin. A reversed axis counts the same distance down from the top instead.
	/// </summary>
	private PointF GetChartPoint(float horizontalValue, float verticalValue)
	{
		horizontalValue -= HorizontalAxis.GetMinimum();
		verticalValue -= VerticalAxis.GetMinimum();

		float x = HorizontalAxis.IsReversed() ? GetPlotWidth() - horizontalValue * HorizontalScale : horizontalValue * HorizontalScale;
		x += LeftMargin;

		float y = VerticalAxis.IsReversed() ? verticalValue * VerticalScale : GetPlotHeight() - verticalValue * VerticalScale;
		y += TopMargin;

		return new PointF(x, y);
	}

	protected override void RenderPrimaryAxis()
	{
		// Lines for the horizontal axis run across the full vertical range at each label. Minor
		// lines are drawn before major ones, so the major lines end up on top.
		PointF from = GetChartPoint(HorizontalAxis.GetCrossValue(), VerticalAxis.GetMinimum());
		PointF to = GetChartPoint(HorizontalAxis.GetCrossValue(), VerticalAxis.GetMaximum());

		if (HorizontalAxis.GetMinorGridlines() != null)
			RenderTickMarks(HorizontalAxis, from, to, true, false);

		if (HorizontalAxis.GetMajorGridlines() != null)
			RenderTickMarks(HorizontalAxis, from, to, true, true);
	}

	protected override void RenderSecondaryAxis()
	{
		PointF from = GetChartPoint(HorizontalAxis.GetMinimum(), VerticalAxis.GetCrossValue());
		PointF to = GetChartPoint(HorizontalAxis.GetMaximum(), VerticalAxis.GetCrossValue());

		if (VerticalAxis.GetMinorGridlines() != null)
			RenderTickMarks(VerticalAxis, from, to, false, false);

		if (VerticalAxis.GetMajorGridlines() != null)
			RenderTickMarks(VerticalAxis, from, to, false, true);
	}

	private void RenderTickMarks(ChartAxis axis, PointF from, PointF to, bool horizontal, bool major)
	{
		AxisLabel[] labels = major ? axis.GetLabels() : axis.GetMinorLabels();
		LabelGroup lines = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();

		foreach (AxisLabel label in labels)
		{
			// The label value is passed for both coordinates, but only the coordinate along the
			// axis being drawn is kept. The other coordinate comes from the from and to points.
			PointF point = GetChartPoint(label.GetValue(), label.GetValue());
			PointF start = horizontal ? new PointF(point.X, from.Y) : new PointF(from.X, point.Y);
			PointF end = horizontal ? new PointF(point.X, to.Y) : new PointF(to.X, point.Y);
			DrawTickMark(start, end, lines, major);
		}
	}

	protected override void RenderPrimaryGrid()
	{
		// Draws the horizontal axis line at the vertical crossing value. It then adds a tick at
		// each label, pointing up when the axis is at the top and down otherwise. Text is drawn
		// only at every interval-th label; an interval of 3 draws labels 0, 3, 6 and so on.
		PointF from = GetChartPoint(HorizontalAxis.GetMinimum(), VerticalAxis.GetCrossValue());
		PointF to = GetChartPoint(HorizontalAxis.GetMaximum(), VerticalAxis.GetCrossValue());
		DrawLine(from, to, HorizontalAxis.GetShapeProperties());

		for (int index = 0; index < HorizontalAxis.GetLabels().Length; index++)
		{
			AxisLabel label = HorizontalAxis.GetLabels()[index];
			PointF point = GetChartPoint(label.GetValue(), VerticalAxis.GetCrossValue());
			float tickY = HorizontalAxis.GetPosition() == AxisPosition.Top ? point.Y - HorizontalAxisTickLength : point.Y + HorizontalAxisTickLength;
			PointF tickStart = new PointF(point.X, tickY);
			DrawLine(tickStart, point, HorizontalAxis.GetShapeProperties());

			if (index % HorizontalLabelInterval == 0)
				DrawLabel(label, false);
		}
	}

	protected override void RenderSecondaryGrid()
	{
		// Mirror of RenderPrimaryGrid for the vertical axis. Its ticks point left when the axis is
		// on the left and right otherwise.
		PointF from = GetChartPoint(HorizontalAxis.GetCrossValue(), VerticalAxis.GetMinimum());
		PointF to = GetChartPoint(HorizontalAxis.GetCrossValue(), VerticalAxis.GetMaximum());
		DrawLine(from, to, VerticalAxis.GetShapeProperties());

		for (int index = 0; index < VerticalAxis.GetLabels().Length; index++)
		{
			AxisLabel label = VerticalAxis.GetLabels()[index];
			PointF point = GetChartPoint(HorizontalAxis.GetCrossValue(), label.GetValue());
			float tickX = VerticalAxis.GetPosition() == AxisPosition.Left ? point.X - VerticalAxisTickLength : point.X + VerticalAxisTickLength;
			PointF tickStart = new PointF(tickX, point.Y);
			DrawLine(tickStart, point, VerticalAxis.GetShapeProperties());

			if (index % VerticalLabelInterval == 0)
				DrawLabel(label, true);
		}
	}

	protected override void RenderAxisTitle(AxisLabel label, bool isVerticalAxis)
	{
		// The label's own value places it along its axis. The other axis's label cross value
		// places it across.
		float x = isVerticalAxis ? HorizontalAxis.GetLabelCrossValue() : label.GetValue();
		float y = isVerticalAxis ? label.GetValue() : VerticalAxis.GetLabelCrossValue();
		ChartAxis axis = isVerticalAxis ? VerticalAxis : HorizontalAxis;

		PointF point = GetChartPoint(x, y);
		TextBox textBox = label.CreateTextBox(Context.GetGraphics(), axis.GetTextProperties(), axis.GetShapeProperties(), Context);
		float top = point.Y;
		float left = point.X;

		if (isVerticalAxis)
		{
			// Vertical labels are centred on their point, moved by VerticalOffset, and placed left
			// of the point when the labels are low.
			top += -VerticalOffset - textBox.GetBounds().Height / 2f;
			left += axis.IsLabelLow() ? -(textBox.GetBounds().Width + VerticalAxisLabelGap) : VerticalAxisLabelGap;
		}
		else
		{
			top += axis.IsLabelLow() ? HorizontalAxisLabelGap : -(textBox.GetBounds().Height + HorizontalAxisLabelGap);
			// Rotated horizontal labels are anchored at one edge of the box, the right edge when
			// low and the left edge otherwise. Unrotated labels are centred on the point.
			if (RotateHorizontalLabels)
				left += axis.IsLabelLow() ? HorizontalOffset - textBox.GetBounds().Width : HorizontalOffset;
			else
				left += HorizontalOffset - textBox.GetBounds().Width / 2f;
		}

		PointF location = new PointF(left, top);
		textBox.GetShape().GetLocation().Set(location.X, location.Y);

		ShapeBuilder builder = new ShapeBuilder();
		builder.AddChild(textBox.GetShape());

		if (!isVerticalAxis && RotateHorizontalLabels)
		{
			// The turn of −45 degrees pivots about the anchored corner, so the text swings away
			// from the axis.
			float centerX = axis.IsLabelLow() ? location.X + textBox.GetBounds().Width : location.X;
			float centerY = axis.IsLabelLow() ? location.Y : location.Y + textBox.GetBounds().Height;
			builder.SetTransform(new RotationTransform());
			builder.GetTransform().Rotate(-45f, new PointF(centerX, centerY));
		}

		Context.GetShapes().Add(builder);
	}

	/// <summary>
	/// Gives the thickness of one series within a category step, where the gap is a percentage of
	/// that thickness. For example, a step of 90 with 3 series and a gap width of 150 gives 90 /
	/// 4.5 = 20.
	/// </summary>
	internal float ComputeScale(int seriesCount, int gapWidth)
	{
		float step = HorizontalCategories ? HorizontalStep : VerticalStep;
		return step / (seriesCount + gapWidth / 100f);
	}

	/// <summary>
	/// The vertical labels set the left and right margins and the horizontal labels set the top and
	/// bottom margins. The crossing adjustment then reads all four, so it must run last.
	/// </summary>
	protected override void LayoutAxes()
	{
		LayoutVerticalLabels();
		LayoutHorizontalLabels();
		AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		// When labels sit next to an axis that crosses inside the plot, the margin on the labels'
		// side can shrink. The labels then overlap that side's part of the plot.
		if (HorizontalAxis.IsLabelNextToAxis())
		{
			if (HorizontalAxis.IsLabelLow())
				BottomMargin = AdjustMargin(BottomMargin, Bounds.Height, VerticalLowRange, VerticalAxis.GetRange(), MinTopBottomMargin);
			else
				TopMargin = AdjustMargin(TopMargin, Bounds.Height, VerticalHighRange, VerticalAxis.GetRange(), MinTopBottomMargin);
		}

		if (VerticalAxis.IsLabelNextToAxis())
		{
			if (VerticalAxis.IsLabelLow())
				LeftMargin = AdjustMargin(LeftMargin, Bounds.Width, HorizontalLowRange, HorizontalAxis.GetRange(), GetLabelOverhang(true));
			else
				RightMargin = AdjustMargin(RightMargin, Bounds.Width, HorizontalHighRange, HorizontalAxis.GetRange(), GetLabelOverhang(false));
		}

		// The margin floors are applied again after the adjustments, since AdjustMargin can scale
		// a margin below them.
		ClampMargins();
	}

	private void ClampMargins()
	{
		LeftMargin = Math.Max(LeftMargin, MinSideMargin);
		RightMargin = Math.Max(RightMargin, MinSideMargin);
		TopMargin = Math.Max(TopMargin, MinTopBottomMargin);
		BottomMargin = Math.Max(BottomMargin, MinTopBottomMargin);
	}

	/// <summary>
	/// Compares the margin's share of the extent with the share of the axis range on the label
	/// side. If that part of the range is at least as large, the labels fit inside the plot and the
	/// minimum is returned; otherwise the margin shrinks by that share. Margin 40 in 400 gives 0.1:
	/// a part of 30 in 100 (0.3) returns the minimum, and a part of 5 (0.05) returns 0.95 × 40 =
	/// 38.
	/// </summary>
	private static float AdjustMargin(float margin, float extent, float part, float range, float minimum)
	{
		float marginRatio = margin / extent;
		float partRatio = part / range;
		if (marginRatio <= partRatio)
			return minimum;
		return (1f - partRatio) * margin;
	}

	private void LayoutHorizontalLabels()
	{
		if (HorizontalAxis.IsDeleted() || HorizontalAxis.HasNoLabels())
			return;

		// The label side gets the label height plus the gap, and the opposite side gets the
		// minimum.
		float height = HorizontalLabelHeight + HorizontalAxisLabelGap;
		TopMargin = HorizontalAxis.IsLabelLow() ? MinTopBottomMargin : height;
		BottomMargin = HorizontalAxis.IsLabelLow() ? height : MinTopBottomMargin;
	}

	private void LayoutVerticalLabels()
	{
		if (!VerticalAxis.IsDeleted() && !VerticalAxis.HasNoLabels())
		{
			float width = VerticalLabelWidth + VerticalAxisLabelGap;
			LeftMargin = VerticalAxis.IsLabelLow() ? width : MinSideMargin;
			RightMargin = VerticalAxis.IsLabelLow() ? MinSideMargin : width;
		}

		float left = GetLabelOverhang(true);
		float right = GetLabelOverhang(false);
		// The overhang is read again after each widening, because it uses HorizontalStep and the
		// rotation decision, which both depend on GetPlotWidth. The loop stops once both margins
		// cover it.
		while (LeftMargin < left || RightMargin < right)
		{
			LeftMargin = Math.Max(LeftMargin, left);
			RightMargin = Math.Max(RightMargin, right);
			left = GetLabelOverhang(true);
			right = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// Gives how far the first or last visible horizontal label sticks out past the plot edge on
	/// the given side. Unrotated labels overhang by half their width, or not at all for
	/// cross-between axes. Rotated labels overhang only on the side they lean toward, by their
	/// diagonal, less half a step for cross-between axes.
	/// </summary>
	private float GetLabelOverhang(bool left)
	{
		if (HorizontalAxis.IsDeleted() || HorizontalAxis.HasNoLabels())
			return 0f;

		bool fromStart = left ? !HorizontalAxis.IsReversed() : HorizontalAxis.IsReversed();
		SizeF size = GetEdgeLabelSize(fromStart);

		if (RotateHorizontalLabels)
		{
			float diagonal = HypotenuseOfSquare(size);
			if (HorizontalAxis.IsLabelLow() != left)
				return 0f;
			if (HorizontalAxis.IsCrossBetween())
				return diagonal - HorizontalStep / 2f;
			return diagonal;
		}

		if (HorizontalAxis.IsCrossBetween())
			return 0f;
		return size.Width / 2f;
	}

	/// <summary>
	/// Starts at the chosen end of the labels and walks inward past hidden ones. It then measures
	/// the label where it stops.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		AxisLabel[] labels = HorizontalAxis.GetLabels();
		int index = fromStart ? 0 : labels.Length - 1;
		AxisLabel label = labels[index];

		if (fromStart)
		{
			while (label.GetVisibility() == LabelVisibility.Hidden && index < labels.Length)
				label = labels[index++];
		}
		else
		{
			while (label.GetVisibility() == LabelVisibility.Hidden && index >= 0)
				label = labels[index--];
		}

		TextBox textBox = label.CreateTextBox(Context.GetGraphics(), HorizontalAxis.GetTextProperties(), HorizontalAxis.GetShapeProperties(), Context);
		return textBox.GetBounds().Size;
	}

	/// <summary>
	/// The widest width and the tallest height are kept separately, so they may come from different
	/// labels. An empty array gives a zero size.
	/// </summary>
	private SizeF MeasureLabels(AxisLabel[] labels, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;

		for (int index = 0; index < labels.Length; index++)
		{
			TextBox textBox = labels[index].CreateTextBox(Context.GetGraphics(), axis.GetTextProperties(), axis.GetShapeProperties(), Context);
			width = Math.Max(width, textBox.GetBounds().Width);
			height = Math.Max(height, textBox.GetBounds().Height);
		}

		return new SizeF(width, height);
	}

	/// <summary>
	/// After a 45-degree turn, each side projects onto an axis as its length divided by √2, and the
	/// two projections add up. For example, a 40×10 box gives 28.28 + 7.07 = 35.36.
	/// </summary>
	private static float HypotenuseOfSquare(SizeF size) {
		float hypotenuseWidth = (float)Math.Sqrt(size.Width * size.Width / 2.0f);
		float hypotenuseHeight = (float)Math.Sqrt(size.Height * size.Height / 2.0f);

		return hypotenuseWidth + hypotenuseHeight;
	}

	/// <summary>
	/// Cached label sizes, filled on first use by XValuesSize and YValuesSize.
	/// </summary>
	private SizeF _xValuesSize, _yValuesSize;
}
