/*
 * Converts axis values into drawing coordinates for a two-axis chart and draws its grid lines,
 * axis lines, tick marks and tick labels. It also lays out the space around the plot before
 * drawing. Every drawing method goes through ToScaledPoint, which adds the fields kwu and kww, so
 * LayoutChart must run before any drawing. LayoutChart runs five steps in a fixed order, and each
 * step reads and overwrites kwu, kwv, kww and kwx. FitCategoryLabels may rotate the horizontal
 * labels by -45 or -90 degrees, which later changes the overhang and label-position arithmetic.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianChartRenderer : ChartRendererBase
{
	/// <summary>
	/// Scales the pair of values each axis reports through ᜬ().ᜄ(). The grid and tick methods use
	/// the same pair to place the line each axis is drawn along.
	/// </summary>
	public override PointF GetOrigin()
	{
		return ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜄ());
	}

	public override PointF ToOffsetPoint(float first, float second)
	{
		// When kxa is false the two arguments are swapped, so `first` becomes the y value. The
		// result is then moved right by half the series spacing and up by half the vertical step,
		// each only when that axis's ᜨ() holds. With a spacing of 40, x grows by 20.
		var xValue = kxa ? first : second;
		var yValue = kxa ? second : first;
		PointF pointF = ToScaledPoint(xValue, yValue);
		return (new PointF(pointF.X + GetHorizontalHalfStep(), pointF.Y - GetVerticalHalfStep()));
	}

	protected PointF ToScaledPoint(float xValue, float yValue)
	{
		// Subtracts each axis's ᜬ().ᜋ() value and multiplies by pixels per unit. Example: ᜯ()=400,
		// ᜅ()=10, ᜋ()=0 and x=3 give 120, then kwu is added. If the horizontal ᜣ() holds, x is
		// mirrored to 400-120=280.
		xValue -= HorizontalBounds.ᜬ().ᜋ();
		yValue -= VerticalBounds.ᜬ().ᜋ();
		var x = xValue * GetHorizontalScale();
		if (HorizontalBounds.ᜣ())
			x = ᜯ() - xValue * GetHorizontalScale();
		// Screen y grows downward, so the value is subtracted from kxg() to draw larger values
		// higher up. When the vertical ᜣ() holds, y is measured from the top instead.
		var y = kxg() - yValue * GetVerticalScale();
		if (VerticalBounds.ᜣ())
		{
			y = yValue * GetVerticalScale();
		}
		x += kwu;
		y += kww;
		return (new PointF(x, y));
	}

	protected override void DrawPrimaryGridLines()
	{
		// Both ends sit at the same x and span the vertical axis from ᜋ() to ᜈ(). DrawLineSeries
		// uses only their Y values and takes x from each tick. Each of the two tick sets is drawn
		// only when its line format is non-null.
		PointF a = ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜋ());
		PointF b = ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜈ());
		if (HorizontalBounds.ᜧ() != null)
			DrawLineSeries(HorizontalBounds, a, b, true, false);
		if (HorizontalBounds.lam() != null)
			DrawLineSeries(HorizontalBounds, a, b, true, true);
	}

	protected override void DrawSecondaryGridLines()
	{
		// Same idea turned sideways: the ends span the horizontal axis at the vertical ᜄ() value,
		// and each line's y comes from its tick.
		PointF a = ToScaledPoint(HorizontalBounds.ᜬ().ᜋ(), VerticalBounds.ᜬ().ᜄ());
		PointF b = ToScaledPoint(HorizontalBounds.ᜬ().ᜈ(), VerticalBounds.ᜬ().ᜄ());
		if (VerticalBounds.ᜧ() != null)
			DrawLineSeries(VerticalBounds, a, b, false, false);
		if (VerticalBounds.lam() != null)
			DrawLineSeries(VerticalBounds, a, b, false, true);
	}

	protected virtual void DrawLineSeries(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
	{
		// The major flag picks both the tick array (ᜇ() or ᜊ()) and its format (lam() or ᜧ()), so
		// the two must stay paired.
		DataSeries[] ticks = major
			? axis.ᜬ().ᜇ()
			: axis.ᜬ().ᜊ();
		SeriesLabelFormat lineFormat = major
			? axis.lam()
			: axis.ᜧ();
		foreach (var tick in ticks)
		{
			// The tick value is passed as both x and y. Only the coordinate that matches the
			// orientation is kept below.
			var point = ToScaledPoint(tick.ᜀ(),
				tick.ᜀ());
			PointF startingPoint;
			PointF endingPoint;
			if (vertical)
			{
				startingPoint = new PointF(point.X, start.Y);
				endingPoint = new PointF(point.X, end.Y);
			}
			else
			{
				startingPoint = new PointF(start.X, point.Y);
				endingPoint = new PointF(end.X, point.Y);
			}
			this.ᜀ(startingPoint,
				endingPoint,
				lineFormat,
				major);
		}
	}

	protected override AxisLine BuildPrimaryTickMarks()
	{
		var a0 = ToScaledPoint(HorizontalBounds.ᜬ().ᜋ(), VerticalBounds.ᜬ().ᜄ());
		var b0 = ToScaledPoint(HorizontalBounds.ᜬ().ᜈ(), VerticalBounds.ᜬ().ᜄ());
		var handle = new AxisLine();
		// Opens on ChartWorkbook with the handle, and ChartWorkbook.ᜂ() after the loop closes it.
		// Keep every early exit between these calls balanced.
		ChartWorkbook.ᜀ(handle);
		this.ᜀ(a0, b0, HorizontalBounds.ᜅ());
		for (var i = 0; i < HorizontalBounds.ᜬ().ᜇ().Length; i++)
		{
			var tickMark = HorizontalBounds.ᜬ().ᜇ()[i];
			// Skipped ticks get no mark and no label, but i still advances, so the label interval
			// below counts them.
			if (!tickMark.ᜃ())
			{
				continue;
			}

			PointF startingPoint = ToScaledPoint(tickMark.ᜀ(), VerticalBounds.ᜬ().ᜄ());
			if (HorizontalBounds.lan() != TickMark.None)
			{
				// a and b start on the axis line. Cross extends both ways by ᜑ(); Inside and
				// Outside move only a, with the sign set by axis position. With ᜑ()=5 and y=300:
				// Cross gives 305 to 295, and Outside on a Bottom axis gives 305 to 300.
				var a = startingPoint.Y;
				var b = startingPoint.Y;
				switch (HorizontalBounds.lan())
				{
					case TickMark.Cross:
						a += HorizontalBounds.ᜑ();
						b -= HorizontalBounds.ᜑ();
						break;
					case TickMark.Inside:
						a += (HorizontalBounds.ᜍ() == AxisPosition.Top)
							? HorizontalBounds.ᜑ()
							: -HorizontalBounds.ᜑ();
						break;
					case TickMark.None:
						break;
					case TickMark.Outside:
						a += (HorizontalBounds.ᜍ() ==
						      AxisPosition.Bottom)
							? HorizontalBounds.ᜑ()
							: -HorizontalBounds.ᜑ();
						break;
					default:
						break;
				}

				// A mark is drawn on the first tick, on every tick when ᜁ() is 0, and otherwise on
				// every ᜁ()-th tick. The zero test also keeps the modulo from dividing by zero.
				if (i == 0 ||
				    HorizontalBounds.ᜁ() == 0 ||
				    i % HorizontalBounds.ᜁ() == 0)
				{
					this.ᜀ(new PointF(startingPoint.X, a),
						new PointF(startingPoint.X, b),
						HorizontalBounds.ᜅ());
				}
			}

			// When kxm exists and kxa holds, these labels are left out; DrawPlotArea places the
			// kxm output instead.
			if ((kxm == null || !kxa) &&
			    i % GetHorizontalLabelInterval() == 0)
				ᜁ(tickMark, false);
		}

		ChartWorkbook.ᜂ();
		return (handle);
	}

	protected override AxisLine BuildSecondaryTickMarks()
	{
		var a0 = ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜋ());
		var b0 = ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜈ());
		var handle = new AxisLine();
		ChartWorkbook.ᜀ(handle);
		this.ᜀ(a0, b0, VerticalBounds.ᜅ());
		for (var i = 0; i < VerticalBounds.ᜬ().ᜇ().Length; i++)
		{
			var tickMark = VerticalBounds.ᜬ().ᜇ()[i];
			if (!tickMark.ᜃ())
			{
				continue;
			}

			PointF startingPoint = ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), tickMark.ᜀ());
			if (VerticalBounds.lan() != TickMark.None)
			{
				var a = startingPoint.X;
				var b = startingPoint.X;
				switch (VerticalBounds.lan())
				{
					case TickMark.Cross:
						a += VerticalBounds.ᜑ();
						b -= VerticalBounds.ᜑ();
						break;
					case TickMark.Inside:
						a += (VerticalBounds.ᜍ() ==
						      AxisPosition.Left)
							? VerticalBounds.ᜑ()
							: -VerticalBounds.ᜑ();
						break;
					case TickMark.None:
						break;
					case TickMark.Outside:
						// The sides mirror the horizontal case: Inside tests Left and Outside
						// tests Right.
						a += (VerticalBounds.ᜍ() ==
						      AxisPosition.Right)
							? VerticalBounds.ᜑ()
							: -VerticalBounds.ᜑ();
						break;
					default:
						break;
				}

				this.ᜀ(new PointF(a, startingPoint.Y),
					new PointF(b, startingPoint.Y),
					VerticalBounds.ᜅ());
			}

			if (i % GetVerticalLabelInterval() == 0)
				ᜁ(tickMark, true);
		}

		ChartWorkbook.ᜂ();
		return handle;
	}

	protected override void DrawDataLabels(DataSeries majorTick, bool vertical)
	{
		// A vertical-axis label is anchored at the horizontal axis's ᜆ() value and the tick's
		// value; a horizontal one is the reverse. Category labels wrap at kxj, the width
		// FitCategoryLabels chose.
		var xValue = vertical ? HorizontalBounds.ᜬ().ᜆ() : majorTick.ᜀ();
		var yValue = vertical ? majorTick.ᜀ() : VerticalBounds.ᜬ().ᜆ();
		var axis = vertical ? VerticalBounds : HorizontalBounds;
		var startingPosition = ToScaledPoint(xValue, yValue);
		var maxWidth = vertical ? GetAvailableLabelWidth() : kxj;
		var label = majorTick.ᜀ(maxWidth,
			axis.las(),
			axis.ᜅ(),
			ChartWorkbook);
		var position = vertical
			? GetVerticalLabelPosition(axis, label, startingPosition)
			: GetHorizontalLabelPosition(axis, label, startingPosition);
		label.ᜃ()
			.ᜀ()
			.ᜀ(position.X, position.Y);
		ChartWorkbook.ᜅ().ᜁ((ShapeElement)label.ᜃ());
	}

	protected override void DrawPlotArea()
	{
		if (kxm == null)
		{
			return;
		}

		var width = kxa ? kwu : 0f;
		var height = kxa ? kwv : 0f;
		AxisLine line = kxm.ᜁ(width, height);
		// With kxd set, the block sits above the bottom by kwx; otherwise it sits above the bottom
		// by its own ᜅ(). Left falls back to 0 when neither kxd nor kxa holds.
		var top = kxd
			? kxc.Height - kwx
			: kxc.Height - kxm.ᜅ();
		var left = kwu - kxm.ᜆ();
		if (!kxd && !kxa)
		{
			left = 0f;
		}

		line.ᜀ(new OffsetVector());
		line.ᜀ().ᜀ(left, top);
		ChartWorkbook.ᜅ().ᜁ((ShapeElement)line);
	}

	private PointF GetVerticalLabelPosition(
		ChartAxis axis,
		sprỚ label,
		PointF anchor)
	{
		var x = anchor.X;
		var y = anchor.Y;
		// Centres the label vertically on the tick, after the half-step shift.
		y += -GetVerticalHalfStep() - label.ᜂ().Height / 2f;
		// When ᜮ() holds, the label sits left of the anchor by its width plus the gap. Width 30,
		// gap 4 and anchor 50 give x=16.
		x += axis.ᜮ()
			? -(label.ᜂ().Width + VerticalBounds.ᜆ())
			: VerticalBounds.ᜆ();
		var point = new PointF(x, y);
		return (point);
	}

	private PointF GetHorizontalLabelPosition(
		ChartAxis axis,
		sprỚ label,
		PointF anchor)
	{
		var start = anchor.X;
		var num = anchor.Y;
		// When ᜮ() holds, the label goes below the axis by the gap; otherwise it goes above by its
		// height plus the gap.
		num += axis.ᜮ()
			? HorizontalBounds.ᜆ()
			: -(label.ᜂ().Height + HorizontalBounds.ᜆ());
		var degree = HorizontalBounds.las().ᜁ().ᜃ().ᜂ();
		var degree2 = HorizontalBounds.las().ᜁ().ᜃ().ᜃ();
		var sizeAngleLabel = ChartMath.ᜀ(HorizontalBounds.las(), ChartWorkbook,
			false);
		var num2 = (float)(sizeAngleLabel / 2f * Math.Sin(degree2));
		// For positive angles under 90 the label either starts at the tick or ends at it,
		// depending on ᜮ(); negative angles swap the two. Other angles centre the label: half step
		// 20 and width 60 give start-10.
		if (degree > 0.0 && degree < 90.0)
		{
			start += axis.ᜮ()
				? GetHorizontalHalfStep() + num2
				: GetHorizontalHalfStep() - label.ᜂ().Width + num2;
		}
		else if (degree < 0.0 && degree > -90.0)
		{
			start += axis.ᜮ()
				? GetHorizontalHalfStep() - label.ᜂ().Width + num2
				: GetHorizontalHalfStep() + num2;
		}
		else
		{
			start += GetHorizontalHalfStep() - label.ᜂ().Width /
				2f;
		}

		var point = new PointF(start, num);
		return point;
	}

	internal float ComputeCategoryWidth(
		int count,
		int gapWidth,
		int overlap)
	{
		// Divides the slot by count plus the gap fraction, minus the overlap shared by the count-1
		// neighbouring pairs. With step 90, count 3, gap 150 and overlap 0, the width is
		// 90/4.5=20; overlap 50 gives 90/3.5≈25.7.
		return kxa
			? GetSeriesSpacing() / (count +
			                        (float)gapWidth / 100f -
			                        (float)overlap / 100f * (count - 1))
			: GetVerticalCategoryStep() / (count +
			                               (float)gapWidth / 100f -
			                               (float)overlap / 100f * (count - 1));
	}

	protected override void LayoutChart()
	{
		// Order matters: later steps overwrite or scale what earlier steps set, and the minimum
		// floors come last so nothing ends below them.
		ApplyAxisMargins();
		LayoutPlotBounds();
		LayoutAxisTitle();
		AdjustMarginsForCrossing();
		ApplyMinimumMargins();
	}

	private void AdjustMarginsForCrossing()
	{
		// Only axes whose ᜏ() holds are scaled. ᜮ() picks which side's field is scaled and which
		// span it is compared with.
		if (HorizontalBounds.ᜏ())
		{
			if (HorizontalBounds.ᜮ())
				kwx = ScaleMargin(kwx,
					kxc.Height,
					GetVerticalSpanFromOrigin(),
					VerticalBounds.ᜬ().ᜅ(),
					kxh());
			else
				kww = ScaleMargin(kww,
					kxc.Height,
					GetVerticalSpanRemaining(),
					VerticalBounds.ᜬ().ᜅ(),
					kxh());
		}

		if (VerticalBounds.ᜏ())
		{
			if (VerticalBounds.ᜮ())
				kwu = ScaleMargin(kwu,
					kxc.Width,
					GetHorizontalSpanFromOrigin(),
					HorizontalBounds.ᜬ().ᜅ(),
					GetLabelOverhang(true));
			else
				kwv = ScaleMargin(kwv,
					kxc.Width,
					GetHorizontalSpanRemaining(),
					HorizontalBounds.ᜬ().ᜅ(),
					GetLabelOverhang(false));
		}
	}

	private void ApplyMinimumMargins()
	{
		EnsureHorizontalMargins();
		EnsureVerticalMargins();
	}

	private void EnsureHorizontalMargins()
	{
		kwu = Math.Max(kwu, ᜰ());
		kwv = Math.Max(kwv, ᜰ());
	}

	private void EnsureVerticalMargins()
	{
		kww = Math.Max(kww, kxh());
		kwx = Math.Max(kwx, kxh());
	}

	private static float ScaleMargin(
		float margin,
		float extent,
		float span,
		float range,
		float fallback)
	{
		// Compares the field's share of the extent with the span's share of the range. Margin 60
		// in extent 400 gives 0.15. A span of 2 in 10 gives 0.2, which is larger, so the fallback
		// is returned. A span of 1 gives 0.1, so the result is 0.9*60=54.
		var a = margin / extent;
		var num = span / range;
		return (a > num)
			? (1f - num) *
			  margin
			: fallback;
	}

	protected virtual void ApplyAxisMargins()
	{
		if (!VerticalBounds.ᜀ() && !VerticalBounds.lak())
		{
			// The value-label width plus the gap goes on the side chosen by ᜮ(), and the other
			// side gets ᜰ().
			var val = GetValueLabelWidth() + VerticalBounds.ᜆ();
			kwu = VerticalBounds.ᜮ()
				? val
				: ᜰ();
			kwv = VerticalBounds.ᜮ()
				? ᜰ()
				: val;
		}

		EnsureHorizontalMargins();
	}

	protected virtual void LayoutPlotBounds()
	{
		if (HorizontalBounds.ᜀ() || HorizontalBounds.lak())
			return;
		// Runs first because it sets kxj and may rotate the labels, and both change the measured
		// height.
		FitCategoryLabels();
		var tickLabelSize = MeasureCategoryLabels(kxj);

		var val = tickLabelSize.Height + HorizontalBounds.ᜆ();

		kww = HorizontalBounds.ᜮ()
			? kxh()
			: val;
		kwx = HorizontalBounds.ᜮ()
			? val
			: kxh();
	}

	private void LayoutAxisTitle()
	{
		// With no title the method returns and kxm keeps whatever it held.
		if (ChartRoot.ᜈ().ᜂ() == null)
		{
			return;
		}

		var axis = kxa ? HorizontalBounds : VerticalBounds;
		kxm = new AxisLayout(ChartRoot.ᜈ(),
			axis,
			ChartWorkbook,
			kxc,
			kxd);
		if (kxa)
			kwu = Math.Max(kwu, kxm.ᜆ());
		kxm.ᜂ(kxa ? kwu : 0f, kxa ? kwv : 0f);
		// Under kxa, kww and kwx are replaced outright; otherwise the title height and gap are
		// added to kwx.
		if (kxa)
		{
			kww = kxh();
			kwx = kxm.ᜅ();
		}
		else
		{
			kwx += kxm.ᜅ() + HorizontalBounds.ᜆ();
		}
	}

	private void FitCategoryLabels()
	{
		kxj = ᜯ();
		// When MathUtil.ᜀ rejects the current angle, only the wrap width is narrowed and no
		// rotation is tried.
		if (!MathUtil.ᜀ(HorizontalBounds.las().ᜁ().ᜃ().ᜂ()))
		{
			kxj = Math.Min(ᜯ(), kxg());
			return;
		}

		var num4 = GetCategoryLabelWidth();
		var sizeF = MeasureCategoryLabels(kxj);
		if (sizeF.Width <= num4)
		{
			EnsureLabelOverhangMargins();
			return;
		}

		// Second try: wrap each label to the slot width and re-measure.
		kxj = num4;
		if (MeasureCategoryLabels(kxj).Width <= num4)
		{
			EnsureLabelOverhangMargins();
			return;
		}

		kxj = ᜯ();
		if (kxd)
		{
			var num = HorizontalBounds.ᜮ()
				? ChartWorkbook.ᜃ().Height - kxc.Bottom
				: kxc.Top;
			// A label of width w turned 45 degrees needs w/√2 of height. If the space outside kxc
			// is smaller than that, the labels stay unrotated.
			var num2 = (float)Math.Sqrt(sizeF.Width *
			                            sizeF.Width / 2f);
			if (num < num2)
			{
				return;
			}
		}

		if (sizeF.Width >= num4)
			HorizontalBounds.las().ᜁ().ᜀ(new RotateTransform(sprὂ.ᜁ(-45d)));
		// Saved because the -90 case restores the side fields from before the -45 overhang
		// adjustment.
		var width = kwu;
		var height = kwv;
		EnsureLabelOverhangMargins();
		num4 = GetCategoryLabelWidth();
		var num5 = ChartMath.ᜀ(HorizontalBounds.las(),
			ChartWorkbook,
			false);
		if (num5 >= num4)
		{
			HorizontalBounds.las().ᜁ().ᜀ(new RotateTransform(sprὂ.ᜁ(-90d)));
			kwu = width;
			kwv = height;
		}
	}

	private void EnsureLabelOverhangMargins()
	{
		var num3 = GetLabelOverhang(true);
		var num4 = GetLabelOverhang(false);
		// Re-measures after each raise and repeats until neither field is below its overhang. The
		// fields only ever grow here.
		while (kwu < num3 || kwv < num4)
		{
			kwu = Math.Max(kwu,
				num3);
			kwv = Math.Max(kwv, num4);
			num3 = GetLabelOverhang(true);
			num4 = GetLabelOverhang(false);
		}
	}

	private float GetCategoryLabelWidth()
	{
		int num4;
		// Counts label slots. Thirteen major ticks at interval 3 give round(4.33)=4; at interval 1
		// they give 12 gaps.
		if (GetHorizontalLabelInterval() > 1)
		{
			num4 = (int)Math.Round(HorizontalBounds.
					ᜬ()
					.ᜌ() /
				(double)GetHorizontalLabelInterval());
		}
		else
		{
			num4 = HorizontalBounds.ᜬ().ᜌ() - 1;
		}

		if (kxd)
		{
			var rectangleF = kxc;
			return rectangleF.Width / num4;
		}

		return ᜯ() / num4;
	}

	private SizeF MeasureCategoryLabels(float maxWidth)
	{
		var a = 0f;
		var num = 0f;
		// Covers every tick, including those BuildPrimaryTickMarks skips. Width and height may
		// come from different labels.
		for (var i = 0; i < HorizontalBounds.ᜬ().ᜇ().Length; i++)
		{
			var tick = HorizontalBounds.ᜬ().ᜇ()[i];
			var label = tick.ᜀ(maxWidth,
				HorizontalBounds.las(),
				HorizontalBounds.ᜅ(),
				ChartWorkbook);
			a = Math.Max(label.ᜂ().Width, a);
			num = Math.Max(label.ᜂ().Height, num);
		}

		return new SizeF(a, num);
	}

	private float GetLabelOverhang(bool leading)
	{
		if (HorizontalBounds.lak() || HorizontalBounds.ᜀ())
			return 0f;

		// The leading side uses the first tick unless the axis is mirrored.
		var labelSize = MeasureEdgeLabel(leading
			? !HorizontalBounds.ᜣ()
			: HorizontalBounds.ᜣ());

		var degree = HorizontalBounds.las().ᜁ().ᜃ().ᜂ();

		if (degree > 0.0 && degree < 90.0)
		{
			if (leading == HorizontalBounds.ᜮ())
			{
				return 0f;
			}
		}
		else if (degree < 0.0 && degree > -90.0)
		{
			if (leading != HorizontalBounds.ᜮ())
			{
				return 0f;
			}
		}
		else
		{
			// Unrotated labels overhang by half their width, or not at all when the half-step
			// shift already centres them inside the slot.
			return HorizontalBounds.ᜨ()
				? 0f
				: labelSize.Width / 2f;
		}

		// Rotated labels overhang by their full width, less half a slot when shifted. Width 50 and
		// spacing 40 give 30.
		return HorizontalBounds.ᜨ()
			? labelSize.Width - GetSeriesSpacing() / 2f
			: labelSize.Width;
	}

	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		var ticks = HorizontalBounds.ᜬ().ᜇ();
		var index = fromStart
			? 0
			: ticks.Length - 1;
		var tickMark = ticks[index];
		if (fromStart)
		{
			// Walks inward from the chosen end past ticks whose ᜉ() is 0.
			while (tickMark.ᜉ() == 0 &&
			       index < ticks.Length)
			{
				tickMark = ticks[index++];
			}
		}
		else
		{
			while (tickMark.ᜉ() == 0 &&
			       index >= 0)
			{
				tickMark = ticks[index--];
			}
		}

		var label = tickMark.ᜀ(kxj,
			HorizontalBounds.las(),
			HorizontalBounds.ᜅ(),
			ChartWorkbook);
		return label.ᜂ().Size;
	}

	private SizeF MeasureLabels(DataSeries[] ticks, ChartAxis axis)
	{
		var a = 0f;
		var num = 0f;
		for (var i = 0; i < ticks.Length; i++)
		{
			var label =
				ticks[i].ᜀ(GetAvailableLabelWidth(),
					axis.las(),
					axis.ᜅ(),
					ChartWorkbook);
			a = Math.Max(a, label.ᜂ().Width);
			num = Math.Max(num, label.ᜂ().Height);
		}

		return new SizeF(a, num);
	}

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	private float GetAvailableLabelWidth()
	{
		// Without kxd this is ChartWorkbook.ᜈ(). Otherwise it is the room outside kxc on the side
		// where the vertical labels sit.
		if (!kxd)
		{
			return ChartWorkbook.ᜈ();
		}

		if (VerticalBounds.ᜮ())
		{
			var rectangleF = kxc;
			return rectangleF.Left +
			       ᜰ();
		}

		var sizeF = ChartWorkbook.ᜃ();
		var width = sizeF.Width;
		var rectangleF2 = kxc;
		return width -
		       rectangleF2.Right;
	}

	private float GetVerticalScale()
	{
		return kxg() / VerticalBounds.ᜬ().ᜅ();
	}

	private float GetHorizontalScale()
	{
		return ᜯ() / HorizontalBounds.ᜬ().ᜅ();
	}

	private float GetVerticalSpanFromOrigin()
	{
		// Measures from ᜄ() to the ᜈ() end when ᜣ() holds, else to the ᜋ() end. Abs makes the
		// order irrelevant: ᜋ()=0 and ᜄ()=3 give 3, leaving 7 of a range of 10.
		var result = VerticalBounds.ᜬ().ᜈ() - VerticalBounds.ᜬ().ᜄ();
		if (!VerticalBounds.ᜣ())
		{
			result = VerticalBounds.ᜬ().ᜄ() - VerticalBounds.ᜬ().ᜋ();
		}

		return Math.Abs(result);
	}

	private float GetVerticalSpanRemaining()
	{
		return VerticalBounds.ᜬ().ᜅ() - GetVerticalSpanFromOrigin();
	}

	private float GetHorizontalSpanFromOrigin()
	{
		var result = HorizontalBounds.ᜬ().ᜈ() - HorizontalBounds.ᜬ().ᜄ();
		if (!HorizontalBounds.ᜣ())
		{
			result = HorizontalBounds.ᜬ().ᜄ() - HorizontalBounds.ᜬ().ᜋ();
		}

		return Math.Abs(result);
	}

	private float GetHorizontalSpanRemaining()
	{
		return HorizontalBounds.ᜬ().ᜅ() - GetHorizontalSpanFromOrigin();
	}

	private float GetValueLabelWidth()
	{
		return GetValueLabelsSize().Width;
	}

	private float GetVerticalCategoryStep()
	{
		// n ticks leave n-1 gaps, so 5 ticks over 200 give 50 each.
		return kxg() / (VerticalBounds.ᜬ().ᜇ().Length - 1);
	}

	private float GetVerticalMajorStep()
	{
		return kxg() / (VerticalBounds.ᜬ().ᜌ() - 1);
	}

	private int GetVerticalLabelInterval()
	{
		return ChartMath.ᜀ(GetVerticalMajorStep(), VerticalBounds.las(),
			ChartWorkbook);
	}

	protected float GetSeriesSpacing()
	{
		return ᜯ() / (HorizontalBounds.ᜬ().ᜇ().Length - 1);
	}

	private float GetHorizontalMajorStep()
	{
		return ᜯ() / (HorizontalBounds.ᜬ().ᜌ() - 1);
	}

	private int GetHorizontalLabelInterval()
	{
		// A positive interval on the axis wins; otherwise one is computed from the major step and
		// the label format.
		return HorizontalBounds.ᜯ() > 0
			? HorizontalBounds.ᜯ()
			: ChartMath.ᜀ(GetHorizontalMajorStep(), HorizontalBounds.las(),
				ChartWorkbook);
	}

	private float GetHorizontalHalfStep()
	{
		// Returns zero unless ᜨ() holds; the callers use it to move points half a slot along the
		// axis.
		if (!HorizontalBounds.ᜨ())
		{
			return 0f;
		}

		return GetSeriesSpacing() / 2f;
	}

	private float GetVerticalHalfStep()
	{
		if (!VerticalBounds.ᜨ())
		{
			return 0f;
		}

		return GetVerticalCategoryStep() / 2f;
	}

	private SizeF GetValueLabelsSize()
	{
		// Measured on the first call and reused. A measured size of zero counts as empty and is
		// measured again.
		if (kxi.IsEmpty)
		{
			kxi = MeasureLabels(VerticalBounds.ᜬ().ᜇ(), VerticalBounds);
		}

		return kxi;
	}
}
