/*
 * Lays out and draws a two-axis chart plane: it maps axis values to points inside a plot area
 * framed by margins, sizes those margins from the measured tick labels, and adds axis lines,
 * ticks, grid lines and labels as shapes to the shared context. LayoutAxes sets the margins in a
 * fixed order: left and right first, then top and bottom, then adjustments for axes that cross
 * inside the plot. The drawing methods compute positions through GetPixelFromCoordinate, which
 * reads those margins. Label sizes for each axis are cached in two fields. When the widest
 * category label does not fit its slot, X labels are rotated by -45 degrees, and both margin
 * sizing and label placement switch to the rotated geometry.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : DmlRenderer
{
    /// <summary>
    /// Widest width and tallest height of the X-axis labels, filled lazily by
    /// GetHeightOfXAxisTickLabels; Empty means not yet measured.
    /// </summary>
    private SizeF cachedValueSize;
    /// <summary>
    /// Same measurement for the Y-axis labels, filled by GetWidthOfYAxisTickLabels.
    /// </summary>
    private SizeF cachedCategorySize;

    internal CartesianPlaneRenderer(AxisModel pXAxis, AxisModel pYAxis, PlotContext pContext, RectangleF pRectangleInPoints, bool pIsInRowBar) :
        base(pXAxis, pYAxis, pContext, pRectangleInPoints)
    {
        // Empty marks both caches as unmeasured, so the first size request measures the labels.
        cachedValueSize = SizeF.Empty;
        cachedCategorySize = SizeF.Empty;
        SetIsInRowBar(pIsInRowBar);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Points per value unit vertically, e.g. a height of 200 over a span of 100 gives 2.
    /// </summary>
    private float GetScaleY()
    {
        return GetPlotAreaHeight() / mYAxis.GetValueSpan();
    }

    private float GetScaleX()
    {
        return GetPlotAreaWidth() / mXAxis.GetValueSpan();
    }

    /// <summary>
    /// Distance in value units from the axis start to the crossing value; the start is the minimum,
    /// or the maximum when reversed. With min 0, max 100 and crossing at 20 this is 20, or 80 when
    /// reversed.
    /// </summary>
    private float GetOffsetY()
    {
        return Math.Abs(mYAxis.GetIsReversed()
            ? mYAxis.GetMaxValue() - mYAxis.GetAxisCrossesAtValue()
            : mYAxis.GetAxisCrossesAtValue() - mYAxis.GetMinValue());
    }

    /// <summary>
    /// Value span on the other side of the crossing, 80 in the unreversed example above.
    /// </summary>
    private float GetRemainingSpanY()
    {
        return mYAxis.GetValueSpan() - GetOffsetY();
    }

    /// <summary>
    /// Horizontal counterpart of GetOffsetY, measured on the X axis.
    /// </summary>
    private float GetOffsetX()
    {
        return Math.Abs(mXAxis.GetIsReversed()
            ? mXAxis.GetMaxValue() - mXAxis.GetAxisCrossesAtValue()
            : mXAxis.GetAxisCrossesAtValue() - mXAxis.GetMinValue());
    }

    private float GetRemainingSpanX()
    {
        return mXAxis.GetValueSpan() - GetOffsetX();
    }

    /// <summary>
    /// True when the widest X label is wider than the room between two labelled entries, e.g. a
    /// 60-point label against an interval of 50 with every entry labelled; this switches X labels
    /// to the rotated layout.
    /// </summary>
    private bool IsColumnWiderThanAvailableSpace()
    {
        return GetWidestXAxisTickLabel() > GetCategoryInterval() * GetXTickLabelInterval();
    }

    #region XAxisWidth / Height / YAxisWidth / Height

    private float GetWidestYAxisTickLabel()
    {
        return GetWidthOfYAxisTickLabels().Width;
    }

    /// <summary>
    /// Width component of the cached X-axis label size.
    /// </summary>
    private float GetWidestXAxisTickLabel()
    {
        return GetHeightOfXAxisTickLabels().Width;
    }

    /// <summary>
    /// When rotated, the vertical room a label needs is its diagonal extent from GetLabelMargin
    /// rather than its plain height.
    /// </summary>
    private float GetTallestXAxisTickLabel()
    {
        if (!IsColumnWiderThanAvailableSpace()) return GetHeightOfXAxisTickLabels().Height;
        return GetLabelMargin(GetHeightOfXAxisTickLabels());
    }

    /// <summary>
    /// Spacing between neighbouring value entries. Fewer than two keep the divisor at one.
    /// </summary>
    private float GetValueInterval()
    {
        return GetPlotAreaHeight() / Math.Max(mYAxis.GetCategoriesAndLabels().Length - 1, 1);
    }

    /// <summary>
    /// Stride for labelled Y entries: DrawValueLabels labels only entries whose index is a multiple
    /// of it.
    /// </summary>
    private int GetYTickLabelInterval()
    {
        return AxisMath.ComputeLabelInterval(GetValueInterval(), mYAxis.GetTextProperties(), mContext);
    }

    private float GetCategoryInterval()
    {
        // Spacing between neighbouring category entries, e.g. width 300 with 4 entries gives 100.
        // Fewer than two keep the divisor at one.
        return GetPlotAreaWidth() / Math.Max(mXAxis.GetCategoriesAndLabels().Length - 1, 1);
    }

    private int GetXTickLabelInterval()
    {
        return AxisMath.ComputeLabelInterval(GetCategoryInterval(), mXAxis.GetTextProperties(), mContext);
    }

    /// <summary>
    /// Moves points from a category boundary to the middle of its slot when values sit between
    /// categories, e.g. 50 for an interval of 100.
    /// </summary>
    private float GetTickLabelMarginHorizontal()
    {
        return mXAxis.GetIsInBetweenCategories() ? GetCategoryInterval() / 2f : 0.0f;
    }

    /// <summary>
    /// Vertical counterpart, subtracted from Y in ToOffsetPoint and DrawAxisItem.
    /// </summary>
    private float GetTickLabelMarginVertical()
    {
        return mYAxis.GetIsInBetweenCategories() ? GetValueInterval() / 2f : 0.0f;
    }

    private SizeF GetHeightOfXAxisTickLabels()
    {
        // A measured size of zero stays Empty, so an axis whose labels have no extent is measured
        // again on every call.
        if (cachedValueSize.IsEmpty)
        {
            cachedValueSize = GetHeightOfTickLabels(mXAxis.GetCategoriesAndLabels(), mXAxis);
        }
        return cachedValueSize;
    }

    private SizeF GetWidthOfYAxisTickLabels()
    {
        if (cachedCategorySize.IsEmpty)
        {
            cachedCategorySize = GetHeightOfTickLabels(mYAxis.GetCategoriesAndLabels(), mYAxis);
        }
        return cachedCategorySize;
    }

    /// <summary>
    /// Widest width and tallest height are taken independently, so they may come from different
    /// labels; an empty array gives zero by zero.
    /// </summary>
    private SizeF GetHeightOfTickLabels(CategoryItem[] pCategoriesAndLabels, AxisModel pAxis)
    {
        float widestEntry = 0;
        float tallestEntry = 0;
        for (int i = 0; i < pCategoriesAndLabels.Length; i++)
        {
            LabelShape label = pCategoriesAndLabels[i].CreateLabel(mContext.GetRenderer(), pAxis.GetTextProperties(), pAxis.GetLineFormat(), mContext);
            widestEntry = Math.Max(widestEntry, label.GetBounds().Width);
            tallestEntry = Math.Max(tallestEntry, label.GetBounds().Height);
        }
        return new SizeF(widestEntry, tallestEntry);
    }

    /// <summary>
    /// Extent of a box turned 45 degrees along either axis: each side contributes side/√2, so 60 by
    /// 10 gives about 42.4 + 7.1 = 49.5.
    /// </summary>
    private static float GetLabelMargin(SizeF pTickLabelsHeight)
    {
        float widthPart = (float)Math.Sqrt(pTickLabelsHeight.Width * pTickLabelsHeight.Width / 2f);
        float heightPart = (float)Math.Sqrt(pTickLabelsHeight.Height * pTickLabelsHeight.Height / 2f);
        return widthPart + heightPart;
    }
    #endregion

    #region Coordinates

    public override PointF GetOriginPoint()
    {
        return GetPixelFromCoordinate(mXAxis.GetAxisCrossesAtValue(), mYAxis.GetAxisCrossesAtValue());
    }

    /// <summary>
    /// In row-bar mode the first value is taken as X, otherwise as Y. The result is shifted right
    /// and up by the half-slot margins; up means subtracting, since Y grows downward.
    /// </summary>
    public override PointF ToOffsetPoint(float pFirstValue, float pSecondValue)
    {
        float xValue = mIsInRowBar ? pFirstValue : pSecondValue;
        float yValue = mIsInRowBar ? pSecondValue : pFirstValue;
        PointF point = GetPixelFromCoordinate(xValue, yValue);
        return new PointF(point.X + GetTickLabelMarginHorizontal(), point.Y - GetTickLabelMarginVertical());
    }

    /// <summary>
    /// Values are made relative to the axis minimum and scaled; Y is flipped unless reversed
    /// because screen Y grows downward. With min 0, max 100, height 200 and value 25: 25 × 2 = 50,
    /// so y = 200 − 50 = 150 plus the top margin.
    /// </summary>
    private PointF GetPixelFromCoordinate(float pX, float pY)
    {
        pX -= mXAxis.GetMinValue();
        pY -= mYAxis.GetMinValue();
        float x = mXAxis.GetIsReversed() ? GetPlotAreaWidth() - pX * GetScaleX() : pX * GetScaleX();
        x += mMarginLeft;
        float y = mYAxis.GetIsReversed() ? pY * GetScaleY() : GetPlotAreaHeight() - pY * GetScaleY();
        y += mMarginTop;
        return new PointF(x, y);
    }
    #endregion

    #region Protected

    /// <summary>
    /// Grid lines for X entries run vertically between the Y minimum and maximum; DrawGridLines
    /// replaces the X of both end points for each entry. Minor lines are added before major lines.
    /// </summary>
    protected override void LayoutHorizontalAxis()
    {
        PointF startPoint = GetPixelFromCoordinate(mXAxis.GetAxisCrossesAtValue(), mYAxis.GetMinValue());
        PointF endPoint = GetPixelFromCoordinate(mXAxis.GetAxisCrossesAtValue(), mYAxis.GetMaxValue());
        if (mXAxis.GetMinorGridLines() != null)
        {
            DrawGridLines(mXAxis, startPoint, endPoint, true, false);
        }
        if (mXAxis.GetMajorGridLines() != null)
        {
            DrawGridLines(mXAxis, startPoint, endPoint, true, true);
        }
    }

    /// <summary>
    /// Grid lines for Y entries run horizontally across the full X range at the Y crossing.
    /// </summary>
    protected override void LayoutVerticalAxis()
    {
        PointF startPoint = GetPixelFromCoordinate(mXAxis.GetMinValue(), mYAxis.GetAxisCrossesAtValue());
        PointF endPoint = GetPixelFromCoordinate(mXAxis.GetMaxValue(), mYAxis.GetAxisCrossesAtValue());
        if (mYAxis.GetMinorGridLines() != null)
        {
            DrawGridLines(mYAxis, startPoint, endPoint, false, false);
        }
        if (mYAxis.GetMajorGridLines() != null)
        {
            DrawGridLines(mYAxis, startPoint, endPoint, false, true);
        }
    }

    private void DrawGridLines(AxisModel pAxis, PointF pStartPoint, PointF pEndPoint, bool pIsXAxis, bool pIsMajor)
    {
        CategoryItem[] labels = pIsMajor ? pAxis.GetCategoriesAndLabels() : pAxis.GetMinorCategoriesAndLabels();
        LabelGroup gridLines = pIsMajor ? pAxis.GetMajorGridLines() : pAxis.GetMinorGridLines();
        for (int i = 0; i < labels.Length; i++)
        {
            CategoryItem category = labels[i];
            // Both coordinates get the entry's value, but only the component along this axis is
            // kept; the other comes from the passed end points.
            PointF point = GetPixelFromCoordinate(category.GetValue(), category.GetValue());
            PointF currentStartingPoint = pIsXAxis ? new PointF(point.X, pStartPoint.Y) : new PointF(pStartPoint.X, point.Y);
            PointF currentEndPoint = pIsXAxis ? new PointF(point.X, pEndPoint.Y) : new PointF(pEndPoint.X, point.Y);
            DrawGridLine(currentStartingPoint, currentEndPoint, gridLines, pIsMajor);
        }
    }

    /// <summary>
    /// The X axis line is drawn at the Y crossing value across the full X range, with a tick at
    /// every entry.
    /// </summary>
    protected override void DrawCategoryLabels()
    {
        PointF startPoint = GetPixelFromCoordinate(mXAxis.GetMinValue(), mYAxis.GetAxisCrossesAtValue());
        PointF endPoint = GetPixelFromCoordinate(mXAxis.GetMaxValue(), mYAxis.GetAxisCrossesAtValue());
        DrawAxisLine(startPoint, endPoint, mXAxis.GetLineFormat());
        for (int i = 0; i < mXAxis.GetCategoriesAndLabels().Length; i++)
        {
            CategoryItem category = mXAxis.GetCategoriesAndLabels()[i];
            PointF tickPoint = GetPixelFromCoordinate(category.GetValue(), mYAxis.GetAxisCrossesAtValue());
            // Ticks point up for a top-positioned axis and down otherwise.
            float tickEndY = mXAxis.GetAxisPosition() == AxisPosition.Top
                ? tickPoint.Y - mTickLengthXAxis
                : tickPoint.Y + mTickLengthXAxis;
            DrawAxisLine(new PointF(tickPoint.X, tickEndY), tickPoint, mXAxis.GetLineFormat());
            // With a stride of 3, only entries 0, 3, 6 and so on get a label, while every entry
            // keeps its tick.
            if (i % GetXTickLabelInterval() != 0) continue;
            RenderAxisItem(category, false);
        }
    }

    protected override void DrawValueLabels()
    {
        PointF startPoint = GetPixelFromCoordinate(mXAxis.GetAxisCrossesAtValue(), mYAxis.GetMinValue());
        PointF endPoint = GetPixelFromCoordinate(mXAxis.GetAxisCrossesAtValue(), mYAxis.GetMaxValue());
        DrawAxisLine(startPoint, endPoint, mYAxis.GetLineFormat());
        for (int i = 0; i < mYAxis.GetCategoriesAndLabels().Length; i++)
        {
            CategoryItem category = mYAxis.GetCategoriesAndLabels()[i];
            PointF tickPoint = GetPixelFromCoordinate(mXAxis.GetAxisCrossesAtValue(), category.GetValue());
            // Ticks point left for a left-positioned axis and right otherwise.
            float tickEndX = mYAxis.GetAxisPosition() == AxisPosition.Left
                ? tickPoint.X - mTickLengthYAxis
                : tickPoint.X + mTickLengthYAxis;
            DrawAxisLine(new PointF(tickEndX, tickPoint.Y), tickPoint, mYAxis.GetLineFormat());
            if (i % GetYTickLabelInterval() != 0) continue;
            RenderAxisItem(category, true);
        }
    }

    /// <summary>
    /// Anchors the label at the entry's value on its own axis and at the other axis's tick-label
    /// cross value, then offsets it from that point using its measured bounds.
    /// </summary>
    protected override void DrawAxisItem(CategoryItem pCategory, bool pIsYAxis)
    {
        float xValue = pIsYAxis ? mXAxis.GetTickLabelCrossValue() : pCategory.GetValue();
        float yValue = pIsYAxis ? pCategory.GetValue() : mYAxis.GetTickLabelCrossValue();
        AxisModel axis = pIsYAxis ? mYAxis : mXAxis;
        PointF point = GetPixelFromCoordinate(xValue, yValue);
        LabelShape label = pCategory.CreateLabel(mContext.GetRenderer(), axis.GetTextProperties(), axis.GetLineFormat(), mContext);
        float y = point.Y;
        float x = point.X;
        if (pIsYAxis)
        {
            // Y labels are centred vertically on the point and sit left of it when low, right of
            // it otherwise.
            y += -GetTickLabelMarginVertical() - label.GetBounds().Height / 2f;
            x += axis.GetIsTickLabelLow() ? -(label.GetBounds().Width + mLabelSpacingHorizontal) : mLabelSpacingHorizontal;
        }
        else
        {
            // X labels sit below the point when low and above it otherwise.
            y += axis.GetIsTickLabelLow() ? mLabelSpacingVertical : -(label.GetBounds().Height + mLabelSpacingVertical);
            if (!IsColumnWiderThanAvailableSpace())
            {
                x += GetTickLabelMarginHorizontal() - label.GetBounds().Width / 2f;
            }
            else
            {
                // Rotated labels end at the point when low and start at it otherwise, so the pivot
                // chosen below lies on the tick position.
                x += axis.GetIsTickLabelLow() ? GetTickLabelMarginHorizontal() - label.GetBounds().Width : GetTickLabelMarginHorizontal();
            }
        }
        PointF position = new PointF(x, y);
        label.GetElement().GetTransform().Translate(position.X, position.Y);
        ShapeBuilder shapeBuilder = new ShapeBuilder();
        shapeBuilder.Add(label.GetElement());
        if (!pIsYAxis && IsColumnWiderThanAvailableSpace())
        {
            // The pivot is the top-right corner for low labels and the bottom-left corner
            // otherwise.
            float rotationX = axis.GetIsTickLabelLow() ? position.X + label.GetBounds().Width : position.X;
            float rotationY = axis.GetIsTickLabelLow() ? position.Y : position.Y + label.GetBounds().Height;
            shapeBuilder.SetTransform(new TextTransform());
            shapeBuilder.GetTransform().RotateAt(-45f, new PointF(rotationX, rotationY));
        }
        mContext.GetShapes().Add(shapeBuilder);
    }

    /// <summary>
    /// Row bars step along the category interval, others along the value interval; e.g. interval
    /// 100, 4 entries and 50 percent give 100 / 4.5 ≈ 22.2.
    /// </summary>
    internal float ComputeScaledStep(int pNumberOfCategoriesAndLabels, int pAxisCrossesAtValuePercent)
    {
        float interval = mIsInRowBar ? GetCategoryInterval() : GetValueInterval();
        return interval / (pNumberOfCategoriesAndLabels + pAxisCrossesAtValuePercent / 100f);
    }

    /// <summary>
    /// The Y-axis step settles left and right margins before the X-axis step, whose rotation test
    /// reads the category interval derived from the plot-area width; the crossing adjustment runs
    /// last and may replace margins set by both.
    /// </summary>
    protected override void LayoutAxes()
    {
        LayoutYAxisLabelMargins();
        LayoutXAxisLabelMargins();
        AdjustMarginsForAxisCrossing();
    }
    #endregion

    #region Private

    /// <summary>
    /// Labels placed next to an axis that crosses inside the plot move with that axis, so the
    /// margin reserved for them can shrink; low X labels use the span below the crossing, others
    /// the span above. Left and right use the X-label overhang as their floor instead of the plain
    /// minimum.
    /// </summary>
    private void AdjustMarginsForAxisCrossing()
    {
        if (mXAxis.GetIsTickLabelsPositionedNextToAxis())
        {
            if (mXAxis.GetIsTickLabelLow())
            {
                mMarginBottom = GetCrossingAdjustedMargin(mMarginBottom, mBounds.Height, GetOffsetY(), mYAxis.GetValueSpan(), mMinMarginVertical);
            }
            else
            {
                mMarginTop = GetCrossingAdjustedMargin(mMarginTop, mBounds.Height, GetRemainingSpanY(), mYAxis.GetValueSpan(), mMinMarginVertical);
            }
        }
        if (mYAxis.GetIsTickLabelsPositionedNextToAxis())
        {
            if (mYAxis.GetIsTickLabelLow())
            {
                mMarginLeft = GetCrossingAdjustedMargin(mMarginLeft, mBounds.Width, GetOffsetX(), mXAxis.GetValueSpan(), GetXAxisLabelOverhang(true));
            }
            else
            {
                mMarginRight = GetCrossingAdjustedMargin(mMarginRight, mBounds.Width, GetRemainingSpanX(), mXAxis.GetValueSpan(), GetXAxisLabelOverhang(false));
            }
        }
        // Restores the minimum margins after all adjustments.
        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        mMarginLeft = Math.Max(mMarginLeft, mMinMarginHorizontal);
        mMarginRight = Math.Max(mMarginRight, mMinMarginHorizontal);
        mMarginTop = Math.Max(mMarginTop, mMinMarginVertical);
        mMarginBottom = Math.Max(mMarginBottom, mMinMarginVertical);
    }

    /// <summary>
    /// If the margin's share of the size is at most the crossing's share of the span, the labels
    /// fit inside the plot and only the minimum remains; otherwise the margin shrinks by that
    /// share. A margin of 40 out of 400 (0.1) against an offset of 20 out of 100 (0.2) gives the
    /// minimum; an offset of 5 (0.05) gives 0.95 × 40 = 38.
    /// </summary>
    private static float GetCrossingAdjustedMargin(float pMargin, float pAvailableSize, float pCrossOffset, float pValueSpan, float pMinimumMargin)
    {
        float marginRatio = pMargin / pAvailableSize;
        float crossRatio = pCrossOffset / pValueSpan;
        if (marginRatio <= crossRatio)
        {
            return pMinimumMargin;
        }
        return (1f - crossRatio) * pMargin;
    }

    private void LayoutXAxisLabelMargins()
    {
        // Hidden or deleted labels leave the top and bottom margins unchanged.
        if (mXAxis.GetIsDeleted() || mXAxis.GetIsTickLabelsHidden()) return;
        float labelHeight = GetTallestXAxisTickLabel() + mLabelSpacingVertical;
        // Low labels reserve label height plus spacing at the bottom, others at the top; the
        // opposite side gets the minimum.
        mMarginTop = mXAxis.GetIsTickLabelLow() ? mMinMarginVertical : labelHeight;
        mMarginBottom = mXAxis.GetIsTickLabelLow() ? labelHeight : mMinMarginVertical;
    }

    private void LayoutYAxisLabelMargins()
    {
        if (!mYAxis.GetIsDeleted() && !mYAxis.GetIsTickLabelsHidden())
        {
            float labelWidth = GetWidestYAxisTickLabel() + mLabelSpacingHorizontal;
            mMarginLeft = mYAxis.GetIsTickLabelLow() ? labelWidth : mMinMarginHorizontal;
            mMarginRight = mYAxis.GetIsTickLabelLow() ? mMinMarginHorizontal : labelWidth;
        }
        // The end X labels may reach past the plot edges, so the side margins must cover their
        // overhang. The overhang is recomputed after each raise because it depends on the category
        // interval, and the loop stops once both margins cover it.
        float leftOverhang = GetXAxisLabelOverhang(true);
        float rightOverhang = GetXAxisLabelOverhang(false);
        while (mMarginLeft < leftOverhang || mMarginRight < rightOverhang)
        {
            mMarginLeft = Math.Max(mMarginLeft, leftOverhang);
            mMarginRight = Math.Max(mMarginRight, rightOverhang);
            leftOverhang = GetXAxisLabelOverhang(true);
            rightOverhang = GetXAxisLabelOverhang(false);
        }
    }

    private float GetXAxisLabelOverhang(bool pLeft)
    {
        if (mXAxis.GetIsDeleted() || mXAxis.GetIsTickLabelsHidden()) return 0f;
        // The left edge label is the first entry unless the axis is reversed.
        SizeF labelSize = GetXAxisEdgeLabelSize(pLeft ? !mXAxis.GetIsReversed() : mXAxis.GetIsReversed());
        if (!IsColumnWiderThanAvailableSpace())
        {
            // Unrotated labels centred on a tick overhang by half their width; labels centred in a
            // slot stay inside.
            return mXAxis.GetIsInBetweenCategories() ? 0f : labelSize.Width / 2f;
        }
        float labelMargin = GetLabelMargin(labelSize);
        // Rotated labels extend to one side only: left when low, right otherwise. Between
        // categories, half an interval is already inside the plot, e.g. 49.5 − 40/2 = 29.5.
        if (pLeft != mXAxis.GetIsTickLabelLow()) return 0f;
        return mXAxis.GetIsInBetweenCategories() ? labelMargin - GetCategoryInterval() / 2f : labelMargin;
    }

    /// <summary>
    /// Walks from the chosen end toward the other, skipping entries whose label kind is None; if
    /// every entry is None, the entry at the far end is measured.
    /// </summary>
    private SizeF GetXAxisEdgeLabelSize(bool pFromStart)
    {
        CategoryItem[] labels = mXAxis.GetCategoriesAndLabels();
        int index = pFromStart ? 0 : labels.Length - 1;
        CategoryItem category = labels[index];
        while (category.GetLabelKind() == CategoryLabelKind.None && index >= 0 && index < labels.Length)
        {
            category = labels[index];
            index += pFromStart ? 1 : -1;
        }
        LabelShape label = category.CreateLabel(mContext.GetRenderer(), mXAxis.GetTextProperties(), mXAxis.GetLineFormat(), mContext);
        return label.GetBounds().Size;
    }
    #endregion
}
