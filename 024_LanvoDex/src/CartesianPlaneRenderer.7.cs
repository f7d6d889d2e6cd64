/*
 * Maps axis values to drawing positions inside a padded plot rectangle and draws gridlines, axis
 * lines, tick marks and tick labels for a two-axis plane. Initialize reserves padding for labels,
 * then shrinks or keeps it where an axis crosses the other, then applies minimums. MapToPlane adds
 * pyp and pys as offsets, so those paddings must be settled before any drawing. Label sizes are
 * measured once and cached. Steps, units and label rotation are recomputed from the axes on each
 * access. Horizontal labels turn to -45 degrees when they are too wide for their spacing, which
 * changes both their reserved height and their edge overhang.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : PlaneRendererBase
{
	/// <summary>
	/// Cached widest and tallest label sizes per axis. SizeF.Empty means not yet measured.
	/// </summary>
	private SizeF horizontalLabelSize;

	private SizeF verticalLabelSize;

	internal CartesianPlaneRenderer(AxisInfo horzAxis, AxisInfo vertAxis, PlaneLayout plot, RectangleF position, bool isHorizontal)
		: base(horzAxis, vertAxis, plot, position)
	{
		horizontalLabelSize = SizeF.Empty;
		verticalLabelSize = SizeF.Empty;
		ᜂ(isHorizontal);
	}

	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	/// <summary>
	/// Drawing units per axis value, for example ᜤ() of 200 over pyj.ksl() of 50 gives 4.
	/// </summary>
	private float VerticalUnit
	{
		get
		{
			return ᜤ() / pyj.ksl();
		}
	}

	private float HorizontalUnit
	{
		get
		{
			return ᜢ() / pyc.ksl();
		}
	}

	/// <summary>
	/// Distance in axis values from the crossing value ᜆ() to ksm() when kso() is true, or to ᜋ()
	/// otherwise. Abs keeps it non-negative.
	/// </summary>
	private float VerticalCrossOffset
	{
		get
		{
			float result = pyj.kso() ? pyj.ksm() - pyj.ᜆ() : pyj.ᜆ() - pyj.ᜋ();
			return Math.Abs(result);
		}
	}

	private float VerticalCrossRemainder
	{
		get
		{
			return pyj.ksl() - VerticalCrossOffset;
		}
	}

	private float HorizontalCrossOffset
	{
		get
		{
			float result = pyc.kso() ? pyc.ksm() - pyc.ᜆ() : pyc.ᜆ() - pyc.ᜋ();
			return Math.Abs(result);
		}
	}

	private float HorizontalCrossRemainder
	{
		get
		{
			return pyc.ksl() - HorizontalCrossOffset;
		}
	}

	/// <summary>
	/// For example, a widest label of 60 with step 25 and interval 2 gives 60 &gt; 50, so labels
	/// rotate.
	/// </summary>
	private bool HorizontalLabelsRotated
	{
		get
		{
			return HorizontalLabelWidth > HorizontalStep * HorizontalLabelInterval;
		}
	}

	private float VerticalLabelWidth
	{
		get
		{
			return VerticalLabelMaxSize.Width;
		}
	}

	private float HorizontalLabelWidth
	{
		get
		{
			return HorizontalLabelMaxSize.Width;
		}
	}

	/// <summary>
	/// Rotated labels take their 45-degree diagonal extent as height instead of their own height.
	/// </summary>
	private float HorizontalLabelHeight
	{
		get
		{
			if (HorizontalLabelsRotated)
			{
				return DiagonalExtent(HorizontalLabelMaxSize);
			}
			return HorizontalLabelMaxSize.Height;
		}
	}

	private float VerticalStep
	{
		get
		{
			// Fewer than two major ticks keep the divisor at one.
			return ᜤ() / Math.Max(pyj.ksk().Length - 1, 1);
		}
	}

	private int VerticalLabelInterval
	{
		get
		{
			return TickCalculator.ᜀ(VerticalStep, pyj.ksi(), pye);
		}
	}

	private float HorizontalStep
	{
		get
		{
			return ᜢ() / Math.Max(pyc.ksk().Length - 1, 1);
		}
	}

	private int HorizontalLabelInterval
	{
		get
		{
			return TickCalculator.ᜀ(HorizontalStep, pyc.ksi(), pye);
		}
	}

	/// <summary>
	/// When ᜪ() is false this is zero, so points sit on ticks. Otherwise points shift to the middle
	/// between ticks.
	/// </summary>
	private float HorizontalHalfStep
	{
		get
		{
			if (!pyc.ᜪ())
			{
				return 0f;
			}
			return HorizontalStep / 2f;
		}
	}

	private float VerticalHalfStep
	{
		get
		{
			if (!pyj.ᜪ())
			{
				return 0f;
			}
			return VerticalStep / 2f;
		}
	}

	/// <summary>
	/// A label set that measures 0×0 stays Empty and is measured again on each access.
	/// </summary>
	private SizeF HorizontalLabelMaxSize
	{
		get
		{
			if (horizontalLabelSize.IsEmpty)
			{
				horizontalLabelSize = MaxLabelSize(pyc.ksk(), pyc);
			}
			return horizontalLabelSize;
		}
	}

	private SizeF VerticalLabelMaxSize
	{
		get
		{
			if (verticalLabelSize.IsEmpty)
			{
				verticalLabelSize = MaxLabelSize(pyj.ksk(), pyj);
			}
			return verticalLabelSize;
		}
	}

	public override PointF Origin()
	{
		return MapToPlane(pyc.ᜆ(), pyj.ᜆ());
	}

	/// <summary>
	/// pyk swaps the arguments: x goes to pyc when pyk is true, otherwise y does. The result then
	/// moves right by the horizontal half step and up by the vertical half step.
	/// </summary>
	public override PointF OffsetPoint(float x, float y)
	{
		float first = pyk ? x : y;
		float second = pyk ? y : x;
		PointF point = MapToPlane(first, second);
		return new PointF(point.X + HorizontalHalfStep, point.Y - VerticalHalfStep);
	}

	/// <summary>
	/// Subtracts each axis minimum ᜋ() and scales by the unit, and kso() reverses the direction.
	/// Drawing Y grows downward, so an unreversed vertical value is subtracted from ᜤ(). With ᜋ()
	/// 0, unit 4, ᜤ() 200 and y 10, planeY is 200 - 40 = 160, plus pys.
	/// </summary>
	private PointF MapToPlane(float x, float y)
	{
		x -= pyc.ᜋ();
		y -= pyj.ᜋ();
		float planeX = pyc.kso() ? ᜢ() - x * HorizontalUnit : x * HorizontalUnit;
		planeX += pyp;
		float planeY = pyj.kso() ? y * VerticalUnit : ᜤ() - y * VerticalUnit;
		planeY += pys;
		return new PointF(planeX, planeY);
	}

	/// <summary>
	/// Lines run from pyj.ᜋ() to pyj.ksm() at pyc's crossing value. Minor lines are drawn first, so
	/// major lines are painted after them.
	/// </summary>
	protected override void RenderPrimaryAxis()
	{
		PointF start = MapToPlane(pyc.ᜆ(), pyj.ᜋ());
		PointF end = MapToPlane(pyc.ᜆ(), pyj.ksm());
		if (pyc.ᜩ() != null)
		{
			PaintGridlines(pyc, start, end, true, false);
		}
		if (pyc.ksd() != null)
		{
			PaintGridlines(pyc, start, end, true, true);
		}
	}

	protected override void RenderSecondaryAxis()
	{
		PointF start = MapToPlane(pyc.ᜋ(), pyj.ᜆ());
		PointF end = MapToPlane(pyc.ksm(), pyj.ᜆ());
		if (pyj.ᜩ() != null)
		{
			PaintGridlines(pyj, start, end, false, false);
		}
		if (pyj.ksd() != null)
		{
			PaintGridlines(pyj, start, end, false, true);
		}
	}

	/// <summary>
	/// Each tick value is mapped as both coordinates. Only X is used for vertical lines and only Y
	/// for horizontal ones, and the other coordinate comes from start and end.
	/// </summary>
	private void PaintGridlines(AxisInfo axis, PointF start, PointF end, bool vertical, bool major)
	{
		SeriesItem[] ticks = major ? axis.ksk() : axis.ᜥ();
		LabelStyle style = major ? axis.ksd() : axis.ᜩ();
		for (int i = 0; i < ticks.Length; i++)
		{
			SeriesItem tick = ticks[i];
			PointF point = MapToPlane(tick.ᜀ(), tick.ᜀ());
			PointF lineStart = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF lineEnd = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			ᜀ(lineStart, lineEnd, style, major);
		}
	}

	/// <summary>
	/// Tick marks of length pyd point up when the axis is at Top and down otherwise. Labels go only
	/// on indices divisible by the interval, so an interval of 3 labels ticks 0, 3 and 6.
	/// </summary>
	protected override void RenderXTicks()
	{
		PointF start = MapToPlane(pyc.ᜋ(), pyj.ᜆ());
		PointF end = MapToPlane(pyc.ksm(), pyj.ᜆ());
		ᜀ(start, end, pyc.ᜊ());
		for (int i = 0; i < pyc.ksk().Length; i++)
		{
			SeriesItem tick = pyc.ksk()[i];
			PointF point = MapToPlane(tick.ᜀ(), pyj.ᜆ());
			float tickY = pyc.ᜬ() == AxisPosition.Top ? point.Y - pyd : point.Y + pyd;
			ᜀ(new PointF(point.X, tickY), point, pyc.ᜊ());
			if (i % HorizontalLabelInterval == 0)
			{
				ᜁ(tick, false);
			}
		}
	}

	protected override void RenderYTicks()
	{
		PointF start = MapToPlane(pyc.ᜆ(), pyj.ᜋ());
		PointF end = MapToPlane(pyc.ᜆ(), pyj.ksm());
		ᜀ(start, end, pyj.ᜊ());
		for (int i = 0; i < pyj.ksk().Length; i++)
		{
			SeriesItem tick = pyj.ksk()[i];
			PointF point = MapToPlane(pyc.ᜆ(), tick.ᜀ());
			float tickX = pyj.ᜬ() == AxisPosition.Left ? point.X - pyl : point.X + pyl;
			ᜀ(new PointF(tickX, point.Y), point, pyj.ᜊ());
			if (i % VerticalLabelInterval == 0)
			{
				ᜁ(tick, true);
			}
		}
	}

	/// <summary>
	/// Labels anchor at the other axis's ᜐ() value. Vertical labels are centred on the tick, less
	/// the half step, and sit left or right by ᜮ() with gap pyg. Horizontal labels sit below or
	/// above with gap pyf and are centred unless rotated.
	/// </summary>
	protected override void RenderTickLabel(SeriesItem item, bool vertical)
	{
		float x = vertical ? pyc.ᜐ() : item.ᜀ();
		float y = vertical ? item.ᜀ() : pyj.ᜐ();
		AxisInfo axis = vertical ? pyj : pyc;
		PointF anchor = MapToPlane(x, y);
		sprẳ label = item.ᜀ(pye.ᜆ(), axis.ksi(), axis.ᜊ(), pye);
		float top = anchor.Y;
		float left = anchor.X;
		if (vertical)
		{
			top += -VerticalHalfStep - label.ᜁ().Height / 2f;
			left += axis.ᜮ() ? -(label.ᜁ().Width + pyg) : pyg;
		}
		else
		{
			top += axis.ᜮ() ? pyf : -(label.ᜁ().Height + pyf);
			if (HorizontalLabelsRotated)
			{
				left += axis.ᜮ() ? HorizontalHalfStep - label.ᜁ().Width : HorizontalHalfStep;
			}
			else
			{
				left += HorizontalHalfStep - label.ᜁ().Width / 2f;
			}
		}
		PointF position = new PointF(left, top);
		label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
		GroupEntity group = new GroupEntity();
		group.ᜁ((RenderEntity)label.ᜀ());
		// The pivot is the label corner nearest the tick: its right edge at the top when ᜮ() is
		// true, otherwise its left edge at the bottom.
		if (!vertical && HorizontalLabelsRotated)
		{
			float pivotX = axis.ᜮ() ? position.X + label.ᜁ().Width : position.X;
			float pivotY = axis.ᜮ() ? position.Y : position.Y + label.ᜁ().Height;
			group.ᜀ(new RenderStyle());
			group.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
		}
		pye.ᜄ().ᜁ((RenderEntity)group);
	}

	/// <summary>
	/// The step is shared by count items plus the gap as a fraction. Step 30, count 2 and gap 50
	/// give 30 / 2.5 = 12.
	/// </summary>
	internal float ComputeScale(int count, int gapPercent)
	{
		float step = pyk ? HorizontalStep : VerticalStep;
		return step / (count + gapPercent / 100f);
	}

	/// <summary>
	/// Vertical label space sets pyp and pyr, horizontal label space sets pys and pyo, and crossing
	/// then adjusts both pairs.
	/// </summary>
	protected override void Initialize()
	{
		ReserveVerticalLabelSpace();
		ReserveHorizontalLabelSpace();
		AdjustForAxisCrossing();
	}

	private void AdjustForAxisCrossing()
	{
		if (pyc.ksn())
		{
			if (pyc.ᜮ())
			{
				pyo = AdjustPadding(pyo, pym.Height, VerticalCrossOffset, pyj.ksl(), pyi);
			}
			else
			{
				pys = AdjustPadding(pys, pym.Height, VerticalCrossRemainder, pyj.ksl(), pyi);
			}
		}
		if (pyj.ksn())
		{
			if (pyj.ᜮ())
			{
				pyp = AdjustPadding(pyp, pym.Width, HorizontalCrossOffset, pyc.ksl(), LabelOverhang(true));
			}
			else
			{
				pyr = AdjustPadding(pyr, pym.Width, HorizontalCrossRemainder, pyc.ksl(), LabelOverhang(false));
			}
		}
		EnforceMinimumPadding();
	}

	private void EnforceMinimumPadding()
	{
		pyp = Math.Max(pyp, pyh);
		pyr = Math.Max(pyr, pyh);
		pys = Math.Max(pys, pyi);
		pyo = Math.Max(pyo, pyi);
	}

	/// <summary>
	/// If padding's share of extent is above offset's share of range, padding shrinks to (1 -
	/// share) × padding. Otherwise the minimum is used. Padding 40 over 400 is 0.1. With offset 10
	/// over 50 (0.2) the result is the minimum. With offset 2 (0.04) it is 38.4. A NaN ratio takes
	/// the shrink branch.
	/// </summary>
	private static float AdjustPadding(float padding, float extent, float offset, float range, float minimum)
	{
		float ratio = padding / extent;
		float share = offset / range;
		if (!(ratio <= share))
		{
			return (1f - share) * padding;
		}
		return minimum;
	}

	/// <summary>
	/// Skipped when ksb() or ᜄ() is true. ᜮ() picks which side gets the label space, and the other
	/// side gets pyi.
	/// </summary>
	private void ReserveHorizontalLabelSpace()
	{
		if (pyc.ksb() || pyc.ᜄ())
		{
			return;
		}
		float labelSpace = HorizontalLabelHeight + pyf;
		pys = pyc.ᜮ() ? pyi : labelSpace;
		pyo = pyc.ᜮ() ? labelSpace : pyi;
	}

	private void ReserveVerticalLabelSpace()
	{
		if (!pyj.ksb() && !pyj.ᜄ())
		{
			float labelSpace = VerticalLabelWidth + pyg;
			pyp = pyj.ᜮ() ? labelSpace : pyh;
			pyr = pyj.ᜮ() ? pyh : labelSpace;
		}
		// Overhangs are measured again after each raise. The loop ends once both paddings are at
		// least their overhang.
		float leadingOverhang = LabelOverhang(true);
		float trailingOverhang = LabelOverhang(false);
		while (pyp < leadingOverhang || pyr < trailingOverhang)
		{
			pyp = Math.Max(pyp, leadingOverhang);
			pyr = Math.Max(pyr, trailingOverhang);
			leadingOverhang = LabelOverhang(true);
			trailingOverhang = LabelOverhang(false);
		}
	}

	/// <summary>
	/// Rotated labels overhang only on the side matching ᜮ(), less half a step when ᜪ() is true.
	/// Unrotated labels overhang by half their width only when ᜪ() is false, because then they are
	/// centred on the edge tick.
	/// </summary>
	private float LabelOverhang(bool leading)
	{
		if (pyc.ksb() || pyc.ᜄ())
		{
			return 0f;
		}
		SizeF edgeLabel = EdgeLabelSize(leading ? !pyc.kso() : pyc.kso());
		if (HorizontalLabelsRotated)
		{
			float diagonal = DiagonalExtent(edgeLabel);
			if (pyc.ᜮ() != leading)
			{
				return 0f;
			}
			return pyc.ᜪ() ? diagonal - HorizontalStep / 2f : diagonal;
		}
		return pyc.ᜪ() ? 0f : edgeLabel.Width / 2f;
	}

	/// <summary>
	/// Walks inward from the chosen end past items whose ᜈ() is 0, then measures that label.
	/// </summary>
	private SizeF EdgeLabelSize(bool fromStart)
	{
		SeriesItem[] items = pyc.ksk();
		int index = fromStart ? 0 : items.Length - 1;
		SeriesItem item = items[index];
		if (fromStart)
		{
			while (item.ᜈ() == 0 && index < items.Length)
			{
				item = items[index++];
			}
		}
		else
		{
			while (item.ᜈ() == 0 && index >= 0)
			{
				item = items[index--];
			}
		}
		sprẳ label = item.ᜀ(pye.ᜆ(), pyc.ksi(), pyc.ᜊ(), pye);
		return label.ᜁ().Size;
	}

	/// <summary>
	/// Width and height are maximised separately, so they may come from different labels. An empty
	/// array gives 0×0.
	/// </summary>
	private SizeF MaxLabelSize(SeriesItem[] labels, AxisInfo axis)
	{
		float width = 0f;
		float height = 0f;
		for (int i = 0; i < labels.Length; i++)
		{
			sprẳ label = labels[i].ᜀ(pye.ᜆ(), axis.ksi(), axis.ᜊ(), pye);
			width = Math.Max(width, label.ᜁ().Width);
			height = Math.Max(height, label.ᜁ().Height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Each side projected at 45 degrees is its length over √2. A 60×20 label gives about 42.4 +
	/// 14.1 = 56.6.
	/// </summary>
	private static float DiagonalExtent(SizeF labelMaxSize)
	{
		float num = (float)Math.Sqrt(labelMaxSize.Width * labelMaxSize.Width / 2f);
		float num2 = (float)Math.Sqrt(labelMaxSize.Height * labelMaxSize.Height / 2f);
		return num + num2;
	}
}
