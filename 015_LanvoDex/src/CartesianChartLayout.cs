/*
 * Lays out and draws a cartesian chart plane with two axes. It sizes the margins around the plot
 * from measured axis labels, maps category/value pairs to canvas points, and draws grid lines,
 * axis lines, ticks and labels. LayoutPlane sets the left and right margins from the value-axis
 * labels, then the top and bottom margins from the category labels, then adjusts for custom
 * crossing points and clamps every margin to its minimum. Every drawing method positions through
 * MapToPlane, which reads the margins and plot size. Whether category labels are rotated feeds
 * into margin size, edge overhang and label placement.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Plane where the category and value axes cross at right angles; the label sizes it measures are
/// cached per instance.
/// </summary>
internal class CartesianChartLayout : ChartPlaneBase {

    /// <summary>
    /// Widest width and tallest height among the category-axis major labels, measured lazily.
    /// SizeF.Empty means "not measured", so a measured size of zero is measured again on every
    /// call.
    /// </summary>
    private SizeF categoryLabelSizeCache;
    private SizeF valueLabelSizeCache;

    /// <summary>
    /// The caches are reset before Initialize runs, so any label measurement made during
    /// initialization starts from fresh values.
    /// </summary>
    internal CartesianChartLayout(AxisGroup primaryAxis, AxisGroup secondaryAxis, ChartPlaneModel model, RectangleF planeBounds, bool adjustLayout) : base (primaryAxis, secondaryAxis, model, planeBounds) {
    	categoryLabelSizeCache = SizeF.Empty;
    	valueLabelSizeCache = SizeF.Empty;
    	Initialize(adjustLayout);
    }

    public override DmlChartPlaneType PlaneType() {
    	return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Pixels per value unit. For example, a plot height of 200 over a range of 50 gives 4.
    /// </summary>
    private float ValueAxisScale() {
    	return PlotHeight() / valueAxis.GetRange();
    }

    private float CategoryAxisScale() {
    	return PlotWidth() / categoryAxis.GetRange();
    }

    /// <summary>
    /// Axis units between the axis's starting end and the crossing point; a reversed axis starts at
    /// its maximum. With min 0, max 100 and a crossing at 30, this gives 30 unreversed and 70
    /// reversed.
    /// </summary>
    private float ValueCrossSpan() {
    	if (valueAxis.IsReversed())
    	{
    	    return Math.Abs(valueAxis.GetMaximum() - valueAxis.GetCrossesAt());
    	}
    	else
    	{
    	    return Math.Abs(valueAxis.GetCrossesAt() - valueAxis.GetMinimum());
    	}
    }

    /// <summary>
    /// The part of the range beyond the crossing, such as 70 in the unreversed example above.
    /// </summary>
    private float ValueRemainingSpan() {
    	return valueAxis.GetRange() - ValueCrossSpan();
    }

    private float CategoryCrossSpan() {
    	if (categoryAxis.IsReversed())
    	{
    	    return Math.Abs(categoryAxis.GetMaximum() - categoryAxis.GetCrossesAt());
    	}
    	else
    	{
    	    return Math.Abs(categoryAxis.GetCrossesAt() - categoryAxis.GetMinimum());
    	}
    }

    private float CategoryRemainingSpan() {
    	return categoryAxis.GetRange() - CategoryCrossSpan();
    }

    /// <summary>
    /// Labels rotate when the widest label is wider than the room between shown labels. For
    /// example, a spacing of 20 with an interval of 2 gives 40, so a 45-wide label rotates.
    /// </summary>
    private bool AreCategoryLabelsRotated() {
    	return CategoryLabelWidth() > CategoryTickSpacing() * CategoryLabelInterval();
    }

    private float ValueLabelWidth() {
    	return ValueLabelSize().Width;
    }

    private float CategoryLabelWidth() {
    	return CategoryLabelSize().Width;
    }

    /// <summary>
    /// Vertical room the category labels need: the extent of a 45-degree tilt when rotated,
    /// otherwise the tallest label's height.
    /// </summary>
    private float CategoryLabelExtent() {
    	return AreCategoryLabelsRotated() ? RotatedExtent(CategoryLabelSize()) : CategoryLabelSize().Height;
    }

    private float ValueTickSpacing() {
    	// Fewer than two keep the divisor at one.
    	return PlotHeight() / Math.Max(valueAxis.GetMajorItems().Length - 1, 1);
    }

    /// <summary>
    /// Number of major ticks per shown label, chosen by GridMath from the tick spacing and the axis
    /// text properties.
    /// </summary>
    private int ValueLabelInterval() {
    	return GridMath.GetLabelInterval(ValueTickSpacing(), valueAxis.GetTextProperties(), context);
    }

    private float CategoryTickSpacing() {
    	return PlotWidth() / Math.Max(categoryAxis.GetMajorItems().Length - 1, 1);
    }

    private int CategoryLabelInterval() {
    	return GridMath.GetLabelInterval(CategoryTickSpacing(), categoryAxis.GetTextProperties(), context);
    }

    /// <summary>
    /// On a cross-between axis, points sit midway between ticks, so positions shift by half a tick
    /// spacing.
    /// </summary>
    private float CategoryHalfSpacing() {
    	return categoryAxis.IsCrossBetween() ? CategoryTickSpacing() / 2f : 0f;
    }

    private float ValueHalfSpacing() {
    	return valueAxis.IsCrossBetween() ? ValueTickSpacing() / 2f : 0f;
    }

    /// <summary>
    /// Measures every major label once, then serves the cached maximum size.
    /// </summary>
    private SizeF CategoryLabelSize() {
    	if (categoryLabelSizeCache.IsEmpty) {
    		categoryLabelSizeCache = MeasureLabels(categoryAxis.GetMajorItems(), categoryAxis);
    	}
    	return categoryLabelSizeCache;
    }

    private SizeF ValueLabelSize() {
    	if (valueLabelSizeCache.IsEmpty) {
    		valueLabelSizeCache = MeasureLabels(valueAxis.GetMajorItems(), valueAxis);
    	}
    	return valueLabelSizeCache;
    }

    public override PointF OriginPoint() {
    	return MapToPlane(categoryAxis.GetCrossesAt(), valueAxis.GetCrossesAt());
    }

    /// <summary>
    /// Which argument is the category depends on categoriesAlongX. The result is shifted right and
    /// up by the half spacings so that cross-between axes place points between ticks.
    /// </summary>
    public override PointF TransformPoint(float first, float second) {
    	float x;
    	float y;
    	PointF result;
    	x = categoriesAlongX ? first : second;
    	y = categoriesAlongX ? second : first;
    	result = MapToPlane(x, y);
    	return new PointF(result.X + CategoryHalfSpacing(), result.Y - ValueHalfSpacing());
    }

    /// <summary>
    /// Offsets each value from its axis minimum, scales it and flips it as needed; canvas y grows
    /// downward, so an unreversed value axis is measured up from the plot bottom. Example: min 0,
    /// range 100, plot height 200, marginTop 10, value 25 gives y = 200 - 50 + 10 = 160, or 60 if
    /// the axis is reversed.
    /// </summary>
    private PointF MapToPlane(float categoryValue, float value) {
    	float x;
    	float y;
    	categoryValue -= categoryAxis.GetMinimum();
    	value -= valueAxis.GetMinimum();
    	x = categoryAxis.IsReversed() ? PlotWidth() - categoryValue * CategoryAxisScale() : categoryValue * CategoryAxisScale();
    	x += marginLeft;
    	y = valueAxis.IsReversed() ? value * ValueAxisScale() : PlotHeight() - value * ValueAxisScale();
    	y += marginTop;
    	return new PointF(x, y);
    }

    /// <summary>
    /// Draws only the category grid lines, spanning the full value range. Minor lines go first so
    /// that major lines are painted over them.
    /// </summary>
    protected override void DrawCategoryAxis() {
    	var start = MapToPlane(categoryAxis.GetCrossesAt(), valueAxis.GetMinimum());
    	var end = MapToPlane(categoryAxis.GetCrossesAt(), valueAxis.GetMaximum());
    	if (categoryAxis.GetMinorGridLines() != null) {
    		DrawGridLines(categoryAxis, start, end, true, false);
    	}
    	if (categoryAxis.GetMajorGridLines() != null) {
    		DrawGridLines(categoryAxis, start, end, true, true);
    	}
    }

    protected override void DrawValueAxis() {
    	var start = MapToPlane(categoryAxis.GetMinimum(), valueAxis.GetCrossesAt());
    	var end = MapToPlane(categoryAxis.GetMaximum(), valueAxis.GetCrossesAt());
    	if (valueAxis.GetMinorGridLines() != null) {
    		DrawGridLines(valueAxis, start, end, false, false);
    	}
    	if (valueAxis.GetMajorGridLines() != null) {
    		DrawGridLines(valueAxis, start, end, false, true);
    	}
    }

    /// <summary>
    /// Each item's value is passed as both coordinates. Only X is kept for category lines and only
    /// Y for value lines; the given start and end supply the fixed coordinate.
    /// </summary>
    private void DrawGridLines(AxisGroup axis, PointF lineStart, PointF lineEnd, bool isCategory, bool isMajor) {
    	ChartItem[] points;
    	if (isMajor) {
    		points = axis.GetMajorItems();
    	} else {
    		points = axis.GetMinorItems();
    	}
    	ChartLabelSet axisLine;
    	if (isMajor) {
    		axisLine = axis.GetMajorGridLines();
    	} else {
    		axisLine = axis.GetMinorGridLines();
    	}
    	foreach(var gridLine in points) {
    		var position = MapToPlane(gridLine.GetValue(), gridLine.GetValue());
    		var start = isCategory ? new PointF(position.X, lineStart.Y) : new PointF(lineStart.X, position.Y);
    		var end = isCategory ? new PointF(position.X, lineEnd.Y) : new PointF(lineEnd.X, position.Y);
    		DrawGridLine(start, end, axisLine, isMajor);
    	}
    }

    /// <summary>
    /// Draws the axis line at the value crossing and a tick at every major item. Labels appear only
    /// at indices divisible by the label interval; an interval of 3 labels items 0, 3, 6. Ticks
    /// point up when the axis is at the Top and down otherwise.
    /// </summary>
    protected override void LayoutCategoryLabels() {
    	var start = MapToPlane(categoryAxis.GetMinimum(), valueAxis.GetCrossesAt());
    	var end = MapToPlane(categoryAxis.GetMaximum(), valueAxis.GetCrossesAt());
    	DrawLine(start, end, categoryAxis.GetShapeProperties());
    	for(int i = 0; i < categoryAxis.GetMajorItems().Length; i ++) {
    		var tick = categoryAxis.GetMajorItems()[i];
    		var point = MapToPlane(tick.GetValue(), valueAxis.GetCrossesAt());
    		//draw major tick
    		var point2 = new PointF(point.X, point.Y - (categoryAxis.GetPosition() == AxisPosition.Top ? categoryTickLength : - categoryTickLength));
    		DrawLine(point2, point, categoryAxis.GetShapeProperties());
    		if (i % CategoryLabelInterval() != 0) {
    			continue;
    		}
    		RenderLabel(tick, false);
    	}
    }

    /// <summary>
    /// Same pattern for the value axis. Ticks point left when the axis is on the Left and right
    /// otherwise.
    /// </summary>
    protected override void LayoutValueLabels() {
    	var start = MapToPlane(categoryAxis.GetCrossesAt(), valueAxis.GetMinimum());
    	var end = MapToPlane(categoryAxis.GetCrossesAt(), valueAxis.GetMaximum());
    	DrawLine(start, end, valueAxis.GetShapeProperties());
    	for(int i = 0; i < valueAxis.GetMajorItems().Length; i ++) {
    		var tick = valueAxis.GetMajorItems()[i];
    		var point = MapToPlane(categoryAxis.GetCrossesAt(), tick.GetValue());
    		//draw major tick
    		var point2 = new PointF(point.X - (valueAxis.GetPosition() == AxisPosition.Left ? valueTickLength : - valueTickLength), point.Y);
    		DrawLine(point2, point, valueAxis.GetShapeProperties());
    		if (i % ValueLabelInterval() != 0) {
    			continue;
    		}
    		RenderLabel(tick, true);
    	}
    }

    /// <summary>
    /// Category labels sit at the value axis's label anchor, and value labels at the category
    /// axis's anchor. Value labels are centred vertically on their tick and placed left of the
    /// anchor when the label position is high. Category labels go below the anchor when high, above
    /// it otherwise.
    /// </summary>
    protected override void DrawLabel(ChartItem item, bool isValueAxis) {
    	float categoryValue;
    	float value;
    	AxisGroup axis;
    	if (isValueAxis) {
    		categoryValue = categoryAxis.GetLabelAnchor();
    		value = item.GetValue();
    		axis = valueAxis;
    	} else {
    		categoryValue = item.GetValue();
    		value = valueAxis.GetLabelAnchor();
    		axis = categoryAxis;
    	}
    	var position = MapToPlane(categoryValue, value);
    	var size = item.CreateTextBlock(context.GetFontCache(), axis.GetTextProperties(), axis.GetShapeProperties(), context);
    	float y = position.Y;
    	float x = position.X;
    	if (isValueAxis) {
    		y += -ValueHalfSpacing() - size.GetBounds().Height / 2f;
    		x += axis.IsLabelPositionHigh() ? -(size.GetBounds().Width + valueLabelOffset) : valueLabelOffset;
    	} else {
    		y += axis.IsLabelPositionHigh() ? categoryLabelOffset : -(size.GetBounds().Height + categoryLabelOffset);
    		if (!AreCategoryLabelsRotated()) {
    			x += CategoryHalfSpacing() - size.GetBounds().Width / 2f;
    		} else {
    			// Rotated labels are aligned by their edge nearest the axis rather than centred,
    			// so the pivot below lands on the tick.
    			x += axis.IsLabelPositionHigh() ? CategoryHalfSpacing() - size.GetBounds().Width : CategoryHalfSpacing();
    		}
    	}
    	var location = new PointF(x, y);
    	size.GetElement().GetTransform().Translate(location.X, location.Y);
    	// The element is wrapped in its own layer so the rotation turns it about the pivot without
    	// altering the translation already applied to it.
    	var rotation = new PdfLayer();
    	rotation.AddChild(size.GetElement());
    	if (!isValueAxis && AreCategoryLabelsRotated()) {
    		// The pivot is the label corner nearest the axis: top-right for high labels,
    		// bottom-left otherwise.
    		var pivotX = axis.IsLabelPositionHigh() ? location.X + size.GetBounds().Width : location.X;
    		var pivotY = axis.IsLabelPositionHigh() ? location.Y : location.Y + size.GetBounds().Height;
    		rotation.SetTransform(new ShapeTransform());
    		rotation.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
    	}
    	context.GetCanvas().AddChild(rotation);
    }

    /// <summary>
    /// Space per bar within one tick gap. The gap percent adds a fraction of a bar: a spacing of
    /// 60, divisor 2 and gap 50 gives 60 / 2.5 = 24.
    /// </summary>
    internal float ComputeTickOffset(int divisor, int gapPercent) {
    	if (categoriesAlongX) {
    		return CategoryTickSpacing() / (divisor + gapPercent / 100f);
    	} else {
    		return ValueTickSpacing() / (divisor + gapPercent / 100f);
    	}
    }


    /// <summary>
    /// The crossing adjustment starts from the margins set by the two steps before it, so their
    /// order matters.
    /// </summary>
    protected override void LayoutPlane() {
    	LayoutValueAxisMargins();
    	LayoutCategoryAxisMargins();
    	AdjustMarginsForCrossing();
    }

    /// <summary>
    /// With a custom crossing, the axis labels sit at the crossing rather than the plot edge. The
    /// margin on the label side is then scaled by the share of the range on that side, or replaced
    /// by a minimum. ClampMargins runs last so that no result falls below the minimums.
    /// </summary>
    private void AdjustMarginsForCrossing() {
    	if (categoryAxis.HasCustomCrossing()) {
    		if (categoryAxis.IsLabelPositionHigh()) {
    			marginBottom = ComputeCrossingMargin(marginBottom, bounds.Height, ValueCrossSpan(), valueAxis.GetRange(), minVerticalMargin);
    		} else {
    			marginTop = ComputeCrossingMargin(marginTop, bounds.Height, ValueRemainingSpan(), valueAxis.GetRange(), minVerticalMargin);
    		}
    	}
    	if (valueAxis.HasCustomCrossing()) {
    		if (valueAxis.IsLabelPositionHigh()) {
    			marginLeft = ComputeCrossingMargin(marginLeft, bounds.Width, CategoryCrossSpan(), categoryAxis.GetRange(), ComputeLabelOverhang(true));
    		} else {
    			marginRight = ComputeCrossingMargin(marginRight, bounds.Width, CategoryRemainingSpan(), categoryAxis.GetRange(), ComputeLabelOverhang(false));
    		}
    	}
    	ClampMargins();
    }

    private void ClampMargins() {
    	marginLeft = Math.Max(marginLeft, minHorizontalMargin);
    	marginRight = Math.Max(marginRight, minHorizontalMargin);
    	marginTop = Math.Max(marginTop, minVerticalMargin);
    	marginBottom = Math.Max(marginBottom, minVerticalMargin);
    }

    /// <summary>
    /// Example: margin 40, extent 100, span 30, range 100. Since 0.4 &gt; 0.3, the result is 0.7 *
    /// 40 = 28. With an extent of 400 instead, 0.1 &lt;= 0.3, so the fallback is returned.
    /// </summary>
    private static float ComputeCrossingMargin(float margin, float extent, float span, float range, float fallback) {
    	if (!(margin / extent <= span / range)) {
    		return (1f - span / range) * margin;
    	} else {
    		return fallback;
    	}
    }

    /// <summary>
    /// The label side gets the label extent plus the offset; high labels take the bottom. A deleted
    /// or label-less axis leaves the top and bottom margins untouched.
    /// </summary>
    private void LayoutCategoryAxisMargins() {
    	if (categoryAxis.IsDeleted() || categoryAxis.HasNoLabels()) {
    		return;
    	}
    	var verticalAxisWidth = CategoryLabelExtent() + categoryLabelOffset;
    	marginTop = categoryAxis.IsLabelPositionHigh() ? minVerticalMargin : verticalAxisWidth;
    	marginBottom = categoryAxis.IsLabelPositionHigh() ? verticalAxisWidth : minVerticalMargin;
    }

    /// <summary>
    /// Raising a margin to cover an overhang is followed by recomputing both overhangs. This
    /// repeats until neither the left nor the right margin is smaller than its overhang.
    /// </summary>
    private void LayoutValueAxisMargins() {
    	if (!valueAxis.IsDeleted() && !valueAxis.HasNoLabels()) {
    		var horizontalAxisHeight = ValueLabelWidth() + valueLabelOffset;
    		marginLeft = valueAxis.IsLabelPositionHigh() ? horizontalAxisHeight : minHorizontalMargin;
    		marginRight = valueAxis.IsLabelPositionHigh() ? minHorizontalMargin : horizontalAxisHeight;
    	}
    	var leadingOverhang = ComputeLabelOverhang(true);
    	var trailingOverhang = ComputeLabelOverhang(false);
    	while(marginLeft < leadingOverhang || marginRight < trailingOverhang) {
    		marginLeft = Math.Max(marginLeft, leadingOverhang);
    		marginRight = Math.Max(marginRight, trailingOverhang);
    		leadingOverhang = ComputeLabelOverhang(true);
    		trailingOverhang = ComputeLabelOverhang(false);
    	}
    }

    /// <summary>
    /// How far the edge category label reaches past the plot's left (leading) or right side; on a
    /// reversed axis the last label is at the left. An unrotated label is centred on its tick, so
    /// half its width overhangs, except on cross-between axes. A rotated label overhangs only on
    /// one side, and cross-between removes half a tick spacing from that overhang.
    /// </summary>
    private float ComputeLabelOverhang(bool isLeading) {
    	bool fromStart;
    	SizeF size;
    	if (categoryAxis.HasNoLabels() || categoryAxis.IsDeleted()) {
    		return 0f;
    	}
    	fromStart = isLeading ? !categoryAxis.IsReversed() : categoryAxis.IsReversed();
    	size = GetEdgeCategoryLabelSize(fromStart);
    	if (!AreCategoryLabelsRotated()) {
    		if (categoryAxis.IsCrossBetween()) {
    			return 0f;
    		}
    		return size.Width / 2f;
    	}
    	var extent = RotatedExtent(size);
    	if (isLeading != categoryAxis.IsLabelPositionHigh()) {
    		return 0f;
    	}
    	if (categoryAxis.IsCrossBetween()) {
    		return extent - CategoryTickSpacing() / 2f;
    	}
    	return extent;
    }

    /// <summary>
    /// Starts at the first or last major item and steps inward past items whose value type is
    /// Number. It then measures the item it stops on.
    /// </summary>
    private SizeF GetEdgeCategoryLabelSize(bool fromStart) {
    	int start;
    	ChartItem tick;
    	if (fromStart) {
    		start = 0;
    	} else {
    		start = categoryAxis.GetMajorItems().Length - 1;
    	}
    	tick = categoryAxis.GetMajorItems()[start];
    	if (fromStart) {
    		while(tick.GetValueType() == AxisValueType.Number && start < categoryAxis.GetMajorItems().Length) {
    			tick = categoryAxis.GetMajorItems()[start ++];
    		}
    	} else {
    		while(tick.GetValueType() == AxisValueType.Number && start >= 0) {
    			tick = categoryAxis.GetMajorItems()[start --];
    		}
    	}
    	var sizeObject = tick.CreateTextBlock(context.GetFontCache(), categoryAxis.GetTextProperties(), categoryAxis.GetShapeProperties(), context);
    	var size = sizeObject.GetBounds();
    	return size.Size;
    }

    /// <summary>
    /// Width and height are maximised separately, so the result may match no single label. An empty
    /// array yields SizeF.Empty, which the caches treat as unmeasured.
    /// </summary>
    private SizeF MeasureLabels(ChartItem[] items, AxisGroup axis) {
    	var maxWidth = 0f;
    	var maxHeight = 0f;
    	int i = 0;
    	while(i < items.Length) {
    		var sizeObject = items[i].CreateTextBlock(context.GetFontCache(), axis.GetTextProperties(), axis.GetShapeProperties(), context);
    		maxWidth = Math.Max(maxWidth, sizeObject.GetBounds().Width);
    		maxHeight = Math.Max(maxHeight, sizeObject.GetBounds().Height);
    		i ++;
    	}
    	return new SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// At 45 degrees, each side projects to side divided by the square root of 2; a 40 by 10 label
    /// gives about 28.28 + 7.07 = 35.36.
    /// </summary>
    private static float RotatedExtent(SizeF size) {
    	var width = (float)Math.Sqrt(size.Width * size.Width / 2f);
    	var height = (float)Math.Sqrt(size.Height * size.Height / 2f);
    	return width + height;
    }
}
