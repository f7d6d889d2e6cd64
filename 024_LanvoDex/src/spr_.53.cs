/*
 * Maps chart values to pixel positions in a Cartesian plot area and draws its axis lines, tick
 * marks, tick labels and grid lines. Layout comes first: ᜂ sets the margins mcf, mch, mci and mce
 * from measured label sizes and from how far edge labels stick out, then trims them where an axis
 * crosses inside the plot. ValueToPoint uses these margins, with ᜠ() and ᜤ() as the plot extent,
 * and every drawing method turns tick values into points through it. Widest and tallest label
 * sizes are cached in owo and owp after the first measurement.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
internal partial class spr᭫ : aol {
	internal spr᭫(sprⰼ firstAxis, sprⰼ secondAxis, sprេ context, RectangleF bounds, bool calculateLayout) : base(firstAxis, secondAxis, context, bounds)  {
		// Both label caches are reset before ᜂ runs, so any label measurement during layout starts
		// from an empty cache.
		owo = SizeF.Empty;
		owp = SizeF.Empty;
		ᜂ(calculateLayout);
	}
	public override DmlChartPlaneType ᜨ {
		get {
			return DmlChartPlaneType.Cartesian;
		}
	}
	/// <summary>
	/// Gives pixels per value unit. For example, ᜤ() of 200 with mbz.ibd() of 10 gives 20.
	/// </summary>
	private float VerticalScale() {
		return ᜤ() / mbz.ibd();
	}
	private float HorizontalScale() {
		return ᜠ() / mbs.ibd();
	}
	private float VerticalCrossDistance() {
		// When ibg() is set, the distance is measured from ibe() instead of from ᜋ().
		if (mbz.ibg())
		{
			return Math.Abs(mbz.ibe() - mbz.ᜆ());
		}
		return Math.Abs(mbz.ᜆ() - mbz.ᜋ());
	}
	private float VerticalRemainder() {
		return mbz.ibd() - VerticalCrossDistance();
	}
	private float HorizontalCrossDistance() {
		if (mbs.ibg())
		{
			return Math.Abs(mbs.ibe() - mbs.ᜆ());
		}
		return Math.Abs(mbs.ᜆ() - mbs.ᜋ());
	}
	private float HorizontalRemainder() {
		return mbs.ibd() - HorizontalCrossDistance();
	}
	private bool AreHorizontalLabelsRotated() {
		// Labels are rotated when the widest label is wider than the space between the labels
		// actually shown. For example, 80 > 30 × 2 rotates them.
		return HorizontalLabelsWidth() > HorizontalTickSpacing() * HorizontalLabelStep();
	}
	private float VerticalLabelsWidth() {
		return VerticalLabelsSize().Width;
	}
	private float HorizontalLabelsWidth() {
		return HorizontalLabelsSize().Width;
	}
	private float HorizontalLabelsHeight() {
		return AreHorizontalLabelsRotated() ? GetRotatedWidth(HorizontalLabelsSize()) : HorizontalLabelsSize().Height;
	}
	private float VerticalTickSpacing() {
		// Ticks divide the extent into Length - 1 gaps. For example, 300 with 4 ticks gives 100.
		return ᜤ() / (mbz.ibc().Length - 1);
	}
	private int VerticalLabelStep() {
		return ark.ᜀ(VerticalTickSpacing(), mbz.iba(), mbu);
	}
	private float HorizontalTickSpacing() {
		return ᜠ() / (mbs.ibc().Length - 1);
	}
	private int HorizontalLabelStep() {
		return ark.ᜀ(HorizontalTickSpacing(), mbs.iba(), mbu);
	}
	private float HorizontalBetweenOffset() {
		// When ᜪ() is set, points and labels shift half a gap so they sit between ticks. With 100
		// spacing, that is 50.
		return mbs.ᜪ() ? HorizontalTickSpacing() / 2f : 0f;
	}
	private float VerticalBetweenOffset() {
		return mbz.ᜪ() ? VerticalTickSpacing() / 2f : 0f;
	}
	private SizeF HorizontalLabelsSize() {
		// A measured size of exactly 0×0 still reads as IsEmpty, so it is measured again on each
		// call.
		if (owo.IsEmpty)
		{
			owo = GetMaxLabelSize(mbs.ibc(), mbs);
		}
		return owo;
	}
	private SizeF VerticalLabelsSize() {
		if (owp.IsEmpty)
		{
			owp = GetMaxLabelSize(mbz.ibc(), mbz);
		}
		return owp;
	}
	public override PointF ibb() {
		return ValueToPoint(mbs.ᜆ(), mbz.ᜆ());
	}
	public override PointF ᜠ(float first, float second) {
		// mca decides which argument is horizontal, so callers pass values in series order and
		// this method swaps them as needed.
		float horizontalValue = mca ? first : second;
		float verticalValue = mca ? second : first;
		PointF pointF = ValueToPoint(horizontalValue, verticalValue);
		// Y is decreased by the offset because screen Y grows downward.
		return new PointF(pointF.X + HorizontalBetweenOffset(), pointF.Y - VerticalBetweenOffset());
	}
	private PointF ValueToPoint(float horizontalValue, float verticalValue) {
		// Values are made relative to ᜋ() before scaling, so ᜋ() lands at the start edge unless
		// ibg() flips the direction.
		horizontalValue -= mbs.ᜋ();
		verticalValue -= mbz.ᜋ();
		float num;
		if (mbs.ibg())
		{
			num = ᜠ() - horizontalValue * HorizontalScale();
		}
		else
		{
			num = horizontalValue * HorizontalScale();
		}
		num += mcf;
		float num2;
		if (mbz.ibg())
		{
			num2 = verticalValue * VerticalScale();
		}
		else
		{
			// Without ibg(), larger values go up. For example, with ᜤ()=200, scale 20 and a
			// relative value of 5, num2 = 200 - 100 = 100, before adding mci.
			num2 = ᜤ() - verticalValue * VerticalScale();
		}
		num2 += mci;
		return new PointF(num, num2);
	}
	protected override void ᜃ() {
		PointF a = ValueToPoint(mbs.ᜆ(), mbz.ᜋ());
		PointF pointF = ValueToPoint(mbs.ᜆ(), mbz.ibe());
		// Minor lines (ᜩ) are emitted before major lines (iav), so major lines are drawn after
		// them. A null format skips that set.
		if (mbs.ᜩ() != null)
		{
			DrawGridLines(mbs, a, pointF, true, false);
		}
		if (mbs.iav() != null)
		{
			DrawGridLines(mbs, a, pointF, true, true);
		}
	}
	protected override void ᜁ() {
		PointF pointF = ValueToPoint(mbs.ᜋ(), mbz.ᜆ());
		PointF pointF2 = ValueToPoint(mbs.ibe(), mbz.ᜆ());
		if (mbz.ᜩ() != null)
		{
			DrawGridLines(mbz, pointF, pointF2, false, false);
		}
		if (mbz.iav() != null)
		{
			DrawGridLines(mbz, pointF, pointF2, false, true);
		}
	}
	private void DrawGridLines(sprⰼ axis, PointF start, PointF end, bool vertical, bool major) {
		zb[] array = major ? axis.ibc() : axis.ᜥ();
		acg lineFormat = major ? axis.iav() : axis.ᜩ();
		for (int i = 0; i < array.Length; i++)
		{
			zb tick = array[i];
			// Both arguments are the tick value, and only the coordinate along the axis being
			// drawn is kept.
			PointF pointF = ValueToPoint(tick.ᜀ(), tick.ᜀ());
			PointF lineStart = vertical ? new PointF(pointF.X, start.Y) : new PointF(start.X, pointF.Y);
			PointF lineEnd = vertical ? new PointF(pointF.X, end.Y) : new PointF(end.X, pointF.Y);
			ᜀ(lineStart, lineEnd, lineFormat, major);
		}
	}
	protected override void ᜀ() {
		PointF a = ValueToPoint(mbs.ᜋ(), mbz.ᜆ());
		PointF b = ValueToPoint(mbs.ibe(), mbz.ᜆ());
		// The axis line runs along mbz.ᜆ(), the crossing value, from ᜋ() to ibe().
		ᜀ(a, b, mbs.ᜊ());
		for (int c = 0; c < mbs.ibc().Length; c++)
		{
			zb tick = mbs.ibc()[c];
			PointF pointF = ValueToPoint(tick.ᜀ(), mbz.ᜆ());
			// The tick mark extends mbt pixels up for a Top axis and down otherwise.
			float num = mbs.ᜬ() == AxisPosition.Top ? pointF.Y - mbt : pointF.Y + mbt;
			PointF pointF2 = new PointF(pointF.X, num);
			ᜀ(pointF2, pointF, mbs.ᜊ());
			// Only every HorizontalLabelStep()-th tick gets a label, while every tick gets a mark.
			if (c % HorizontalLabelStep() == 0)
			{
				ᜁ(tick, false);
			}
		}
	}
	protected override void ᜄ() {
		PointF a = ValueToPoint(mbs.ᜆ(), mbz.ᜋ());
		PointF b = ValueToPoint(mbs.ᜆ(), mbz.ibe());
		ᜀ(a, b, mbz.ᜊ());
		for (int c = 0; c < mbz.ibc().Length; c++)
		{
			zb tick = mbz.ibc()[c];
			PointF pointF = ValueToPoint(mbs.ᜆ(), tick.ᜀ());
			float num = mbz.ᜬ() == AxisPosition.Left ? pointF.X - mcb : pointF.X + mcb;
			PointF pointF2 = new PointF(num, pointF.Y);
			ᜀ(pointF2, pointF, mbz.ᜊ());
			if (c % VerticalLabelStep() == 0)
			{
				ᜁ(tick, true);
			}
		}
	}
	protected override void ᜀ(zb tick, bool isVerticalAxis) {
		float horizontalValue = isVerticalAxis ? mbs.ᜐ() : tick.ᜀ();
		float verticalValue = isVerticalAxis ? tick.ᜀ() : mbz.ᜐ();
		sprⰼ axis = isVerticalAxis ? mbz : mbs;
		PointF pointF = ValueToPoint(horizontalValue, verticalValue);
		// Labels sit at the crossing value ᜐ() of the other axis, not at the plot edge.
		sprᜪ label = tick.ᜀ(mbu.ᜆ(), axis.iba(), axis.ᜊ(), mbu);
		float f = pointF.Y;
		float g = pointF.X;
		if (isVerticalAxis)
		{
			// The vertical label is centered on its tick. The label goes right of the point by mbw
			// unless ᜮ() is set, in which case its whole width plus mbw goes to the left.
			f += -VerticalBetweenOffset() - label.ᜁ().Height / 2f;
			g += !axis.ᜮ() ? mbw : -(label.ᜁ().Width + mbw);
		}
		else
		{
			f += !axis.ᜮ() ? -(label.ᜁ().Height + mbv) : mbv;
			if (!AreHorizontalLabelsRotated())
			{
				g += HorizontalBetweenOffset() - label.ᜁ().Width / 2f;
			}
			else
			{
				// A rotated label is anchored at one corner instead of centered. When ᜮ() is set,
				// it is anchored by its right edge.
				g += !axis.ᜮ() ? HorizontalBetweenOffset() : HorizontalBetweenOffset() - label.ᜁ().Width;
			}
		}
		PointF location = new PointF(g, f);
		label.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		aqw group = new aqw();
		group.ᜁ((dm)label.ᜀ());
		if (!isVerticalAxis && AreHorizontalLabelsRotated())
		{
			// The rotation pivot is the label corner nearest the axis, and the label turns -45
			// degrees around it.
			float x = axis.ᜮ() ? location.X + label.ᜁ().Width : location.X;
			float y = axis.ᜮ() ? location.Y : location.Y + label.ᜁ().Height;
			group.ᜀ(new sprⲕ());
			group.ᜀ().ᜀ(-45f, new PointF(x, y));
		}
		mbu.ᜄ().ᜁ((dm)group);
	}
	internal float ᜀ(int count, int gapPercent) {
		float spacing = mca ? HorizontalTickSpacing() : VerticalTickSpacing();
		// Splits one tick gap among count items plus a gap given in percent. For example, 100 / (3
		// + 1.5) ≈ 22.2.
		return spacing / (count + gapPercent / 100f);
	}
	protected override void ᜂ() {
		// Horizontal margins are computed first, then vertical ones. Crossing adjustments and
		// minimums are applied last, to the results of both.
		CalculateHorizontalMargins();
		CalculateVerticalMargins();
		AdjustMarginsForCrossing();
	}
	private void AdjustMarginsForCrossing() {
		if (mbs.ibf())
		{
			if (!mbs.ᜮ())
			{
				// When mbs crosses inside the plot, the margin on its label side shrinks by the
				// share of the range that lies beyond the crossing.
				mci = AdjustMargin(mci, mcc.Height, VerticalRemainder(), mbz.ibd(), mby);
			}
			else
			{
				mce = AdjustMargin(mce, mcc.Height, VerticalCrossDistance(), mbz.ibd(), mby);
			}
		}
		if (mbz.ibf())
		{
			if (!mbz.ᜮ())
			{
				mch = AdjustMargin(mch, mcc.Width, HorizontalRemainder(), mbs.ibd(), GetLabelOverhang(false));
			}
			else
			{
				mcf = AdjustMargin(mcf, mcc.Width, HorizontalCrossDistance(), mbs.ibd(), GetLabelOverhang(true));
			}
		}
		ApplyMinimumMargins();
	}
	private void ApplyMinimumMargins() {
		mcf = Math.Max(mcf, mbx);
		mch = Math.Max(mch, mbx);
		mci = Math.Max(mci, mby);
		mce = Math.Max(mce, mby);
	}
	private static float AdjustMargin(float margin, float length, float distance, float range, float minimum) {
		// If the margin's share of the length is not above the distance's share of the range, only
		// the minimum is kept. For example, 40/400 = 0.1 ≤ 0.3 gives the minimum, while 40/100 =
		// 0.4 > 0.3 gives (1 - 0.3) × 40 = 28.
		float num = margin / length;
		float num2 = distance / range;
		if (num <= num2)
		{
			return minimum;
		}
		return (1f - num2) * margin;
	}
	private void CalculateVerticalMargins() {
		// No label height is reserved when iat() or ᜄ() holds, and the margins keep their earlier
		// values.
		if (mbs.iat() || mbs.ᜄ())
		{
			return;
		}
		float num = HorizontalLabelsHeight() + mbv;
		mci = mbs.ᜮ() ? mby : num;
		mce = mbs.ᜮ() ? num : mby;
	}
	private void CalculateHorizontalMargins() {
		if (!mbz.iat() && !mbz.ᜄ())
		{
			float num = VerticalLabelsWidth() + mbw;
			mcf = mbz.ᜮ() ? num : mbx;
			mch = mbz.ᜮ() ? mbx : num;
		}
		float width = GetLabelOverhang(true);
		float height = GetLabelOverhang(false);
		// Overhang is recomputed after each widening because it reads tick spacing and the
		// rotation test. The loop ends once both margins cover their overhangs.
		while (mcf < width || mch < height)
		{
			mcf = Math.Max(mcf, width);
			mch = Math.Max(mch, height);
			width = GetLabelOverhang(true);
			height = GetLabelOverhang(false);
		}
	}
	private float GetLabelOverhang(bool atStart) {
		if (mbs.iat() || mbs.ᜄ())
		{
			return 0f;
		}
		SizeF sizeF = GetEdgeLabelSize(atStart ? !mbs.ibg() : mbs.ibg());
		if (!AreHorizontalLabelsRotated())
		{
			// Unrotated labels centered on edge ticks stick out by half their width. Between-tick
			// labels do not stick out.
			return mbs.ᜪ() ? 0f : sizeF.Width / 2f;
		}
		float width = GetRotatedWidth(sizeF);
		// A rotated label leans to one side only, so only the edge matching ᜮ() gets an overhang.
		if (atStart != mbs.ᜮ())
		{
			return 0f;
		}
		return mbs.ᜪ() ? width - HorizontalTickSpacing() / 2f : width;
	}
	private SizeF GetEdgeLabelSize(bool fromStart) {
		int num = fromStart ? 0 : mbs.ibc().Length - 1;
		zb tick = mbs.ibc()[num];
		if (fromStart)
		{
			// Ticks whose ᜈ() is 0 are skipped while scanning inward from the chosen edge.
			while (tick.ᜈ() == 0 && num < mbs.ibc().Length)
			{
				tick = mbs.ibc()[num++];
			}
		}
		else
		{
			while (tick.ᜈ() == 0 && num >= 0)
			{
				tick = mbs.ibc()[num--];
			}
		}
		sprᜪ label = tick.ᜀ(mbu.ᜆ(), mbs.iba(), mbs.ᜊ(), mbu);
		return label.ᜁ().Size;
	}
	private SizeF GetMaxLabelSize(zb[] ticks, sprⰼ axis) {
		float width = 0f;
		float height = 0f;
		for (int num = 0; num < ticks.Length; num++)
		{
			sprᜪ label = ticks[num].ᜀ(mbu.ᜆ(), axis.iba(), axis.ᜊ(), mbu);
			width = Math.Max(width, label.ᜁ().Width);
			height = Math.Max(height, label.ᜁ().Height);
		}
		return new SizeF(width, height);
	}
	private static float GetRotatedWidth(SizeF size) {
		// Equals (w + h) / √2, the horizontal extent of the box turned 45 degrees. For example,
		// 100×20 gives 70.7 + 14.1 ≈ 84.9.
		float num = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float num2 = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return num + num2;
	}
}
