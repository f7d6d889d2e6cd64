internal partial class CartesianPlaneRenderer : ChartPlaneBase
{
	/// <summary>
	/// Both label-size caches start empty, which GetHorizontalLabelsSize and GetVerticalLabelsSize
	/// read as "not yet measured"; they measure on first use.
	/// </summary>
	internal CartesianPlaneRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, ChartDataContext context, System.Drawing.RectangleF bounds, bool categoryOnHorizontalAxis) : base(horizontalAxis, verticalAxis, context, bounds)
	{
		alut = System.Drawing.SizeF.Empty;
		aluu = System.Drawing.SizeF.Empty;
		aebs(categoryOnHorizontalAxis);
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
	}

	private float GetVerticalUnitSize()
	{
		// Pixels per axis unit: the plane's vertical extent from aebq divided by the axis range
		// from tan, e.g. 200 / 10 = 20.
		return aebq() / aebd.tan();
	}

	private float GetHorizontalUnitSize()
	{
		return aebp() / aeaw.tan();
	}

	private float GetVerticalLowerSpan()
	{
		// Distance in axis units from the crossing value taq to the axis end that sits at the
		// bottom; which end that is depends on tau.
		float span = aebd.tau() ? aebd.tao() - aebd.taq() : aebd.taq() - aebd.tap();
		return System.Math.Abs(span);
	}

	private float GetVerticalUpperSpan()
	{
		// The rest of the range above the crossing point, e.g. range 10 with lower span 3 gives 7.
		return aebd.tan() - GetVerticalLowerSpan();
	}

	private float GetHorizontalLeftSpan()
	{
		// Same measure as GetVerticalLowerSpan, taken along aeaw for the left side.
		float span = aeaw.tau() ? aeaw.tao() - aeaw.taq() : aeaw.taq() - aeaw.tap();
		return System.Math.Abs(span);
	}

	private float GetHorizontalRightSpan()
	{
		return aeaw.tan() - GetHorizontalLeftSpan();
	}

	private bool AreHorizontalLabelsRotated()
	{
		// Labels rotate when the widest label is wider than the room one drawn label gets, i.e.
		// tick spacing times the step between drawn labels, e.g. width 80 > 30 * 2.
		return GetMaxHorizontalLabelWidth() > GetHorizontalLabelSpacing() * GetHorizontalLabelStep();
	}

	private float GetMaxVerticalLabelWidth()
	{
		return GetVerticalLabelsSize().Width;
	}

	private float GetMaxHorizontalLabelWidth()
	{
		return GetHorizontalLabelsSize().Width;
	}

	private float GetHorizontalLabelHeight()
	{
		if (AreHorizontalLabelsRotated())
		{
			// A rotated label's height is its projection after the -45 degree turn, not its raw
			// height.
			return GetRotatedExtent(GetHorizontalLabelsSize());
		}
		return GetHorizontalLabelsSize().Height;
	}

	private float GetVerticalLabelSpacing()
	{
		// Max(count - 1, 1) keeps the divisor at least 1 for zero or one label; e.g. 5 labels over
		// 200 units gives a spacing of 50.
		return aebq() / System.Math.Max(aebd.tal().Length - 1, 1);
	}

	private int GetVerticalLabelStep()
	{
		return ChartMath.afmh(GetVerticalLabelSpacing(), aebd.taf(), aeay);
	}

	private float GetHorizontalLabelSpacing()
	{
		return aebp() / System.Math.Max(aeaw.tal().Length - 1, 1);
	}

	private int GetHorizontalLabelStep()
	{
		return ChartMath.afmh(GetHorizontalLabelSpacing(), aeaw.taf(), aeay);
	}

	/// <summary>
	/// When tak is set, points shift by half a label spacing so they sit between ticks rather than
	/// on them.
	/// </summary>
	private float GetHorizontalCategoryOffset()
	{
		if (!aeaw.tak())
		{
			return 0f;
		}
		return GetHorizontalLabelSpacing() / 2f;
	}

	private float GetVerticalCategoryOffset()
	{
		if (!aebd.tak())
		{
			return 0f;
		}
		return GetVerticalLabelSpacing() / 2f;
	}

	private System.Drawing.SizeF GetHorizontalLabelsSize()
	{
		if (alut.IsEmpty)
		{
			// The result is cached, but a size that measures as empty is measured again on each
			// call.
			alut = MeasureLabels(aeaw.tal(), aeaw);
		}
		return alut;
	}

	private System.Drawing.SizeF GetVerticalLabelsSize()
	{
		if (aluu.IsEmpty)
		{
			aluu = MeasureLabels(aebd.tal(), aebd);
		}
		return aluu;
	}

	public override System.Drawing.PointF GetOriginPoint()
	{
		// The origin is where both axes cross, at each axis's taq value.
		return ToPlanePoint(aeaw.taq(), aebd.taq());
	}

	public override System.Drawing.PointF ValueToPoint(float categoryValue, float seriesValue)
	{
		// aebe decides whether the category value maps to x and the series value to y, or the
		// other way round.
		float x = aebe ? categoryValue : seriesValue;
		float y = aebe ? seriesValue : categoryValue;
		System.Drawing.PointF pointF = ToPlanePoint(x, y);
		// X shifts right and Y shifts up, since screen Y grows downward, by the category offsets.
		return new System.Drawing.PointF(pointF.X + GetHorizontalCategoryOffset(), pointF.Y - GetVerticalCategoryOffset());
	}

	/// <summary>
	/// Turns axis values into plane coordinates: subtract the axis start tap, scale by unit size,
	/// mirror when tau is set, then add the left margin aebl or top margin aebo. Example: tap 0,
	/// unit 20, x 3 gives 60, or 200 - 60 = 140 with a 200-wide plane when tau is set.
	/// </summary>
	private System.Drawing.PointF ToPlanePoint(float x, float y)
	{
		x -= aeaw.tap();
		y -= aebd.tap();
		float left = aeaw.tau() ? aebp() - x * GetHorizontalUnitSize() : x * GetHorizontalUnitSize();
		left += aebl;
		// Vertical values grow upward unless tau is set, so the unmirrored case subtracts from the
		// plane height.
		float top = aebd.tau() ? y * GetVerticalUnitSize() : aebq() - y * GetVerticalUnitSize();
		top += aebo;
		return new System.Drawing.PointF(left, top);
	}

	protected override void DrawHorizontalAxisLines()
	{
		// Gridlines for aeaw run vertically across the whole span of aebd, from tap to tao.
		System.Drawing.PointF start = ToPlanePoint(aeaw.taq(), aebd.tap());
		System.Drawing.PointF end = ToPlanePoint(aeaw.taq(), aebd.tao());
		if (aeaw.szs() != null)
		{
			// Minor lines (szs) are drawn before major lines (szq), so major lines are painted
			// over them.
			DrawGridLines(aeaw, start, end, true, false);
		}
		if (aeaw.szq() != null)
		{
			DrawGridLines(aeaw, start, end, true, true);
		}
	}

	protected override void DrawVerticalAxisLines()
	{
		System.Drawing.PointF start = ToPlanePoint(aeaw.tap(), aebd.taq());
		System.Drawing.PointF end = ToPlanePoint(aeaw.tao(), aebd.taq());
		if (aebd.szs() != null)
		{
			DrawGridLines(aebd, start, end, false, false);
		}
		if (aebd.szq() != null)
		{
			DrawGridLines(aebd, start, end, false, true);
		}
	}

	private void DrawGridLines(ChartAxis axis, System.Drawing.PointF axisStart, System.Drawing.PointF axisEnd, bool alongHorizontalAxis, bool major)
	{
		// Major lines use the tal labels and szq style; minor lines use tam and szs.
		AxisLabel[] labels = major ? axis.tal() : axis.tam();
		AxisLineStyle style = major ? axis.szq() : axis.szs();
		for (int i = 0; i < labels.Length; i++)
		{
			AxisLabel label = labels[i];
			// The label value is passed as both coordinates; only the component matching the line
			// direction is used below.
			System.Drawing.PointF point = ToPlanePoint(label.__n5feceb66ffc86f38d952786c(), label.__n5feceb66ffc86f38d952786c());
			System.Drawing.PointF lineStart = alongHorizontalAxis ? new System.Drawing.PointF(point.X, axisStart.Y) : new System.Drawing.PointF(axisStart.X, point.Y);
			System.Drawing.PointF lineEnd = alongHorizontalAxis ? new System.Drawing.PointF(point.X, axisEnd.Y) : new System.Drawing.PointF(axisEnd.X, point.Y);
			__nd4735e3a265e16eee03f5971(lineStart, lineEnd, style, major);
		}
	}

	protected override void DrawHorizontalTickLabels()
	{
		System.Drawing.PointF start = ToPlanePoint(aeaw.tap(), aebd.taq());
		System.Drawing.PointF end = ToPlanePoint(aeaw.tao(), aebd.taq());
		// The axis line itself is drawn first, along the crossing value of the other axis.
		__nd4735e3a265e16eee03f5971(start, end, aeaw.tab());
		for (int i = 0; i < aeaw.tal().Length; i++)
		{
			AxisLabel label = aeaw.tal()[i];
			System.Drawing.PointF tickPoint = ToPlanePoint(label.__n5feceb66ffc86f38d952786c(), aebd.taq());
			// Tick marks extend aeax away from the plane's side: upward when the axis is at the
			// top, downward otherwise.
			float tickY = aeaw.szd() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top ? tickPoint.Y - aeax : tickPoint.Y + aeax;
			System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickPoint.X, tickY);
			__nd4735e3a265e16eee03f5971(tickEnd, tickPoint, aeaw.tab());
			// Every label gets a tick, but only every step-th label gets text, so crowded labels
			// thin out.
			if (i % GetHorizontalLabelStep() == 0)
			{
				aebr(label, false);
			}
		}
	}

	protected override void DrawVerticalTickLabels()
	{
		System.Drawing.PointF start = ToPlanePoint(aeaw.taq(), aebd.tap());
		System.Drawing.PointF end = ToPlanePoint(aeaw.taq(), aebd.tao());
		__nd4735e3a265e16eee03f5971(start, end, aebd.tab());
		for (int i = 0; i < aebd.tal().Length; i++)
		{
			AxisLabel label = aebd.tal()[i];
			System.Drawing.PointF tickPoint = ToPlanePoint(aeaw.taq(), label.__n5feceb66ffc86f38d952786c());
			// Vertical ticks extend aebf to the left when the axis is at the left, else to the
			// right.
			float tickX = aebd.szd() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left ? tickPoint.X - aebf : tickPoint.X + aebf;
			System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickX, tickPoint.Y);
			__nd4735e3a265e16eee03f5971(tickEnd, tickPoint, aebd.tab());
			if (i % GetVerticalLabelStep() == 0)
			{
				aebr(label, true);
			}
		}
	}

	protected override void DrawAxisTitle(AxisLabel label, bool isVerticalAxis)
	{
		// The anchor lies on the label's value along its own axis and on the other axis's tar
		// value.
		float x = isVerticalAxis ? aeaw.tar() : label.__n5feceb66ffc86f38d952786c();
		float y = isVerticalAxis ? label.__n5feceb66ffc86f38d952786c() : aebd.tar();
		ChartAxis axis = isVerticalAxis ? aebd : aeaw;
		System.Drawing.PointF anchor = ToPlanePoint(x, y);
		MeasuredLabel measured = label.__n5feceb66ffc86f38d952786c(aeay.aecq(), axis.taf(), axis.tab(), aeay);
		float top = anchor.Y;
		float left = anchor.X;
		if (isVerticalAxis)
		{
			// Vertical-axis labels are centred on their value and placed left or right of the
			// anchor, gap aeba, depending on tas.
			top += -GetVerticalCategoryOffset() - measured.ajhd().Height / 2f;
			left += axis.tas() ? -(measured.ajhd().Width + aeba) : aeba;
		}
		else
		{
			// Horizontal-axis labels go below or above the anchor, gap aeaz, by tas; unrotated
			// ones are centred, and rotated ones end or start at the anchor so the turn swings
			// them away from the axis.
			top += axis.tas() ? aeaz : -(measured.ajhd().Height + aeaz);
			if (!AreHorizontalLabelsRotated())
			{
				left += GetHorizontalCategoryOffset() - measured.ajhd().Width / 2f;
			}
			else
			{
				left += axis.tas() ? GetHorizontalCategoryOffset() - measured.ajhd().Width : GetHorizontalCategoryOffset();
			}
		}
		System.Drawing.PointF position = new System.Drawing.PointF(left, top);
		// The label's element is moved to the computed top-left and then wrapped in a frame, so
		// the optional rotation applies to it as a unit.
		measured.ajhc().__nd4735e3a265e16eee03f5971().ahls(position.X, position.Y);
		FrameResult frame = new FrameResult();
		frame.icp((DrawableElement)measured.ajhc());
		// Rotated horizontal titles turn -45 degrees around the corner that touches the axis. That
		// corner is top-right when tas is set and bottom-left otherwise. This matches the overhang
		// worked out in GetLabelOverhang.
		if (!isVerticalAxis && AreHorizontalLabelsRotated())
		{
			float pivotX = axis.tas() ? position.X + measured.ajhd().Width : position.X;
			float pivotY = axis.tas() ? position.Y : position.Y + measured.ajhd().Height;
			frame.affd(new LabelLayout());
			frame.__nd4735e3a265e16eee03f5971().ahls(-45f, new System.Drawing.PointF(pivotX, pivotY));
		}
		// The frame is added to the collection returned by aeay.aecj().
		aeay.aecj().icp((DrawableElement)frame);
	}

	internal float ComputeScaledValue(int count, int gapPercent)
	{
		float spacing = aebe ? GetHorizontalLabelSpacing() : GetVerticalLabelSpacing();
		// Divides one category's spacing among count items plus a gap given in percent; e.g.
		// spacing 60, count 2, gap 150 gives 60 / 3.5 ≈ 17.1.
		return spacing / (count + gapPercent / 100f);
	}

	protected override void LayoutPlane()
	{
		// Order matters: the first step sets the left and right margins, the second sets top and
		// bottom, and AdjustMarginsForAxisSpan then refines values both produced.
		ReserveVerticalLabelSpace();
		ReserveHorizontalLabelSpace();
		AdjustMarginsForAxisSpan();
	}

	private void AdjustMarginsForAxisSpan()
	{
		if (aeaw.tat())
		{
			if (aeaw.tas())
			{
				// When aeaw's crossing lets the label band extend into the plane, the margin on
				// the label side may shrink to fit; the choice between aebj and aebo follows tas.
				aebj = FitMargin(aebj, aebg.Height, GetVerticalLowerSpan(), aebd.tan(), aebc);
			}
			else
			{
				aebo = FitMargin(aebo, aebg.Height, GetVerticalUpperSpan(), aebd.tan(), aebc);
			}
		}
		if (aebd.tat())
		{
			if (aebd.tas())
			{
				aebl = FitMargin(aebl, aebg.Width, GetHorizontalLeftSpan(), aeaw.tan(), GetLabelOverhang(true));
			}
			else
			{
				aebn = FitMargin(aebn, aebg.Width, GetHorizontalRightSpan(), aeaw.tan(), GetLabelOverhang(false));
			}
		}
		// Whatever the fitting did, margins never drop below aebb horizontally and aebc
		// vertically.
		ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		aebl = System.Math.Max(aebl, aebb);
		aebn = System.Math.Max(aebn, aebb);
		aebo = System.Math.Max(aebo, aebc);
		aebj = System.Math.Max(aebj, aebc);
	}

	private static float FitMargin(float margin, float size, float span, float range, float fallback)
	{
		// Compares the margin's share of the plane with the span's share of the range. Margin 80
		// of 200 is 0.4, span 30 of 100 is 0.3; 0.4 > 0.3 gives (1 - 0.3) * 80 = 56. A margin of
		// 20 (0.1) returns the fallback instead.
		float num = margin / size;
		float num2 = span / range;
		if (!(num <= num2))
		{
			return (1f - num2) * margin;
		}
		return fallback;
	}

	private void ReserveHorizontalLabelSpace()
	{
		// With no labels to reserve for (szl or szc set), the top and bottom margins are left as
		// they are.
		if (aeaw.szl() || aeaw.szc())
		{
			return;
		}
		float labelSpace = GetHorizontalLabelHeight() + aeaz;
		// The label band goes on the side chosen by tas; the opposite side gets the minimum aebc.
		aebo = aeaw.tas() ? aebc : labelSpace;
		aebj = aeaw.tas() ? labelSpace : aebc;
	}

	private void ReserveVerticalLabelSpace()
	{
		if (!aebd.szl() && !aebd.szc())
		{
			float labelSpace = GetMaxVerticalLabelWidth() + aeba;
			aebl = aebd.tas() ? labelSpace : aebb;
			aebn = aebd.tas() ? aebb : labelSpace;
		}
		float leftOverhang = GetLabelOverhang(true);
		float rightOverhang = GetLabelOverhang(false);
		// Margins are raised until they cover the overhang of the first and last horizontal
		// labels, with overhang measured again after each pass.
		while (aebl < leftOverhang || aebn < rightOverhang)
		{
			aebl = System.Math.Max(aebl, leftOverhang);
			aebn = System.Math.Max(aebn, rightOverhang);
			leftOverhang = GetLabelOverhang(true);
			rightOverhang = GetLabelOverhang(false);
		}
	}

	private float GetLabelOverhang(bool leftSide)
	{
		if (aeaw.szl() || aeaw.szc())
		{
			return 0f;
		}
		// Which end of the label list lies on the requested side flips when the axis is reversed
		// with tau.
		bool fromStart = leftSide ? !aeaw.tau() : aeaw.tau();
		System.Drawing.SizeF sizeF = MeasureEdgeLabel(fromStart);
		if (!AreHorizontalLabelsRotated())
		{
			// Unrotated edge labels stick out by half their width unless tak already shifts them
			// half a spacing inward.
			if (aeaw.tak())
			{
				return 0f;
			}
			return sizeF.Width / 2f;
		}
		float extent = GetRotatedExtent(sizeF);
		// Rotated labels lean to one side only, chosen by tas, so the other side has no overhang.
		if (aeaw.tas() != leftSide)
		{
			return 0f;
		}
		if (aeaw.tak())
		{
			return extent - GetHorizontalLabelSpacing() / 2f;
		}
		return extent;
	}

	private System.Drawing.SizeF MeasureEdgeLabel(bool fromStart)
	{
		AxisLabel[] labels = aeaw.tal();
		int index = fromStart ? 0 : labels.Length - 1;
		AxisLabel label = labels[index];
		if (fromStart)
		{
			// Starting from the chosen end, labels whose uoy is zero are passed over so the edge
			// measurement uses one that counts.
			while (label.uoy() == 0 && index < labels.Length)
			{
				label = labels[index++];
			}
		}
		else
		{
			while (label.uoy() == 0 && index >= 0)
			{
				label = labels[index--];
			}
		}
		MeasuredLabel measured = label.__n5feceb66ffc86f38d952786c(aeay.aecq(), aeaw.taf(), aeaw.tab(), aeay);
		return measured.ajhd().Size;
	}

	private System.Drawing.SizeF MeasureLabels(AxisLabel[] labels, ChartAxis axis)
	{
		// Returns the largest width and the largest height over all labels, which may come from
		// different labels.
		float num2 = 0f;
		float num3 = 0f;
		for (int num4 = 0; num4 < labels.Length; num4++)
		{
			MeasuredLabel measured = labels[num4].__n5feceb66ffc86f38d952786c(aeay.aecq(), axis.taf(), axis.tab(), aeay);
			num2 = System.Math.Max(num2, measured.ajhd().Width);
			num3 = System.Math.Max(num3, measured.ajhd().Height);
		}
		return new System.Drawing.SizeF(num2, num3);
	}

	private static float GetRotatedExtent(System.Drawing.SizeF size)
	{
		// Bounding extent of a box turned 45 degrees: each side contributes side / sqrt 2, e.g. 10
		// by 4 gives 7.07 + 2.83 ≈ 9.9.
		float widthPart = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
		float heightPart = (float)System.Math.Sqrt(size.Height * size.Height / 2f);
		return widthPart + heightPart;
	}
}
