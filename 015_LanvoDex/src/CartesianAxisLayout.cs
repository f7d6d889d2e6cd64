/*
 * Lays out a cartesian two-axis chart plane inside a given area: it sizes the margins from
 * measured axis labels, maps data values to pixel positions, and draws grid lines, axis lines,
 * tick marks and labels. Label sizes are measured once and cached in two fields. Margins are
 * computed in a fixed order: horizontal first, then vertical, then adjusted for where the axes
 * cross, then clamped to minimums. Every drawing method places its points through ToPlotPoint, so
 * all geometry shares one scale and margin set.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianAxisLayout : ChartPlaneLayout
{
	/// <summary>
	/// Cached maximum label size. SizeF.Empty means "not measured yet", so an axis with no scales
	/// is measured again on each call.
	/// </summary>
	private SizeF xLabelSize = SizeF.Empty;

	private SizeF yLabelSize = SizeF.Empty;

	internal CartesianAxisLayout(ChartAxis axisX, ChartAxis axisY, ChartRenderContext renderContext, RectangleF area, bool arrange)
		: base(axisX, axisY, renderContext, area)
	{
		Arrange(arrange);
	}

	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	private float GetYScale()
	{
		return GetPlotHeight() / yAxis.GetRange();
	}

	private float GetXScale()
	{
		return GetPlotWidth() / xAxis.GetRange();
	}

	/// <summary>
	/// Axis distance from the start of the range to the crossing point, counted from the maximum
	/// when the axis is reversed. Example: min 0, max 100, cross 20 gives 20, or 80 when reversed.
	/// </summary>
	private float GetYSpanBelowCross()
	{
		return Math.Abs(yAxis.IsReversed() ? (yAxis.GetMaximum() - yAxis.GetCrossValue()) : (yAxis.GetCrossValue() - yAxis.GetMinimum()));
	}

	private float GetYSpanAboveCross()
	{
		return yAxis.GetRange() - GetYSpanBelowCross();
	}

	private float GetXSpanBeforeCross()
	{
		return Math.Abs(xAxis.IsReversed() ? (xAxis.GetMaximum() - xAxis.GetCrossValue()) : (xAxis.GetCrossValue() - xAxis.GetMinimum()));
	}

	private float GetXSpanAfterCross()
	{
		return xAxis.GetRange() - GetXSpanBeforeCross();
	}

	/// <summary>
	/// Labels rotate when the widest label exceeds the space between labels that are actually
	/// drawn. Example: width 60, step 40, interval 1 gives 60 &gt; 40, so they rotate.
	/// </summary>
	private bool AreXLabelsRotated()
	{
		return GetMaxXLabelWidth() > GetXStep() * GetXLabelInterval();
	}

	private float GetMaxYLabelWidth()
	{
		return GetYLabelSize().Width;
	}

	private float GetMaxXLabelWidth()
	{
		return GetXLabelSize().Width;
	}

	private float GetXLabelExtent()
	{
		return (!AreXLabelsRotated()) ? GetXLabelSize().Height : GetRotatedExtent(GetXLabelSize());
	}

	private float GetYStep()
	{
		// Math.Max stops a division by zero when there is only one major scale. Example: 5 scales
		// over a height of 200 give a step of 50, and 1 scale gives 200.
		return GetPlotHeight() / Math.Max(yAxis.GetMajorScales().Length - 1, 1);
	}

	private int GetYLabelInterval()
	{
		return BarPainter.GetLabelInterval(GetYStep(), yAxis.GetTextFormat(), context);
	}

	private float GetXStep()
	{
		return GetPlotWidth() / Math.Max(xAxis.GetMajorScales().Length - 1, 1);
	}

	private int GetXLabelInterval()
	{
		return BarPainter.GetLabelInterval(GetXStep(), xAxis.GetTextFormat(), context);
	}

	/// <summary>
	/// When the axis sits between categories, points and labels shift half a step so they centre in
	/// their cell rather than on a tick.
	/// </summary>
	private float GetXCellOffset()
	{
		if (!xAxis.IsBetweenCategories())
		{
			return 0f;
		}
		return GetXStep() / 2f;
	}

	private float GetYCellOffset()
	{
		if (!yAxis.IsBetweenCategories())
		{
			return 0f;
		}
		return GetYStep() / 2f;
	}

	private SizeF GetXLabelSize()
	{
		if (xLabelSize.IsEmpty)
		{
			xLabelSize = MeasureLabels(xAxis.GetMajorScales(), xAxis);
		}
		return xLabelSize;
	}

	private SizeF GetYLabelSize()
	{
		if (yLabelSize.IsEmpty)
		{
			yLabelSize = MeasureLabels(yAxis.GetMajorScales(), yAxis);
		}
		return yLabelSize;
	}

	public override PointF GetOrigin()
	{
		return ToPlotPoint(xAxis.GetCrossValue(), yAxis.GetCrossValue());
	}

	public override PointF GetPoint(float first, float second)
	{
		// Orientation decides which argument runs along x, so bar charts can swap their category
		// and value axes.
		float xValue = (isVerticalOrientation ? first : second);
		float yValue = (isVerticalOrientation ? second : first);
		PointF pointF = ToPlotPoint(xValue, yValue);
		return new PointF(pointF.X + GetXCellOffset(), pointF.Y - GetYCellOffset());
	}

	/// <summary>
	/// Scales values linearly from the axis minimum. Screen y grows downward, so a non-reversed y
	/// is subtracted from the plot height. Example: width 200 with x range 10 gives a scale of 20,
	/// and x 5 maps to leftMargin + 100.
	/// </summary>
	private PointF ToPlotPoint(float xValue, float yValue)
	{
		xValue -= xAxis.GetMinimum();
		yValue -= yAxis.GetMinimum();
		float x = (xAxis.IsReversed() ? (GetPlotWidth() - xValue * GetXScale()) : (xValue * GetXScale()));
		x += leftMargin;
		float y = (yAxis.IsReversed() ? (yValue * GetYScale()) : (GetPlotHeight() - yValue * GetYScale()));
		y += topMargin;
		return new PointF(x, y);
	}

	protected override void DrawXGridLines()
	{
		PointF pointF = ToPlotPoint(xAxis.GetCrossValue(), yAxis.GetMinimum());
		PointF pointF2 = ToPlotPoint(xAxis.GetCrossValue(), yAxis.GetMaximum());
		if (xAxis.GetMinorGridLines() != null)
		{
			DrawGridLines(xAxis, pointF, pointF2, true, false);
		}
		if (xAxis.GetMajorGridLines() != null)
		{
			DrawGridLines(xAxis, pointF, pointF2, true, true);
		}
	}

	protected override void DrawYGridLines()
	{
		PointF pointF = ToPlotPoint(xAxis.GetMinimum(), yAxis.GetCrossValue());
		PointF pointF2 = ToPlotPoint(xAxis.GetMaximum(), yAxis.GetCrossValue());
		if (yAxis.GetMinorGridLines() != null)
		{
			DrawGridLines(yAxis, pointF, pointF2, false, false);
		}
		if (yAxis.GetMajorGridLines() != null)
		{
			DrawGridLines(yAxis, pointF, pointF2, false, true);
		}
	}

	/// <summary>
	/// Only the component of the point for the axis being drawn is used; the other end comes from
	/// start or end, so each line spans the whole plot.
	/// </summary>
	private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool isXAxis, bool major)
	{
		AxisScale[] scales = (major ? axis.GetMajorScales() : axis.GetMinorScales());
		GridLineFormat format = (major ? axis.GetMajorGridLines() : axis.GetMinorGridLines());
		for (int i = 0; i < scales.Length; i++)
		{
			AxisScale scale = scales[i];
			PointF point = ToPlotPoint(scale.GetValue(), scale.GetValue());
			PointF lineStart = (isXAxis ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y));
			PointF lineEnd = (isXAxis ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y));
			DrawGridLine(lineStart, lineEnd, format, major);
		}
	}

	protected override void DrawXAxis()
	{
		PointF pointF3 = ToPlotPoint(xAxis.GetMinimum(), yAxis.GetCrossValue());
		PointF pointF4 = ToPlotPoint(xAxis.GetMaximum(), yAxis.GetCrossValue());
		DrawLine(pointF3, pointF4, xAxis.GetLineFormat());
		for (int i = 0; i < xAxis.GetMajorScales().Length; i++)
		{
			AxisScale scale = xAxis.GetMajorScales()[i];
			PointF pointF = ToPlotPoint(scale.GetValue(), yAxis.GetCrossValue());
			// Ticks on a top axis point upward, which means a smaller y; on other positions they
			// point downward.
			float tickY = ((xAxis.GetPosition() == AxisPosition.Top) ? (pointF.Y - xTickLength) : (pointF.Y + xTickLength));
			PointF pointF2 = new PointF(pointF.X, tickY);
			DrawLine(pointF2, pointF, xAxis.GetLineFormat());
			// Only every n-th tick gets a label, where n is the label interval, so crowded labels
			// are thinned.
			if (i % GetXLabelInterval() == 0)
			{
				DrawLabel(scale, false);
			}
		}
	}

	protected override void DrawYAxis()
	{
		PointF pointF3 = ToPlotPoint(xAxis.GetCrossValue(), yAxis.GetMinimum());
		PointF pointF4 = ToPlotPoint(xAxis.GetCrossValue(), yAxis.GetMaximum());
		DrawLine(pointF3, pointF4, yAxis.GetLineFormat());
		for (int i = 0; i < yAxis.GetMajorScales().Length; i++)
		{
			AxisScale scale = yAxis.GetMajorScales()[i];
			PointF pointF = ToPlotPoint(xAxis.GetCrossValue(), scale.GetValue());
			PointF pointF2 = new PointF((yAxis.GetPosition() == AxisPosition.Left) ? (pointF.X - yTickLength) : (pointF.X + yTickLength), pointF.Y);
			DrawLine(pointF2, pointF, yAxis.GetLineFormat());
			if (i % GetYLabelInterval() == 0)
			{
				DrawLabel(scale, true);
			}
		}
	}

	protected override void AddLabel(AxisScale scale, bool isVertical)
	{
		float xValue = (isVertical ? xAxis.GetLabelBaseValue() : scale.GetValue());
		float yValue = (isVertical ? scale.GetValue() : yAxis.GetLabelBaseValue());
		ChartAxis axis = (isVertical ? yAxis : xAxis);
		PointF pointF = ToPlotPoint(xValue, yValue);
		TextBlock label = scale.CreateLabel(context.GetTextMeasurer(), axis.GetTextFormat(), axis.GetLineFormat(), context);
		float y = pointF.Y;
		float x = pointF.X;
		if (isVertical)
		{
			// Vertical labels are centred on their tick. With low labels they sit left of the
			// axis, offset by their full width plus the gap.
			y += -GetYCellOffset() - label.GetBounds().Height / 2f;
			x += ((!axis.HasLowLabels()) ? yLabelGap : (-(label.GetBounds().Width + yLabelGap)));
		}
		else
		{
			y += ((!axis.HasLowLabels()) ? (-(label.GetBounds().Height + xLabelGap)) : xLabelGap);
			if (!AreXLabelsRotated())
			{
				x += GetXCellOffset() - label.GetBounds().Width / 2f;
			}
			else
			{
				x += ((!axis.HasLowLabels()) ? GetXCellOffset() : (GetXCellOffset() - label.GetBounds().Width));
			}
		}
		PointF pointF2 = new PointF(x, y);
		label.GetContent().GetOffset().MoveTo(pointF2.X, pointF2.Y);
		BoxContainer container = new BoxContainer();
		container.AddChild(label.GetContent());
		// Rotated x labels turn -45 degrees about the corner nearest the axis. With low labels
		// that corner is top-right; otherwise it is bottom-left.
		if (!isVertical && AreXLabelsRotated())
		{
			float pivotX = (axis.HasLowLabels() ? (pointF2.X + label.GetBounds().Width) : pointF2.X);
			float pivotY = (axis.HasLowLabels() ? pointF2.Y : (pointF2.Y + label.GetBounds().Height));
			container.SetTransform(new RotationTransform());
			container.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
		}
		context.GetRoot().AddChild(container);
	}

	internal float GetBarWidth(int seriesCount, int gapPercent)
	{
		// Divides one category step among the series plus the gap, where the gap is a percentage
		// of one bar. Example: step 60, 3 series, gap 150 gives 60 / 4.5 ≈ 13.33.
		float num = (isVerticalOrientation ? GetXStep() : GetYStep());
		return num / (seriesCount + gapPercent / 100f);
	}

	protected override void CalculateMargins()
	{
		CalculateHorizontalMargins();
		CalculateVerticalMargins();
		AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		// When labels stay next to a crossing axis, the margin on the labelled side is rescaled by
		// how much of the range lies on that side of the crossing.
		if (xAxis.AreLabelsNextToAxis())
		{
			if (xAxis.HasLowLabels())
			{
				bottomMargin = FitMargin(bottomMargin, bounds.Height, GetYSpanBelowCross(), yAxis.GetRange(), minVerticalMargin);
			}
			else
			{
				topMargin = FitMargin(topMargin, bounds.Height, GetYSpanAboveCross(), yAxis.GetRange(), minVerticalMargin);
			}
		}
		if (yAxis.AreLabelsNextToAxis())
		{
			if (yAxis.HasLowLabels())
			{
				leftMargin = FitMargin(leftMargin, bounds.Width, GetXSpanBeforeCross(), xAxis.GetRange(), GetXLabelOverhang(true));
			}
			else
			{
				rightMargin = FitMargin(rightMargin, bounds.Width, GetXSpanAfterCross(), xAxis.GetRange(), GetXLabelOverhang(false));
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
	/// Compares the margin's share of the size with the span's share of the range. Example: margin
	/// 40 in size 100 (0.4) against span 30 of 100 (0.3) returns (1 - 0.3) × 40 = 28. With size 400
	/// the share is 0.1, which is at most 0.3, so the fallback is returned instead.
	/// </summary>
	private static float FitMargin(float margin, float size, float span, float range, float fallback)
	{
		float num = margin / size;
		float num2 = span / range;
		if (!(num <= num2))
		{
			return (1f - num2) * margin;
		}
		return fallback;
	}

	private void CalculateVerticalMargins()
	{
		if (!xAxis.IsDeleted() && !xAxis.HasHiddenLabels())
		{
			// The label extent is its height when flat and its diagonal projection when rotated,
			// plus the gap, and it goes on the side where the labels sit.
			float val = GetXLabelExtent() + xLabelGap;
			topMargin = (xAxis.HasLowLabels() ? minVerticalMargin : val);
			bottomMargin = (xAxis.HasLowLabels() ? val : minVerticalMargin);
		}
	}

	private void CalculateHorizontalMargins()
	{
		if (!yAxis.IsDeleted() && !yAxis.HasHiddenLabels())
		{
			float val = GetMaxYLabelWidth() + yLabelGap;
			leftMargin = (yAxis.HasLowLabels() ? val : minHorizontalMargin);
			rightMargin = (yAxis.HasLowLabels() ? minHorizontalMargin : val);
		}
		// Overhang from the first and last x labels can need more room than the y labels. The
		// overhangs are recomputed after each widening because they read GetXStep, which divides
		// GetPlotWidth. The loop ends once both margins cover the latest overhangs.
		float num = GetXLabelOverhang(true);
		float num2 = GetXLabelOverhang(false);
		while (leftMargin < num || rightMargin < num2)
		{
			leftMargin = Math.Max(leftMargin, num);
			rightMargin = Math.Max(rightMargin, num2);
			num = GetXLabelOverhang(true);
			num2 = GetXLabelOverhang(false);
		}
	}

	private float GetXLabelOverhang(bool atStart)
	{
		if (xAxis.IsDeleted() || xAxis.HasHiddenLabels())
		{
			return 0f;
		}
		// Reversal flips which end is visually at the start, so the XOR picks the label at the
		// requested edge.
		SizeF sizeF = GetEdgeLabelSize(xAxis.IsReversed() ^ atStart);
		if (!AreXLabelsRotated())
		{
			// Flat labels are centred on their tick and stick out half their width. Between
			// categories they sit inside the cell and stick out nothing.
			if (xAxis.IsBetweenCategories())
			{
				return 0f;
			}
			return sizeF.Width / 2f;
		}
		float extent = GetRotatedExtent(sizeF);
		// A rotated label extends toward only one side, which is set by the label position. The
		// other side gets no overhang.
		if (xAxis.HasLowLabels() != atStart)
		{
			return 0f;
		}
		if (xAxis.IsBetweenCategories())
		{
			return extent - GetXStep() / 2f;
		}
		return extent;
	}

	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		int index;
		AxisScale scale;
		if (fromStart)
		{
			index = 0;
			scale = xAxis.GetMajorScales()[index];
			// Scans inward past scales that have no label, so the edge label measured is one that
			// is actually drawn.
			while (scale.GetLabelKind() == AxisLabelKind.None && index < xAxis.GetMajorScales().Length)
			{
				scale = xAxis.GetMajorScales()[index++];
			}
		}
		else
		{
			index = xAxis.GetMajorScales().Length - 1;
			scale = xAxis.GetMajorScales()[index];
			while (scale.GetLabelKind() == AxisLabelKind.None && index >= 0)
			{
				scale = xAxis.GetMajorScales()[index--];
			}
		}
		TextBlock label = scale.CreateLabel(context.GetTextMeasurer(), xAxis.GetTextFormat(), xAxis.GetLineFormat(), context);
		return label.GetBounds().Size;
	}

	private SizeF MeasureLabels(AxisScale[] scales, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		for (int i = 0; i < scales.Length; i++)
		{
			TextBlock label = scales[i].CreateLabel(context.GetTextMeasurer(), axis.GetTextFormat(), axis.GetLineFormat(), context);
			width = Math.Max(width, label.GetBounds().Width);
			height = Math.Max(height, label.GetBounds().Height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Projects each side of the box at 45 degrees, where each contributes its length divided by
	/// the square root of 2. Example: 60 by 20 gives 42.43 + 14.14 = 56.57.
	/// </summary>
	private static float GetRotatedExtent(SizeF size)
	{
		float num = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float num2 = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return num + num2;
	}
}
