/*
 * Maps axis values onto a rectangular plot area, then draws axis lines, ticks, gridlines and tick
 * labels, and sizes the margins around the plot. LayoutElements sets the left and right margins
 * from the vertical axis labels, then the top and bottom margins from the horizontal axis labels,
 * then shrinks them for custom axis crossings and clamps them to the minimums. Drawing goes
 * through ToRawPoint, which turns a horizontal and a vertical axis value into drawing coordinates
 * from the current margins and plot size. Label sizes are measured on first use and cached in two
 * fields.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianChartPlane : ChartPlane
{
	/// <summary>
	/// Widest and tallest horizontal major label, or empty until first measured; a measured size of
	/// zero stays empty, so it is measured again on the next call.
	/// </summary>
	private SizeF horizontalLabelSize;

	private SizeF verticalLabelSize;

	internal CartesianChartPlane(ChartAxis firstAxis, ChartAxis secondAxis, ChartContext chartContext, RectangleF area, bool autoLayout)
		: base(firstAxis, secondAxis, chartContext, area)
	{
		horizontalLabelSize = SizeF.Empty;
		verticalLabelSize = SizeF.Empty;
		Initialize(autoLayout);
	}

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Drawing units per axis unit, e.g. plot height 200 over a range of 50 gives 4.
	/// </summary>
	private float VerticalScale
	{
		get
		{
			return GetPlotHeight() / (float)verticalAxis.GetRange();
		}
	}

	private float HorizontalScale
	{
		get
		{
			return GetPlotWidth() / (float)horizontalAxis.GetRange();
		}
	}

	/// <summary>
	/// Axis units from the start of the vertical axis to its crossing value, e.g. min 0, max 100,
	/// cross 25 gives 25, or 75 when reversed.
	/// </summary>
	private float VerticalCrossOffset
	{
		get
		{
			if (verticalAxis.IsReversed())
			{
				return Math.Abs(verticalAxis.GetMaximum() - verticalAxis.GetCrossValue());
			}
			return Math.Abs(verticalAxis.GetCrossValue() - verticalAxis.GetMinimum());
		}
	}

	/// <summary>
	/// The rest of the range past the crossing, e.g. 100 - 25 = 75.
	/// </summary>
	private float VerticalCrossRemainder
	{
		get
		{
			return (float)verticalAxis.GetRange() - VerticalCrossOffset;
		}
	}

	private float HorizontalCrossOffset
	{
		get
		{
			if (horizontalAxis.IsReversed())
			{
				return Math.Abs(horizontalAxis.GetMaximum() - horizontalAxis.GetCrossValue());
			}
			return Math.Abs(horizontalAxis.GetCrossValue() - horizontalAxis.GetMinimum());
		}
	}

	private float HorizontalCrossRemainder
	{
		get
		{
			return (float)horizontalAxis.GetRange() - HorizontalCrossOffset;
		}
	}

	/// <summary>
	/// Rotated when the widest label is wider than the space between two shown labels, e.g. width
	/// 60 against spacing 40 times interval 1.
	/// </summary>
	private bool AreLabelsRotated
	{
		get
		{
			return HorizontalLabelWidth > HorizontalLabelSpacing * (float)HorizontalLabelInterval;
		}
	}

	private float VerticalLabelWidth
	{
		get
		{
			return GetVerticalLabelSize().Width;
		}
	}

	private float HorizontalLabelWidth
	{
		get
		{
			return GetHorizontalLabelSize().Width;
		}
	}

	/// <summary>
	/// Rotated labels take up the extent of their box turned 45 degrees instead of their plain
	/// height.
	/// </summary>
	private float HorizontalLabelHeight
	{
		get
		{
			return AreLabelsRotated ? GetDiagonalExtent(GetHorizontalLabelSize()) : GetHorizontalLabelSize().Height;
		}
	}

	/// <summary>
	/// Gap between adjacent major labels, e.g. height 300 with 4 labels gives 100; the Max keeps
	/// zero or one label from dividing by zero.
	/// </summary>
	private float VerticalLabelSpacing
	{
		get
		{
			return GetPlotHeight() / (float)Math.Max(verticalAxis.GetMajorLabels().Length - 1, 1);
		}
	}

	private int VerticalLabelInterval
	{
		get
		{
			return AxisCalculator.GetLabelInterval(VerticalLabelSpacing, verticalAxis.GetTextFormat(), context);
		}
	}

	private float HorizontalLabelSpacing
	{
		get
		{
			return GetPlotWidth() / (float)Math.Max(horizontalAxis.GetMajorLabels().Length - 1, 1);
		}
	}

	private int HorizontalLabelInterval
	{
		get
		{
			return AxisCalculator.GetLabelInterval(HorizontalLabelSpacing, horizontalAxis.GetTextFormat(), context);
		}
	}

	/// <summary>
	/// Between categories, points move half a label gap so they sit in the middle of a category
	/// slot instead of on a tick.
	/// </summary>
	private float HorizontalCategoryOffset
	{
		get
		{
			return horizontalAxis.IsBetweenCategories() ? (HorizontalLabelSpacing / 2f) : 0f;
		}
	}

	private float VerticalCategoryOffset
	{
		get
		{
			return verticalAxis.IsBetweenCategories() ? (VerticalLabelSpacing / 2f) : 0f;
		}
	}

	private SizeF GetHorizontalLabelSize()
	{
		if (horizontalLabelSize.IsEmpty)
		{
			horizontalLabelSize = MeasureLabels(horizontalAxis.GetMajorLabels(), horizontalAxis);
		}
		return horizontalLabelSize;
	}

	private SizeF GetVerticalLabelSize()
	{
		if (verticalLabelSize.IsEmpty)
		{
			verticalLabelSize = MeasureLabels(verticalAxis.GetMajorLabels(), verticalAxis);
		}
		return verticalLabelSize;
	}

	public override PointF GetOrigin()
	{
		return ToRawPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetCrossValue());
	}

	/// <summary>
	/// Unless transposed, second is the horizontal value and first the vertical; the category
	/// offset moves x right and y up, since screen y grows downward.
	/// </summary>
	public override PointF ToPlanePoint(float first, float second)
	{
		float horizontalValue = isTransposed ? first : second;
		float verticalValue = isTransposed ? second : first;
		PointF point = ToRawPoint(horizontalValue, verticalValue);
		return new PointF(point.X + HorizontalCategoryOffset, point.Y - VerticalCategoryOffset);
	}

	/// <summary>
	/// Values are made relative to the axis minimum and scaled; an axis that is not reversed has
	/// its y flipped, e.g. min 0, scale 2, value 25 gives y = plot height - 50 + topMargin. No
	/// category offset is added here.
	/// </summary>
	private PointF ToRawPoint(float horizontalValue, float verticalValue)
	{
		horizontalValue -= horizontalAxis.GetMinimum();
		verticalValue -= verticalAxis.GetMinimum();
		float x = horizontalAxis.IsReversed() ? (GetPlotWidth() - horizontalValue * HorizontalScale) : (horizontalValue * HorizontalScale);
		x += leftMargin;
		float y = verticalAxis.IsReversed() ? (verticalValue * VerticalScale) : (GetPlotHeight() - verticalValue * VerticalScale);
		y += topMargin;
		return new PointF(x, y);
	}

	/// <summary>
	/// Gridlines for the horizontal axis span from the vertical minimum to the vertical maximum;
	/// minor lines are drawn before major ones.
	/// </summary>
	protected override void DrawHorizontalAxes()
	{
		PointF start = ToRawPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
		PointF end = ToRawPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());
		if (horizontalAxis.GetMinorGridLines() != null)
		{
			DrawGridLines(horizontalAxis, start, end, true, false);
		}
		if (horizontalAxis.GetMajorGridLines() != null)
		{
			DrawGridLines(horizontalAxis, start, end, true, true);
		}
	}

	protected override void DrawVerticalAxes()
	{
		PointF start = ToRawPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
		PointF end = ToRawPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());
		if (verticalAxis.GetMinorGridLines() != null)
		{
			DrawGridLines(verticalAxis, start, end, false, false);
		}
		if (verticalAxis.GetMajorGridLines() != null)
		{
			DrawGridLines(verticalAxis, start, end, false, true);
		}
	}

	private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool isHorizontalAxis, bool isMajor)
	{
		ChartLabel[] labels = isMajor ? axis.GetMajorLabels() : axis.GetMinorLabels();
		GridLineFormat format = isMajor ? axis.GetMajorGridLines() : axis.GetMinorGridLines();
		for (int i = 0; i < labels.Length; i++)
		{
			ChartLabel label = labels[i];
			// The label value is passed for both coordinates, but only X is used for a horizontal
			// axis and only Y for a vertical one.
			PointF point = ToRawPoint(label.GetValue(), label.GetValue());
			PointF lineStart = isHorizontalAxis ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF lineEnd = isHorizontalAxis ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			DrawGridLine(lineStart, lineEnd, format, isMajor);
		}
	}

	/// <summary>
	/// The axis line is drawn at the vertical crossing value; ticks point up for a top axis and
	/// down otherwise, and only every interval-th tick gets a label, e.g. interval 3 labels ticks
	/// 0, 3, 6.
	/// </summary>
	protected override void DrawHorizontalLabels()
	{
		PointF axisStart = ToRawPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
		PointF axisEnd = ToRawPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());
		DrawLine(axisStart, axisEnd, horizontalAxis.GetLineFormat());
		for (int i = 0; i < horizontalAxis.GetMajorLabels().Length; i++)
		{
			ChartLabel label = horizontalAxis.GetMajorLabels()[i];
			PointF tickEnd = ToRawPoint(label.GetValue(), verticalAxis.GetCrossValue());
			float y = (horizontalAxis.GetPosition() == AxisPosition.Top) ? (tickEnd.Y - horizontalTickLength) : (tickEnd.Y + horizontalTickLength);
			PointF tickStart = new PointF(tickEnd.X, y);
			DrawLine(tickStart, tickEnd, horizontalAxis.GetLineFormat());
			if (i % HorizontalLabelInterval == 0)
			{
				DrawLabel(label, false);
			}
		}
	}

	protected override void DrawVerticalLabels()
	{
		PointF axisStart = ToRawPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
		PointF axisEnd = ToRawPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());
		DrawLine(axisStart, axisEnd, verticalAxis.GetLineFormat());
		for (int i = 0; i < verticalAxis.GetMajorLabels().Length; i++)
		{
			ChartLabel label = verticalAxis.GetMajorLabels()[i];
			// Ticks point left for a left axis and right otherwise.
			PointF tickEnd = ToRawPoint(horizontalAxis.GetCrossValue(), label.GetValue());
			float x = (verticalAxis.GetPosition() == AxisPosition.Left) ? (tickEnd.X - verticalTickLength) : (tickEnd.X + verticalTickLength);
			PointF tickStart = new PointF(x, tickEnd.Y);
			DrawLine(tickStart, tickEnd, verticalAxis.GetLineFormat());
			if (i % VerticalLabelInterval == 0)
			{
				DrawLabel(label, true);
			}
		}
	}

	/// <summary>
	/// The anchor is the label value on its own axis and the label crossing value on the other
	/// axis.
	/// </summary>
	protected override void DrawTickLabel(ChartLabel label, bool isVerticalAxis)
	{
		float horizontalValue = isVerticalAxis ? horizontalAxis.GetLabelCrossValue() : label.GetValue();
		float verticalValue = isVerticalAxis ? label.GetValue() : verticalAxis.GetLabelCrossValue();
		ChartAxis axis = isVerticalAxis ? verticalAxis : horizontalAxis;
		PointF anchor = ToRawPoint(horizontalValue, verticalValue);
		ChartText text = label.CreateText(context.GetRenderContext(), axis.GetTextFormat(), axis.GetLineFormat(), context);
		float y = anchor.Y;
		float x = anchor.X;
		if (isVerticalAxis)
		{
			// Vertical labels are centered on the tick and sit left of it by their width plus the
			// gap on the near side, or right of it by the gap otherwise.
			y += -VerticalCategoryOffset - text.GetBounds().Height / 2f;
			x += axis.IsNearSide() ? (0f - (text.GetBounds().Width + horizontalLabelGap)) : horizontalLabelGap;
		}
		else
		{
			// Horizontal labels go below the anchor on the near side and above it otherwise;
			// unrotated ones are centered, and rotated near-side ones end at the anchor so they
			// turn about that end.
			y += axis.IsNearSide() ? verticalLabelGap : (0f - (text.GetBounds().Height + verticalLabelGap));
			if (!AreLabelsRotated)
			{
				x += HorizontalCategoryOffset - text.GetBounds().Width / 2f;
			}
			else
			{
				x += axis.IsNearSide() ? (HorizontalCategoryOffset - text.GetBounds().Width) : HorizontalCategoryOffset;
			}
		}
		PointF position = new PointF(x, y);
		// The translation goes on the text's own transform, so the builder's rotation turns the
		// already placed text.
		text.GetShape().GetTransform().Translate(position.X, position.Y);
		ShapeBuilder builder = new ShapeBuilder();
		builder.Add((ChartShape)text.GetShape());
		if (!isVerticalAxis && AreLabelsRotated)
		{
			// The pivot is the top-right corner on the near side and the bottom-left corner
			// otherwise, and the turn is 45 degrees.
			float pivotX = axis.IsNearSide() ? (position.X + text.GetBounds().Width) : position.X;
			float pivotY = axis.IsNearSide() ? position.Y : (position.Y + text.GetBounds().Height);
			builder.SetTransform(new ShapeTransform());
			builder.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
		}
		context.GetShapeContainer().Add((ChartShape)builder);
	}

	/// <summary>
	/// Space per item in one category slot, with the gap given in percent of an item, e.g. spacing
	/// 120, 2 items, gap 150 gives 120 / 3.5, about 34.3.
	/// </summary>
	internal float ComputeRatio(int itemCount, int gapWidth)
	{
		float spacing = isTransposed ? HorizontalLabelSpacing : VerticalLabelSpacing;
		return spacing / ((float)itemCount + (float)gapWidth / 100f);
	}

	/// <summary>
	/// The order matters: the top and bottom margins use HorizontalLabelHeight, whose rotation test
	/// reads the plot width, so the left and right margins are set first.
	/// </summary>
	protected override void LayoutElements()
	{
		LayoutVerticalMargins();
		LayoutHorizontalMargins();
		AdjustMargins();
	}

	/// <summary>
	/// When an axis crosses at a custom value, its labels sit inside the plot, so the margin on
	/// their side is reduced.
	/// </summary>
	private void AdjustMargins()
	{
		if (horizontalAxis.HasCustomCrossing())
		{
			if (horizontalAxis.IsNearSide())
			{
				bottomMargin = AdjustMargin(bottomMargin, bounds.Height, VerticalCrossOffset, (float)verticalAxis.GetRange(), minVerticalMargin);
			}
			else
			{
				topMargin = AdjustMargin(topMargin, bounds.Height, VerticalCrossRemainder, (float)verticalAxis.GetRange(), minVerticalMargin);
			}
		}
		if (verticalAxis.HasCustomCrossing())
		{
			if (verticalAxis.IsNearSide())
			{
				leftMargin = AdjustMargin(leftMargin, bounds.Width, HorizontalCrossOffset, (float)horizontalAxis.GetRange(), GetLabelOverhang(true));
			}
			else
			{
				rightMargin = AdjustMargin(rightMargin, bounds.Width, HorizontalCrossRemainder, (float)horizontalAxis.GetRange(), GetLabelOverhang(false));
			}
		}
		ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		leftMargin = Math.Max(leftMargin, minHorizontalMargin);
		rightMargin = Math.Max(rightMargin, minHorizontalMargin);
		topMargin = Math.Max(topMargin, minVerticalMargin);
		bottomMargin = Math.Max(bottomMargin, minVerticalMargin);
	}

	/// <summary>
	/// If the margin's share of the size is larger than the span's share of the range, the margin
	/// shrinks by that span share; otherwise the minimum is used, e.g. 120 of 400 against 25 of 100
	/// gives 0.75 * 120 = 90, while 40 of 400 gives the minimum. A NaN ratio also takes the
	/// shrinking branch.
	/// </summary>
	private static float AdjustMargin(float margin, float size, float span, float range, float minimum)
	{
		float marginRatio = margin / size;
		float spanRatio = span / range;
		if (!(marginRatio <= spanRatio))
		{
			return (1f - spanRatio) * margin;
		}
		return minimum;
	}

	/// <summary>
	/// Margins stay as they are when the horizontal axis is deleted or has no labels; near-side
	/// labels go into the bottom margin.
	/// </summary>
	private void LayoutHorizontalMargins()
	{
		if (horizontalAxis.IsDeleted() || horizontalAxis.HasNoLabels())
		{
			return;
		}
		float labelExtent = HorizontalLabelHeight + verticalLabelGap;
		topMargin = (horizontalAxis.IsNearSide() ? ((float)minVerticalMargin) : labelExtent);
		bottomMargin = (horizontalAxis.IsNearSide() ? labelExtent : ((float)minVerticalMargin));
	}

	private void LayoutVerticalMargins()
	{
		if (!verticalAxis.IsDeleted() && !verticalAxis.HasNoLabels())
		{
			float labelExtent = VerticalLabelWidth + horizontalLabelGap;
			leftMargin = (verticalAxis.IsNearSide() ? labelExtent : ((float)minHorizontalMargin));
			rightMargin = (verticalAxis.IsNearSide() ? ((float)minHorizontalMargin) : labelExtent);
		}
		float leftOverhang = GetLabelOverhang(true);
		float rightOverhang = GetLabelOverhang(false);
		// The overhang depends on the plot width through the label gap and the rotation test, so
		// it is measured again after each margin change until both margins cover it.
		while (leftMargin < leftOverhang || rightMargin < rightOverhang)
		{
			leftMargin = Math.Max(leftMargin, leftOverhang);
			rightMargin = Math.Max(rightMargin, rightOverhang);
			leftOverhang = GetLabelOverhang(true);
			rightOverhang = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// How far the edge horizontal label reaches past the plot edge; the left edge uses the first
	/// label unless the axis is reversed.
	/// </summary>
	private float GetLabelOverhang(bool isLeftSide)
	{
		if (horizontalAxis.IsDeleted() || horizontalAxis.HasNoLabels())
		{
			return 0f;
		}
		bool fromStart = isLeftSide ? (!horizontalAxis.IsReversed()) : horizontalAxis.IsReversed();
		SizeF size = GetEdgeLabelSize(fromStart);
		if (AreLabelsRotated)
		{
			float extent = GetDiagonalExtent(size);
			// Rotated labels reach past only one edge, the left edge on the near side and the
			// right edge otherwise, less half a gap between categories.
			if (horizontalAxis.IsNearSide() != isLeftSide)
			{
				return 0f;
			}
			return horizontalAxis.IsBetweenCategories() ? (extent - HorizontalLabelSpacing / 2f) : extent;
		}
		// An unrotated centered label reaches half its width past a tick at the edge, and not at
		// all when labels sit between categories.
		return horizontalAxis.IsBetweenCategories() ? 0f : (size.Width / 2f);
	}

	/// <summary>
	/// Walks inward from the chosen end past labels whose content type is None and measures the
	/// label it stops at.
	/// </summary>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		ChartLabel[] labels = horizontalAxis.GetMajorLabels();
		int index = fromStart ? 0 : (labels.Length - 1);
		ChartLabel label = labels[index];
		if (fromStart)
		{
			while (label.GetContentType() == LabelContentType.None && index < labels.Length)
			{
				label = labels[index++];
			}
		}
		else
		{
			while (label.GetContentType() == LabelContentType.None && index >= 0)
			{
				label = labels[index--];
			}
		}
		ChartText text = label.CreateText(context.GetRenderContext(), horizontalAxis.GetTextFormat(), horizontalAxis.GetLineFormat(), context);
		return text.GetBounds().Size;
	}

	/// <summary>
	/// Width and height are maximized separately, so they may come from different labels; no labels
	/// gives zero by zero.
	/// </summary>
	private SizeF MeasureLabels(ChartLabel[] labels, ChartAxis axis)
	{
		float maxWidth = 0f;
		float maxHeight = 0f;
		for (int i = 0; i < labels.Length; i++)
		{
			ChartText text = labels[i].CreateText(context.GetRenderContext(), axis.GetTextFormat(), axis.GetLineFormat(), context);
			maxWidth = Math.Max(maxWidth, text.GetBounds().Width);
			maxHeight = Math.Max(maxHeight, text.GetBounds().Height);
		}
		return new SizeF(maxWidth, maxHeight);
	}

	/// <summary>
	/// Each side turned 45 degrees covers side / sqrt(2) along either axis, so a 100 by 20 box
	/// reaches about 70.7 + 14.1 = 84.9.
	/// </summary>
	private static float GetDiagonalExtent(SizeF size)
	{
		float num = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float num2 = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return num + num2;
	}
}
