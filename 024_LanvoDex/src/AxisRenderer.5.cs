/*
 * Draws a cartesian plot area with a depth dimension, where each series takes one depth step. The
 * per-step offset is (ucr, -ucs); Y is negated because ucs grows upward while screen Y grows
 * downward. DepthOffset shifts a front-plane point by the whole series depth to reach the back
 * plane. Layout first computes the step in TopInset and SetDirection, then widens the insets so
 * the shifted back plane and the depth labels fit. Drawing reuses the same step to place the
 * walls, floor, gridlines, depth ticks and series-name labels.
 */
using System;
using TickMark = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark;

internal partial class AxisRenderer : CartesianPlane
{
	/// <summary>
	/// Options().aaem() runs before the inset floors are applied. Those floors read ucr, ucs and
	/// the series depth.
	/// </summary>
	internal AxisRenderer(ChartContext context, ChartLayout2 layout, RenderContext2 model, System.Drawing.RectangleF bounds, bool swapped) : base(context, layout, model, bounds, swapped)
	{
		Options().aaem();
		EnsureMinimumInsets();
	}

	/// <summary>
	/// Four front corners come from the ral/rak pairs of both axes, and DepthOffset copies them to
	/// the back plane. The back wall spans the four back corners. The side wall joins the front
	/// edge at primary ral to its back copy.
	/// </summary>
	public override void DrawAxis()
	{
		System.Drawing.PointF @base = this.ubs(primaryAxis.Format().ral(), secondaryAxis.Format().ral());
		System.Drawing.PointF pointF = this.ubs(primaryAxis.Format().rak(), secondaryAxis.Format().ral());
		System.Drawing.PointF pointF2 = this.ubs(primaryAxis.Format().ral(), secondaryAxis.Format().rak());
		System.Drawing.PointF baseCenter = this.ubs(primaryAxis.Format().rak(), secondaryAxis.Format().rak());
		System.Drawing.PointF pointF3 = this.DepthOffset().akov(@base);
		System.Drawing.PointF pointF4 = this.DepthOffset().akov(pointF);
		System.Drawing.PointF pointF5 = this.DepthOffset().akov(pointF2);
		System.Drawing.PointF pointF6 = this.DepthOffset().akov(baseCenter);
		if (this.BackWall() != null)
		{
			ActionSource wall = this.CreateWall(pointF3, pointF4, pointF6, pointF5, this.BackWall().akkx(), this.BackWall().akkw(), true);
			// The back, side and floor walls each pass their ihr() value through aodv, with
			// factors 100, 50 and 75 respectively.
			wall.ihq(AngleHelper.aodv(wall.ihr(), 100f));
		}
		if (this.SideWall() != null)
		{
			ActionSource wall3 = this.CreateWall(@base, pointF2, pointF5, pointF3, this.SideWall().akkx(), this.SideWall().akkw(), true);
			wall3.ihq(AngleHelper.aodv(wall3.ihr(), 50f));
		}
		// Which axis takes rao depends on isSwapped, so the floor always lies at that axis value
		// across the other axis's full ral..rak span.
		System.Drawing.PointF pointF7 = (isSwapped ? this.ubs(primaryAxis.Format().ral(), secondaryAxis.Format().rao()) : this.ubs(primaryAxis.Format().rao(), secondaryAxis.Format().ral()));
		System.Drawing.PointF pointF8 = (isSwapped ? this.ubs(primaryAxis.Format().rak(), secondaryAxis.Format().rao()) : this.ubs(primaryAxis.Format().rao(), secondaryAxis.Format().rak()));
		System.Drawing.PointF projectTo = this.DepthOffset().akov(pointF7);
		System.Drawing.PointF pointF9 = this.DepthOffset().akov(pointF8);
		if (this.Floor() != null)
		{
			ActionSource wall2 = this.CreateWall(pointF7, pointF8, pointF9, projectTo, this.Floor().akkx(), this.Floor().akkw(), true);
			wall2.ihq(AngleHelper.aodv(wall2.ihr(), 75f));
		}
	}

