internal partial class CartesianPlaneRenderer : ChartPlaneBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Both cached label sizes start as SizeF.Empty, which XLabelSize and YLabelSize treat as "not
	/// measured yet". So they are reset before the call that takes layoutFlag, and the first
	/// request then measures the labels.
	/// </summary>
	internal CartesianPlaneRenderer(ChartAxis primaryAxis, ChartAxis secondaryAxis, ChartPlaneModel model, System.Drawing.RectangleF bounds, bool layoutFlag)
		: base(primaryAxis, secondaryAxis, model, bounds)
	{
		nly = System.Drawing.SizeF.Empty;
		nlz = System.Drawing.SizeF.Empty;
		ᜂ(layoutFlag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float YScale()
	{
		// ᜤ() is divided by kte.gwd(), and ValueToPoint multiplies value offsets by the result.
		// For example, 200 over a span of 50 moves y by 4 per unit.
		return ᜤ() / kte.gwd();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float XScale()
	{
		return ᜢ() / ksx.gwd();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float YOriginOffset()
	{
		// Gives the distance from kte.ᜆ() to the start value ᜋ(), or to gwe() when gwg() mirrors
		// the axis. Abs keeps it non-negative; for example, ᜋ=0 and ᜆ=10 gives 10.
		return System.Math.Abs((!kte.gwg()) ? (kte.ᜆ() - kte.ᜋ()) : (kte.gwe() - kte.ᜆ()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float YOriginRemainder()
	{
		// The rest of the span past that offset. A span of 50 with an offset of 10 leaves 40;
		// AdjustForCrossingAxes picks the offset or this remainder by ᜮ().
		return kte.gwd() - YOriginOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float XOriginOffset()
	{
		return System.Math.Abs((!ksx.gwg()) ? (ksx.ᜆ() - ksx.ᜋ()) : (ksx.gwe() - ksx.ᜆ()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float XOriginRemainder()
	{
		return ksx.gwd() - XOriginOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool RotateXLabels()
	{
		// Rotates when the widest x label exceeds the room for one shown label. For example, a
		// width of 60 against spacing 25 times interval 2 (50) rotates.
		return XLabelWidth() > XTickSpacing() * XLabelInterval();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float YLabelWidth()
	{
		return YLabelSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float XLabelWidth()
	{
		return XLabelSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float XLabelHeight()
	{
		// Rotated labels take their 45° diagonal extent instead of their plain height.
		return (!RotateXLabels()) ? XLabelSize().Height : DiagonalExtent(XLabelSize());
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float YTickSpacing()
	{
		// Fewer than two labels keep the divisor at one.
		return ᜤ() / (float)System.Math.Max(kte.gwc().Length - 1, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int YLabelInterval()
	{
		// DrawYTickMarks uses the result as a modulus, so only every n-th label gets text.
		return TickCalculator.ᜀ(YTickSpacing(), kte.gwa(), ksz);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float XTickSpacing()
	{
		// For example, a width of 300 with 7 labels gives 300/6 = 50 between ticks.
		return ᜢ() / (float)System.Math.Max(ksx.gwc().Length - 1, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int XLabelInterval()
	{
		return TickCalculator.ᜀ(XTickSpacing(), ksx.gwa(), ksz);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float XBetweenOffset()
	{
		// When ksx.ᜪ() is set, points shift by half a tick spacing; spacing 50 gives 25.
		return (!ksx.ᜪ()) ? 0f : (XTickSpacing() / 2f);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float YBetweenOffset()
	{
		return (!kte.ᜪ()) ? 0f : (YTickSpacing() / 2f);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private System.Drawing.SizeF XLabelSize()
	{
		// Measured once and cached in nly. A measured 0x0 equals SizeF.Empty, so it is measured
		// again on every call.
		if (nly.IsEmpty)
		{
			nly = MeasureLabels(ksx.gwc(), ksx);
		}
		return nly;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private System.Drawing.SizeF YLabelSize()
	{
		if (nlz.IsEmpty)
		{
			nlz = MeasureLabels(kte.gwc(), kte);
		}
		return nlz;
	}

	public override System.Drawing.PointF Origin()
	{
		// Maps the two ᜆ() values, the same values the tick-mark methods use to place each axis
		// line.
		return ValueToPoint(ksx.ᜆ(), kte.ᜆ());
	}

	public override System.Drawing.PointF TransformPoint(float first, float second)
	{
		// ktf decides which argument is the x value: first when ktf is true, otherwise second. Y
		// subtracts its offset because unmirrored y grows downward as values rise.
		float f = (ktf ? first : second);
		System.Drawing.PointF pointF = ValueToPoint(f, ktf ? second : first);
		return new System.Drawing.PointF(pointF.X + XBetweenOffset(), pointF.Y - YBetweenOffset());
	}

	private System.Drawing.PointF ValueToPoint(float xValue, float yValue)
	{
		// Values become offsets from each axis start ᜋ() and are then scaled. For example, ᜋ=0,
		// value 10, scale 4 and ᜤ()=200 give y=160. ktk and ktn are then added as the leading
		// margins.
		xValue -= ksx.ᜋ();
		yValue -= kte.ᜋ();
		float x = (ksx.gwg() ? (ᜢ() - xValue * XScale()) : (xValue * XScale()));
		float y = (kte.gwg() ? (yValue * YScale()) : (ᜤ() - yValue * YScale()));
		x += ktk;
		y += ktn;
		return new System.Drawing.PointF(x, y);
	}

	protected override void DrawHorizontalGridlines()
	{
		// Only the Y of start and end is used; DrawGridlines takes X from each ksx label, so each
		// line spans the full y range.
		System.Drawing.PointF start = ValueToPoint(ksx.ᜆ(), kte.ᜋ());
		System.Drawing.PointF end = ValueToPoint(ksx.ᜆ(), kte.gwe());
		// The pass with major=false (ᜥ() labels, ᜩ() format) runs first, then the pass with
		// major=true (gwc() labels, gvv() format). Each pass runs only when its format is set.
		if (ksx.ᜩ() != null)
		{
			DrawGridlines(ksx, start, end, true, false);
		}
		if (ksx.gvv() != null)
		{
			DrawGridlines(ksx, start, end, true, true);
		}
	}

	protected override void DrawVerticalGridlines()
	{
		System.Drawing.PointF start = ValueToPoint(ksx.ᜋ(), kte.ᜆ());
		System.Drawing.PointF end = ValueToPoint(ksx.gwe(), kte.ᜆ());
		if (kte.ᜩ() != null)
		{
			DrawGridlines(kte, start, end, false, false);
		}
		if (kte.gvv() != null)
		{
			DrawGridlines(kte, start, end, false, true);
		}
	}

	private void DrawGridlines(ChartAxis axis, System.Drawing.PointF start, System.Drawing.PointF end, bool acrossX, bool major)
	{
		AxisLabel[] labels = ((!major) ? axis.ᜥ() : axis.gwc());
		sprᾡ lineFormat = ((!major) ? axis.ᜩ() : axis.gvv());
		foreach (AxisLabel label in labels)
		{
			// The label value is mapped as both x and y, and acrossX decides which coordinate is
			// kept.
			System.Drawing.PointF a = ValueToPoint(label.ᜀ(), label.ᜀ());
			System.Drawing.PointF from = (acrossX ? new System.Drawing.PointF(a.X, start.Y) : new System.Drawing.PointF(start.X, a.Y));
			System.Drawing.PointF to = (acrossX ? new System.Drawing.PointF(a.X, end.Y) : new System.Drawing.PointF(end.X, a.Y));
			ᜀ(from, to, lineFormat, major);
		}
	}

	protected override void DrawXTickMarks()
	{
		// Draws the axis line across the full x range, then one tick per label. Ticks run ksy
		// downward unless the position is Top. Text is drawn only at indices divisible by the
		// interval, so an interval of 3 labels 0, 3, 6.
		System.Drawing.PointF start = ValueToPoint(ksx.ᜋ(), kte.ᜆ());
		System.Drawing.PointF end = ValueToPoint(ksx.gwe(), kte.ᜆ());
		ᜀ(start, end, ksx.ᜊ());
		AxisLabel[] gwc = ksx.gwc();
		for (int i = 0; i < gwc.Length; i++)
		{
			AxisLabel label = gwc[i];
			System.Drawing.PointF a = ValueToPoint(label.ᜀ(), kte.ᜆ());
			float y = ((ksx.ᜬ() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top) ? (a.Y + ksy) : (a.Y - ksy));
			System.Drawing.PointF a2 = new System.Drawing.PointF(a.X, y);
			ᜀ(a2, a, ksx.ᜊ());
			if (i % XLabelInterval() == 0)
			{
				ᜁ(label, false);
			}
		}
	}

	protected override void DrawYTickMarks()
	{
		System.Drawing.PointF start = ValueToPoint(ksx.ᜆ(), kte.ᜋ());
		System.Drawing.PointF end = ValueToPoint(ksx.ᜆ(), kte.gwe());
		ᜀ(start, end, kte.ᜊ());
		AxisLabel[] gwc = kte.gwc();
		for (int i = 0; i < gwc.Length; i++)
		{
			AxisLabel label = gwc[i];
			System.Drawing.PointF a = ValueToPoint(ksx.ᜆ(), label.ᜀ());
			// Y ticks reach ktg to the left when the position is Left, otherwise to the right.
			float x = ((kte.ᜬ() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) ? (a.X + ktg) : (a.X - ktg));
			System.Drawing.PointF a2 = new System.Drawing.PointF(x, a.Y);
			ᜀ(a2, a, kte.ᜊ());
			if (i % YLabelInterval() == 0)
			{
				ᜁ(label, true);
			}
		}
	}

	protected override void DrawLabel(AxisLabel label, bool isYAxis)
	{
		// X labels sit at their value with kte.ᜐ() as y; y labels sit at ksx.ᜐ() with their value
		// as y.
		float y = ((!isYAxis) ? label.ᜀ() : ksx.ᜐ());
		float y2 = (isYAxis ? label.ᜀ() : kte.ᜐ());
		ChartAxis axis = (isYAxis ? kte : ksx);
		System.Drawing.PointF pointF = ValueToPoint(y, y2);
		sprᭁ a = label.ᜀ(ksz.ᜆ(), axis.gwa(), axis.ᜊ(), ksz);
		float num = pointF.Y;
		float num2 = pointF.X;
		if (!isYAxis)
		{
			// When ᜮ() is false the label is lifted by its height plus kta, otherwise it is pushed
			// down by kta. Unrotated labels are centred on the tick plus the between offset.
			num += ((!axis.ᜮ()) ? (-(a.ᜁ().Height + kta)) : kta);
			if (!RotateXLabels())
			{
				num2 += XBetweenOffset() - a.ᜁ().Width / 2f;
			}
			else
			{
				num2 += ((!axis.ᜮ()) ? XBetweenOffset() : (XBetweenOffset() - a.ᜁ().Width));
			}
		}
		else
		{
			// Y labels are centred vertically and moved ktb right, or their width plus ktb left
			// when ᜮ() is set.
			num += -YBetweenOffset() - a.ᜁ().Height / 2f;
			num2 += ((!axis.ᜮ()) ? ktb : (-(a.ᜁ().Width + ktb)));
		}
		System.Drawing.PointF a2 = new System.Drawing.PointF(num2, num);
		// The computed corner is written into the label's draw object before it is wrapped in a
		// LayoutManager. Rotated x labels turn -45° about the corner nearest the axis, and the
		// result is added to ksz.ᜄ().
		a.ᜀ().ᜀ().ᜀ(a2.X, a2.Y);
		LayoutManager layout = new LayoutManager();
		layout.ᜁ((DrawOperation)a.ᜀ());
		if (!isYAxis && RotateXLabels())
		{
			float pivotX = (axis.ᜮ() ? (a2.X + a.ᜁ().Width) : a2.X);
			float pivotY = (axis.ᜮ() ? a2.Y : (a2.Y + a.ᜁ().Height));
			layout.ᜀ(new TextFormat());
			layout.ᜀ().ᜀ(-45f, new System.Drawing.PointF(pivotX, pivotY));
		}
		ksz.ᜄ().ᜁ((DrawOperation)layout);
	}

	internal float ComputeRatio(int whole, int percent)
	{
		// Divides the tick spacing along x when ktf is set, otherwise along y, by whole +
		// percent/100. For example, 50/(1+0.5) ≈ 33.3.
		return (!ktf) ? (YTickSpacing() / ((float)whole + (float)percent / 100f)) : (XTickSpacing() / ((float)whole + (float)percent / 100f));
	}

	protected override void UpdateLayout()
	{
		// The crossing adjustment reads the margins both fits produce and finishes with the
		// minimum clamps, so it must run last.
		FitYAxisLabels();
		FitXAxisLabels();
		AdjustForCrossingAxes();
	}

	private void AdjustForCrossingAxes()
	{
		if (ksx.gwf())
		{
			if (ksx.ᜮ())
			{
				// AdjustMargin compares the margin's share of kth with the offset's share of the
				// span. For example, 40/400=0.1 is no more than 10/50=0.2, so the fallback ktd is
				// used. With an offset of 2, the result is 0.96*40 = 38.4.
				ktj = AdjustMargin(ktj, kth.Height, YOriginOffset(), kte.gwd(), ktd);
			}
			else
			{
				ktn = AdjustMargin(ktn, kth.Height, YOriginRemainder(), kte.gwd(), ktd);
			}
		}
		if (kte.gwf())
		{
			if (kte.ᜮ())
			{
				ktk = AdjustMargin(ktk, kth.Width, XOriginOffset(), ksx.gwd(), ComputeEdgeMargin(true));
			}
			else
			{
				ktm = AdjustMargin(ktm, kth.Width, XOriginRemainder(), ksx.gwd(), ComputeEdgeMargin(false));
			}
		}
		ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		// ktk and ktm never drop below ktc, and ktn and ktj never drop below ktd.
		ktk = System.Math.Max(ktk, ktc);
		ktm = System.Math.Max(ktm, ktc);
		ktn = System.Math.Max(ktn, ktd);
		ktj = System.Math.Max(ktj, ktd);
	}

	private static float AdjustMargin(float margin, float size, float offset, float range, float fallback)
	{
		float num = margin / size;
		float num2 = offset / range;
		if (num <= num2)
		{
			return fallback;
		}
		return (1f - num2) * margin;
	}

	private void FitXAxisLabels()
	{
		// Unless gvt() or ᜄ() is set, the label height plus kta goes to ktj when ᜮ() is set, or to
		// ktn otherwise. The opposite side gets ktd.
		if (!ksx.gvt() && !ksx.ᜄ())
		{
			float val = XLabelHeight() + kta;
			ktn = (ksx.ᜮ() ? ktd : val);
			ktj = (ksx.ᜮ() ? val : ktd);
		}
	}

	private void FitYAxisLabels()
	{
		if (!kte.gvt() && !kte.ᜄ())
		{
			float num = YLabelWidth() + ktb;
			ktk = (kte.ᜮ() ? num : ktc);
			ktm = (kte.ᜮ() ? ktc : num);
		}
		float val = ComputeEdgeMargin(isMaximum: true);
		float val2 = ComputeEdgeMargin(isMaximum: false);
		// Each margin is raised to its edge-label requirement and both requirements are
		// recomputed. The loop ends only when neither margin is below its current requirement.
		while (ktk < val || ktm < val2)
		{
			ktk = System.Math.Max(ktk, val);
			ktm = System.Math.Max(ktm, val2);
			val = ComputeEdgeMargin(isMaximum: true);
			val2 = ComputeEdgeMargin(isMaximum: false);
		}
	}

	private float ComputeEdgeMargin(bool isMaximum)
	{
		// Returns no overhang when gvt() or ᜄ() is set. With isMaximum true, the first label is
		// used unless gwg() mirrors the axis.
		if (ksx.gvt() || ksx.ᜄ())
		{
			return 0f;
		}
		bool flag = (isMaximum ? (!ksx.gwg()) : ksx.gwg());
		System.Drawing.SizeF sizeF = GetEdgeLabelSize(flag);
		if (!RotateXLabels())
		{
			// An unrotated label overhangs by half its width, or by nothing when ᜪ() shifts labels
			// between ticks.
			return ksx.ᜪ() ? 0f : (sizeF.Width / 2f);
		}
		float num = DiagonalExtent(sizeF);
		// A rotated label overhangs only on the side matching ᜮ(), by its diagonal extent less
		// half a spacing under ᜪ().
		if (ksx.ᜮ() != isMaximum)
		{
			return 0f;
		}
		return ksx.ᜪ() ? (num - XTickSpacing() / 2f) : num;
	}

	private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
	{
		// Starts at the first or last label and walks inward past AxisNodeTypeCenter nodes.
		int num = (fromStart ? 0 : (ksx.gwc().Length - 1));
		AxisLabel axisNode = ksx.gwc()[num];
		if (fromStart)
		{
			while (axisNode.ᜈ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.RenderObjects.PptCharts.Axis.AxisNodeType.AxisNodeTypeCenter && num < ksx.gwc().Length)
			{
				axisNode = ksx.gwc()[num++];
			}
		}
		else
		{
			while (axisNode.ᜈ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.RenderObjects.PptCharts.Axis.AxisNodeType.AxisNodeTypeCenter && num >= 0)
			{
				axisNode = ksx.gwc()[num--];
			}
		}
		return axisNode.ᜀ(ksz.ᜆ(), ksx.gwa(), ksx.ᜊ(), ksz).ᜁ().Size;
	}

	private System.Drawing.SizeF MeasureLabels(AxisLabel[] labels, ChartAxis axis)
	{
		// Width and height maxima are taken separately, so 40x10 and 20x14 give 40x14. An empty
		// array gives 0x0.
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < labels.Length; i++)
		{
			sprᭁ a = labels[i].ᜀ(ksz.ᜆ(), axis.gwa(), axis.ᜊ(), ksz);
			num = System.Math.Max(num, a.ᜁ().Width);
			num2 = System.Math.Max(num2, a.ᜁ().Height);
		}
		return new System.Drawing.SizeF(num, num2);
	}

	private static float DiagonalExtent(System.Drawing.SizeF size)
	{
		// Each side is projected at 45° and the projections are summed: 40x10 gives 28.28 + 7.07 ≈
		// 35.36.
		float val = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
		float val2 = (float)System.Math.Sqrt(size.Height * size.Height / 2f);
		return val + val2;
	}
}
