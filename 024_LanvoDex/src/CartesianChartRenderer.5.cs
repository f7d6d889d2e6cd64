/*
 * Maps axis values to pixel positions on a two-axis plot and draws its axis lines, tick marks,
 * grid lines, tick labels and an axis title block. LayoutChart fills the four margins ugl, ugm,
 * ugn and ugo in a fixed order: secondary labels, primary labels (possibly rotating them), title
 * layout, axis crossing, then minimums. MapToPoint reads those margins and is used by every
 * drawing method, so layout has to run before any drawing. ugr decides which axis the title and
 * series spacing follow, and swaps the argument order in the value-to-point overload.
 */
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;

internal class CartesianChartRenderer : ChartPlaneRenderer
{
	public override PointF GetOrigin()
	{
		// The origin is the rgf value of both axes, the same crossing point the axis lines and
		// labels are anchored to.
		return MapToPoint(ugp.umv().rgf(), ugq.umv().rgf());
	}

	/// <summary>
	/// Swaps the two values when ugr is set, then shifts by half an interval on each axis whose umz
	/// flag is set. Y is reduced because screen Y grows downward.
	/// </summary>
	public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
	{
		float b = (ugr ? second : first);
		float a = ((!ugr) ? second : first);
		PointF pointF = MapToPoint(a, b);
		return new PointF(pointF.X + GetPrimaryCenterOffset(), pointF.Y - GetSecondaryCenterOffset());
	}

	/// <summary>
	/// Each value is made relative to its axis's rgc, scaled by plot length over rga, then offset
	/// by ugl (X) or ugn (Y). Example: rgc 0, rga 10, ugy() 200, ugl 30, value 5, und() false gives
	/// X = 5*20+30 = 130. The primary axis measures from the far end when und() is true; the
	/// secondary axis counts down from the top only when und() is true, otherwise up from the
	/// bottom.
	/// </summary>
	protected PointF MapToPoint(float primaryValue, float secondaryValue)
	{
		primaryValue -= ugp.umv().rgc();
		secondaryValue -= ugq.umv().rgc();
		float num = (ugp.und() ? (ugy() - primaryValue * GetPrimaryScale()) : (primaryValue * GetPrimaryScale()));
		num += ugl;
		float num2 = (ugq.und() ? (secondaryValue * GetSecondaryScale()) : (ugz() - secondaryValue * GetSecondaryScale()));
		num2 += ugn;
		return new PointF(num, num2);
	}

	protected override void DrawBaseLines()
	{
		// Both points share the primary rgf and span the secondary axis from rgc to rgb;
		// DrawGridLines uses only their Y values.
		PointF a = MapToPoint(ugp.umv().rgf(), ugq.umv().rgc());
		PointF b = MapToPoint(ugp.umv().rgf(), ugq.umv().rgb());
		// Minor lines go first, so major lines are drawn over them.
		if (ugp.umi() != null)
		{
			DrawGridLines(ugp, a, b, isPrimary: true, isMajor: false);
		}
		if (ugp.umf() != null)
		{
			DrawGridLines(ugp, a, b, isPrimary: true, isMajor: true);
		}
	}

	protected override void DrawSecondaryLines()
	{
		PointF a = MapToPoint(ugp.umv().rgc(), ugq.umv().rgf());
		PointF b = MapToPoint(ugp.umv().rgb(), ugq.umv().rgf());
		if (ugq.umi() != null)
		{
			DrawGridLines(ugq, a, b, isPrimary: false, isMajor: false);
		}
		if (ugq.umf() != null)
		{
			DrawGridLines(ugq, a, b, isPrimary: false, isMajor: true);
		}
	}