	/// <summary>
	/// The rectangle grows by the full depth extent in both directions. Its left edge moves left
	/// only when ucr is negative, and its top moves up only when ucs is positive, which matches
	/// where ApplyDepthInsets and ApplyVerticalDepthInset put the extra space.
	/// </summary>
	public override System.Drawing.RectangleF GetBounds()
	{
		float x = ((!(this.ucs > 0f)) ? this.topInset : (this.topInset - this.ucs * (float)this.SeriesDepth()));
		float num = ((!(this.ucr < 0f)) ? this.leftInset : (this.leftInset + this.ucr * (float)this.SeriesDepth()));
		float y = x;
		float width = this.ContentWidth() + Math.Abs(this.ucr) * this.SeriesDepth();
		float height = this.ContentHeight() + Math.Abs(this.ucs) * this.SeriesDepth();
		return new System.Drawing.RectangleF(num, y, width, height);
	}

	internal TransformMatrix GetLabelOffset(int index, int percent)
	{
		// The divisor 1 + percent / 100f keeps the fraction; e.g. percent 150 and index 2 gives
		// ucr * 0.75 / 2.5 + 2 * ucr along X, so the label sits partway into its slot.
		float num = this.ucr / (float)(1 + percent / 100f) * ((float)percent / 200f) + this.ucr * (float)index;
		float num2 = this.ucs / (float)(1 + percent / 100f) * ((float)percent / 200f) + this.ucs * (float)index;
		TransformMatrix matrix = new TransformMatrix();
		matrix.akov(num, 0f - num2);
		return matrix;
	}

	/// <summary>
	/// This returns a fraction of one depth step; for example, percent 100 gives a translation of
	/// (ucr / 2, -ucs / 2).
	/// </summary>
	internal TransformMatrix GetTickOffset(int percent)
	{
		float num = this.ucr / (float)(1 + percent / 100f);
		float num2 = this.ucs / (float)(1 + percent / 100f);
		TransformMatrix matrix = new TransformMatrix();
		matrix.akov(num, 0f - num2);
		return matrix;
	}

	/// <summary>
	/// TopInset must run before ApplyDepthInsets, because the depth insets are products of the
	/// freshly computed ucr and SeriesDepth.
	/// </summary>
	protected override void UpdateLayout()
	{
		base.UpdateLayout();
		this.TopInset();
		this.ApplyDepthInsets();
	}

	protected override void UpdateLayoutFull()
	{
		base.UpdateLayoutFull();
		// The old depth insets are subtracted while ucr still holds its previous value. Only then
		// is ucr recomputed and the insets added back, so repeated full layouts don't pile up
		// inset space.
		this.RemoveDepthInsets();
		this.TopInset();
		this.ApplyDepthInsets();
		this.ApplyVerticalDepthInset();
	}

