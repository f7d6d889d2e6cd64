/*
 * Lays out a two-axis chart plane. It maps data values to drawing coordinates, draws gridlines,
 * tick marks and value labels, and sizes the margins kzo, kzp, kzq and kzr around the plot.
 * MapToPlane reads those margins, and most other methods route values through it, so UpdateLayout
 * has to settle the margins before any point is mapped. UpdateLayout runs its margin steps in a
 * fixed order: label sizes first, then the lag helper, then crossing adjustments, then minimums.
 * kzu decides which of the two values passed to ToPlanePoint becomes x.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianChartLayout : ChartPlaneBase
{
	/// <summary>
	/// Maps the ᜄ() value of both ranges. RenderXAxis and RenderYAxis draw their lines at these
	/// same values, so the result is where the two lines cross.
	/// </summary>
	public override PointF GetOrigin()
	{
		return MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜄ());
	}

	public override PointF ToPlanePoint(float first, float second)
	{
		// When kzu is false the inputs swap: (3, 10) maps as x=10, y=3.
		float x = kzu ? first : second;
		float y = kzu ? second : first;
		PointF point = MapToPlane(x, y);
		// Moves right by half a kzs step and up by half a kzt step when that axis's ᜨ() is set,
		// which centers the point between ticks; otherwise each shift is 0.
		return new PointF(point.X + GetHorizontalHalfStep(), point.Y - GetVerticalHalfStep());
	}

	protected PointF MapToPlane(float x, float y)
	{
		// Values become offsets from each range's start ᜋ() before scaling.
		x -= kzs.ᜬ().ᜋ();
		y -= kzt.ᜬ().ᜋ();
		float left;
		// When ᜣ() is set, x is measured leftward from the far end. With ᜯ()=400, scale 40 and
		// offset 2, left = 400 - 80 = 320.
		if (kzs.ᜣ())
		{
			left = ᜯ() - x * GetHorizontalScale();
		}
		else
		{
			left = x * GetHorizontalScale();
		}
		left += kzo;
		float top;
		// Drawing y grows downward, so by default the offset is subtracted from laa(); ᜣ() instead
		// measures down from the top. With laa()=300, scale 30 and offset 2, top = 240.
		if (kzt.ᜣ())
		{
			top = y * GetVerticalScale();
		}
		else
		{
			top = laa() - y * GetVerticalScale();
		}
		top += kzq;
		return new PointF(left, top);
	}

	protected override void RenderXAxis()
	{
		// Start and end span the whole kzt range. DrawAxisTicks uses only their Y, giving one
		// full-height line per kzs tick: a minor pass when ᜧ() is set and a major pass when ldi()
		// is set.
		PointF start = MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜋ());
		PointF end = MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜈ());
		if (kzs.ᜧ() != null)
		{
			DrawAxisTicks(kzs, start, end, true, false);
		}
		if (kzs.ldi() != null)
		{
			DrawAxisTicks(kzs, start, end, true, true);
		}
	}

	protected override void RenderYAxis()
	{
		PointF start = MapToPlane(kzs.ᜬ().ᜋ(), kzt.ᜬ().ᜄ());
		PointF end = MapToPlane(kzs.ᜬ().ᜈ(), kzt.ᜬ().ᜄ());
		if (kzt.ᜧ() != null)
		{
			DrawAxisTicks(kzt, start, end, false, false);
		}
		if (kzt.ldi() != null)
		{
			DrawAxisTicks(kzt, start, end, false, true);
		}
	}

	protected virtual void DrawAxisTicks(AxisModel axis, PointF start, PointF end, bool horizontal, bool major)
	{
		ChartSeries[] ticks = major ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
		AxisLabelInfo info = major ? axis.ldi() : axis.ᜧ();
		foreach (ChartSeries tick in ticks)
		{
			// The tick value is mapped on both axes, but only one component of the result is used,
			// depending on horizontal.
			PointF point = MapToPlane(tick.ᜀ(), tick.ᜀ());
			PointF from = horizontal ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF to = horizontal ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			ᜀ(from, to, info, major);
		}
	}

	protected override AxisFormat BuildPrimaryTicks()
	{
		PointF start = MapToPlane(kzs.ᜬ().ᜋ(), kzt.ᜬ().ᜄ());
		PointF end = MapToPlane(kzs.ᜬ().ᜈ(), kzt.ᜬ().ᜄ());
		AxisFormat format = new AxisFormat();
		// kzv.ᜀ(format) and the kzv.ᜂ() at the end bracket all drawing in this method, so new
		// drawing calls must stay between them.
		kzv.ᜀ(format);
		ᜀ(start, end, kzs.ᜅ());
		for (int i = 0; i < kzs.ᜬ().ᜇ().Length; i++)
		{
			ChartSeries tick = kzs.ᜬ().ᜇ()[i];
			// Skipped ticks still advance i, so both the thinning and the label interval count
			// them.
			if (!tick.ᜃ())
			{
				continue;
			}
			PointF point = MapToPlane(tick.ᜀ(), kzt.ᜬ().ᜄ());
			if (kzs.ldj() != TickMark.None)
			{
				float from = point.Y;
				float to = point.Y;
				// Cross extends ᜑ() on both sides; Inside and Outside extend one side, chosen by
				// ᜍ(). With ᜑ()=5 at Y 200, Cross runs 205 to 195 and Outside on Bottom runs 205
				// to 200.
				switch (kzs.ldj())
				{
				case TickMark.Cross:
					from += kzs.ᜑ();
					to -= kzs.ᜑ();
					break;
				case TickMark.Inside:
					from += kzs.ᜍ() == AxisPosition.Top ? kzs.ᜑ() : -kzs.ᜑ();
					break;
				case TickMark.Outside:
					from += kzs.ᜍ() == AxisPosition.Bottom ? kzs.ᜑ() : -kzs.ᜑ();
					break;
				}
				// ᜁ() of 0 draws every tick. It is tested before the modulus, so the modulus never
				// divides by zero.
				if (i == 0 || kzs.ᜁ() == 0 || i % kzs.ᜁ() == 0)
				{
					ᜀ(new PointF(point.X, from), new PointF(point.X, to), kzs.ᜅ());
				}
			}
			// When lag exists and kzu is true, no labels are laid out here.
			if ((lag == null || !kzu) && i % GetPrimaryLabelInterval() == 0)
			{
				ᜁ(tick, false);
			}
		}
		kzv.ᜂ();
		return format;
	}

	protected override AxisFormat BuildSecondaryTicks()
	{
		PointF start = MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜋ());
		PointF end = MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜈ());
		AxisFormat format = new AxisFormat();
		kzv.ᜀ(format);
		ᜀ(start, end, kzt.ᜅ());
		for (int i = 0; i < kzt.ᜬ().ᜇ().Length; i++)
		{
			ChartSeries tick = kzt.ᜬ().ᜇ()[i];
			if (!tick.ᜃ())
			{
				continue;
			}
			PointF point = MapToPlane(kzs.ᜬ().ᜄ(), tick.ᜀ());
			if (kzt.ldj() != TickMark.None)
			{
				float from = point.X;
				float to = point.X;
				switch (kzt.ldj())
				{
				case TickMark.Cross:
					from += kzt.ᜑ();
					to -= kzt.ᜑ();
					break;
				case TickMark.Inside:
					from += kzt.ᜍ() == AxisPosition.Left ? kzt.ᜑ() : -kzt.ᜑ();
					break;
				case TickMark.Outside:
					from += kzt.ᜍ() == AxisPosition.Right ? kzt.ᜑ() : -kzt.ᜑ();
					break;
				}
				// Unlike the kzs ticks, every kzt tick mark is drawn, with no ᜁ() thinning.
				ᜀ(new PointF(from, point.Y), new PointF(to, point.Y), kzt.ᜅ());
			}
			if (i % GetSecondaryLabelInterval() == 0)
			{
				ᜁ(tick, true);
			}
		}
		kzv.ᜂ();
		return format;
	}

	protected override void LayoutSeriesLabel(ChartSeries item, bool vertical)
	{
		// Vertical labels anchor at kzs's ᜆ() value and the item's value on kzt; horizontal labels
		// use the reverse.
		float x = vertical ? kzs.ᜬ().ᜆ() : item.ᜀ();
		float y = vertical ? item.ᜀ() : kzt.ᜬ().ᜆ();
		AxisModel axis = vertical ? kzt : kzs;
		PointF anchor = MapToPlane(x, y);
		// lad is the width chosen in FitCategoryLabels, so that step must have run first.
		float maxWidth = vertical ? GetLabelMaxWidth() : lad;
		sprỘ label = item.ᜀ(maxWidth, axis.ldo(), axis.ᜅ(), kzv);
		PointF position = vertical ? GetVerticalLabelPosition(axis, label, anchor) : GetHorizontalLabelPosition(axis, label, anchor);
		label.ᜃ().ᜀ().ᜀ(position.X, position.Y);
		kzv.ᜅ().ᜁ((ChartDrawingItem)label.ᜃ());
	}

	protected override void LayoutLegend()
	{
		if (lag == null)
		{
			return;
		}
		// When kzu is false, the helper gets zero side margins instead of kzo and kzp.
		float left = kzu ? kzo : 0f;
		float right = kzu ? kzp : 0f;
		AxisFormat legend = lag.ᜁ(left, right);
		// The top comes from margin kzr when kzx is set; otherwise it comes from the helper's own
		// ᜅ() height.
		float top = kzx ? kzw.Height - kzr : kzw.Height - lag.ᜅ();
		float offset = kzo - lag.ᜆ();
		if (!kzx && !kzu)
		{
			offset = 0f;
		}
		legend.ᜀ(new ChartOutline());
		legend.ᜀ().ᜀ(offset, top);
		kzv.ᜅ().ᜁ((ChartDrawingItem)legend);
	}

	private PointF GetVerticalLabelPosition(AxisModel axis, sprỘ label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		// Moves up by the half step, then up by half the label height, so the label centers on the
		// slot.
		y += -GetVerticalHalfStep() - label.ᜂ().Height / 2f;
		float shift;
		// When ᜮ() is false the label sits a ᜆ() gap to the right of the anchor; otherwise its
		// right edge sits that gap to the left.
		if (!axis.ᜮ())
		{
			shift = kzt.ᜆ();
		}
		else
		{
			shift = -(label.ᜂ().Width + kzt.ᜆ());
		}
		x += shift;
		return new PointF(x, y);
	}

	private PointF GetHorizontalLabelPosition(AxisModel axis, sprỘ label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		// When ᜮ() is false the label sits fully above the anchor plus the gap; otherwise it sits
		// the gap below.
		if (!axis.ᜮ())
		{
			y += -(label.ᜂ().Height + kzs.ᜆ());
		}
		else
		{
			y += kzs.ᜆ();
		}
		double angle = kzs.ldo().ᜁ().ᜃ().ᜂ();
		double radians = kzs.ldo().ᜁ().ᜃ().ᜃ();
		float rotatedWidth = AxisMath.ᜀ(kzs.ldo(), kzv, false);
		float shift = (float)(rotatedWidth / 2f * Math.Sin(radians));
		// For tilted labels, one edge aligns at the slot center and is nudged by half the rotated
		// width times the sine, with the side set by angle sign and ᜮ(). Other angles center the
		// label: half step 20 and width 30 give x += 5.
		if (angle > 0d && angle < 90d)
		{
			if (!axis.ᜮ())
			{
				x += GetHorizontalHalfStep() - label.ᜂ().Width + shift;
			}
			else
			{
				x += GetHorizontalHalfStep() + shift;
			}
		}
		else if (angle < 0d && angle > -90d)
		{
			if (!axis.ᜮ())
			{
				x += GetHorizontalHalfStep() + shift;
			}
			else
			{
				x += GetHorizontalHalfStep() - label.ᜂ().Width + shift;
			}
		}
		else
		{
			x += GetHorizontalHalfStep() - label.ᜂ().Width / 2f;
		}
		return new PointF(x, y);
	}

	internal float ComputeSpacing(int count, int gapWidth, int overlap)
	{
		float step = kzu ? GetPrimaryStep() : GetSecondaryStep();
		// count 3, gapWidth 150, overlap 0 gives a divisor of 4.5, so a step of 90 yields 20.
		// Overlap 100 lowers the divisor to 2.5, yielding 36.
		return step / (count + gapWidth / 100f - overlap / 100f * (count - 1));
	}

	protected override void UpdateLayout()
	{
		// Later steps read margins set by earlier ones. LayoutAxisLabelHelper can overwrite kzq
		// and kzr, and the minimums come last so no margin ends below its floor.
		ApplyHorizontalMargins();
		ApplyVerticalMargins();
		LayoutAxisLabelHelper();
		ApplyCrossingMargins();
		ApplyMinimumMargins();
	}

	private void ApplyCrossingMargins()
	{
		// With ᜏ() set, the margin on the side chosen by ᜮ() is rescaled from the part of the
		// other range between its crossing value ᜄ() and one end.
		if (kzs.ᜏ())
		{
			if (kzs.ᜮ())
			{
				kzr = AdjustMargin(kzr, kzw.Height, GetSecondaryCrossSpan(), kzt.ᜬ().ᜅ(), lab());
			}
			else
			{
				kzq = AdjustMargin(kzq, kzw.Height, GetSecondaryRemainingSpan(), kzt.ᜬ().ᜅ(), lab());
			}
		}
		if (kzt.ᜏ())
		{
			if (kzt.ᜮ())
			{
				kzo = AdjustMargin(kzo, kzw.Width, GetPrimaryCrossSpan(), kzs.ᜬ().ᜅ(), GetLabelOverhang(true));
			}
			else
			{
				kzp = AdjustMargin(kzp, kzw.Width, GetPrimaryRemainingSpan(), kzs.ᜬ().ᜅ(), GetLabelOverhang(false));
			}
		}
	}

	private void ApplyMinimumMargins()
	{
		ApplyMinimumHorizontalMargins();
		ApplyMinimumVerticalMargins();
	}

	private void ApplyMinimumHorizontalMargins()
	{
		kzo = Math.Max(kzo, ᜰ());
		kzp = Math.Max(kzp, ᜰ());
	}

	private void ApplyMinimumVerticalMargins()
	{
		kzq = Math.Max(kzq, lab());
		kzr = Math.Max(kzr, lab());
	}

	private static float AdjustMargin(float margin, float extent, float span, float range, float fallback)
	{
		// If the margin's share of extent exceeds span/range, it is scaled by (1 - limit);
		// otherwise it is replaced by fallback. Margin 60 on extent 300 (0.2) against span 1 of
		// range 10 (0.1) returns 54.
		float ratio = margin / extent;
		float limit = span / range;
		if (!(ratio <= limit))
		{
			return (1f - limit) * margin;
		}
		return fallback;
	}

	protected virtual void ApplyHorizontalMargins()
	{
		// The label width plus the gap goes on the side ᜮ() selects, and the other side gets ᜰ().
		// When ldg() or ᜀ() is set, the margins are left as they are and only floored.
		if (!kzt.ldg() && !kzt.ᜀ())
		{
			float width = GetSecondaryLabelsWidth() + kzt.ᜆ();
			kzo = kzt.ᜮ() ? width : ᜰ();
			kzp = kzt.ᜮ() ? ᜰ() : width;
		}
		ApplyMinimumHorizontalMargins();
	}

	protected virtual void ApplyVerticalMargins()
	{
		if (kzs.ldg() || kzs.ᜀ())
		{
			return;
		}
		// Unlike ApplyHorizontalMargins, this does not floor the margins; ApplyMinimumMargins does
		// that later.
		FitCategoryLabels();
		SizeF size = MeasureCategoryLabels(lad);
		float height = size.Height + kzs.ᜆ();
		kzq = kzs.ᜮ() ? lab() : height;
		kzr = kzs.ᜮ() ? height : lab();
	}

	private void LayoutAxisLabelHelper()
	{
		// Without this source, lag keeps whatever value it already held.
		if (laf.ᜈ().ᜂ() == null)
		{
			return;
		}
		AxisModel axis = kzu ? kzs : kzt;
		lag = new AxisLabelHelper(laf.ᜈ(), axis, kzv, kzw, kzx);
		if (kzu)
		{
			kzo = Math.Max(kzo, lag.ᜆ());
		}
		float left = kzu ? kzo : 0f;
		float right = kzu ? kzp : 0f;
		lag.ᜂ(left, right);
		if (!kzu)
		{
			// When kzu is false, the helper's height plus the kzs gap is added to kzr. When kzu is
			// true, kzq and kzr are replaced outright.
			kzr += lag.ᜅ() + kzs.ᜆ();
		}
		else
		{
			kzq = lab();
			kzr = lag.ᜅ();
		}
	}

	private void FitCategoryLabels()
	{
		lad = ᜯ();
		// When ColorConverter.ᜀ rejects the current angle, the label rotation is kept and the
		// width is only capped.
		if (!ColorConverter.ᜀ(kzs.ldo().ᜁ().ᜃ().ᜂ()))
		{
			lad = Math.Min(ᜯ(), laa());
			return;
		}
		// Fitting tries, in order: full width, then wrapping to the slot, then -45 degrees, then
		// -90 degrees. Each stage that fits returns.
		float available = GetCategorySlotWidth();
		SizeF size = MeasureCategoryLabels(lad);
		if (size.Width <= available)
		{
			EnsureLabelOverhang();
			return;
		}
		lad = available;
		SizeF wrapped = MeasureCategoryLabels(lad);
		if (wrapped.Width <= available)
		{
			EnsureLabelOverhang();
			return;
		}
		lad = ᜯ();
		if (kzx)
		{
			float room = kzs.ᜮ() ? kzv.ᜃ().Height - kzw.Bottom : kzw.Top;
			// Equals width/√2, the height of a 45-degree rotated label: width 100 needs about 70.7
			// of room.
			float diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
			if (room < diagonal)
			{
				return;
			}
		}
		if (size.Width >= available)
		{
			kzs.ldo().ᜁ().ᜀ(new ChartTransform(sprἿ.ᜁ(-45d)));
		}
		// Margins are saved before the overhang pass so the -90 degree case can restore them.
		float left = kzo;
		float right = kzp;
		EnsureLabelOverhang();
		available = GetCategorySlotWidth();
		float rotatedWidth = AxisMath.ᜀ(kzs.ldo(), kzv, false);
		if (rotatedWidth >= available)
		{
			kzs.ldo().ᜁ().ᜀ(new ChartTransform(sprἿ.ᜁ(-90d)));
			kzo = left;
			kzp = right;
		}
	}

	private void EnsureLabelOverhang()
	{
		float left = GetLabelOverhang(true);
		float right = GetLabelOverhang(false);
		// Overhangs are recomputed after each margin change, and the loop repeats until both
		// margins cover them.
		while (kzo < left || kzp < right)
		{
			kzo = Math.Max(kzo, left);
			kzp = Math.Max(kzp, right);
			left = GetLabelOverhang(true);
			right = GetLabelOverhang(false);
		}
	}

	private float GetCategorySlotWidth()
	{
		int slots;
		// ᜌ() of 11 with interval 2 gives Math.Round(5.5) = 6 slots; interval 1 gives 10 slots.
		if (GetPrimaryLabelInterval() > 1)
		{
			slots = (int)Math.Round((double)kzs.ᜬ().ᜌ() / (double)GetPrimaryLabelInterval());
		}
		else
		{
			slots = kzs.ᜬ().ᜌ() - 1;
		}
		if (kzx)
		{
			return kzw.Width / slots;
		}
		return ᜯ() / slots;
	}

	private SizeF MeasureCategoryLabels(float maxWidth)
	{
		// Width and height are maximized separately, so they may come from different labels.
		float width = 0f;
		float height = 0f;
		ChartSeries[] items = kzs.ᜬ().ᜇ();
		for (int i = 0; i < items.Length; i++)
		{
			sprỘ label = items[i].ᜀ(maxWidth, kzs.ldo(), kzs.ᜅ(), kzv);
			width = Math.Max(label.ᜂ().Width, width);
			height = Math.Max(label.ᜂ().Height, height);
		}
		return new SizeF(width, height);
	}

	private float GetLabelOverhang(bool leading)
	{
		if (kzs.ldg() || kzs.ᜀ())
		{
			return 0f;
		}
		// ᜣ() flips which end of the tick list lies on this side.
		bool fromStart = leading ? !kzs.ᜣ() : kzs.ᜣ();
		SizeF size = MeasureEdgeLabel(fromStart);
		double angle = kzs.ldo().ᜁ().ᜃ().ᜂ();
		if (angle > 0d && angle < 90d)
		{
			if (kzs.ᜮ() == leading)
			{
				return 0f;
			}
			return kzs.ᜨ() ? size.Width - GetPrimaryStep() / 2f : size.Width;
		}
		if (angle < 0d && angle > -90d)
		{
			if (kzs.ᜮ() != leading)
			{
				return 0f;
			}
			return kzs.ᜨ() ? size.Width - GetPrimaryStep() / 2f : size.Width;
		}
		// Unrotated labels overhang by half their width when they sit on ticks, and by nothing
		// when ᜨ() centers them in slots.
		return kzs.ᜨ() ? 0f : size.Width / 2f;
	}

	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		ChartSeries[] items = kzs.ᜬ().ᜇ();
		int index = fromStart ? 0 : items.Length - 1;
		int step = fromStart ? 1 : -1;
		ChartSeries item = items[index];
		// Items with ᜉ() of 0 are skipped from the chosen end; if every item is skipped, the last
		// one checked is measured.
		while (item.ᜉ() == 0)
		{
			index += step;
			if (index < 0 || index >= items.Length)
			{
				break;
			}
			item = items[index];
		}
		sprỘ label = item.ᜀ(lad, kzs.ldo(), kzs.ᜅ(), kzv);
		return label.ᜂ().Size;
	}

	private SizeF MeasureLabels(ChartSeries[] items, AxisModel axis)
	{
		float width = 0f;
		float height = 0f;
		foreach (ChartSeries item in items)
		{
			sprỘ label = item.ᜀ(GetLabelMaxWidth(), axis.ldo(), axis.ᜅ(), kzv);
			width = Math.Max(width, label.ᜂ().Width);
			height = Math.Max(height, label.ᜂ().Height);
		}
		return new SizeF(width, height);
	}

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	private float GetLabelMaxWidth()
	{
		// With kzx set, the room runs from kzw to the surface edge on the side chosen by kzt.ᜮ().
		if (!kzx)
		{
			return kzv.ᜈ();
		}
		if (kzt.ᜮ())
		{
			return kzw.Left + ᜰ();
		}
		return kzv.ᜃ().Width - kzw.Right;
	}

	private float GetVerticalScale()
	{
		// Units per pixel come from laa() over the range length ᜅ(): 300 / 10 = 30.
		return laa() / kzt.ᜬ().ᜅ();
	}

	private float GetHorizontalScale()
	{
		return ᜯ() / kzs.ᜬ().ᜅ();
	}

	private float GetSecondaryCrossSpan()
	{
		float span;
		if (kzt.ᜣ())
		{
			// This is the distance from the crossing value ᜄ() to one range end, chosen by ᜣ().
			// Abs keeps it positive whichever way the range runs.
			span = kzt.ᜬ().ᜈ() - kzt.ᜬ().ᜄ();
		}
		else
		{
			span = kzt.ᜬ().ᜄ() - kzt.ᜬ().ᜋ();
		}
		return Math.Abs(span);
	}

	private float GetSecondaryRemainingSpan()
	{
		return kzt.ᜬ().ᜅ() - GetSecondaryCrossSpan();
	}

	private float GetPrimaryCrossSpan()
	{
		float span;
		if (kzs.ᜣ())
		{
			span = kzs.ᜬ().ᜈ() - kzs.ᜬ().ᜄ();
		}
		else
		{
			span = kzs.ᜬ().ᜄ() - kzs.ᜬ().ᜋ();
		}
		return Math.Abs(span);
	}

	private float GetPrimaryRemainingSpan()
	{
		return kzs.ᜬ().ᜅ() - GetPrimaryCrossSpan();
	}

	private float GetSecondaryLabelsWidth()
	{
		return GetSecondaryLabelsSize().Width;
	}

	private float GetSecondaryStep()
	{
		// Max keeps a single tick from dividing by zero; 5 ticks over 300 gives 75.
		return laa() / Math.Max(kzt.ᜬ().ᜇ().Length - 1, 1);
	}

	private float GetSecondaryUnitStep()
	{
		return laa() / (kzt.ᜬ().ᜌ() - 1);
	}

	private int GetSecondaryLabelInterval()
	{
		return AxisMath.ᜀ(GetSecondaryUnitStep(), kzt.ldo(), kzv);
	}

	protected float GetPrimaryStep()
	{
		return ᜯ() / Math.Max(kzs.ᜬ().ᜇ().Length - 1, 1);
	}

	private float GetPrimaryUnitStep()
	{
		return ᜯ() / (kzs.ᜬ().ᜌ() - 1);
	}

	private int GetPrimaryLabelInterval()
	{
		// A positive ᜯ() is used as a fixed interval. Otherwise the interval is derived from the
		// unit step, kzs.ldo() and kzv.
		if (kzs.ᜯ() <= 0)
		{
			return AxisMath.ᜀ(GetPrimaryUnitStep(), kzs.ldo(), kzv);
		}
		return kzs.ᜯ();
	}

	private float GetHorizontalHalfStep()
	{
		if (!kzs.ᜨ())
		{
			return 0f;
		}
		return GetPrimaryStep() / 2f;
	}

	private float GetVerticalHalfStep()
	{
		if (!kzt.ᜨ())
		{
			return 0f;
		}
		return GetSecondaryStep() / 2f;
	}

	private SizeF GetSecondaryLabelsSize()
	{
		// The size is cached in lac. A measured result of zero width and height still counts as
		// empty, so in that case it is remeasured on every call.
		if (lac.IsEmpty)
		{
			lac = MeasureLabels(kzt.ᜬ().ᜇ(), kzt);
		}
		return lac;
	}
}
