/*
 * Maps chart values to pixel positions inside the chart bounds and draws a two-axis cartesian
 * plot: gridlines, axis lines, ticks and tick labels. ArrangeElements sets the four margins from
 * measured label sizes, the axis cross positions and the first and last X labels, then enforces
 * minimum margins. ToPlotPoint turns axis values into points using the current margins and plot
 * size, and every drawing method goes through it. The widest and tallest labels for each axis are
 * measured once and kept in two fields, while rotation, tick spacing and label intervals are
 * worked out again on each call.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianChartRenderer : ChartRendererBase2
{
	/// <summary>
	/// Largest X label width and height, each taken separately; SizeF.Empty means not measured yet,
	/// so a measured size of zero is measured again on every request.
	/// </summary>
	private SizeF xLabelSizeCache;

	private SizeF yLabelSizeCache;

	internal CartesianChartRenderer(ChartAxis firstAxis, ChartAxis secondAxis, ChartArea area, RectangleF bounds, bool swapped)
		: base(firstAxis, secondAxis, area, bounds)
	{
		// Both caches start empty, so the first size request measures the labels.
		xLabelSizeCache = SizeF.Empty;
		yLabelSizeCache = SizeF.Empty;
		Initialize(swapped);
	}

	public override DmlChartPlaneType PlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Pixels per axis unit; for example, a plot height of 200 over a span of 50 gives 4.
	/// </summary>
	private float YScale()
	{
		return PlotHeight() / (float)YAxis.Span();
	}

	private float XScale()
	{
		return PlotWidth() / (float)XAxis.Span();
	}

	/// <summary>
	/// Axis units between the cross value and the minimum, or the maximum when reversed; with min
	/// 0, max 100 and cross 20 this is 20, or 80 if reversed.
	/// </summary>
	private float YSpanToCross()
	{
		return base.YAxis.IsReversed() ? Math.Abs(base.YAxis.Maximum() - base.YAxis.CrossValue()) : Math.Abs(base.YAxis.CrossValue() - base.YAxis.Minimum());
	}

	private float YSpanBeyondCross()
	{
		return base.YAxis.Span() - YSpanToCross();
	}

	private float XSpanToCross()
	{
		return base.XAxis.IsReversed() ? Math.Abs(base.XAxis.Maximum() - base.XAxis.CrossValue()) : Math.Abs(base.XAxis.CrossValue() - base.XAxis.Minimum());
	}

	private float XSpanBeyondCross()
	{
		return base.XAxis.Span() - XSpanToCross();
	}

	/// <summary>
	/// Rotate when the widest label exceeds the room between drawn labels; for example, spacing 30
	/// and interval 2 give 60, so a 70-wide label rotates.
	/// </summary>
	private bool XLabelsRotated()
	{
		return MaxXLabelWidth() > (float)XTickSpacing() * (float)XLabelInterval();
	}

	private float MaxYLabelWidth()
	{
		return YLabelSize().Width;
	}

	private float MaxXLabelWidth()
	{
		return XLabelSize().Width;
	}

	private float XLabelHeight()
	{
		return XLabelsRotated() ? DiagonalExtent(XLabelSize()) : XLabelSize().Height;
	}

	private float YTickSpacing()
	{
		// Spacing between major ticks. Fewer than two keep the divisor at one.
		return PlotHeight() / (float)Math.Max(YAxis.MajorItems().Length - 1, 1);
	}

	/// <summary>
	/// Only every n-th major label is drawn, with n taken from SliceStyler.LabelStep for the tick
	/// spacing and text properties.
	/// </summary>
	private int YLabelInterval()
	{
		return SliceStyler.LabelStep(YTickSpacing(), YAxis.TextProperties(), Context);
	}

	private float XTickSpacing()
	{
		return PlotWidth() / (float)Math.Max(XAxis.MajorItems().Length - 1, 1);
	}

	private int XLabelInterval()
	{
		return SliceStyler.LabelStep(XTickSpacing(), XAxis.TextProperties(), Context);
	}

	/// <summary>
	/// On a between-ticks axis, points and labels move half a tick so they sit mid-category.
	/// </summary>
	private float XHalfSpacing()
	{
		return XAxis.IsBetweenTicks() ? (XTickSpacing() / 2f) : 0f;
	}

	private float YHalfSpacing()
	{
		return YAxis.IsBetweenTicks() ? (YTickSpacing() / 2f) : 0f;
	}

	private SizeF XLabelSize()
	{
		if (xLabelSizeCache.IsEmpty)
		{
			xLabelSizeCache = MeasureLabels(base.XAxis.MajorItems(), base.XAxis);
		}
		return xLabelSizeCache;
	}

	private SizeF YLabelSize()
	{
		if (yLabelSizeCache.IsEmpty)
		{
			yLabelSizeCache = MeasureLabels(base.YAxis.MajorItems(), base.YAxis);
		}
		return yLabelSizeCache;
	}

	public override PointF OriginPoint()
	{
		return ToPlotPoint(base.XAxis.CrossValue(), base.YAxis.CrossValue());
	}

	/// <summary>
	/// Without swapping, first is the Y value and second the X value. The half-spacing shift moves
	/// right in X and up in Y, because screen Y grows downward.
	/// </summary>
	public override PointF MapPoint(float first, float second)
	{
		float xValue = (base.IsSwapped ? first : second);
		float yValue = (base.IsSwapped ? second : first);
		PointF point = ToPlotPoint(xValue, yValue);
		return new PointF(point.X + XHalfSpacing(), point.Y - YHalfSpacing());
	}

	/// <summary>
	/// Values are measured from the minimum and scaled. Y is flipped unless reversed: min 0, scale
	/// 2, plot height 200, top margin 10 and value 25 give 200 - 50 + 10 = 160.
	/// </summary>
	private PointF ToPlotPoint(float xValue, float yValue)
	{
		xValue -= base.XAxis.Minimum();
		yValue -= base.YAxis.Minimum();
		float offsetX = (base.XAxis.IsReversed() ? (PlotWidth() - xValue * XScale()) : (xValue * XScale()));
		float x = offsetX + LeftMargin;
		float offsetY = (base.YAxis.IsReversed() ? (yValue * YScale()) : (PlotHeight() - yValue * YScale()));
		float y = offsetY + TopMargin;
		return new PointF(x, y);
	}

	/// <summary>
	/// Vertical lines run from the Y minimum to the Y maximum; minor lines are drawn first, then
	/// major.
	/// </summary>
	protected override void RenderXGridlines()
	{
		PointF start = ToPlotPoint(base.XAxis.CrossValue(), base.YAxis.Minimum());
		PointF end = ToPlotPoint(base.XAxis.CrossValue(), base.YAxis.Maximum());
		if (base.XAxis.MinorGridlines() != null)
		{
			RenderGridlines(base.XAxis, start, end, true, false);
		}
		if (base.XAxis.MajorGridlines() != null)
		{
			RenderGridlines(base.XAxis, start, end, true, true);
		}
	}

	protected override void RenderYGridlines()
	{
		PointF start = ToPlotPoint(base.XAxis.Minimum(), base.YAxis.CrossValue());
		PointF end = ToPlotPoint(base.XAxis.Maximum(), base.YAxis.CrossValue());
		if (base.YAxis.MinorGridlines() != null)
		{
			RenderGridlines(base.YAxis, start, end, false, false);
		}
		if (base.YAxis.MajorGridlines() != null)
		{
			RenderGridlines(base.YAxis, start, end, false, true);
		}
	}

	private void RenderGridlines(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
	{
		ChartSeriesItem[] items = (major ? axis.MajorItems() : axis.MinorItems());
		AxisLabelSet gridlines = (major ? axis.MajorGridlines() : axis.MinorGridlines());
		foreach (ChartSeriesItem item in items)
		{
			// The value fills both coordinates, but only the one along this axis is kept; the
			// other comes from start or end.
			PointF point = ToPlotPoint(item.Value(), item.Value());
			PointF from = (vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y));
			PointF to = (vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y));
			DrawLine(from, to, gridlines, major);
		}
	}

	/// <summary>
	/// The axis line lies at the Y cross value. Each tick runs XTickLength up for a Top axis and
	/// down otherwise. Labels are drawn at indices that are multiples of the interval, so interval
	/// 3 gives items 0, 3, 6.
	/// </summary>
	protected override void LayoutXAxisLabels()
	{
		ChartSeriesItem[] items = base.XAxis.MajorItems();
		PointF start = ToPlotPoint(base.XAxis.Minimum(), base.YAxis.CrossValue());
		PointF end = ToPlotPoint(base.XAxis.Maximum(), base.YAxis.CrossValue());
		DrawLine(start, end, base.XAxis.LineStyle());
		for (int i = 0; i < items.Length; i++)
		{
			ChartSeriesItem item = items[i];
			PointF tickEnd = ToPlotPoint(item.Value(), base.YAxis.CrossValue());
			float tickY = ((base.XAxis.Position() == AxisPosition.Top) ? (tickEnd.Y - XTickLength) : (tickEnd.Y + XTickLength));
			PointF tickStart = new PointF(tickEnd.X, tickY);
			DrawLine(tickStart, tickEnd, base.XAxis.LineStyle());
			if (i % XLabelInterval() == 0)
			{
				DrawAxisLabel(item, false);
			}
		}
	}

	protected override void LayoutYAxisLabels()
	{
		ChartSeriesItem[] items = base.YAxis.MajorItems();
		PointF start = ToPlotPoint(base.XAxis.CrossValue(), base.YAxis.Minimum());
		PointF end = ToPlotPoint(base.XAxis.CrossValue(), base.YAxis.Maximum());
		DrawLine(start, end, base.YAxis.LineStyle());
		for (int i = 0; i < items.Length; i++)
		{
			ChartSeriesItem item = items[i];
			PointF tickEnd = ToPlotPoint(base.XAxis.CrossValue(), item.Value());
			float tickX = ((base.YAxis.Position() == AxisPosition.Left) ? (tickEnd.X - YTickLength) : (tickEnd.X + YTickLength));
			PointF tickStart = new PointF(tickX, tickEnd.Y);
			DrawLine(tickStart, tickEnd, base.YAxis.LineStyle());
			if (i % YLabelInterval() == 0)
			{
				DrawAxisLabel(item, true);
			}
		}
	}

	/// <summary>
	/// Y labels are centred on the tick, to the right of the anchor, or wholly to its left on an
	/// opposite axis. X labels move up by their height plus the offset, or down by the offset when
	/// opposite. Unrotated X labels are centred on the tick; rotated ones start at it, or end at it
	/// when opposite.
	/// </summary>
	protected override void RenderLabel(ChartSeriesItem item, bool isYAxis)
	{
		float xValue = (isYAxis ? base.XAxis.LabelCrossValue() : item.Value());
		float yValue = (isYAxis ? item.Value() : base.YAxis.LabelCrossValue());
		ChartAxis axis = (isYAxis ? base.YAxis : base.XAxis);
		PointF anchor = ToPlotPoint(xValue, yValue);
		TextBlock text = item.CreateText(Context.Measurer(), axis.TextProperties(), axis.LineStyle(), Context);
		float y = anchor.Y;
		float x = anchor.X;
		if (isYAxis)
		{
			y += -YHalfSpacing() - text.Bounds().Height / 2f;
			x += (!axis.IsOpposite() ? YLabelOffset : (-(text.Bounds().Width + YLabelOffset)));
		}
		else
		{
			y += (!axis.IsOpposite() ? (-(text.Bounds().Height + XLabelOffset)) : XLabelOffset);
			if (XLabelsRotated())
			{
				x += (!axis.IsOpposite() ? XHalfSpacing() : (XHalfSpacing() - text.Bounds().Width));
			}
			else
			{
				x += XHalfSpacing() - text.Bounds().Width / 2f;
			}
		}
		PointF position = new PointF(x, y);
		// The text is positioned before it is wrapped in a shape, so the rotation below acts on
		// the placed label.
		text.Element().Offset().Translate(position.X, position.Y);
		ShapeBuilder shape = new ShapeBuilder();
		shape.Add(text.Element());
		// The rotation is −45 degrees about the label's bottom-left corner, or its top-right
		// corner on the opposite side. This keeps the end nearest the axis at the tick.
		if (!isYAxis && XLabelsRotated())
		{
			float pivotX = position.X;
			if (axis.IsOpposite())
			{
				pivotX += text.Bounds().Width;
			}
			float pivotY = position.Y;
			if (!axis.IsOpposite())
			{
				pivotY += text.Bounds().Height;
			}
			// A new offset is set before RotateAt, so the rotation starts from a fresh offset.
			shape.Offset(new OffsetVector());
			shape.Offset().RotateAt(-45f, new PointF(pivotX, pivotY));
		}
		Context.Shapes().Add(shape);
	}

	/// <summary>
	/// Divides the category tick spacing among count items plus a gap fraction; spacing 60, count 2
	/// and gap 150 give 60 / 3.5, about 17.1.
	/// </summary>
	internal float ComputeStep(int count, int gapPercent)
	{
		return (base.IsSwapped ? XTickSpacing() : YTickSpacing()) / ((float)count + (float)gapPercent / 100f);
	}

	/// <summary>
	/// Label-driven margins are set first; scaling and clamping then act on those values.
	/// </summary>
	protected override void ArrangeElements()
	{
		LayoutYAxisMargins();
		LayoutXAxisMargins();
		AdjustMargins();
	}

	private void AdjustMargins()
	{
		if (XAxis.IsVisible())
		{
			if (XAxis.IsOpposite())
			{
				BottomMargin = ScaleMargin(BottomMargin, ChartBounds.Height, YSpanToCross(), YAxis.Span(), MinVerticalMargin);
			}
			else
			{
				TopMargin = ScaleMargin(TopMargin, ChartBounds.Height, YSpanBeyondCross(), YAxis.Span(), MinVerticalMargin);
			}
		}
		if (YAxis.IsVisible())
		{
			if (YAxis.IsOpposite())
			{
				LeftMargin = ScaleMargin(LeftMargin, ChartBounds.Width, XSpanToCross(), XAxis.Span(), EdgeLabelOverhang(true));
			}
			else
			{
				RightMargin = ScaleMargin(RightMargin, ChartBounds.Width, XSpanBeyondCross(), XAxis.Span(), EdgeLabelOverhang(false));
			}
		}
		ClampMargins();
	}

	private void ClampMargins()
	{
		LeftMargin = Math.Max(LeftMargin, MinHorizontalMargin);
		RightMargin = Math.Max(RightMargin, MinHorizontalMargin);
		TopMargin = Math.Max(TopMargin, MinVerticalMargin);
		BottomMargin = Math.Max(BottomMargin, MinVerticalMargin);
	}

	/// <summary>
	/// If the margin's share of the total is no more than the part's share of the span, the minimum
	/// is used. Otherwise the margin shrinks by the part's share: margin 40, total 400 (0.1), part
	/// 5, span 100 (0.05) give 0.95 × 40 = 38.
	/// </summary>
	private static float ScaleMargin(float margin, float total, float part, float span, float minimum)
	{
		float ratio = margin / total;
		float partRatio = part / span;
		return (!(ratio <= partRatio)) ? ((1f - partRatio) * margin) : minimum;
	}

	/// <summary>
	/// The label extent goes to the top margin, or to the bottom when the axis is opposite; the
	/// other side gets the minimum.
	/// </summary>
	private void LayoutXAxisMargins()
	{
		if (!base.XAxis.IsDeleted() && !base.XAxis.LabelsHidden())
		{
			float extent = XLabelHeight() + XLabelOffset;
			TopMargin = (base.XAxis.IsOpposite() ? MinVerticalMargin : extent);
			BottomMargin = (base.XAxis.IsOpposite() ? extent : MinVerticalMargin);
		}
	}

	/// <summary>
	/// The label width goes to the right margin, or to the left when opposite. The loop widens the
	/// margins to cover the edge-label overhang and measures the overhang again after each pass,
	/// since the overhang depends on rotation and tick spacing. It stops once both margins cover
	/// it.
	/// </summary>
	private void LayoutYAxisMargins()
	{
		if (!base.YAxis.IsDeleted() && !base.YAxis.LabelsHidden())
		{
			float extent = MaxYLabelWidth() + YLabelOffset;
			LeftMargin = (base.YAxis.IsOpposite() ? extent : MinHorizontalMargin);
			RightMargin = (base.YAxis.IsOpposite() ? MinHorizontalMargin : extent);
		}
		float leftOverhang = EdgeLabelOverhang(true);
		float rightOverhang = EdgeLabelOverhang(false);
		while (LeftMargin < leftOverhang || RightMargin < rightOverhang)
		{
			LeftMargin = Math.Max(LeftMargin, leftOverhang);
			RightMargin = Math.Max(RightMargin, rightOverhang);
			leftOverhang = EdgeLabelOverhang(true);
			rightOverhang = EdgeLabelOverhang(false);
		}
	}

	/// <summary>
	/// The left side uses the first label, or the last when reversed. Unrotated labels overhang by
	/// half their width unless between ticks. Rotated labels overhang only on the right for a
	/// normal axis and only on the left for an opposite one, less half a tick when between ticks.
	/// </summary>
	private float EdgeLabelOverhang(bool leftSide)
	{
		if (base.XAxis.IsDeleted() || base.XAxis.LabelsHidden())
		{
			return 0f;
		}
		bool fromStart = ((!leftSide) ? base.XAxis.IsReversed() : (!base.XAxis.IsReversed()));
		SizeF size = MeasureEdgeLabel(fromStart);
		if (!XLabelsRotated())
		{
			return base.XAxis.IsBetweenTicks() ? 0f : (size.Width / 2f);
		}
		float extent = DiagonalExtent(size);
		if (leftSide != base.XAxis.IsOpposite())
		{
			return 0f;
		}
		return base.XAxis.IsBetweenTicks() ? (extent - XTickSpacing() / 2f) : extent;
	}

	/// <summary>
	/// Starting from the chosen end, this walks inward past items whose content is Empty.
	/// </summary>
	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		ChartSeriesItem[] items = base.XAxis.MajorItems();
		int index = (fromStart ? 0 : (items.Length - 1));
		ChartSeriesItem item = items[index];
		if (fromStart)
		{
			while (item.Content() == ItemContent.Empty && index < items.Length)
			{
				item = items[index++];
			}
		}
		else
		{
			while (item.Content() == ItemContent.Empty && index >= 0)
			{
				item = items[index--];
			}
		}
		TextBlock text = item.CreateText(Context.Measurer(), base.XAxis.TextProperties(), base.XAxis.LineStyle(), Context);
		return text.Bounds().Size;
	}

	/// <summary>
	/// Width and height are maxima taken separately, so they may come from different labels; no
	/// items give 0 by 0.
	/// </summary>
	private SizeF MeasureLabels(ChartSeriesItem[] items, ChartAxis axis)
	{
		float maxWidth = 0f;
		float maxHeight = 0f;
		for (int i = 0; i < items.Length; i++)
		{
			TextBlock text = items[i].CreateText(Context.Measurer(), axis.TextProperties(), axis.LineStyle(), Context);
			maxWidth = Math.Max(maxWidth, text.Bounds().Width);
			maxHeight = Math.Max(maxHeight, text.Bounds().Height);
		}
		return new SizeF(maxWidth, maxHeight);
	}

	/// <summary>
	/// Each side projected at 45 degrees is its length divided by √2, so a 40 by 10 label gives
	/// about 28.3 + 7.1 = 35.4.
	/// </summary>
	private static float DiagonalExtent(SizeF size)
	{
		float halfWidth = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float halfHeight = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return halfWidth + halfHeight;
	}
}
