/*
 * Maps pairs of values on the axes kbc and kbj to points inside a rectangular plot area, and draws
 * gridlines, tick marks and category labels at those points. The label sizes of both axes are
 * measured the first time they are read and then kept in two fields. LayoutPlane sets the margins
 * kbp, kbr, kbs and kbo in a fixed order, and MapToPlot adds kbp and kbs to every point, so points
 * mapped before layout use the older margins. TransformPoint picks which of x and y goes to kbc
 * from kbk, then adds a half-step offset.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartPlaneLayout : spr᪽
{
	private SizeF firstAxisLabelSize;

	private SizeF secondAxisLabelSize;

	internal ChartPlaneLayout(ChartAxis firstAxis, ChartAxis secondAxis, ChartData data, RectangleF bounds, bool layoutOption) : base(firstAxis, secondAxis, data, bounds)
	{
		// An empty size means "not measured yet". A measurement that comes out as zero by zero
		// stays empty and is taken again on every read.
		firstAxisLabelSize = SizeF.Empty;
		secondAxisLabelSize = SizeF.Empty;
		ᜂ(layoutOption);
	}

	#region Property Getters

	[System.Runtime.CompilerServices.SpecialName]
	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float SecondAxisScale()
	{
		// Pixels per value unit, found by dividing ᜤ() by kbj.gfp(); for example, 300 / 60 gives
		// 5.
		return ᜤ() / kbj.gfp();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float FirstAxisScale()
	{
		return ᜢ() / kbc.gfp();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float SecondAxisCrossDistance()
	{
		float distance;
		// The distance from the crossing value ᜆ() is measured from gfq() when gfs() is true and
		// from ᜋ() otherwise. Math.Abs keeps it non-negative; for example, ᜋ 0 and ᜆ 20 give 20.
		if (kbj.gfs())
		{
			distance = kbj.gfq() - kbj.ᜆ();
		}
		else
		{
			distance = kbj.ᜆ() - kbj.ᜋ();
		}
		return Math.Abs(distance);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float SecondAxisRemainingDistance()
	{
		// The part of the gfp() range on the far side of the crossing; for example, a range of 100
		// with a crossing distance of 20 leaves 80.
		return kbj.gfp() - SecondAxisCrossDistance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float FirstAxisCrossDistance()
	{
		float distance;
		if (kbc.gfs())
		{
			distance = kbc.gfq() - kbc.ᜆ();
		}
		else
		{
			distance = kbc.ᜆ() - kbc.ᜋ();
		}
		return Math.Abs(distance);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float FirstAxisRemainingDistance()
	{
		return kbc.gfp() - FirstAxisCrossDistance();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool FirstAxisLabelsRotated()
	{
		// Labels are turned when the widest label is wider than the room for one shown label,
		// which is the spacing times the interval. For example, a width of 60 against 25 × 2 = 50
		// turns them.
		return FirstAxisLabelWidth() > FirstAxisItemSpacing() * FirstAxisLabelInterval();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float SecondAxisLabelWidth()
	{
		return SecondAxisLabelSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float FirstAxisLabelWidth()
	{
		return FirstAxisLabelSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float FirstAxisLabelHeight()
	{
		if (FirstAxisLabelsRotated())
		{
			// Turned labels take up their extent at 45 degrees instead of their plain height.
			return RotatedExtent(FirstAxisLabelSize());
		}
		return FirstAxisLabelSize().Height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float SecondAxisItemSpacing()
	{
		// With n items there are n - 1 gaps; for example, 5 items over 200 pixels are 50 apart.
		return ᜤ() / (kbj.gfo().Length - 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int SecondAxisLabelInterval()
	{
		// The result is used as a modulus in DrawSecondCategoryTicks, so it must not be zero.
		return ChartMath.ᜀ(SecondAxisItemSpacing(), kbj.gfm(), kbe);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float FirstAxisItemSpacing()
	{
		return ᜢ() / (kbc.gfo().Length - 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int FirstAxisLabelInterval()
	{
		return ChartMath.ᜀ(FirstAxisItemSpacing(), kbc.gfm(), kbe);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float FirstAxisHalfStep()
	{
		// When ᜪ() is true, points move half a spacing so they sit in the middle of a slot rather
		// than on the tick; otherwise the offset is zero.
		if (kbc.ᜪ())
		{
			return FirstAxisItemSpacing() / 2f;
		}
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float SecondAxisHalfStep()
	{
		if (kbj.ᜪ())
		{
			return SecondAxisItemSpacing() / 2f;
		}
		return 0f;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private SizeF FirstAxisLabelSize()
	{
		// The labels are measured once and the result is reused by the width, height, rotation and
		// overhang calculations.
		if (firstAxisLabelSize.IsEmpty)
		{
			firstAxisLabelSize = MeasureLabels(kbc.gfo(), kbc);
		}
		return firstAxisLabelSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private SizeF SecondAxisLabelSize()
	{
		if (secondAxisLabelSize.IsEmpty)
		{
			secondAxisLabelSize = MeasureLabels(kbj.gfo(), kbj);
		}
		return secondAxisLabelSize;
	}

	#endregion

	#region Public Methods

	public override PointF OriginPoint()
	{
		return MapToPlot(kbc.ᜆ(), kbj.ᜆ());
	}

	public override PointF TransformPoint(float x, float y)
	{
		float firstValue;
		// kbk decides whether x feeds kbc and y feeds kbj, or the other way round.
		if (kbk)
		{
			firstValue = x;
		}
		else
		{
			firstValue = y;
		}
		float secondValue;
		if (kbk)
		{
			secondValue = y;
		}
		else
		{
			secondValue = x;
		}
		PointF point = MapToPlot(firstValue, secondValue);
		// X moves right and Y moves up by the half steps, because screen Y grows downward.
		return new PointF(point.X + FirstAxisHalfStep(), point.Y - SecondAxisHalfStep());
	}

	#endregion

	#region Non-Public Methods

	private PointF MapToPlot(float firstValue, float secondValue)
	{
		// Values are shifted so that each axis's ᜋ() maps to the start of the plot.
		firstValue -= kbc.ᜋ();
		secondValue -= kbj.ᜋ();
		float x;
		// When gfs() is true, the horizontal direction is reversed and measured back from ᜢ(). For
		// example, with ᜢ 400, value 10 and scale 4, x is 360 instead of 40.
		if (kbc.gfs())
		{
			x = ᜢ() - firstValue * FirstAxisScale();
		}
		else
		{
			x = firstValue * FirstAxisScale();
		}
		x += kbp;
		float y;
		// By default, larger values are placed higher by subtracting from ᜤ(); gfs() flips this so
		// they grow downward.
		if (kbj.gfs())
		{
			y = secondValue * SecondAxisScale();
		}
		else
		{
			y = ᜤ() - secondValue * SecondAxisScale();
		}
		y += kbs;
		return new PointF(x, y);
	}

	protected override void DrawFirstAxisLabels()
	{
		// Only the Y values of start and end are used for these vertical lines, so they span kbj
		// from ᜋ() to gfq().
		PointF start = MapToPlot(kbc.ᜆ(), kbj.ᜋ());
		PointF end = MapToPlot(kbc.ᜆ(), kbj.gfq());
		// Minor lines are drawn before major lines, so major lines paint over them.
		if (kbc.ᜩ() != null)
		{
			DrawGridLines(kbc, start, end, true, false);
		}
		if (kbc.gfh() != null)
		{
			DrawGridLines(kbc, start, end, true, true);
		}
	}

	protected override void DrawSecondAxisLabels()
	{
		PointF start = MapToPlot(kbc.ᜋ(), kbj.ᜆ());
		PointF end = MapToPlot(kbc.gfq(), kbj.ᜆ());
		if (kbj.ᜩ() != null)
		{
			DrawGridLines(kbj, start, end, false, false);
		}
		if (kbj.gfh() != null)
		{
			DrawGridLines(kbj, start, end, false, true);
		}
	}

	private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool acrossFirstAxis, bool major)
	{
		ChartDataItem[] items;
		if (major)
		{
			items = axis.gfo();
		}
		else
		{
			items = axis.ᜥ();
		}
		spr᳹ lineFormat;
		if (major)
		{
			lineFormat = axis.gfh();
		}
		else
		{
			lineFormat = axis.ᜩ();
		}
		for (int index = 0; index < items.Length; index++)
		{
			ChartDataItem item = items[index];
			// The item value is passed as both coordinates. Only the coordinate across the chosen
			// axis is kept, and the other comes from start or end.
			PointF point = MapToPlot(item.ᜀ(), item.ᜀ());
			PointF lineStart;
			PointF lineEnd;
			if (acrossFirstAxis)
			{
				lineStart = new PointF(point.X, start.Y);
				lineEnd = new PointF(point.X, end.Y);
			}
			else
			{
				lineStart = new PointF(start.X, point.Y);
				lineEnd = new PointF(end.X, point.Y);
			}
			this.ᜀ(lineStart, lineEnd, lineFormat, major);
		}
	}

	protected override void DrawFirstCategoryTicks()
	{
		PointF left = MapToPlot(kbc.ᜋ(), kbj.ᜆ());
		PointF right = MapToPlot(kbc.gfq(), kbj.ᜆ());
		this.ᜀ(left, right, kbc.ᜊ());
		for (int index = 0; index < kbc.gfo().Length; index++)
		{
			ChartDataItem item = kbc.gfo()[index];
			PointF point = MapToPlot(item.ᜀ(), kbj.ᜆ());
			float tickY;
			// The tick reaches kbd upward for a Top axis and downward otherwise.
			if (kbc.ᜬ() == AxisPosition.Top)
			{
				tickY = point.Y - kbd;
			}
			else
			{
				tickY = point.Y + kbd;
			}
			this.ᜀ(new PointF(point.X, tickY), point, kbc.ᜊ());
			// Labels are placed on every interval-th item, starting at index 0; for example, an
			// interval of 3 labels items 0, 3 and 6.
			if (index % FirstAxisLabelInterval() == 0)
			{
				ᜁ(item, false);
			}
		}
	}

	protected override void DrawSecondCategoryTicks()
	{
		PointF bottom = MapToPlot(kbc.ᜆ(), kbj.ᜋ());
		PointF top = MapToPlot(kbc.ᜆ(), kbj.gfq());
		this.ᜀ(bottom, top, kbj.ᜊ());
		for (int index = 0; index < kbj.gfo().Length; index++)
		{
			ChartDataItem item = kbj.gfo()[index];
			PointF point = MapToPlot(kbc.ᜆ(), item.ᜀ());
			float tickX;
			if (kbj.ᜬ() == AxisPosition.Left)
			{
				// The tick reaches kbl left for a Left axis and right otherwise.
				tickX = point.X - kbl;
			}
			else
			{
				tickX = point.X + kbl;
			}
			this.ᜀ(new PointF(tickX, point.Y), point, kbj.ᜊ());
			if (index % SecondAxisLabelInterval() == 0)
			{
				ᜁ(item, true);
			}
		}
	}

	protected override void PlaceItemLabel(ChartDataItem item, bool onSecondAxis)
	{
		// The label is anchored where the item's value meets the other axis's ᜐ() value.
		float firstValue;
		if (!onSecondAxis)
		{
			firstValue = item.ᜀ();
		}
		else
		{
			firstValue = kbc.ᜐ();
		}
		float secondValue;
		if (onSecondAxis)
		{
			secondValue = item.ᜀ();
		}
		else
		{
			secondValue = kbj.ᜐ();
		}
		ChartAxis axis;
		if (onSecondAxis)
		{
			axis = kbj;
		}
		else
		{
			axis = kbc;
		}
		PointF anchor = MapToPlot(firstValue, secondValue);
		sprḳ label = item.ᜀ(kbe.ᜆ(), axis.gfm(), axis.ᜊ(), kbe);
		float top = anchor.Y;
		float left = anchor.X;
		if (onSecondAxis)
		{
			// Labels on kbj are centred vertically on the half-stepped point and set kbg to the
			// left or right of it, depending on ᜮ().
			top += -SecondAxisHalfStep() - label.ᜁ().Height / 2f;
			left += axis.ᜮ() ? -(label.ᜁ().Width + kbg) : kbg;
		}
		else
		{
			// Labels on kbc sit kbf below or above the anchor, depending on ᜮ().
			top += axis.ᜮ() ? kbf : -(label.ᜁ().Height + kbf);
			if (FirstAxisLabelsRotated())
			{
				// A turned label lines up one edge with the half-step point, while an upright
				// label is centred on it. For example, a width of 40 with a half step of 10 moves
				// left by -10.
				left += axis.ᜮ() ? FirstAxisHalfStep() - label.ᜁ().Width : FirstAxisHalfStep();
			}
			else
			{
				left += FirstAxisHalfStep() - label.ᜁ().Width / 2f;
			}
		}
		PointF position = new PointF(left, top);
		label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
		DrawingShape shape = new DrawingShape();
		shape.ᜁ((sprὓ)label.ᜀ());
		if (!onSecondAxis && FirstAxisLabelsRotated())
		{
			// The pivot is the label's corner nearest the tick, so the turned text still
			// points at its category.
			float pivotX = axis.ᜮ() ? position.X + label.ᜁ().Width : position.X;
			float pivotY = axis.ᜮ() ? position.Y : position.Y + label.ᜁ().Height;
			shape.ᜀ(new sprᰨ());
			// The -45 degree turn is applied about the pivot chosen above.
			shape.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
		}
		kbe.ᜄ().ᜁ((sprὓ)shape);
	}

	/// <summary>
	/// Divides the item spacing by whole + hundredths / 100; for example, 50 / 1.5 gives 33.33. kbk
	/// picks which axis's spacing is used.
	/// </summary>
	internal float ComputeScaledStep(int whole, int hundredths)
	{
		if (kbk)
		{
			return FirstAxisItemSpacing() / (whole + hundredths / 100f);
		}
		return SecondAxisItemSpacing() / (whole + hundredths / 100f);
	}

	protected override void LayoutPlane()
	{
		// The order matters: label widths on kbj set kbp and kbr, label heights on kbc set kbs and
		// kbo, and the crossing adjustment then reads those margins before the clamp.
		ReserveSecondAxisLabelSpace();
		ReserveFirstAxisLabelSpace();
		AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		// A crossing on kbc moves the top or bottom margin in proportion to where the crossing
		// lies along kbj.
		if (kbc.gfr())
		{
			if (kbc.ᜮ())
			{
				kbo = ComputeMargin(kbo, kbm.Height, SecondAxisCrossDistance(), kbj.gfp(), kbi);
			}
			else
			{
				kbs = ComputeMargin(kbs, kbm.Height, SecondAxisRemainingDistance(), kbj.gfp(), kbi);
			}
		}
		if (kbj.gfr())
		{
			if (kbj.ᜮ())
			{
				kbp = ComputeMargin(kbp, kbm.Width, FirstAxisCrossDistance(), kbc.gfp(), GetLabelOverhang(true));
			}
			else
			{
				kbr = ComputeMargin(kbr, kbm.Width, FirstAxisRemainingDistance(), kbc.gfp(), GetLabelOverhang(false));
			}
		}
		// After the clamp, the horizontal margins are at least kbh and the vertical margins are at
		// least kbi.
		ClampMargins();
	}

	private void ClampMargins()
	{
		kbp = Math.Max(kbp, kbh);
		kbr = Math.Max(kbr, kbh);
		kbs = Math.Max(kbs, kbi);
		kbo = Math.Max(kbo, kbi);
	}

	/// <summary>
	/// Compares the margin's share of the total size with the crossing's share of the axis range.
	/// For example, with a total of 400 and a crossing of 20 out of 100, a margin of 40 (0.1 ≤ 0.2)
	/// returns the fallback, while a margin of 120 returns 0.8 × 120 = 96.
	/// </summary>
	private static float ComputeMargin(float margin, float totalSize, float crossDistance, float axisRange, float fallback)
	{
		float marginRatio = margin / totalSize;
		float crossRatio = crossDistance / axisRange;
		if (marginRatio <= crossRatio)
		{
			return fallback;
		}
		return (1f - crossRatio) * margin;
	}

	private void ReserveFirstAxisLabelSpace()
	{
		// When gff() or ᜄ() is true, no label space is reserved and the margins are left
		// unchanged.
		if (kbc.gff() || kbc.ᜄ())
		{
			return;
		}
		float labelSpace = FirstAxisLabelHeight() + kbf;
		kbs = kbc.ᜮ() ? kbi : labelSpace;
		kbo = kbc.ᜮ() ? labelSpace : kbi;
	}

	private void ReserveSecondAxisLabelSpace()
	{
		if (!kbj.gff() && !kbj.ᜄ())
		{
			float labelSpace = SecondAxisLabelWidth() + kbg;
			kbp = kbj.ᜮ() ? labelSpace : kbh;
			kbr = kbj.ᜮ() ? kbh : labelSpace;
		}
		float leftOverhang = GetLabelOverhang(true);
		float rightOverhang = GetLabelOverhang(false);
		// The overhangs are read again after each raise, and the loop ends only when both margins
		// cover the latest values.
		while (kbp < leftOverhang || kbr < rightOverhang)
		{
			kbp = Math.Max(kbp, leftOverhang);
			kbr = Math.Max(kbr, rightOverhang);
			leftOverhang = GetLabelOverhang(true);
			rightOverhang = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// Gives how far the end label of kbc reaches past the plot edge. An upright label reaches half
	/// its width, for example 15 for a label 30 wide, unless ᜪ() gives it the half-step room.
	/// </summary>
	private float GetLabelOverhang(bool leftSide)
	{
		if (kbc.gff() || kbc.ᜄ())
		{
			return 0f;
		}
		bool fromStart;
		if (leftSide)
		{
			// When gfs() is true the axis runs backward, so the last item is on the left.
			fromStart = !kbc.gfs();
		}
		else
		{
			fromStart = kbc.gfs();
		}
		SizeF edgeSize = GetEdgeLabelSize(fromStart);
		if (FirstAxisLabelsRotated())
		{
			float extent = RotatedExtent(edgeSize);
			// A turned label leans only to the side chosen by ᜮ(), so it has no overhang on the
			// other side.
			if (leftSide != kbc.ᜮ())
			{
				return 0f;
			}
			if (kbc.ᜪ())
			{
				return extent - FirstAxisItemSpacing() / 2f;
			}
			return extent;
		}
		if (kbc.ᜪ())
		{
			return 0f;
		}
		return edgeSize.Width / 2f;
	}

	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		// The search starts at one end and moves inward past items whose ᜈ() is zero.
		int index = fromStart ? 0 : kbc.gfo().Length - 1;
		ChartDataItem item = kbc.gfo()[index];
		if (fromStart)
		{
			while (item.ᜈ() == 0 && index < kbc.gfo().Length)
			{
				item = kbc.gfo()[index++];
			}
		}
		else
		{
			while (item.ᜈ() == 0 && index >= 0)
			{
				item = kbc.gfo()[index--];
			}
		}
		sprḳ label = item.ᜀ(kbe.ᜆ(), kbc.gfm(), kbc.ᜊ(), kbe);
		return label.ᜁ().Size;
	}

	/// <summary>
	/// The widest width and the tallest height are taken separately, so they can come from
	/// different labels. An empty array gives a zero size.
	/// </summary>
	private SizeF MeasureLabels(ChartDataItem[] items, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		foreach (ChartDataItem item in items)
		{
			sprḳ label = item.ᜀ(kbe.ᜆ(), axis.gfm(), axis.ᜊ(), kbe);
			width = Math.Max(width, label.ᜁ().Width);
			height = Math.Max(height, label.ᜁ().Height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// At 45 degrees, each side adds its length divided by √2; for example, 40 × 10 gives 28.28 +
	/// 7.07 = 35.36.
	/// </summary>
	private static float RotatedExtent(SizeF size)
	{
		float widthPart = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
		float heightPart = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
		return widthPart + heightPart;
	}

	#endregion
}
