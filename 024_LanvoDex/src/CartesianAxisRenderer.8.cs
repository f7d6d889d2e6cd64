/*
 * Maps pairs of data values to pixel points inside a rectangular plot area, then draws the axis
 * lines, tick marks, grid lines and tick labels of a two-axis chart. jxi drives the X coordinate
 * and jxp the Y coordinate in ValueToPoint, which every drawing method goes through. Label sizes
 * are measured once and cached, and the margin fields jxv, jxx, jxy and jxu are shared state.
 * ArrangeElements sets those margins from the label sizes, the crossing positions and the
 * edge-label overhang, and ValueToPoint adds jxv and jxy to every point it returns.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianAxisRenderer : ChartElementRenderer
{
	internal CartesianAxisRenderer(ṋ firstAxis, ṋ secondAxis, ChartLayout layout, RectangleF bounds, bool isTransposed)
		: base(firstAxis, secondAxis, layout, bounds)
	{
		// Both caches start empty so the first size lookup measures the tick labels.
		cachedVerticalLabelSize = SizeF.Empty;
		cachedHorizontalLabelSize = SizeF.Empty; 
		this.ᜂ(isTransposed);
	}

	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	/// <summary>
	/// Pixels per data unit along Y: ᜤ() divided by jxp.gmu(). For example, a length of 200 over a
	/// range of 10 gives 20.
	/// </summary>
	private float VerticalScale()
	{
		return ᜤ() / jxp.gmu();
	}

	private float HorizontalScale()
	{
		return ᜢ() / jxi.gmu();
	}

	/// <summary>
	/// Distance from the crossing value ᜆ() to the axis end: measured from gmv() when gmx() holds,
	/// otherwise from ᜋ(). With ᜋ() = 0 and ᜆ() = 3 this gives 3.
	/// </summary>
	private float VerticalCrossingOffset()
	{
		float distance;
		if (jxp.gmx())
		{
			distance = jxp.gmv() - jxp.ᜆ();
		}
		else
		{
			distance = jxp.ᜆ() - jxp.ᜋ();
		}
		return Math.Abs(distance);
	}

	/// <summary>
	/// Part of the range lying on the other side of the crossing value, e.g. 10 - 3 = 7.
	/// </summary>
	private float VerticalRemainingRange()
	{
		return jxp.gmu() - VerticalCrossingOffset();
	}

	private float HorizontalCrossingOffset()
	{
		float distance;
		if (jxi.gmx())
		{
			distance = jxi.gmv() - jxi.ᜆ();
		}
		else
		{
			distance = jxi.ᜆ() - jxi.ᜋ();
		}
		return Math.Abs(distance);
	}

	private float HorizontalRemainingRange()
	{
		return jxi.gmu() - HorizontalCrossingOffset();
	}

	private bool HorizontalLabelsRotated()
	{
		// A label turns once it is wider than the room between drawn labels. Width 60, spacing 25
		// and interval 2 give 60 > 50, so the labels rotate.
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

	private float HorizontalLabelHeight()
	{
		if (!HorizontalLabelsRotated())
		{
			return HorizontalLabelSize().Height;
		}
		return RotatedExtent(HorizontalLabelSize());
	}

	/// <summary>
	/// A single tick keeps the divisor at one instead of zero.
	/// </summary>
	private float VerticalTickSpacing()
	{
		// With 5 ticks over a length of 200 the spacing is 200 / 4 = 50.
		return ᜤ() / (float)Math.Max(jxp.gmt().Length - 1, 1);
	}

	private int VerticalLabelInterval()
	{
		// The result is used as a modulus in the tick loops, so only every n-th tick, counting
		// from index 0, gets a label.
		return ScaleMath.ᜀ(VerticalTickSpacing(), jxp.gmr(), jxk);
	}

	private float HorizontalTickSpacing()
	{
		return ᜢ() / (float)Math.Max(jxi.gmt().Length - 1, 1);
	}

	private int HorizontalLabelInterval()
	{
		return ScaleMath.ᜀ(HorizontalTickSpacing(), jxi.gmr(), jxk);
	}

	private float HorizontalCategoryOffset()
	{
		// When ᜪ() holds, points are shifted half a tick spacing so they sit between ticks. A
		// spacing of 50 gives 25.
		if (!jxi.ᜪ())
		{
			return 0f;
		}
		return this.HorizontalTickSpacing() / 2f;
	}

	private float VerticalCategoryOffset()
	{
		if (!jxp.ᜪ())
		{
			return 0f;
		}
		return VerticalTickSpacing() / 2f;
	}

	private SizeF HorizontalLabelSize()
	{
		// An empty size marks "not measured yet". If every label measures as zero, the labels are
		// measured again on each call. The horizontal axis result is kept in
		// cachedVerticalLabelSize.
		if (cachedVerticalLabelSize.IsEmpty)
		{
			cachedVerticalLabelSize = MeasureLabels(jxi.gmt(), jxi);
		}
		return cachedVerticalLabelSize;
	}

	private SizeF VerticalLabelSize()
	{
		if (cachedHorizontalLabelSize.IsEmpty)
		{
			cachedHorizontalLabelSize = MeasureLabels(jxp.gmt(), jxp);
		}
		return cachedHorizontalLabelSize;
	}

	public override PointF OriginPoint()
	{
		return ValueToPoint(jxi.ᜆ(), jxp.ᜆ());
	}

	public override PointF TransformPoint(float firstValue, float secondValue)
	{
		// When jxq is false, the first value goes to Y and the second to X. jxq true swaps them.
		float horizontalValue;
		if (!jxq)
		{
			horizontalValue = secondValue;
		}
		else
		{
			horizontalValue = firstValue;
		}
		float verticalValue;
		if (!jxq)
		{
			verticalValue = firstValue;
		}
		else
		{
			verticalValue = secondValue;
		}
		PointF pointF = ValueToPoint(horizontalValue, verticalValue);
		// The category offset is added to X and subtracted from Y because screen Y grows downward.
		return new PointF(pointF.X + HorizontalCategoryOffset(), pointF.Y - VerticalCategoryOffset());
	}

	private PointF ValueToPoint(float horizontalValue, float verticalValue)
	{
		// Values become distances from each axis minimum ᜋ(). gmx() reverses the direction of
		// either axis.
		horizontalValue -= jxi.ᜋ();
		verticalValue -= jxp.ᜋ();
		float x;
		if (jxi.gmx())
		{
			x = this.ᜢ() - horizontalValue * HorizontalScale();
		}
		else
		{
			x = horizontalValue * HorizontalScale();
		}
		x += jxv;
		float y;
		if (jxp.gmx())
		{
			y = verticalValue * VerticalScale();
		}
		else
		{
			// Unreversed Y counts up from the bottom. With ᜋ() = 0, a scale of 20, ᜤ() = 200 and
			// jxy = 30, the value 4 lands at 200 - 80 + 30 = 150.
			y = this.ᜤ() - verticalValue * VerticalScale();
		}
		y += jxy;
		return new PointF(x, y);
	}

	protected override void RenderValueAxis()
	{
		// Both ends sit at jxi's crossing value, so this spans the full vertical range. Each grid
		// line takes its own X from a tick.
		PointF start = ValueToPoint(jxi.ᜆ(), jxp.ᜋ());
		PointF end = ValueToPoint(jxi.ᜆ(), jxp.gmv());
		if (jxi.ᜩ() != null)
		{
			RenderGridLines(jxi, start, end, true, false);
		}
		if (jxi.gmm() != null)
		{
			RenderGridLines(jxi, start, end, true, true);
		}
	}

	protected override void RenderCategoryAxis()
	{
		PointF start = ValueToPoint(jxi.ᜋ(), jxp.ᜆ());
		PointF end = ValueToPoint(jxi.gmv(), jxp.ᜆ());
		if (jxp.ᜩ() != null)
		{
			RenderGridLines(jxp, start, end, false, false);
		}
		if (jxp.gmm() != null)
		{
			RenderGridLines(jxp, start, end, false, true);
		}
	}

	private void RenderGridLines(ṋ axis, PointF start, PointF end, bool isVertical, bool isMinor)
	{
		ᵳ[] ticks;
		if (isMinor)
		{
			// Lines drawn with the gmm() style use the gmt() ticks, while lines drawn with the ᜩ()
			// style use the ᜥ() ticks.
			ticks = axis.gmt();
		}
		else
		{
			ticks = axis.ᜥ();
		}
		ᵷ lineStyle;
		if (isMinor)
		{
			lineStyle = axis.gmm();
		}
		else
		{
			lineStyle = axis.ᜩ();
		}
		int index = 0;
		while (index < ticks.Length)
		{
			ᵳ tick = ticks[index];
			// The tick value is converted for both coordinates, but only one is kept. The other
			// end of the line comes from start and end.
			PointF tickPoint = ValueToPoint(tick.ᜀ(), tick.ᜀ());
			PointF lineStart;
			if (isVertical)
			{
				lineStart = new PointF(tickPoint.X, start.Y);
			}
			else
			{
				lineStart = new PointF(start.X, tickPoint.Y);
			}
			PointF lineEnd;
			if (isVertical)
			{
				lineEnd = new PointF(tickPoint.X, end.Y);
			}
			else
			{
				lineEnd = new PointF(end.X, tickPoint.Y);
			}
			ᜀ(lineStart, lineEnd, lineStyle, isMinor);
			index++;
		}
	}

	protected override void RenderHorizontalTicks()
	{
		PointF pointF = ValueToPoint(jxi.ᜋ(), jxp.ᜆ());
		PointF axisEnd = ValueToPoint(jxi.gmv(), jxp.ᜆ());
		ᜀ(pointF, axisEnd, jxi.ᜊ());
		int index = 0;
		while (index < jxi.gmt().Length)
		{
			ᵳ tick = jxi.gmt()[index];
			PointF tickPoint = ValueToPoint(tick.ᜀ(), jxp.ᜆ());
			float tickEnd;
			// Tick marks of length jxj point up when the axis sits at the top, and down otherwise.
			if (jxi.ᜬ() == AxisPosition.Top)
			{
				tickEnd = tickPoint.Y - jxj;
			}
			else
			{
				tickEnd = tickPoint.Y + jxj;
			}
			PointF tickStart = new PointF(tickPoint.X, tickEnd);
			ᜀ(tickStart, tickPoint, jxi.ᜊ());
			if (index % HorizontalLabelInterval() == 0)
			{
				this.ᜁ(tick, false);
			}
			index++;
		}
	}

	protected override void RenderVerticalTicks()
	{
		PointF pointF = ValueToPoint(jxi.ᜆ(), jxp.ᜋ());
		PointF axisEnd = ValueToPoint(jxi.ᜆ(), jxp.gmv());
		ᜀ(pointF, axisEnd, jxp.ᜊ());
		int index = 0;
		while (index < jxp.gmt().Length)
		{
			ᵳ tick = jxp.gmt()[index];
			PointF tickPoint = ValueToPoint(jxi.ᜆ(), tick.ᜀ());
			float tickEnd;
			// Tick marks of length jxr point left when the axis sits at the left, and right
			// otherwise.
			if (jxp.ᜬ() == AxisPosition.Left)
			{
				tickEnd = tickPoint.X - jxr;
			}
			else
			{
				tickEnd = tickPoint.X + jxr;
			}
			PointF tickStart = new PointF(tickEnd, tickPoint.Y);
			ᜀ(tickStart, tickPoint, jxp.ᜊ());
			if (index % VerticalLabelInterval() == 0)
			{
				this.ᜁ(tick, true);
			}
			index++;
		}
	}

	protected override void RenderLabel(ᵳ tick, bool isVertical)
	{
		float horizontalValue;
		float verticalValue;
		if (!isVertical)
		{
			horizontalValue = tick.ᜀ();
			// The label is anchored at the tick value along its own axis and at ᜐ() of the other
			// axis.
			verticalValue = jxp.ᜐ();
		}
		else
		{
			horizontalValue = jxi.ᜐ();
			verticalValue = tick.ᜀ();
		}
		ṋ axis = isVertical ? ((ṋ)jxp) : ((ṋ)jxi);
		PointF anchor = ValueToPoint(horizontalValue, verticalValue);
		TextLayoutElement label = tick.ᜀ(jxk.ᜆ(), axis.gmr(), axis.ᜊ(), jxk);
		float labelY = anchor.Y;
		float labelX = anchor.X;
		if (!isVertical)
		{
			// When ᜮ() holds, the label sits jxl below the anchor. Otherwise it sits its full
			// height plus jxl above it.
			labelY += axis.ᜮ() ? jxl : -(label.ᜁ().Height + jxl);
			if (!HorizontalLabelsRotated())
			{
				// Unrotated labels are centred on the tick. Rotated labels are right-aligned when
				// ᜮ() holds and left-aligned otherwise, so their near end touches the tick.
				labelX += HorizontalCategoryOffset() - label.ᜁ().Width / 2f;
			}
			else if (axis.ᜮ())
			{
				labelX += HorizontalCategoryOffset() - label.ᜁ().Width;
			}
			else
			{
				labelX += HorizontalCategoryOffset();
			}
		}
		else
		{
			// Vertical labels are centred on the tick and placed jxm to the left or right of the
			// anchor.
			labelY += -VerticalCategoryOffset() - label.ᜁ().Height / 2f;
			labelX += axis.ᜮ() ? -(label.ᜁ().Width + jxm) : jxm;
		}
		PointF pointF = new PointF(labelX, labelY);
		label.ᜀ().ᜀ().ᜀ(pointF.X, pointF.Y);
		ᴍ labelGroup = new ᴍ();
		labelGroup.ᜁ((DrawableElement)(label.ᜀ()));
		if (!isVertical && HorizontalLabelsRotated())
		{
			float pivotX = pointF.X;
			if (axis.ᜮ())
			{
				pivotX += label.ᜁ().Width;
			}
			float pivotY = pointF.Y;
			if (!axis.ᜮ())
			{
				pivotY += label.ᜁ().Height;
			}
			labelGroup.ᜀ(new ẻ());
			// Turns the label by -45 degrees about its top-right corner when ᜮ() holds,
			// otherwise about its bottom-left corner, so the end near the tick stays put.
			labelGroup.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
		}
		jxk.ᜄ().ᜁ((DrawableElement)labelGroup);
	}

	internal float ScaleByPercent(int size, int percent)
	{
		float spacing;
		if (!jxq)
		{
			spacing = VerticalTickSpacing();
		}
		else
		{
			spacing = this.HorizontalTickSpacing();
		}
		// The spacing is divided by size plus percent/100. A spacing of 50 with size 2 and percent
		// 50 gives 50 / 2.5 = 20.
		return spacing / (float)(size + (float)percent / 100f);
	}

	protected override void ArrangeElements()
	{
		// The vertical labels set the left and right margins first, and the horizontal labels then
		// set the top and bottom margins. The crossing adjustment works on those results and ends
		// with the clamp.
		ArrangeVerticalLabels();
		ArrangeHorizontalLabels();
		AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		// Only applies when gmw() holds. The margin on the side chosen by ᜮ() is rescaled to the
		// share of the range beyond the crossing.
		if (jxi.gmw())
		{
			if (!jxi.ᜮ())
			{
				this.jxy = ComputeMargin(jxy, jxs.Height, VerticalRemainingRange(), jxp.gmu(), jxo);
			}
			else
			{
				this.jxu = ComputeMargin(jxu, jxs.Height, VerticalCrossingOffset(), jxp.gmu(), jxo);
			}
		}
		if (jxp.gmw())
		{
			if (!jxp.ᜮ())
			{
				this.jxx = ComputeMargin(jxx, jxs.Width, HorizontalRemainingRange(), jxi.gmu(), HorizontalLabelOverhang(false));
			}
			else
			{
				this.jxv = ComputeMargin(jxv, jxs.Width, HorizontalCrossingOffset(), jxi.gmu(), HorizontalLabelOverhang(true));
			}
		}
		ClampMargins();
	}

	private void ClampMargins()
	{
		// jxn is the lowest left and right margin, and jxo the lowest top and bottom margin.
		jxv = Math.Max(jxv, jxn);
		jxx = Math.Max(jxx, jxn);
		jxy = Math.Max(jxy, jxo);
		jxu = Math.Max(jxu, jxo);
	}

	private static float ComputeMargin(float margin, float extent, float offset, float range, float fallback)
	{
		// Margin 40 over extent 400 gives 0.1. Offset 3 over range 10 gives 0.3. Since 0.1 <= 0.3
		// the fallback is returned. A margin of 200 gives 0.5 > 0.3, so the result is 0.7 * 200 =
		// 140.
		float marginRatio = margin / extent;
		float offsetRatio = offset / range;
		if (!(marginRatio <= offsetRatio))
		{
			return (1f - offsetRatio) * margin;
		}
		return fallback;
	}

	private void ArrangeHorizontalLabels()
	{
		// Skipped when gmk() or ᜄ() holds, which leaves the earlier margins unchanged.
		if (!jxi.gmk() && !jxi.ᜄ())
		{
			float labelHeight = HorizontalLabelHeight() + jxl;
			jxy = (jxi.ᜮ() ? jxo : labelHeight);
			jxu = (jxi.ᜮ() ? labelHeight : jxo);
		}
	}

	private void ArrangeVerticalLabels()
	{
		if (!jxp.gmk() && !jxp.ᜄ())
		{
			float labelWidth = VerticalLabelWidth() + jxm;
			jxv = (jxp.ᜮ() ? labelWidth : jxn);
			jxx = (jxp.ᜮ() ? jxn : labelWidth);
		}
		float leftOverhang = this.HorizontalLabelOverhang(true);
		float rightOverhang = this.HorizontalLabelOverhang(false);
		// The overhangs are measured again after each raise, and the loop stops only once both
		// margins cover the latest values.
		while (jxv < leftOverhang || jxx < rightOverhang)
		{
			jxv = Math.Max(jxv, leftOverhang);
			jxx = Math.Max(jxx, rightOverhang);
			leftOverhang = this.HorizontalLabelOverhang(true);
			rightOverhang = this.HorizontalLabelOverhang(false);
		}
	}

	private float HorizontalLabelOverhang(bool atStart)
	{
		if (jxi.gmk() || jxi.ᜄ())
		{
			return 0f;
		}
		bool fromFirst;
		if (atStart)
		{
			// Which end label matters depends on gmx(): the first tick is at the start unless the
			// axis is reversed.
			fromFirst = !jxi.gmx();
		}
		else
		{
			fromFirst = jxi.gmx();
		}
		SizeF edgeLabelSize = EdgeLabelSize(fromFirst);
		// An unrotated label overhangs by half its width, or by nothing when ᜪ() places labels
		// between ticks. A rotated label overhangs only on the side picked by ᜮ(), less half a
		// spacing when labels sit between ticks.
		if (!HorizontalLabelsRotated())
		{
			if (jxi.ᜪ())
			{
				return 0f;
			}
			return edgeLabelSize.Width / 2f;
		}
		float rotatedExtent = RotatedExtent(edgeLabelSize);
		if (jxi.ᜮ() != atStart)
		{
			return 0f;
		}
		if (jxi.ᜪ())
		{
			return rotatedExtent - HorizontalTickSpacing() / 2f;
		}
		return rotatedExtent;
	}

	private SizeF EdgeLabelSize(bool fromFirst)
	{
		int index;
		if (fromFirst)
		{
			index = 0;
		}
		else
		{
			index = jxi.gmt().Length - 1;
		}
		ᵳ tick = jxi.gmt()[index];
		if (fromFirst)
		{
			// Scans inward from the chosen end while ᜈ() of the current tick is zero.
			while (tick.ᜈ() == 0 && index < jxi.gmt().Length)
			{
				tick = jxi.gmt()[index++];
			}
		}
		else
		{
			while (tick.ᜈ() == 0 && index >= 0)
			{
				tick = jxi.gmt()[index--];
			}
		}
		TextLayoutElement tickLabelBounds = tick.ᜀ(jxk.ᜆ(), jxi.gmr(), jxi.ᜊ(), jxk);
		return tickLabelBounds.ᜁ().Size;
	}

	private SizeF MeasureLabels(ᵳ[] ticks, ṋ axis)
	{
		// Width and height maxima are taken separately and may come from different labels. An
		// empty array gives a zero size.
		float maxWidth = 0f;
		float maxHeight = 0f;
		int index = 0;
		while (index < ticks.Length)
		{
			TextLayoutElement tickLabelBounds = ticks[index].ᜀ(jxk.ᜆ(), axis.gmr(), axis.ᜊ(), jxk);
			maxWidth = Math.Max(maxWidth, tickLabelBounds.ᜁ().Width);
			maxHeight = Math.Max(maxHeight, tickLabelBounds.ᜁ().Height);
			index++;
		}
		return new SizeF(maxWidth, maxHeight);
	}

	private static float RotatedExtent(SizeF size)
	{
		// Extent of a box turned by 45 degrees, (w + h) / √2. A 60 × 20 label gives about 42.43 +
		// 14.14 = 56.57.
		return (float)Math.Sqrt(size.Width * size.Width / 2f) + (float)Math.Sqrt(size.Height * size.Height / 2f);
	}
}
