/*
 * Maps axis values onto a pixel rectangle for a two-axis chart, sets the plot margins, and draws
 * axis lines, tick marks, gridlines and tick labels onto the render context's canvas. MapPoint is
 * the shared value-to-pixel transform, and every drawing and layout step goes through it.
 * LayoutAll sets margins in a fixed order: y labels, then x labels, then an adjustment for where
 * the axes cross. Label sizes are measured lazily and cached in the two SizeF fields. When x
 * labels are too wide for their spacing, they are drawn rotated by -45 degrees, which changes
 * their height, the margins and how far they overhang the plot edges.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : PlaneRendererBase
{
	/// <summary>
	/// Cached largest width and largest height over the major tick labels. SizeF.Empty means not
	/// yet measured, so a measured size of exactly 0×0 is measured again on each call.
	/// </summary>
	private SizeF xLabelSize;
	private SizeF yLabelSize;

	internal CartesianPlaneRenderer(ChartAxis firstAxis, ChartAxis secondAxis, RenderContext renderContext, RectangleF area, bool autoLayout)
		: base(firstAxis, secondAxis, renderContext, area)
	{
		// Reset before Initialize so that any size lookup made during it measures the labels
		// afresh.
		xLabelSize = SizeF.Empty;
		yLabelSize = SizeF.Empty;
		Initialize(autoLayout);
	}
	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}
	/// <summary>
	/// Pixels per axis unit; for example, a plot height of 200 and a range of 10 give 20 px per
	/// unit.
	/// </summary>
	private float YScale()
	{
		return PlotHeight() / yAxis.Range();
	}
	private float XScale()
	{
		return PlotWidth() / xAxis.Range();
	}
	/// <summary>
	/// Axis units between the crossing value and the end drawn lowest (the minimum, or the maximum
	/// when reversed). For min 0, max 10 and crossing 4, this gives 4, or 6 when reversed.
	/// </summary>
	private float YLowSpan()
	{
		return Math.Abs(yAxis.IsReversed() ? yAxis.Maximum() - yAxis.CrossesAt() : yAxis.CrossesAt() - yAxis.Minimum());
	}
	private float YHighSpan()
	{
		return yAxis.Range() - YLowSpan();
	}
	private float XLowSpan()
	{
		return Math.Abs(xAxis.IsReversed() ? xAxis.Maximum() - xAxis.CrossesAt() : xAxis.CrossesAt() - xAxis.Minimum());
	}
	private float XHighSpan()
	{
		return xAxis.Range() - XLowSpan();
	}
	/// <summary>
	/// The x labels count as overlapping when the widest one exceeds the room between shown labels,
	/// which is spacing times interval. For example, 30 px × 2 gives 60, so a 70 px label overlaps.
	/// </summary>
	private bool LabelsOverlap()
	{
		return MaxXLabelWidth() > XSpacing() * XLabelInterval();
	}
	private float MaxYLabelWidth()
	{
		return YLabelSize().Width;
	}
	private float MaxXLabelWidth()
	{
		return XLabelSize().Width;
	}
	/// <summary>
	/// Overlapping labels are rotated, so their height becomes the diagonal extent rather than the
	/// text height.
	/// </summary>
	private float XLabelHeight()
	{
		return LabelsOverlap() ? RotatedExtent(XLabelSize()) : XLabelSize().Height;
	}
	/// <summary>
	/// Pixel distance between adjacent major ticks; for example, 200 px with 5 ticks gives 50.
	/// </summary>
	private float YSpacing()
	{
		// Fewer than two keep the divisor at one.
		return PlotHeight() / Math.Max(yAxis.MajorTicks().Length - 1, 1);
	}
	private int YLabelInterval()
	{
		return LabelSpacing.ComputeInterval(YSpacing(), yAxis.TextProperties(), context);
	}
	private float XSpacing()
	{
		return PlotWidth() / Math.Max(xAxis.MajorTicks().Length - 1, 1);
	}
	private int XLabelInterval()
	{
		return LabelSpacing.ComputeInterval(XSpacing(), xAxis.TextProperties(), context);
	}
	/// <summary>
	/// When values sit between ticks, points shift by half a spacing so they are centred in their
	/// category.
	/// </summary>
	private float XHalfOffset()
	{
		return xAxis.IsBetweenTicks() ? XSpacing() / 2 : 0;
	}
	private float YHalfOffset()
	{
		return yAxis.IsBetweenTicks() ? YSpacing() / 2 : 0;
	}
	private SizeF XLabelSize()
	{
		if (xLabelSize.IsEmpty)
		{
			xLabelSize = this.MeasureLabels(xAxis.MajorTicks(), xAxis);
		}
		return xLabelSize;
	}
	private SizeF YLabelSize()
	{
		if (yLabelSize.IsEmpty)
		{
			yLabelSize = this.MeasureLabels(yAxis.MajorTicks(), yAxis);
		}
		return yLabelSize;
	}
	public override PointF Origin()
	{
		return this.MapPoint(xAxis.CrossesAt(), yAxis.CrossesAt());
	}
	/// <summary>
	/// Untransposed, first is the y value and second the x value; transposed swaps them. The result
	/// then moves right and up by the half offsets, since screen y grows downward.
	/// </summary>
	public override PointF OffsetPoint(float first, float second)
	{
		float x = (isTransposed ? first : second);
		float y = (isTransposed ? second : first);
		PointF mapped = this.MapPoint(x, y);
		return new PointF(mapped.X + XHalfOffset(), mapped.Y - YHalfOffset());
	}
	/// <summary>
	/// Subtracts the minimum, then scales. Screen y grows downward, so an unreversed y is measured
	/// up from PlotHeight. For min 0, max 10, height 200 and y = 4, top = 200 - 80 = 120, plus
	/// topMargin.
	/// </summary>
	private PointF MapPoint(float x, float y)
	{
		x -= xAxis.Minimum();
		y -= yAxis.Minimum();
		float left = (xAxis.IsReversed() ? PlotWidth() - x * XScale() : x * XScale());
		left += leftMargin;
		float top = (yAxis.IsReversed() ? y * YScale() : PlotHeight() - y * YScale());
		top += topMargin;
		return new PointF(left, top);
	}
	/// <summary>
	/// Draws the vertical x-axis gridlines across the full y range. Minor lines are drawn first, so
	/// major lines land on top of them.
	/// </summary>
	protected override void DrawPrimaryLabels()
	{
		PointF start = this.MapPoint(xAxis.CrossesAt(), yAxis.Minimum());
		PointF end = this.MapPoint(xAxis.CrossesAt(), yAxis.Maximum());
		if (xAxis.MinorGridlines() != null)
		{
			this.DrawGridlineSet(xAxis, start, end, true, false);
		}
		if (xAxis.MajorGridlines() != null)
		{
			this.DrawGridlineSet(xAxis, start, end, true, true);
		}
	}
	protected override void DrawSecondaryLabels()
	{
		PointF start = this.MapPoint(xAxis.Minimum(), yAxis.CrossesAt());
		PointF end = this.MapPoint(xAxis.Maximum(), yAxis.CrossesAt());
		if (yAxis.MinorGridlines() != null)
		{
			this.DrawGridlineSet(yAxis, start, end, false, false);
		}
		if (yAxis.MajorGridlines() != null)
		{
			this.DrawGridlineSet(yAxis, start, end, false, true);
		}
	}
	/// <summary>
	/// Each tick value is mapped for both coordinates, and only the coordinate along this axis is
	/// kept. The other coordinate comes from start or end, so every line spans the full plot.
	/// </summary>
	private void DrawGridlineSet(ChartAxis axis, PointF start, PointF end, bool isHorizontalAxis, bool isMajor)
	{
		TickLabel[] _lines = (isMajor ? axis.MajorTicks() : axis.MinorTicks());
		AxisLineSet border = (isMajor ? axis.MajorGridlines() : axis.MinorGridlines());
		for (int i = 0; i < _lines.Length; i++)
		{
			TickLabel line = _lines[i];
			PointF _val = this.MapPoint(line.Value(), line.Value());
			PointF lineStart = (isHorizontalAxis ? new PointF(_val.X, start.Y) : new PointF(start.X, _val.Y));
			PointF lineEnd = (isHorizontalAxis ? new PointF(_val.X, end.Y) : new PointF(end.X, _val.Y));
			this.DrawGridLine(lineStart, lineEnd, border, isMajor);
		}
	}
	/// <summary>
	/// Draws the x axis line at the y crossing and one tick per major value. Ticks point up for
	/// AxisPosition.Top and down otherwise. Only every XLabelInterval-th tick, counting from index
	/// 0, gets a label.
	/// </summary>
	protected override void DrawGridLines()
	{
		PointF start = this.MapPoint(xAxis.Minimum(), yAxis.CrossesAt());
		PointF end = this.MapPoint(xAxis.Maximum(), yAxis.CrossesAt());
		this.DrawLine(start, end, xAxis.LineProperties());
		for (int i = 0; i < xAxis.MajorTicks().Length; i++)
		{
			TickLabel line = xAxis.MajorTicks()[i];
			PointF _val = this.MapPoint(line.Value(), yAxis.CrossesAt());
			PointF p1 = new PointF(_val.X, (xAxis.Position() == AxisPosition.Top ? _val.Y - xTickLength : _val.Y + xTickLength));
			this.DrawLine(p1, _val, xAxis.LineProperties());
			if (i % XLabelInterval() == 0)
			{
				RenderLabel(line, false);
			}
		}
	}
	/// <summary>
	/// Mirrors the x axis drawing for the y axis: the line at the x crossing, ticks left for
	/// AxisPosition.Left and right otherwise, and every YLabelInterval-th label.
	/// </summary>
	protected override void DrawAxisTicks()
	{
		PointF start = this.MapPoint(xAxis.CrossesAt(), yAxis.Minimum());
		PointF end = this.MapPoint(xAxis.CrossesAt(), yAxis.Maximum());
		this.DrawLine(start, end, yAxis.LineProperties());
		for (int i = 0; i < yAxis.MajorTicks().Length; i++)
		{
			TickLabel line = yAxis.MajorTicks()[i];
			PointF _val = this.MapPoint(xAxis.CrossesAt(), line.Value());
			PointF p1 = new PointF((yAxis.Position() == AxisPosition.Left ? _val.X - yTickLength : _val.X + yTickLength), _val.Y);
			this.DrawLine(p1, _val, yAxis.LineProperties());
			if (i % YLabelInterval() == 0)
			{
				RenderLabel(line, true);
			}
		}
	}
	/// <summary>
	/// The anchor is the tick value on the label's own axis and the other axis's LabelPosition. Y
	/// labels are centred vertically on it and set left of it by width plus gap when at the low
	/// end, or right of it by the gap otherwise. X labels go below by the gap at the low end, or
	/// above by height plus gap otherwise.
	/// </summary>
	protected override void DrawLabel(TickLabel label, bool isVertical)
	{
		float textX = (isVertical ? xAxis.LabelPosition() : label.Value());
		float textY = (isVertical ? label.Value() : yAxis.LabelPosition());
		ChartAxis axis = (isVertical ? yAxis : xAxis);
		PointF position = this.MapPoint(textX, textY);
		LabelElement txtRen = label.CreateElement(context.Fonts(), axis.TextProperties(), axis.LineProperties(), context);
		float top = position.Y;
		float left = position.X;
		if (isVertical)
		{
			top += (-YHalfOffset() - txtRen.Bounds().Height / 2);
			left += (axis.LabelsAtLowEnd() ? -(txtRen.Bounds().Width + yLabelGap) : yLabelGap);
		}
		else
		{
			top += (axis.LabelsAtLowEnd() ? xLabelGap : -(txtRen.Bounds().Height + xLabelGap));
			// When rotated, the label's right edge meets the tick at the low end and its left edge
			// meets it otherwise, so it leans away from the axis. Unrotated labels are centred.
			if (LabelsOverlap())
			{
				left += (axis.LabelsAtLowEnd() ? XHalfOffset() - txtRen.Bounds().Width : XHalfOffset());
			}
			else
			{
				left += XHalfOffset() - txtRen.Bounds().Width / 2;
			}
		}
		PointF _pos = new PointF(left, top);
		txtRen.Shape().Transform().Translate(_pos.X, _pos.Y);
		ShapeGroup group = new ShapeGroup();
		group.Add(txtRen.Shape());
		// Rotation pivots on the corner nearest the tick: top-right at the low end, bottom-left
		// otherwise. It goes on a fresh group transform, so the shape's own translation is kept.
		if (!isVertical && LabelsOverlap())
		{
			float pivotX = (axis.LabelsAtLowEnd() ? _pos.X + txtRen.Bounds().Width : _pos.X);
			float pivotY = (axis.LabelsAtLowEnd() ? _pos.Y : _pos.Y + txtRen.Bounds().Height);
			group.SetTransform(new TransformMatrix());
			group.Transform().Rotate(-45, new PointF(pivotX, pivotY));
		}
		context.Canvas().Add(group);
	}
	/// <summary>
	/// Spacing of the axis chosen by isTransposed, divided by whole + percent/100; for example, 50
	/// / (1 + 0.5) ≈ 33.3.
	/// </summary>
	internal float ScaleByPercent(int whole, int percent)
	{
		return (isTransposed ? XSpacing() : YSpacing()) / (whole + percent / 100f);
	}
	/// <summary>
	/// Order matters, because AdjustMarginsForCrossing reads the margins the two label layouts have
	/// just set.
	/// </summary>
	protected override void LayoutAll()
	{
		LayoutYAxisLabels();
		LayoutXAxisLabels();
		AdjustMarginsForCrossing();
	}
	private void AdjustMarginsForCrossing()
	{
		if (xAxis.LabelsNextToAxis())
		{
			if (xAxis.LabelsAtLowEnd())
			{
				bottomMargin = FitMargin(bottomMargin, bounds.Height, YLowSpan(), yAxis.Range(), minVerticalMargin);
			}
			else
			{
				topMargin = FitMargin(topMargin, bounds.Height, YHighSpan(), yAxis.Range(), minVerticalMargin);
			}
		}
		if (yAxis.LabelsNextToAxis())
		{
			if (yAxis.LabelsAtLowEnd())
			{
				leftMargin = FitMargin(leftMargin, bounds.Width, XLowSpan(), xAxis.Range(), LabelOverhang(true));
			}
			else
			{
				rightMargin = FitMargin(rightMargin, bounds.Width, XHighSpan(), xAxis.Range(), LabelOverhang(false));
			}
		}
		// Fallbacks can be small, so every margin is raised back to its minimum here.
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
	/// Compares the margin's share of the total size with the axis share on the labelled side of
	/// the crossing. With margin 60 of 400 (0.15) and span 1 of 10 (0.1), it returns 0.9 × 60 = 54.
	/// With margin 40 (0.1) and span 2 (0.2), it returns the fallback.
	/// </summary>
	private static float FitMargin(float margin, float size, float span, float range, float fallback)
	{
		float width = margin / size;
		float axisWidth = span / range;
		if (width > axisWidth)
		{
			return (1 - axisWidth) * margin;
		}
		return fallback;
	}
	/// <summary>
	/// Hidden or deleted x labels leave the top and bottom margins unchanged; otherwise the
	/// labelled side reserves label height plus gap.
	/// </summary>
	private void LayoutXAxisLabels()
	{
		if (xAxis.HidesLabels() || xAxis.IsDeleted())
		{
			return;
		}
		float tmpTop = XLabelHeight() + xLabelGap;
		topMargin = (xAxis.LabelsAtLowEnd() ? minVerticalMargin : tmpTop);
		bottomMargin = (xAxis.LabelsAtLowEnd() ? tmpTop : minVerticalMargin);
	}
	private void LayoutYAxisLabels()
	{
		if (!yAxis.IsDeleted() && !yAxis.HidesLabels())
		{
			float tmpLeft = MaxYLabelWidth() + yLabelGap;
			leftMargin = (yAxis.LabelsAtLowEnd() ? tmpLeft : minHorizontalMargin);
			rightMargin = (yAxis.LabelsAtLowEnd() ? minHorizontalMargin : tmpLeft);
		}
		float leftInterval = LabelOverhang(true);
		float rightInterval = LabelOverhang(false);
		// Widens the margins until both cover the x labels' edge overhangs, recomputing the
		// overhangs after each widening.
		while (leftMargin < leftInterval || rightMargin < rightInterval)
		{
			leftMargin = Math.Max(leftMargin, leftInterval);
			rightMargin = Math.Max(rightMargin, rightInterval);
			leftInterval = LabelOverhang(true);
			rightInterval = LabelOverhang(false);
		}
	}
	/// <summary>
	/// How far the first or last x label sticks out past the plot edge. Unrotated labels are
	/// centred, so half the width sticks out, or nothing when values sit between ticks. Rotated
	/// labels stick out only on the side they lean toward, less half a spacing when values sit
	/// between ticks.
	/// </summary>
	private float LabelOverhang(bool leftSide)
	{
		if (xAxis.IsDeleted() || xAxis.HidesLabels())
		{
			return 0;
		}
		bool fromStart = (leftSide ? !xAxis.IsReversed() : xAxis.IsReversed());
		SizeF labelSize = this.EdgeLabelSize(fromStart);
		if (!LabelsOverlap())
		{
			return xAxis.IsBetweenTicks() ? 0 : labelSize.Width / 2;
		}
		float rotatedExtent = RotatedExtent(labelSize);
		if (leftSide != xAxis.LabelsAtLowEnd())
		{
			return 0;
		}
		return xAxis.IsBetweenTicks() ? rotatedExtent - XSpacing() / 2 : rotatedExtent;
	}
	/// <summary>
	/// Starts at the first or last major tick and walks inward while the entry's Kind() is zero,
	/// then measures that label.
	/// </summary>
	private SizeF EdgeLabelSize(bool fromStart)
	{
		TickLabel[] labels = xAxis.MajorTicks();
		int start = (fromStart ? 0 : labels.Length - 1);
		TickLabel line = labels[start];
		if (fromStart)
		{
			while (line.Kind() == 0 && start < labels.Length)
			{
				line = labels[start++];
			}
		}
		else
		{
			while (line.Kind() == 0 && start >= 0)
			{
				line = labels[start--];
			}
		}
		LabelElement height = line.CreateElement(context.Fonts(), xAxis.TextProperties(), xAxis.LineProperties(), context);
		return height.Bounds().Size;
	}
	/// <summary>
	/// Width and height maxima are taken independently, so they may come from different labels.
	/// </summary>
	private SizeF MeasureLabels(TickLabel[] labels, ChartAxis axis)
	{
		float width = 0;
		float height = 0;
		for (int i = 0; i < labels.Length; i++)
		{
			LabelElement txt = labels[i].CreateElement(context.Fonts(), axis.TextProperties(), axis.LineProperties(), context);
			width = Math.Max(width, txt.Bounds().Width);
			height = Math.Max(height, txt.Bounds().Height);
		}
		return new SizeF(width, height);
	}
	/// <summary>
	/// At 45 degrees, each side projects side/√2 onto an axis. For 60×10, this gives 42.4 + 7.1 ≈
	/// 49.5.
	/// </summary>
	private static float RotatedExtent(SizeF size)
	{
		float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2);
		float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2);
		return widthPart + heightPart;
	}
}
