/*
 * Maps data values on two chart axes to points in a rectangular plot and draws the axis lines,
 * tick marks, gridlines and upright or rotated axis labels. TransformPoint, the drawing methods
 * and the label code all convert values through MapToPlane, which scales by the plot extent (adoo,
 * adop) over the axis range sqg() and shifts by the margins adok and adon. UpdateLayout sets the
 * four margins adok, adom, adon and adoi from measured label sizes, lets crossing axes shrink
 * them, then clamps them to the minimums adoa and adob. The widest and tallest label sizes are
 * measured once and cached in aljx and aljy.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlaneRenderer : PlaneRendererBase {
	/// <summary>
	/// Both cached label sizes start empty, so the first HorizontalLabelSize or VerticalLabelSize
	/// call measures the labels.
	/// </summary>
	internal CartesianPlaneRenderer(ChartAxis primaryAxis, ChartAxis secondaryAxis, ChartPlaneContext context, RectangleF bounds, bool option)
		: base(primaryAxis, secondaryAxis, context, bounds) {
		aljx = SizeF.Empty;
		aljy = SizeF.Empty;
		ador(option);
	}

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Gives pixels per data unit: a plot height of 200 over a range of 50 gives 4.
	/// </summary>
	private float VerticalScale()
	{
		return adop() / (float)adoc.sqg();
	}

	private float HorizontalScale()
	{
		return adoo() / (float)adnv.sqg();
	}

	/// <summary>
	/// Measures from the crossing value sqj() to sqh() when sqn() is set, otherwise to sqi(). For
	/// example, sqi 0, sqh 100, sqj 30 and sqn false gives 30.
	/// </summary>
	private float VerticalCrossSpan()
	{
		float num;
		if (adoc.sqn())
		{
			num = adoc.sqh() - adoc.sqj();
		}
		else
		{
			num = adoc.sqj() - adoc.sqi();
		}
		return Math.Abs(num);
	}

	/// <summary>
	/// Continuing that example with sqg() of 100, the result is 100 - 30 = 70.
	/// </summary>
	private float VerticalRemainingSpan()
	{
		return adoc.sqg() - VerticalCrossSpan();
	}

	private float HorizontalCrossSpan()
	{
		float num;
		if (adnv.sqn())
		{
			num = adnv.sqh() - adnv.sqj();
		}
		else
		{
			num = adnv.sqj() - adnv.sqi();
		}
		return Math.Abs(num);
	}

	private float HorizontalRemainingSpan()
	{
		return adnv.sqg() - HorizontalCrossSpan();
	}

	/// <summary>
	/// Labels rotate when the widest label is wider than the room between labelled ticks. A width
	/// of 60 with spacing 20 and step 2 gives 60 &gt; 40, so the labels rotate.
	/// </summary>
	private bool AreHorizontalLabelsRotated()
	{
		return HorizontalLabelWidth() > HorizontalTickSpacing() * (float)HorizontalLabelStep();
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
	/// A rotated label's height is its projection at 45 degrees, not its upright height.
	/// </summary>
	private float HorizontalLabelHeight()
	{
		if (AreHorizontalLabelsRotated())
		{
			return RotatedExtent(HorizontalLabelSize());
		}
		return HorizontalLabelSize().Height;
	}

	/// <summary>
	/// Divides the extent among the gaps between sqe() items. Math.Max treats zero or one item as a
	/// single gap, so the divisor is never zero.
	/// </summary>
	private float VerticalTickSpacing()
	{
		return adop() / (float)Math.Max(adoc.sqe().Length - 1, 1);
	}

	/// <summary>
	/// Only ticks whose index is a multiple of this step get a label in the Draw*GridLines methods.
	/// </summary>
	private int VerticalLabelStep()
	{
		return AxisMath.afcq(VerticalTickSpacing(), adoc.spz(), adnx);
	}

	private float HorizontalTickSpacing()
	{
		return adoo() / (float)Math.Max(adnv.sqe().Length - 1, 1);
	}

	private int HorizontalLabelStep()
	{
		return AxisMath.afcq(HorizontalTickSpacing(), adnv.spz(), adnx);
	}

	/// <summary>
	/// When sqd() is set, points move half a tick spacing along the axis, so spacing 40 gives 20.
	/// </summary>
	private float HorizontalTickOffset()
	{
		if (!adnv.sqd())
		{
			return 0f;
		}
		return HorizontalTickSpacing() / 2f;
	}

	private float VerticalTickOffset()
	{
		if (!adoc.sqd())
		{
			return 0f;
		}
		return VerticalTickSpacing() / 2f;
	}

	/// <summary>
	/// SizeF.IsEmpty is true only for zero width and height. If every label measures zero, the
	/// cache stays empty and the measurement repeats on every call.
	/// </summary>
	private SizeF HorizontalLabelSize()
	{
		if (aljx.IsEmpty)
		{
			aljx = MeasureMaxLabelSize(adnv.sqe(), adnv);
		}
		return aljx;
	}

	private SizeF VerticalLabelSize()
	{
		if (aljy.IsEmpty)
		{
			aljy = MeasureMaxLabelSize(adoc.sqe(), adoc);
		}
		return aljy;
	}

	/// <summary>
	/// Maps the point where both axes' sqj() values meet.
	/// </summary>
	public override PointF OriginPoint()
	{
		return MapToPlane(adnv.sqj(), adoc.sqj());
	}

	/// <summary>
	/// adod decides which argument goes on the horizontal axis; when it is false the two arguments
	/// swap roles. The tick offsets are applied afterward. Y is decreased because screen Y grows
	/// downward.
	/// </summary>
	public override PointF TransformPoint(float first, float second)
	{
		float x;
		if (adod)
		{
			x = first;
		}
		else
		{
			x = second;
		}
		float y;
		if (adod)
		{
			y = second;
		}
		else
		{
			y = first;
		}
		PointF result = MapToPlane(x, y);
		return new PointF(result.X + HorizontalTickOffset(), result.Y - VerticalTickOffset());
	}

	/// <summary>
	/// Worked example: x 30, sqi 0, scale 4 and sqn false give left = 120 + adok. When sqn() is set
	/// on the horizontal axis, x is measured from the right edge. When it is set on the vertical
	/// axis, values grow downward instead of upward.
	/// </summary>
	private PointF MapToPlane(float x, float y)
	{
		x -= adnv.sqi();
		y -= adoc.sqi();
		float left;
		if (adnv.sqn())
		{
			left = adoo() - x * HorizontalScale();
		}
		else
		{
			left = x * HorizontalScale();
		}
		left += adok;
		float top;
		if (adoc.sqn())
		{
			top = y * VerticalScale();
		}
		else
		{
			top = adop() - y * VerticalScale();
		}
		top += adon;
		return new PointF(left, top);
	}

	/// <summary>
	/// Start and end differ only in Y, so DrawGridLines draws vertical lines across the plot. Minor
	/// lines (spm) are drawn before major lines (spk), so the major lines paint over them.
	/// </summary>
	protected override void LayoutHorizontalAxisLines()
	{
		PointF start = MapToPlane(adnv.sqj(), adoc.sqi());
		PointF end = MapToPlane(adnv.sqj(), adoc.sqh());
		if (adnv.spm() != null)
		{
			DrawGridLines(adnv, start, end, true, false);
		}
		if (adnv.spk() != null)
		{
			DrawGridLines(adnv, start, end, true, true);
		}
	}

	protected override void LayoutVerticalAxisLines()
	{
		PointF start = MapToPlane(adnv.sqi(), adoc.sqj());
		PointF end = MapToPlane(adnv.sqh(), adoc.sqj());
		if (adoc.spm() != null)
		{
			DrawGridLines(adoc, start, end, false, false);
		}
		if (adoc.spk() != null)
		{
			DrawGridLines(adoc, start, end, false, true);
		}
	}

	/// <summary>
	/// Both MapToPlane arguments receive the item value, but only the coordinate matching the axis
	/// is kept; the other comes from start or end. Major lines use sqe() items with spk(); minor
	/// lines use sqf() with spm().
	/// </summary>
	private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool isHorizontalAxis, bool major)
	{
		ChartDataItem[] items;
		if (major)
		{
			items = axis.sqe();
		}
		else
		{
			items = axis.sqf();
		}
		ImageResources format;
		if (major)
		{
			format = axis.spk();
		}
		else
		{
			format = axis.spm();
		}
		for (int i = 0; i < items.Length; i++)
		{
			ChartDataItem item = items[i];
			PointF point = MapToPlane(item.__n5feceb66ffc86f38d952786c(), item.__n5feceb66ffc86f38d952786c());
			PointF lineStart;
			if (isHorizontalAxis)
			{
				lineStart = new PointF(point.X, start.Y);
			}
			else
			{
				lineStart = new PointF(start.X, point.Y);
			}
			PointF lineEnd;
			if (isHorizontalAxis)
			{
				lineEnd = new PointF(point.X, end.Y);
			}
			else
			{
				lineEnd = new PointF(end.X, point.Y);
			}
			__n7902699be42c8a8e46fbbb45(lineStart, lineEnd, format, major);
		}
	}

	/// <summary>
	/// First draws the axis line at the vertical axis's crossing value. Each tick mark is then adnw
	/// long, pointing up when the axis is at Top and down otherwise. With label step 3, only ticks
	/// 0, 3 and 6 get labels through adoq.
	/// </summary>
	protected override void DrawHorizontalGridLines()
	{
		PointF start = MapToPlane(adnv.sqi(), adoc.sqj());
		PointF end = MapToPlane(adnv.sqh(), adoc.sqj());
		__n7902699be42c8a8e46fbbb45(start, end, adnv.spv());
		for (int i = 0; i < adnv.sqe().Length; i++)
		{
			ChartDataItem item = adnv.sqe()[i];
			PointF point = MapToPlane(item.__n5feceb66ffc86f38d952786c(), adoc.sqj());
			float tickY;
			if (adnv.sox() == AxisPosition.Top)
			{
				tickY = point.Y - adnw;
			}
			else
			{
				tickY = point.Y + adnw;
			}
			PointF tickStart = new PointF(point.X, tickY);
			__n7902699be42c8a8e46fbbb45(tickStart, point, adnv.spv());
			if (i % HorizontalLabelStep() == 0)
			{
				adoq(item, false);
			}
		}
	}

	/// <summary>
	/// Same pattern for the vertical axis: ticks are adoe long and point left when the axis is at
	/// Left.
	/// </summary>
	protected override void DrawVerticalGridLines()
	{
		PointF start = MapToPlane(adnv.sqj(), adoc.sqi());
		PointF end = MapToPlane(adnv.sqj(), adoc.sqh());
		__n7902699be42c8a8e46fbbb45(start, end, adoc.spv());
		for (int i = 0; i < adoc.sqe().Length; i++)
		{
			ChartDataItem item = adoc.sqe()[i];
			PointF point = MapToPlane(adnv.sqj(), item.__n5feceb66ffc86f38d952786c());
			float tickX;
			if (adoc.sox() == AxisPosition.Left)
			{
				tickX = point.X - adoe;
			}
			else
			{
				tickX = point.X + adoe;
			}
			PointF tickStart = new PointF(tickX, point.Y);
			__n7902699be42c8a8e46fbbb45(tickStart, point, adoc.spv());
			if (i % VerticalLabelStep() == 0)
			{
				adoq(item, true);
			}
		}
	}

	/// <summary>
	/// A vertical label sits at adnv.sqk() across and at the item value along its axis; a
	/// horizontal label does the opposite. Vertical labels are centred on the tick. They sit at gap
	/// adnz to the left when sql() is set, and to the right otherwise. Horizontal labels sit adny
	/// below or above the axis, following sql(). Upright horizontal labels are centred on the tick.
	/// Rotated ones end at the tick when sql() is set and start at it otherwise.
	/// </summary>
	protected override void DrawAxisLabel(ChartDataItem item, bool isVertical)
	{
		float x;
		if (isVertical)
		{
			x = adnv.sqk();
		}
		else
		{
			x = item.__n5feceb66ffc86f38d952786c();
		}
		float y;
		if (isVertical)
		{
			y = item.__n5feceb66ffc86f38d952786c();
		}
		else
		{
			y = adoc.sqk();
		}
		ChartAxis axis;
		if (isVertical)
		{
			axis = adoc;
		}
		else
		{
			axis = adnv;
		}
		PointF pointF = MapToPlane(x, y);
		LayoutElement2 label = item.__n5feceb66ffc86f38d952786c(this.adnx.adpp(), axis.spz(), axis.spv(), this.adnx);
		float top = pointF.Y;
		float left = pointF.X;
		if (isVertical)
		{
			top += -VerticalTickOffset() - label.aiwk().Height / 2f;
			left += (axis.sql() ? (-(label.aiwk().Width + adnz)) : adnz);
		}
		else
		{
			top += (axis.sql() ? adny : (-(label.aiwk().Height + adny)));
			if (AreHorizontalLabelsRotated())
			{
				left += (axis.sql() ? (HorizontalTickOffset() - label.aiwk().Width) : HorizontalTickOffset());
			}
			else
			{
				left += HorizontalTickOffset() - label.aiwk().Width / 2f;
			}
		}
		PointF point = new PointF(left, top);
		label.aiwj().__nd4735e3a265e16eee03f5971().ahbz(point.X, point.Y);
		ContentStream2 stream = new ContentStream2();
		stream.hxz((ContentElement)label.aiwj());
		// Rotation is -45 degrees about the label corner that touches the axis: the top-right
		// corner when sql() is set, otherwise the bottom-left.
		if (!isVertical && AreHorizontalLabelsRotated())
		{
			// For example, a label at (100, 50) that is 40 by 10 with sql() set pivots at (140,
			// 50).
			float num = point.X;
			if (axis.sql())
			{
				num += label.aiwk().Width;
			}
			float num2 = point.Y;
			if (!axis.sql())
			{
				num2 += label.aiwk().Height;
			}
			stream.aevm(new Matrix3());
			stream.__nd4735e3a265e16eee03f5971().ahbz(-45f, new PointF(num, num2));
		}
		this.adnx.adpi().hxz((ContentElement)stream);
	}

	/// <summary>
	/// Divides the tick spacing on the axis chosen by adod by whole plus percent/100. For example,
	/// spacing 60, whole 2 and percent 50 give 60 / 2.5 = 24.
	/// </summary>
	internal float ComputeRatio(int whole, int percent)
	{
		float spacing;
		if (adod)
		{
			spacing = this.HorizontalTickSpacing();
		}
		else
		{
			spacing = this.VerticalTickSpacing();
		}
		return spacing / (whole + percent / 100f);
	}

	/// <summary>
	/// Label margins are set before ApplyCrossingMargins, which scales and then clamps the values
	/// they produced.
	/// </summary>
	protected override void UpdateLayout()
	{
		LayoutVerticalLabelMargins();
		LayoutHorizontalLabelMargins();
		ApplyCrossingMargins();
	}

	/// <summary>
	/// For each axis with sqm() set, only the margin on the side sql() selects is adjusted.
	/// Horizontal-side margins fall back to the label overhang rather than to adoa.
	/// </summary>
	private void ApplyCrossingMargins()
	{
		if (adnv.sqm())
		{
			if (adnv.sql())
			{
				adoi = AdjustMargin(adoi, adof.Height, VerticalCrossSpan(), adoc.sqg(), adob);
			}
			else
			{
				adon = AdjustMargin(adon, adof.Height, VerticalRemainingSpan(), adoc.sqg(), adob);
			}
		}
		if (adoc.sqm())
		{
			if (adoc.sql())
			{
				adok = AdjustMargin(adok, adof.Width, HorizontalCrossSpan(), adnv.sqg(), LabelOverhang(true));
			}
			else
			{
				adom = AdjustMargin(adom, adof.Width, HorizontalRemainingSpan(), adnv.sqg(), LabelOverhang(false));
			}
		}
		ClampMargins();
	}

	private void ClampMargins()
	{
		adok = Math.Max(adok, adoa);
		adom = Math.Max(adom, adoa);
		adon = Math.Max(adon, adob);
		adoi = Math.Max(adoi, adob);
	}

	/// <summary>
	/// If the margin's share of the plot size fits within the span's share of the range, the
	/// fallback is returned. Otherwise the margin is scaled by 1 - span/range. Margin 30 on size
	/// 300 gives 0.1; span 20 of 100 gives 0.2, so the fallback wins. With span 5, the result is
	/// 0.95 × 30 = 28.5.
	/// </summary>
	private static float AdjustMargin(float margin, float size, float span, float range, float fallback)
	{
		float num = margin / size;
		float num2 = span / range;
		if (num <= num2)
		{
			return fallback;
		}
		return (1f - num2) * margin;
	}

	/// <summary>
	/// Nothing changes when spf() or sow() is set. The label height plus adny goes to adoi when
	/// sql() is set, otherwise to adon; the other side gets adob.
	/// </summary>
	private void LayoutHorizontalLabelMargins()
	{
		if (adnv.spf() || adnv.sow())
		{
			return;
		}
		float num = HorizontalLabelHeight() + adny;
		adon = adnv.sql() ? adob : num;
		adoi = adnv.sql() ? num : adob;
	}

	/// <summary>
	/// LabelOverhang reads HorizontalTickSpacing, so after each raise of adok or adom it is
	/// recomputed. The loop stops once neither margin is below its overhang.
	/// </summary>
	private void LayoutVerticalLabelMargins()
	{
		if (!adoc.spf() && !adoc.sow())
		{
			float num = VerticalLabelWidth() + adnz;
			adok = adoc.sql() ? num : adoa;
			adom = adoc.sql() ? adoa : num;
		}
		float num2 = LabelOverhang(true);
		float num3 = LabelOverhang(false);
		while (adok < num2 || adom < num3)
		{
			adok = Math.Max(adok, num2);
			adom = Math.Max(adom, num3);
			num2 = LabelOverhang(true);
			num3 = LabelOverhang(false);
		}
	}

	/// <summary>
	/// Returns how far the end label on the given side sticks out. sqn() reverses the axis, so the
	/// left side then uses the last item. Upright labels overhang half their width, or nothing when
	/// sqd() centres them between ticks. Rotated labels overhang only on the side matching sql(),
	/// reduced by half a spacing under sqd(). For example, extent 50 and spacing 40 give 30.
	/// </summary>
	private float LabelOverhang(bool leftSide)
	{
		if (adnv.spf() || adnv.sow())
		{
			return 0f;
		}
		bool fromStart;
		if (leftSide)
		{
			fromStart = !adnv.sqn();
		}
		else
		{
			fromStart = adnv.sqn();
		}
		SizeF sizeF = EdgeLabelSize(fromStart);
		if (!AreHorizontalLabelsRotated())
		{
			if (adnv.sqd())
			{
				return 0f;
			}
			return sizeF.Width / 2f;
		}
		float extent = RotatedExtent(sizeF);
		if (leftSide != adnv.sql())
		{
			return 0f;
		}
		if (adnv.sqd())
		{
			return extent - HorizontalTickSpacing() / 2f;
		}
		return extent;
	}

	/// <summary>
	/// Starts at the first or last tick and walks inward while ues() is zero, then measures that
	/// item's label.
	/// </summary>
	private SizeF EdgeLabelSize(bool fromStart)
	{
		int index;
		if (fromStart)
		{
			index = 0;
		}
		else
		{
			index = adnv.sqe().Length - 1;
		}
		ChartDataItem item = adnv.sqe()[index];
		if (fromStart)
		{
			while (item.ues() == 0 && index < adnv.sqe().Length)
			{
				item = adnv.sqe()[index++];
			}
		}
		else
		{
			while (item.ues() == 0 && index >= 0)
			{
				item = adnv.sqe()[index--];
			}
		}
		LayoutElement2 label = item.__n5feceb66ffc86f38d952786c(this.adnx.adpp(), adnv.spz(), adnv.spv(), this.adnx);
		RectangleF rectangleF = label.aiwk();
		return rectangleF.Size;
	}

	/// <summary>
	/// Width and height maxima are taken separately, so they may come from different labels. An
	/// empty array yields SizeF.Empty.
	/// </summary>
	private SizeF MeasureMaxLabelSize(ChartDataItem[] items, ChartAxis axis)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < items.Length; i++)
		{
			LayoutElement2 label = items[i].__n5feceb66ffc86f38d952786c(this.adnx.adpp(), axis.spz(), axis.spv(), this.adnx);
			RectangleF rectangleF = label.aiwk();
			num = Math.Max(num, rectangleF.Width);
			rectangleF = label.aiwk();
			num2 = Math.Max(num2, rectangleF.Height);
		}
		return new SizeF(num, num2);
	}

	/// <summary>
	/// At 45 degrees each side projects by side/√2, since sqrt(w²/2) equals w/√2. A 40 by 10 label
	/// gives about 28.28 + 7.07 = 35.36.
	/// </summary>
	private static float RotatedExtent(SizeF size)
	{
		float num = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
		float num2 = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
		return num + num2;
	}
}
