/*
 * Maps chart values onto a two-axis plane and lays out and draws its axis lines, gridlines, tick
 * marks, category labels and an AxisRenderer element. ScaleToPoint is the shared core: it
 * subtracts each axis's ugp().qzu() value, multiplies by that axis's scale (uat() or uau() divided
 * by qzs()), flips direction when ugx() is set and adds the bound fields. LayoutChart sets
 * leftBound, topBound, rightBound, bottomBound, uay and ubc, which ScaleToPoint and the drawing
 * methods read, so it has to run first for them to hold computed values. isReversed swaps which
 * axis takes the first value in MapToPlane and which axis AxisRenderer is built for.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartPlaneBase
{
    public override PointF GetAxisOrigin()
    {
        // The origin is the point where both axes sit at their own ugp().qzx() values.
        return ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzx());
    }

    public override PointF MapToPlane(float first, float second)
    {
        // With isReversed false the first value goes to the vertical input: MapToPlane(3, 7)
        // scales x = 7 and y = 3. The category offsets then move the point half a category
        // interval right and up on each axis whose ugt() is set.
        float x = isReversed ? first : second;
        float y = isReversed ? second : first;
        PointF point = ScaleToPoint(x, y);
        return new PointF(point.X + GetPrimaryCategoryOffset(), point.Y - GetSecondaryCategoryOffset());
    }

    protected PointF ScaleToPoint(float x, float y)
    {
        // Shifting by qzu() makes that axis value land at zero before scaling.
        x -= ChartPlotContext.ugp().qzu();
        y -= ChartSecondaryContext.ugp().qzu();
        // With uat() = 200 and qzs() = 10 the scale is 20, so a shifted x of 3 gives 60, or 140
        // when ugx() measures from the far end; leftBound is then added.
        float left = ChartPlotContext.ugx() ? uat() - x * GetPrimaryScale() : x * GetPrimaryScale();
        left += leftBound;
        // Y is inverted by default because System.Drawing Y grows downward. With uau() = 100 and
        // qzs() = 5 the scale is 20, so y = 1 gives 80 unless ugx() is set, and rightBound is
        // added afterwards.
        float top = ChartSecondaryContext.ugx() ? y * GetSecondaryScale() : uau() - y * GetSecondaryScale();
        top += rightBound;
        return new PointF(left, top);
    }

    protected override void DrawPrimaryAxisLines()
    {
        // Only the Y values of start and end are used by DrawGridLines for vertical lines; each
        // line's X comes from its own point.
        PointF start = ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzu());
        PointF end = ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzt());
        // The minor pass (isMajor false) is guarded by ugc(), the style it draws with, and runs
        // before the major pass, so major lines are drawn after minor ones.
        if (ChartPlotContext.ugc() != null)
        {
            DrawGridLines(ChartPlotContext, start, end, true, false);
        }

        if (ChartPlotContext.ufz() != null)
        {
            DrawGridLines(ChartPlotContext, start, end, true, true);
        }
    }

    protected override void DrawSecondaryAxisLines()
    {
        PointF start = ScaleToPoint(ChartPlotContext.ugp().qzu(), ChartSecondaryContext.ugp().qzx());
        PointF end = ScaleToPoint(ChartPlotContext.ugp().qzt(), ChartSecondaryContext.ugp().qzx());
        if (ChartSecondaryContext.ugc() != null)
        {
            DrawGridLines(ChartSecondaryContext, start, end, false, false);
        }

        if (ChartSecondaryContext.ufz() != null)
        {
            DrawGridLines(ChartSecondaryContext, start, end, false, true);
        }
    }

    protected virtual void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool isPrimaryAxis, bool isMajor)
    {
        // Major lines use the qzq() points with the ufz() style; minor lines use qzr() with ugc().
        ChartPoint[] points = isMajor ? axis.ugp().qzq() : axis.ugp().qzr();
        AxisLabelStyle lineStyle = isMajor ? axis.ufz() : axis.ugc();
        for (int index = 0; index < points.Length; index++)
        {
            ChartPoint point = points[index];
            // The point's value is passed for both coordinates because only the one along the axis
            // in question is kept; the other comes from start or end so each line spans the plane.
            PointF location = ScaleToPoint(point.wan(), point.wan());
            PointF lineStart = isPrimaryAxis ? new PointF(location.X, start.Y) : new PointF(start.X, location.Y);
            PointF lineEnd = isPrimaryAxis ? new PointF(location.X, end.Y) : new PointF(end.X, location.Y);
            __nd4735e3a265e16eee03f5971(lineStart, lineEnd, lineStyle, isMajor);
        }
    }

    protected override ChartElement BuildPrimaryTickMarks()
    {
        // The axis line runs from qzu() to qzt() along the primary axis at the secondary qzx()
        // crossing.
        PointF start = ScaleToPoint(ChartPlotContext.ugp().qzu(), ChartSecondaryContext.ugp().qzx());
        PointF end = ScaleToPoint(ChartPlotContext.ugp().qzt(), ChartSecondaryContext.ugp().qzx());
        ChartElement element = new ChartElement();
        // All drawing here happens between uan.agsq(element) and uan.agta(), so any early return
        // added between them would skip agta.
        uan.agsq(element);
        __nd4735e3a265e16eee03f5971(start, end, ChartPlotContext.ugi());
        for (int index = 0; index < ChartPlotContext.ugp().qzq().Length; index++)
        {
            ChartPoint point = ChartPlotContext.ugp().qzq()[index];
            // Points rejected by __nef2d127de37b942baad06145 get neither tick nor label, but index
            // still advances, so tick and label spacing counts them.
            if (!point.__nef2d127de37b942baad06145())
            {
                continue;
            }

            PointF location = ScaleToPoint(point.wan(), ChartSecondaryContext.ugp().qzx());
            if (ChartPlotContext.ugb() != TickMark.None)
            {
                float tickStart = location.Y;
                float tickEnd = location.Y;
                // Ticks extend along Y by uhc(). At Y = 100 with uhc() = 4, Cross spans 104 to 96;
                // Inside spans 104 to 100 when ugv() is Top and 96 to 100 otherwise; Outside flips
                // that test to Bottom.
                switch (ChartPlotContext.ugb())
                {
                    case TickMark.Cross:
                        tickStart += ChartPlotContext.uhc();
                        tickEnd -= ChartPlotContext.uhc();
                        break;
                    case TickMark.Inside:
                        tickStart += ChartPlotContext.ugv() == AxisPosition.Top ? ChartPlotContext.uhc() : -ChartPlotContext.uhc();
                        break;
                    case TickMark.Outside:
                        tickStart += ChartPlotContext.ugv() == AxisPosition.Bottom ? ChartPlotContext.uhc() : -ChartPlotContext.uhc();
                        break;
                }

                // With uga() = 3 ticks appear at indexes 0, 3, 6 and so on; uga() = 0 draws every
                // tick, and testing it first avoids a modulo by zero.
                if (index == 0 || ChartPlotContext.uga() == 0 || index % ChartPlotContext.uga() == 0)
                {
                    __nd4735e3a265e16eee03f5971(new PointF(location.X, tickStart), new PointF(location.X, tickEnd), ChartPlotContext.ugi());
                }
            }

            // Labels appear every GetPrimaryLabelStep() points and are suppressed only when ubc
            // exists and isReversed is true.
            if ((ubc == null || !isReversed) && index % GetPrimaryLabelStep() == 0)
            {
                DrawSeriesLabel(point, false);
            }
        }

        uan.agta();
        return element;
    }

    protected override ChartElement BuildSecondaryTickMarks()
    {
        // Mirrors the primary method with ticks along X, but has no uga() thinning and no ubc
        // check on labels.
        PointF start = ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzu());
        PointF end = ScaleToPoint(ChartPlotContext.ugp().qzx(), ChartSecondaryContext.ugp().qzt());
        ChartElement element = new ChartElement();
        uan.agsq(element);
        __nd4735e3a265e16eee03f5971(start, end, ChartSecondaryContext.ugi());
        for (int index = 0; index < ChartSecondaryContext.ugp().qzq().Length; index++)
        {
            ChartPoint point = ChartSecondaryContext.ugp().qzq()[index];
            if (!point.__nef2d127de37b942baad06145())
            {
                continue;
            }

            PointF location = ScaleToPoint(ChartPlotContext.ugp().qzx(), point.wan());
            if (ChartSecondaryContext.ugb() != TickMark.None)
            {
                float tickStart = location.X;
                float tickEnd = location.X;
                switch (ChartSecondaryContext.ugb())
                {
                    case TickMark.Cross:
                        tickStart += ChartSecondaryContext.uhc();
                        tickEnd -= ChartSecondaryContext.uhc();
                        break;
                    case TickMark.Inside:
                        // Inside adds uhc() when ugv() is Left and subtracts it otherwise; Outside
                        // adds it only for Right.
                        tickStart += ChartSecondaryContext.ugv() == AxisPosition.Left ? ChartSecondaryContext.uhc() : -ChartSecondaryContext.uhc();
                        break;
                    case TickMark.Outside:
                        tickStart += ChartSecondaryContext.ugv() == AxisPosition.Right ? ChartSecondaryContext.uhc() : -ChartSecondaryContext.uhc();
                        break;
                }

                __nd4735e3a265e16eee03f5971(new PointF(tickStart, location.Y), new PointF(tickEnd, location.Y), ChartSecondaryContext.ugi());
            }

            if (index % GetSecondaryLabelStep() == 0)
            {
                DrawSeriesLabel(point, true);
            }
        }

        uan.agta();
        return element;
    }

    protected override void DrawSeriesLabel(ChartPoint point, bool isSecondary)
    {
        // The anchor sits at the point's own value on its axis and at the other axis's qzy()
        // value.
        float x = isSecondary ? ChartPlotContext.ugp().qzy() : point.wan();
        float y = isSecondary ? point.wan() : ChartSecondaryContext.ugp().qzy();
        ChartAxis axis = isSecondary ? ChartSecondaryContext : ChartPlotContext;
        PointF anchor = ScaleToPoint(x, y);
        // Primary labels use the uay width limit chosen by FitPrimaryLabels; secondary labels use
        // GetLabelMaxWidth.
        float maxWidth = isSecondary ? GetLabelMaxWidth() : uay;
        TextLabel label = point.wan(maxWidth, axis.ugn(), axis.ugi(), uan);
        PointF location = isSecondary ? GetSecondaryLabelLocation(axis, label, anchor) : GetPrimaryLabelLocation(axis, label, anchor);
        label.amor().__nd4735e3a265e16eee03f5971().akop(location.X, location.Y);
        uan.agsr().igr((IDrawable)label.amor());
    }

    protected override void DrawChartFrame()
    {
        // ubc is only created by LayoutAxisRenderer, so without it nothing is drawn.
        if (ubc == null)
        {
            return;
        }

        float width = isReversed ? leftBound : 0f;
        float height = isReversed ? topBound : 0f;
        ChartElement element = ubc.obx(width, height);
        // With uap set the element sits bottomBound above the bottom of uao; otherwise it sits
        // ubc.oca() above it.
        float top = uap ? uao.Height - bottomBound : uao.Height - ubc.oca();
        // The element is placed ubc.obz() left of leftBound, except when neither uap nor
        // isReversed is set, where it starts at zero.
        float left = leftBound - ubc.obz();
        if (!uap && !isReversed)
        {
            left = 0f;
        }

        element.ahyb(new TransformMatrix());
        element.__nd4735e3a265e16eee03f5971().akop(left, top);
        uan.agsr().igr((IDrawable)element);
    }

    private PointF GetSecondaryLabelLocation(ChartAxis axis, TextLabel label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        // The label is centred vertically on the anchor and raised by half a category interval
        // when ugt() is set.
        y += -GetSecondaryCategoryOffset() - label.amos().Height / 2f;
        // When ugu() is true the label ends uhd() left of the anchor, otherwise it starts uhd()
        // right of it: anchor X 50, width 30 and uhd() 5 give 15 or 55.
        x += axis.ugu() ? -(label.amos().Width + ChartSecondaryContext.uhd()) : ChartSecondaryContext.uhd();
        return new PointF(x, y);
    }

    private PointF GetPrimaryLabelLocation(ChartAxis axis, TextLabel label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        // When ugu() is true the label's top sits uhd() below the anchor; otherwise its bottom
        // sits uhd() above it.
        y += axis.ugu() ? ChartPlotContext.uhd() : -(label.amos().Height + ChartPlotContext.uhd());
        double rotation = ChartPlotContext.ugn().apvf().acwc().aoda();
        double angle = ChartPlotContext.ugn().apvf().acwc().aocz();
        float textHeight = ChartCalculator.aifm(ChartPlotContext.ugn(), uan, false);
        // The horizontal correction is half the text height times the sine of the aocz() angle.
        float shift = (float)(textHeight / 2f * Math.Sin(angle));
        if (rotation > 0d && rotation < 90d)
        {
            // For rotations between 0 and 90 the label starts at the anchor when ugu() is true and
            // ends there otherwise; negative rotations reverse that choice.
            x += axis.ugu() ? GetPrimaryCategoryOffset() + shift : GetPrimaryCategoryOffset() - label.amos().Width + shift;
        }
        else if (rotation < 0d && rotation > -90d)
        {
            x += axis.ugu() ? GetPrimaryCategoryOffset() - label.amos().Width + shift : GetPrimaryCategoryOffset() + shift;
        }
        else
        {
            // Unrotated labels are centred: width 40 at anchor X 100 with no category offset gives
            // x = 80.
            x += GetPrimaryCategoryOffset() - label.amos().Width / 2f;
        }

        return new PointF(x, y);
    }

    internal float ComputeGrowthFactor(int seriesCount, int gapWidth, int overlap)
    {
        float interval = isReversed ? GetPrimaryCategoryInterval() : GetSecondaryCategoryInterval();
        // With interval 120, 3 series, gap 150 and overlap 0 the result is 120 / 4.5 = 26.67;
        // overlap 50 subtracts 1.0 and gives 120 / 3.5 = 34.29.
        return interval / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
    }

    protected override void LayoutChart()
    {
        // Order matters: the extents set bounds from label sizes, LayoutAxisRenderer adds space
        // for ubc, FitBoundsToPlot shrinks margins the plane can absorb, and ApplyMinimumBounds
        // runs last so no bound ends below uaw() or uav().
        ComputeHorizontalExtent();
        ComputeVerticalExtent();
        LayoutAxisRenderer();
        FitBoundsToPlot();
        ApplyMinimumBounds();
    }

    private void FitBoundsToPlot()
    {
        // Only axes with ugw() set are adjusted; the side chosen by ugu() decides which bound
        // shrinks.
        if (ChartPlotContext.ugw())
        {
            if (ChartPlotContext.ugu())
            {
                bottomBound = ClampBound(bottomBound, uao.Height, GetSecondaryOffsetSpan(), ChartSecondaryContext.ugp().qzs(), uav());
            }
            else
            {
                rightBound = ClampBound(rightBound, uao.Height, GetSecondaryRemainingSpan(), ChartSecondaryContext.ugp().qzs(), uav());
            }
        }

        if (ChartSecondaryContext.ugw())
        {
            if (ChartSecondaryContext.ugu())
            {
                leftBound = ClampBound(leftBound, uao.Width, GetPrimaryOffsetSpan(), ChartPlotContext.ugp().qzs(), GetLabelOverhang(true));
            }
            else
            {
                topBound = ClampBound(topBound, uao.Width, GetPrimaryRemainingSpan(), ChartPlotContext.ugp().qzs(), GetLabelOverhang(false));
            }
        }
    }

    private void ApplyMinimumBounds()
    {
        ApplyMinimumHorizontalBounds();
        ApplyMinimumVerticalBounds();
    }

    private void ApplyMinimumHorizontalBounds()
    {
        leftBound = Math.Max(leftBound, uaw());
        topBound = Math.Max(topBound, uaw());
    }

    private void ApplyMinimumVerticalBounds()
    {
        rightBound = Math.Max(rightBound, uav());
        bottomBound = Math.Max(bottomBound, uav());
    }

    private static float ClampBound(float current, float extent, float span, float total, float minimum)
    {
        // If current / extent is at most span / total, the minimum is returned; otherwise current
        // is scaled by 1 - spanRatio. With extent 400, span 2 and total 10, current 40 (0.1) gives
        // the minimum, and current 100 (0.25) gives 80.
        float currentRatio = current / extent;
        float spanRatio = span / total;
        if (currentRatio <= spanRatio)
        {
            return minimum;
        }

        return (1f - spanRatio) * current;
    }

    protected virtual void ComputeHorizontalExtent()
    {
        // When ufv() or ufl() is set the bounds keep their values and are only raised to uaw()
        // below.
        if (!ChartSecondaryContext.ufv() && !ChartSecondaryContext.ufl())
        {
            float labelWidth = GetSecondaryLabelsWidth() + ChartSecondaryContext.uhd();
            // The widest secondary label plus the uhd() gap goes to leftBound when ugu() is true,
            // otherwise to topBound, and the other side gets uaw().
            leftBound = ChartSecondaryContext.ugu() ? labelWidth : uaw();
            topBound = ChartSecondaryContext.ugu() ? uaw() : labelWidth;
        }

        ApplyMinimumHorizontalBounds();
    }

    protected virtual void ComputeVerticalExtent()
    {
        // Returning here leaves rightBound and bottomBound for ApplyMinimumBounds to raise.
        if (ChartPlotContext.ufv() || ChartPlotContext.ufl())
        {
            return;
        }

        // FitPrimaryLabels runs first because it sets uay and may change the rotation, both of
        // which the measurement uses.
        FitPrimaryLabels();
        SizeF labelSize = MeasurePrimaryLabels(uay);
        float labelHeight = labelSize.Height + ChartPlotContext.uhd();
        rightBound = ChartPlotContext.ugu() ? uav() : labelHeight;
        bottomBound = ChartPlotContext.ugu() ? labelHeight : uav();
    }

    private void LayoutAxisRenderer()
    {
        // Without apux() nothing is built and ubc keeps its earlier value.
        if (ChartRegistry.agtx().apux() == null)
        {
            return;
        }

        ChartAxis axis = isReversed ? ChartPlotContext : ChartSecondaryContext;
        ubc = new AxisRenderer(ChartRegistry.agtx(), axis, uan, uao, uap);
        if (isReversed)
        {
            leftBound = Math.Max(leftBound, ubc.obz());
        }

        float left = isReversed ? leftBound : 0f;
        float top = isReversed ? topBound : 0f;
        ubc.obw(left, top);
        if (!isReversed)
        {
            // When not reversed the element sits below the plane, so bottomBound grows by its
            // height oca() plus uhd(); the reversed case overwrites rightBound and bottomBound
            // instead.
            bottomBound += ubc.oca() + ChartPlotContext.uhd();
            return;
        }

        rightBound = uav();
        bottomBound = ubc.oca();
    }

    private void FitPrimaryLabels()
    {
        uay = uat();
        // When MathUtil.aixw rejects the current rotation, the width limit becomes the smaller of
        // uat() and uau() and no fitting is tried.
        if (!MathUtil.aixw(ChartPlotContext.ugn().apvf().acwc().aoda()))
        {
            uay = Math.Min(uat(), uau());
            return;
        }

        float slotWidth = GetLabelSlotWidth();
        SizeF fullSize = MeasurePrimaryLabels(uay);
        // The steps run in order: unwrapped labels that fit one slot keep width uat(); otherwise
        // wrapping at the slot width is tried.
        if (fullSize.Width <= slotWidth)
        {
            EnsureLabelMargins();
            return;
        }

        uay = slotWidth;
        SizeF wrappedSize = MeasurePrimaryLabels(uay);
        if (wrappedSize.Width <= slotWidth)
        {
            EnsureLabelMargins();
            return;
        }

        // When wrapping fails the full width is restored; with uap set, labels are left unrotated
        // if the space outside uao cannot hold their 45-degree height.
        uay = uat();
        if (uap)
        {
            float available = ChartPlotContext.ugu() ? uan.agsv().Height - uao.Bottom : uao.Top;
            // A line of width w at 45 degrees is w / √2 tall: width 100 needs about 70.7.
            float rotatedHeight = (float)Math.Sqrt(fullSize.Width * fullSize.Width / 2f);
            if (available < rotatedHeight)
            {
                return;
            }
        }

        if (fullSize.Width >= slotWidth)
        {
            ChartPlotContext.ugn().apvf().acvs(new Length2(AngleConverter.alec(-45d)));
        }

        float savedLeft = leftBound;
        float savedTop = topBound;
        EnsureLabelMargins();
        slotWidth = GetLabelSlotWidth();
        float textHeight = ChartCalculator.aifm(ChartPlotContext.ugn(), uan, false);
        // If a line of text is at least as tall as a slot even at 45 degrees, labels turn to -90
        // and the bounds revert to their values before EnsureLabelMargins.
        if (textHeight >= slotWidth)
        {
            ChartPlotContext.ugn().apvf().acvs(new Length2(AngleConverter.alec(-90d)));
            leftBound = savedLeft;
            topBound = savedTop;
        }
    }

    private void EnsureLabelMargins()
    {
        float leading = GetLabelOverhang(true);
        float trailing = GetLabelOverhang(false);
        // Overhangs are measured again after each raise, and the loop stops once both bounds cover
        // them.
        while (leftBound < leading || topBound < trailing)
        {
            leftBound = Math.Max(leftBound, leading);
            topBound = Math.Max(topBound, trailing);
            leading = GetLabelOverhang(true);
            trailing = GetLabelOverhang(false);
        }
    }

    private float GetLabelSlotWidth()
    {
        // With qzw() = 11 there are 10 slots at step 1 and round(11 / 3) = 4 slots at step 3.
        int slotCount = GetPrimaryLabelStep() > 1
            ? (int)Math.Round((double)ChartPlotContext.ugp().qzw() / (double)GetPrimaryLabelStep())
            : ChartPlotContext.ugp().qzw() - 1;
        if (uap)
        {
            return uao.Width / slotCount;
        }

        return uat() / slotCount;
    }

    private SizeF MeasurePrimaryLabels(float maxWidth)
    {
        float width = 0f;
        float height = 0f;
        ChartPoint[] points = ChartPlotContext.ugp().qzq();
        for (int index = 0; index < points.Length; index++)
        {
            TextLabel label = points[index].wan(maxWidth, ChartPlotContext.ugn(), ChartPlotContext.ugi(), uan);
            // Width and height are maxima taken separately, so they may come from different
            // labels.
            width = Math.Max(label.amos().Width, width);
            height = Math.Max(label.amos().Height, height);
        }

        return new SizeF(width, height);
    }

    private float GetLabelOverhang(bool leading)
    {
        if (ChartPlotContext.ufv() || ChartPlotContext.ufl())
        {
            return 0f;
        }

        // The edge measured depends on leading and is swapped when ugx() reverses the axis.
        bool fromStart = leading ? !ChartPlotContext.ugx() : ChartPlotContext.ugx();
        SizeF labelSize = MeasureEdgeLabel(fromStart);
        double rotation = ChartPlotContext.ugn().apvf().acwc().aoda();
        // For positive rotations only the side where ugu() differs from leading overhangs; for
        // negative rotations only the side where they match.
        if (rotation > 0d && rotation < 90d)
        {
            if (ChartPlotContext.ugu() == leading)
            {
                return 0f;
            }
        }
        else if (rotation < 0d && rotation > -90d)
        {
            if (ChartPlotContext.ugu() != leading)
            {
                return 0f;
            }
        }
        else
        {
            // Unrotated labels overhang by half their width, or by nothing when ugt() is set.
            return ChartPlotContext.ugt() ? 0f : labelSize.Width / 2f;
        }

        // Rotated labels overhang by their full width, reduced by half a category interval when
        // ugt() is set: width 60 and interval 40 give 40.
        return ChartPlotContext.ugt() ? labelSize.Width - GetPrimaryCategoryInterval() / 2f : labelSize.Width;
    }

    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        // The walk starts at the first or last qzq() point and moves inward past points whose
        // wal() is 0.
        int index = fromStart ? 0 : ChartPlotContext.ugp().qzq().Length - 1;
        ChartPoint point = ChartPlotContext.ugp().qzq()[index];
        if (fromStart)
        {
            while (point.wal() == 0 && index < ChartPlotContext.ugp().qzq().Length)
            {
                point = ChartPlotContext.ugp().qzq()[index++];
            }
        }
        else
        {
            while (point.wal() == 0 && index >= 0)
            {
                point = ChartPlotContext.ugp().qzq()[index--];
            }
        }

        TextLabel label = point.wan(uay, ChartPlotContext.ugn(), ChartPlotContext.ugi(), uan);
        return label.amos().Size;
    }

    private SizeF MeasureLabels(ChartPoint[] points, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;
        for (int index = 0; index < points.Length; index++)
        {
            // Like MeasurePrimaryLabels, but for any axis and limited by GetLabelMaxWidth.
            TextLabel label = points[index].wan(GetLabelMaxWidth(), axis.ugn(), axis.ugi(), uan);
            width = Math.Max(width, label.amos().Width);
            height = Math.Max(height, label.amos().Height);
        }

        return new SizeF(width, height);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    private float GetLabelMaxWidth()
    {
        // With uap set the limit is the space between uao and the edge on the labelled side,
        // chosen by ugu().
        if (!uap)
        {
            return uan.agsy();
        }

        if (ChartSecondaryContext.ugu())
        {
            return uao.Left + uaw();
        }

        return uan.agsv().Width - uao.Right;
    }

    private float GetSecondaryScale()
    {
        return uau() / ChartSecondaryContext.ugp().qzs();
    }

    private float GetPrimaryScale()
    {
        return uat() / ChartPlotContext.ugp().qzs();
    }

    private float GetSecondaryOffsetSpan()
    {
        // Measures from the qzx() crossing to the far end: with qzu() 0, qzt() 10 and qzx() 3 this
        // is 3, or 7 when ugx() is set.
        float span = ChartSecondaryContext.ugx()
            ? ChartSecondaryContext.ugp().qzt() - ChartSecondaryContext.ugp().qzx()
            : ChartSecondaryContext.ugp().qzx() - ChartSecondaryContext.ugp().qzu();
        return Math.Abs(span);
    }

    private float GetSecondaryRemainingSpan()
    {
        return ChartSecondaryContext.ugp().qzs() - GetSecondaryOffsetSpan();
    }

    private float GetPrimaryOffsetSpan()
    {
        float span = ChartPlotContext.ugx()
            ? ChartPlotContext.ugp().qzt() - ChartPlotContext.ugp().qzx()
            : ChartPlotContext.ugp().qzx() - ChartPlotContext.ugp().qzu();
        return Math.Abs(span);
    }

    private float GetPrimaryRemainingSpan()
    {
        return ChartPlotContext.ugp().qzs() - GetPrimaryOffsetSpan();
    }

    private float GetSecondaryLabelsWidth()
    {
        return GetSecondaryLabelsSize().Width;
    }

    private float GetSecondaryCategoryInterval()
    {
        // The Length - 1 divisor gives the spacing between category points. Fewer than two points
        // keep the divisor at one.
        return uau() / Math.Max(ChartSecondaryContext.ugp().qzq().Length - 1, 1);
    }

    private float GetSecondaryUnitInterval()
    {
        // With uau() = 100 and qzw() = 6 positions this spacing is 20.
        return uau() / (ChartSecondaryContext.ugp().qzw() - 1);
    }

    private int GetSecondaryLabelStep()
    {
        return ChartCalculator.aifm(GetSecondaryUnitInterval(), ChartSecondaryContext.ugn(), uan);
    }

    protected float GetPrimaryCategoryInterval()
    {
        return uat() / Math.Max(ChartPlotContext.ugp().qzq().Length - 1, 1);
    }

    private float GetPrimaryUnitInterval()
    {
        return uat() / (ChartPlotContext.ugp().qzw() - 1);
    }

    private int GetPrimaryLabelStep()
    {
        // A positive ugm() is used as the step as given; otherwise ChartCalculator.aifm derives it
        // from the unit spacing and text properties.
        if (ChartPlotContext.ugm() <= 0)
        {
            return ChartCalculator.aifm(GetPrimaryUnitInterval(), ChartPlotContext.ugn(), uan);
        }

        return ChartPlotContext.ugm();
    }

    private float GetPrimaryCategoryOffset()
    {
        if (!ChartPlotContext.ugt())
        {
            return 0f;
        }

        // With uat() = 300 and four points the interval is 100, so the offset is 50.
        return GetPrimaryCategoryInterval() / 2f;
    }

    private float GetSecondaryCategoryOffset()
    {
        if (!ChartSecondaryContext.ugt())
        {
            return 0f;
        }

        return GetSecondaryCategoryInterval() / 2f;
    }

    private SizeF GetSecondaryLabelsSize()
    {
        // The result is cached in uax; while the measured size is empty it is measured again on
        // every call, and once set it is not refreshed.
        if (uax.IsEmpty)
        {
            uax = MeasureLabels(ChartSecondaryContext.ugp().qzq(), ChartSecondaryContext);
        }

        return uax;
    }
}
