internal partial class CartesianChartPlane : ChartPlaneBase
{
    /// <summary>
    /// Both cached label sizes start as Empty, so the first read of XLabelsSize or YLabelsSize
    /// measures the labels. Initialize then runs with the caches in that state.
    /// </summary>
    internal CartesianChartPlane(AxisModel xAxis, AxisModel yAxis, ChartLayout layout, System.Drawing.RectangleF bounds, bool performLayout)
        : base(xAxis, yAxis, layout, bounds)
    {
        this.xLabelsSize = System.Drawing.SizeF.Empty;
        this.yLabelsSize = System.Drawing.SizeF.Empty;
        Initialize(performLayout);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType
    {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian; }
    }
    /// <summary>
    /// Pixels per Y axis unit. For example, a plot height of 200 over a range of 50 gives 4 pixels
    /// per unit. XScale below works the same way along the plot width.
    /// </summary>
    private float YScale
    {
        get { return PlotHeight() / YAxis.Range(); }
    }
    private float XScale
    {
        get { return PlotWidth() / XAxis.Range(); }
    }
    /// <summary>
    /// Counts the axis units on the low-value side of the crossing: from Minimum up to CrossesAt,
    /// or from Maximum down to it when the axis is reversed. For example, with min 0, max 100 and
    /// crossing at 30 (not reversed), this gives 30, and YValuesAboveCrossing gives the remaining
    /// 70.
    /// </summary>
    private float YValuesBelowCrossing
    {
        get
        {
            float distance;
            if (YAxis.IsReversed())
            {
                distance = YAxis.Maximum() - YAxis.CrossesAt();
            }
            else
            {
                distance = YAxis.CrossesAt() - YAxis.Minimum();
            }
            return System.Math.Abs(distance);
        }
    }
    private float YValuesAboveCrossing
    {
        get { return YAxis.Range() - YValuesBelowCrossing; }
    }
    /// <summary>
    /// Same split as the Y version, for the X axis: the units before the crossing, counted from the
    /// start of the drawn axis.
    /// </summary>
    private float XValuesBeforeCrossing
    {
        get
        {
            float distance;
            if (XAxis.IsReversed())
            {
                distance = XAxis.Maximum() - XAxis.CrossesAt();
            }
            else
            {
                distance = XAxis.CrossesAt() - XAxis.Minimum();
            }
            return System.Math.Abs(distance);
        }
    }
    private float XValuesAfterCrossing
    {
        get { return XAxis.Range() - XValuesBeforeCrossing; }
    }
    /// <summary>
    /// X labels count as rotated when the widest label is wider than the horizontal room a drawn
    /// label gets. That room is the label spacing times the step, since only every step-th label is
    /// drawn. For example, spacing 40 with step 1 and a widest label of 55 means the labels are
    /// rotated.
    /// </summary>
    private bool XLabelsRotated
    {
        get { return XLabelsWidth > XLabelSpacing * XLabelStep; }
    }
    private float YLabelsWidth
    {
        get { return YLabelsSize.Width; }
    }
    private float XLabelsWidth
    {
        get { return XLabelsSize.Width; }
    }
    /// <summary>
    /// A rotated label's vertical extent is the height of its box turned by 45 degrees, not its
    /// unrotated height.
    /// </summary>
    private float XLabelsHeight
    {
        get { return XLabelsRotated ? GetRotatedHeight(XLabelsSize) : XLabelsSize.Height; }
    }
    /// <summary>
    /// Distance between adjacent labels along the plot height. The Max with 1 keeps the divisor
    /// positive for zero or one label, in which case the whole height is used.
    /// </summary>
    private float YLabelSpacing
    {
        get { return PlotHeight() / System.Math.Max(YAxis.Labels().Length - 1, 1); }
    }
    private int YLabelStep
    {
        get { return TickMath.GetLabelInterval(YLabelSpacing, YAxis.TextFormat(), LayoutContext); }
    }
    private float XLabelSpacing
    {
        get { return PlotWidth() / System.Math.Max(XAxis.Labels().Length - 1, 1); }
    }
    private int XLabelStep
    {
        get { return TickMath.GetLabelInterval(XLabelSpacing, XAxis.TextFormat(), LayoutContext); }
    }
    /// <summary>
    /// When the axis sits between categories, values are shifted by half a label spacing so that
    /// points and labels land in the middle of a category slot instead of on its boundary.
    /// </summary>
    private float XCenterOffset
    {
        get { return XAxis.IsBetweenCategories() ? (XLabelSpacing / 2f) : 0f; }
    }
    private float YCenterOffset
    {
        get { return YAxis.IsBetweenCategories() ? (YLabelSpacing / 2f) : 0f; }
    }
    /// <summary>
    /// Lazily measured once and cached. Because the check is IsEmpty, a measurement that comes out
    /// as zero size is repeated on every read.
    /// </summary>
    private System.Drawing.SizeF XLabelsSize
    {
        get
        {
            if (xLabelsSize.IsEmpty)
            {
                xLabelsSize = MeasureLabels(XAxis.Labels(), XAxis);
            }
            return xLabelsSize;
        }
    }
    private System.Drawing.SizeF YLabelsSize
    {
        get
        {
            if (yLabelsSize.IsEmpty)
            {
                yLabelsSize = MeasureLabels(YAxis.Labels(), YAxis);
            }
            return yLabelsSize;
        }
    }
    /// <summary>
    /// The pixel where the two axes cross, found by mapping both crossing values through
    /// ValueToPoint.
    /// </summary>
    public override System.Drawing.PointF OriginPoint()
    {
        return this.ValueToPoint(XAxis.CrossesAt(), YAxis.CrossesAt());
    }
    /// <summary>
    /// In the vertical direction, the category runs along X and the value along Y; otherwise the
    /// two are swapped. The centre offsets then move the point right and up, with up subtracted
    /// because pixel Y grows downward.
    /// </summary>
    public override System.Drawing.PointF AdjustPoint(float category, float value)
    {
        float num;
        if (IsVerticalDirection)
        {
            num = category;
        }
        else
        {
            num = value;
        }
        float num2;
        if (IsVerticalDirection)
        {
            num2 = value;
        }
        else
        {
            num2 = category;
        }
        System.Drawing.PointF point = this.ValueToPoint(num, num2);
        return new System.Drawing.PointF(point.X + XCenterOffset, point.Y - YCenterOffset);
    }
    /// <summary>
    /// Maps axis values to pixels inside the plot. For example, with X from 0 to 100 over a
    /// 400-pixel plot (scale 4), x=25 gives 100, or 300 when reversed, plus LeftMargin. Y is
    /// flipped only when not reversed, because pixel Y grows downward, so the axis minimum lands at
    /// the bottom.
    /// </summary>
    private System.Drawing.PointF ValueToPoint(float xValue, float yValue)
    {
        xValue -= XAxis.Minimum();
        yValue -= YAxis.Minimum();

        float x;
        if (XAxis.IsReversed())
        {
            x = PlotWidth() - xValue * XScale;
        }
        else
        {
            x = xValue * XScale;
        }
        x += LeftMargin;

        float y;
        if (YAxis.IsReversed())
        {
            y = yValue * YScale;
        }
        else
        {
            y = PlotHeight() - yValue * YScale;
        }
        y += TopMargin;
        return new System.Drawing.PointF(x, y);
    }
    /// <summary>
    /// Vertical grid lines run from the Y minimum to the Y maximum. Minor lines are drawn first, so
    /// major lines are drawn over them.
    /// </summary>
    protected override void DrawXAxisLines()
    {
        System.Drawing.PointF p1 = ValueToPoint(XAxis.CrossesAt(), YAxis.Minimum());
        System.Drawing.PointF p2 = ValueToPoint(XAxis.CrossesAt(), YAxis.Maximum());
        if (XAxis.MinorGridlines() != null)
        {
            DrawGridLines(XAxis, p1, p2, true, false);
        }
        if (XAxis.MajorGridlines() != null)
        {
            DrawGridLines(XAxis, p1, p2, true, true);
        }
    }
    /// <summary>
    /// Horizontal grid lines run across the full X range, again with minor lines before major
    /// lines.
    /// </summary>
    protected override void DrawYAxisLines()
    {
        System.Drawing.PointF p1 = ValueToPoint(XAxis.Minimum(), YAxis.CrossesAt());
        System.Drawing.PointF p2 = ValueToPoint(XAxis.Maximum(), YAxis.CrossesAt());
        if (YAxis.MinorGridlines() != null)
        {
            DrawGridLines(YAxis, p1, p2, false, false);
        }
        if (YAxis.MajorGridlines() != null)
        {
            DrawGridLines(YAxis, p1, p2, false, true);
        }
    }
    /// <summary>
    /// Each label value is passed as both coordinates to ValueToPoint. Only the coordinate along
    /// this axis is kept (X for the X axis, Y for the Y axis); the other end points come from start
    /// and end, so every line spans the whole plot.
    /// </summary>
    private void DrawGridLines(AxisModel axis, System.Drawing.PointF start, System.Drawing.PointF end, bool isXAxis, bool isMajor)
    {
        AxisLabel[] labels = isMajor ? axis.Labels() : axis.MinorLabels();
        LabelFormat format = isMajor ? axis.MajorGridlines() : axis.MinorGridlines();
        for (int i = 0; i < labels.Length; i++)
        {
            AxisLabel label = labels[i];
            System.Drawing.PointF basePoint = this.ValueToPoint(label.Value(), label.Value());
            System.Drawing.PointF lineStart;
            if (isXAxis)
            {
                lineStart = new System.Drawing.PointF(basePoint.X, start.Y);
            }
            else
            {
                lineStart = new System.Drawing.PointF(start.X, basePoint.Y);
            }
            System.Drawing.PointF lineEnd;
            if (isXAxis)
            {
                lineEnd = new System.Drawing.PointF(basePoint.X, end.Y);
            }
            else
            {
                lineEnd = new System.Drawing.PointF(end.X, basePoint.Y);
            }
            this.DrawGridLine(lineStart, lineEnd, format, isMajor);
        }
    }
    /// <summary>
    /// Draws the axis line at the Y crossing, then a tick at each label. The tick points up when
    /// the axis is positioned at the top and down otherwise. Text is drawn only for every
    /// XLabelStep-th label; for example, a step of 3 labels indices 0, 3, 6 and so on.
    /// </summary>
    protected override void DrawXAxisLabels()
    {
        System.Drawing.PointF p1 = ValueToPoint(XAxis.Minimum(), YAxis.CrossesAt());
        System.Drawing.PointF p2 = ValueToPoint(XAxis.Maximum(), YAxis.CrossesAt());
        DrawLine(p1, p2, XAxis.LineFormat());
        for (int i = 0; i < XAxis.Labels().Length; i++)
        {
            AxisLabel lineAxisDataLabel = XAxis.Labels()[i];
            System.Drawing.PointF basePoint = ValueToPoint(lineAxisDataLabel.Value(), YAxis.CrossesAt());
            float tickY;
            if (XAxis.Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
            {
                tickY = basePoint.Y - XTickLength;
            }
            else
            {
                tickY = basePoint.Y + XTickLength;
            }
            System.Drawing.PointF tempBasePoint = new System.Drawing.PointF(basePoint.X, tickY);
            this.DrawLine(tempBasePoint, basePoint, XAxis.LineFormat());
            if (i % XLabelStep == 0)
            {
                DrawDataLabels(lineAxisDataLabel, false);
            }
        }
    }
    /// <summary>
    /// Mirrors DrawXAxisLabels: the axis line sits at the X crossing, ticks point left for a
    /// left-positioned axis and right otherwise, and every YLabelStep-th label gets text.
    /// </summary>
    protected override void DrawYAxisLabels()
    {
        System.Drawing.PointF p1 = ValueToPoint(XAxis.CrossesAt(), YAxis.Minimum());
        System.Drawing.PointF p2 = ValueToPoint(XAxis.CrossesAt(), YAxis.Maximum());
        DrawLine(p1, p2, YAxis.LineFormat());
        for (int i = 0; i < YAxis.Labels().Length; i++)
        {
            AxisLabel p = YAxis.Labels()[i];
            System.Drawing.PointF basePoint = ValueToPoint(XAxis.CrossesAt(), p.Value());
            float tickX;
            if (YAxis.Position() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
            {
                tickX = basePoint.X - YTickLength;
            }
            else
            {
                tickX = basePoint.X + YTickLength;
            }
            System.Drawing.PointF tempBasePoint = new System.Drawing.PointF(tickX, basePoint.Y);
            DrawLine(tempBasePoint, basePoint, YAxis.LineFormat());
            if (i % YLabelStep == 0)
            {
                DrawDataLabels(p, true);
            }
        }
    }
    /// <summary>
    /// Anchors the label at the other axis's LabelCrossValue rather than at its crossing value. Y
    /// labels are centred vertically on their value and set to the left of the anchor when labels
    /// are low, otherwise to the right. X labels go below the anchor when low and above it
    /// otherwise. They are centred horizontally unless rotated, in which case their right edge
    /// (low) or left edge meets the anchor.
    /// </summary>
    protected override void DrawDataLabels(AxisLabel label, bool isYAxis)
    {
        float xValue = isYAxis ? XAxis.LabelCrossValue() : label.Value();
        float yValue = isYAxis ? label.Value() : YAxis.LabelCrossValue();
        AxisModel axis = isYAxis ? YAxis : XAxis;
        System.Drawing.PointF basePoint = this.ValueToPoint(xValue, yValue);
        LabelShape labelShape = label.CreateShape(LayoutContext.RenderContext(), axis.TextFormat(), axis.LineFormat(), LayoutContext);
        float top = basePoint.Y;
        float left = basePoint.X;
        if (isYAxis)
        {
            top += -YCenterOffset - labelShape.Bounds().Height / 2f;
            left += axis.IsLabelsLow() ? -(labelShape.Bounds().Width + YLabelGap) : YLabelGap;
        }
        else
        {
            top += axis.IsLabelsLow() ? XLabelGap : -(labelShape.Bounds().Height + XLabelGap);
            if (XLabelsRotated)
            {
                left += axis.IsLabelsLow() ? XCenterOffset - labelShape.Bounds().Width : XCenterOffset;
            }
            else
            {
                left += XCenterOffset - labelShape.Bounds().Width / 2f;
            }
        }
        System.Drawing.PointF labelPoint = new System.Drawing.PointF(left, top);
        labelShape.Shape().Transform().Translate(labelPoint.X, labelPoint.Y);
        TextShape textShape = new TextShape();
        textShape.AddShape(labelShape.Shape());
        if (!isYAxis && XLabelsRotated)
        {
            // The pivot is the corner nearest the tick: top-right for low labels, bottom-left
            // otherwise. Turning -45 degrees about it keeps that corner fixed.
            float pivotX = axis.IsLabelsLow() ? labelPoint.X + labelShape.Bounds().Width : labelPoint.X;
            float pivotY = axis.IsLabelsLow() ? labelPoint.Y : labelPoint.Y + labelShape.Bounds().Height;
            textShape.SetBodyProperties(new TextBodyProperties());
            textShape.BodyProperties().RotateAt(-45f, new System.Drawing.PointF(pivotX, pivotY));
        }
        // The finished text shape is queued in the layout context's shape list; nothing is painted
        // here directly.
        LayoutContext.Shapes().Add(textShape);
    }
    /// <summary>
    /// Width of one item in a category slot: the spacing is split among count items plus the gap as
    /// a fraction of one item. For example, spacing 60, count 2 and gap 150 give 60 / 3.5, about
    /// 17.1.
    /// </summary>
    internal float GetScale(int count, int gapPercent)
    {
        float spacing = IsVerticalDirection ? XLabelSpacing : YLabelSpacing;
        return spacing / (count + gapPercent / 100f);
    }
    /// <summary>
    /// The order matters. The crossing adjustment can only shrink margins that the first two steps
    /// have already set, and minimum margins are restored at its end.
    /// </summary>
    protected override void Layout()
    {
        LayoutHorizontalMargins();
        LayoutVerticalMargins();
        AdjustMarginsToCrossing();
    }
    /// <summary>
    /// When an axis crosses inside the plot, its labels sit at the crossing rather than at the plot
    /// edge. The label margin on that side is therefore reduced in proportion to how much of the
    /// range lies on that side.
    /// </summary>
    private void AdjustMarginsToCrossing()
    {
        if (XAxis.CrossesInside())
        {
            if (XAxis.IsLabelsLow())
            {
                BottomMargin = ShrinkMargin(BottomMargin, PlaneBounds.Height, YValuesBelowCrossing, YAxis.Range(), MinVerticalMargin);
            }
            else
            {
                TopMargin = ShrinkMargin(TopMargin, PlaneBounds.Height, YValuesAboveCrossing, YAxis.Range(), MinVerticalMargin);
            }
        }
        if (YAxis.CrossesInside())
        {
            if (YAxis.IsLabelsLow())
            {
                LeftMargin = ShrinkMargin(LeftMargin, PlaneBounds.Width, XValuesBeforeCrossing, XAxis.Range(), GetLabelOverhang(true));
            }
            else
            {
                RightMargin = ShrinkMargin(RightMargin, PlaneBounds.Width, XValuesAfterCrossing, XAxis.Range(), GetLabelOverhang(false));
            }
        }
        ApplyMinimumMargins();
    }
    private void ApplyMinimumMargins()
    {
        LeftMargin = System.Math.Max(LeftMargin, MinHorizontalMargin);
        RightMargin = System.Math.Max(RightMargin, MinHorizontalMargin);
        TopMargin = System.Math.Max(TopMargin, MinVerticalMargin);
        BottomMargin = System.Math.Max(BottomMargin, MinVerticalMargin);
    }
    /// <summary>
    /// If the margin takes no larger a share of the total than the values on that side take of the
    /// range, the minimum is returned. For example, 30 of 300 (0.1) against 30 of 100 (0.3) gives
    /// the minimum. Otherwise the margin is scaled by the remaining share: 60 of 300 (0.2) against
    /// 10 of 100 (0.1) gives 0.9 × 60 = 54.
    /// </summary>
    private static float ShrinkMargin(float margin, float total, float valuesOnSide, float range, float minimum)
    {
        float marginRatio = margin / total;
        float valueRatio = valuesOnSide / range;
        if (marginRatio <= valueRatio)
        {
            return minimum;
        }
        return (1f - valueRatio) * margin;
    }
    /// <summary>
    /// X labels plus their gap fill the bottom margin when low and the top margin otherwise. When
    /// the X axis is deleted or its labels are hidden, both margins are left as they are.
    /// </summary>
    private void LayoutVerticalMargins()
    {
        if (XAxis.IsDeleted() || XAxis.IsLabelsHidden())
        {
            return;
        }
        float labelsHeight = XLabelsHeight + XLabelGap;
        TopMargin = XAxis.IsLabelsLow() ? MinVerticalMargin : labelsHeight;
        BottomMargin = XAxis.IsLabelsLow() ? labelsHeight : MinVerticalMargin;
    }
    /// <summary>
    /// The Y label width plus gap goes on the left when labels are low and on the right otherwise.
    /// The side margins are then widened until the edge X labels fit, re-reading the overhang after
    /// each widening.
    /// </summary>
    private void LayoutHorizontalMargins()
    {
        if (!YAxis.IsDeleted() && !YAxis.IsLabelsHidden())
        {
            float labelsWidth = YLabelsWidth + YLabelGap;
            LeftMargin = YAxis.IsLabelsLow() ? labelsWidth : MinHorizontalMargin;
            RightMargin = YAxis.IsLabelsLow() ? MinHorizontalMargin : labelsWidth;
        }
        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);
        while (LeftMargin < leftOverhang || RightMargin < rightOverhang)
        {
            LeftMargin = System.Math.Max(LeftMargin, leftOverhang);
            RightMargin = System.Math.Max(RightMargin, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }
    /// <summary>
    /// How far the outermost X label reaches past the plot edge on one side. The first label sits
    /// at the start unless the axis is reversed. Rotated labels hang only toward the side where
    /// their rotated body extends: the start for low labels, the end otherwise. Between categories,
    /// half a spacing already absorbs part of that. Unrotated labels are centred, so they stick out
    /// by half their width, or not at all between categories.
    /// </summary>
    private float GetLabelOverhang(bool atStart)
    {
        if (XAxis.IsDeleted() || XAxis.IsLabelsHidden())
        {
            return 0f;
        }
        bool first = atStart ? !XAxis.IsReversed() : XAxis.IsReversed();
        System.Drawing.SizeF size = this.MeasureEdgeLabel(first);
        if (XLabelsRotated)
        {
            float rotatedHeight = GetRotatedHeight(size);
            if (XAxis.IsLabelsLow() != atStart)
            {
                return 0f;
            }
            if (XAxis.IsBetweenCategories())
            {
                return rotatedHeight - XLabelSpacing / 2f;
            }
            return rotatedHeight;
        }
        if (XAxis.IsBetweenCategories())
        {
            return 0f;
        }
        return size.Width / 2f;
    }
    /// <summary>
    /// Starts at the first or last label and steps inward past labels whose type is None, then
    /// measures the label it reaches.
    /// </summary>
    private System.Drawing.SizeF MeasureEdgeLabel(bool first)
    {
        int index = first ? 0 : XAxis.Labels().Length - 1;
        AxisLabel label = XAxis.Labels()[index];
        if (first)
        {
            while (label.LabelType() == AxisLabelType.None && index < XAxis.Labels().Length)
            {
                label = XAxis.Labels()[index++];
            }
        }
        else
        {
            while (label.LabelType() == AxisLabelType.None && index >= 0)
            {
                label = XAxis.Labels()[index--];
            }
        }
        LabelShape labelShape = label.CreateShape(LayoutContext.RenderContext(), XAxis.TextFormat(), XAxis.LineFormat(), LayoutContext);
        return labelShape.Bounds().Size;
    }
    /// <summary>
    /// Width and height are maximised separately, so the result can combine dimensions from
    /// different labels. An empty array yields a zero size.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(AxisLabel[] labels, AxisModel axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            LabelShape labelShape = labels[i].CreateShape(LayoutContext.RenderContext(), axis.TextFormat(), axis.LineFormat(), LayoutContext);
            width = System.Math.Max(width, labelShape.Bounds().Width);
            height = System.Math.Max(height, labelShape.Bounds().Height);
        }
        return new System.Drawing.SizeF(width, height);
    }
    /// <summary>
    /// A box turned 45 degrees has a vertical extent of w/√2 + h/√2. For example, 100 × 20 gives
    /// about 70.7 + 14.1 = 84.9.
    /// </summary>
    private static float GetRotatedHeight(System.Drawing.SizeF size)
    {
        float fromWidth = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
        float fromHeight = (float)System.Math.Sqrt(size.Height * size.Height / 2f);
        return fromWidth + fromHeight;
    }
}
