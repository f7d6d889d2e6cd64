/*
 * Lays out and draws a two-axis Cartesian chart plane, where kic supplies horizontal positions and
 * kij vertical ones. ToPlanePoint is the shared mapping from axis values to drawing coordinates,
 * and every drawing and origin method goes through it. Label sizes are measured lazily and cached
 * in nax and nay. UpdateLayout sets the offsets kip, kir, kis and kio in three steps, and
 * ToPlanePoint adds kip and kis, so layout must run before points are mapped.
 */
using sly = System;
using System.Drawing;
using sss = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using sst = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlaneRenderer : sprḼ
{
	internal CartesianPlaneRenderer(ChartAxis firstAxis, ChartAxis secondAxis, sprᤧ owner, RectangleF bounds, bool swapAxes) : base(firstAxis, secondAxis, owner, bounds)
	{
		// Empty sizes mark the caches as unmeasured. A measured size of zero also reads as empty,
		// so it is measured again on each access.
		this.nax = SizeF.Empty;
		this.nay = SizeF.Empty;
		this.ᜂ(swapAxes);
	}

	public override sss.DmlChartPlaneType GetPlaneType()
	{
		return sss.DmlChartPlaneType.Cartesian;
	}

	private float VerticalUnit()
	{
		// Drawing units per axis value: ᜤ() divided by kij.gnp(). For example, 200 / 10 gives 20
		// per value.
		return this.ᜤ() / (float)this.kij.gnp();
	}

	private float HorizontalUnit()
	{
		return this.ᜢ() / (float)this.kic.gnp();
	}

	private float VerticalOriginOffset()
	{
		float d;
		if (!this.kij.gns())
		{
			// The distance from ᜋ() to ᜆ(), or from ᜆ() to gnq() when gns() is set, always taken
			// as positive. With ᜋ 0, gnq 10 and ᜆ 4, the result is 4 normally and 6 when gns() is
			// set.
			d = this.kij.ᜆ() - this.kij.ᜋ();
		}
		else
		{
			d = (float)this.kij.gnq() - this.kij.ᜆ();
		}
		return sly.Math.Abs(d);
	}

	private float VerticalOriginRemainder()
	{
		// The part of gnp() left after the offset. With gnp 10 and offset 4, the result is 6.
		return (float)this.kij.gnp() - this.VerticalOriginOffset();
	}

	private float HorizontalOriginOffset()
	{
		float d;
		if (!this.kic.gns())
		{
			d = this.kic.ᜆ() - this.kic.ᜋ();
		}
		else
		{
			d = (float)this.kic.gnq() - this.kic.ᜆ();
		}
		return sly.Math.Abs(d);
	}

	private float HorizontalOriginRemainder()
	{
		return (float)this.kic.gnp() - this.HorizontalOriginOffset();
	}

	private bool HorizontalLabelsRotated()
	{
		// Labels are drawn rotated once the widest label is wider than the space between shown
		// labels. For example, width 60 is greater than interval 1 × spacing 50.
		return this.HorizontalLabelWidth() > (float)this.HorizontalLabelInterval() * this.HorizontalTickSpacing();
	}

	private float VerticalLabelWidth()
	{
		return (float)this.VerticalLabelSize().Width;
	}

	private float HorizontalLabelWidth()
	{
		return (float)this.HorizontalLabelSize().Width;
	}

	private float HorizontalLabelHeight()
	{
		// A rotated label takes up its diagonal extent rather than its plain height.
		return (float)(this.HorizontalLabelsRotated() ? RotatedExtent(this.HorizontalLabelSize()) : this.HorizontalLabelSize().Height);
	}

	private float VerticalTickSpacing()
	{
		// Divides the axis length by the number of gaps between labels. At least one gap is
		// assumed.
		return (float)(this.ᜤ() / sly.Math.Max((float)this.kij.gno().Length - 1f, 1f));
	}

	private int VerticalLabelInterval()
	{
		// The number of ticks between drawn labels, computed by AxisScaleUtil from the spacing and
		// the axis.
		int result = AxisScaleUtil.ᜀ(this.VerticalTickSpacing(), this.kij.gnm(), this.kie);
		return result;
	}

	private float HorizontalTickSpacing()
	{
		return (float)(this.ᜢ() / sly.Math.Max((float)this.kic.gno().Length - 1f, 1f));
	}

	private int HorizontalLabelInterval()
	{
		int result = AxisScaleUtil.ᜀ(this.HorizontalTickSpacing(), this.kic.gnm(), this.kie);
		return result;
	}

	private float HorizontalLabelOffset()
	{
		if (!this.kic.ᜪ())
		{
			return 0f;
		}
		// When kic.ᜪ() is set, points and labels move half a tick spacing along the axis.
		return this.HorizontalTickSpacing() / 2f;
	}

	private float VerticalLabelOffset()
	{
		float result;
		if (!this.kij.ᜪ())
		{
			result = 0f;
		}
		else
		{
			result = this.VerticalTickSpacing() / 2f;
		}
		return result;
	}

	private SizeF HorizontalLabelSize()
	{
		if (this.nax.IsEmpty)
		{
			// The widest and the tallest label are each measured once and reused until the cache
			// is reset.
			this.nax = this.MeasureLabels(this.kic.gno(), this.kic);
		}
		return this.nax;
	}

	private SizeF VerticalLabelSize()
	{
		if (this.nay.IsEmpty)
		{
			this.nay = this.MeasureLabels(this.kij.gno(), this.kij);
		}
		return this.nay;
	}

	public override PointF GetOriginPoint()
	{
		return this.ToPlanePoint(this.kic.ᜆ(), this.kij.ᜆ());
	}

	public override PointF TransformPoint(float x, float y)
	{
		// When kik is false, the two inputs trade places before mapping, so x is read along the
		// vertical axis.
		float planeX = this.kik ? x : y;
		float planeY = this.kik ? y : x;
		PointF pointF = this.ToPlanePoint(planeX, planeY);
		// Shifts the point right by the horizontal label offset and up by the vertical one.
		return new PointF(pointF.X + this.HorizontalLabelOffset(), pointF.Y - this.VerticalLabelOffset());
	}

	private PointF ToPlanePoint(float horizontalValue, float verticalValue)
	{
		horizontalValue -= this.kic.ᜋ();
		verticalValue -= this.kij.ᜋ();
		float x;
		// When gns() is set, x runs from the far end. With ᜢ() 200, unit 20 and value 3, x is 200
		// − 60 = 140 instead of 60.
		if (this.kic.gns())
		{
			x = this.ᜢ() - horizontalValue * this.HorizontalUnit();
		}
		else
		{
			x = horizontalValue * this.HorizontalUnit();
		}
		x += this.kip;
		float y;
		if (this.kij.gns())
		{
			y = verticalValue * this.VerticalUnit();
		}
		else
		{
			// Drawing y grows downward, so by default larger values are placed higher. With ᜤ()
			// 200, unit 20 and value 3, y is 140 before kis is added.
			y = this.ᜤ() - verticalValue * this.VerticalUnit();
		}
		y += this.kis;
		return new PointF(x, y);
	}

	protected override void DrawPrimaryAxisLines()
	{
		// The span runs along kij's full range at kic's ᜆ() value; DrawGridLines keeps only its Y
		// values.
		PointF start = this.ToPlanePoint(this.kic.ᜆ(), this.kij.ᜋ());
		PointF end = this.ToPlanePoint(this.kic.ᜆ(), this.kij.gnq());
		if (this.kic.ᜩ() != null)
		{
			this.DrawGridLines(this.kic, start, end, true, false);
		}
		if (this.kic.gnh() != null)
		{
			this.DrawGridLines(this.kic, start, end, true, true);
		}
	}

	protected override void DrawSecondaryAxisLines()
	{
		PointF start = this.ToPlanePoint(this.kic.ᜋ(), this.kij.ᜆ());
		PointF end = this.ToPlanePoint(this.kic.gnq(), this.kij.ᜆ());
		if (this.kij.ᜩ() != null)
		{
			this.DrawGridLines(this.kij, start, end, false, false);
		}
		if (this.kij.gnh() != null)
		{
			this.DrawGridLines(this.kij, start, end, false, true);
		}
	}

	private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool vertical, bool minor)
	{
		// Minor lines use every label position; major lines use ᜥ().
		AxisLabel[] positions = minor ? axis.gno() : axis.ᜥ();
		sprỼ style = minor ? axis.gnh() : axis.ᜩ();
		for (int i = 0; i < positions.Length; i++)
		{
			AxisLabel position = positions[i];
			// Both coordinates are mapped from the same value; only X is kept for vertical lines
			// and only Y for horizontal ones.
			PointF pointF = this.ToPlanePoint(position.ᜀ(), position.ᜀ());
			PointF from = vertical ? new PointF(pointF.X, start.Y) : new PointF(start.X, pointF.Y);
			PointF to = vertical ? new PointF(pointF.X, end.Y) : new PointF(end.X, pointF.Y);
			this.ᜀ(from, to, style, minor);
		}
	}

	protected override void DrawTopAxisLabels()
	{
		PointF axisStart = this.ToPlanePoint(this.kic.ᜋ(), this.kij.ᜆ());
		PointF axisEnd = this.ToPlanePoint(this.kic.gnq(), this.kij.ᜆ());
		this.ᜀ(axisStart, axisEnd, this.kic.ᜊ());
		for (int i = 0; i < this.kic.gno().Length; i++)
		{
			AxisLabel label = this.kic.gno()[i];
			PointF tickStart = this.ToPlanePoint(label.ᜀ(), this.kij.ᜆ());
			PointF tickEnd;
			// Ticks extend kid away from the plot: upward for an axis at the Top position,
			// downward otherwise.
			if (this.kic.ᜬ() == sst.AxisPosition.Top)
			{
				tickEnd = new PointF(tickStart.X, tickStart.Y - this.kid);
			}
			else
			{
				tickEnd = new PointF(tickStart.X, tickStart.Y + this.kid);
			}
			this.ᜀ(tickEnd, tickStart, this.kic.ᜊ());
			// Only every interval-th tick gets a label. An interval of 3 labels indices 0, 3 and
			// 6.
			if (i % this.HorizontalLabelInterval() == 0)
			{
				this.ᜁ(label, false);
			}
		}
	}

	protected override void DrawLeftAxisLabels()
	{
		PointF axisStart = this.ToPlanePoint(this.kic.ᜆ(), this.kij.ᜋ());
		PointF axisEnd = this.ToPlanePoint(this.kic.ᜆ(), this.kij.gnq());
		this.ᜀ(axisStart, axisEnd, this.kij.ᜊ());
		for (int i = 0; i < this.kij.gno().Length; i++)
		{
			AxisLabel label = this.kij.gno()[i];
			PointF tickStart = this.ToPlanePoint(this.kic.ᜆ(), label.ᜀ());
			PointF tickEnd;
			if (this.kij.ᜬ() == sst.AxisPosition.Left)
			{
				tickEnd = new PointF(tickStart.X - this.kil, tickStart.Y);
			}
			else
			{
				tickEnd = new PointF(tickStart.X + this.kil, tickStart.Y);
			}
			this.ᜀ(tickEnd, tickStart, this.kij.ᜊ());
			if (i % this.VerticalLabelInterval() == 0)
			{
				this.ᜁ(label, true);
			}
		}
	}

	protected override void DrawAxisLabel(AxisLabel label, bool vertical)
	{
		// The label is anchored at the crossing value ᜐ() of the other axis.
		float valueX = vertical ? this.kic.ᜐ() : label.ᜀ();
		float valueY = vertical ? label.ᜀ() : this.kij.ᜐ();
		ChartAxis axis = vertical ? this.kij : this.kic;
		PointF anchor = this.ToPlanePoint(valueX, valueY);
		LabelLayout layout = label.ᜀ(this.kie.ᜆ(), axis.gnm(), axis.ᜊ(), this.kie);
		float top = anchor.Y;
		float left = anchor.X;
		if (vertical)
		{
			top += -this.VerticalLabelOffset() - layout.ᜁ().Height / 2f;
			// ᜮ() chooses the side: labels go kig to the right of the anchor, or their full width
			// plus kig to the left.
			left += !axis.ᜮ() ? this.kig : -(layout.ᜁ().Width + this.kig);
		}
		else
		{
			top += !axis.ᜮ() ? -(layout.ᜁ().Height + this.kif) : this.kif;
			if (!this.HorizontalLabelsRotated())
			{
				// Unrotated labels are centred on their tick.
				left += this.HorizontalLabelOffset() - layout.ᜁ().Width / 2f;
			}
			else
			{
				left += !axis.ᜮ() ? this.HorizontalLabelOffset() : this.HorizontalLabelOffset() - layout.ᜁ().Width;
			}
		}
		PointF position = new PointF(left, top);
		layout.ᜀ().ᜀ().ᜀ(position.X, position.Y);
		ChartTextElement text = new ChartTextElement();
		text.ᜁ((ChartElement)layout.ᜀ());
		if (!vertical && this.HorizontalLabelsRotated())
		{
			// The rotation pivot is the corner nearest the axis, so rotated text hangs away from
			// it.
			float pivotX = axis.ᜮ() ? position.X + layout.ᜁ().Width : position.X;
			float pivotY = axis.ᜮ() ? position.Y : position.Y + layout.ᜁ().Height;
			text.ᜀ(new RotationTransform());
			// Rotates by −45 degrees, the angle RotatedExtent assumes.
			text.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
		}
		this.kie.ᜄ().ᜁ((ChartElement)text);
	}

	internal float ComputeScale(int units, int hundredths)
	{
		// Divides the tick spacing of the axis chosen by kik by units plus hundredths/100. For
		// example, spacing 50 / 2.5 (units 2, hundredths 50) gives 20.
		return (float)(this.kik ? this.HorizontalTickSpacing() : this.VerticalTickSpacing()) / ((float)units + (float)hundredths / 100f);
	}

	protected override void UpdateLayout()
	{
		// Margins from labels come first; the crossing adjustment then overwrites them where an
		// axis crosses inside the plot and applies the minimums last.
		this.MeasureVerticalAxisMargins();
		this.MeasureHorizontalAxisMargins();
		this.AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		if (this.kic.gnr())
		{
			if (!this.kic.ᜮ())
			{
				this.kis = ScaleMargin(this.kis, this.kim.Height, this.VerticalOriginRemainder(), (float)this.kij.gnp(), this.kii);
			}
			else
			{
				this.kio = ScaleMargin(this.kio, this.kim.Height, this.VerticalOriginOffset(), (float)this.kij.gnp(), this.kii);
			}
		}
		if (this.kij.gnr())
		{
			if (!this.kij.ᜮ())
			{
				this.kir = ScaleMargin(this.kir, this.kim.Width, this.HorizontalOriginRemainder(), (float)this.kic.gnp(), this.HorizontalLabelOverhang(false));
			}
			else
			{
				this.kip = ScaleMargin(this.kip, this.kim.Width, this.HorizontalOriginOffset(), (float)this.kic.gnp(), this.HorizontalLabelOverhang(true));
			}
		}
		this.ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		this.kip = sly.Math.Max(this.kip, this.kih);
		this.kir = sly.Math.Max(this.kir, this.kih);
		this.kis = sly.Math.Max(this.kis, this.kii);
		this.kio = sly.Math.Max(this.kio, this.kii);
	}

	private static float ScaleMargin(float margin, float extent, float offset, float range, float minimum)
	{
		float marginRatio = margin / extent;
		float offsetRatio = offset / range;
		// With margin 20 of extent 200 (0.1) and offset 3 of range 10 (0.3), the result is the
		// minimum. With margin 80 (0.4), it is 0.7 × 80 = 56.
		if (!(marginRatio <= offsetRatio))
		{
			return (1f - offsetRatio) * margin;
		}
		return minimum;
	}

	private void MeasureHorizontalAxisMargins()
	{
		if (this.kic.gnf() || this.kic.ᜄ())
		{
			return;
		}
		float labelSpace = this.HorizontalLabelHeight() + this.kif;
		// Label space goes on the side chosen by ᜮ(); the other side gets the minimum kii.
		this.kis = this.kic.ᜮ() ? this.kii : labelSpace;
		this.kio = this.kic.ᜮ() ? labelSpace : this.kii;
	}

	private void MeasureVerticalAxisMargins()
	{
		if (!this.kij.gnf() && !this.kij.ᜄ())
		{
			float labelSpace = this.VerticalLabelWidth() + this.kig;
			this.kip = this.kij.ᜮ() ? labelSpace : this.kih;
			this.kir = this.kij.ᜮ() ? this.kih : labelSpace;
		}
		// The edge labels of the horizontal axis may extend past the plot sides, so kip and kir
		// must cover them too.
		float leftOverhang = this.HorizontalLabelOverhang(true);
		float rightOverhang = this.HorizontalLabelOverhang(false);
		// Repeats, measuring the overhangs again on each pass, until both margins are at least as
		// large as the overhangs.
		while (this.kip < leftOverhang || this.kir < rightOverhang)
		{
			this.kip = sly.Math.Max(this.kip, leftOverhang);
			this.kir = sly.Math.Max(this.kir, rightOverhang);
			leftOverhang = this.HorizontalLabelOverhang(true);
			rightOverhang = this.HorizontalLabelOverhang(false);
		}
	}

	private float HorizontalLabelOverhang(bool atStart)
	{
		if (this.kic.gnf() || this.kic.ᜄ())
		{
			return 0f;
		}
		// When gns() is set the axis runs the other way, so the start edge uses the last label.
		bool fromFirst = atStart ? !this.kic.gns() : this.kic.gns();
		SizeF size = this.MeasureEdgeLabel(fromFirst);
		if (!this.HorizontalLabelsRotated())
		{
			if (this.kic.ᜪ())
			{
				return 0f;
			}
			// An unrotated, centred label overhangs by half its width, except when shifted by ᜪ().
			return size.Width / 2f;
		}
		float rotatedExtent = RotatedExtent(size);
		// A rotated label overhangs only on the one side that ᜮ() selects.
		if (this.kic.ᜮ() != atStart)
		{
			return 0f;
		}
		if (this.kic.ᜪ())
		{
			// The half-tick shift takes up part of the rotated extent.
			return rotatedExtent - this.HorizontalTickSpacing() / 2f;
		}
		return rotatedExtent;
	}

	private SizeF MeasureEdgeLabel(bool fromFirst)
	{
		int index = fromFirst ? 0 : this.kic.gno().Length - 1;
		AxisLabel label = this.kic.gno()[index];
		if (fromFirst)
		{
			// Walks inward from the edge past labels whose ᜈ() is zero.
			while ((int)label.ᜈ() == 0 && index < this.kic.gno().Length)
			{
				label = this.kic.gno()[index++];
			}
		}
		else
		{
			while ((int)label.ᜈ() == 0 && index >= 0)
			{
				label = this.kic.gno()[index--];
			}
		}
		LabelLayout layout = label.ᜀ(this.kie.ᜆ(), this.kic.gnm(), this.kic.ᜊ(), this.kie);
		return layout.ᜁ().Size;
	}

	private SizeF MeasureLabels(AxisLabel[] labels, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		for (int i = 0; i < labels.Length; i++)
		{
			LabelLayout layout = labels[i].ᜀ(this.kie.ᜆ(), axis.gnm(), axis.ᜊ(), this.kie);
			// Width and height are maximised separately and may come from different labels. An
			// empty array gives a zero size.
			width = sly.Math.Max(width, layout.ᜁ().Width);
			height = sly.Math.Max(height, layout.ᜁ().Height);
		}
		return new SizeF(width, height);
	}

	private static float RotatedExtent(SizeF size)
	{
		// Each side projected at 45 degrees is its length divided by √2. A 40×10 label gives 28.28
		// + 7.07 = 35.35.
		float widthPart = (float)sly.Math.Sqrt((double)(size.Width * size.Width / 2f));
		float heightPart = (float)sly.Math.Sqrt((double)(size.Height * size.Height / 2f));
		return widthPart + heightPart;
	}
}
