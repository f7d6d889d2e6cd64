/*
 * Maps axis values to pixel positions inside a plot rectangle and draws the gridlines, axis lines,
 * ticks and tick labels of a two-axis chart. LayoutAxes must run first: it sets the four margins
 * from the measured labels of each axis, reduces them where labels sit next to an axis that
 * crosses inside its range, then clamps them to their minimums. ValueToPoint turns data values
 * into coordinates from those margins, and every drawing method goes through it. Horizontal labels
 * turn 45 degrees when the widest one does not fit its share of tick spacing, and that choice
 * changes both the margins and where each label is placed.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Lays out and draws a chart plane with Cartesian coordinates.
/// </summary>
internal class CartesianChartLayout : ChartPlaneBase
{
	/// <summary>
	/// Largest width and height among the horizontal axis's major labels, filled on first use by
	/// HorizontalLabelSize; an all-zero measurement is not kept, so it is measured again on the
	/// next call.
	/// </summary>
	private SizeF horizontalLabelSize;
	private SizeF verticalLabelSize;

	/// <summary>
	/// Initializes new instance of the chart layout.
	/// </summary>
	/// <param name="axisX">Horizontal axis.</param>
	/// <param name="axisY">Vertical axis.</param>
	/// <param name="chart">Chart context.</param>
	/// <param name="bounds">Bounds of the chart area.</param>
	/// <param name="barDir">if set to <c>true</c> [bar dir].</param>
	internal CartesianChartLayout(ChartAxis axisX, ChartAxis axisY, ChartContext chart, RectangleF bounds, bool barDir)
		: base(axisX, axisY, chart, bounds)
	{
		horizontalLabelSize = SizeF.Empty;
		verticalLabelSize = SizeF.Empty;
		SetBarDirection(barDir);
	}

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Pixels per axis unit; a zero range gives an infinite float scale rather than an exception.
	/// </summary>
	private float VerticalScale()
	{
		return PlotHeight() / axisY.GetRange();
	}

	private float HorizontalScale()
	{
		return PlotWidth() / axisX.GetRange();
	}

	/// <summary>
	/// Axis units between the bottom of the axis (the top when reversed) and where the other axis
	/// crosses; with minimum 0, maximum 100 and crossing 25 this is 25, and the remainder below is
	/// 75.
	/// </summary>
	private float VerticalCrossOffset()
	{
		float distance = axisY.IsReversed()
			? axisY.GetMaximum() - axisY.GetCrossesAt()
			: axisY.GetCrossesAt() - axisY.GetMinimum();
		return Math.Abs(distance);
	}

	private float VerticalCrossRemainder()
	{
		return axisY.GetRange() - VerticalCrossOffset();
	}

	private float HorizontalCrossOffset()
	{
		float distance = axisX.IsReversed()
			? axisX.GetMaximum() - axisX.GetCrossesAt()
			: axisX.GetCrossesAt() - axisX.GetMinimum();
		return Math.Abs(distance);
	}

	private float HorizontalCrossRemainder()
	{
		return axisX.GetRange() - HorizontalCrossOffset();
	}

	/// <summary>
	/// Labels rotate when the widest one is wider than the space between drawn labels; a 60-pixel
	/// label with 40-pixel tick spacing rotates at interval 1 but not at interval 2, where it gets
	/// 80.
	/// </summary>
	private bool ShouldRotateHorizontalLabels()
	{
		return HorizontalLabelWidth() > HorizontalTickSpacing() * HorizontalLabelInterval();
	}

	private float VerticalLabelWidth()
	{
		return VerticalLabelSize().Width;
	}

	private float HorizontalLabelWidth()
	{
		return HorizontalLabelSize().Width;
	}

	/// <summary>
	/// Rotated labels need the height of their 45-degree projection instead of their own height.
	/// </summary>
	private float HorizontalLabelHeight()
	{
		if (!ShouldRotateHorizontalLabels())
		{
			return HorizontalLabelSize().Height;
		}
		return GetRotatedExtent(HorizontalLabelSize());
	}

	private float VerticalTickSpacing()
	{
		// Spacing between major ticks. Fewer than two keep the divisor at one.
		return PlotHeight() / Math.Max(axisY.GetMajorValues().Length - 1, 1);
	}

	/// <summary>
	/// DrawVerticalTicks draws a label only at indexes that are multiples of this interval.
	/// </summary>
	private int VerticalLabelInterval()
	{
		return ShapeStyler.GetLabelInterval(VerticalTickSpacing(), axisY.GetTextProperties(), context);
	}

	private float HorizontalTickSpacing()
	{
		return PlotWidth() / Math.Max(axisX.GetMajorValues().Length - 1, 1);
	}

	private int HorizontalLabelInterval()
	{
		return ShapeStyler.GetLabelInterval(HorizontalTickSpacing(), axisX.GetTextProperties(), context);
	}

	/// <summary>
	/// On a between-categories axis, points and labels move half a tick spacing so they sit in the
	/// middle of each category slot; with 40-pixel spacing the shift is 20.
	/// </summary>
	private float HorizontalHalfStep()
	{
		return axisX.IsBetweenCategories() ? (HorizontalTickSpacing() / 2f) : 0f;
	}

	private float VerticalHalfStep()
	{
		return axisY.IsBetweenCategories() ? (VerticalTickSpacing() / 2f) : 0f;
	}

	private SizeF HorizontalLabelSize()
	{
		if (horizontalLabelSize.IsEmpty)
		{
			horizontalLabelSize = MeasureLabels(axisX.GetMajorValues(), axisX);
		}
		return horizontalLabelSize;
	}

	private SizeF VerticalLabelSize()
	{
		if (verticalLabelSize.IsEmpty)
		{
			verticalLabelSize = MeasureLabels(axisY.GetMajorValues(), axisY);
		}
		return verticalLabelSize;
	}

	/// <summary>
	/// Pixel position where the two axes cross.
	/// </summary>
	public override PointF GetOrigin()
	{
		return ValueToPoint(axisX.GetCrossesAt(), axisY.GetCrossesAt());
	}

	/// <summary>
	/// In bar direction the value runs along the horizontal axis and the category along the
	/// vertical one. The vertical half step is subtracted because screen y grows downward.
	/// </summary>
	public override PointF GetPlotPoint(float value, float category)
	{
		float x;
		float y;
		if (isBarDirection)
		{
			x = value;
			y = category;
		}
		else
		{
			x = category;
			y = value;
		}
		PointF pointF = ValueToPoint(x, y);
		return new PointF(pointF.X + HorizontalHalfStep(), pointF.Y - VerticalHalfStep());
	}

	/// <summary>
	/// With minimum 0, a range of 10, plot width 200 and left margin 30, x = 2 maps to 2 * 20 + 30
	/// = 70, or 200 - 40 + 30 = 190 on a reversed axis. Y is flipped the other way because screen y
	/// grows downward, so a normal axis puts its minimum at the bottom.
	/// </summary>
	private PointF ValueToPoint(float x, float y)
	{
		x -= axisX.GetMinimum();
		y -= axisY.GetMinimum();
		float left = axisX.IsReversed() ? PlotWidth() - x * HorizontalScale() : x * HorizontalScale();
		left += leftMargin;
		float top = axisY.IsReversed() ? y * VerticalScale() : PlotHeight() - y * VerticalScale();
		top += topMargin;
		return new PointF(left, top);
	}

	/// <summary>
	/// The two points span the whole vertical range; only their Y values are used, as the ends of
	/// each vertical gridline. Minor gridlines are drawn before major ones.
	/// </summary>
	protected override void DrawPrimaryAxisLines()
	{
		PointF pointF = ValueToPoint(axisX.GetCrossesAt(), axisY.GetMinimum());
		PointF pointF2 = ValueToPoint(axisX.GetCrossesAt(), axisY.GetMaximum());
		if (axisX.GetMinorGridlines() != null)
		{
			DrawGridlines(axisX, pointF, pointF2, true, false);
		}
		if (axisX.GetMajorGridlines() != null)
		{
			DrawGridlines(axisX, pointF, pointF2, true, true);
		}
	}

	protected override void DrawSecondaryAxisLines()
	{
		PointF pointF = ValueToPoint(axisX.GetMinimum(), axisY.GetCrossesAt());
		PointF pointF2 = ValueToPoint(axisX.GetMaximum(), axisY.GetCrossesAt());
		if (axisY.GetMinorGridlines() != null)
		{
			DrawGridlines(axisY, pointF, pointF2, false, false);
		}
		if (axisY.GetMajorGridlines() != null)
		{
			DrawGridlines(axisY, pointF, pointF2, false, true);
		}
	}

	/// <summary>
	/// Each value is passed as both coordinates, but only the matching one is kept: X for vertical
	/// lines, Y for horizontal lines, with the other end taken from start and end.
	/// </summary>
	private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
	{
		DataPoint[] values = major ? axis.GetMajorValues() : axis.GetMinorValues();
		PointCollection gridlines = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();
		for (int n = 0; n < values.Length; n++)
		{
			DataPoint value = values[n];
			PointF point = ValueToPoint(value.GetValue(), value.GetValue());
			PointF from = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF to = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			DrawLine(from, to, gridlines, major);
		}
	}

	/// <summary>
	/// The axis line runs along the vertical crossing value. Ticks point up for a top axis and down
	/// otherwise, and the label interval is worked out again at each step.
	/// </summary>
	protected override void DrawHorizontalTicks()
	{
		PointF pointF = ValueToPoint(axisX.GetMinimum(), axisY.GetCrossesAt());
		PointF pointF2 = ValueToPoint(axisX.GetMaximum(), axisY.GetCrossesAt());
		DrawLine(pointF, pointF2, axisX.GetShapeProperties());
		for (int n = 0; n < axisX.GetMajorValues().Length; n++)
		{
			DataPoint value = axisX.GetMajorValues()[n];
			PointF point = ValueToPoint(value.GetValue(), axisY.GetCrossesAt());
			float tickY = axisX.GetPosition() == AxisPosition.Top
				? point.Y - horizontalTickLength
				: point.Y + horizontalTickLength;
			PointF tickEnd = new PointF(point.X, tickY);
			DrawLine(tickEnd, point, axisX.GetShapeProperties());
			if (n % HorizontalLabelInterval() == 0)
			{
				DrawLabel(value, false);
			}
		}
	}

	/// <summary>
	/// Mirrors DrawHorizontalTicks: ticks point left for a left axis and right otherwise.
	/// </summary>
	protected override void DrawVerticalTicks()
	{
		PointF pointF = ValueToPoint(axisX.GetCrossesAt(), axisY.GetMinimum());
		PointF pointF2 = ValueToPoint(axisX.GetCrossesAt(), axisY.GetMaximum());
		DrawLine(pointF, pointF2, axisY.GetShapeProperties());
		for (int n = 0; n < axisY.GetMajorValues().Length; n++)
		{
			DataPoint value = axisY.GetMajorValues()[n];
			PointF point = ValueToPoint(axisX.GetCrossesAt(), value.GetValue());
			float tickX = axisY.GetPosition() == AxisPosition.Left
				? point.X - verticalTickLength
				: point.X + verticalTickLength;
			PointF tickEnd = new PointF(tickX, point.Y);
			DrawLine(tickEnd, point, axisY.GetShapeProperties());
			if (n % VerticalLabelInterval() == 0)
			{
				DrawLabel(value, true);
			}
		}
	}

	/// <summary>
	/// The label is anchored at the tick value on its own axis and at the label cross value on the
	/// other axis. Vertical labels are centred on the tick and placed a gap to the left or right of
	/// it; horizontal labels go a gap below or above it and are centred on it unless rotated.
	/// </summary>
	protected override void DrawDataLabel(DataPoint value, bool vertical)
	{
		float x = vertical ? axisX.GetLabelCrossValue() : value.GetValue();
		float y = vertical ? value.GetValue() : axisY.GetLabelCrossValue();
		ChartAxis axis = vertical ? axisY : axisX;
		PointF anchor = ValueToPoint(x, y);
		LabelElement label = value.CreateLabel(context.GetDefaultTextProperties(), axis.GetTextProperties(), axis.GetShapeProperties(), context);
		float top = anchor.Y;
		float left = anchor.X;
		if (vertical)
		{
			top += -VerticalHalfStep() - label.GetBounds().Height / 2f;
			left += axis.IsLabelAtLowSide() ? -(label.GetBounds().Width + labelHorizontalGap) : labelHorizontalGap;
		}
		else
		{
			top += axis.IsLabelAtLowSide() ? labelVerticalGap : -(label.GetBounds().Height + labelVerticalGap);
			if (!ShouldRotateHorizontalLabels())
			{
				left += HorizontalHalfStep() - label.GetBounds().Width / 2f;
			}
			else
			{
				// Rotated low-side labels end at the tick, so the rotation pivot sits at their
				// upper right corner.
				left += axis.IsLabelAtLowSide() ? HorizontalHalfStep() - label.GetBounds().Width : HorizontalHalfStep();
			}
		}
		PointF location = new PointF(left, top);
		// The label shape is moved into place first; any rotation is set on the enclosing group
		// and is applied around a pivot given in those moved coordinates.
		label.GetShape().GetTransform().Translate(location.X, location.Y);
		ShapeGroup group = new ShapeGroup();
		group.Add(label.GetShape());
		if (!vertical && ShouldRotateHorizontalLabels())
		{
			// Low-side labels pivot at their top right corner and so hang down and to the left of
			// the tick; high-side labels pivot at their bottom left corner and rise to the right.
			float pivotX = axis.IsLabelAtLowSide() ? location.X + label.GetBounds().Width : location.X;
			float pivotY = axis.IsLabelAtLowSide() ? location.Y : location.Y + label.GetBounds().Height;
			group.SetTransform(new ShapeTransform());
			group.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
		}
		context.GetShapes().Add(group);
	}

	/// <summary>
	/// Tick spacing shared by count items plus a gap of percent hundredths of one item; with
	/// spacing 90, count 2 and percent 150 each item gets 90 / 3.5, about 25.7.
	/// </summary>
	internal float ComputeScaledExtent(int count, int percent)
	{
		float spacing = isBarDirection ? HorizontalTickSpacing() : VerticalTickSpacing();
		return spacing / (count + percent / 100f);
	}

	/// <summary>
	/// Vertical labels go first because they settle the left and right margins, which the
	/// horizontal overhang depends on; crossing adjustment needs all four margins.
	/// </summary>
	protected override void LayoutAxes()
	{
		LayoutVerticalLabels();
		LayoutHorizontalLabels();
		AdjustMarginsForCrossing();
	}

	/// <summary>
	/// When labels sit beside an axis that crosses inside the range, part of the plot already lies
	/// between the axis and the edge, so the label margin can shrink.
	/// </summary>
	private void AdjustMarginsForCrossing()
	{
		if (axisX.IsLabelNextToAxis())
		{
			if (axisX.IsLabelAtLowSide())
			{
				bottomMargin = AdjustMargin(bottomMargin, bounds.Height, VerticalCrossOffset(), axisY.GetRange(), minVerticalMargin);
			}
			else
			{
				topMargin = AdjustMargin(topMargin, bounds.Height, VerticalCrossRemainder(), axisY.GetRange(), minVerticalMargin);
			}
		}
		if (axisY.IsLabelNextToAxis())
		{
			if (axisY.IsLabelAtLowSide())
			{
				leftMargin = AdjustMargin(leftMargin, bounds.Width, HorizontalCrossOffset(), axisX.GetRange(), GetLabelOverhang(true));
			}
			else
			{
				rightMargin = AdjustMargin(rightMargin, bounds.Width, HorizontalCrossRemainder(), axisX.GetRange(), GetLabelOverhang(false));
			}
		}
		ClampMargins();
	}

	/// <summary>
	/// Also catches overhang values below the minimum that AdjustMargin may return.
	/// </summary>
	private void ClampMargins()
	{
		leftMargin = Math.Max(leftMargin, minHorizontalMargin);
		rightMargin = Math.Max(rightMargin, minHorizontalMargin);
		topMargin = Math.Max(topMargin, minVerticalMargin);
		bottomMargin = Math.Max(bottomMargin, minVerticalMargin);
	}

	/// <summary>
	/// With margin 40 in a size of 400 and the crossing 25 units into a range of 100, the ratios
	/// are 0.1 and 0.25, so the labels fit inside the plot and the minimum is returned. With an
	/// offset of 5 the result is (1 - 0.05) * 40 = 38.
	/// </summary>
	private static float AdjustMargin(float margin, float size, float offset, float range, float minimum)
	{
		float marginRatio = margin / size;
		float offsetRatio = offset / range;
		if (marginRatio <= offsetRatio)
		{
			return minimum;
		}
		return (1f - offsetRatio) * margin;
	}

	/// <summary>
	/// Replaces the top and bottom margins; a deleted or label-free axis keeps the margins it
	/// already has.
	/// </summary>
	private void LayoutHorizontalLabels()
	{
		if (axisX.IsDeleted() || axisX.HasNoLabels())
		{
			return;
		}
		float height = HorizontalLabelHeight() + labelVerticalGap;
		topMargin = axisX.IsLabelAtLowSide() ? minVerticalMargin : height;
		bottomMargin = axisX.IsLabelAtLowSide() ? height : minVerticalMargin;
	}

	private void LayoutVerticalLabels()
	{
		if (!axisY.IsDeleted() && !axisY.HasNoLabels())
		{
			float width = VerticalLabelWidth() + labelHorizontalGap;
			leftMargin = axisY.IsLabelAtLowSide() ? width : minHorizontalMargin;
			rightMargin = axisY.IsLabelAtLowSide() ? minHorizontalMargin : width;
		}
		float left = GetLabelOverhang(true);
		float right = GetLabelOverhang(false);
		// Each pass widens the margins to the overhangs, then measures the overhangs again, and
		// repeats until both margins cover the latest values.
		while (leftMargin < left || rightMargin < right)
		{
			leftMargin = Math.Max(leftMargin, left);
			rightMargin = Math.Max(rightMargin, right);
			left = GetLabelOverhang(true);
			right = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// How far the first or last horizontal label reaches past the left or right plot edge; on a
	/// reversed axis the left edge shows the last value. Rotated labels extend only toward one side
	/// (left for low-side labels, right otherwise), so the other side gets 0. Between categories
	/// the tick sits half a spacing inside the edge, which is subtracted, so the result can be
	/// negative.
	/// </summary>
	private float GetLabelOverhang(bool atStart)
	{
		if (axisX.IsDeleted() || axisX.HasNoLabels())
		{
			return 0f;
		}
		bool fromStart = atStart ? !axisX.IsReversed() : axisX.IsReversed();
		SizeF size = MeasureEdgeLabel(fromStart);
		if (!ShouldRotateHorizontalLabels())
		{
			return axisX.IsBetweenCategories() ? 0f : size.Width / 2f;
		}
		float extent = GetRotatedExtent(size);
		if (axisX.IsLabelAtLowSide() != atStart)
		{
			return 0f;
		}
		return axisX.IsBetweenCategories() ? extent - HorizontalTickSpacing() / 2f : extent;
	}

	/// <summary>
	/// Starting from the chosen end, points whose label kind is None are skipped. If every point is
	/// None, the point at the opposite end is measured.
	/// </summary>
	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		DataPoint[] values = axisX.GetMajorValues();
		int index = fromStart ? 0 : values.Length - 1;
		DataPoint point = values[index];
		if (fromStart)
		{
			while (point.GetLabelKind() == LabelKind.None && index < values.Length)
			{
				point = values[index++];
			}
		}
		else
		{
			while (point.GetLabelKind() == LabelKind.None && index >= 0)
			{
				point = values[index--];
			}
		}
		LabelElement label = point.CreateLabel(context.GetDefaultTextProperties(), axisX.GetTextProperties(), axisX.GetShapeProperties(), context);
		return label.GetBounds().Size;
	}

	/// <summary>
	/// Width and height are separate maxima and may come from different labels; an empty array
	/// gives SizeF.Empty.
	/// </summary>
	private SizeF MeasureLabels(DataPoint[] values, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		for (int n = 0; n < values.Length; n++)
		{
			LabelElement label = values[n].CreateLabel(context.GetDefaultTextProperties(), axis.GetTextProperties(), axis.GetShapeProperties(), context);
			width = Math.Max(width, label.GetBounds().Width);
			height = Math.Max(height, label.GetBounds().Height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Width and height of a rectangle turned 45 degrees, each projected by 1/√2 and summed; a 40
	/// by 10 label gives about 28.3 + 7.1 = 35.4.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		float width = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float height = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return width + height;
	}
}
