/*
 * Draws the depth axis of a 3-D cartesian chart. The depth size is turned into a per-category step
 * (deltaX, deltaY), and the plot margins grow so the receding depth and its labels fit. Back wall,
 * side wall and floor are filled polygons whose back corners are the front corners moved by the
 * full depth offset. Tick marks, labels and gridlines are drawn by stepping a point one category
 * (or one unit) deeper at a time. ComputeAxisExtents and LayoutPlotArea recompute the deltas
 * through UpdateScale and SetScale. The cached depthOffset keeps whatever deltas exist at its
 * first use, so the deltas must be final before anything asks for it.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class AxisRenderer : CartesianPlane
{
    /// <summary>
    /// Translation by the full depth (deltaX and -deltaY times the category count), created lazily
    /// and reused by GetDepthOffset.
    /// </summary>
    private IFont depthOffset;
    /// <summary>
    /// Horizontal shift per category, set only by SetScale; its sign decides whether depth margins
    /// grow on the right or the left.
    /// </summary>
    private float deltaX;
    /// <summary>
    /// Vertical shift per category; positive values push depth upward (translations use -deltaY)
    /// and grow the top margin.
    /// </summary>
    private float deltaY;
    /// <summary>
    /// Width of the widest category label, measured once so ExpandMarginsForDepth and
    /// ShrinkMarginsForDepth add and remove the same amount.
    /// </summary>
    private float labelWidth;
    private bool labelWidthMeasured;

    internal AxisRenderer(ChartModel chart, ChartOptions options, SeriesLayout layout, RectangleF bounds, bool isChartSpace)
        : base(chart, options, layout, bounds, isChartSpace)
    {
        // Margins are raised to at least what the current deltas require, so the depth has room
        // even before layout recomputes them.
        GetChartContext().Prepare();
        EnsureMinimumMargins();
    }

    public override void LayoutLabels()
    {
        // The four front corners of the plot rectangle come from the axis minimum and maximum; the
        // back corners below are the same points moved by the full depth.
        PointF bottomLeft = ScalePoint(horizontalAxis.GetScale().GetMinimum(), verticalAxis.GetScale().GetMinimum());
        PointF bottomRight = ScalePoint(horizontalAxis.GetScale().GetMaximum(), verticalAxis.GetScale().GetMinimum());
        PointF topLeft = ScalePoint(horizontalAxis.GetScale().GetMinimum(), verticalAxis.GetScale().GetMaximum());
        PointF topRight = ScalePoint(horizontalAxis.GetScale().GetMaximum(), verticalAxis.GetScale().GetMaximum());

        PointF backBottomLeft = GetDepthOffset().TransformPoint(bottomLeft);
        PointF backBottomRight = GetDepthOffset().TransformPoint(bottomRight);
        PointF backTopLeft = GetDepthOffset().TransformPoint(topLeft);
        PointF backTopRight = GetDepthOffset().TransformPoint(topRight);

        if (GetBackWallStyle() != null)
        {
            GraphicsPath backWall = CreateWall(backBottomLeft, backBottomRight, backTopRight, backTopLeft, GetBackWallStyle().GetOutline(), GetBackWallStyle().GetFill(), true);
            backWall.SetBrush(ShapeScaler.Scale(backWall.GetBrush(), 100f));
        }

        if (GetSideWallStyle() != null)
        {
            // The side wall joins the left front edge to the left back edge.
            GraphicsPath sideWall = CreateWall(bottomLeft, topLeft, backTopLeft, backBottomLeft, GetSideWallStyle().GetOutline(), GetSideWallStyle().GetFill(), true);
            sideWall.SetBrush(ShapeScaler.Scale(sideWall.GetBrush(), 50f));
        }

        // The floor runs along the category axis at the value axis's cross value; a horizontal
        // layout swaps which axis supplies the cross value.
        PointF floorStart = isHorizontal
            ? ScalePoint(horizontalAxis.GetScale().GetMinimum(), verticalAxis.GetScale().GetCrossValue())
            : ScalePoint(horizontalAxis.GetScale().GetCrossValue(), verticalAxis.GetScale().GetMinimum());
        PointF floorEnd = isHorizontal
            ? ScalePoint(horizontalAxis.GetScale().GetMaximum(), verticalAxis.GetScale().GetCrossValue())
            : ScalePoint(horizontalAxis.GetScale().GetCrossValue(), verticalAxis.GetScale().GetMaximum());
        PointF backFloorStart = GetDepthOffset().TransformPoint(floorStart);
        PointF backFloorEnd = GetDepthOffset().TransformPoint(floorEnd);

        if (GetFloorStyle() != null)
        {
            GraphicsPath floor = CreateWall(floorStart, floorEnd, backFloorEnd, backFloorStart, GetFloorStyle().GetOutline(), GetFloorStyle().GetFill(), true);
            floor.SetBrush(ShapeScaler.Scale(floor.GetBrush(), 75f));
        }
    }

    public override RectangleF GetBounds()
    {
        // With deltaX = -4, 5 categories and leftMargin 30, x = 30 - 20 = 10 and width is the plot
        // width + 20. With deltaY = 3 and topMargin 40, y = 25 and height is the plot height + 15.
        float x = deltaX < 0f ? leftMargin + deltaX * GetCategoryCount() : leftMargin;
        float y = deltaY > 0f ? topMargin - deltaY * GetCategoryCount() : topMargin;
        float width = GetPlotWidth() + Math.Abs(deltaX) * GetCategoryCount();
        float height = GetPlotHeight() + Math.Abs(deltaY) * GetCategoryCount();
        return new RectangleF(x, y, width, height);
    }

    internal IFont GetOffsetVector(int index, int gapPercent)
    {
        // Offset of slot index inside the depth: a share of the gap plus whole steps. With deltaX
        // 10, gap 150 and index 2: 10 / 2.5 = 4, times 0.75 = 3, plus 20 = 23.
        float offsetX = deltaX / (1 + gapPercent / 100f) * (gapPercent / 200f) + deltaX * index;
        float offsetY = deltaY / (1 + gapPercent / 100f) * (gapPercent / 200f) + deltaY * index;
        IFont offset = new IFont();
        offset.Translate(offsetX, -offsetY);
        return offset;
    }

    internal IFont GetOffset(int gapPercent)
    {
        // Depth of one slot once the gap share is removed: deltaX 10 with gap 150 gives 4.
        float offsetX = deltaX / (1 + gapPercent / 100f);
        float offsetY = deltaY / (1 + gapPercent / 100f);
        IFont offset = new IFont();
        offset.Translate(offsetX, -offsetY);
        return offset;
    }

    protected override void ComputeAxisExtents()
    {
        // The deltas are recomputed from the plot size the base class just set, and only then
        // added to the margins.
        base.ComputeAxisExtents();
        UpdateScale();
        ExpandMarginsForDepth();
    }

    protected override void LayoutPlotArea()
    {
        base.LayoutPlotArea();
        // The old depth is removed using the deltas from the previous expansion before UpdateScale
        // changes them; reversing these steps would leave the old depth in the margins.
        ShrinkMarginsForDepth();
        UpdateScale();
        ExpandMarginsForDepth();
        AdjustVerticalMargins();
    }

    protected override AxisLine BuildPrimaryTicks()
    {
        AxisLine line = base.BuildPrimaryTicks();
        // The base ticks are flipped under negative rotation when the category axis is at the
        // bottom; a top axis is moved onto the back plane.
        if (GetRotation() < 0 && horizontalAxis.GetPosition() == AxisPosition.Bottom)
        {
            line.Flip();
        }

        if (horizontalAxis.GetPosition() == AxisPosition.Top)
        {
            line.SetTransform(new IFont());
            line.GetTransform().Multiply(GetDepthOffset());
        }
        return line;
    }

    protected override AxisLine BuildSecondaryTicks()
    {
        AxisLine line = base.BuildSecondaryTicks();
        // Seen from the front (angle below 180), a right-side value axis belongs on the back
        // plane; seen from behind, a left-side one does.
        bool shifted = GetAngle() < 180
            ? verticalAxis.GetPosition() == AxisPosition.Right
            : verticalAxis.GetPosition() == AxisPosition.Left;
        if (shifted)
        {
            line.SetTransform(new IFont());
            line.GetTransform().Multiply(GetDepthOffset());
        }
        return line;
    }

    protected override void DrawAxisLine(AxisModel axis, PointF start, PointF end, bool isVertical, bool isMajor)
    {
        AxisLabel[] labels = isMajor ? axis.GetScale().GetMajorLabels() : axis.GetScale().GetMinorLabels();
        AxisElement lineStyle = isMajor ? axis.GetMajorGridlines() : axis.GetMinorGridlines();

        foreach (AxisLabel label in labels)
        {
            // Both coordinates get the label value, but only X is used for vertical lines and only
            // Y for horizontal ones.
            PointF point = ScalePoint(label.GetValue(), label.GetValue());
            PointF front = isVertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF frontEnd = isVertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            PointF back = GetDepthOffset().TransformPoint(front);
            PointF backEnd = GetDepthOffset().TransformPoint(frontEnd);

            // Each gridline is an L shape. From behind, an opposite-side axis runs along the back
            // and then comes forward at the end edge; otherwise it goes from front to back and
            // then along the back.
            if (axis.IsOnOppositeSide() && GetAngle() >= 180)
            {
                DrawPolyline(new PointF[] { back, backEnd, frontEnd }, lineStyle, isMajor);
            }
            else
            {
                DrawPolyline(new PointF[] { front, back, backEnd }, lineStyle, isMajor);
            }
        }
    }

    protected override void DrawTickMarks()
    {
        // No ticks or depth labels are drawn under negative rotation or without a live depth axis.
        if (GetRotation() < 0 || Axis() == null || Axis().IsDeleted())
        {
            return;
        }

        PointF first = ScalePoint(horizontalAxis.GetScale().GetMinimum(), verticalAxis.GetScale().GetCrossValue());
        PointF last = ScalePoint(horizontalAxis.GetScale().GetMaximum(), verticalAxis.GetScale().GetCrossValue());
        PointF left = first.X < last.X ? first : last;
        PointF right = first.X > last.X ? first : last;
        // The walk starts on the floor line at the end on the viewer's side: right when facing
        // front, left otherwise.
        PointF point = IsFacingFront() ? right : left;

        IFont step = new IFont();
        step.Translate(deltaX, -deltaY);

        // With n categories there are n + 1 boundaries, so 3 categories give indices 0 to 3 and
        // four ticks.
        for (int index = 0; index <= GetCategoryCount(); index++)
        {
            if (Axis().GetMajorTickMark() != TickMark.None)
            {
                float startX = point.X;
                float endX = point.X;
                switch (Axis().GetMajorTickMark())
                {
                    case TickMark.Cross:
                        // Cross extends both ways. Inside and Outside extend one way, with the
                        // direction flipped by IsFacingFront.
                        startX += verticalAxis.GetTickLength();
                        endX -= verticalAxis.GetTickLength();
                        break;
                    case TickMark.Inside:
                        startX += IsFacingFront() ? -verticalAxis.GetTickLength() : verticalAxis.GetTickLength();
                        break;
                    case TickMark.Outside:
                        startX += IsFacingFront() ? verticalAxis.GetTickLength() : -verticalAxis.GetTickLength();
                        break;
                }
                DrawLine(new PointF(startX, point.Y), new PointF(endX, point.Y), verticalAxis.GetLineStyle());
            }

            // The label for a slot sits between the boundary just ticked and the next one.
            PointF previous = point;
            point = step.TransformPoint(point);

            if (index % GetLabelInterval() == 0)
            {
                // MaxMin reverses the order: with 3 items, index 0 maps to 2 and index 3 maps to
                // -1. That value, and index 3 in normal order, fall outside the item range and are
                // skipped by DrawDepthLabel.
                int labelIndex = Axis().GetScaling().GetOrientation() == AxisOrientation.MaxMin
                    ? seriesLayout.GetItems().Count - (index + 1)
                    : index;
                DrawDepthLabel(labelIndex, previous, point);
            }
        }
    }

    protected override void DrawTitles()
    {
        if (Axis() == null || Axis().IsDeleted())
        {
            return;
        }

        // A missing major unit means one category; a missing minor unit means half the major unit.
        double majorUnit = double.IsNaN(Axis().GetMajorUnit()) ? 1d : Axis().GetMajorUnit();
        double minorUnit = double.IsNaN(Axis().GetMinorUnit()) ? majorUnit / 2d : Axis().GetMinorUnit();

        if (Axis().GetMinorGridlines() != null)
        {
            // Minor gridlines are drawn before major ones, then base titles last.
            DrawDepthGridLines(Axis().GetMinorGridlines(), minorUnit, false);
        }

        if (Axis().GetMajorGridlines() != null)
        {
            DrawDepthGridLines(Axis().GetMajorGridlines(), majorUnit, true);
        }

        base.DrawTitles();
    }

    private void DrawDepthGridLines(AxisElement lineStyle, double unit, bool isMajor)
    {
        if (lineStyle == null)
        {
            return;
        }

        IFont step = new IFont();
        step.Translate(deltaX * (float)unit, -deltaY * (float)unit);
        PointF horizontalStart = ScalePoint(horizontalAxis.GetScale().GetMinimum(), verticalAxis.GetScale().GetCrossValue());
        PointF horizontalEnd = ScalePoint(horizontalAxis.GetScale().GetMaximum(), verticalAxis.GetScale().GetCrossValue());
        PointF verticalStart = ScalePoint(horizontalAxis.GetScale().GetCrossValue(), verticalAxis.GetScale().GetMinimum());
        PointF verticalEnd = ScalePoint(horizontalAxis.GetScale().GetCrossValue(), verticalAxis.GetScale().GetMaximum());
        // The count is truncated: 5 categories with unit 2 give 2, so lines are drawn at depths 0,
        // 2 and 4. Unit 0.5 gives 10, so 11 lines are drawn.
        int count = (int)(GetCategoryCount() / unit);

        for (int i = 0; i <= count; i++)
        {
            // Each pass draws a copy of the floor line and of the value-axis line at the same
            // depth, then moves all four points one unit deeper.
            DrawGridLine(horizontalStart, horizontalEnd, lineStyle, isMajor);
            DrawGridLine(verticalStart, verticalEnd, lineStyle, isMajor);
            horizontalStart = step.TransformPoint(horizontalStart);
            horizontalEnd = step.TransformPoint(horizontalEnd);
            verticalStart = step.TransformPoint(verticalStart);
            verticalEnd = step.TransformPoint(verticalEnd);
        }
    }

    protected virtual void UpdateScale()
    {
        float size = isHorizontal ? GetPlotWidth() : GetPlotHeight();
        // The plot extent along the category direction is split over the division count, with at
        // least 1 to avoid dividing by zero. ComputeDepth turns that unit and the depth percent
        // into a depth.
        float unit = size / Math.Max(1, seriesLayout.GetDivisionCount());
        float depth = GeometryUtil.ComputeDepth(seriesLayout, unit, GetChartContext().GetDepthPercent());
        SetScale(depth);
    }

    protected void SetScale(float depth)
    {
        // The depth is projected by the sines of the two view angles: depth 20 at angle 30 gives
        // deltaX 10.
        deltaX = depth * (float)Math.Sin(ColorMath.ToRadians(GetAngle()));
        deltaY = depth * (float)Math.Sin(ColorMath.ToRadians(GetRotation()));
        // The total vertical depth is capped; both deltas are scaled by the same ratio so the
        // direction is kept. With plot height 200 and 5 categories the cap is 30, so deltaY 40
        // gives ratio 0.75, deltaY 30 and deltaX scaled to match.
        if (Math.Abs(GetMaxDepth()) < Math.Abs(deltaY))
        {
            float ratio = GetMaxDepth() / Math.Abs(deltaY);
            deltaY *= ratio;
            deltaX *= ratio;
        }
    }

    private void ExpandMarginsForDepth()
    {
        // Label room is added on the side where DrawDepthLabel places labels: right when facing
        // front, left otherwise.
        float width = HasDepthLabels() ? GetLabelWidth() : 0f;
        if (IsFacingFront())
        {
            rightMargin += width;
        }
        else
        {
            leftMargin += width;
        }

        if (deltaX > 0f)
        {
            rightMargin += deltaX * GetCategoryCount();
        }
        else
        {
            // Subtracting a negative deltaX grows the left margin; a zero deltaX lands here and
            // adds nothing.
            leftMargin -= deltaX * GetCategoryCount();
        }
    }

    private void ShrinkMarginsForDepth()
    {
        // This is the exact inverse of ExpandMarginsForDepth, provided the deltas and the cached
        // label width are unchanged since then.
        float width = HasDepthLabels() ? GetLabelWidth() : 0f;
        if (IsFacingFront())
        {
            rightMargin -= width;
        }
        else
        {
            leftMargin -= width;
        }

        if (deltaX > 0f)
        {
            rightMargin -= deltaX * GetCategoryCount();
        }
        else
        {
            leftMargin += deltaX * GetCategoryCount();
        }
    }

    private void AdjustVerticalMargins()
    {
        // The vertical depth goes on top when deltaY is positive; otherwise subtracting the
        // negative value grows the bottom.
        if (deltaY > 0f)
        {
            topMargin += deltaY * GetCategoryCount();
        }
        else
        {
            bottomMargin -= deltaY * GetCategoryCount();
        }
    }

    private void EnsureMinimumMargins()
    {
        leftMargin = Math.Max(leftMargin, GetLeftMarginNeed());
        rightMargin = Math.Max(rightMargin, GetRightMarginNeed());
        topMargin = Math.Max(topMargin, GetTopMarginNeed());
        bottomMargin = Math.Max(bottomMargin, GetBottomMarginNeed());
    }

    private GraphicsPath CreateWall(PointF first, PointF second, PointF third, PointF fourth, AxisElement outline, FillStyle fill, bool usePrimaryFont)
    {
        // The four corners are joined in order into a closed polygon. The wall is added to the
        // canvas and returned so the caller can rescale its brush.
        GraphicsPath wall = GraphicsPath.FromPolygon(new PointF[] { first, second, third, fourth }, true);
        if (usePrimaryFont)
        {
            GeometryUtil.ApplyStyle(wall, outline, fill, (FontKind)renderContext.GetTheme().GetPrimaryFontKind(), 0);
        }
        else
        {
            GeometryUtil.ApplyStyle(wall, outline, fill, (FontKind)renderContext.GetTheme().GetSecondaryFontKind(), 0);
        }

        renderContext.GetCanvas().Add((DrawingElement)wall);
        return wall;
    }

    private void DrawDepthLabel(int index, PointF start, PointF end)
    {
        // The range check drops indices below zero from reversed order and the index past the last
        // category.
        if (!HasDepthLabels() || index < 0 || index >= seriesLayout.GetItems().Count)
        {
            return;
        }

        TextBlock label = CreateLabel((SeriesItem)seriesLayout.GetItems()[index]);
        // Facing front, a label starts at the offset to the right; otherwise it moves left by its
        // own width plus the offset, so its right edge ends at the offset.
        float offset = IsFacingFront()
            ? Axis().GetLabelOffset()
            : -(label.GetBounds().Width + Axis().GetLabelOffset());
        // A date axis anchors the label at the slot start; otherwise it goes at the slot midpoint.
        PointF position = IsDateAxis()
            ? new PointF(start.X + offset, start.Y)
            : new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);

        IFont transform = label.GetElement().GetTransform();
        // Subtracting half the label height centres the label vertically on the position.
        transform.Translate(position.X, position.Y - label.GetBounds().Height / 2f);
        renderContext.GetCanvas().Add((DrawingElement)label.GetElement());
    }

    private float MeasureMaxLabelWidth()
    {
        float maxWidth = 0f;
        foreach (SeriesItem item in seriesLayout.GetItems())
        {
            // Each label is fully built just to measure it; with no items the width is 0.
            maxWidth = Math.Max(maxWidth, CreateLabel(item).GetBounds().Width);
        }
        return maxWidth;
    }

    private TextBlock CreateLabel(SeriesItem item)
    {
        FontInfo text = GeometryUtil.CreateText(item.GetName());
        return TextBlock.Create(
            text,
            Axis().GetTextProperties(),
            Axis().GetLineStyle(),
            renderContext.GetTheme().GetTextColors().GetForeground(),
            renderContext.GetTheme().GetTextColors().GetBackground(),
            renderContext.GetDevice(),
            renderContext,
            (FontKind)renderContext.GetTheme().GetLabelFontKind(),
            false);
    }

    internal float DeltaX()
    {
        return deltaX;
    }

    internal float DeltaY()
    {
        return deltaY;
    }

    internal AxisModel Axis()
    {
        // The depth axis is found on each call by the id stored in the series layout attributes,
        // and it can be null.
        return chart.GetAxes().FindById((int)seriesLayout.GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
    }

    private IFont GetDepthOffset()
    {
        if (depthOffset == null)
        {
            depthOffset = new IFont();
            // The deltas are read only here, at first use; later SetScale calls do not rebuild
            // this translation.
            depthOffset.Translate(deltaX * GetCategoryCount(), -deltaY * GetCategoryCount());
        }
        return depthOffset;
    }

    protected virtual int GetCategoryCount()
    {
        if (Axis() == null)
        {
            // Without a depth axis the count is 1, so depth products still give one step.
            return 1;
        }
        return seriesLayout.GetItems().Count;
    }

    protected virtual bool IsDateAxis()
    {
        return false;
    }

    protected virtual int GetRotation()
    {
        return GetChartContext().GetRotationX();
    }

    protected virtual int GetAngle()
    {
        return GetChartContext().GetRotationY();
    }

    protected ChartContext GetChartContext()
    {
        return chart.GetContext();
    }

    private float GetMaxDepth()
    {
        // Three quarters of the plot height, spread evenly over the categories.
        return GetPlotHeight() * 3f / 4f / GetCategoryCount();
    }

    private float GetLeftMarginNeed()
    {
        // The side the depth recedes toward needs the full depth; the other side gets the default
        // margin. With deltaX 0, both the left and right needs are 0.
        if (deltaX > 0f)
        {
            return GetDefaultHorizontalMargin();
        }
        return Math.Abs(deltaX * GetCategoryCount());
    }

    private float GetRightMarginNeed()
    {
        if (deltaX < 0f)
        {
            return GetDefaultHorizontalMargin();
        }
        return Math.Abs(deltaX * GetCategoryCount());
    }

    private float GetTopMarginNeed()
    {
        if (deltaY < 0f)
        {
            return GetDefaultVerticalMargin();
        }
        return Math.Abs(deltaY * GetCategoryCount());
    }

    private float GetBottomMarginNeed()
    {
        if (deltaY > 0f)
        {
            return GetDefaultVerticalMargin();
        }
        return Math.Abs(deltaY * GetCategoryCount());
    }

    private StyleSet GetFloorStyle()
    {
        return chart.GetFloor();
    }

    private StyleSet GetBackWallStyle()
    {
        return chart.GetBackWall();
    }

    private StyleSet GetSideWallStyle()
    {
        return chart.GetSideWall();
    }

    private bool IsFacingFront()
    {
        return GetAngle() < 180;
    }

    private float GetLabelWidth()
    {
        if (!labelWidthMeasured)
        {
            labelWidth = MeasureMaxLabelWidth();
            labelWidthMeasured = true;
        }
        return labelWidth;
    }

    private bool HasDepthLabels()
    {
        // Depth labels need non-negative rotation and a depth axis that is neither hidden nor
        // deleted.
        if (GetRotation() < 0 || Axis() == null || Axis().IsLabelHidden())
        {
            return false;
        }
        return !Axis().IsDeleted();
    }

    private int GetLabelInterval()
    {
        // How many boundaries lie between labels depends on the vertical step and the label text
        // properties.
        return GeometryUtil.ComputeLabelInterval(deltaY, Axis().GetTextProperties(), renderContext);
    }
}
