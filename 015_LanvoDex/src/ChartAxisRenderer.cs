/*
 * Maps chart axis values to drawing coordinates on a cartesian plane, lays out plot margins around
 * axis labels, and draws axis lines, tick marks, grid lines and category labels. Layout runs
 * first: the vertical label width sets the left or right margin, the horizontal label height sets
 * the top or bottom margin, and both are then scaled when an axis crosses inside the plot. Drawing
 * then goes through ToPlotPoint, which turns axis values into points using the margins and the
 * plot size. Label sizes are measured lazily and cached in two fields, and the rotate-or-not
 * decision for horizontal labels feeds the margins, the overhang and the label placement.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents cartesian axis renderer
/// </summary>
internal class ChartAxisRenderer : AxisRendererBase
{
    /// <summary>
    /// Cached widest and tallest horizontal label; SizeF.Empty marks it as not yet measured.
    /// </summary>
    private SizeF horizontalLabelSize;
    private SizeF verticalLabelSize;

    internal ChartAxisRenderer(Axis horizontal, Axis vertical, RenderContext context, RectangleF bounds, bool horizontalCategories)
        : base(horizontal, vertical, context, bounds)
    {
        // Reset before Initialize so the lazy size getters measure on first use rather than using
        // a stale value.
        horizontalLabelSize = SizeF.Empty;
        verticalLabelSize = SizeF.Empty;
        Initialize(horizontalCategories);
    }

    /// <summary>
    /// Gets current type of chart
    /// </summary>
    public override DmlChartPlaneType PlaneType { get { return DmlChartPlaneType.Cartesian; } }

    #region calculations

    /// <summary>
    /// Gets height of one value unit on the vertical axis.
    /// </summary>
    private float VerticalUnitStep { get { return GetPlotHeight() / verticalAxis.GetRange(); } }

    /// <summary>
    /// Gets width of one value unit on the horizontal axis.
    /// </summary>
    private float HorizontalUnitStep { get { return GetPlotWidth() / horizontalAxis.GetRange(); } }

    /// <summary>
    /// Distance in axis units from the axis start to the cross value, where the start is the
    /// maximum when the axis is reversed. For min 0, max 100 and cross 25 this is 25, or 75 when
    /// reversed.
    /// </summary>
    private float VerticalDistanceToCross
    {
        get
        {
            float distance = !verticalAxis.IsReversed()
                ? verticalAxis.GetCrossValue() - verticalAxis.GetMinimum()
                : verticalAxis.GetMaximum() - verticalAxis.GetCrossValue();
            return Math.Abs(distance);
        }
    }

    /// <summary>
    /// The rest of the range past the cross value; with range 100 and a distance-to-cross of 25
    /// this is 75.
    /// </summary>
    private float VerticalDistanceFromCross { get { return verticalAxis.GetRange() - VerticalDistanceToCross; } }

    private float HorizontalDistanceToCross
    {
        get
        {
            float distance = !horizontalAxis.IsReversed()
                ? horizontalAxis.GetCrossValue() - horizontalAxis.GetMinimum()
                : horizontalAxis.GetMaximum() - horizontalAxis.GetCrossValue();
            return Math.Abs(distance);
        }
    }

    private float HorizontalDistanceFromCross { get { return horizontalAxis.GetRange() - HorizontalDistanceToCross; } }

    /// <summary>
    /// Gets whether the horizontal labels do not fit and must be rotated.
    /// </summary>
    private bool RotateHorizontalLabels { get { return MaxHorizontalLabelWidth > HorizontalCategoryStep * HorizontalLabelInterval; } }

    /// <summary>
    /// Widest vertical label, which sets the left or right margin when the vertical labels are
    /// shown.
    /// </summary>
    private float MaxVerticalLabelWidth { get { return VerticalLabelSize.Width; } }

    private float MaxHorizontalLabelWidth { get { return HorizontalLabelSize.Width; } }

    /// <summary>
    /// Vertical space the horizontal labels take: their plain height, or the 45-degree rotated
    /// extent when they do not fit.
    /// </summary>
    private float HorizontalLabelHeight
    {
        get
        {
            if (!RotateHorizontalLabels)
                return HorizontalLabelSize.Height;

            return GetRotatedExtent(HorizontalLabelSize);
        }
    }

    /// <summary>
    /// Major items mark both ends of the axis, so n items give n - 1 steps. Fewer than two keep the
    /// divisor at one.
    /// </summary>
    private float VerticalCategoryStep { get { return GetPlotHeight() / Math.Max(verticalAxis.GetMajorItems().Length - 1, 1); } }

    /// <summary>
    /// Label interval N means only every N-th major item, counted from index 0, gets a label; the
    /// tick drawers test index % N.
    /// </summary>
    private int VerticalLabelInterval { get { return IndexCalculator.GetLabelInterval(VerticalCategoryStep, verticalAxis.GetNumberFormat(), renderContext); } }

    private float HorizontalCategoryStep { get { return GetPlotWidth() / Math.Max(horizontalAxis.GetMajorItems().Length - 1, 1); } }

    private int HorizontalLabelInterval { get { return IndexCalculator.GetLabelInterval(HorizontalCategoryStep, horizontalAxis.GetNumberFormat(), renderContext); } }

    /// <summary>
    /// Half a category step when values sit between categories, so points move to the middle of the
    /// slot; zero when they sit on the ticks.
    /// </summary>
    private float HorizontalHalfStep
    {
        get
        {
            if (!horizontalAxis.IsBetweenCategories())
                return 0f;

            return HorizontalCategoryStep / 2f;
        }
    }

    private float VerticalHalfStep
    {
        get
        {
            if (!verticalAxis.IsBetweenCategories())
                return 0f;

            return VerticalCategoryStep / 2f;
        }
    }

    /// <summary>
    /// Measured once from all major items and then reused. A zero-size result, for example with no
    /// items, counts as unmeasured, so it is measured again on the next access.
    /// </summary>
    private SizeF HorizontalLabelSize
    {
        get
        {
            if (horizontalLabelSize.IsEmpty)
                horizontalLabelSize = MeasureLabels(horizontalAxis.GetMajorItems(), horizontalAxis);

            return horizontalLabelSize;
        }
    }

    private SizeF VerticalLabelSize
    {
        get
        {
            if (verticalLabelSize.IsEmpty)
                verticalLabelSize = MeasureLabels(verticalAxis.GetMajorItems(), verticalAxis);

            return verticalLabelSize;
        }
    }

    /// <summary>
    /// Gets the point where both axes cross.
    /// </summary>
    public override PointF AnchorPoint()
    {
        // Both cross values go through the same mapping as data points, so the anchor follows
        // reversal and margins.
        return ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetCrossValue());
    }

    /// <summary>
    /// Converts a category and a value to the coordinates of the drawing area,
    /// shifted to the middle of the category.
    /// </summary>
    public override PointF MapPointWithOffset(float category, float value)
    {
        // When categories run vertically, as in horizontal bar charts, the category and value
        // coordinates swap.
        float horizontalValue = categoriesOnHorizontalAxis ? category : value;
        float verticalValue = categoriesOnHorizontalAxis ? value : category;

        PointF point = ToPlotPoint(horizontalValue, verticalValue);
        // Y is reduced because drawing Y grows downward, so moving up to the middle of a vertical
        // category means a smaller Y.
        return new PointF(point.X + HorizontalHalfStep, point.Y - VerticalHalfStep);
    }

    /// <summary>
    /// Converts the axis values to the coordinates of the drawing area.
    /// </summary>
    private PointF ToPlotPoint(float horizontalValue, float verticalValue)
    {
        // Values are shifted to start at the axis minimum before scaling. Example: minimum 0,
        // range 10, plot width 200 gives 20 per unit, so value 3 maps to x = 60, or 200 - 60 = 140
        // when reversed.
        horizontalValue -= horizontalAxis.GetMinimum();
        verticalValue -= verticalAxis.GetMinimum();

        float x = horizontalAxis.IsReversed()
            ? GetPlotWidth() - horizontalValue * HorizontalUnitStep
            : horizontalValue * HorizontalUnitStep;
        x += leftMargin;

        // Drawing Y grows downward, so an unreversed axis is flipped: with height 100 and 10 units
        // per 100, value 3 maps to y = 100 - 30 = 70 before the top margin.
        float y = verticalAxis.IsReversed()
            ? verticalValue * VerticalUnitStep
            : GetPlotHeight() - verticalValue * VerticalUnitStep;
        y += topMargin;

        return new PointF(x, y);
    }

    /// <summary>
    /// Splits one category step among count items plus a gap given as a percent of one item.
    /// Example: step 60, count 2, gap 150 gives 60 / 3.5, about 17.1.
    /// </summary>
    internal float ComputeScaleFactor(int count, int gapPercent)
    {
        float step = categoriesOnHorizontalAxis ? HorizontalCategoryStep : VerticalCategoryStep;
        return step / (count + gapPercent / 100f);
    }

    #endregion calculations

    #region drawing

    protected override void DrawHorizontalAxis()
    {
        // The start and end only provide the vertical extent, from the minimum to the maximum of
        // the vertical axis, for lines across the plot.
        PointF start = ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
        PointF end = ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());

        // Minor lines are drawn first so major lines are painted over them.
        if (horizontalAxis.GetMinorGridLines() != null)
            DrawGridLines(horizontalAxis, start, end, true, false);

        if (horizontalAxis.GetMajorGridLines() != null)
            DrawGridLines(horizontalAxis, start, end, true, true);
    }

    protected override void DrawVerticalAxis()
    {
        PointF start = ToPlotPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
        PointF end = ToPlotPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());

        if (verticalAxis.GetMinorGridLines() != null)
            DrawGridLines(verticalAxis, start, end, false, false);

        if (verticalAxis.GetMajorGridLines() != null)
            DrawGridLines(verticalAxis, start, end, false, true);
    }

    private void DrawGridLines(Axis axis, PointF start, PointF end, bool horizontal, bool major)
    {
        // The same axis supplies both the item positions and the line style, chosen by the major
        // flag.
        CategoryItem[] items = major ? axis.GetMajorItems() : axis.GetMinorItems();
        GridLineStyle style = major ? axis.GetMajorGridLines() : axis.GetMinorGridLines();

        for (int index = 0; index < items.Length; index++)
        {
            CategoryItem item = items[index];
            // The item value is passed for both coordinates, but only X is used for vertical lines
            // and only Y for horizontal ones, so the other coordinate never matters.
            PointF point = ToPlotPoint(item.GetValue(), item.GetValue());

            PointF from = horizontal ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF to = horizontal ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);

            DrawGridLine(from, to, style, major);
        }
    }

    /// <summary>
    /// Draws the horizontal axis line at the vertical cross value, then one tick for each major
    /// item and labels at the label interval.
    /// </summary>
    protected override void DrawHorizontalGridLines()
    {
        PointF start = ToPlotPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
        PointF end = ToPlotPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());
        DrawLine(start, end, horizontalAxis.GetFormat());

        for (int index = 0; index < horizontalAxis.GetMajorItems().Length; index++)
        {
            CategoryItem item = horizontalAxis.GetMajorItems()[index];
            PointF point = ToPlotPoint(item.GetValue(), verticalAxis.GetCrossValue());

            // Ticks point up from an axis placed at the top and down otherwise, so they face away
            // from the plot in the usual layouts.
            float tickY = horizontalAxis.GetPosition() == AxisPosition.Top
                ? point.Y - horizontalTickLength
                : point.Y + horizontalTickLength;

            PointF tickEnd = new PointF(point.X, tickY);
            DrawLine(tickEnd, point, horizontalAxis.GetFormat());

            if (index % HorizontalLabelInterval == 0)
                AddCategoryLabel(item, false);
        }
    }

    protected override void DrawVerticalGridLines()
    {
        // Draws the vertical axis line at the horizontal cross value, then ticks and labels for
        // its major items in the same way.
        PointF start = ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
        PointF end = ToPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());
        DrawLine(start, end, verticalAxis.GetFormat());

        for (int index = 0; index < verticalAxis.GetMajorItems().Length; index++)
        {
            CategoryItem item = verticalAxis.GetMajorItems()[index];
            PointF point = ToPlotPoint(horizontalAxis.GetCrossValue(), item.GetValue());

            // Ticks on a left-positioned axis point left, and in all other cases they point right.
            float tickX = verticalAxis.GetPosition() == AxisPosition.Left
                ? point.X - verticalTickLength
                : point.X + verticalTickLength;

            PointF tickEnd = new PointF(tickX, point.Y);
            DrawLine(tickEnd, point, verticalAxis.GetFormat());

            if (index % VerticalLabelInterval == 0)
                AddCategoryLabel(item, true);
        }
    }

    protected override void DrawCategoryLabel(CategoryItem item, bool vertical)
    {
        // A label sits at its item value along its own axis and at the other axis's label value
        // across it.
        float horizontalValue = vertical ? horizontalAxis.GetLabelValue() : item.GetValue();
        float verticalValue = vertical ? item.GetValue() : verticalAxis.GetLabelValue();
        Axis axis = vertical ? verticalAxis : horizontalAxis;

        PointF point = ToPlotPoint(horizontalValue, verticalValue);
        LabelElement label = item.CreateLabel(renderContext.GetDocument(), axis.GetNumberFormat(), axis.GetFormat(), renderContext);
        float top = point.Y;
        float left = point.X;

        if (vertical)
        {
            // Vertical labels are centred on their tick, moved up by half a category when values
            // sit between categories.
            top += -VerticalHalfStep - label.GetBounds().Height / 2f;
            // On the default side the label ends one gap left of the point, by its whole width
            // plus the gap; otherwise it starts one gap to the right.
            left += !axis.IsDefaultSide() ? horizontalLabelGap : -(label.GetBounds().Width + horizontalLabelGap);
        }
        else
        {
            // Horizontal labels go one gap below the point on the default side, or above it by
            // their height plus the gap.
            top += !axis.IsDefaultSide() ? -(label.GetBounds().Height + verticalLabelGap) : verticalLabelGap;

            if (!RotateHorizontalLabels)
                left += HorizontalHalfStep - label.GetBounds().Width / 2f;
            else
                left += !axis.IsDefaultSide() ? HorizontalHalfStep : HorizontalHalfStep - label.GetBounds().Width;
        }

        PointF position = new PointF(left, top);
        // The shape is moved into place first; the rotation is set on the surrounding group so it
        // pivots around the already-placed label.
        label.GetShape().GetTransform().Translate(position.X, position.Y);

        ElementContext group = new ElementContext();
        group.Add(label.GetShape());

        if (!vertical && RotateHorizontalLabels)
        {
            // The pivot is the label corner next to the tick, the top-right corner on the default
            // side, so the text slants away from the axis by 45 degrees.
            float pivotX = axis.IsDefaultSide() ? position.X + label.GetBounds().Width : position.X;
            float pivotY = axis.IsDefaultSide() ? position.Y : position.Y + label.GetBounds().Height;

            group.SetTransform(new ShapeTransform());
            group.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        renderContext.GetElements().Add(group);
    }

    #endregion drawing

    #region layout

    /// <summary>
    /// Order matters: vertical labels set the left and right margins, which the horizontal overhang
    /// checks build on; the crossing adjustment then scales margins that were already reserved.
    /// </summary>
    protected override void LayoutAxes()
    {
        ReserveVerticalLabelSpace();
        ReserveHorizontalLabelSpace();
        AdjustMarginsForCrossing();
    }

    private void AdjustMarginsForCrossing()
    {
        // Only an axis that crosses inside the plot moves its margin, because its labels then sit
        // inside the plot rather than in the reserved strip.
        if (horizontalAxis.IsCrossingInside())
        {
            if (horizontalAxis.IsDefaultSide())
                bottomMargin = AdjustMargin(bottomMargin, plotBounds.Height, VerticalDistanceToCross, verticalAxis.GetRange(), minVerticalMargin);
            else
                topMargin = AdjustMargin(topMargin, plotBounds.Height, VerticalDistanceFromCross, verticalAxis.GetRange(), minVerticalMargin);
        }

        if (verticalAxis.IsCrossingInside())
        {
            if (verticalAxis.IsDefaultSide())
                leftMargin = AdjustMargin(leftMargin, plotBounds.Width, HorizontalDistanceToCross, horizontalAxis.GetRange(), GetEdgeLabelOverhang(true));
            else
                rightMargin = AdjustMargin(rightMargin, plotBounds.Width, HorizontalDistanceFromCross, horizontalAxis.GetRange(), GetEdgeLabelOverhang(false));
        }

        // Clamping last keeps every margin at least the minimum even after AdjustMargin shrinks
        // it.
        ClampMargins();
    }

    private void ClampMargins()
    {
        leftMargin = Math.Max(leftMargin, minHorizontalMargin);
        rightMargin = Math.Max(rightMargin, minHorizontalMargin);
        topMargin = Math.Max(topMargin, minVerticalMargin);
        bottomMargin = Math.Max(bottomMargin, minVerticalMargin);
    }

    /// <summary>
    /// Returns the minimum when the axis line lies at least as far into the plot as the margin is
    /// deep. Example: margin 40 of 400 is 0.1 and distance 25 of range 100 is 0.25, so the result
    /// is the minimum; margin 120 gives 0.3, so the result is 0.75 * 120 = 90.
    /// </summary>
    private static float AdjustMargin(float margin, float total, float distance, float range, float minimum)
    {
        float marginRatio = margin / total;
        float distanceRatio = distance / range;

        if (marginRatio <= distanceRatio)
            return minimum;

        return (1f - distanceRatio) * margin;
    }

    private void ReserveHorizontalLabelSpace()
    {
        // With no horizontal labels, the top and bottom margins keep their earlier values.
        if (horizontalAxis.IsDeleted() || horizontalAxis.AreLabelsHidden())
            return;

        float space = HorizontalLabelHeight + verticalLabelGap;
        // The label strip goes on the default side, which is the bottom, and the opposite side
        // keeps only the minimum margin.
        topMargin = horizontalAxis.IsDefaultSide() ? minVerticalMargin : space;
        bottomMargin = horizontalAxis.IsDefaultSide() ? space : minVerticalMargin;
    }

    private void ReserveVerticalLabelSpace()
    {
        if (!verticalAxis.IsDeleted() && !verticalAxis.AreLabelsHidden())
        {
            float space = MaxVerticalLabelWidth + horizontalLabelGap;
            leftMargin = verticalAxis.IsDefaultSide() ? space : minHorizontalMargin;
            rightMargin = verticalAxis.IsDefaultSide() ? minHorizontalMargin : space;
        }

        // Even without vertical labels, the outermost horizontal labels may reach past the plot
        // edges, so the side margins must cover that overhang.
        float leftOverhang = GetEdgeLabelOverhang(true);
        float rightOverhang = GetEdgeLabelOverhang(false);

        // Overhang is recomputed each pass because it depends on RotateHorizontalLabels, which
        // uses HorizontalCategoryStep and thus GetPlotWidth. The loop stops once both margins
        // cover the latest overhang.
        while (leftMargin < leftOverhang || rightMargin < rightOverhang)
        {
            leftMargin = Math.Max(leftMargin, leftOverhang);
            rightMargin = Math.Max(rightMargin, rightOverhang);

            leftOverhang = GetEdgeLabelOverhang(true);
            rightOverhang = GetEdgeLabelOverhang(false);
        }
    }

    /// <summary>
    /// Gets how far the outermost horizontal label reaches beyond the plot edge.
    /// </summary>
    private float GetEdgeLabelOverhang(bool left)
    {
        if (horizontalAxis.IsDeleted() || horizontalAxis.AreLabelsHidden())
            return 0f;

        // The first major item is at the left unless the axis is reversed.
        bool first = left ? !horizontalAxis.IsReversed() : horizontalAxis.IsReversed();
        SizeF size = MeasureEdgeLabel(first);

        // A centred, unrotated label reaches half its width past an edge tick; between categories
        // it is centred in the first slot and does not reach past the edge.
        if (!RotateHorizontalLabels)
            return horizontalAxis.IsBetweenCategories() ? 0f : size.Width / 2f;

        float extent = GetRotatedExtent(size);

        // A rotated label extends only to one side of its tick: to the left on the default side,
        // so the right edge gets no overhang there.
        if (horizontalAxis.IsDefaultSide() ? !left : left)
            return 0f;

        // Between categories the tick sits half a step inside the edge, which covers that much of
        // the rotated extent.
        return horizontalAxis.IsBetweenCategories() ? extent - HorizontalCategoryStep / 2f : extent;
    }

    private SizeF MeasureEdgeLabel(bool first)
    {
        CategoryItem[] items = horizontalAxis.GetMajorItems();
        // Starts from the outermost item and moves inward past items whose kind is LabelKind.None,
        // so the measured label is one that is drawn.
        int index = first ? 0 : items.Length - 1;
        CategoryItem item = items[index];

        if (first)
        {
            while (item.GetKind() == LabelKind.None && index < items.Length)
                item = items[index++];
        }
        else
        {
            while (item.GetKind() == LabelKind.None && index >= 0)
                item = items[index--];
        }

        LabelElement label = item.CreateLabel(renderContext.GetDocument(), horizontalAxis.GetNumberFormat(), horizontalAxis.GetFormat(), renderContext);
        return label.GetBounds().Size;
    }

    /// <summary>
    /// Width and height are maximised separately, so the result can combine the width of one label
    /// with the height of another.
    /// </summary>
    private SizeF MeasureLabels(CategoryItem[] items, Axis axis)
    {
        float width = 0f;
        float height = 0f;

        for (int index = 0; index < items.Length; index++)
        {
            LabelElement label = items[index].CreateLabel(renderContext.GetDocument(), axis.GetNumberFormat(), axis.GetFormat(), renderContext);
            width = Math.Max(width, label.GetBounds().Width);
            height = Math.Max(height, label.GetBounds().Height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Gets the extent of a label rotated by 45 degrees.
    /// </summary>
    private static float GetRotatedExtent(SizeF size)
    {
        // Each side contributes its length times cos 45 degrees. Example: a 40 by 10 label gives
        // about 28.3 + 7.1 = 35.4.
        float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return widthPart + heightPart;
    }

    #endregion layout
}