	protected override GraphicItemNode CreateTopLabel()
	{
		GraphicItemNode node = base.CreateTopLabel();
		// ihi() is applied only when LeftInset() is negative and the primary axis sits at the
		// bottom.
		if (this.LeftInset() < 0 && primaryAxis.AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom)
		{
			node.ihi();
		}
		if (primaryAxis.AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
		{
			// A top primary axis label gets a fresh transform combined with DepthOffset, which
			// moves it onto the back plane.
			node.ahyq(new TransformMatrix());
			node.Transform().akox(this.DepthOffset());
		}
		return node;
	}

	protected override GraphicItemNode CreateSideLabel()
	{
		GraphicItemNode node = base.CreateSideLabel();
		// When the depth runs right (EndAngle below 180) a right-hand secondary axis is pushed
		// back; otherwise a left-hand one is.
		bool flag = ((this.EndAngle() < 180) ? (secondaryAxis.AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right) : (secondaryAxis.AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left));
		if (flag)
		{
			node.ahyq(new TransformMatrix());
			node.Transform().akox(this.DepthOffset());
		}
		return node;
	}

	/// <summary>
	/// For each tick, a three-point polyline runs from the front edge back along the depth and then
	/// across the back plane. For a vertical axis with EndAngle at 180 or more it instead runs
	/// across the back plane and then forward to the opposite front end.
	/// </summary>
	protected override void DrawAxisLine(ChartAxis axis, System.Drawing.PointF start, System.Drawing.PointF end, bool isVertical, bool isMajor)
	{
		AxisPath path = (isMajor ? axis.MajorGridlines() : axis.MinorGridlines());
		AxisTick[] array = (isMajor ? axis.Format().rah() : axis.Format().rai());
		int num = 0;
		while (num < array.Length)
		{
			AxisTick tick = array[num];
			// The tick value is passed for both coordinates; only X is used for vertical lines and
			// only Y for horizontal ones.
			System.Drawing.PointF pointF = this.ubs(tick.wbc(), tick.wbc());
			System.Drawing.PointF pointF2;
			System.Drawing.PointF pointF3;
			if (isVertical)
			{
				pointF2 = new System.Drawing.PointF(pointF.X, end.Y);
				pointF3 = new System.Drawing.PointF(pointF.X, start.Y);
			}
			else
			{
				pointF2 = new System.Drawing.PointF(end.X, pointF.Y);
				pointF3 = new System.Drawing.PointF(start.X, pointF.Y);
			}
			System.Drawing.PointF pointF4 = this.DepthOffset().akov(pointF3);
			System.Drawing.PointF pointF5 = this.DepthOffset().akov(pointF2);
			if (axis.IsVerticalAxis() && this.EndAngle() >= 180)
			{
				this.__n4e07408562bedb8b60ce05c1(new System.Drawing.PointF[3] { pointF4, pointF5, pointF2 }, path, isMajor);
			}
			else
			{
				this.__n4e07408562bedb8b60ce05c1(new System.Drawing.PointF[3] { pointF3, pointF4, pointF5 }, path, isMajor);
			}
			num++;
		}
	}

	/// <summary>
	/// This draws the depth axis ticks and series labels. It starts at the leftmost or rightmost
	/// point of the primary span at secondary rao, whichever side the depth runs toward.
	/// </summary>
	protected override void OnInitializing()
	{
		if (this.LeftInset() < 0)
		{
			return;
		}
		if (this.Definition() == null)
		{
			return;
		}
		if (this.Definition().IsReversed())
		{
			return;
		}
		System.Drawing.PointF pointF = this.ubs(primaryAxis.Format().ral(), secondaryAxis.Format().rao());
		System.Drawing.PointF pointF2 = this.ubs(primaryAxis.Format().rak(), secondaryAxis.Format().rao());
		System.Drawing.PointF pointF3 = ((pointF.X < pointF2.X) ? pointF : pointF2);
		System.Drawing.PointF pointF4 = ((pointF.X > pointF2.X) ? pointF : pointF2);
		System.Drawing.PointF point = (this.FacesRight() ? pointF4 : pointF3);
		TransformMatrix step = new TransformMatrix();
		step.akov(this.ucr, 0f - this.ucs);
		System.Drawing.PointF pointF8 = point;
		// There are SeriesDepth + 1 iterations, one per step boundary. For example, 3 series give
		// boundaries i = 0..3, with a tick at each.
		for (int i = 0; i <= this.SeriesDepth(); i++)
		{
			// Cross ticks extend HalfLabelHeight on both sides of the point. Inside and Outside
			// ticks extend to one side only, and the side flips with FacesRight.
			if (this.Definition().MajorTickMark() != TickMark.None)
			{
				float x = pointF8.X;
				float num = pointF8.X;
				switch (this.Definition().MajorTickMark())
				{
				case TickMark.Cross:
					x += this.secondaryAxis.HalfLabelHeight();
					num -= this.secondaryAxis.HalfLabelHeight();
					break;
				case TickMark.Inside:
					x += ((!this.FacesRight()) ? this.secondaryAxis.HalfLabelHeight() : (0f - this.secondaryAxis.HalfLabelHeight()));
					break;
				case TickMark.Outside:
					x += ((!this.FacesRight()) ? (0f - this.secondaryAxis.HalfLabelHeight()) : this.secondaryAxis.HalfLabelHeight());
					break;
				}
				this.DrawLine(new System.Drawing.PointF(x, pointF8.Y), new System.Drawing.PointF(num, pointF8.Y), this.secondaryAxis.ShapeProperties());
			}
			System.Drawing.PointF point2 = pointF8;
			pointF8 = step.akov(pointF8);
			if (i % this.LabelInterval() == 0)
			{
				// When agvv() is 0, labels run in reverse series order; with 3 series, i = 0
				// labels series 2. The last boundary yields index -1 (or Count when not reversed),
				// which DrawDepthLabel rejects.
				int num2 = ((this.Definition().LabelStyle().agvv() == 0) ? (this.ubp.inv().Count - (i + 1)) : i);
				this.DrawDepthLabel(num2, point2, pointF8);
			}
		}
	}

	/// <summary>
	/// Major unit defaults to 1 and minor unit to half the major unit. Minor gridlines are drawn
	/// first, so major gridlines land on top.
	/// </summary>
	protected override void __nd59eced1ded07f84c145592f()
	{
		if (this.Definition() == null)
		{
			return;
		}
		if (this.Definition().IsReversed())
		{
			return;
		}
		double num = ((!double.IsNaN(this.Definition().MajorUnit())) ? this.Definition().MajorUnit() : 1.0);
		double num2 = ((!double.IsNaN(this.Definition().MinorUnit())) ? this.Definition().MinorUnit() : (num / 2.0));
		if (this.Definition().MinorGridlines() != null)
		{
			this.DrawGridlines(this.Definition().MinorGridlines(), num2, false);
		}
		if (this.Definition().MajorGridlines() != null)
		{
			this.DrawGridlines(this.Definition().MajorGridlines(), num, true);
		}
		base.__nd59eced1ded07f84c145592f();
	}

	/// <summary>
	/// Each iteration draws one line along the primary axis at secondary rao and one along the
	/// secondary axis at primary rao, then moves all four endpoints back by step depth units. For
	/// example, depth 4 with step 0.5 gives 9 iterations.
	/// </summary>
	private void DrawGridlines(AxisPath path, double step, bool isMajor)
	{
		if (path == null)
		{
			return;
		}
		TransformMatrix matrix = new TransformMatrix();
		matrix.akov(this.ucr * (float)step, (0f - this.ucs) * (float)step);
		System.Drawing.PointF pointF = this.ubs(primaryAxis.Format().ral(), secondaryAxis.Format().rao());
		System.Drawing.PointF pointF2 = this.ubs(primaryAxis.Format().rak(), secondaryAxis.Format().rao());
		System.Drawing.PointF pointF3 = this.ubs(primaryAxis.Format().rao(), secondaryAxis.Format().ral());
		System.Drawing.PointF pointF4 = this.ubs(primaryAxis.Format().rao(), secondaryAxis.Format().rak());
		int num = (int)(this.SeriesDepth() / step);
		for (int i = 0; i <= num; i++)
		{
			this.DrawLine(pointF, pointF2, path, isMajor);
			this.DrawLine(pointF3, pointF4, path, isMajor);
			pointF = matrix.akov(pointF);
			pointF2 = matrix.akov(pointF2);
			pointF3 = matrix.akov(pointF3);
			pointF4 = matrix.akov(pointF4);
		}
	}

	/// <summary>
	/// The category extent is content height unless the plot is swapped. It is divided by ubp.iob()
	/// and passed to ChartHelper.aigb to get the per-step length.
	/// </summary>
	protected virtual void TopInset()
	{
		float width = ((!this.isSwapped) ? this.ContentHeight() : this.ContentWidth());
		float num = width / (float)this.ubp.iob();
		float num2 = ChartHelper.aigb(this.ubp, num, this.Options().aaei());
		this.SetDirection(num2);
	}

	/// <summary>
	/// ucr and ucs are the step length times the sines of the angles from EndAngle() and
	/// LeftInset(). If |ucs| exceeds MaxDepthStep, both are scaled by the same factor, which keeps
	/// their ratio and signs. For example, with MaxDepthStep 30, ucs -60 and ucr 40 become -30 and
	/// 20.
	/// </summary>
	protected void SetDirection(float length)
	{
		this.ucr = length * (float)Math.Sin(MathHelper.aiym(this.EndAngle()));
		this.ucs = length * (float)Math.Sin(MathHelper.aiym(this.LeftInset()));
		if (Math.Abs(this.MaxDepthStep()) < Math.Abs(this.ucs))
		{
			float num = this.MaxDepthStep() / Math.Abs(this.ucs);
			this.ucs *= num;
			this.ucr *= num;
		}
	}

	/// <summary>
	/// The label width goes on the side the depth faces, and the full horizontal depth extent goes
	/// on the side ucr points to. A negative ucr is subtracted, so it grows leftInset.
	/// </summary>
	private void ApplyDepthInsets()
	{
		float num = ((!this.ShowsDepthLabels()) ? 0f : this.LabelWidth());
		if (this.FacesRight())
		{
			this.rightInset += num;
		}
		else
		{
			this.leftInset += num;
		}
		if (this.ucr > 0f)
		{
			this.rightInset += this.ucr * (float)this.SeriesDepth();
		}
		else
		{
			this.leftInset -= this.ucr * (float)this.SeriesDepth();
		}
	}

	/// <summary>
	/// This exactly undoes ApplyDepthInsets only while ucr, ShowsDepthLabels and the cached
	/// LabelWidth are unchanged since the matching apply.
	/// </summary>
	private void RemoveDepthInsets()
	{
		float num = ((!this.ShowsDepthLabels()) ? 0f : this.LabelWidth());
		if (this.FacesRight())
		{
			this.rightInset -= num;
		}
		else
		{
			this.leftInset -= num;
		}
		if (this.ucr > 0f)
		{
			this.rightInset -= this.ucr * (float)this.SeriesDepth();
		}
		else
		{
			this.leftInset += this.ucr * (float)this.SeriesDepth();
		}
	}

	private void ApplyVerticalDepthInset()
	{
		if (this.ucs > 0f)
		{
			this.topInset += this.ucs * (float)this.SeriesDepth();
		}
		else
		{
			this.bottomInset -= this.ucs * (float)this.SeriesDepth();
		}
	}

	/// <summary>
	/// The side the depth extends toward needs room for the whole depth extent. The opposite side
	/// needs only half the axis extent.
	/// </summary>
	private void EnsureMinimumInsets()
	{
		this.leftInset = Math.Max(this.leftInset, this.MinLeftInset());
		this.rightInset = Math.Max(this.rightInset, this.MinRightInset());
		this.topInset = Math.Max(this.topInset, this.MinTopInset());
		this.bottomInset = Math.Max(this.bottomInset, this.MinBottomInset());
	}

	private ActionSource CreateWall(System.Drawing.PointF corner1, System.Drawing.PointF corner2, System.Drawing.PointF corner3, System.Drawing.PointF corner4, AxisPath fill, ShadowEffect effect, bool primary)
	{
		// Every call in this file passes primary = true, so the ofk() color scheme is used.
		ActionSource shape = ActionSource.ihq(new System.Drawing.PointF[4] { corner1, corner2, corner3, corner4 }, true);
		if (primary)
		{
			ChartHelper.aigb(shape, fill, effect, (ColorScheme)chartContext.agtj().ofk(), 0);
		}
		else
		{
			ChartHelper.aigb(shape, fill, effect, (ColorScheme)chartContext.agtj().ofv(), 0);
		}
		chartContext.agti().ihh(shape);
		return shape;
	}

	private void DrawDepthLabel(int index, System.Drawing.PointF start, System.Drawing.PointF end)
	{
		if (!this.ShowsDepthLabels())
		{
			return;
		}
		if (index < 0 || index >= this.ubp.inv().Count)
		{
			return;
		}
		ElementLayout layout = this.CreateLabelLayout((ChartSeries)this.ubp.inv()[index]);
		// When the depth faces left, the label is shifted left by its own width plus LabelExtent,
		// so its right edge keeps the same gap from the tick.
		float x = ((!this.FacesRight()) ? (0f - (layout.amoy().Width + this.Definition().LabelExtent())) : this.Definition().LabelExtent());
		System.Drawing.PointF pointF;
		// BottomInset() returns false here, so labels are centred on the midpoint of their depth
		// segment; an override returning true anchors them at the segment start.
		if (this.BottomInset())
		{
			pointF = new System.Drawing.PointF(start.X + x, start.Y);
		}
		else
		{
			pointF = new System.Drawing.PointF((start.X + end.X) / 2f + x, (start.Y + end.Y) / 2f);
		}
		TransformMatrix matrix = layout.amox().Transform();
		System.Drawing.RectangleF rectangleF = layout.amoy();
		// This translates the layout's own transform, then subtracts half the label height to
		// centre it vertically on the point.
		matrix.akov(pointF.X, pointF.Y - rectangleF.Height / 2f);
		chartContext.agti().ihh(layout.amox());
	}

	/// <summary>
	/// This returns 0 when there are no series.
	/// </summary>
	private float MaxLabelWidth()
	{
		float num = 0f;
		foreach (ChartSeries current in ubp.inv())
		{
			ElementLayout layout = this.CreateLabelLayout(current);
			num = Math.Max(num, layout.amoy().Width);
		}
		return num;
	}

	private ElementLayout CreateLabelLayout(ChartSeries series)
	{
		LabelSource source = ChartHelper.aigh(series.apui());
		return ElementLayout.amov(source, this.Definition().TextDefaults(), this.Definition().ShapeProperties(), chartContext.agtj().oez().odw(), chartContext.agtj().oez().odz(), chartContext.agtp(), this.chartContext, (ColorScheme)chartContext.agtj().ofd(), false);
	}

	internal float DirectionX()
	{
		return this.ucr;
	}

	internal float DirectionY()
	{
		return this.ucs;
	}

	/// <summary>
	/// The axis is looked up by the AxIdZ attribute. Callers treat a null result as "no depth
	/// axis".
	/// </summary>
	internal ChartAxis Definition()
	{
		return this.ubq.aguo().apur((int)this.ubp.inz().ampo(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
	}

	/// <summary>
	/// The matrix is built once, from the ucr, ucs and SeriesDepth values at first use, and reused
	/// afterwards.
	/// </summary>
	private TransformMatrix DepthOffset()
	{
		if (this.ucq == null)
		{
			this.ucq = new TransformMatrix();
			this.ucq.akov(this.ucr * (float)this.SeriesDepth(), (0f - this.ucs) * (float)this.SeriesDepth());
		}
		return this.ucq;
	}

	protected virtual int SeriesDepth()
	{
		// Without a depth axis the depth is one step, so walls and insets still get a single-step
		// offset.
		return (this.Definition() != null) ? this.ubp.inv().Count : 1;
	}

	protected virtual bool BottomInset()
	{
		return false;
	}

	protected virtual int LeftInset()
	{
		return this.Options().aaek();
	}

	protected virtual int EndAngle()
	{
		return this.Options().aaen();
	}

	protected ChartOptions Options()
	{
		return this.ubq.agup();
	}

	/// <summary>
	/// This caps the total vertical depth at three quarters of the content height. For example,
	/// height 400 with 5 series gives at most 60 per step, 300 in total.
	/// </summary>
	private float MaxDepthStep()
	{
		return this.ContentHeight() * 3f / 4f / (float)this.SeriesDepth();
	}

	private float MinLeftInset()
	{
		return (!(this.ucr > 0f)) ? Math.Abs(this.ucr * (float)this.SeriesDepth()) : this.SecondaryHalfExtent();
	}

	private float MinRightInset()
	{
		return (!(this.ucr < 0f)) ? Math.Abs(this.ucr * (float)this.SeriesDepth()) : this.SecondaryHalfExtent();
	}

	private float MinTopInset()
	{
		return (!(this.ucs < 0f)) ? Math.Abs(this.ucs * (float)this.SeriesDepth()) : this.PrimaryHalfExtent();
	}

	private float MinBottomInset()
	{
		return (!(this.ucs > 0f)) ? Math.Abs(this.ucs * (float)this.SeriesDepth()) : this.PrimaryHalfExtent();
	}

	private SeriesData Floor()
	{
		return this.ubq.agul();
	}

	private SeriesData BackWall()
	{
		return this.ubq.aguk();
	}

	private SeriesData SideWall()
	{
		return this.ubq.agum();
	}

	private bool FacesRight()
	{
		return this.EndAngle() < 180;
	}

	/// <summary>
	/// The widest label is measured once; ucu marks the cached value as valid.
	/// </summary>
	private float LabelWidth()
	{
		if (!this.ucu)
		{
			this.uct = this.MaxLabelWidth();
			this.ucu = true;
		}
		return this.uct;
	}

	/// <summary>
	/// Labels need a non-negative LeftInset(), a depth axis, tick labels that are not none, and no
	/// reversal. These are the same early-exit conditions as OnInitializing, plus the tick-label
	/// check.
	/// </summary>
	private bool ShowsDepthLabels()
	{
		if (this.LeftInset() < 0)
		{
			return false;
		}
		if (this.Definition() == null)
		{
			return false;
		}
		if (this.Definition().IsTickLabelNone())
		{
			return false;
		}
		return !this.Definition().IsReversed();
	}

	/// <summary>
	/// The interval is computed by ChartHelper from the vertical step ucs and the axis text
	/// defaults. OnInitializing labels only boundaries whose index is a multiple of it.
	/// </summary>
	private int LabelInterval()
	{
		return ChartHelper.aigb(this.ucs, this.Definition().TextDefaults(), this.chartContext);
	}
}