	/// <summary>
	/// isMajor picks both the style (umf or umi) and the tick set (rfy or rfz). Only the coordinate
	/// along the axis comes from the mapped tick; the other comes from start and end, so every line
	/// spans the plot.
	/// </summary>
	protected virtual void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool isPrimary, bool isMajor)
	{
		ChartLabel lineStyle = (isMajor ? axis.umf() : axis.umi());
		AxisTick[] ticks = (isMajor ? axis.umv().rfy() : axis.umv().rfz());
		for (int i = 0; i < ticks.Length; i++)
		{
			AxisTick tick = ticks[i];
			PointF point = MapToPoint(tick.wgs(), tick.wgs());
			PointF from = (isPrimary ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y));
			PointF to = (isPrimary ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y));
			__nd4735e3a265e16eee03f5971(from, to, lineStyle, isMajor);
		}
	}

	/// <summary>
	/// Everything drawn between ahax and ahbh on ugs goes into the returned BandSet, so those two
	/// calls must stay paired around the drawing.
	/// </summary>
	protected override BandSet BuildPrimaryTicks()
	{
		PointF start = MapToPoint(ugp.umv().rgc(), ugq.umv().rgf());
		PointF end = MapToPoint(ugp.umv().rgb(), ugq.umv().rgf());
		BandSet bands = new BandSet();
		ugs.ahax(bands);
		__nd4735e3a265e16eee03f5971(start, end, ugp.umo());
		for (int i = 0; i < ugp.umv().rfy().Length; i++)
		{
			AxisTick tick = ugp.umv().rfy()[i];
			// Ticks that fail this check get neither a mark nor a label.
			if (tick.__nef2d127de37b942baad06145())
			{
				PointF pointF = MapToPoint(tick.wgs(), ugq.umv().rgf());
				if (ugp.umh() != TickMark.None)
				{
					float num = pointF.Y;
					float num2 = pointF.Y;
					// Both ends start on the axis line. Cross extends both ways by uni(); Inside
					// and Outside move one end only, with direction set by Top or Bottom. Example:
					// Outside on Bottom with uni() 5 draws from Y+5 to Y.
					switch (ugp.umh())
					{
					case TickMark.Cross:
						num += ugp.uni();
						num2 -= ugp.uni();
						break;
					case TickMark.Inside:
						num += ((ugp.unb() == AxisPosition.Top) ? ugp.uni() : (0f - ugp.uni()));
						break;
					case TickMark.Outside:
						num += ((ugp.unb() == AxisPosition.Bottom) ? ugp.uni() : (0f - ugp.uni()));
						break;
					}
					// A nonzero umg() draws marks only on every umg()-th tick; zero draws one on
					// each tick.
					if (ugp.umg() != 0)
					{
						if (i % ugp.umg() == 0)
						{
							__nd4735e3a265e16eee03f5971(new PointF(pointF.X, num), new PointF(pointF.X, num2), ugp.umo());
						}
					}
					else
					{
						__nd4735e3a265e16eee03f5971(new PointF(pointF.X, num), new PointF(pointF.X, num2), ugp.umo());
					}
				}
				// Labels are drawn every GetPrimaryLabelStep ticks, and not at all when a title
				// layout exists and ugr is set.
				if ((uhg == null || !ugr) && i % GetPrimaryLabelStep() == 0)
				{
					__n4e07408562bedb8b60ce05c1(tick, false);
				}
			}
		}
		ugs.ahbh();
		return bands;
	}

	/// <summary>
	/// Mirrors BuildPrimaryTicks along X, but with no umg() thinning of marks and no title check on
	/// labels.
	/// </summary>
	protected override BandSet BuildSecondaryTicks()
	{
		PointF start = MapToPoint(ugp.umv().rgf(), ugq.umv().rgc());
		PointF end = MapToPoint(ugp.umv().rgf(), ugq.umv().rgb());
		BandSet bands = new BandSet();
		ugs.ahax(bands);
		__nd4735e3a265e16eee03f5971(start, end, ugq.umo());
		for (int i = 0; i < ugq.umv().rfy().Length; i++)
		{
			AxisTick tick = ugq.umv().rfy()[i];
			if (tick.__nef2d127de37b942baad06145())
			{
				PointF pointF = MapToPoint(ugp.umv().rgf(), tick.wgs());
				if (ugq.umh() != TickMark.None)
				{
					float num = pointF.X;
					float num2 = pointF.X;
					switch (ugq.umh())
					{
					case TickMark.Cross:
						num += ugq.uni();
						num2 -= ugq.uni();
						break;
					case TickMark.Inside:
						num += ((ugq.unb() == AxisPosition.Left) ? ugq.uni() : (0f - ugq.uni()));
						break;
					case TickMark.Outside:
						num += ((ugq.unb() == AxisPosition.Right) ? ugq.uni() : (0f - ugq.uni()));
						break;
					}
					__nd4735e3a265e16eee03f5971(new PointF(num, pointF.Y), new PointF(num2, pointF.Y), ugq.umo());
				}
				if (i % GetSecondaryLabelStep() == 0)
				{
					__n4e07408562bedb8b60ce05c1(tick, true);
				}
			}
		}
		ugs.ahbh();
		return bands;
	}

	/// <summary>
	/// The anchor takes rgg on the other axis. Primary labels wrap at uhd, set by FitPrimaryLabels.
	/// The placed text is added to ugs's current set.
	/// </summary>
	protected override void DrawSeriesLabel(AxisTick tick, bool isSecondary)
	{
		float num2 = (isSecondary ? ugp.umv().rgg() : tick.wgs());
		float num3 = (isSecondary ? tick.wgs() : ugq.umv().rgg());
		ChartAxis axis = (isSecondary ? ugq : ugp);
		PointF pointF = MapToPoint(num2, num3);
		float num = (isSecondary ? GetLabelWrapWidth() : uhd);
		TextElement text = tick.wgs(num, axis.umt(), axis.umo(), ugs);
		PointF p = (isSecondary ? PlaceSecondaryLabel(axis, text, pointF) : PlacePrimaryLabel(axis, text, pointF));
		text.amwk().__nd4735e3a265e16eee03f5971().akwm(p.X, p.Y);
		ugs.ahay().ine((ChartDrawing)text.amwk());
	}

	protected override void DrawLegend()
	{
		if (uhg != null)
		{
			// Title origin follows ugr; the top edge uses ugo when ugu is set and the title height
			// otherwise.
			float x = (ugr ? ugl : 0f);
			float y = (ugr ? ugm : 0f);
			BandSet titles = uhg.oid(x, y);
			float top = (ugu ? (ugt.Height - ugo) : (ugt.Height - uhg.oig()));
			float left = ugl - uhg.oif();
			if (!ugu && !ugr)
			{
				left = 0f;
			}
			titles.aigf(new ShapeStyle());
			titles.__nd4735e3a265e16eee03f5971().akwm(left, top);
			ugs.ahay().ine((ChartDrawing)titles);
		}
	}

	private PointF PlaceSecondaryLabel(ChartAxis axis, TextElement text, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		// Centred vertically on the tick; horizontally set off by unj(), to the left by the full
		// text width when una() is true.
		y += 0f - GetSecondaryCenterOffset() - text.amwl().Height / 2f;
		x += (axis.una() ? (0f - (text.amwl().Width + ugq.unj())) : ugq.unj());
		return new PointF(x, y);
	}

	private PointF PlacePrimaryLabel(ChartAxis axis, TextElement text, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		// Placed below or above by unj(). For angles strictly between 0 and 90 one text edge meets
		// the tick, for angles between 0 and -90 the other edge, otherwise the text is centred.
		// shift adds half the line height times the sine of aokt, which is treated as radians.
		y += (axis.una() ? ugp.unj() : (0f - (text.amwl().Height + ugp.unj())));
		double angle = ugp.umt().aqcz().adeb().aoku();
		double radians = ugp.umt().aqcz().adeb().aokt();
		float lineHeight = ChartMath.ainq(ugp.umt(), ugs, false);
		float shift = (float)(lineHeight / 2f * Math.Sin(radians));
		if (angle > 0.0 && angle < 90.0)
		{
			x += (axis.una() ? (GetPrimaryCenterOffset() + shift) : (GetPrimaryCenterOffset() - text.amwl().Width + shift));
		}
		else if (angle < 0.0 && angle > -90.0)
		{
			x += (axis.una() ? (GetPrimaryCenterOffset() - text.amwl().Width + shift) : (GetPrimaryCenterOffset() + shift));
		}
		else
		{
			x += GetPrimaryCenterOffset() - text.amwl().Width / 2f;
		}
		return new PointF(x, y);
	}

	/// <summary>
	/// Divides the category interval by the series count plus the gap share, minus the overlap
	/// share for each of the seriesCount-1 overlaps. Example: interval 60, 2 series, gap 150,
	/// overlap 0 gives 60/3.5 ≈ 17.1.
	/// </summary>
	internal float ComputeStep(int seriesCount, int gapWidth, int overlap)
	{
		float interval = (ugr ? GetPrimaryInterval() : GetSecondaryInterval());
		return interval / ((float)seriesCount + (float)gapWidth / 100f - (float)overlap / 100f * (float)(seriesCount - 1));
	}

	protected virtual void UpdateHorizontalExtent()
	{
		// Skipped when ugq's umb() or ulp() is set. Otherwise the label width plus gap goes on the
		// side given by una(), and the other side gets uhb().
		if (!ugq.umb() && !ugq.ulp())
		{
			float a = GetSecondaryLabelsWidth() + ugq.unj();
			ugl = (ugq.una() ? a : uhb());
			ugm = (ugq.una() ? uhb() : a);
		}
		EnsureHorizontalMargins();
	}

	protected virtual void UpdateVerticalExtent()
	{
		if (!ugp.umb() && !ugp.ulp())
		{
			// Fitting comes first because it can change uhd and the rotation, which change the
			// measured height.
			FitPrimaryLabels();
			float num = MeasurePrimaryLabels(uhd).Height + ugp.unj();
			ugn = (ugp.una() ? uha() : num);
			ugo = (ugp.una() ? num : uha());
		}
	}

	/// <summary>
	/// For each axis with unc() set, the margin on its label side is recomputed from how the other
	/// axis's range splits at the crossing.
	/// </summary>
	private void ApplyAxisCrossing()
	{
		if (ugp.unc())
		{
			if (ugp.una())
			{
				ugo = FitMargin(ugo, ugt.Height, GetSecondaryLeadingRange(), ugq.umv().rga(), uha());
			}
			else
			{
				ugn = FitMargin(ugn, ugt.Height, GetSecondaryTrailingRange(), ugq.umv().rga(), uha());
			}
		}
		if (ugq.unc())
		{
			if (ugq.una())
			{
				ugl = FitMargin(ugl, ugt.Width, GetPrimaryLeadingRange(), ugp.umv().rga(), GetPrimaryLabelOverhang(true));
			}
			else
			{
				ugm = FitMargin(ugm, ugt.Width, GetPrimaryTrailingRange(), ugp.umv().rga(), GetPrimaryLabelOverhang(false));
			}
		}
	}

	private void EnsureMinimumMargins()
	{
		EnsureHorizontalMargins();
		EnsureVerticalMargins();
	}

	private void EnsureHorizontalMargins()
	{
		ugl = Math.Max(ugl, uhb());
		ugm = Math.Max(ugm, uhb());
	}

	private void EnsureVerticalMargins()
	{
		ugn = Math.Max(ugn, uha());
		ugo = Math.Max(ugo, uha());
	}

	private static float FitMargin(float margin, float size, float offset, float range, float fallback)
	{
		// When the margin's share of size exceeds the offset's share of range, the margin is
		// scaled by 1 - offsetRatio. Example: margin 100 of 400 (0.25) against offset 2 of 10
		// (0.2) gives 80; with offset 5 of 10 the fallback is returned.
		float marginRatio = margin / size;
		float offsetRatio = offset / range;
		if (!(marginRatio <= offsetRatio))
		{
			return (1f - offsetRatio) * margin;
		}
		return fallback;
	}

	/// <summary>
	/// The title step reads ugl and ugm from the extent steps, and minimums run last so no margin
	/// falls below uhb() or uha().
	/// </summary>
	protected override void LayoutChart()
	{
		UpdateHorizontalExtent();
		UpdateVerticalExtent();
		CreateAxisTitles();
		ApplyAxisCrossing();
		EnsureMinimumMargins();
	}

	private void CreateAxisTitles()
	{
		// Without title data, returns and no title layout is created.
		if (uhf.ahce().aqcr() == null)
		{
			return;
		}
		ChartAxis axis = (ugr ? ugp : ugq);
		uhg = new AxisTitleLayout(uhf.ahce(), axis, ugs, ugt, ugu);
		// With ugr, ugl widens to the title width, ugn resets to uha() and ugo becomes the title
		// height; otherwise title height plus gap is added to ugo.
		if (ugr)
		{
			ugl = Math.Max(ugl, uhg.oif());
		}
		float x = (ugr ? ugl : 0f);
		float y = (ugr ? ugm : 0f);
		uhg.oic(x, y);
		if (ugr)
		{
			ugn = uha();
			ugo = uhg.oig();
		}
		else
		{
			ugo += uhg.oig() + ugp.unj();
		}
	}

	/// <summary>
	/// Tries widths in order: full ugy(); if ajga rejects the angle, the smaller of ugy() and
	/// ugz(); then the per-label slot; failing both, reverts to ugy() and rotates -45, and -90 if
	/// the line height still reaches the slot.
	/// </summary>
	private void FitPrimaryLabels()
	{
		uhd = ugy();
		if (!AngleConverter.ajga(ugp.umt().aqcz().adeb().aoku()))
		{
			uhd = Math.Min(ugy(), ugz());
			return;
		}
		float slot = GetLabelSlotWidth();
		SizeF size = MeasurePrimaryLabels(uhd);
		if (size.Width <= slot)
		{
			ReservePrimaryLabelOverhang();
			return;
		}
		uhd = slot;
		SizeF wrapped = MeasurePrimaryLabels(uhd);
		if (wrapped.Width <= slot)
		{
			ReservePrimaryLabelOverhang();
			return;
		}
		uhd = ugy();
		if (ugu)
		{
			float space = (ugp.una() ? (ugs.ahbc().Height - ugt.Bottom) : ugt.Top);
			// sqrt(w*w/2) is w divided by the square root of 2, the height a label of width w
			// needs at 45 degrees; with too little space beside ugt, no rotation is applied.
			float diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
			if (space < diagonal)
			{
				return;
			}
		}
		if (size.Width >= slot)
		{
			ugp.umt().aqcz().addr(new Rotation(AngleUtil.allz(-45.0)));
		}
		// Saved so the -90 case can restore the margins from before overhang was reserved.
		float left = ugl;
		float right = ugm;
		ReservePrimaryLabelOverhang();
		slot = GetLabelSlotWidth();
		float lineHeight = ChartMath.ainq(ugp.umt(), ugs, false);
		if (lineHeight >= slot)
		{
			ugp.umt().aqcz().addr(new Rotation(AngleUtil.allz(-90.0)));
			ugl = left;
			ugm = right;
		}
	}

	private void ReservePrimaryLabelOverhang()
	{
		float left = GetPrimaryLabelOverhang(true);
		float right = GetPrimaryLabelOverhang(false);
		// Overhang depends on the margins through the plot width and interval, so the loop repeats
		// until both margins cover the current overhang.
		while (ugl < left || ugm < right)
		{
			ugl = Math.Max(ugl, left);
			ugm = Math.Max(ugm, right);
			left = GetPrimaryLabelOverhang(true);
			right = GetPrimaryLabelOverhang(false);
		}
	}

	private float GetLabelSlotWidth()
	{
		// Example: rge() 13 with step 3 gives round(13/3) = 4 slots; with step 1 it gives 12.
		int count = ((GetPrimaryLabelStep() > 1) ? ((int)Math.Round((double)ugp.umv().rge() / (double)GetPrimaryLabelStep())) : (ugp.umv().rge() - 1));
		if (ugu)
		{
			return ugt.Width / (float)count;
		}
		return ugy() / (float)count;
	}

	private SizeF MeasurePrimaryLabels(float width)
	{
		float num = 0f;
		float num2 = 0f;
		AxisTick[] ticks = ugp.umv().rfy();
		for (int i = 0; i < ticks.Length; i++)
		{
			TextElement text = ticks[i].wgs(width, ugp.umt(), ugp.umo(), ugs);
			num = Math.Max(text.amwl().Width, num);
			num2 = Math.Max(text.amwl().Height, num2);
		}
		return new SizeF(num, num2);
	}

	private float GetPrimaryLabelOverhang(bool atStart)
	{
		// Hidden axes (umb() or ulp()) overhang nothing. The edge label measured depends on und();
		// rotated labels overhang one side only, chosen by angle sign and una(), and umz()
		// subtracts half an interval.
		if (ugp.umb() || ugp.ulp())
		{
			return 0f;
		}
		SizeF size = MeasureEdgeLabel(atStart ? (!ugp.und()) : ugp.und());
		double angle = ugp.umt().aqcz().adeb().aoku();
		if (angle > 0.0 && angle < 90.0)
		{
			if (atStart == ugp.una())
			{
				return 0f;
			}
			return ugp.umz() ? (size.Width - GetPrimaryInterval() / 2f) : size.Width;
		}
		if (angle < 0.0 && angle > -90.0)
		{
			if (atStart != ugp.una())
			{
				return 0f;
			}
			return ugp.umz() ? (size.Width - GetPrimaryInterval() / 2f) : size.Width;
		}
		return ugp.umz() ? 0f : (size.Width / 2f);
	}

	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		// Walks inward from the first or last tick past ticks whose wgq() is 0.
		AxisTick[] ticks = ugp.umv().rfy();
		int index = (fromStart ? 0 : (ticks.Length - 1));
		AxisTick tick = ticks[index];
		if (fromStart)
		{
			while (tick.wgq() == 0 && index < ticks.Length)
			{
				tick = ticks[index++];
			}
		}
		else
		{
			while (tick.wgq() == 0 && index >= 0)
			{
				tick = ticks[index--];
			}
		}
		return tick.wgs(GetLabelWrapWidth(), ugp.umt(), ugp.umo(), ugs).amwl().Size;
	}

	private SizeF MeasureTickLabels(AxisTick[] ticks, ChartAxis axis)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < ticks.Length; i++)
		{
			TextElement obj = ticks[i].wgs(GetLabelWrapWidth(), axis.umt(), axis.umo(), ugs);
			num = Math.Max(num, obj.amwl().Width);
			num2 = Math.Max(num2, obj.amwl().Height);
		}
		return new SizeF(num, num2);
	}

	public override DmlChartPlaneType __n0e17daca5f3e175f448bacac()
	{
		return DmlChartPlaneType.Cartesian;
	}

	private float GetLabelWrapWidth()
	{
		// Without ugu, wraps at ahbf(); otherwise at the space beside ugt on the secondary label
		// side.
		if (!ugu)
		{
			return ugs.ahbf();
		}
		if (ugq.una())
		{
			return ugt.Left + uhb();
		}
		SizeF sizeF = ugs.ahbc();
		return sizeF.Width - ugt.Right;
	}

	private float GetSecondaryScale()
	{
		return ugz() / ugq.umv().rga();
	}

	private float GetPrimaryScale()
	{
		return ugy() / ugp.umv().rga();
	}

	private float GetSecondaryLeadingRange()
	{
		return Math.Abs(ugq.und() ? (ugq.umv().rgb() - ugq.umv().rgf()) : (ugq.umv().rgf() - ugq.umv().rgc()));
	}

	private float GetSecondaryTrailingRange()
	{
		return ugq.umv().rga() - GetSecondaryLeadingRange();
	}

	private float GetPrimaryLeadingRange()
	{
		return Math.Abs(ugp.und() ? (ugp.umv().rgb() - ugp.umv().rgf()) : (ugp.umv().rgf() - ugp.umv().rgc()));
	}

	private float GetPrimaryTrailingRange()
	{
		return ugp.umv().rga() - GetPrimaryLeadingRange();
	}

	private float GetSecondaryLabelsWidth()
	{
		return GetSecondaryLabelsSize().Width;
	}

	private float GetSecondaryInterval()
	{
		// Example: 5 ticks over 200 pixels give 50.
		return ugz() / (float)(ugq.umv().rfy().Length - 1);
	}

	private float GetSecondaryCategoryInterval()
	{
		return ugz() / (float)(ugq.umv().rge() - 1);
	}

	private int GetSecondaryLabelStep()
	{
		return ChartMath.ainq(GetSecondaryCategoryInterval(), ugq.umt(), ugs);
	}

	protected float GetPrimaryInterval()
	{
		return ugy() / (float)(ugp.umv().rfy().Length - 1);
	}

	private float GetPrimaryCategoryInterval()
	{
		return ugy() / (float)(ugp.umv().rge() - 1);
	}

	private int GetPrimaryLabelStep()
	{
		// A positive ums() fixes the step; otherwise ChartMath picks it from the category interval
		// and text style.
		if (ugp.ums() <= 0)
		{
			return ChartMath.ainq(GetPrimaryCategoryInterval(), ugp.umt(), ugs);
		}
		return ugp.ums();
	}

	private float GetPrimaryCenterOffset()
	{
		if (!ugp.umz())
		{
			return 0f;
		}
		return GetPrimaryInterval() / 2f;
	}

	private float GetSecondaryCenterOffset()
	{
		if (!ugq.umz())
		{
			return 0f;
		}
		return GetSecondaryInterval() / 2f;
	}

	private SizeF GetSecondaryLabelsSize()
	{
		// Secondary labels are measured once, while uhc is still empty, then reused.
		if (uhc.IsEmpty)
		{
			uhc = MeasureTickLabels(ugq.umv().rfy(), ugq);
		}
		return uhc;
	}
}
