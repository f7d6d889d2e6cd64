/*
 * Maps chart values to page coordinates on a rectangular two-axis plane and draws that plane's
 * grid lines, axis lines, tick marks and tick labels. Layout sizes the four margins from measured
 * labels, may choose a -45 or -90 degree rotation for horizontal labels, and sets LabelWrapWidth.
 * The drawing methods then depend on those margins through ScalePoint, the one value-to-point
 * conversion that TransformPoint, grid drawing, tick drawing and label placement all go through.
 * When categories run vertically, TransformPoint swaps the incoming x and y so series values still
 * land on the correct axes.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// The margins, LabelWrapWidth, LabelLayout and CachedVerticalLabelSize are written by Layout and
/// its helpers and read later when lines and labels are placed, so changing the layout steps also
/// moves every drawn element.
/// </summary>
internal class CartesianPlaneRenderer : ChartPlaneRenderer
{
	#region Methods
	/// <summary>
	/// Returns the page point where the two axes cross, using each scale's cross value rather than
	/// its minimum.
	/// </summary>
	public override PointF MinCorner()
	{
		return this.ScalePoint(HorizontalAxis.GetScale().GetCrossValue(), VerticalAxis.GetScale().GetCrossValue());
	}

	/// <summary>
	/// When categories are not horizontal, x and y are swapped before scaling. After scaling, the
	/// point moves right and up by half a step on any axis that places values between categories,
	/// so it sits at the centre of its category.
	/// </summary>
	public override PointF TransformPoint(float x, float y)
	{
		float horizontalValue;
		float verticalValue;

		PointF point;

		if (IsCategoryHorizontal)
		{
			horizontalValue = x;
			verticalValue = y;
		}
		else
		{
			horizontalValue = y;
			verticalValue = x;
		}

		point = this.ScalePoint(horizontalValue, verticalValue);
		return new PointF(point.X + GetHorizontalShift(), point.Y - GetVerticalShift());
	}

	/// <summary>
	/// The value's distance from the scale minimum is multiplied by the units-per-value size and
	/// the margin is added. Example: scale 0..10 and plot width 200 give 20 per unit, so x=2 maps
	/// to 40 + LeftMargin, or to 200 - 40 = 160 + LeftMargin when the axis is reversed.
	/// </summary>
	protected PointF ScalePoint(float x, float y)
	{
		float translateX;
		float translateY;

		x -= HorizontalAxis.GetScale().GetMinimum();
		y -= VerticalAxis.GetScale().GetMinimum();

		translateX = HorizontalAxis.IsReversed() ? GetPlotWidth() - x * GetHorizontalUnitSize() : x * GetHorizontalUnitSize();
		translateX += LeftMargin;
		// Page y grows downward, so a normal vertical axis subtracts from the plot height and a
		// reversed one does not.
		translateY = VerticalAxis.IsReversed() ? y * GetVerticalUnitSize() : GetPlotHeight() - y * GetVerticalUnitSize();
		translateY += TopMargin;

		return new PointF(translateX, translateY);
	}

	/// <summary>
	/// Draws the grid lines that belong to the horizontal axis. Each line runs the full vertical
	/// range at the tick's x position. Minor lines are emitted before major lines.
	/// </summary>
	protected override void DrawSeries()
	{
		PointF start;
		PointF end;

		start = ScalePoint(HorizontalAxis.GetScale().GetCrossValue(), VerticalAxis.GetScale().GetMinimum());
		end = ScalePoint(HorizontalAxis.GetScale().GetCrossValue(), VerticalAxis.GetScale().GetMaximum());
		if (HorizontalAxis.GetMinorGridLines() != null)
		{
			DrawSegment(HorizontalAxis, start, end, true, false);
		}
		if (HorizontalAxis.GetMajorGridLines() != null)
		{
			DrawSegment(HorizontalAxis, start, end, true, true);
		}
	}

	/// <summary>
	/// Draws the grid lines that belong to the vertical axis. Each line runs the full horizontal
	/// range at the tick's y position.
	/// </summary>
	protected override void DrawSecondarySeries()
	{
		PointF start;
		PointF end;

		start = ScalePoint(HorizontalAxis.GetScale().GetMinimum(), VerticalAxis.GetScale().GetCrossValue());
		end = ScalePoint(HorizontalAxis.GetScale().GetMaximum(), VerticalAxis.GetScale().GetCrossValue());
		if (VerticalAxis.GetMinorGridLines() != null)
		{
			DrawSegment(VerticalAxis, start, end, false, false);
		}
		if (VerticalAxis.GetMajorGridLines() != null)
		{
			DrawSegment(VerticalAxis, start, end, false, true);
		}
	}

	/// <summary>
	/// Both ScalePoint arguments receive the tick value, and only the coordinate that matches the
	/// orientation is kept. The other coordinate comes from start and end, so every grid line spans
	/// the same extent.
	/// </summary>
	protected virtual void DrawSegment(AxisModel axis, PointF start, PointF end, bool horizontal, bool major)
	{
		ChartSegment[] ticks;
		RenderContext lineFormat;
		ChartSegment tick;
		PointF location;
		PointF lineStart;
		PointF lineEnd;
		int i;

		// Major or minor ticks and their matching line format are chosen together, so the two
		// never mismatch.
		ticks = major ? axis.GetScale().GetMajorTicks() : axis.GetScale().GetMinorTicks();
		lineFormat = major ? axis.GetMajorGridLines() : axis.GetMinorGridLines();

		for (i = 0; i < ticks.Length; i++)
		{
			tick = ticks[i];
			location = ScalePoint(tick.GetValue(), tick.GetValue());
			lineStart = horizontal ? new PointF(location.X, start.Y) : new PointF(start.X, location.Y);
			lineEnd = horizontal ? new PointF(location.X, end.Y) : new PointF(end.X, location.Y);
			DrawGridLine(lineStart, lineEnd, lineFormat, major);
		}
	}

	/// <summary>
	/// Draws the horizontal axis line at the vertical cross value, then draws its visible major
	/// tick marks and labels. Everything is grouped into the returned tick set between BeginGroup
	/// and EndGroup.
	/// </summary>
	protected override AxisTickSet BuildAxisTicks()
	{
		ChartSegment tick;
		PointF location;
		float startTL;
		float endTL;
		TickMark tickMark;
		PointF axisStartPoint;
		PointF axisEndPoint;
		AxisTickSet tickSet;
		int i;

		axisStartPoint = ScalePoint(HorizontalAxis.GetScale().GetMinimum(), VerticalAxis.GetScale().GetCrossValue());
		axisEndPoint = ScalePoint(HorizontalAxis.GetScale().GetMaximum(), VerticalAxis.GetScale().GetCrossValue());
		tickSet = new AxisTickSet();
		Canvas.BeginGroup(tickSet);
		DrawLine(axisStartPoint, axisEndPoint, HorizontalAxis.GetLineFormat());

		for (i = 0; i < HorizontalAxis.GetScale().GetMajorTicks().Length; i++)
		{
			tick = HorizontalAxis.GetScale().GetMajorTicks()[i];
			if (!tick.IsVisible())
			{
				continue;
			}
			location = ScalePoint(tick.GetValue(), VerticalAxis.GetScale().GetCrossValue());

			if (HorizontalAxis.GetMajorTickMark() != TickMark.None)
			{
				startTL = location.Y;
				endTL = location.Y;
				tickMark = HorizontalAxis.GetMajorTickMark();
				// Tick lengths are added in page y, which grows downward. Cross extends to both
				// sides. Inside and Outside extend one side only, and the axis position decides
				// which side.
				switch (tickMark)
				{
					case TickMark.Cross:
						startTL += HorizontalAxis.GetTickLength();
						endTL -= HorizontalAxis.GetTickLength();
						break;
					case TickMark.Inside:
						startTL += HorizontalAxis.GetPosition() == AxisPosition.Top ? HorizontalAxis.GetTickLength() : -HorizontalAxis.GetTickLength();
						break;
					case TickMark.Outside:
						startTL += HorizontalAxis.GetPosition() == AxisPosition.Bottom ? HorizontalAxis.GetTickLength() : -HorizontalAxis.GetTickLength();
						break;
				}

				// A tick mark skip of 0 draws every mark. Otherwise only indices divisible by the
				// skip are drawn, and index 0 is always drawn.
				if (i == 0 || HorizontalAxis.GetTickMarkSkip() == 0 || i % HorizontalAxis.GetTickMarkSkip() == 0)
				{
					DrawLine(new PointF(location.X, startTL), new PointF(location.X, endTL), HorizontalAxis.GetLineFormat());
				}
			}

			// When multi-level category labels exist on a horizontal category axis,
			// LayoutAxisTitle draws them, so per-tick labels are left out here.
			if (LabelLayout != null && IsCategoryHorizontal)
			{
				continue;
			}
			if (i % GetHorizontalLabelInterval() == 0)
			{
				AddTickLabel(tick, false);
			}
		}
		Canvas.EndGroup();
		return tickSet;
	}

	/// <summary>
	/// Works like BuildAxisTicks for the vertical axis, with the axis line at the horizontal cross
	/// value and tick lengths added in page x. This path has no tick mark skip.
	/// </summary>
	protected override AxisTickSet BuildOppositeAxisTicks()
	{
		ChartSegment tick;
		PointF location;
		float startTL;
		float endTL;
		TickMark tickMark;
		PointF axisStartPoint;
		PointF axisEndPoint;
		AxisTickSet tickSet;
		int i;

		axisStartPoint = ScalePoint(HorizontalAxis.GetScale().GetCrossValue(), VerticalAxis.GetScale().GetMinimum());
		axisEndPoint = ScalePoint(HorizontalAxis.GetScale().GetCrossValue(), VerticalAxis.GetScale().GetMaximum());
		tickSet = new AxisTickSet();
		Canvas.BeginGroup(tickSet);
		DrawLine(axisStartPoint, axisEndPoint, VerticalAxis.GetLineFormat());

		for (i = 0; i < VerticalAxis.GetScale().GetMajorTicks().Length; i++)
		{
			tick = VerticalAxis.GetScale().GetMajorTicks()[i];
			if (!tick.IsVisible())
			{
				continue;
			}
			location = ScalePoint(HorizontalAxis.GetScale().GetCrossValue(), tick.GetValue());

			if (VerticalAxis.GetMajorTickMark() != TickMark.None)
			{
				startTL = location.X;
				endTL = location.X;
				tickMark = VerticalAxis.GetMajorTickMark();
				switch (tickMark)
				{
					case TickMark.Cross:
						startTL += VerticalAxis.GetTickLength();
						endTL -= VerticalAxis.GetTickLength();
						break;
					case TickMark.Inside:
						// Positive lengths point right, so Inside ticks on a left-positioned axis
						// point into the plot.
						startTL += VerticalAxis.GetPosition() == AxisPosition.Left ? VerticalAxis.GetTickLength() : -VerticalAxis.GetTickLength();
						break;
					case TickMark.Outside:
						startTL += VerticalAxis.GetPosition() == AxisPosition.Right ? VerticalAxis.GetTickLength() : -VerticalAxis.GetTickLength();
						break;
				}

				DrawLine(new PointF(startTL, location.Y), new PointF(endTL, location.Y), VerticalAxis.GetLineFormat());
			}

			if (i % GetVerticalLabelInterval() == 0)
			{
				AddTickLabel(tick, true);
			}
		}
		Canvas.EndGroup();
		return tickSet;
	}

	/// <summary>
	/// Anchors the label at the tick value on its own axis and at the other scale's label anchor
	/// value. It builds the label with the width limit for that orientation, moves the label's
	/// shape to the computed position and adds it to the canvas.
	/// </summary>
	protected override void LayoutLabel(ChartSegment tick, bool vertical)
	{
		float x;
		float y;
		float maxWidth;
		AxisModel axis;
		PointF anchor;
		PointF position;
		LabelBox label;

		x = vertical ? HorizontalAxis.GetScale().GetLabelAnchor() : tick.GetValue();
		y = vertical ? tick.GetValue() : VerticalAxis.GetScale().GetLabelAnchor();
		axis = vertical ? VerticalAxis : HorizontalAxis;
		anchor = this.ScalePoint(x, y);
		maxWidth = vertical ? GetLabelWidthLimit() : LabelWrapWidth;
		label = tick.CreateLabel(maxWidth, axis.GetTextFormat(), axis.GetLineFormat(), Canvas);

		position = vertical ? GetVerticalLabelPosition(axis, label, anchor) : GetHorizontalLabelPosition(axis, label, anchor);
		label.GetShape().GetTransform().Translate(position.X, position.Y);
		Canvas.GetShapes().Add((ElementShape)label.GetShape());
	}

	/// <summary>
	/// Places the multi-level category labels built by LayoutCategoryLabels, or does nothing when
	/// there are none. With automatic layout they sit at the bottom of the plot bounds by their own
	/// height. With manual layout they sit above the bottom margin.
	/// </summary>
	protected override void LayoutAxisTitle()
	{
		float left;
		float right;
		float offsetX;
		float offsetY;
		AxisTickSet labels;

		if (LabelLayout == null)
		{
			return;
		}

		left = IsCategoryHorizontal ? LeftMargin : 0f;
		right = IsCategoryHorizontal ? RightMargin : 0f;
		labels = LabelLayout.Render(left, right);

		if (HasManualLayout)
		{
			offsetY = PlotBounds.Height - BottomMargin;
		}
		else
		{
			offsetY = PlotBounds.Height - LabelLayout.GetHeight();
		}
		offsetX = LeftMargin - LabelLayout.GetWidth();
		// With automatic layout and vertical categories, the label block starts at the left edge,
		// ignoring LeftMargin.
		if (!HasManualLayout && !IsCategoryHorizontal)
		{
			offsetX = 0f;
		}

		labels.SetPaintStyle(new IPaintStyle());
		labels.GetTransform().Translate(offsetX, offsetY);
		Canvas.GetShapes().Add((ElementShape)labels);
	}

	/// <summary>
	/// Centres the label vertically on the anchor, lifted by the between-categories shift. Labels
	/// on the low side go to the anchor's left by their width plus the label offset. Other labels
	/// go to its right by the offset.
	/// </summary>
	private PointF GetVerticalLabelPosition(AxisModel axis, LabelBox label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		float offset;

		y += -GetVerticalShift() - label.GetBounds().Height / 2f;
		if (!axis.HasLabelsAtLowSide())
		{
			offset = VerticalAxis.GetLabelOffset();
		}
		else
		{
			offset = -(label.GetBounds().Width + VerticalAxis.GetLabelOffset());
		}
		x += offset;
		return new PointF(x, y);
	}

	/// <summary>
	/// Puts the label below the anchor on the low side and above it otherwise, then aligns it
	/// horizontally by rotation angle. Labels that are unrotated or turned to 90 degrees or more
	/// are centred. Labels at an angle strictly between -90 and 90 degrees are left- or
	/// right-aligned depending on the sign and the side.
	/// </summary>
	private PointF GetHorizontalLabelPosition(AxisModel axis, LabelBox label, PointF anchor)
	{
		float x;
		float y;
		double angle;
		double radians;
		float lineHeight;
		float rotationOffset;
		RectangleF bounds;

		x = anchor.X;
		y = anchor.Y;
		bounds = label.GetBounds();

		if (!axis.HasLabelsAtLowSide())
		{
			y += -(bounds.Height + HorizontalAxis.GetLabelOffset());
		}
		else
		{
			y += HorizontalAxis.GetLabelOffset();
		}

		angle = HorizontalAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees();
		radians = HorizontalAxis.GetTextFormat().GetBodyProperties().GetRotation().GetRadians();
		lineHeight = ChartMath.MeasureLineHeight(HorizontalAxis.GetTextFormat(), Canvas, false);
		// Half a line height times the sine of the angle shifts a tilted label sideways. Example:
		// a 12-unit line at -45 degrees gives 6 * sin(-45°), about -4.24.
		rotationOffset = (float)(lineHeight / 2f * Math.Sin(radians));

		if (angle > 0d && angle < 90d)
		{
			if (!axis.HasLabelsAtLowSide())
			{
				x += GetHorizontalShift() - bounds.Width + rotationOffset;
			}
			else
			{
				x += GetHorizontalShift() + rotationOffset;
			}
		}
		else if (angle < 0d && angle > -90d)
		{
			if (!axis.HasLabelsAtLowSide())
			{
				x += GetHorizontalShift() + rotationOffset;
			}
			else
			{
				x += GetHorizontalShift() - bounds.Width + rotationOffset;
			}
		}
		else
		{
			x += GetHorizontalShift() - bounds.Width / 2f;
		}
		return new PointF(x, y);
	}

	/// <summary>
	/// Splits one category step among the series. Gap width and overlap are percentages. Example:
	/// step 60, 3 series, gap 150 and overlap 0 give 60 / 4.5 ≈ 13.3. An overlap of 100 gives 60 /
	/// 2.5 = 24.
	/// </summary>
	internal float ComputeSpacing(int seriesCount, int gapWidth, int overlap)
	{
		float step;

		step = IsCategoryHorizontal ? GetAxisStep() : GetVerticalTickSpacing();
		return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
	}

	/// <summary>
	/// The order matters. Vertical labels set the left and right margins, horizontal labels then
	/// set top and bottom and may widen the sides, multi-level categories adjust both, crossing
	/// fits shrink margins the plot already covers, and minimums are applied last.
	/// </summary>
	protected override void Layout()
	{
		ComputeAxisBounds();
		ComputeTitleSpacing();
		LayoutCategoryLabels();
		FitMarginsToCrossing();
		EnsureMinimumMargins();
	}

	/// <summary>
	/// When labels sit next to an axis that crosses inside the plot, part of the plot between the
	/// edge and the crossing can hold those labels. In that case the margin on that side is reduced
	/// by FitMargin.
	/// </summary>
	private void FitMarginsToCrossing()
	{
		if (HorizontalAxis.HasLabelsNextToAxis())
		{
			if (HorizontalAxis.HasLabelsAtLowSide())
			{
				BottomMargin = FitMargin(BottomMargin, PlotBounds.Height, GetVerticalCrossOffset(), VerticalAxis.GetScale().GetSpan(), GetMinVerticalMargin());
			}
			else
			{
				TopMargin = FitMargin(TopMargin, PlotBounds.Height, GetVerticalCrossRemainder(), VerticalAxis.GetScale().GetSpan(), GetMinVerticalMargin());
			}
		}
		if (VerticalAxis.HasLabelsNextToAxis())
		{
			if (VerticalAxis.HasLabelsAtLowSide())
			{
				LeftMargin = FitMargin(LeftMargin, PlotBounds.Width, GetHorizontalCrossOffset(), HorizontalAxis.GetScale().GetSpan(), GetHorizontalOverhang(true));
			}
			else
			{
				RightMargin = FitMargin(RightMargin, PlotBounds.Width, GetHorizontalCrossRemainder(), HorizontalAxis.GetScale().GetSpan(), GetHorizontalOverhang(false));
			}
		}
	}

	private void EnsureMinimumMargins()
	{
		EnsureHorizontalMargins();
		EnsureVerticalMargins();
	}

	private void EnsureHorizontalMargins()
	{
		LeftMargin = Math.Max(LeftMargin, GetMinHorizontalMargin());
		RightMargin = Math.Max(RightMargin, GetMinHorizontalMargin());
	}

	private void EnsureVerticalMargins()
	{
		TopMargin = Math.Max(TopMargin, GetMinVerticalMargin());
		BottomMargin = Math.Max(BottomMargin, GetMinVerticalMargin());
	}

	/// <summary>
	/// Compares the margin's share of the total length with the plot share between the edge and the
	/// crossing. Example: margin 40 of 400 is 0.1. A part of 2 over a range of 10 is 0.2, so the
	/// minimum is returned. A part of 0.5 (0.05) returns 0.95 * 40 = 38.
	/// </summary>
	private static float FitMargin(float margin, float total, float part, float range, float minimum)
	{
		float marginRatio = margin / total;
		float partRatio = part / range;
		if (marginRatio <= partRatio)
		{
			return minimum;
		}
		return (1f - partRatio) * margin;
	}

	/// <summary>
	/// The widest vertical label plus the label offset goes on the side where the labels are, and
	/// the minimum goes on the other side. If the axis is deleted or its labels are hidden, the
	/// margins are only raised to the minimum.
	/// </summary>
	protected virtual void ComputeAxisBounds()
	{
		float labelWidth;

		if (!VerticalAxis.IsDeleted() && !VerticalAxis.IsLabelsHidden())
		{
			labelWidth = GetVerticalLabelWidth() + VerticalAxis.GetLabelOffset();
			LeftMargin = VerticalAxis.HasLabelsAtLowSide() ? labelWidth : GetMinHorizontalMargin();
			RightMargin = VerticalAxis.HasLabelsAtLowSide() ? GetMinHorizontalMargin() : labelWidth;
		}
		EnsureHorizontalMargins();
	}

	/// <summary>
	/// Sets top and bottom from the tallest horizontal label, measured after ComputeLabelRotation
	/// has fixed the rotation and wrap width. Returns without touching them when the axis is
	/// deleted or its labels are hidden.
	/// </summary>
	protected virtual void ComputeTitleSpacing()
	{
		SizeF size;
		float labelHeight;

		if (HorizontalAxis.IsDeleted() || HorizontalAxis.IsLabelsHidden())
		{
			return;
		}

		ComputeLabelRotation();
		size = this.MeasureHorizontalLabels(LabelWrapWidth);
		labelHeight = size.Height + HorizontalAxis.GetLabelOffset();
		TopMargin = HorizontalAxis.HasLabelsAtLowSide() ? GetMinVerticalMargin() : labelHeight;
		BottomMargin = HorizontalAxis.HasLabelsAtLowSide() ? labelHeight : GetMinVerticalMargin();
	}

	/// <summary>
	/// Builds the multi-level category label layout only when category levels exist. For horizontal
	/// categories, the bottom margin is replaced by the layout height and the top is reset to the
	/// minimum. For vertical categories, the bottom margin grows by that height plus the label
	/// offset.
	/// </summary>
	private void LayoutCategoryLabels()
	{
		AxisModel axis;
		float left;
		float right;

		if (Chart.GetCategories().GetLevels() == null)
		{
			return;
		}

		axis = IsCategoryHorizontal ? HorizontalAxis : VerticalAxis;
		LabelLayout = new AxisLabelLayout(Chart.GetCategories(), axis, Canvas, PlotBounds, HasManualLayout);
		if (IsCategoryHorizontal)
		{
			LeftMargin = Math.Max(LeftMargin, LabelLayout.GetWidth());
		}

		left = IsCategoryHorizontal ? LeftMargin : 0f;
		right = IsCategoryHorizontal ? RightMargin : 0f;
		LabelLayout.Arrange(left, right);

		if (IsCategoryHorizontal)
		{
			TopMargin = GetMinVerticalMargin();
			BottomMargin = LabelLayout.GetHeight();
			return;
		}
		BottomMargin += LabelLayout.GetHeight() + HorizontalAxis.GetLabelOffset();
	}

	/// <summary>
	/// Applies only to automatic rotation. It tries unwrapped labels, then labels wrapped to one
	/// category slot, then a -45 degree rotation, and finally -90 degrees if a line still does not
	/// fit the slot. Any rotation is written into the axis's text format, so every later
	/// measurement and GetHorizontalLabelPosition use it.
	/// </summary>
	private void ComputeLabelRotation()
	{
		float slot;
		SizeF size;
		SizeF wrappedSize;
		SizeF pageSize;
		float space;
		float diagonal;
		float left;
		float right;
		float lineHeight;

		LabelWrapWidth = GetPlotWidth();
		// A fixed rotation is kept as set, and labels may wrap at the shorter plot side.
		if (!ColorMath.IsAutoAngle(HorizontalAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees()))
		{
			LabelWrapWidth = Math.Min(GetPlotWidth(), GetPlotHeight());
			return;
		}

		slot = GetCategoryLabelSlot();
		size = this.MeasureHorizontalLabels(LabelWrapWidth);
		if (size.Width <= slot)
		{
			GrowHorizontalMargins();
			return;
		}

		LabelWrapWidth = slot;
		wrappedSize = this.MeasureHorizontalLabels(LabelWrapWidth);
		if (wrappedSize.Width <= slot)
		{
			GrowHorizontalMargins();
			return;
		}

		// Wrapping did not help, so the full plot width is used as the wrap width for the rotated
		// labels.
		LabelWrapWidth = GetPlotWidth();
		if (HasManualLayout)
		{
			if (HorizontalAxis.HasLabelsAtLowSide())
			{
				pageSize = Canvas.GetPageSize();
				space = pageSize.Height - PlotBounds.Bottom;
			}
			else
			{
				space = PlotBounds.Top;
			}
			// A label of width w turned 45 degrees needs about w / √2 of vertical room. With
			// manual layout, rotation is skipped when the space outside the plot on the label side
			// is smaller than that.
			diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
			if (space < diagonal)
			{
				return;
			}
		}

		if (size.Width >= slot)
		{
			HorizontalAxis.GetTextFormat().GetBodyProperties().SetRotation(new RotationTransform(AngleConverter.FromDegrees(-45d)));
		}

		left = LeftMargin;
		right = RightMargin;
		GrowHorizontalMargins();
		slot = GetCategoryLabelSlot();
		lineHeight = ChartMath.MeasureLineHeight(HorizontalAxis.GetTextFormat(), Canvas, false);
		// At -90 degrees labels no longer overhang sideways as at -45, so the margins are restored
		// to their values from before the growth.
		if (lineHeight >= slot)
		{
			HorizontalAxis.GetTextFormat().GetBodyProperties().SetRotation(new RotationTransform(AngleConverter.FromDegrees(-90d)));
			LeftMargin = left;
			RightMargin = right;
		}
	}

	/// <summary>
	/// Repeats until both margins cover the latest measured overhangs, because the overhang depends
	/// on GetAxisStep and label size, which can change once a margin widens. Margins only grow
	/// here.
	/// </summary>
	private void GrowHorizontalMargins()
	{
		float left;
		float right;

		left = GetHorizontalOverhang(true);
		right = GetHorizontalOverhang(false);
		while (LeftMargin < left || RightMargin < right)
		{
			LeftMargin = Math.Max(LeftMargin, left);
			RightMargin = Math.Max(RightMargin, right);
			left = GetHorizontalOverhang(true);
			right = GetHorizontalOverhang(false);
		}
	}

	/// <summary>
	/// Divides the width by the number of label positions. Example: 12 points with a label interval
	/// of 3 give round(4) = 4 slots. An interval of 1 with 5 points gives 4 gaps.
	/// </summary>
	private float GetCategoryLabelSlot()
	{
		int count;

		if (GetHorizontalLabelInterval() > 1)
		{
			count = (int)Math.Round((double)HorizontalAxis.GetScale().GetPointCount() / (double)GetHorizontalLabelInterval());
		}
		else
		{
			count = HorizontalAxis.GetScale().GetPointCount() - 1;
		}

		if (HasManualLayout)
		{
			return PlotBounds.Width / count;
		}
		return GetPlotWidth() / count;
	}

	/// <summary>
	/// Takes the largest width and the largest height separately over every major tick, including
	/// invisible ones, so the result may match no single label.
	/// </summary>
	private SizeF MeasureHorizontalLabels(float maxWidth)
	{
		float width = 0f, height = 0f;
		ChartSegment[] ticks;
		LabelBox label;
		int i;

		ticks = HorizontalAxis.GetScale().GetMajorTicks();
		for (i = 0; i < ticks.Length; i++)
		{
			label = ticks[i].CreateLabel(maxWidth, HorizontalAxis.GetTextFormat(), HorizontalAxis.GetLineFormat(), Canvas);
			width = Math.Max(label.GetBounds().Width, width);
			height = Math.Max(label.GetBounds().Height, height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Returns how far the first or last label sticks out past the plot edge. On a reversed axis
	/// the left edge holds the last tick. Tilted labels overhang on one side only. Between
	/// categories the label sits half a step in from the edge, so that half step is subtracted, and
	/// an unrotated label then needs nothing.
	/// </summary>
	private float GetHorizontalOverhang(bool atLeft)
	{
		bool fromStart;
		SizeF size;
		double angle;

		if (HorizontalAxis.IsDeleted() || HorizontalAxis.IsLabelsHidden())
		{
			return 0f;
		}

		fromStart = atLeft ? !HorizontalAxis.IsReversed() : HorizontalAxis.IsReversed();
		size = this.MeasureEdgeLabel(fromStart);
		angle = HorizontalAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees();

		if (angle > 0d && angle < 90d)
		{
			if (HorizontalAxis.HasLabelsAtLowSide() == atLeft)
			{
				return 0f;
			}
			return HorizontalAxis.IsBetweenCategories() ? size.Width - GetAxisStep() / 2f : size.Width;
		}
		else if (angle < 0d && angle > -90d)
		{
			if (HorizontalAxis.HasLabelsAtLowSide() != atLeft)
			{
				return 0f;
			}
			return HorizontalAxis.IsBetweenCategories() ? size.Width - GetAxisStep() / 2f : size.Width;
		}

		if (HorizontalAxis.IsBetweenCategories())
		{
			return 0f;
		}
		return size.Width / 2f;
	}

	/// <summary>
	/// Starts at the chosen end tick and keeps stepping inward while the tick in hand has kind
	/// Normal. It measures the tick it stops at using the current LabelWrapWidth.
	/// </summary>
	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		int index;
		ChartSegment[] ticks;
		ChartSegment tick;
		LabelBox label;

		ticks = HorizontalAxis.GetScale().GetMajorTicks();
		index = fromStart ? 0 : ticks.Length - 1;
		tick = ticks[index];

		if (fromStart)
		{
			while (tick.GetKind() == ChartSegmentKind.Normal && index < ticks.Length)
			{
				tick = ticks[index++];
			}
		}
		else
		{
			while (tick.GetKind() == ChartSegmentKind.Normal && index >= 0)
			{
				tick = ticks[index--];
			}
		}

		label = tick.CreateLabel(LabelWrapWidth, HorizontalAxis.GetTextFormat(), HorizontalAxis.GetLineFormat(), Canvas);
		return label.GetBounds().Size;
	}

	/// <summary>
	/// Like MeasureHorizontalLabels, but wraps at the vertical label width limit and works for any
	/// given axis.
	/// </summary>
	private SizeF MeasureLabels(ChartSegment[] ticks, AxisModel axis)
	{
		float x = 0f, y = 0f;
		int i;
		LabelBox label;

		for (i = 0; i < ticks.Length; i++)
		{
			label = ticks[i].CreateLabel(GetLabelWidthLimit(), axis.GetTextFormat(), axis.GetLineFormat(), Canvas);
			x = Math.Max(x, label.GetBounds().Width);
			y = Math.Max(y, label.GetBounds().Height);
		}
		return new SizeF(x, y);
	}
	#endregion

	#region Properties
	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	/// <summary>
	/// With automatic layout the canvas limit applies. With manual layout it is the free page space
	/// on the labels' side: left of the plot plus the minimum margin, or right of the plot to the
	/// page edge.
	/// </summary>
	private float GetLabelWidthLimit()
	{
		SizeF pageSize;

		if (!HasManualLayout)
		{
			return Canvas.GetMaxLabelWidth();
		}
		if (VerticalAxis.HasLabelsAtLowSide())
		{
			return PlotBounds.Left + GetMinHorizontalMargin();
		}
		pageSize = Canvas.GetPageSize();
		return pageSize.Width - PlotBounds.Right;
	}

	/// <summary>
	/// Page units per value unit on the vertical axis. ScalePoint multiplies value offsets by this.
	/// </summary>
	private float GetVerticalUnitSize()
	{
		return GetPlotHeight() / VerticalAxis.GetScale().GetSpan();
	}

	private float GetHorizontalUnitSize()
	{
		return GetPlotWidth() / HorizontalAxis.GetScale().GetSpan();
	}

	/// <summary>
	/// Distance in value units from the plot edge where the axis begins to the crossing. That edge
	/// is the maximum on a reversed axis and the minimum otherwise.
	/// </summary>
	private float GetVerticalCrossOffset()
	{
		float distance;

		if (VerticalAxis.IsReversed())
		{
			distance = VerticalAxis.GetScale().GetMaximum() - VerticalAxis.GetScale().GetCrossValue();
		}
		else
		{
			distance = VerticalAxis.GetScale().GetCrossValue() - VerticalAxis.GetScale().GetMinimum();
		}
		return Math.Abs(distance);
	}

	/// <summary>
	/// Distance in value units from the crossing to the opposite edge of the vertical scale.
	/// </summary>
	private float GetVerticalCrossRemainder()
	{
		return VerticalAxis.GetScale().GetSpan() - GetVerticalCrossOffset();
	}

	private float GetHorizontalCrossOffset()
	{
		float distance;

		if (HorizontalAxis.IsReversed())
		{
			distance = HorizontalAxis.GetScale().GetMaximum() - HorizontalAxis.GetScale().GetCrossValue();
		}
		else
		{
			distance = HorizontalAxis.GetScale().GetCrossValue() - HorizontalAxis.GetScale().GetMinimum();
		}
		return Math.Abs(distance);
	}

	private float GetHorizontalCrossRemainder()
	{
		return HorizontalAxis.GetScale().GetSpan() - GetHorizontalCrossOffset();
	}

	private float GetVerticalLabelWidth()
	{
		return this.GetVerticalLabelSize().Width;
	}

	/// <summary>
	/// Page height between adjacent major ticks. The divisor is at least 1, so a single tick gives
	/// the full height.
	/// </summary>
	private float GetVerticalTickSpacing()
	{
		return GetPlotHeight() / Math.Max(VerticalAxis.GetScale().GetMajorTicks().Length - 1, 1);
	}

	private float GetVerticalPointSpacing()
	{
		return GetPlotHeight() / (VerticalAxis.GetScale().GetPointCount() - 1);
	}

	private int GetVerticalLabelInterval()
	{
		return ChartMath.GetLabelInterval(GetVerticalPointSpacing(), VerticalAxis.GetTextFormat(), Canvas);
	}

	protected float GetAxisStep()
	{
		return GetPlotWidth() / Math.Max(HorizontalAxis.GetScale().GetMajorTicks().Length - 1, 1);
	}

	private float GetHorizontalPointSpacing()
	{
		return GetPlotWidth() / (HorizontalAxis.GetScale().GetPointCount() - 1);
	}

	/// <summary>
	/// A positive label skip is used as set. Otherwise the interval is computed from point spacing
	/// and text format.
	/// </summary>
	private int GetHorizontalLabelInterval()
	{
		if (HorizontalAxis.GetLabelSkip() <= 0)
		{
			return ChartMath.GetLabelInterval(GetHorizontalPointSpacing(), HorizontalAxis.GetTextFormat(), Canvas);
		}
		return HorizontalAxis.GetLabelSkip();
	}

	/// <summary>
	/// Half a category step when values sit between categories, so points and labels move to
	/// category centres.
	/// </summary>
	private float GetHorizontalShift()
	{
		if (!HorizontalAxis.IsBetweenCategories())
		{
			return 0f;
		}
		return GetAxisStep() / 2f;
	}

	private float GetVerticalShift()
	{
		if (!VerticalAxis.IsBetweenCategories())
		{
			return 0f;
		}
		return GetVerticalTickSpacing() / 2f;
	}

	/// <summary>
	/// Measured once and cached. A result with zero width and height counts as not cached, so it is
	/// measured again on the next call.
	/// </summary>
	private SizeF GetVerticalLabelSize()
	{
		if (CachedVerticalLabelSize.IsEmpty)
		{
			CachedVerticalLabelSize = this.MeasureLabels(VerticalAxis.GetScale().GetMajorTicks(), VerticalAxis);
		}
		return CachedVerticalLabelSize;
	}
	#endregion
}
