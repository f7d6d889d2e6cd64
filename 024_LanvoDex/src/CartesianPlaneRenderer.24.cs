using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents the DrawingML cartesian chart renderer.
/// </summary>
internal partial class CartesianPlaneRenderer : sprᴚ
{
    #region properties

    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Cartesian;
        }
    }

    /// <summary>
    /// Gets the size in pixels of one unit of Y axis.
    /// </summary>
    private float YUnitSize
    {
        get
        {
            return ᜤ / YAxisInfo.gjo;
        }
    }

    /// <summary>
    /// Gets the size in pixels of one unit of X axis.
    /// </summary>
    private float XUnitSize
    {
        get
        {
            return ᜢ / XAxisInfo.gjo;
        }
    }

    /// <summary>
    /// Gets the range of Y axis measured from the crossing value.
    /// </summary>
    private float YRange
    {
        get
        {
            return System.Math.Abs(
                YAxisInfo.gjr ? YAxisInfo.gjp - YAxisInfo.ᜆ : YAxisInfo.ᜆ - YAxisInfo.ᜋ);
        }
    }

    /// <summary>
    /// Gets the units of Y axis left beside <see cref="YRange"/>.
    /// </summary>
    private float YRemainder
    {
        get
        {
            return YAxisInfo.gjo - YRange;
        }
    }

    /// <summary>
    /// Gets the range of X axis measured from the crossing value.
    /// </summary>
    private float XRange
    {
        get
        {
            return System.Math.Abs(
                XAxisInfo.gjr ? XAxisInfo.gjp - XAxisInfo.ᜆ : XAxisInfo.ᜆ - XAxisInfo.ᜋ);
        }
    }

    /// <summary>
    /// Gets the units of X axis left beside <see cref="XRange"/>.
    /// </summary>
    private float XRemainder
    {
        get
        {
            return XAxisInfo.gjo - XRange;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the X scale labels
    /// are wider than the space between two drawn labels.
    /// </summary>
    private bool XLabelsOverlap
    {
        get
        {
            // Labels overlap when the widest label is wider than the pixel distance between two
            // labels that are actually drawn. For example, a 60 px label with a 20 px interval and
            // a frequency of 2 gives 60 > 40, so the labels are tilted.
            return XLabelWidth > XInterval * XLabelFrequency;
        }
    }

    /// <summary>
    /// Gets the width of Y scale labels.
    /// </summary>
    private float YLabelWidth
    {
        get
        {
            return YLabelSize.Width;
        }
    }

    /// <summary>
    /// Gets the width of X scale labels.
    /// </summary>
    private float XLabelWidth
    {
        get
        {
            return XLabelSize.Width;
        }
    }

    /// <summary>
    /// Gets the height taken by X scale labels,
    /// tilted ones included.
    /// </summary>
    private float XLabelHeight
    {
        get
        {
            if (!XLabelsOverlap)
                return XLabelSize.Height;
            // Tilted labels are turned 45 degrees, so their height is the diagonal extent of the
            // widest and tallest label rather than the plain height.
            return GetDiagonalExtent(XLabelSize);
        }
    }

    /// <summary>
    /// Gets the actual interval of Y axis
    /// by convert it into size in pixels.
    /// </summary>
    private float YInterval
    {
        get
        {
            // The pixel span is divided by the gaps between labels. Fewer than two labels keep the
            // divisor at one.
            return ᜤ / Math.Max(YAxisInfo.gjn().Length - 1, 1);
        }
    }

    /// <summary>
    /// Gets how often a Y scale label is drawn.
    /// </summary>
    private int YLabelFrequency
    {
        get
        {
            return MathUtil.ᜀ(YInterval, YAxisInfo.gjl, ChartMeasureContext);
        }
    }

    /// <summary>
    /// Gets the actual interval of X axis
    /// by convert it into size in pixels.
    /// </summary>
    private float XInterval
    {
        get
        {
            return ᜢ / Math.Max(XAxisInfo.gjn().Length - 1, 1);
        }
    }

    /// <summary>
    /// Gets how often a X scale label is drawn.
    /// </summary>
    private int XLabelFrequency
    {
        get
        {
            return MathUtil.ᜀ(XInterval, XAxisInfo.gjl, ChartMeasureContext);
        }
    }

    /// <summary>
    /// Gets the horizontal offset of bar chart.
    /// </summary>
    private float XShift
    {
        get
        {
            return XAxisInfo.ᜪ ? (XInterval / 2F) : 0;
        }
    }

    /// <summary>
    /// Gets the vertical offset of bar chart.
    /// </summary>
    private float YShift
    {
        get
        {
            return YAxisInfo.ᜪ ? (YInterval / 2F) : 0;
        }
    }

    /// <summary>
    /// Gets the size of X scale labels.
    /// </summary>
    private SizeF XLabelSize
    {
        get
        {
            // An empty size marks the cache as unset, so a measured result of zero width and zero
            // height is measured again on every call.
            if (cachedXLabelSize.IsEmpty)
                cachedXLabelSize = MeasureLabels(XAxisInfo.gjn(), XAxisInfo);
            return cachedXLabelSize;
        }
    }

    /// <summary>
    /// Gets the size of Y scale labels.
    /// </summary>
    private SizeF YLabelSize
    {
        get
        {
            if (cachedYLabelSize.IsEmpty)
                cachedYLabelSize = MeasureLabels(YAxisInfo.gjn(), YAxisInfo);
            return cachedYLabelSize;
        }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="CartesianPlaneRenderer"/> class.
    /// </summary>
    internal CartesianPlaneRenderer(
        spr᷂ plotArea, spr᷂ legend, PlaneSettings mainform,
        RectangleF layout, bool verticalaxistextIsVerticalText)
        : base(plotArea, legend, mainform, layout)
    {
        cachedXLabelSize = SizeF.Empty;
        cachedYLabelSize = SizeF.Empty;
        ᜂ(verticalaxistextIsVerticalText);
    }

    #endregion

    #region Methods

    public override PointF OriginPoint()
    {
        return ToPlanePointWithoutShift(
            XAxisInfo.ᜆ, YAxisInfo.ᜆ);
    }

    public override PointF ToPlanePoint(float valueX, float valueY)
    {
        // When the plane is reversed the value pair is swapped, so the first argument lands on the
        // vertical axis.
        float x = IsReversed ? valueX : valueY;
        float y = IsReversed ? valueY : valueX;
        PointF point = ToPlanePointWithoutShift(x, y);
        // Shifts move a point to the middle of a category slot. Y is subtracted because pixel Y
        // grows downward.
        return new PointF(point.X + XShift, point.Y - YShift);
    }

    private PointF ToPlanePointWithoutShift(float valueX, float valueY)
    {
        // Values are made relative to the axis minimum before scaling. A reversed axis measures
        // from the far end of the span.
        valueX -= XAxisInfo.ᜋ;
        valueY -= YAxisInfo.ᜋ;
        float xt = XAxisInfo.gjr
            ? ᜢ - valueX * XUnitSize
            : valueX * XUnitSize;
        xt += MaxXBound;
        float yt = YAxisInfo.gjr
            ? valueY * YUnitSize
            : ᜤ - valueY * YUnitSize;
        // The margin before the plot area is added last, so the result is in layout pixels.
        yt += MaxYBound;
        return new PointF(xt, yt);
    }

    /// <summary>
    /// Draws the grid lines of X axis.
    /// </summary>
    protected override void DrawXGridLines()
    {
        PointF origin = ToPlanePointWithoutShift(XAxisInfo.ᜆ, YAxisInfo.ᜋ);
        PointF end = ToPlanePointWithoutShift(XAxisInfo.ᜆ, YAxisInfo.gjp);
        if (XAxisInfo.ᜩ != null)
            DrawGridLines(XAxisInfo, origin, end, true, false);
        if (XAxisInfo.gjg != null)
            DrawGridLines(XAxisInfo, origin, end, true, true);
    }

    /// <summary>
    /// Draws the grid lines of Y axis.
    /// </summary>
    protected override void ᜁ()
    {
        PointF origin = ToPlanePointWithoutShift(XAxisInfo.ᜋ, YAxisInfo.ᜆ);
        PointF end = ToPlanePointWithoutShift(XAxisInfo.gjp, YAxisInfo.ᜆ);
        if (YAxisInfo.ᜩ != null)
            DrawGridLines(YAxisInfo, origin, end, false, false);
        if (YAxisInfo.gjg != null)
            DrawGridLines(YAxisInfo, origin, end, false, true);
    }

    private void DrawGridLines(spr᷂ axis, PointF start, PointF end, bool isXAxis, bool isMajor)
    {
        ChartSeries[] gln = isMajor ? axis.gjn() : axis.ᜥ();
        SeriesPoints mj = isMajor ? axis.gjg : axis.ᜩ;
        for (int i = 0; i < gln.Length; i++)
        {
            ChartSeries gl = gln[i];
            // The same value is passed for both coordinates, and only the coordinate that belongs
            // to this axis is used. The other coordinate comes from start and end.
            PointF tmp = ToPlanePointWithoutShift(gl.ᜀ(), gl.ᜀ());

            PointF tmp1 = isXAxis
                ? new PointF(tmp.X, start.Y)
                : new PointF(start.X, tmp.Y);

            PointF tmp2 = isXAxis
                ? new PointF(tmp.X, end.Y)
                : new PointF(end.X, tmp.Y);

            ᜀ(tmp1, tmp2, mj, isMajor);
        }
    }

    /// <summary>
    /// Draws the axis lines and tick lines &amp; labels.
    /// </summary>
    protected override void DrawXTickLabels()
    {
        PointF origin = ToPlanePointWithoutShift(XAxisInfo.ᜋ, YAxisInfo.ᜆ);
        PointF end = ToPlanePointWithoutShift(XAxisInfo.gjp, YAxisInfo.ᜆ);
        this.ᜀ(origin, end, XAxisInfo.ᜊ());

        int i = 0;
        PointF pt;
        foreach (var tmp in XAxisInfo.gjn())
        {
            pt = ToPlanePointWithoutShift(tmp.ᜀ(), YAxisInfo.ᜆ);
            float y;
            if (XAxisInfo.ᜬ == AxisPosition.Top)
                y = pt.Y - SeriesGapY;
            else
                y = pt.Y + SeriesGapY;
            PointF pt2 = new PointF(pt.X, y);
            this.ᜀ(pt2, pt, XAxisInfo.ᜊ());

            // Every tick line is drawn, but only every XLabelFrequency-th tick gets a label.
            if (i % XLabelFrequency == 0)
                ᜁ(tmp, false);
            i++;
        }
    }

    /// <summary>
    /// Draws the ordinate lines and tick lines &amp; labels.
    /// </summary>
    protected override void DrawYTickLabels()
    {
        PointF origin = ToPlanePointWithoutShift(XAxisInfo.ᜆ, YAxisInfo.ᜋ);
        PointF end = ToPlanePointWithoutShift(XAxisInfo.ᜆ, YAxisInfo.gjp);
        this.ᜀ(origin, end, YAxisInfo.ᜊ());

        int i = 0;
        PointF pt;
        foreach (var tmp in YAxisInfo.gjn())
        {
            pt = ToPlanePointWithoutShift(XAxisInfo.ᜆ, tmp.ᜀ());
            float x;
            if (YAxisInfo.ᜬ == AxisPosition.Left)
                x = pt.X - SeriesGapX;
            else
                x = pt.X + SeriesGapX;
            PointF pt2 = new PointF(x, pt.Y);
            this.ᜀ(pt2, pt, YAxisInfo.ᜊ());

            if (i % YLabelFrequency == 0)
                ᜁ(tmp, true);
            i++;
        }
    }

    /// <summary>
    /// Draws the tick lables.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="isVertical">if set to <c>true</c> [draw vertical axis tick label].</param>
    protected override void DrawSeriesLabels(ChartSeries label, bool isVertical)
    {
        float valueX;
        float valueY;
        spr᷂ temp;
        if (isVertical)
        {
            valueX = XAxisInfo.ᜐ;
            valueY = label.ᜀ();
            temp = YAxisInfo;
        }
        else
        {
            valueX = label.ᜀ();
            valueY = YAxisInfo.ᜐ;
            temp = XAxisInfo;
        }

        PointF pos = ToPlanePointWithoutShift(valueX, valueY);
        sprᵨ tfi = label.ᜀ(
            ChartMeasureContext.ᜆ, temp.gjl, temp.ᜊ(), ChartMeasureContext);
        float y = pos.Y;
        float x = pos.X;

        if (isVertical)
        {
            // Vertical labels are centred on their tick, and the label is put on the side given by
            // the axis flag.
            y += -YShift - tfi.ᜁ.Height / 2f;
            x += temp.ᜮ
                ? -(tfi.ᜁ.Width + AxisPaddingX)
                : AxisPaddingX;
        }
        else
        {
            y += temp.ᜮ
                ? AxisPaddingY
                : -(tfi.ᜁ.Height + AxisPaddingY);
            // Flat labels are centred on the slot. Tilted labels are anchored by one corner so
            // that the rotation about that corner keeps them clear of the axis.
            if (!XLabelsOverlap)
                x += XShift - tfi.ᜁ.Width / 2f;
            else
                x += temp.ᜮ
                    ? XShift - tfi.ᜁ.Width
                    : XShift;
        }

        PointF ps = new PointF(x, y);
        tfi.ᜀ().ᜀ().ᜀ(ps.X, ps.Y);

        PathBuilder sep = new PathBuilder();
        sep.ᜁ((ChartPath)tfi.ᜀ());

        if (!isVertical && XLabelsOverlap)
        {
            // The pivot for the -45 degree rotation is the label corner nearest the axis.
            float mp1 = temp.ᜮ ? ps.X + tfi.ᜁ.Width : ps.X;
            float mp2 = temp.ᜮ ? ps.Y : ps.Y + tfi.ᜁ.Height;
            sep.ᜀ(new sprẽ());
            sep.ᜀ().ᜀ(-45, new PointF(mp1, mp2));
        }
        ChartMeasureContext.ᜄ().ᜁ((ChartPath)sep);
    }

    internal float ComputeGap(int seriesCount, int gapPercent)
    {
        // A slot spans one interval, which is shared by all series plus the gap expressed as a
        // fraction. For example, 3 series with a 150 percent gap on a 90 px interval give 90 / 4.5
        // = 20 px.
        return IsReversed
            ? (XInterval / (seriesCount + gapPercent / 100f))
            : (YInterval / (seriesCount + gapPercent / 100f));
    }

    /// <summary>
    /// Updates the size of plot area.
    /// </summary>
    protected override void Recalculate()
    {
        // The horizontal bounds are computed first because the vertical ones and the fitting step
        // read margins that this step sets.
        UpdateHorizontalBounds();
        UpdateVerticalBounds();
        FitToLayout();
    }

    private void FitToLayout()
    {
        if (XAxisInfo.gjq)
        {
            if (XAxisInfo.ᜮ)
                MinYBound = FitBound(
                    MinYBound, PlaneBounds.Height,
                    YRange, YAxisInfo.gjo, MaxPadding);
            else
                MaxYBound = FitBound(
                    MaxYBound, PlaneBounds.Height,
                    YRemainder, YAxisInfo.gjo, MaxPadding);
        }
        if (YAxisInfo.gjq)
        {
            if (YAxisInfo.ᜮ)
                MaxXBound = FitBound(
                    MaxXBound, PlaneBounds.Width,
                    XRange, XAxisInfo.gjo, GetEdgeSpace(true));
            else
                MinXBound = FitBound(
                    MinXBound, PlaneBounds.Width,
                    XRemainder, XAxisInfo.gjo, GetEdgeSpace(false));
        }
        // Clamping runs last, so no margin falls below its minimum whatever the fitting step
        // returned.
        ClampBounds();
    }

    private void ClampBounds()
    {
        MaxXBound = Math.Max(MaxXBound, MinPadding);
        MinXBound = Math.Max(MinXBound, MinPadding);
        MaxYBound = Math.Max(MaxYBound, MaxPadding);
        MinYBound = Math.Max(MinYBound, MaxPadding);
    }

    /// <summary>
    /// Determine the sufficient layout size for drawing the chart.
    /// </summary>
    /// <param name="currentOriginOrEnd">The current origin or end.</param>
    /// <param name="layoutSize">Size of the layout.</param>
    /// <param name="expectedSize">The expected size.</param>
    /// <param name="maxScaleUnits">The maximum scale units.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <returns></returns>
    private static float FitBound(
        float currentOriginOrEnd, float layoutSize,
        float expectedSize, float maxScaleUnits,
        float defaultValue)
    {
        // When the current margin takes a larger share of the layout than the axis range takes of
        // its scale, the margin is shrunk by that share. Otherwise the default is used. For
        // example, 50/200 = 0.25 against 2/10 = 0.2 gives (1 - 0.2) * 50 = 40.
        float ratio1 = currentOriginOrEnd / layoutSize;
        float ratio2 = expectedSize / maxScaleUnits;
        bool state = !(ratio1 <= ratio2);
        if (state)
            return (1 - ratio2) * currentOriginOrEnd;
        else
            return defaultValue;
    }

    /// <summary>
    /// Updates the vertical bounds from the X scale labels.
    /// </summary>
    private void UpdateVerticalBounds()
    {
        if (!XAxisInfo.gje && !XAxisInfo.ᜄ)
        {
            float expectedHeight = XLabelHeight + AxisPaddingY;
            MaxYBound = (XAxisInfo.ᜮ ? MaxPadding : expectedHeight);
            MinYBound = (XAxisInfo.ᜮ ? expectedHeight : MaxPadding);
        }
    }

    /// <summary>
    /// Updates the horizontal bounds from the Y scale labels.
    /// </summary>
    private void UpdateHorizontalBounds()
    {
        float expectedWidth;
        if (!YAxisInfo.gje && !YAxisInfo.ᜄ)
        {
            expectedWidth = YLabelWidth + AxisPaddingX;
            MaxXBound = (YAxisInfo.ᜮ ? expectedWidth : MinPadding);
            MinXBound = (YAxisInfo.ᜮ ? MinPadding : expectedWidth);
        }
        // This loop stops after at most two passes. Both margins only grow to the edge spaces, and
        // those do not depend on the margins.
        while (true)
        {
            expectedWidth = GetEdgeSpace(true);
            float expectedHeight = GetEdgeSpace(false);
            if ((MaxXBound >= expectedWidth) && (MinXBound >= expectedHeight))
                return;
            else
            {
                MaxXBound = Math.Max(MaxXBound, expectedWidth);
                MinXBound = Math.Max(MinXBound, expectedHeight);
                continue;
            }
        }
    }

    /// <summary>
    /// Gets the space that the first or the last X scale label
    /// takes beyond the end of the horizontal axis.
    /// </summary>
    /// <param name="A_0">
    /// if set to <c>true</c>, get the space at the start of the axis.
    /// Otherwise, get the space at its end.
    /// </param>
    /// <returns></returns>
    private float GetEdgeSpace(bool A_0)
    {
        if (XAxisInfo.gje || XAxisInfo.ᜄ)
            return 0;

        // A reversed axis swaps which end is the start, so the label searched for is the one at
        // the visible edge.
        SizeF xxx = GetEdgeLabelSize(A_0 ? !XAxisInfo.gjr : XAxisInfo.gjr);

        if (!XLabelsOverlap)
        {
            if (XAxisInfo.ᜪ)
                return 0;
            // Flat labels are centred on their ticks, so half of an edge label sticks out past the
            // axis end. In category mode labels sit mid-slot and stay inside the axis.
            return xxx.Width / 2;
        }

        float halfSingalCharacterHeight = GetDiagonalExtent(xxx);
        // Tilted labels hang out on one side only, the side chosen by the axis flag.
        if (A_0 != XAxisInfo.ᜮ)
            return 0;
        if (XAxisInfo.ᜪ)
            return halfSingalCharacterHeight - XInterval / 2;
        return halfSingalCharacterHeight;
    }

    /// <summary>
    /// Gets the size of the first or the last shown label of X axis.
    /// </summary>
    /// <param name="fromStart">if set to <c>true</c>, search from the first label.</param>
    /// <returns></returns>
    private SizeF GetEdgeLabelSize(bool fromStart)
    {
        ChartSeries[] labels = XAxisInfo.gjn();
        if (labels.Length == 0)
            return SizeF.Empty;
        int i = fromStart ? 0 : labels.Length - 1;
        ChartSeries gln = labels[i];

        if (fromStart)
        {
            // Labels of type No are skipped while searching inward. The index is checked only
            // after the array has been read.
            while (gln.ᜈ == COI.CSI.CodingStyles.FieldContainerType.No
                && i < labels.Length)
                gln = labels[i++];
        }
        else
        {
            while (gln.ᜈ == COI.CSI.CodingStyles.FieldContainerType.No
                && i >= 0)
                gln = labels[i--];
        }

        sprᵨ tfi = gln.ᜀ(
            ChartMeasureContext.ᜆ, XAxisInfo.gjl, XAxisInfo.ᜊ(), ChartMeasureContext);
        RectangleF resultRectangle = tfi.ᜁ;

        return resultRectangle.Size;
    }

    /// <summary>
    /// Gets the size of specified scale label.
    /// </summary>
    /// <param name="labels">The labels.</param>
    /// <param name="axis">The axis.</param>
    /// <returns></returns>
    private SizeF MeasureLabels(ChartSeries[] labels, spr᷂ axis)
    {
        // The overall size is the largest width and the largest height taken separately, so the
        // two may come from different labels. An empty list gives an empty size.
        float maxWidth = 0, maxHeight = 0;
        for (int i = 0; i < labels.Length; i++)
        {
            sprᵨ tfi = labels[i].ᜀ(
                ChartMeasureContext.ᜆ, axis.gjl, axis.ᜊ(), ChartMeasureContext);
            maxWidth = Math.Max(maxWidth, tfi.ᜁ.Width);
            maxHeight = Math.Max(maxHeight, tfi.ᜁ.Height);
        }
        return new SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// Vertical extent of a box rotated by 45 degrees: each side contributes side/sqrt(2). For a 40
    /// by 10 label, 40/1.414 + 10/1.414 ≈ 28.3 + 7.1 = 35.4.
    /// </summary>
    private static float GetDiagonalExtent(SizeF size)
    {
        float w = (float)Math.Sqrt(
            size.Width * size.Width / 2);
        float h = (float)Math.Sqrt(
            size.Height * size.Height / 2);
        return w + h;
    }

    #endregion
}
