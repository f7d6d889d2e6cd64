/*
 * Maps chart values to drawing coordinates on a plane with two ChartAxis instances, jqu and jrb,
 * and uses that mapping to draw axis lines, tick marks, tick labels and grid lines.
 * ArrangeElements sets the margins first: the label band of each axis, then any overhang from the
 * edge labels, then adjustments where an axis crosses the other inside its range. ValueToPoint
 * reads those margins, so the arrangement has to run before anything is drawn. The measured sizes
 * of the labels are cached in two fields and are shared by the margin code and the label code.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartRendererBase
{
	/// <summary>
	/// Caches the largest label size on each axis. SizeF.Empty means not yet measured, so a
	/// measured 0×0 result is measured again on every request.
	/// </summary>
	private SizeF firstAxisLabelSize;

	private SizeF secondAxisLabelSize;

	internal CartesianPlaneRenderer(ChartAxis firstAxis, ChartAxis secondAxis, ChartContext context, RectangleF bounds, bool orientationFlag) : base(firstAxis, secondAxis, context, bounds)
	{
		this.firstAxisLabelSize = SizeF.Empty;
		this.secondAxisLabelSize = SizeF.Empty;
		this.ᜂ(orientationFlag);
	}

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Pixels per unit of jrb: ᜤ() divided by jrb.gfn().
	/// </summary>
	private float GetSecondAxisScale()
	{
		return this.ᜤ() / (float)this.jrb.gfn();
	}

	private float GetFirstAxisScale()
	{
		return this.ᜢ() / (float)this.jqu.gfn();
	}

	/// <summary>
	/// Distance from ᜆ() to whichever end of the range gfq() selects, as a positive number. For
	/// example, with ᜋ()=0, gfo()=100, ᜆ()=25 and gfq() false, the result is 25.
	/// </summary>
	private float GetSecondAxisCrossOffset()
	{
		float distance;
		if (this.jrb.gfq())
		{
			distance = this.jrb.gfo() - this.jrb.ᜆ();
		}
		else
		{
			distance = this.jrb.ᜆ() - this.jrb.ᜋ();
		}
		return Math.Abs(distance);
	}

	/// <summary>
	/// The part of gfn() past the crossing; with gfn()=100 and an offset of 25 it is 75.
	/// </summary>
	private float GetSecondAxisRemainder()
	{
		return (float)this.jrb.gfn() - this.GetSecondAxisCrossOffset();
	}

	private float GetFirstAxisCrossOffset()
	{
		float distance;
		if (this.jqu.gfq())
		{
			distance = this.jqu.gfo() - this.jqu.ᜆ();
		}
		else
		{
			distance = this.jqu.ᜆ() - this.jqu.ᜋ();
		}
		return Math.Abs(distance);
	}

	private float GetFirstAxisRemainder()
	{
		return (float)this.jqu.gfn() - this.GetFirstAxisCrossOffset();
	}

	/// <summary>
	/// Labels are rotated when the widest label is wider than the room between labelled ticks,
	/// which is the tick spacing times the label step.
	/// </summary>
	private bool AreFirstAxisLabelsRotated()
	{
		return this.GetFirstAxisLabelWidth() > this.GetFirstTickSpacing() * this.GetFirstLabelStep();
	}

	private float GetSecondAxisLabelWidth()
	{
		return this.GetSecondAxisLabelSize().Width;
	}

	private float GetFirstAxisLabelWidth()
	{
		return this.GetFirstAxisLabelSize().Width;
	}

	/// <summary>
	/// A rotated label takes up its 45° projection rather than its plain height.
	/// </summary>
	private float GetFirstAxisLabelHeight()
	{
		if (this.AreFirstAxisLabelsRotated())
		{
			return CartesianPlaneRenderer.GetRotatedExtent(this.GetFirstAxisLabelSize());
		}
		return this.GetFirstAxisLabelSize().Height;
	}

	private float GetSecondTickSpacing()
	{
		// Divides by the tick count minus one. Fewer than two ticks keep the divisor at one.
		return this.ᜤ() / (float)Math.Max(this.jrb.gfm().Length - 1, 1);
	}

	/// <summary>
	/// Every n-th tick gets a label, where n is returned by TickCalculator.ᜀ for this spacing.
	/// </summary>
	private int GetSecondLabelStep()
	{
		return TickCalculator.ᜀ(this.GetSecondTickSpacing(), this.jrb.gfk(), this.jqw);
	}

	private float GetFirstTickSpacing()
	{
		return this.ᜢ() / (float)Math.Max(this.jqu.gfm().Length - 1, 1);
	}

	private int GetFirstLabelStep()
	{
		return TickCalculator.ᜀ(this.GetFirstTickSpacing(), this.jqu.gfk(), this.jqw);
	}

	/// <summary>
	/// When ᜪ() is true, points move half a tick spacing, so they land between ticks instead of on
	/// them.
	/// </summary>
	private float GetFirstAxisShift()
	{
		if (!this.jqu.ᜪ())
		{
			return 0f;
		}
		return this.GetFirstTickSpacing() / 2f;
	}

	private float GetSecondAxisShift()
	{
		if (!this.jrb.ᜪ())
		{
			return 0f;
		}
		return this.GetSecondTickSpacing() / 2f;
	}

	private SizeF GetFirstAxisLabelSize()
	{
		if (this.firstAxisLabelSize.IsEmpty)
		{
			this.firstAxisLabelSize = this.MeasureLabels(this.jqu.gfm(), this.jqu);
		}
		return this.firstAxisLabelSize;
	}

	private SizeF GetSecondAxisLabelSize()
	{
		if (this.secondAxisLabelSize.IsEmpty)
		{
			this.secondAxisLabelSize = this.MeasureLabels(this.jrb.gfm(), this.jrb);
		}
		return this.secondAxisLabelSize;
	}

	public override PointF GetOrigin()
	{
		// The point where the two axes cross, taken from each axis's ᜆ().
		return this.ValueToPoint(this.jqu.ᜆ(), this.jrb.ᜆ());
	}

	public override PointF ConvertPoint(float x, float y)
	{
		// When jrc is false, x and y are swapped before mapping.
		float second = y;
		float first = x;
		if (!this.jrc)
		{
			first = y;
			second = x;
		}
		PointF point = this.ValueToPoint(first, second);
		return new PointF(point.X + this.GetFirstAxisShift(), point.Y - this.GetSecondAxisShift());
	}

	/// <summary>
	/// Subtracts each axis's ᜋ() and scales the result. gfq() decides which end the measurement
	/// starts from. On jrb, when gfq() is false the value is subtracted from ᜤ(), so larger values
	/// sit higher on screen. Example: ᜋ()=0, a scale of 2, a value of 10 and gfq() false give left
	/// = 20 + jrh.
	/// </summary>
	private PointF ValueToPoint(float firstValue, float secondValue)
	{
		firstValue -= (float)this.jqu.ᜋ();
		secondValue -= (float)this.jrb.ᜋ();
		float left;
		if (this.jqu.gfq())
		{
			left = this.ᜢ() - firstValue * this.GetFirstAxisScale();
		}
		else
		{
			left = firstValue * this.GetFirstAxisScale();
		}
		left += this.jrh;
		float top;
		if (this.jrb.gfq())
		{
			top = secondValue * this.GetSecondAxisScale();
		}
		else
		{
			top = this.ᜤ() - secondValue * this.GetSecondAxisScale();
		}
		top += this.jrk;
		return new PointF(left, top);
	}

	protected override void DrawFirstAxisLabels()
	{
		// Grid lines for jqu run the full length of jrb at the crossing value of jqu. The lines
		// from ᜩ() are drawn before those from gff(), so the gff() lines end up on top.
		PointF start = this.ValueToPoint((float)this.jqu.ᜆ(), (float)this.jrb.ᜋ());
		PointF end = this.ValueToPoint((float)this.jqu.ᜆ(), (float)this.jrb.gfo());
		if (this.jqu.ᜩ() != null)
		{
			this.DrawGridLines(this.jqu, start, end, true, false);
		}
		if (this.jqu.gff() != null)
		{
			this.DrawGridLines(this.jqu, start, end, true, true);
		}
	}

	protected override void DrawSecondAxisLabels()
	{
		PointF start = this.ValueToPoint((float)this.jqu.ᜋ(), (float)this.jrb.ᜆ());
		PointF end = this.ValueToPoint((float)this.jqu.gfo(), (float)this.jrb.ᜆ());
		if (this.jrb.ᜩ() != null)
		{
			this.DrawGridLines(this.jrb, start, end, false, false);
		}
		if (this.jrb.gff() != null)
		{
			this.DrawGridLines(this.jrb, start, end, false, true);
		}
	}

	/// <summary>
	/// For each tick, keeps that tick's X (or Y) and takes the other coordinate from start and end,
	/// giving one line across the plot.
	/// </summary>
	private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool alongFirstAxis, bool isMajor)
	{
		AxisTick[] ticks;
		if (isMajor)
		{
			ticks = axis.gfm();
		}
		else
		{
			ticks = axis.ᜥ();
		}
		var lineStyle = isMajor ? axis.gff() : axis.ᜩ();
		for (int i = 0; i < ticks.Length; i++)
		{
			AxisTick tick = ticks[i];
			PointF point = this.ValueToPoint(tick.ᜀ(), tick.ᜀ());
			PointF from;
			if (alongFirstAxis)
			{
				from = new PointF(point.X, start.Y);
			}
			else
			{
				from = new PointF(start.X, point.Y);
			}
			PointF to;
			if (alongFirstAxis)
			{
				to = new PointF(point.X, end.Y);
			}
			else
			{
				to = new PointF(end.X, point.Y);
			}
			this.ᜀ(from, to, lineStyle, isMajor);
		}
	}

	protected override void DrawFirstAxisTicks()
	{
		// Draws the axis line first, then a mark of length jqv for each tick: upward when the axis
		// is at the top, downward otherwise. Only ticks whose index is a multiple of the label
		// step get a label, starting with index 0.
		PointF a = this.ValueToPoint((float)this.jqu.ᜋ(), (float)this.jrb.ᜆ());
		PointF b = this.ValueToPoint((float)this.jqu.gfo(), (float)this.jrb.ᜆ());
		this.ᜀ(a, b, this.jqu.ᜊ());
		int index = 0;
		while (true)
		{
			if (index >= this.jqu.gfm().Length)
			{
				return;
			}
			AxisTick tick = this.jqu.gfm()[index];
			PointF pointF = this.ValueToPoint(tick.ᜀ(), (float)this.jrb.ᜆ());
			float tickEnd;
			if (this.jqu.ᜬ() == AxisPosition.Top)
			{
				tickEnd = pointF.Y - this.jqv;
			}
			else
			{
				tickEnd = pointF.Y + this.jqv;
			}
			PointF pf = new PointF(pointF.X, tickEnd);
			this.ᜀ(pf, pointF, this.jqu.ᜊ());
			if (index % this.GetFirstLabelStep() == 0)
			{
				this.ᜁ(tick, false);
			}
			index++;
		}
	}

	protected override void DrawSecondAxisTicks()
	{
		// Same as DrawFirstAxisTicks, with marks of length jrd going left or right.
		PointF a = this.ValueToPoint((float)this.jqu.ᜆ(), (float)this.jrb.ᜋ());
		PointF b = this.ValueToPoint((float)this.jqu.ᜆ(), (float)this.jrb.gfo());
		this.ᜀ(a, b, this.jrb.ᜊ());
		int index = 0;
		while (true)
		{
			if (index >= this.jrb.gfm().Length)
			{
				return;
			}
			AxisTick tick = this.jrb.gfm()[index];
			PointF pointF = this.ValueToPoint((float)this.jqu.ᜆ(), tick.ᜀ());
			float tickEnd;
			if (this.jrb.ᜬ() == AxisPosition.Left)
			{
				tickEnd = pointF.X - this.jrd;
			}
			else
			{
				tickEnd = pointF.X + this.jrd;
			}
			PointF pf = new PointF(tickEnd, pointF.Y);
			this.ᜀ(pf, pointF, this.jrb.ᜊ());
			if (index % this.GetSecondLabelStep() == 0)
			{
				this.ᜁ(tick, true);
			}
			index++;
		}
	}

	/// <summary>
	/// The label sits at the tick value on its own axis and at the other axis's ᜐ() value. Labels
	/// on the second axis are centred vertically and placed beside the point, with a gap of jqy.
	/// Labels on the first axis sit below or above the point, with a gap of jqx.
	/// </summary>
	protected override void DrawTickLabel(AxisTick tick, bool isSecondAxis)
	{
		float firstValue;
		if (isSecondAxis)
		{
			firstValue = this.jqu.ᜐ();
		}
		else
		{
			firstValue = tick.ᜀ();
		}
		float secondValue;
		if (isSecondAxis)
		{
			secondValue = tick.ᜀ();
		}
		else
		{
			secondValue = this.jrb.ᜐ();
		}
		ChartAxis axis;
		if (isSecondAxis)
		{
			axis = this.jrb;
		}
		else
		{
			axis = this.jqu;
		}
		PointF pointF = this.ValueToPoint(firstValue, secondValue);
		LabelLayout layout = tick.ᜀ(this.jqw.ᜆ(), axis.gfk(), axis.ᜊ(), this.jqw);
		float top = pointF.Y;
		float left = pointF.X;
		if (isSecondAxis)
		{
			top += -this.GetSecondAxisShift() - layout.ᜁ().Height / 2f;
			left += axis.ᜮ() ? -(layout.ᜁ().Width + this.jqy) : this.jqy;
		}
		else
		{
			top += axis.ᜮ() ? this.jqx : -(layout.ᜁ().Height + this.jqx);
			// A rotated label is anchored by one corner instead of being centred on its tick.
			if (this.AreFirstAxisLabelsRotated())
			{
				left += axis.ᜮ() ? (this.GetFirstAxisShift() - layout.ᜁ().Width) : this.GetFirstAxisShift();
			}
			else
			{
				left += this.GetFirstAxisShift() - layout.ᜁ().Width / 2f;
			}
		}
		PointF location = new PointF(left, top);
		layout.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		ElementStyle style = new ElementStyle();
		style.ᜁ(layout.ᜀ());
		// Rotated labels turn -45° about the corner nearest the tick: the top-right corner when
		// ᜮ() is true, otherwise the bottom-left corner.
		if (!isSecondAxis && this.AreFirstAxisLabelsRotated())
		{
			float pivotX;
			if (axis.ᜮ())
			{
				pivotX = location.X + layout.ᜁ().Width;
			}
			else
			{
				pivotX = location.X;
			}
			float pivotY;
			if (!axis.ᜮ())
			{
				pivotY = location.Y + layout.ᜁ().Height;
			}
			else
			{
				pivotY = location.Y;
			}
			style.ᜀ(new ShapeTransform());
			style.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
		}
		this.jqw.ᜄ().ᜁ(style);
	}

	/// <summary>
	/// Tick spacing divided by whole plus percent/100. For example, a spacing of 60 with whole=1
	/// and percent=50 gives 40.
	/// </summary>
	internal float GetLabelFraction(int whole, int percent)
	{
		float spacing;
		if (this.jrc)
		{
			spacing = this.GetFirstTickSpacing();
		}
		else
		{
			spacing = this.GetSecondTickSpacing();
		}
		return spacing / ((float)whole + (float)percent / 100f);
	}

	/// <summary>
	/// The order matters: FitMarginsToCrossing reads the margins that the two earlier steps set.
	/// </summary>
	protected override void ArrangeElements()
	{
		this.ArrangeSecondAxisMargins();
		this.ArrangeFirstAxisMargins();
		this.FitMarginsToCrossing();
	}

	/// <summary>
	/// Where gfp() is true, the margin on the side away from the crossing is tested against how far
	/// the crossing sits along the other axis, and may shrink. ApplyMinimumMargins then restores
	/// the floor values.
	/// </summary>
	private void FitMarginsToCrossing()
	{
		if (this.jqu.gfp())
		{
			if (this.jqu.ᜮ())
			{
				this.jrg = CartesianPlaneRenderer.FitMargin(this.jrg, this.jre.Height, this.GetSecondAxisCrossOffset(), this.jrb.gfn(), this.jra);
			}
			else
			{
				this.jrk = CartesianPlaneRenderer.FitMargin(this.jrk, this.jre.Height, this.GetSecondAxisRemainder(), this.jrb.gfn(), this.jra);
			}
		}
		if (this.jrb.gfp())
		{
			if (this.jrb.ᜮ())
			{
				this.jrh = CartesianPlaneRenderer.FitMargin(this.jrh, this.jre.Width, this.GetFirstAxisCrossOffset(), this.jqu.gfn(), this.GetEdgeLabelOverhang(true));
			}
			else
			{
				this.jrj = CartesianPlaneRenderer.FitMargin(this.jrj, this.jre.Width, this.GetFirstAxisRemainder(), this.jqu.gfn(), this.GetEdgeLabelOverhang(false));
			}
		}
		this.ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		this.jrh = Math.Max(this.jrh, this.jqz);
		this.jrj = Math.Max(this.jrj, this.jqz);
		this.jrk = Math.Max(this.jrk, this.jra);
		this.jrg = Math.Max(this.jrg, this.jra);
	}

	/// <summary>
	/// Example: margin 40 over length 400 gives 0.1, and distance 30 over range 100 gives 0.3.
	/// Since 0.1 ≤ 0.3, the result is the fallback. With a distance of 5 the ratio is 0.05, so the
	/// result is 0.95 × 40 = 38.
	/// </summary>
	private static float FitMargin(float margin, float length, float distance, float range, float fallback)
	{
		float marginRatio = margin / length;
		float distanceRatio = distance / range;
		if (!(marginRatio <= distanceRatio))
		{
			return (1f - distanceRatio) * margin;
		}
		return fallback;
	}

	/// <summary>
	/// Skipped when ᜄ() or gfd() is true. Otherwise the label band (label height plus jqx) goes on
	/// the side that ᜮ() selects, and the other side gets jra.
	/// </summary>
	private void ArrangeFirstAxisMargins()
	{
		if (!this.jqu.ᜄ() && !this.jqu.gfd())
		{
			float labelMargin = this.GetFirstAxisLabelHeight() + this.jqx;
			this.jrk = (this.jqu.ᜮ() ? this.jra : labelMargin);
			this.jrg = (this.jqu.ᜮ() ? labelMargin : this.jra);
		}
	}

	private void ArrangeSecondAxisMargins()
	{
		// The label band (widest label plus jqy) goes into jrh or jrj depending on ᜮ(); the other
		// side gets jqz.
		if (!this.jrb.ᜄ() && !this.jrb.gfd())
		{
			float labelMargin = this.GetSecondAxisLabelWidth() + this.jqy;
			this.jrh = (this.jrb.ᜮ() ? labelMargin : this.jqz);
			this.jrj = (this.jrb.ᜮ() ? this.jqz : labelMargin);
		}
		float startOverhang = this.GetEdgeLabelOverhang(true);
		float endOverhang = this.GetEdgeLabelOverhang(false);
		// The overhangs are recalculated after each raise, and the loop ends only when both
		// margins cover the latest values.
		while (this.jrh < startOverhang || this.jrj < endOverhang)
		{
			this.jrh = Math.Max(this.jrh, startOverhang);
			this.jrj = Math.Max(this.jrj, endOverhang);
			startOverhang = this.GetEdgeLabelOverhang(true);
			endOverhang = this.GetEdgeLabelOverhang(false);
		}
	}

	/// <summary>
	/// Returns how far the first or last label of jqu reaches past the end of the plot. When gfq()
	/// reverses the axis, the tick at the other end is used. An unrotated label centred on its tick
	/// overhangs by half its width; with ᜪ() it already sits half a spacing inward, so it overhangs
	/// by nothing. A rotated label reaches out on one side only, chosen by ᜮ().
	/// </summary>
	private float GetEdgeLabelOverhang(bool atStart)
	{
		if (this.jqu.gfd())
		{
			return 0f;
		}
		if (this.jqu.ᜄ())
		{
			return 0f;
		}
		bool fromStart;
		if (atStart)
		{
			fromStart = !this.jqu.gfq();
		}
		else
		{
			fromStart = this.jqu.gfq();
		}
		SizeF size = this.GetEdgeLabelSize(fromStart);
		if (!this.AreFirstAxisLabelsRotated())
		{
			if (this.jqu.ᜪ())
			{
				return 0f;
			}
			return size.Width / 2f;
		}
		float extent = CartesianPlaneRenderer.GetRotatedExtent(size);
		if (this.jqu.ᜮ())
		{
			if (!atStart)
			{
				return 0f;
			}
		}
		else if (atStart)
		{
			return 0f;
		}
		if (this.jqu.ᜪ())
		{
			return extent - this.GetFirstTickSpacing() / 2f;
		}
		return extent;
	}

	/// <summary>
	/// Starts from the first or last tick and walks inward past ticks whose ᜈ() is zero.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		int index;
		if (fromStart)
		{
			index = 0;
		}
		else
		{
			index = this.jqu.gfm().Length - 1;
		}
		AxisTick tick = this.jqu.gfm()[index];
		if (fromStart)
		{
			while ((int)tick.ᜈ() == 0 && index < this.jqu.gfm().Length)
			{
				tick = this.jqu.gfm()[index++];
			}
		}
		else
		{
			while ((int)tick.ᜈ() == 0 && index >= 0)
			{
				tick = this.jqu.gfm()[index--];
			}
		}
		LabelLayout layout = tick.ᜀ(this.jqw.ᜆ(), this.jqu.gfk(), this.jqu.ᜊ(), this.jqw);
		RectangleF bounds = layout.ᜁ();
		return bounds.Size;
	}

	/// <summary>
	/// Width and height are maximised separately, so they may come from different labels. An empty
	/// array gives 0×0.
	/// </summary>
	private SizeF MeasureLabels(AxisTick[] ticks, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		for (int i = 0; i < ticks.Length; i++)
		{
			AxisTick tick = ticks[i];
			LabelLayout layout = tick.ᜀ(this.jqw.ᜆ(), axis.gfk(), axis.ᜊ(), this.jqw);
			width = Math.Max(width, layout.ᜁ().Width);
			height = Math.Max(height, layout.ᜁ().Height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// The projection of a rectangle turned 45°: (w + h)/√2. For a 20×10 label this is 14.14 + 7.07
	/// = 21.21.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		float widthPart = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
		float heightPart = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
		return widthPart + heightPart;
	}
}
