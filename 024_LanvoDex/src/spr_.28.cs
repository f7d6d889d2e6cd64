/*
 * Lays out a Cartesian chart plane with owy as the horizontal axis and oxf as the vertical one.
 * Axis values are mapped to pixel points inside the plot area. The plot is offset by the margins
 * oxl (left), oxo (top), oxn (right) and oxk (bottom). ᜂ() computes those margins from measured
 * label sizes before anything is mapped. Axis lines, ticks, gridlines and labels are then drawn at
 * the positions MapToPoint returns. Label sizes are measured once and cached in two fields.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class sprᷗ : spr⃛
{
	internal sprᷗ(uu primaryAxis, uu secondaryAxis, spr᧔ chart, System.Drawing.RectangleF bounds, bool flag) : base(primaryAxis, secondaryAxis, chart, bounds)
	{
		this.horizontalLabelSize = System.Drawing.SizeF.Empty;
		this.verticalLabelSize = System.Drawing.SizeF.Empty;
		this.ᜂ(flag);
	}

	public override DmlChartPlaneType __n956e6de7a9f35b6174829277()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Pixels per axis unit: ᜤ() divided by oxf.kcz(). For example, 300 px over a kcz() of 60 gives
	/// 5 px per unit; a kcz() of 0 gives infinity under float division.
	/// </summary>
	private float GetVerticalScale()
	{
		return this.ᜤ() / (float)this.oxf.kcz();
	}

	private float GetHorizontalScale()
	{
		return this.ᜢ() / (float)this.owy.kcz();
	}

	/// <summary>
	/// Distance in axis units from the crossing value ᜆ() to ᜋ(), or to kda() when kdc() is set.
	/// Math.Abs keeps it non-negative whichever value is larger.
	/// </summary>
	private float GetVerticalCrossingOffset()
	{
		if (!this.oxf.kdc())
		{
			return Math.Abs(this.oxf.ᜆ() - this.oxf.ᜋ());
		}
		return Math.Abs(this.oxf.kda() - this.oxf.ᜆ());
	}

	/// <summary>
	/// What is left of kcz() past the crossing, e.g. a kcz() of 100 with an offset of 30 leaves 70.
	/// </summary>
	private float GetVerticalCrossingRemainder()
	{
		return (float)this.oxf.kcz() - this.GetVerticalCrossingOffset();
	}

	private float GetHorizontalCrossingOffset()
	{
		if (!this.owy.kdc())
		{
			return Math.Abs(this.owy.ᜆ() - this.owy.ᜋ());
		}
		return Math.Abs(this.owy.kda() - this.owy.ᜆ());
	}

	private float GetHorizontalCrossingRemainder()
	{
		return (float)this.owy.kcz() - this.GetHorizontalCrossingOffset();
	}

	/// <summary>
	/// Labels rotate when the widest one is wider than the room between labelled ticks. For
	/// example, 20 px spacing with an interval of 2 gives 40 px, so a 45 px label rotates.
	/// </summary>
	private bool AreHorizontalLabelsRotated()
	{
		return this.GetHorizontalLabelWidth() > this.GetHorizontalSpacing() * (float)this.GetHorizontalLabelInterval();
	}

	private float GetVerticalLabelWidth()
	{
		return this.GetVerticalLabelSize().Width;
	}

	private float GetHorizontalLabelWidth()
	{
		return this.GetHorizontalLabelSize().Width;
	}

	/// <summary>
	/// Rotated labels occupy their diagonal extent rather than their plain height.
	/// </summary>
	private float GetHorizontalLabelHeight()
	{
		if (!this.AreHorizontalLabelsRotated())
		{
			return this.GetHorizontalLabelSize().Height;
		}
		return GetRotatedExtent(this.GetHorizontalLabelSize());
	}

	/// <summary>
	/// Pixel gap between adjacent ticks; with a single tick this divides by zero and yields
	/// infinity.
	/// </summary>
	private float GetVerticalSpacing()
	{
		return this.ᜤ() / (float)(this.oxf.kcy().Length - 1);
	}

	private int GetVerticalLabelInterval()
	{
		return aqs.ᜀ(this.GetVerticalSpacing(), this.oxf.kcw(), this.oxa);
	}

	private float GetHorizontalSpacing()
	{
		return this.ᜢ() / (float)(this.owy.kcy().Length - 1);
	}

	private int GetHorizontalLabelInterval()
	{
		return aqs.ᜀ(this.GetHorizontalSpacing(), this.owy.kcw(), this.oxa);
	}

	/// <summary>
	/// When ᜪ() is set, points shift by half a spacing so they sit between ticks, e.g. 40 px
	/// spacing gives a 20 px shift.
	/// </summary>
	private float GetHorizontalCenterOffset()
	{
		if (this.owy.ᜪ())
		{
			return this.GetHorizontalSpacing() / 2f;
		}
		return 0f;
	}

	private float GetVerticalCenterOffset()
	{
		if (this.oxf.ᜪ())
		{
			return this.GetVerticalSpacing() / 2f;
		}
		return 0f;
	}

	/// <summary>
	/// Measured lazily; if every label measures 0×0 the cache stays Empty and is measured again on
	/// each call.
	/// </summary>
	private System.Drawing.SizeF GetHorizontalLabelSize()
	{
		if (this.horizontalLabelSize.IsEmpty)
		{
			this.horizontalLabelSize = this.MeasureMaxLabelSize(this.owy.kcy(), this.owy);
		}
		return this.horizontalLabelSize;
	}

	private System.Drawing.SizeF GetVerticalLabelSize()
	{
		if (this.verticalLabelSize.IsEmpty)
		{
			this.verticalLabelSize = this.MeasureMaxLabelSize(this.oxf.kcy(), this.oxf);
		}
		return this.verticalLabelSize;
	}

	public override System.Drawing.PointF __n7e6de8310002e8a3b1672ab1()
	{
		return this.MapToPoint(this.owy.ᜆ(), this.oxf.ᜆ());
	}

	/// <summary>
	/// oxg decides which argument is horizontal; when it is false the two values are swapped. The
	/// center offset is subtracted from Y because screen Y grows downward.
	/// </summary>
	public override System.Drawing.PointF ᜑ(float first, float second)
	{
		float x = this.oxg ? first : second;
		float y = this.oxg ? second : first;
		System.Drawing.PointF point = this.MapToPoint(x, y);
		return new System.Drawing.PointF(point.X + this.GetHorizontalCenterOffset(), point.Y - this.GetVerticalCenterOffset());
	}

	private System.Drawing.PointF MapToPoint(float horizontalValue, float verticalValue)
	{
		// Values are made relative to ᜋ() before scaling, so ᜋ() maps to the plot edge.
		horizontalValue -= this.owy.ᜋ();
		verticalValue -= this.oxf.ᜋ();
		float x;
		// kdc() flips the horizontal direction to run from the right edge.
		if (this.owy.kdc())
		{
			x = this.ᜢ() - horizontalValue * this.GetHorizontalScale();
		}
		else
		{
			x = horizontalValue * this.GetHorizontalScale();
		}
		x += this.oxl;
		float y;
		// Screen Y grows downward, so unreversed values are measured up from ᜤ(). For example,
		// with ᜋ() = 0, a scale of 5, ᜤ() = 300 and a value of 10, y = 300 − 50 = 250 before oxo
		// is added.
		if (this.oxf.kdc())
		{
			y = verticalValue * this.GetVerticalScale();
		}
		else
		{
			y = this.ᜤ() - verticalValue * this.GetVerticalScale();
		}
		y += this.oxo;
		return new System.Drawing.PointF(x, y);
	}

	/// <summary>
	/// Vertical gridlines span the vertical axis from ᜋ() to kda() at the horizontal crossing.
	/// Minor lines (ᜩ()) are drawn before major ones (kcr()).
	/// </summary>
	protected override void ᜃ()
	{
		System.Drawing.PointF start = this.MapToPoint(this.owy.ᜆ(), this.oxf.ᜋ());
		System.Drawing.PointF end = this.MapToPoint(this.owy.ᜆ(), this.oxf.kda());
		if (this.owy.ᜩ() != null)
		{
			this.DrawGridLines(this.owy, start, end, true, false);
		}
		if (this.owy.kcr() != null)
		{
			this.DrawGridLines(this.owy, start, end, true, true);
		}
	}

	protected override void ᜁ()
	{
		System.Drawing.PointF start = this.MapToPoint(this.owy.ᜋ(), this.oxf.ᜆ());
		System.Drawing.PointF end = this.MapToPoint(this.owy.kda(), this.oxf.ᜆ());
		if (this.oxf.ᜩ() != null)
		{
			this.DrawGridLines(this.oxf, start, end, false, false);
		}
		if (this.oxf.kcr() != null)
		{
			this.DrawGridLines(this.oxf, start, end, false, true);
		}
	}

	/// <summary>
	/// Each tick value is mapped to both coordinates, but only the one matching the line direction
	/// is kept. The other coordinate comes from start or end.
	/// </summary>
	private void DrawGridLines(uu axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool major)
	{
		ye[] ticks = major ? axis.kcy() : axis.ᜥ();
		aaq gridLinesProperties = major ? axis.kcr() : axis.ᜩ();
		for (int j = 0; j < ticks.Length; j++)
		{
			ye tick = ticks[j];
			System.Drawing.PointF point = this.MapToPoint(tick.ᜀ(), tick.ᜀ());
			System.Drawing.PointF lineStart = vertical ? new System.Drawing.PointF(point.X, start.Y) : new System.Drawing.PointF(start.X, point.Y);
			System.Drawing.PointF lineEnd = vertical ? new System.Drawing.PointF(point.X, end.Y) : new System.Drawing.PointF(end.X, point.Y);
			this.ᜀ(lineStart, lineEnd, gridLinesProperties, major);
		}
	}

	/// <summary>
	/// Draws the horizontal axis line at the vertical crossing value. Ticks of length owz point up
	/// when the axis is at Top and down otherwise. Only ticks whose index divides by the label
	/// interval get labels, e.g. interval 3 labels ticks 0, 3 and 6.
	/// </summary>
	protected override void ᜀ()
	{
		System.Drawing.PointF start = this.MapToPoint(this.owy.ᜋ(), this.oxf.ᜆ());
		System.Drawing.PointF end = this.MapToPoint(this.owy.kda(), this.oxf.ᜆ());
		this.ᜀ(start, end, this.owy.ᜊ());
		for (int j = 0; j < this.owy.kcy().Length; j++)
		{
			ye tick = this.owy.kcy()[j];
			System.Drawing.PointF point = this.MapToPoint(tick.ᜀ(), this.oxf.ᜆ());
			float tickEnd;
			if (this.owy.ᜬ() == AxisPosition.Top)
			{
				tickEnd = point.Y - this.owz;
			}
			else
			{
				tickEnd = point.Y + this.owz;
			}
			System.Drawing.PointF tickStart = new System.Drawing.PointF(point.X, tickEnd);
			this.ᜀ(tickStart, point, this.owy.ᜊ());
			if (j % this.GetHorizontalLabelInterval() == 0)
			{
				this.ᜁ(tick, false);
			}
		}
	}

	/// <summary>
	/// Mirror of the horizontal case: ticks of length oxh point left when the axis is at Left.
	/// </summary>
	protected override void ᜄ()
	{
		System.Drawing.PointF start = this.MapToPoint(this.owy.ᜆ(), this.oxf.ᜋ());
		System.Drawing.PointF end = this.MapToPoint(this.owy.ᜆ(), this.oxf.kda());
		this.ᜀ(start, end, this.oxf.ᜊ());
		for (int j = 0; j < this.oxf.kcy().Length; j++)
		{
			ye tick = this.oxf.kcy()[j];
			System.Drawing.PointF point = this.MapToPoint(this.owy.ᜆ(), tick.ᜀ());
			float tickEnd;
			if (this.oxf.ᜬ() == AxisPosition.Left)
			{
				tickEnd = point.X - this.oxh;
			}
			else
			{
				tickEnd = point.X + this.oxh;
			}
			System.Drawing.PointF tickStart = new System.Drawing.PointF(tickEnd, point.Y);
			this.ᜀ(tickStart, point, this.oxf.ᜊ());
			if (j % this.GetVerticalLabelInterval() == 0)
			{
				this.ᜁ(tick, true);
			}
		}
	}

	/// <summary>
	/// Anchors the label at the other axis's ᜐ() value. When ᜮ() is set, vertical labels are
	/// centered on the tick and sit left of it with gap oxc. Also when ᜮ() is set, horizontal
	/// labels sit below with gap oxb; otherwise they go on the opposite side. Unrotated horizontal
	/// labels are centered on the tick. Rotated ones end at the tick when ᜮ() is set and start
	/// there otherwise.
	/// </summary>
	protected override void ᜀ(ye label, bool isVerticalAxis)
	{
		float horizontalValue = isVerticalAxis ? this.owy.ᜐ() : label.ᜀ();
		float verticalValue = isVerticalAxis ? label.ᜀ() : this.oxf.ᜐ();
		uu axis = isVerticalAxis ? this.oxf : this.owy;
		System.Drawing.PointF anchor = this.MapToPoint(horizontalValue, verticalValue);
		sprṜ text = label.ᜀ(this.oxa.ᜆ(), axis.kcw(), axis.ᜊ(), this.oxa);
		float top = anchor.Y;
		float left = anchor.X;
		if (isVerticalAxis)
		{
			top += -this.GetVerticalCenterOffset() - text.ᜁ().Height / 2f;
			left += axis.ᜮ() ? -(text.ᜁ().Width + this.oxc) : this.oxc;
		}
		else
		{
			top += axis.ᜮ() ? this.oxb : -(text.ᜁ().Height + this.oxb);
			if (!this.AreHorizontalLabelsRotated())
			{
				left += this.GetHorizontalCenterOffset() - text.ᜁ().Width / 2f;
			}
			else
			{
				left += axis.ᜮ() ? this.GetHorizontalCenterOffset() - text.ᜁ().Width : this.GetHorizontalCenterOffset();
			}
		}
		System.Drawing.PointF location = new System.Drawing.PointF(left, top);
		// Position is set before grouping so the rotation pivot below matches the placed text.
		text.ᜀ().ᜀ().ᜀ(location.X, location.Y);
		spr᱐ group = new spr᱐();
		group.ᜁ((sprᢩ)text.ᜀ());
		if (!isVerticalAxis && this.AreHorizontalLabelsRotated())
		{
			// The pivot is the label corner nearest the tick, so rotating by −45° keeps that end
			// attached to the tick.
			float pivotX = axis.ᜮ() ? location.X + text.ᜁ().Width : location.X;
			float pivotY = axis.ᜮ() ? location.Y : location.Y + text.ᜁ().Height;
			group.ᜀ(new atu());
			group.ᜀ().ᜀ(-45f, new System.Drawing.PointF(pivotX, pivotY));
		}
		this.oxa.ᜄ().ᜁ((sprᢩ)group);
	}

	/// <summary>
	/// Width per item inside one category spacing. For example, spacing 60 with 2 items and gap 50
	/// gives 60 / 2.5 = 24.
	/// </summary>
	internal float ᜀ(int itemCount, int gapPercent)
	{
		float spacing = this.oxg ? this.GetHorizontalSpacing() : this.GetVerticalSpacing();
		return spacing / ((float)itemCount + (float)gapPercent / 100f);
	}

	/// <summary>
	/// Left and right margins come first, then top and bottom. The crossing adjustment then reads
	/// the margins both passes produced.
	/// </summary>
	protected override void ᜂ()
	{
		this.ComputeHorizontalMargins();
		this.ComputeVerticalMargins();
		this.AdjustMarginsForCrossing();
	}

	/// <summary>
	/// Applies only when an axis crosses inside the plot (kdb()). The label margin on the side
	/// given by ᜮ() is recomputed from how far the crossing sits from that edge.
	/// </summary>
	private void AdjustMarginsForCrossing()
	{
		if (this.owy.kdb())
		{
			if (this.owy.ᜮ())
			{
				this.oxk = ComputeCrossingMargin(this.oxk, this.oxi.Height, this.GetVerticalCrossingOffset(), (float)this.oxf.kcz(), (float)this.oxe);
			}
			else
			{
				this.oxo = ComputeCrossingMargin(this.oxo, this.oxi.Height, this.GetVerticalCrossingRemainder(), (float)this.oxf.kcz(), (float)this.oxe);
			}
		}
		if (this.oxf.kdb())
		{
			if (this.oxf.ᜮ())
			{
				this.oxl = ComputeCrossingMargin(this.oxl, this.oxi.Width, this.GetHorizontalCrossingOffset(), (float)this.owy.kcz(), this.GetLabelOverhang(true));
			}
			else
			{
				this.oxn = ComputeCrossingMargin(this.oxn, this.oxi.Width, this.GetHorizontalCrossingRemainder(), (float)this.owy.kcz(), this.GetLabelOverhang(false));
			}
		}
		this.ApplyMinimumMargins();
	}

	/// <summary>
	/// Raises left and right margins to at least oxd, and top and bottom to at least oxe.
	/// </summary>
	private void ApplyMinimumMargins()
	{
		this.oxl = Math.Max(this.oxl, this.oxd);
		this.oxn = Math.Max(this.oxn, this.oxd);
		this.oxo = Math.Max(this.oxo, (float)this.oxe);
		this.oxk = Math.Max(this.oxk, (float)this.oxe);
	}

	/// <summary>
	/// Compares the margin's share of the extent with the crossing's share of the range. For margin
	/// 40 of 400 (0.1) against offset 30 of 100 (0.3), the labels fit, so fallback is returned. For
	/// margin 200 (0.5), the result is 0.7 × 200 = 140.
	/// </summary>
	private static float ComputeCrossingMargin(float margin, float extent, float offset, float range, float fallback)
	{
		float marginRatio = margin / extent;
		float offsetRatio = offset / range;
		if (marginRatio <= offsetRatio)
		{
			return fallback;
		}
		return (1f - offsetRatio) * margin;
	}

	/// <summary>
	/// When kcp() or ᜄ() is set, oxo and oxk keep their earlier values. Otherwise the label band
	/// goes to the bottom margin when ᜮ() is set and to the top otherwise.
	/// </summary>
	private void ComputeVerticalMargins()
	{
		if (this.owy.kcp() || this.owy.ᜄ())
		{
			return;
		}
		float labelSpace = this.GetHorizontalLabelHeight() + this.oxb;
		this.oxo = (this.owy.ᜮ() ? ((float)this.oxe) : labelSpace);
		this.oxk = (this.owy.ᜮ() ? labelSpace : ((float)this.oxe));
	}

	private void ComputeHorizontalMargins()
	{
		if (!this.oxf.kcp() && !this.oxf.ᜄ())
		{
			float labelSpace = this.GetVerticalLabelWidth() + this.oxc;
			this.oxl = (this.oxf.ᜮ() ? labelSpace : ((float)this.oxd));
			this.oxn = (this.oxf.ᜮ() ? ((float)this.oxd) : labelSpace);
		}
		float leadingOverhang = this.GetLabelOverhang(true);
		float trailingOverhang = this.GetLabelOverhang(false);
		// Overhangs are recomputed after each raise; the loop repeats until the margins cover the
		// overhangs measured after them.
		while (this.oxl < leadingOverhang || this.oxn < trailingOverhang)
		{
			this.oxl = Math.Max(this.oxl, leadingOverhang);
			this.oxn = Math.Max(this.oxn, trailingOverhang);
			leadingOverhang = this.GetLabelOverhang(true);
			trailingOverhang = this.GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// Returns how far an edge horizontal label sticks past the plot. Unrotated labels overhang by
	/// half their width unless ᜪ() centers them between ticks. Rotated labels overhang only on the
	/// side selected by ᜮ(), by their diagonal extent, less half a spacing when centered.
	/// </summary>
	private float GetLabelOverhang(bool leading)
	{
		if (this.owy.kcp() || this.owy.ᜄ())
		{
			return 0f;
		}
		// With kdc() reversing the axis, the leading edge shows the last label instead of the
		// first.
		System.Drawing.SizeF size = this.GetEdgeLabelSize(leading ? !this.owy.kdc() : this.owy.kdc());
		if (!this.AreHorizontalLabelsRotated())
		{
			if (this.owy.ᜪ())
			{
				return 0f;
			}
			return size.Width / 2f;
		}
		float extent = GetRotatedExtent(size);
		if (this.owy.ᜮ() != leading)
		{
			return 0f;
		}
		if (this.owy.ᜪ())
		{
			return extent - this.GetHorizontalSpacing() / 2f;
		}
		return extent;
	}

	private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
	{
		ye[] labels = this.owy.kcy();
		int index = fromStart ? 0 : labels.Length - 1;
		ye label = labels[index];
		// From the start, labels whose ᜈ() is 0 are skipped.
		if (fromStart)
		{
			while (label.ᜈ() == 0 && index < labels.Length)
			{
				label = labels[index++];
			}
		}
		sprṜ text = label.ᜀ(this.oxa.ᜆ(), this.owy.kcw(), this.owy.ᜊ(), this.oxa);
		return text.ᜁ().Size;
	}

	/// <summary>
	/// Width and height maxima are taken independently, so they may come from different labels. An
	/// empty array gives an Empty size.
	/// </summary>
	private System.Drawing.SizeF MeasureMaxLabelSize(ye[] labels, uu axis)
	{
		float width = 0f;
		float height = 0f;
		for (int j = 0; j < labels.Length; j++)
		{
			sprṜ text = labels[j].ᜀ(this.oxa.ᜆ(), axis.kcw(), axis.ᜊ(), this.oxa);
			width = Math.Max(width, text.ᜁ().Width);
			height = Math.Max(height, text.ᜁ().Height);
		}
		return new System.Drawing.SizeF(width, height);
	}

	/// <summary>
	/// A box turned 45° spans w/√2 + h/√2, written as sqrt(w²/2) + sqrt(h²/2). For example, 40×10
	/// gives about 28.28 + 7.07 = 35.36.
	/// </summary>
	private static float GetRotatedExtent(System.Drawing.SizeF size)
	{
		float a = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
		float num = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
		return a + num;
	}

	private System.Drawing.SizeF horizontalLabelSize;

	private System.Drawing.SizeF verticalLabelSize;
}
