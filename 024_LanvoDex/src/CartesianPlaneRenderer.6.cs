/*
 * Lays out and draws a rectangular two-axis chart plane, with fta as the primary (horizontal) axis
 * and fth as the secondary (vertical) axis. MapToPoint turns a pair of axis values into a pixel
 * point by scaling against ftt() and ftu() and shifting by the offsets ftp and fts. The gridline,
 * tick, label and origin methods all place their output through MapToPoint. The parameterless
 * margin method fits the secondary labels, then the primary labels, then adjusts for where the
 * axes cross, and writes ftp, ftr, fts and ftn; points mapped before it runs use the earlier
 * offsets. Label sizes are measured lazily and cached, and whether primary labels are rotated
 * feeds into margins, overhang and label placement.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlaneRenderer : ChartPlaneRendererBase
{
	#region Constructors and Destructors

	internal CartesianPlaneRenderer(
		ChartAxis primaryAxis,
		ChartAxis secondaryAxis,
		RenderContext context,
		RectangleF bounds,
		bool isHorizontal)
		: base(primaryAxis, secondaryAxis, context, bounds)
	{
		// SizeF.Empty marks each cache as not yet measured; GetPrimaryLabelSize and
		// GetSecondaryLabelSize fill them on first use.
		this.primarySizeCache = SizeF.Empty;
		this.secondarySizeCache = SizeF.Empty;

		this.__n19581e27de7ced00ff1ce50b(isHorizontal);
	}

	#endregion

	#region Methods and Operators

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	private float GetSecondaryUnitSize()
	{
		// Gives pixels per axis unit, e.g. an ftu() of 200 over an fth.Length() of 50 gives 4.
		return ftu() / fth.Length();
	}

	private float GetPrimaryUnitSize()
	{
		return ftt() / fta.Length();
	}

	private float GetSecondaryCrossDistance()
	{
		// Measures from whichever end the axis starts at. With min 0, max 100 and cross 25, this
		// is 25 normally and 75 when reversed.
		float distance;

		if (!fth.IsReversedOrientation())
		{
			distance = fth.CrossPosition() - fth.MinValue();
		}
		else
		{
			distance = fth.MaxValue() - fth.CrossPosition();
		}

		return Math.Abs(distance);
	}

	private float GetSecondaryRemainingLength()
	{
		// The part of the axis beyond the crossing point, e.g. 100 - 25 = 75.
		return fth.Length() - GetSecondaryCrossDistance();
	}

	private float GetPrimaryCrossDistance()
	{
		float distance;

		if (!fta.IsReversedOrientation())
		{
			distance = fta.CrossPosition() - fta.MinValue();
		}
		else
		{
			distance = fta.MaxValue() - fta.CrossPosition();
		}

		return Math.Abs(distance);
	}

	private float GetPrimaryRemainingLength()
	{
		return fta.Length() - GetPrimaryCrossDistance();
	}

	private bool ArePrimaryLabelsRotated()
	{
		// Rotation is chosen when the widest label does not fit in the span given to one label. A
		// 60-wide label with spacing 40 and interval 1 rotates, because 60 > 40.
		return GetPrimaryLabelWidth() > GetPrimaryTickSpacing() * GetPrimaryLabelInterval();
	}

	private float GetSecondaryLabelWidth()
	{
		return GetSecondaryLabelSize().Width;
	}

	private float GetPrimaryLabelWidth()
	{
		return GetPrimaryLabelSize().Width;
	}

	private float GetPrimaryLabelHeight()
	{
		if (ArePrimaryLabelsRotated())
		{
			// A rotated label's vertical room is the height of its 45-degree bounding box, not its
			// plain height.
			return GetRotatedExtent(GetPrimaryLabelSize());
		}

		return GetPrimaryLabelSize().Height;
	}

	private float GetSecondaryTickSpacing()
	{
		// Spacing between adjacent sorted ticks along the full plot length. Fewer than two keep the
		// divisor at one.
		return ftu() / Math.Max(fth.SortedTicks().Length - 1, 1);
	}

	private int GetSecondaryLabelInterval()
	{
		// The result is used as the step between labelled ticks in DrawSecondaryTicks.
		return TextMeasurer.CountLines(GetSecondaryTickSpacing(), fth.TextProperties(), ftc);
	}

	private float GetPrimaryTickSpacing()
	{
		// For example, an ftt() of 300 with four ticks gives 300 / 3 = 100.
		return ftt() / Math.Max(fta.SortedTicks().Length - 1, 1);
	}

	private int GetPrimaryLabelInterval()
	{
		return TextMeasurer.CountLines(GetPrimaryTickSpacing(), fta.TextProperties(), ftc);
	}

	private float GetPrimaryCategoryOffset()
	{
		if (!fta.IsDateOrCategory())
		{
			return 0f;
		}

		// Date and category values are shifted by half a slot, so they sit in the middle between
		// ticks rather than on them.
		return GetPrimaryTickSpacing() / 2f;
	}

	private float GetSecondaryCategoryOffset()
	{
		if (!fth.IsDateOrCategory())
		{
			return 0f;
		}

		return GetSecondaryTickSpacing() / 2f;
	}

	private SizeF GetPrimaryLabelSize()
	{
		// A measured size of zero by zero also counts as empty, so an axis with no ticks is
		// measured again on each call.
		if (primarySizeCache.IsEmpty)
		{
			primarySizeCache = this.MeasureLabels(fta.SortedTicks(), fta);
		}

		return primarySizeCache;
	}

	private SizeF GetSecondaryLabelSize()
	{
		if (secondarySizeCache.IsEmpty)
		{
			secondarySizeCache = this.MeasureLabels(fth.SortedTicks(), fth);
		}

		return secondarySizeCache;
	}

	public override PointF GetOrigin()
	{
		// The origin is where the two axes cross.
		return this.MapToPoint(fta.CrossPosition(), fth.CrossPosition());
	}

	public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
	{
		// fti decides which argument belongs to which axis. When it is false, the two values are
		// swapped before mapping.
		float primaryValue = fti ? first : second;
		float secondaryValue = fti ? second : first;

		PointF point = this.MapToPoint(primaryValue, secondaryValue);

		// The secondary offset is subtracted because screen Y grows downward, so the point moves
		// up into its category slot.
		return new PointF(point.X + GetPrimaryCategoryOffset(), point.Y - GetSecondaryCategoryOffset());
	}

	private PointF MapToPoint(float primaryValue, float secondaryValue)
	{
		// Values become distances from each axis minimum before scaling.
		primaryValue -= fta.MinValue();
		secondaryValue -= fth.MinValue();

		float x;
		if (fta.IsReversedOrientation())
		{
			// For a reversed axis, x is measured back from the far edge. With ftt() 300, unit size
			// 3 and distance 25, x is 225 instead of 75.
			x = ftt() - primaryValue * GetPrimaryUnitSize();
		}
		else
		{
			x = primaryValue * GetPrimaryUnitSize();
		}

		x += ftp;

		float y;
		if (fth.IsReversedOrientation())
		{
			y = secondaryValue * GetSecondaryUnitSize();
		}
		else
		{
			// Screen Y grows downward, so an axis that is not reversed is flipped to put larger
			// values higher.
			y = ftu() - secondaryValue * GetSecondaryUnitSize();
		}

		y += fts;

		return new PointF(x, y);
	}

	protected override void DrawPrimaryAxisLines()
	{
		PointF start = this.MapToPoint(fta.CrossPosition(), fth.MinValue());
		PointF end = this.MapToPoint(fta.CrossPosition(), fth.MaxValue());

		// Minor gridlines are drawn before major ones, so major lines are painted over them.
		if (fta.MinorGridlines() != null)
		{
			this.DrawGridlines(fta, start, end, true, false);
		}

		if (fta.MajorGridlines() != null)
		{
			this.DrawGridlines(fta, start, end, true, true);
		}
	}

	protected override void DrawSecondaryAxisLines()
	{
		PointF start = this.MapToPoint(fta.MinValue(), fth.CrossPosition());
		PointF end = this.MapToPoint(fta.MaxValue(), fth.CrossPosition());

		if (fth.MinorGridlines() != null)
		{
			this.DrawGridlines(fth, start, end, false, false);
		}

		if (fth.MajorGridlines() != null)
		{
			this.DrawGridlines(fth, start, end, false, true);
		}
	}

	private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool isPrimary, bool isMajor)
	{
		AxisTick[] ticks = isMajor ? axis.SortedTicks() : axis.MajorTicks();
		AxisLine line = isMajor ? axis.MajorGridlines() : axis.MinorGridlines();

		for (int index = 0; index < ticks.Length; index++)
		{
			AxisTick tick = ticks[index];
			// The tick value is passed for both coordinates. Only the X (primary) or the Y
			// (secondary) of the result is used below.
			PointF point = this.MapToPoint(tick.__n6b86b273ff34fce19d6b804e(), tick.__n6b86b273ff34fce19d6b804e());

			// Primary gridlines are vertical at the tick's X and span start.Y to end.Y. Secondary
			// gridlines are horizontal at the tick's Y.
			PointF from = isPrimary ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF to = isPrimary ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);

			__nd4735e3a265e16eee03f5971(from, to, line, isMajor);
		}
	}

	protected override void DrawPrimaryTicks()
	{
		PointF start = this.MapToPoint(fta.MinValue(), fth.CrossPosition());
		PointF end = this.MapToPoint(fta.MaxValue(), fth.CrossPosition());
		__nd4735e3a265e16eee03f5971(start, end, fta.ShapeProperties());

		for (int index = 0; index < fta.SortedTicks().Length; index++)
		{
			AxisTick tick = fta.SortedTicks()[index];
			PointF point = this.MapToPoint(tick.__n6b86b273ff34fce19d6b804e(), fth.CrossPosition());

			float y;
			// Tick marks of length ftb point up for a top axis and down otherwise.
			if (fta.Position() == AxisPosition.Top)
			{
				y = point.Y - ftb;
			}
			else
			{
				y = point.Y + ftb;
			}

			PointF tickEnd = new PointF(point.X, y);
			__nd4735e3a265e16eee03f5971(tickEnd, point, fta.ShapeProperties());

			// Only every interval-th tick, starting with the first, gets a label.
			if (index % GetPrimaryLabelInterval() == 0)
			{
				ftv(tick, false);
			}
		}
	}

	protected override void DrawSecondaryTicks()
	{
		PointF start = this.MapToPoint(fta.CrossPosition(), fth.MinValue());
		PointF end = this.MapToPoint(fta.CrossPosition(), fth.MaxValue());
		__nd4735e3a265e16eee03f5971(start, end, fth.ShapeProperties());

		for (int index = 0; index < fth.SortedTicks().Length; index++)
		{
			AxisTick tick = fth.SortedTicks()[index];
			PointF point = this.MapToPoint(fta.CrossPosition(), tick.__n6b86b273ff34fce19d6b804e());

			float x;
			// Tick marks of length ftj point left for a left axis and right otherwise.
			if (fth.Position() == AxisPosition.Left)
			{
				x = point.X - ftj;
			}
			else
			{
				x = point.X + ftj;
			}

			PointF tickEnd = new PointF(x, point.Y);
			__nd4735e3a265e16eee03f5971(tickEnd, point, fth.ShapeProperties());

			if (index % GetSecondaryLabelInterval() == 0)
			{
				ftv(tick, true);
			}
		}
	}

	protected override void DrawAxisLabel(AxisTick tick, bool isSecondary)
	{
		// A label sits at its tick's value along its own axis and at the other axis's
		// LabelPosition() across it.
		float primaryValue = isSecondary ? fta.LabelPosition() : tick.__n6b86b273ff34fce19d6b804e();
		float secondaryValue = isSecondary ? tick.__n6b86b273ff34fce19d6b804e() : fth.LabelPosition();
		ChartAxis axis = isSecondary ? fth : fta;

		PointF anchor = this.MapToPoint(primaryValue, secondaryValue);
		LabelLayout label = tick.__n5feceb66ffc86f38d952786c(ftc.mtl(), axis.TextProperties(), axis.ShapeProperties(), ftc);

		float top = anchor.Y;
		float left = anchor.X;

		if (isSecondary)
		{
			// Secondary labels are centred vertically on the tick, raised by the category offset.
			top += -GetSecondaryCategoryOffset() - label.dot().Height / 2f;

			if (!axis.IsLabelOutside())
			{
				left += fte;
			}
			else
			{
				// Outside secondary labels end fte short of the anchor on its left. Inside ones
				// start fte to its right.
				left += -(label.dot().Width + fte);
			}
		}
		else
		{
			if (!axis.IsLabelOutside())
			{
				// Inside primary labels sit fully above the anchor with a gap of ftd. Outside ones
				// start ftd below it.
				top += -(label.dot().Height + ftd);
			}
			else
			{
				top += ftd;
			}

			if (!ArePrimaryLabelsRotated())
			{
				// Unrotated labels are centred on the tick. Rotated labels start at the tick when
				// inside and end at it when outside, so the pivot below is on the tick.
				left += GetPrimaryCategoryOffset() - label.dot().Width / 2f;
			}
			else if (!axis.IsLabelOutside())
			{
				left += GetPrimaryCategoryOffset();
			}
			else
			{
				left += GetPrimaryCategoryOffset() - label.dot().Width;
			}
		}

		PointF position = new PointF(left, top);
		label.dos().__nd4735e3a265e16eee03f5971().ykp(position.X, position.Y);

		DefaultSeriesLayout group = new DefaultSeriesLayout();
		group.__nd6d824abba4afde81129c71d(label.dos());

		// Rotated labels turn by -45 degrees around the corner nearest the axis line: the
		// top-right corner for outside labels, the bottom-left corner otherwise.
		if (!isSecondary && ArePrimaryLabelsRotated())
		{
			float pivotX = axis.IsLabelOutside() ? position.X + label.dot().Width : position.X;
			float pivotY = axis.IsLabelOutside() ? position.Y : position.Y + label.dot().Height;

			group.dhh(new TransformMatrix());
			group.__nd4735e3a265e16eee03f5971().ykp(-45f, new PointF(pivotX, pivotY));
		}

		ftc.mte().__nd6d824abba4afde81129c71d(group);
	}

	internal float ComputeScale(int whole, int percent)
	{
		float spacing = fti ? GetPrimaryTickSpacing() : GetSecondaryTickSpacing();

		// Divides one tick spacing by a whole-plus-percent factor, e.g. spacing 100 with whole 1
		// and percent 50 gives 100 / 1.5 ≈ 66.7.
		return spacing / (whole + percent / 100f);
	}

	protected override void __n4e07408562bedb8b60ce05c1()
	{
		FitSecondaryLabelMargins();
		FitPrimaryLabelMargins();
		// The crossing adjustment must run last, because it rewrites the margins the two fit steps
		// set.
		AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		if (fta.IsLabelNextTo())
		{
			if (fta.IsLabelOutside())
			{
				// Applies only to labels placed next to the axis line. Where the axis crosses
				// inside the plot, part of the reserved label margin may already lie within the
				// plot.
				ftn = ComputeCrossMargin(ftn, ftk.Height, GetSecondaryCrossDistance(), fth.Length(), ftg);
			}
			else
			{
				fts = ComputeCrossMargin(fts, ftk.Height, GetSecondaryRemainingLength(), fth.Length(), ftg);
			}
		}

		if (fth.IsLabelNextTo())
		{
			if (fth.IsLabelOutside())
			{
				ftp = ComputeCrossMargin(ftp, ftk.Width, GetPrimaryCrossDistance(), fta.Length(), GetLabelOverhang(true));
			}
			else
			{
				ftr = ComputeCrossMargin(ftr, ftk.Width, GetPrimaryRemainingLength(), fta.Length(), GetLabelOverhang(false));
			}
		}

		EnsureMinimumMargins();
	}

	private void EnsureMinimumMargins()
	{
		ftp = Math.Max(ftp, ftf);
		ftr = Math.Max(ftr, ftf);
		fts = Math.Max(fts, ftg);
		ftn = Math.Max(ftn, ftg);
	}

	private static float ComputeCrossMargin(float margin, float extent, float distance, float length, float minimum)
	{
		// Compares the margin's share of the extent with the crossing point's share of the axis.
		// For example, margin 40 of 400 is 0.1. A distance of 25 of 100 is 0.25, so the minimum is
		// returned. A distance of 5 of 100 is 0.05, so the result is 0.95 × 40 = 38.
		float marginRatio = margin / extent;
		float distanceRatio = distance / length;

		if (marginRatio <= distanceRatio)
		{
			return minimum;
		}

		return (1f - distanceRatio) * margin;
	}

	private void FitPrimaryLabelMargins()
	{
		if (fta.IsDeleted() || fta.HasNoLabels())
		{
			return;
		}

		float extent = GetPrimaryLabelHeight() + ftd;

		// Outside primary labels take ftn and inside ones take fts. The other side keeps the
		// minimum ftg.
		fts = fta.IsLabelOutside() ? ftg : extent;
		ftn = fta.IsLabelOutside() ? extent : ftg;
	}

	private void FitSecondaryLabelMargins()
	{
		if (!fth.IsDeleted() && !fth.HasNoLabels())
		{
			float extent = GetSecondaryLabelWidth() + fte;

			// Outside secondary labels take ftp and inside ones take ftr. The other side keeps the
			// minimum ftf.
			ftp = fth.IsLabelOutside() ? extent : ftf;
			ftr = fth.IsLabelOutside() ? ftf : extent;
		}

		float leftOverhang = GetLabelOverhang(true);
		float rightOverhang = GetLabelOverhang(false);

		// Widens ftp and ftr until they also hold the first and last primary labels. The overhangs
		// are measured again after each widening, and the loop repeats while either margin is
		// still short.
		while (ftp < leftOverhang || ftr < rightOverhang)
		{
			ftp = Math.Max(ftp, leftOverhang);
			ftr = Math.Max(ftr, rightOverhang);

			leftOverhang = GetLabelOverhang(true);
			rightOverhang = GetLabelOverhang(false);
		}
	}

	private float GetLabelOverhang(bool atStart)
	{
		if (fta.IsDeleted() || fta.HasNoLabels())
		{
			return 0f;
		}

		// The left end shows the first tick unless the axis is reversed.
		bool fromFirst = atStart ? !fta.IsReversedOrientation() : fta.IsReversedOrientation();
		SizeF size = this.GetEdgeLabelSize(fromFirst);

		if (!ArePrimaryLabelsRotated())
		{
			if (fta.IsDateOrCategory())
			{
				return 0f;
			}

			// Unrotated category labels stay inside their slot. Value labels are centred on the
			// edge tick, so half their width sticks out.
			return size.Width / 2f;
		}

		float extent = GetRotatedExtent(size);

		// Rotated labels lean to one side only, toward the start when outside and toward the end
		// when inside. The other edge gets no overhang.
		if (fta.IsLabelOutside() != atStart)
		{
			return 0f;
		}

		if (fta.IsDateOrCategory())
		{
			// The half-slot category shift gives some room back, e.g. an extent of 50 with spacing
			// 40 overhangs by 30.
			return extent - GetPrimaryTickSpacing() / 2f;
		}

		return extent;
	}

	private SizeF GetEdgeLabelSize(bool fromFirst)
	{
		AxisTick[] ticks = fta.SortedTicks();
		int index = fromFirst ? 0 : ticks.Length - 1;
		AxisTick tick = ticks[index];

		if (fromFirst)
		{
			// Walks inward past edge ticks whose fxf() is zero to reach the label that is actually
			// shown.
			while (tick.fxf() == 0 && index < ticks.Length)
			{
				tick = ticks[index++];
			}
		}
		else
		{
			while (tick.fxf() == 0 && index >= 0)
			{
				tick = ticks[index--];
			}
		}

		LabelLayout label = tick.__n5feceb66ffc86f38d952786c(ftc.mtl(), fta.TextProperties(), fta.ShapeProperties(), ftc);

		return label.dot().Size;
	}

	private SizeF MeasureLabels(AxisTick[] ticks, ChartAxis axis)
	{
		float maxWidth = 0f;
		float maxHeight = 0f;

		for (int i = 0; i < ticks.Length; i++)
		{
			LabelLayout label = ticks[i].__n5feceb66ffc86f38d952786c(ftc.mtl(), axis.TextProperties(), axis.ShapeProperties(), ftc);
			// Width and height are maximised separately, so they may come from different labels.
			maxWidth = Math.Max(maxWidth, label.dot().Width);
			maxHeight = Math.Max(maxHeight, label.dot().Height);
		}

		return new SizeF(maxWidth, maxHeight);
	}

	private static float GetRotatedExtent(SizeF size)
	{
		// At 45 degrees, each side projects by its length over √2. A 60 × 20 label spans about
		// 42.4 + 14.1 = 56.6.
		float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);

		return widthPart + heightPart;
	}

	#endregion
}
