/*
 * Lays out and draws a two-axis Cartesian chart plane, with the aduy axis running horizontally and
 * the advg axis vertically. LayoutPlane first sets the four margins advo, advq, advr and advm from
 * the measured label sizes, then adjusts them where an axis crosses the other. GetPoint uses those
 * margins to turn an axis value pair into a drawing position, and the gridline, tick and label
 * drawers all place their output through it. The two label sizes are measured lazily and cached in
 * aloy and aloz.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class ChartPlaneRenderer : ChartRendererBase
{
	internal ChartPlaneRenderer(ChartAxis firstAxis, ChartAxis secondAxis, ChartLayoutContext context, RectangleF bounds, bool flag) : base(firstAxis, secondAxis, context, bounds)
	{
		// Emptying both cached label sizes before advv(flag) runs makes CategoryLabelSize and
		// ValueLabelSize measure on first read.
		this.aloy = SizeF.Empty;
		this.aloz = SizeF.Empty;
		this.advv(flag);
	}

	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	private float ValueScale
	{
		get
		{
			// This is drawing units per axis unit: for example, if advt() is 200 and sur() is 100,
			// each value unit spans 2 units.
			return this.advt() / (float)this.advg.sur();
		}
	}

	private float CategoryScale
	{
		get
		{
			return this.advs() / (float)this.aduy.sur();
		}
	}

	private float ValueCrossOffset
	{
		get
		{
			// This is the distance from the crossing value suu() to one end of the axis, sus()
			// when suy() holds and sut() otherwise; Math.Abs keeps it non-negative.
			float d;
			if (this.advg.suy())
			{
				d = this.advg.sus() - this.advg.suu();
			}
			else
			{
				d = this.advg.suu() - this.advg.sut();
			}
			return Math.Abs(d);
		}
	}

	private float ValueCrossRemainder
	{
		get
		{
			return (float)this.advg.sur() - this.ValueCrossOffset;
		}
	}

	private float CategoryCrossOffset
	{
		get
		{
			float d;
			if (this.aduy.suy())
			{
				d = this.aduy.sus() - this.aduy.suu();
			}
			else
			{
				d = this.aduy.suu() - this.aduy.sut();
			}
			return Math.Abs(d);
		}
	}

	private float CategoryCrossRemainder
	{
		get
		{
			return (float)this.aduy.sur() - this.CategoryCrossOffset;
		}
	}

	private bool CategoryLabelsRotated
	{
		get
		{
			// Labels count as rotated when the widest label is wider than the room that
			// CategoryLabelStep gives it, which is the tick spacing times the step.
			return this.CategoryLabelWidth > this.CategoryTickSpacing * (float)this.CategoryLabelStep;
		}
	}

	private float ValueLabelWidth
	{
		get
		{
			return this.ValueLabelSize.Width;
		}
	}

	private float CategoryLabelWidth
	{
		get
		{
			return this.CategoryLabelSize.Width;
		}
	}

	private float CategoryLabelHeight
	{
		get
		{
			if (!this.CategoryLabelsRotated)
			{
				return this.CategoryLabelSize.Height;
			}
			return ChartPlaneRenderer.GetRotatedHeight(this.CategoryLabelSize);
		}
	}

	private float ValueTickSpacing
	{
		get
		{
			// The space is split into one fewer interval than there are ticks, so 5 ticks over 400
			// units are 100 apart.
			return this.advt() / (float)(this.advg.sup().Length - 1);
		}
	}

	private int ValueLabelStep
	{
		get
		{
			return ShapeUtil.afgo(this.ValueTickSpacing, this.advg.suj(), this.adva);
		}
	}

	private float CategoryTickSpacing
	{
		get
		{
			// Math.Max keeps the divisor at least 1, so a category axis with one tick gets its
			// whole length as the spacing.
			return this.advs() / (float)Math.Max(this.aduy.sup().Length - 1, 1);
		}
	}

	private int CategoryLabelStep
	{
		get
		{
			return ShapeUtil.afgo(this.CategoryTickSpacing, this.aduy.suj(), this.adva);
		}
	}

	private float CategoryLabelShift
	{
		get
		{
			if (!this.aduy.suo())
			{
				return 0f;
			}
			// When suo() holds, labels sit half a tick interval along, between two ticks, instead
			// of on a tick.
			return this.CategoryTickSpacing / 2f;
		}
	}

	private float ValueLabelShift
	{
		get
		{
			if (!this.advg.suo())
			{
				return 0f;
			}
			return this.ValueTickSpacing / 2f;
		}
	}

	private SizeF CategoryLabelSize
	{
		get
		{
			// An empty size means nothing has been measured yet, and the measurement is retried on
			// each read while it stays empty.
			if (this.aloy.IsEmpty)
			{
				this.aloy = this.MeasureLabels(this.aduy.sup(), this.aduy);
			}
			return this.aloy;
		}
	}

	private SizeF ValueLabelSize
	{
		get
		{
			if (this.aloz.IsEmpty)
			{
				this.aloz = this.MeasureLabels(this.advg.sup(), this.advg);
			}
			return this.aloz;
		}
	}

	public override PointF GetOriginPoint()
	{
		return this.GetPoint((float)this.aduy.suu(), (float)this.advg.suu());
	}

	/// <summary>
	/// Maps a pair into aduy and advg order, swapping the two when advh is false, then moves the
	/// point right by the category shift and up by the value shift.
	/// </summary>
	public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
	{
		float a;
		if (this.advh)
		{
			a = first;
		}
		else
		{
			a = second;
		}
		float b;
		if (this.advh)
		{
			b = second;
		}
		else
		{
			b = first;
		}
		PointF pointF = this.GetPoint(a, b);
		return new PointF(pointF.X + this.CategoryLabelShift, pointF.Y - this.ValueLabelShift);
	}

	/// <summary>
	/// Both values are made relative to each axis's sut() before scaling. When the aduy axis is
	/// reversed (suy()), X is measured back from advs(). Y is flipped unless advg.suy() holds,
	/// because screen Y grows downward. The advo and advr margins are then added. For example, with
	/// advt() 200, ValueScale 2, sut() 0 and value 25, Y is 200 - 50 = 150 plus advr.
	/// </summary>
	private PointF GetPoint(float categoryValue, float valueValue)
	{
		categoryValue -= (float)this.aduy.sut();
		valueValue -= (float)this.advg.sut();
		float num2;
		if (this.aduy.suy())
		{
			num2 = this.advs() - categoryValue * this.CategoryScale;
		}
		else
		{
			num2 = categoryValue * this.CategoryScale;
		}
		num2 += (float)this.advo;
		float num;
		if (this.advg.suy())
		{
			num = valueValue * this.ValueScale;
		}
		else
		{
			num = this.advt() - valueValue * this.ValueScale;
		}
		num += (float)this.advr;
		return new PointF(num2, num);
	}

	protected override void DrawCategoryGridlines()
	{
		// Category gridlines span the full advg range from sut() to sus(). Only their Y ends are
		// taken from these points, because each X comes from its own tick.
		PointF point = this.GetPoint((float)this.aduy.suu(), (float)this.advg.sut());
		PointF point2 = this.GetPoint((float)this.aduy.suu(), (float)this.advg.sus());
		if (this.aduy.stw() != null)
		{
			// The minor pass, using stw(), runs before the major pass, using stu(), and each runs
			// only when its line style is set.
			this.DrawGridlines(this.aduy, point, point2, true, false);
		}
		if (this.aduy.stu() != null)
		{
			this.DrawGridlines(this.aduy, point, point2, true, true);
		}
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		PointF point = this.GetPoint((float)this.aduy.sut(), (float)this.advg.suu());
		PointF point2 = this.GetPoint((float)this.aduy.sus(), (float)this.advg.suu());
		if (this.advg.stw() != null)
		{
			this.DrawGridlines(this.advg, point, point2, false, false);
		}
		if (this.advg.stu() != null)
		{
			this.DrawGridlines(this.advg, point, point2, false, true);
		}
	}

	/// <summary>
	/// Major lines use the sup() ticks and the stu() style, and minor lines use the suq() ticks and
	/// the stw() style. Each tick is mapped once, and only the coordinate across the line is kept.
	/// The two ends come from start and end.
	/// </summary>
	private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
	{
		DataPoint2[] points;
		if (major)
		{
			points = axis.sup();
		}
		else
		{
			points = axis.suq();
		}
		PlotLine line;
		if (major)
		{
			line = axis.stu();
		}
		else
		{
			line = axis.stw();
		}
		for (int i = 0; i < points.Length; i++)
		{
			DataPoint2 point = points[i];
			PointF pointF = this.GetPoint(point.__n5feceb66ffc86f38d952786c(), (float)point.__n5feceb66ffc86f38d952786c());
			PointF lineStart;
			if (vertical)
			{
				lineStart = new PointF(pointF.X, start.Y);
			}
			else
			{
				lineStart = new PointF(start.X, pointF.Y);
			}
			PointF lineEnd;
			if (vertical)
			{
				lineEnd = new PointF(pointF.X, end.Y);
			}
			else
			{
				lineEnd = new PointF(end.X, pointF.Y);
			}
			this.__nd4735e3a265e16eee03f5971(lineStart, lineEnd, line, major);
		}
	}

	protected override void DrawCategoryTicks()
	{
		// The axis line runs along the category range at the height of the advg crossing value
		// suu().
		PointF pointF = this.GetPoint((float)this.aduy.sut(), (float)this.advg.suu());
		PointF pointF2 = this.GetPoint((float)this.aduy.sus(), (float)this.advg.suu());
		this.__nd4735e3a265e16eee03f5971(pointF, pointF2, this.aduy.suf());
		for (int i = 0; i < this.aduy.sup().Length; i++)
		{
			DataPoint2 point = this.aduy.sup()[i];
			PointF pointF3 = this.GetPoint((float)point.__n5feceb66ffc86f38d952786c(), (float)this.advg.suu());
			PointF pointF4;
			// Ticks of length aduz point up when the axis is at the top and down otherwise, and
			// end on the axis line.
			if (this.aduy.stg() == AxisPosition.Top)
			{
				pointF4 = new PointF(pointF3.X, pointF3.Y - this.aduz);
			}
			else
			{
				pointF4 = new PointF(pointF3.X, pointF3.Y + this.aduz);
			}
			PointF tickStart = pointF4;
			this.__nd4735e3a265e16eee03f5971(tickStart, pointF3, this.aduy.suf());
			// Only every CategoryLabelStep-th tick gets a label, so with a step of 3 the labels go
			// on ticks 0, 3, 6 and so on.
			if (i % this.CategoryLabelStep == 0)
			{
				this.advu(point, false);
			}
		}
	}

	protected override void DrawValueTicks()
	{
		PointF point = this.GetPoint((float)this.aduy.suu(), (float)this.advg.sut());
		PointF point2 = this.GetPoint((float)this.aduy.suu(), (float)this.advg.sus());
		this.__nd4735e3a265e16eee03f5971(point, point2, this.advg.suf());
		for (int i = 0; i < this.advg.sup().Length; i++)
		{
			DataPoint2 dataPoint = this.advg.sup()[i];
			PointF pointF = this.GetPoint((float)this.aduy.suu(), (float)dataPoint.__n5feceb66ffc86f38d952786c());
			PointF pointF2;
			if (this.advg.stg() == AxisPosition.Left)
			{
				// Value ticks of length advi point outward toward the side the axis sits on.
				pointF2 = new PointF(pointF.X - this.advi, pointF.Y);
			}
			else
			{
				pointF2 = new PointF(pointF.X + this.advi, pointF.Y);
			}
			PointF tickStart = pointF2;
			this.__nd4735e3a265e16eee03f5971(tickStart, pointF, this.advg.suf());
			if (i % this.ValueLabelStep == 0)
			{
				this.advu(dataPoint, true);
			}
		}
	}

	/// <summary>
	/// A value label is anchored at the aduy crossing value suv() with the point's own value as Y.
	/// A category label uses the point's value as X and the advg crossing value suv() as Y.
	/// </summary>
	protected override void DrawDataLabel(DataPoint2 point, bool isValue)
	{
		float num;
		if (isValue)
		{
			num = this.aduy.suv();
		}
		else
		{
			num = point.__n5feceb66ffc86f38d952786c();
		}
		float a = num;
		float b;
		if (isValue)
		{
			b = point.__n5feceb66ffc86f38d952786c();
		}
		else
		{
			b = this.advg.suv();
		}
		ChartAxis pos;
		if (isValue)
		{
			pos = this.advg;
		}
		else
		{
			pos = this.aduy;
		}
		PointF pointF = this.GetPoint(a, b);
		ElementLayout layout = point.__n5feceb66ffc86f38d952786c(this.adva.adwt(), pos.suj(), pos.suf(), this.adva);
		float num2 = pointF.Y;
		float num3 = pointF.X;
		if (isValue)
		{
			// The label is centred on its tick and sits advc to the left of the axis when suw()
			// holds, and advc to the right otherwise.
			num2 += -this.ValueLabelShift - layout.ajbi().Height / 2f;
			num3 += pos.suw() ? -(layout.ajbi().Width + this.advc) : this.advc;
		}
		else
		{
			// Category labels sit advb below the axis when suw() holds, or above it by their own
			// height plus advb.
			num2 += pos.suw() ? this.advb : -(layout.ajbi().Height + this.advb);
			if (this.CategoryLabelsRotated)
			{
				num3 += pos.suw() ? this.CategoryLabelShift - layout.ajbi().Width : this.CategoryLabelShift;
			}
			else
			{
				num3 += this.CategoryLabelShift - layout.ajbi().Width / 2f;
			}
		}
		PointF pointF2 = new PointF(num3, num2);
		layout.ajbh().__nd4735e3a265e16eee03f5971().ahgb(pointF2.X, pointF2.Y);
		CategoryLabel label = new CategoryLabel();
		label.hwv(layout.ajbh());
		// Rotated category labels are turned by -45 degrees around the label corner that lies next
		// to the axis.
		if (!isValue && this.CategoryLabelsRotated)
		{
			float x;
			if (pos.suw())
			{
				x = pointF2.X + layout.ajbi().Width;
			}
			else
			{
				x = pointF2.X;
			}
			float y;
			if (!pos.suw())
			{
				y = pointF2.Y + layout.ajbi().Height;
			}
			else
			{
				y = pointF2.Y;
			}
			label.aezk(new LabelPosition());
			label.__nd4735e3a265e16eee03f5971().ahgb(-45f, new PointF(x, y));
		}
		this.adva.adwm().hwv(label);
	}

	internal float GetSeriesScale(int count, int gapPercent)
	{
		if (this.advh)
		{
			// The tick spacing is shared by count items plus a gap given in percent of one item.
			// For example, 120 / (2 + 150/100) = 120 / 3.5 ≈ 34.3.
			return this.CategoryTickSpacing / ((float)count + (float)gapPercent / 100f);
		}
		return this.ValueTickSpacing / ((float)count + (float)gapPercent / 100f);
	}

	protected override void LayoutPlane()
	{
		// Value labels are laid out before category labels. AdjustMarginsForCrossing then reads
		// the margins that both of them set.
		this.LayoutValueLabels();
		this.LayoutCategoryLabels();
		this.AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		if (this.aduy.sux())
		{
			if (this.aduy.suw())
			{
				this.advm = ChartPlaneRenderer.AdjustMargin(this.advm, this.advj.Height, this.ValueCrossOffset, (float)this.advg.sur(), (float)this.adve);
			}
			else
			{
				this.advr = ChartPlaneRenderer.AdjustMargin(this.advr, this.advj.Height, this.ValueCrossRemainder, (float)this.advg.sur(), (float)this.adve);
			}
		}
		if (this.advg.sux())
		{
			if (this.advg.suw())
			{
				this.advo = ChartPlaneRenderer.AdjustMargin(this.advo, this.advj.Width, this.CategoryCrossOffset, (float)this.aduy.sur(), this.GetCategoryEdgeMargin(true));
			}
			else
			{
				this.advq = ChartPlaneRenderer.AdjustMargin(this.advq, this.advj.Width, this.CategoryCrossRemainder, (float)this.aduy.sur(), this.GetCategoryEdgeMargin(false));
			}
		}
		this.EnsureMinimumMargins();
	}

	private void EnsureMinimumMargins()
	{
		this.advo = Math.Max(this.advo, (float)this.advd);
		this.advq = Math.Max(this.advq, (float)this.advd);
		this.advr = Math.Max(this.advr, (float)this.adve);
		this.advm = Math.Max(this.advm, (float)this.adve);
	}

	/// <summary>
	/// If the margin's share of size is larger than the crossing point's share of the range, the
	/// margin shrinks to its part beyond the crossing. For example, 60/200 = 0.3 against 10/100 =
	/// 0.1 gives 0.9 × 60 = 54. Otherwise fallback is returned, so 20/200 = 0.1 against 0.3 gives
	/// fallback.
	/// </summary>
	private static float AdjustMargin(float margin, float size, float offset, float range, float fallback)
	{
		float num = margin / size;
		float num2 = offset / range;
		if (num > num2)
		{
			return (1f - num2) * margin;
		}
		return fallback;
	}

	private void LayoutCategoryLabels()
	{
		if (!this.aduy.sto() && !this.aduy.stf())
		{
			// The label band (label height plus advb) goes on the advm side when suw() holds and
			// on the advr side otherwise, and the other side keeps adve.
			float num = this.CategoryLabelHeight + this.advb;
			this.advr = this.aduy.suw() ? this.adve : num;
			this.advm = this.aduy.suw() ? num : this.adve;
		}
	}

	private void LayoutValueLabels()
	{
		if (!this.advg.sto() && !this.advg.stf())
		{
			float labelWidth = this.ValueLabelWidth + this.advc;
			this.advo = this.advg.suw() ? labelWidth : this.advd;
			this.advq = this.advg.suw() ? this.advd : labelWidth;
		}
		float leftMargin = this.GetCategoryEdgeMargin(true);
		float rightMargin = this.GetCategoryEdgeMargin(false);
		// The edge margins are read again after each raise, and the loop ends only once both
		// margins are at least the latest readings.
		while (this.advo < leftMargin || this.advq < rightMargin)
		{
			this.advo = Math.Max(this.advo, leftMargin);
			this.advq = Math.Max(this.advq, rightMargin);
			leftMargin = this.GetCategoryEdgeMargin(true);
			rightMargin = this.GetCategoryEdgeMargin(false);
		}
	}

	private float GetCategoryEdgeMargin(bool leading)
	{
		if (this.aduy.sto() || this.aduy.stf())
		{
			return 0f;
		}
		bool fromStart;
		if (leading)
		{
			// On a reversed axis, the leading edge holds the last label instead of the first.
			fromStart = !this.aduy.suy();
		}
		else
		{
			fromStart = this.aduy.suy();
		}
		SizeF size = this.GetEdgeLabelSize(fromStart);
		if (this.CategoryLabelsRotated)
		{
			float height = ChartPlaneRenderer.GetRotatedHeight(size);
			// A rotated label leans toward one side only, so only the edge that matches suw()
			// needs room.
			if (this.aduy.suw() != leading)
			{
				return 0f;
			}
			if (this.aduy.suo())
			{
				return height - this.CategoryTickSpacing / 2f;
			}
			return height;
		}
		if (this.aduy.suo())
		{
			return 0f;
		}
		// An unrotated label centred on its end tick reaches half its width past the plot edge.
		return size.Width / 2f;
	}

	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		int num;
		if (fromStart)
		{
			num = 0;
		}
		else
		{
			num = this.aduy.sup().Length - 1;
		}
		DataPoint2 point = this.aduy.sup()[num];
		if (fromStart)
		{
			// The scan moves inward from the chosen end, past points whose ujb() is 0.
			while (point.ujb() == 0 && num < this.aduy.sup().Length)
			{
				point = this.aduy.sup()[num++];
			}
		}
		else
		{
			while (point.ujb() == 0 && num >= 0)
			{
				point = this.aduy.sup()[num--];
			}
		}
		return point.__n5feceb66ffc86f38d952786c(this.adva.adwt(), this.aduy.suj(), this.aduy.suf(), this.adva).ajbi().Size;
	}

	private SizeF MeasureLabels(DataPoint2[] points, ChartAxis axis)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			SizeF size = points[i].__n5feceb66ffc86f38d952786c(this.adva.adwt(), axis.suj(), axis.suf(), this.adva).ajbi().Size;
			num = Math.Max(num, size.Width);
			num2 = Math.Max(num2, size.Height);
		}
		return new SizeF(num, num2);
	}

	/// <summary>
	/// This is the extent of the box turned 45 degrees, which is (width + height) / √2. For
	/// example, a 10 by 4 box gives 7.07 + 2.83 ≈ 9.90.
	/// </summary>
	private static float GetRotatedHeight(SizeF size)
	{
		float num2 = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
		float num3 = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
		return num2 + num3;
	}
}
