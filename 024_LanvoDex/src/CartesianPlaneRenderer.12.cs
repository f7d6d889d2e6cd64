/*
 * Maps value pairs to pixel positions in a rectangular plot and draws the grid lines, axis lines,
 * tick marks and labels for two axes: values on afyg become x and values on afyn become y.
 * LayoutElements sets the four margins (afyv, afyx, afyy, afyt) from measured label sizes and then
 * adjusts them for where the axes cross. Every drawing method goes through ToPlotPoint, which
 * reads those margins. The largest label size of each axis is measured once and cached in the two
 * fields, and SizeF.Empty marks a size that has not been measured yet.
 */
using System;
using System.Drawing;

internal class CartesianPlaneRenderer : ChartPlaneRenderer
{
	/// <summary>
	/// Cached largest G-axis label size. A measurement that comes out 0 by 0 stays empty, so it is
	/// measured again on every request.
	/// </summary>
	private SizeF gAxisMaxLabelSize;

	private SizeF nAxisMaxLabelSize;

	internal CartesianPlaneRenderer(ChartAxis axis1, ChartAxis axis2, ChartPlaneContext basePlane, RectangleF plotArea, bool vertical)
		: base(axis1, axis2, basePlane, plotArea)
	{
		// Both caches start empty, so the first size request measures the labels.
		gAxisMaxLabelSize = SizeF.Empty;
		nAxisMaxLabelSize = SizeF.Empty;
		afzc(vertical);
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType
	{
		get
		{
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
		}
	}

	/// <summary>
	/// Pixels per axis unit, for example afza() 200 over afyn.trt() 50 gives 4.
	/// </summary>
	private float NAxisScale()
	{
		return afza() / afyn.trt();
	}

	private float GAxisScale()
	{
		return afyz() / afyg.trt();
	}

	/// <summary>
	/// Distance in axis units from the crossing value trw() to tru() when tsb() is set, otherwise
	/// from trv(). For example, trv 0 and trw 30 without tsb() gives 30, and with trt() 100 the
	/// remainder below is 70.
	/// </summary>
	private float NAxisCrossingOffset()
	{
		float result;
		if (afyn.tsb())
		{
			result = afyn.tru() - afyn.trw();
		}
		else
		{
			result = afyn.trw() - afyn.trv();
		}
		return Math.Abs(result);
	}

	private float NAxisCrossingRemainder()
	{
		return afyn.trt() - NAxisCrossingOffset();
	}

	private float GAxisCrossingOffset()
	{
		float result;
		if (afyg.tsb())
		{
			result = afyg.tru() - afyg.trw();
		}
		else
		{
			result = afyg.trw() - afyg.trv();
		}
		return Math.Abs(result);
	}

	private float GAxisCrossingRemainder()
	{
		return afyg.trt() - GAxisCrossingOffset();
	}

	/// <summary>
	/// Labels turn when the widest one is wider than the room for it, for example width 60 against
	/// spacing 25 times interval 2 (which is 50) means rotated.
	/// </summary>
	private bool GAxisLabelsRotated()
	{
		return GAxisMaxLabelWidth() > GAxisLabelSpacing() * GAxisLabelInterval();
	}

	private float NAxisMaxLabelWidth()
	{
		return NAxisMaxLabelSize().Width;
	}

	private float GAxisMaxLabelWidth()
	{
		return GAxisMaxLabelSize().Width;
	}

	private float GAxisLabelHeight()
	{
		float result;
		if (GAxisLabelsRotated())
		{
			result = GetRotatedExtent(GAxisMaxLabelSize());
		}
		else
		{
			result = GAxisMaxLabelSize().Height;
		}
		return result;
	}

	private float NAxisLabelSpacing()
	{
		// Fewer than two major labels keep the divisor at one.
		return afza() / Math.Max(afyn.trr().Length - 1, 1);
	}

	private int NAxisLabelInterval()
	{
		return ChartMath.ahlz(NAxisLabelSpacing(), afyn.trm(), afyi);
	}

	private float GAxisLabelSpacing()
	{
		return afyz() / Math.Max(afyg.trr().Length - 1, 1);
	}

	private int GAxisLabelInterval()
	{
		return ChartMath.ahlz(GAxisLabelSpacing(), afyg.trm(), afyi);
	}

	/// <summary>
	/// With trq() set, labels move half a spacing along the axis, so a spacing of 40 shifts them by
	/// 20.
	/// </summary>
	private float GAxisLabelOffset()
	{
		if (!afyg.trq())
		{
			return 0f;
		}
		return GAxisLabelSpacing() / 2f;
	}

	private float NAxisLabelOffset()
	{
		if (!afyn.trq())
		{
			return 0f;
		}
		return NAxisLabelSpacing() / 2f;
	}

	/// <summary>
	/// Measured lazily on first use and then reused by the rotation, height and margin
	/// calculations.
	/// </summary>
	private SizeF GAxisMaxLabelSize()
	{
		if (gAxisMaxLabelSize.IsEmpty)
		{
			gAxisMaxLabelSize = MeasureMaxLabelSize(afyg.trr(), afyg);
		}
		return gAxisMaxLabelSize;
	}

	private SizeF NAxisMaxLabelSize()
	{
		if (nAxisMaxLabelSize.IsEmpty)
		{
			nAxisMaxLabelSize = MeasureMaxLabelSize(afyn.trr(), afyn);
		}
		return nAxisMaxLabelSize;
	}

	public override PointF GetOriginPoint()
	{
		return ToPlotPoint(afyg.trw(), afyn.trw());
	}

	/// <summary>
	/// afyo decides which argument belongs to the G axis. The result is then shifted right by the G
	/// label offset and up by the N label offset.
	/// </summary>
	public override PointF __n4e07408562bedb8b60ce05c1(float value1, float value2)
	{
		float gValue = afyo ? value1 : value2;
		float nValue = afyo ? value2 : value1;
		PointF point = ToPlotPoint(gValue, nValue);
		return new PointF(point.X + GAxisLabelOffset(), point.Y - NAxisLabelOffset());
	}

	/// <summary>
	/// Example: gValue 30 with trv() 0, afyz() 200 and trt() 100 gives a scale of 2, so x is 60, or
	/// 200 − 60 = 140 when tsb() reverses the axis, plus afyv. Without tsb(), y is taken from
	/// afza() so that larger N values sit higher on screen.
	/// </summary>
	private PointF ToPlotPoint(float gValue, float nValue)
	{
		gValue -= afyg.trv();
		nValue -= afyn.trv();
		float x;
		if (afyg.tsb())
		{
			x = afyz() - gValue * GAxisScale();
		}
		else
		{
			x = gValue * GAxisScale();
		}
		x += afyv;
		float y;
		if (afyn.tsb())
		{
			y = nValue * NAxisScale();
		}
		else
		{
			y = afza() - nValue * NAxisScale();
		}
		y += afyy;
		return new PointF(x, y);
	}

	/// <summary>
	/// Minor lines are drawn before major ones so the major lines paint over them. Both lines span
	/// the N range at the G crossing value.
	/// </summary>
	protected override void DrawGAxisGridLines()
	{
		PointF p1 = ToPlotPoint(afyg.trw(), afyn.trv());
		PointF p2 = ToPlotPoint(afyg.trw(), afyn.tru());
		if (afyg.tqy() != null)
		{
			DrawGridLines(afyg, p1, p2, vertical: true, major: false);
		}
		if (afyg.tqw() != null)
		{
			DrawGridLines(afyg, p1, p2, vertical: true, major: true);
		}
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		PointF p = ToPlotPoint(afyg.trv(), afyn.trw());
		PointF p2 = ToPlotPoint(afyg.tru(), afyn.trw());
		if (afyn.tqy() != null)
		{
			DrawGridLines(afyn, p, p2, vertical: false, major: false);
		}
		if (afyn.tqw() != null)
		{
			DrawGridLines(afyn, p, p2, vertical: false, major: true);
		}
	}

	/// <summary>
	/// ToPlotPoint gets the item value for both coordinates, but only X is kept for vertical lines
	/// and only Y for horizontal ones, so the other coordinate has no effect.
	/// </summary>
	private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
	{
		AxisLabelItem[] items = major ? axis.trr() : axis.trs();
		AxisLineStyle style = major ? axis.tqw() : axis.tqy();
		for (int index = 0; index < items.Length; index++)
		{
			AxisLabelItem item = items[index];
			PointF point = ToPlotPoint(item.__n5feceb66ffc86f38d952786c(), item.__n5feceb66ffc86f38d952786c());
			PointF from = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF to = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			__nd4735e3a265e16eee03f5971(from, to, style, major);
		}
	}

	/// <summary>
	/// The axis line spans the whole G range at the N crossing. Each major tick runs afyh up from
	/// the axis when the position is Top and down otherwise. Only every GAxisLabelInterval()-th
	/// tick gets a label: with interval 3, indices 0, 3, 6 and so on.
	/// </summary>
	protected override void DrawGAxisTicks()
	{
		PointF p = ToPlotPoint(afyg.trv(), afyn.trw());
		PointF b = ToPlotPoint(afyg.tru(), afyn.trw());
		__nd4735e3a265e16eee03f5971(p, b, afyg.tri());
		for (int index = 0; index < afyg.trr().Length; index++)
		{
			AxisLabelItem item = afyg.trr()[index];
			PointF point = ToPlotPoint(item.__n5feceb66ffc86f38d952786c(), afyn.trw());
			float tickEnd;
			if (afyg.tqj() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
			{
				tickEnd = point.Y - afyh;
			}
			else
			{
				tickEnd = point.Y + afyh;
			}
			__nd4735e3a265e16eee03f5971(new PointF(point.X, tickEnd), point, afyg.tri());
			if (index % GAxisLabelInterval() == 0)
			{
				afzb(item, false);
			}
		}
	}

	/// <summary>
	/// Same pattern as the G axis. Ticks run afyp to the left for a Left position and to the right
	/// otherwise.
	/// </summary>
	protected override void DrawNAxisTicks()
	{
		PointF p = ToPlotPoint(afyg.trw(), afyn.trv());
		PointF b = ToPlotPoint(afyg.trw(), afyn.tru());
		__nd4735e3a265e16eee03f5971(p, b, afyn.tri());
		for (int index = 0; index < afyn.trr().Length; index++)
		{
			AxisLabelItem item = afyn.trr()[index];
			PointF point = ToPlotPoint(afyg.trw(), item.__n5feceb66ffc86f38d952786c());
			float tickEnd;
			if (afyn.tqj() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
			{
				tickEnd = point.X - afyp;
			}
			else
			{
				tickEnd = point.X + afyp;
			}
			__nd4735e3a265e16eee03f5971(new PointF(tickEnd, point.Y), point, afyn.tri());
			if (index % NAxisLabelInterval() == 0)
			{
				afzb(item, true);
			}
		}
	}

	/// <summary>
	/// The anchor pairs the label value with trx() of the other axis. N labels are centred
	/// vertically and placed afyk to the right, or their width plus afyk to the left when trz() is
	/// set. G labels sit afyj below the anchor when trz() is set and their height plus afyj above
	/// it otherwise.
	/// </summary>
	protected override void DrawAxisLabel(AxisLabelItem label, bool forNAxis)
	{
		float gValue = forNAxis ? afyg.trx() : label.__n5feceb66ffc86f38d952786c();
		float nValue = forNAxis ? label.__n5feceb66ffc86f38d952786c() : afyn.trx();
		ChartAxis axis = forNAxis ? afyn : afyg;
		PointF anchor = ToPlotPoint(gValue, nValue);
		TextLayout layout = label.__n5feceb66ffc86f38d952786c(afyi.agaa(), axis.trm(), axis.tri(), afyi);
		float y = anchor.Y;
		float x = anchor.X;
		if (forNAxis)
		{
			y += -NAxisLabelOffset() - layout.alry().Height / 2f;
			x += !axis.trz() ? afyk : -(layout.alry().Width + afyk);
		}
		else
		{
			y += !axis.trz() ? -(layout.alry().Height + afyj) : afyj;
			if (!GAxisLabelsRotated())
			{
				x += GAxisLabelOffset() - layout.alry().Width / 2f;
			}
			else
			{
				x += !axis.trz() ? GAxisLabelOffset() : GAxisLabelOffset() - layout.alry().Width;
			}
		}
		PointF position = new PointF(x, y);
		layout.alrx().__nd4735e3a265e16eee03f5971().ajsd(position.X, position.Y);
		ChartShapeGroup group = new ChartShapeGroup();
		group.iec((IChartElement)layout.alrx());
		if (!forNAxis && GAxisLabelsRotated())
		{
			// Rotates about the corner next to the axis line: the top-right corner when the
			// labels lie below the axis and the bottom-left corner when they lie above.
			float pivotX = axis.trz() ? position.X + layout.alry().Width : position.X;
			float pivotY = axis.trz() ? position.Y : position.Y + layout.alry().Height;
			group.ahev(new LineStyle());
			// Turns the label group −45 degrees about the pivot chosen above.
			group.__nd4735e3a265e16eee03f5971().ajsd(-45f, new PointF(pivotX, pivotY));
		}
		afyi.afzt().iec((IChartElement)group);
	}

	/// <summary>
	/// Example: spacing 60 with whole 2 and percent 50 gives 60 / 2.5 = 24. afyo picks which axis
	/// supplies the spacing.
	/// </summary>
	internal float ComputeScale(int whole, int percent)
	{
		float spacing = afyo ? GAxisLabelSpacing() : NAxisLabelSpacing();
		return spacing / (whole + percent / 100f);
	}

	/// <summary>
	/// The crossing adjustment runs last because it overwrites margins that the two label layouts
	/// have just set.
	/// </summary>
	protected override void LayoutElements()
	{
		LayoutNAxisLabels();
		LayoutGAxisLabels();
		AdjustCrossingMargins();
	}

	/// <summary>
	/// A margin changes only for an axis whose tsa() is set. trz() chooses whether the near-side or
	/// far-side margin is recalculated, and the minimums are then applied on top.
	/// </summary>
	private void AdjustCrossingMargins()
	{
		if (afyg.tsa())
		{
			if (afyg.trz())
			{
				afyt = ComputeCrossingMargin(afyt, afyq.Height, NAxisCrossingOffset(), afyn.trt(), afym);
			}
			else
			{
				afyy = ComputeCrossingMargin(afyy, afyq.Height, NAxisCrossingRemainder(), afyn.trt(), afym);
			}
		}
		if (afyn.tsa())
		{
			if (afyn.trz())
			{
				afyv = ComputeCrossingMargin(afyv, afyq.Width, GAxisCrossingOffset(), afyg.trt(), GetLabelOverhang(true));
			}
			else
			{
				afyx = ComputeCrossingMargin(afyx, afyq.Width, GAxisCrossingRemainder(), afyg.trt(), GetLabelOverhang(false));
			}
		}
		EnsureMinimumMargins();
	}

	private void EnsureMinimumMargins()
	{
		afyv = Math.Max(afyv, afyl);
		afyx = Math.Max(afyx, afyl);
		afyy = Math.Max(afyy, afym);
		afyt = Math.Max(afyt, afym);
	}

	/// <summary>
	/// Example: margin 40 of extent 400 is 0.1. An offset of 20 in a range of 100 is 0.2, so 0.1 ≤
	/// 0.2 returns the minimum. An offset of 5 instead gives 0.05 and returns 0.95 × 40 = 38.
	/// </summary>
	private static float ComputeCrossingMargin(float margin, float extent, float offset, float range, float minimum)
	{
		float marginRatio = margin / extent;
		float offsetRatio = offset / range;
		if (marginRatio <= offsetRatio)
		{
			return minimum;
		}
		return (1f - offsetRatio) * margin;
	}

	private void LayoutGAxisLabels()
	{
		// Nothing changes when tqr() or tqi() is set. Otherwise the label height plus afyj goes to
		// afyt when trz() is set or to afyy when it is not, and the opposite side gets afym.
		if (afyg.tqr() || afyg.tqi())
		{
			return;
		}
		float margin = GAxisLabelHeight() + afyj;
		afyy = afyg.trz() ? afym : margin;
		afyt = afyg.trz() ? margin : afym;
	}

	private void LayoutNAxisLabels()
	{
		if (!afyn.tqr() && !afyn.tqi())
		{
			float margin = NAxisMaxLabelWidth() + afyk;
			afyv = afyn.trz() ? margin : afyl;
			afyx = afyn.trz() ? afyl : margin;
		}
		// The overhangs are recalculated after each raise of afyv and afyx, and the loop repeats
		// while either margin is still smaller than its overhang.
		float leadingOverhang = GetLabelOverhang(true);
		float trailingOverhang = GetLabelOverhang(false);
		while (afyv < leadingOverhang || afyx < trailingOverhang)
		{
			afyv = Math.Max(afyv, leadingOverhang);
			afyx = Math.Max(afyx, trailingOverhang);
			leadingOverhang = GetLabelOverhang(true);
			trailingOverhang = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// How far the first or last G label reaches past the plot edge. tsb() swaps which end is
	/// leading. Unrotated labels overhang by half their width, or by nothing with trq() set.
	/// Rotated labels overhang only on the side that matches trz(), by their rotated extent less
	/// half a spacing when trq() is set.
	/// </summary>
	private float GetLabelOverhang(bool leading)
	{
		if (afyg.tqr() || afyg.tqi())
		{
			return 0f;
		}
		bool fromStart = leading ? !afyg.tsb() : afyg.tsb();
		SizeF size = GetEdgeLabelSize(fromStart);
		if (!GAxisLabelsRotated())
		{
			if (afyg.trq())
			{
				return 0f;
			}
			return size.Width / 2f;
		}
		float extent = GetRotatedExtent(size);
		if (leading != afyg.trz())
		{
			return 0f;
		}
		if (afyg.trq())
		{
			return extent - GAxisLabelSpacing() / 2f;
		}
		return extent;
	}

	/// <summary>
	/// An empty label list gives SizeF.Empty. Otherwise the search starts at the chosen end and
	/// moves inward past items whose vlf() is spr2196.None.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		if (afyg.trr().Length == 0)
		{
			return SizeF.Empty;
		}
		int index = fromStart ? 0 : afyg.trr().Length - 1;
		AxisLabelItem item = afyg.trr()[index];
		if (fromStart)
		{
			while (item.vlf() == spr2196.None && index < afyg.trr().Length)
			{
				item = afyg.trr()[index++];
			}
		}
		else
		{
			while (item.vlf() == spr2196.None && index >= 0)
			{
				item = afyg.trr()[index--];
			}
		}
		TextLayout layout = item.__n5feceb66ffc86f38d952786c(afyi.agaa(), afyg.trm(), afyg.tri(), afyi);
		return layout.alry().Size;
	}

	/// <summary>
	/// Width and height are maximised separately, so they can come from different labels. An empty
	/// array gives 0 by 0.
	/// </summary>
	private SizeF MeasureMaxLabelSize(AxisLabelItem[] labels, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		for (int index = 0; index < labels.Length; index++)
		{
			TextLayout layout = labels[index].__n5feceb66ffc86f38d952786c(afyi.agaa(), axis.trm(), axis.tri(), afyi);
			width = Math.Max(width, layout.alry().Width);
			height = Math.Max(height, layout.alry().Height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Each side of a box turned 45 degrees spans side/√2. For example, 100 by 20 gives 70.7 + 14.1
	/// = 84.8.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		float num = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float num2 = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return num + num2;
	}
}
