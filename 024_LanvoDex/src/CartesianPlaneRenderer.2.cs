/*
 * Lays out and draws a two-axis chart plane. LayoutPlane sets the four padding fields from label
 * measurements, an optional title and the axis crossing positions. The drawing methods then map
 * axis values to canvas points through ScalePoint and emit axis lines, tick marks, gridlines,
 * labels and the title. Layout writes the padding fields, labelSpacing, titleLayout and
 * cachedSize, and drawing reads them, so layout has to run first. Label fitting can write a new
 * bzs value into xAxis.lvq().ᜁ(), and every later label measurement reads it back.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartRendererBase
{
	public override PointF ComputeOrigin()
	{
		// The origin is the point where each axis sits at its own ᜄ() value, passed through the
		// same mapping as data points.
		return ScalePoint(xAxis.ᜬ().ᜄ(), yAxis.ᜬ().ᜄ());
	}

	public override PointF OffsetPoint(float x, float y)
	{
		// When isMirrored is set the two inputs are swapped before scaling. The half-step offsets
		// are then added to X and subtracted from Y, so a value lands in the middle of its slot
		// rather than on a tick.
		float first = isMirrored ? x : y;
		float second = isMirrored ? y : x;
		PointF point = ScalePoint(first, second);
		return new PointF(point.X + GetXOffset(), point.Y - GetYOffset());
	}

	protected PointF ScalePoint(float x, float y)
	{
		// Both values are first made relative to each axis's ᜋ(). Worked example: ᜋ()=0, ᜅ()=10
		// and ᜯ()=200 give an X scale of 20, so x=3 maps to paddingLeft+60. With xAxis.ᜣ() set it
		// maps to paddingLeft+140. Y normally counts down from lsg() because screen Y grows
		// downward, and counts up when yAxis.ᜣ() is set.
		x -= xAxis.ᜬ().ᜋ();
		y -= yAxis.ᜬ().ᜋ();
		return new PointF(paddingLeft + ((!xAxis.ᜣ()) ? (x * GetXScale()) : (ᜯ() - x * GetXScale())), paddingRight + ((!yAxis.ᜣ()) ? (lsg() - y * GetYScale()) : (y * GetYScale())));
	}

	protected override void DrawXGridlines()
	{
		// The gridline span runs from yAxis ᜋ() to ᜈ() at the X axis's ᜄ(). DrawAxisLine keeps
		// only the span's Y (vertical lines) and replaces X per tick.
		PointF start = ScalePoint(xAxis.ᜬ().ᜄ(), yAxis.ᜬ().ᜋ());
		PointF end = ScalePoint(xAxis.ᜬ().ᜄ(), yAxis.ᜬ().ᜈ());
		if (xAxis.ᜧ() != null)
		{
			// Minor lines are drawn before major ones, so major lines end up on top wherever both
			// exist.
			DrawAxisLine(xAxis, start, end, vertical: true, major: false);
		}
		if (xAxis.lvk() != null)
		{
			DrawAxisLine(xAxis, start, end, vertical: true, major: true);
		}
	}

	protected override void DrawYGridlines()
	{
		// The span here runs along the X range at the Y axis's ᜄ(). DrawAxisLine keeps its X ends
		// and moves Y to each tick.
		PointF start = ScalePoint(xAxis.ᜬ().ᜋ(), yAxis.ᜬ().ᜄ());
		PointF end = ScalePoint(xAxis.ᜬ().ᜈ(), yAxis.ᜬ().ᜄ());
		if (yAxis.ᜧ() != null)
		{
			DrawAxisLine(yAxis, start, end, vertical: false, major: false);
		}
		if (yAxis.lvk() != null)
		{
			DrawAxisLine(yAxis, start, end, vertical: false, major: true);
		}
	}

	protected virtual void DrawAxisLine(AxisModel axis, PointF from, PointF to, bool vertical, bool major)
	{
		// The major flag picks both the tick array and the SeriesData passed on for drawing, so
		// the two always come from the same kind.
		ChartSeries[] array = major ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
		SeriesData seriesData = major ? axis.lvk() : axis.ᜧ();
		for (int i = 0; i < array.Length; i++)
		{
			ChartSeries tick = array[i];
			// The tick value is scaled as both coordinates, and only the component matching the
			// line direction is used.
			PointF pointF = ScalePoint(tick.ᜀ(), tick.ᜀ());
			PointF start = vertical ? new PointF(pointF.X, from.Y) : new PointF(from.X, pointF.Y);
			PointF end = vertical ? new PointF(pointF.X, to.Y) : new PointF(to.X, pointF.Y);
			ᜀ(start, end, seriesData, major);
		}
	}

	protected override ChartElement BuildXAxisTicks()
	{
		PointF start = ScalePoint(xAxis.ᜬ().ᜋ(), yAxis.ᜬ().ᜄ());
		PointF end = ScalePoint(xAxis.ᜬ().ᜈ(), yAxis.ᜬ().ᜄ());
		ChartElement chartElement = new ChartElement();
		// Every draw up to canvas.ᜂ() happens after canvas.ᜀ(chartElement), and the same element
		// is returned.
		canvas.ᜀ(chartElement);
		ᜀ(start, end, xAxis.ᜅ());
		for (int i = 0; i < xAxis.ᜬ().ᜇ().Length; i++)
		{
			ChartSeries tick = xAxis.ᜬ().ᜇ()[i];
			// Ticks whose ᜃ() is false get neither a mark nor a label, but they still advance i,
			// so label spacing counts them.
			if (!tick.ᜃ())
			{
				continue;
			}
			PointF pointF = ScalePoint(tick.ᜀ(), yAxis.ᜬ().ᜄ());
			if (xAxis.lvl() != TickMark.None)
			{
				float num = pointF.Y;
				float num2 = pointF.Y;
				switch (xAxis.lvl())
				{
				// Cross extends both ends by ᜑ(). Inside and Outside extend only one end, with the
				// sign chosen by the axis position, so the mark points either into or away from
				// the plot.
				case TickMark.Cross:
					num += xAxis.ᜑ();
					num2 -= xAxis.ᜑ();
					break;
				case TickMark.Inside:
					num += ((xAxis.ᜍ() == AxisPosition.Top) ? xAxis.ᜑ() : (0f - xAxis.ᜑ()));
					break;
				case TickMark.Outside:
					num += ((xAxis.ᜍ() == AxisPosition.Bottom) ? xAxis.ᜑ() : (0f - xAxis.ᜑ()));
					break;
				}
				// ᜁ() equal to zero is tested before the modulo, which avoids a division by zero
				// and draws a mark on every tick. Otherwise only tick 0 and multiples of ᜁ() get
				// marks.
				if (i == 0 || xAxis.ᜁ() == 0 || i % xAxis.ᜁ() == 0)
				{
					ᜀ(new PointF(pointF.X, num), new PointF(pointF.X, num2), xAxis.ᜅ());
				}
			}
			// X labels are skipped entirely when a title layout exists on a mirrored plane.
			// Otherwise every GetXLabelInterval()-th tick index is labelled.
			if ((titleLayout == null || !isMirrored) && i % GetXLabelInterval() == 0)
			{
				ᜁ(tick, false);
			}
		}
		canvas.ᜂ();
		return chartElement;
	}

	protected override ChartElement BuildYAxisTicks()
	{
		PointF start = ScalePoint(xAxis.ᜬ().ᜄ(), yAxis.ᜬ().ᜋ());
		PointF end = ScalePoint(xAxis.ᜬ().ᜄ(), yAxis.ᜬ().ᜈ());
		ChartElement chartElement = new ChartElement();
		canvas.ᜀ(chartElement);
		ᜀ(start, end, yAxis.ᜅ());
		for (int i = 0; i < yAxis.ᜬ().ᜇ().Length; i++)
		{
			ChartSeries tick = yAxis.ᜬ().ᜇ()[i];
			if (!tick.ᜃ())
			{
				continue;
			}
			PointF pointF = ScalePoint(xAxis.ᜬ().ᜄ(), tick.ᜀ());
			if (yAxis.lvl() != TickMark.None)
			{
				float num = pointF.X;
				float num2 = num;
				switch (yAxis.lvl())
				{
				case TickMark.Cross:
					num += yAxis.ᜑ();
					num2 -= yAxis.ᜑ();
					break;
				case TickMark.Inside:
					num += ((yAxis.ᜍ() == AxisPosition.Left) ? yAxis.ᜑ() : (0f - yAxis.ᜑ()));
					break;
				case TickMark.Outside:
					num += ((yAxis.ᜍ() == AxisPosition.Right) ? yAxis.ᜑ() : (0f - yAxis.ᜑ()));
					break;
				}
				// Unlike the X axis, every shown Y tick gets a mark, because there is no ᜁ()
				// thinning here.
				ᜀ(new PointF(num, pointF.Y), new PointF(num2, pointF.Y), yAxis.ᜅ());
			}
			if (i % GetYLabelInterval() == 0)
			{
				ᜁ(tick, true);
			}
		}
		canvas.ᜂ();
		return chartElement;
	}

	protected override void DrawDataLabel(ChartSeries tick, bool isYAxis)
	{
		// The anchor takes the tick value on its own axis and the other axis's ᜆ() value. The
		// label width is GetYLabelWidth() for Y, and labelSpacing, as left by FitXAxisLabels, for
		// X.
		float x = isYAxis ? xAxis.ᜬ().ᜆ() : tick.ᜀ();
		float y = isYAxis ? tick.ᜀ() : yAxis.ᜬ().ᜆ();
		AxisModel axis = isYAxis ? yAxis : xAxis;
		PointF anchor = ScalePoint(x, y);
		float width = isYAxis ? GetYLabelWidth() : labelSpacing;
		DataLabel label = tick.ᜀ(width, axis.lvq(), axis.ᜅ(), canvas);
		PointF position = isYAxis ? GetYLabelPosition(axis, label, anchor) : GetXLabelPosition(axis, label, anchor);
		label.ᜃ().ᜀ().ᜀ(position.X, position.Y);
		canvas.ᜅ().ᜁ((Drawable)label.ᜃ());
	}

	protected override void DrawAxisTitle()
	{
		// titleLayout is set only by LayoutTitle, so without a title this draws nothing.
		if (titleLayout == null)
		{
			return;
		}
		float left = isMirrored ? paddingLeft : 0f;
		float top = isMirrored ? paddingTop : 0f;
		ChartElement chartElement = titleLayout.ᜁ(left, top);
		// With a legend the title sits paddingBottom above the plot's bottom edge; otherwise it
		// sits its own ᜅ() height above it.
		float offsetY = hasLegend ? (plotArea.Height - paddingBottom) : (plotArea.Height - titleLayout.ᜅ());
		float offsetX = paddingLeft - titleLayout.ᜆ();
		// Without a legend on an unmirrored plane the title starts at X zero instead of being
		// pulled left by titleLayout.ᜆ().
		if (!hasLegend && !isMirrored)
		{
			offsetX = 0f;
		}
		chartElement.ᜀ(new IMatrixReference());
		chartElement.ᜀ().ᜀ(offsetX, offsetY);
		canvas.ᜅ().ᜁ((Drawable)chartElement);
	}

	private PointF GetYLabelPosition(AxisModel axis, DataLabel label, PointF anchor)
	{
		float num = anchor.X;
		// The label is centred vertically on the tick, after removing the Y half-step offset.
		float num2 = anchor.Y + (0f - GetYOffset() - label.ᜂ().Height / 2f);
		float num3 = num;
		float num4;
		// When axis.ᜮ() is set, the label is placed left of the anchor by its width plus the gap
		// ᜆ(); otherwise it starts the gap to the right.
		if (axis.ᜮ())
		{
			num4 = 0f - (label.ᜂ().Width + yAxis.ᜆ());
		}
		else
		{
			num4 = yAxis.ᜆ();
		}
		num = num3 + num4;
		return new PointF(num, num2);
	}

	private PointF GetXLabelPosition(AxisModel axis, DataLabel label, PointF anchor)
	{
		float num = anchor.X;
		float num2 = anchor.Y;
		if (!axis.ᜮ())
		{
			num2 += 0f - (label.ᜂ().Height + xAxis.ᜆ());
		}
		else
		{
			num2 += xAxis.ᜆ();
		}
		// num4 is used as radians by Math.Sin. num3 picks the case: strictly between 0 and 90,
		// strictly between -90 and 0, or anything else (including 0 and ±90), which centres the
		// label on the tick.
		double num3 = xAxis.lvq().ᜁ().ᜃ().ᜂ();
		double num4 = xAxis.lvq().ᜁ().ᜃ().ᜃ();
		float num5 = ChartRenderHelper.ᜀ(xAxis.lvq(), canvas, false);
		float num6 = (float)(num5 / 2f * Math.Sin(num4));
		if (num3 > 0.0 && num3 < 90.0)
		{
			num += axis.ᜮ() ? (GetXOffset() + num6) : (GetXOffset() - label.ᜂ().Width + num6);
		}
		else if (num3 < 0.0 && num3 > -90.0)
		{
			num += axis.ᜮ() ? (GetXOffset() - label.ᜂ().Width + num6) : (GetXOffset() + num6);
		}
		else
		{
			num += GetXOffset() - label.ᜂ().Width / 2f;
		}
		return new PointF(num, num2);
	}

	internal float ComputeCompoundRate(int count, int gapWidth, int overlap)
	{
		// Worked example: count=3, gapWidth=150 and overlap=0 give a divisor of 3+1.5−0=4.5. With
		// overlap=100 the divisor is 3+1.5−2=2.5, so each share is wider. The step comes from Y
		// when not mirrored and from X when mirrored.
		return ((!isMirrored) ? GetYStepHeight() : GetXStepWidth()) / ((float)count + (float)gapWidth / 100f - (float)overlap / 100f * (float)(count - 1));
	}

	protected override void LayoutPlane()
	{
		// The order matters: FitXAxisLabels reads paddingLeft and paddingTop set just before it,
		// and LayoutTitle reads them too. The minimum clamps run last so they can undo any
		// shrinking done by FitAxisCrossMargins.
		MeasureHorizontalMargins();
		MeasureTitleArea();
		LayoutTitle();
		FitAxisCrossMargins();
		ApplyMinimumPadding();
	}

	private void FitAxisCrossMargins()
	{
		if (xAxis.ᜏ())
		{
			if (xAxis.ᜮ())
			{
				// Padding is only recomputed on axes where ᜏ() is true. ᜮ() chooses which side's
				// padding is adjusted against the crossing offset or its remainder.
				paddingBottom = AdjustPadding(paddingBottom, plotArea.Height, GetYCrossOffset(), yAxis.ᜬ().ᜅ(), lsh());
			}
			else
			{
				paddingRight = AdjustPadding(paddingRight, plotArea.Height, GetYCrossRemainder(), yAxis.ᜬ().ᜅ(), lsh());
			}
		}
		if (yAxis.ᜏ())
		{
			if (yAxis.ᜮ())
			{
				paddingLeft = AdjustPadding(paddingLeft, plotArea.Width, GetXCrossOffset(), xAxis.ᜬ().ᜅ(), GetLabelOverhang(isLeft: true));
			}
			else
			{
				paddingTop = AdjustPadding(paddingTop, plotArea.Width, GetXCrossRemainder(), xAxis.ᜬ().ᜅ(), GetLabelOverhang(isLeft: false));
			}
		}
	}

	private void ApplyMinimumPadding()
	{
		ApplyMinimumHorizontalPadding();
		ApplyMinimumVerticalPadding();
	}

	private void ApplyMinimumHorizontalPadding()
	{
		paddingLeft = Math.Max(paddingLeft, ᜰ());
		paddingTop = Math.Max(paddingTop, ᜰ());
	}

	private void ApplyMinimumVerticalPadding()
	{
		paddingRight = Math.Max(paddingRight, lsh());
		paddingBottom = Math.Max(paddingBottom, lsh());
	}

	private static float AdjustPadding(float padding, float extent, float offset, float range, float fallback)
	{
		// Worked example: padding 40 over extent 400 gives 0.1, and offset 2 over range 10 gives
		// 0.2. Since 0.1≤0.2, the fallback is returned. With offset 1 over range 20 (0.05), the
		// result is 0.95×40=38.
		float num = padding / extent;
		float num2 = offset / range;
		if (!(num <= num2))
		{
			return (1f - num2) * padding;
		}
		return fallback;
	}

	protected virtual void MeasureHorizontalMargins()
	{
		// Y label width plus gap goes to paddingLeft or paddingTop depending on yAxis.ᜮ(), and the
		// other side gets ᜰ().
		if (!yAxis.lvi() && !yAxis.ᜀ())
		{
			float num = GetYLabelsWidth() + yAxis.ᜆ();
			paddingLeft = (yAxis.ᜮ() ? num : ᜰ());
			paddingTop = (yAxis.ᜮ() ? ᜰ() : num);
		}
		ApplyMinimumHorizontalPadding();
	}

	protected virtual void MeasureTitleArea()
	{
		if (!xAxis.lvi() && !xAxis.ᜀ())
		{
			FitXAxisLabels();
			SizeF sizeF = MeasureXLabels(labelSpacing);
			float num = sizeF.Height + xAxis.ᜆ();
			// X label height plus gap goes to paddingBottom or paddingRight according to
			// xAxis.ᜮ(), and the other side gets lsh().
			paddingRight = (xAxis.ᜮ() ? lsh() : num);
			paddingBottom = (xAxis.ᜮ() ? num : lsh());
		}
	}

	private void LayoutTitle()
	{
		if (chartContext.ᜈ().ᜂ() != null)
		{
			AxisModel axis = (isMirrored ? xAxis : yAxis);
			titleLayout = new sprK(chartContext.ᜈ(), axis, canvas, plotArea, hasLegend);
			if (isMirrored)
			{
				// A mirrored plane widens paddingLeft to fit the title, then overwrites
				// paddingRight and paddingBottom. An unmirrored one adds the title height and a
				// gap on top of the existing paddingBottom.
				paddingLeft = Math.Max(paddingLeft, titleLayout.ᜆ());
			}
			float left = (isMirrored ? paddingLeft : 0f);
			float top = (isMirrored ? paddingTop : 0f);
			titleLayout.ᜂ(left, top);
			if (isMirrored)
			{
				paddingRight = lsh();
				paddingBottom = titleLayout.ᜅ();
			}
			else
			{
				paddingBottom += titleLayout.ᜅ() + xAxis.ᜆ();
			}
		}
	}

	private void FitXAxisLabels()
	{
		labelSpacing = ᜯ();
		// If bnb.ᜀ rejects the current value, spacing is clamped to min(ᜯ(), lsg()) and no fitting
		// is attempted.
		if (!bnb.ᜀ(xAxis.lvq().ᜁ().ᜃ().ᜂ()))
		{
			labelSpacing = Math.Min(ᜯ(), lsg());
			return;
		}
		float num = GetLabelSlotWidth();
		SizeF sizeF = MeasureXLabels(labelSpacing);
		// Labels are tried at full width, then at the slot width. Either fit only widens the side
		// margins.
		if (sizeF.Width <= num)
		{
			FitHorizontalLabelMargins();
			return;
		}
		labelSpacing = num;
		SizeF sizeF2 = MeasureXLabels(labelSpacing);
		if (sizeF2.Width <= num)
		{
			FitHorizontalLabelMargins();
			return;
		}
		labelSpacing = ᜯ();
		if (hasLegend)
		{
			float num2 = (xAxis.ᜮ() ? (canvas.ᜃ().Height - plotArea.Bottom) : plotArea.Top);
			// The value is the widest label over √2: 100 gives about 70.7. With a legend, if the
			// room beside the plot is smaller than that, the -45 value is never set.
			float num3 = (float)Math.Sqrt(sizeF.Width * sizeF.Width / 2f);
			if (num2 < num3)
			{
				return;
			}
		}
		// sizeF is still the full-width measurement, and the padding is saved so it can be
		// restored if even -45 does not fit.
		if (sizeF.Width >= num)
		{
			xAxis.lvq().ᜁ().ᜀ(new bzs(brk.ᜁ(-45.0)));
		}
		float savedLeft = paddingLeft;
		float savedTop = paddingTop;
		FitHorizontalLabelMargins();
		num = GetLabelSlotWidth();
		float num4 = ChartRenderHelper.ᜀ(xAxis.lvq(), canvas, false);
		// The -90 value overrides -45. The padding widened for -45 is put back.
		if (num4 >= num)
		{
			xAxis.lvq().ᜁ().ᜀ(new bzs(brk.ᜁ(-90.0)));
			paddingLeft = savedLeft;
			paddingTop = savedTop;
		}
	}

	private void FitHorizontalLabelMargins()
	{
		float num = GetLabelOverhang(isLeft: true);
		float num2 = GetLabelOverhang(isLeft: false);
		// Both overhangs are re-read after each raise, and the loop repeats until neither padding
		// falls short of them.
		while (paddingLeft < num || paddingTop < num2)
		{
			paddingLeft = Math.Max(paddingLeft, num);
			paddingTop = Math.Max(paddingTop, num2);
			num = GetLabelOverhang(isLeft: true);
			num2 = GetLabelOverhang(isLeft: false);
		}
	}

	private float GetLabelSlotWidth()
	{
		int count;
		if (GetXLabelInterval() > 1)
		{
			// Worked example: interval 3 with ᜌ()=10 gives round(3.33)=3 slots. An interval of 1
			// gives ᜌ()−1 slots. The slot width is based on plotArea.Width with a legend and on
			// ᜯ() without.
			count = (int)Math.Round((double)xAxis.ᜬ().ᜌ() / (double)GetXLabelInterval());
		}
		else
		{
			count = xAxis.ᜬ().ᜌ() - 1;
		}
		if (hasLegend)
		{
			return plotArea.Width / (float)count;
		}
		return ᜯ() / (float)count;
	}

	private SizeF MeasureXLabels(float width)
	{
		float num = 0f;
		float num2 = 0f;
		ChartSeries[] array = xAxis.ᜬ().ᜇ();
		for (int i = 0; i < array.Length; i++)
		{
			DataLabel label = array[i].ᜀ(width, xAxis.lvq(), xAxis.ᜅ(), canvas);
			RectangleF rectangleF = label.ᜂ();
			num = Math.Max(rectangleF.Width, num);
			rectangleF = label.ᜂ();
			num2 = Math.Max(rectangleF.Height, num2);
		}
		return new SizeF(num, num2);
	}

	private float GetLabelOverhang(bool isLeft)
	{
		if (xAxis.lvi() || xAxis.ᜀ())
		{
			return 0f;
		}
		// With xAxis.ᜣ() set, ScalePoint counts X from the far side, so the left edge belongs to
		// the last label instead of the first.
		bool fromStart = (isLeft ? (!xAxis.ᜣ()) : xAxis.ᜣ());
		SizeF sizeF = MeasureEdgeLabel(fromStart);
		double num = xAxis.lvq().ᜁ().ᜃ().ᜂ();
		// Angles strictly between 0 and 90 overhang one side only, and negative angles down to -90
		// overhang the other. When xAxis.ᜨ() is set the half step already leaves room, so it is
		// subtracted. Other angles overhang half the width on each side, or nothing when ᜨ() is
		// set.
		if (num > 0.0 && num < 90.0)
		{
			if (xAxis.ᜮ() == isLeft)
			{
				return 0f;
			}
			return xAxis.ᜨ() ? (sizeF.Width - GetXStepWidth() / 2f) : sizeF.Width;
		}
		if (num < 0.0 && num > -90.0)
		{
			if (xAxis.ᜮ() != isLeft)
			{
				return 0f;
			}
			return xAxis.ᜨ() ? (sizeF.Width - GetXStepWidth() / 2f) : sizeF.Width;
		}
		if (xAxis.ᜨ())
		{
			return 0f;
		}
		return sizeF.Width / 2f;
	}

	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		ChartSeries[] ticks = xAxis.ᜬ().ᜇ();
		ChartSeries tick;
		if (fromStart)
		{
			int i = 0;
			// Ticks whose ᜉ() is the default DmlLineSegmentType are skipped. If all are skipped,
			// the last tick (scanning from the start) or the first (scanning from the end) is
			// measured.
			while (i < ticks.Length && ticks[i].ᜉ() == default(DmlLineSegmentType))
			{
				i++;
			}
			tick = ((i < ticks.Length) ? ticks[i] : ticks[ticks.Length - 1]);
		}
		else
		{
			int i = ticks.Length - 1;
			while (i >= 0 && ticks[i].ᜉ() == default(DmlLineSegmentType))
			{
				i--;
			}
			tick = ((i >= 0) ? ticks[i] : ticks[0]);
		}
		return tick.ᜀ(GetYLabelWidth(), xAxis.lvq(), xAxis.ᜅ(), canvas).ᜂ().Size;
	}

	private SizeF MeasureLabels(ChartSeries[] ticks, AxisModel axis)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < ticks.Length; i++)
		{
			DataLabel label = ticks[i].ᜀ(GetYLabelWidth(), axis.lvq(), axis.ᜅ(), canvas);
			num = Math.Max(num, label.ᜂ().Width);
			num2 = Math.Max(num2, label.ᜂ().Height);
		}
		return new SizeF(num, num2);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYLabelWidth()
	{
		if (!hasLegend)
		{
			return canvas.ᜈ();
		}
		if (yAxis.ᜮ())
		{
			return plotArea.Left + ᜰ();
		}
		return canvas.ᜃ().Width - plotArea.Right;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYScale()
	{
		// Both scales divide a pixel length by the axis's ᜅ(), so one unit of ᜅ() maps to
		// lsg()/ᜅ() or ᜯ()/ᜅ() pixels.
		return lsg() / yAxis.ᜬ().ᜅ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXScale()
	{
		return ᜯ() / xAxis.ᜬ().ᜅ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYCrossOffset()
	{
		// Worked example: ᜋ()=0, ᜈ()=10 and ᜄ()=4 give an offset of 4, and with ᜅ()=10 a remainder
		// of 6. With ᜣ() set, the offset is measured from ᜈ() instead, giving 6.
		float num = ((!yAxis.ᜣ()) ? (yAxis.ᜬ().ᜄ() - yAxis.ᜬ().ᜋ()) : (yAxis.ᜬ().ᜈ() - yAxis.ᜬ().ᜄ()));
		return Math.Abs(num);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYCrossRemainder()
	{
		return yAxis.ᜬ().ᜅ() - GetYCrossOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXCrossOffset()
	{
		float num = ((!xAxis.ᜣ()) ? (xAxis.ᜬ().ᜄ() - xAxis.ᜬ().ᜋ()) : (xAxis.ᜬ().ᜈ() - xAxis.ᜬ().ᜄ()));
		return Math.Abs(num);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXCrossRemainder()
	{
		return xAxis.ᜬ().ᜅ() - GetXCrossOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYLabelsWidth()
	{
		return GetYLabelsSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYStepHeight()
	{
		// Fewer than two ticks keep the divisor at one.
		return lsg() / (float)Math.Max(yAxis.ᜬ().ᜇ().Length - 1, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYUnitHeight()
	{
		return lsg() / (float)(yAxis.ᜬ().ᜌ() - 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetYLabelInterval()
	{
		return ChartRenderHelper.ᜀ(GetYUnitHeight(), yAxis.lvq(), canvas);
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected float GetXStepWidth()
	{
		return ᜯ() / (float)Math.Max(xAxis.ᜬ().ᜇ().Length - 1, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXUnitWidth()
	{
		return ᜯ() / (float)(xAxis.ᜬ().ᜌ() - 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetXLabelInterval()
	{
		// A positive xAxis.ᜯ() forces the label interval. Otherwise ChartRenderHelper derives it
		// from the unit width.
		if (xAxis.ᜯ() > 0)
		{
			return xAxis.ᜯ();
		}
		return ChartRenderHelper.ᜀ(GetXUnitWidth(), xAxis.lvq(), canvas);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXOffset()
	{
		// Worked example: 5 ticks with ᜯ()=200 give a step of 50, so the offset is 25. Without ᜨ()
		// the offset is zero.
		if (xAxis.ᜨ())
		{
			return GetXStepWidth() / 2f;
		}
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYOffset()
	{
		if (yAxis.ᜨ())
		{
			return GetYStepHeight() / 2f;
		}
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private SizeF GetYLabelsSize()
	{
		// SizeF.IsEmpty is true only for a zero width and zero height, so a 0×0 measurement is
		// redone on every call.
		if (cachedSize.IsEmpty)
		{
			cachedSize = MeasureLabels(yAxis.ᜬ().ᜇ(), yAxis);
		}
		return cachedSize;
	}
}
