/*
 * Maps axis values to plot coordinates for a two-axis chart, and uses that mapping to draw grid
 * lines, tick marks, axis labels and a label block, and to size the plot margins. ltq supplies the
 * horizontal value range and ltr the vertical one. LayoutChart sets the margins ltm, ltn, lto and
 * ltp in a fixed order, and MapToPoint adds ltm and lto to every point, so layout results shift
 * all later drawing. lts swaps which axis the primary value feeds in OffsetPoint and picks the
 * axis the label block lue is built from. The Y label size is measured once and cached in lua.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianChartRenderer
    : ChartPlane
{
    public override PointF ComputeOrigin()
    {
        // Both coordinates use ᜄ of each axis range, the same values the axis lines are drawn
        // through.
        return MapToPoint(
            ltq.ᜬ().ᜄ(),
            ltr.ᜬ().ᜄ()
            );
    }

    /// <summary>
    /// When lts is false the primary value runs vertically and the secondary horizontally. The
    /// result is then moved by half a tick step on each axis whose ᜨ() is set (see GetXOffset and
    /// GetYOffset); the Y step is subtracted, which moves toward larger values.
    /// </summary>
    public override PointF OffsetPoint(float primary, float secondary)
    {
        float x = lts ? primary : secondary;
        float y = lts ? secondary : primary;
        PointF point = MapToPoint(x, y);
        return new PointF(
            point.X + GetXOffset(),
            point.Y - GetYOffset()
            );
    }

    /// <summary>
    /// Subtracts each range start ᜋ, multiplies by the scale (extent divided by ᜅ), then adds the
    /// left margin ltm and top margin lto. Example: ᜋ 0, ᜅ 100, ᜯ() 400, ltm 50 and x 25 give
    /// 25*4+50 = 150, or 400-100+50 = 350 when ltq.ᜣ() is true. Y grows downward, so it is flipped
    /// from lty() when ltr.ᜣ() is false.
    /// </summary>
    protected PointF MapToPoint(float x, float y)
    {
        x -= ltq.ᜬ().ᜋ();
        y -= ltr.ᜬ().ᜋ();

        float pointX = ltq.ᜣ()
            ? ᜯ() - x * GetXScale()
            : x * GetXScale();
        pointX += ltm;

        float pointY = ltr.ᜣ()
            ? y * GetYScale()
            : lty() - y * GetYScale();
        pointY += lto;

        return new PointF(pointX, pointY);
    }

    /// <summary>
    /// Each tick on ltq gets a vertical line spanning ltr from ᜋ to ᜈ. The ᜧ set is drawn before
    /// the lxb set, and each set is drawn only when its format is non-null.
    /// </summary>
    protected override void DrawPrimaryAxis()
    {
        PointF start = MapToPoint(ltq.ᜬ().ᜄ(), ltr.ᜬ().ᜋ());
        PointF end = MapToPoint(ltq.ᜬ().ᜄ(), ltr.ᜬ().ᜈ());

        if (ltq.ᜧ() != null)
        {
            DrawAxisLine(ltq, start, end, true, false);
        }

        if (ltq.lxb() != null)
        {
            DrawAxisLine(ltq, start, end, true, true);
        }
    }

    protected override void DrawSecondaryAxis()
    {
        PointF start = MapToPoint(ltq.ᜬ().ᜋ(), ltr.ᜬ().ᜄ());
        PointF end = MapToPoint(ltq.ᜬ().ᜈ(), ltr.ᜬ().ᜄ());

        if (ltr.ᜧ() != null)
        {
            DrawAxisLine(ltr, start, end, false, false);
        }

        if (ltr.lxb() != null)
        {
            DrawAxisLine(ltr, start, end, false, true);
        }
    }

    /// <summary>
    /// The tick value is mapped on both axes, but only the coordinate picked by isHorizontal is
    /// used; the other comes from from and to, so each line spans the full gap between them.
    /// isMajor chooses both the tick list and the line format.
    /// </summary>
    protected virtual void DrawAxisLine(
        Axis axis,
        PointF from, PointF to,
        bool isHorizontal, bool isMajor
        )
    {
        ChartElement[] ticks = isMajor
            ? axis.ᜬ().ᜇ()
            : axis.ᜬ().ᜊ();

        AxisData lineFormat = isMajor
            ? axis.lxb()
            : axis.ᜧ();

        for (int index = 0; index < ticks.Length; index++)
        {
            ChartElement tick = ticks[index];
            PointF point = MapToPoint(tick.ᜀ(), tick.ᜀ());

            PointF start = isHorizontal
                ? new PointF(point.X, from.Y)
                : new PointF(from.X, point.Y);

            PointF end = isHorizontal
                ? new PointF(point.X, to.Y)
                : new PointF(to.X, point.Y);

            ᜀ(start, end, lineFormat, isMajor);
        }
    }

    protected override ShapeGroup CreateXAxisTicks()
    {
        PointF axisStart = MapToPoint(ltq.ᜬ().ᜋ(), ltr.ᜬ().ᜄ());
        PointF axisEnd = MapToPoint(ltq.ᜬ().ᜈ(), ltr.ᜬ().ᜄ());

        // Drawing between ltt.ᜀ(group) and ltt.ᜂ() belongs to this call, and the group is returned
        // at the end.
        ShapeGroup group = new ShapeGroup();
        ltt.ᜀ(group);

        ᜀ(axisStart, axisEnd, ltq.ᜅ());

        for (int index = 0; index < ltq.ᜬ().ᜇ().Length; index++)
        {
            ChartElement tick = ltq.ᜬ().ᜇ()[index];
            // Skipped ticks still advance index, so the mark and label intervals below count from
            // the full list.
            if (!tick.ᜃ())
            {
                continue;
            }

            PointF point = MapToPoint(tick.ᜀ(), ltr.ᜬ().ᜄ());

            if (ltq.lxc() != TickMark.None)
            {
                float tickStart = point.Y;
                float tickEnd = point.Y;

                // Cross extends ᜑ to both sides. Inside and Outside extend one side, with the sign
                // set by Top or Bottom. Example: Outside at Bottom with ᜑ 5 and Y 300 draws from
                // 305 to 300.
                switch (ltq.lxc())
                {
                    case TickMark.Cross:
                        tickStart += ltq.ᜑ();
                        tickEnd -= ltq.ᜑ();
                        break;
                    case TickMark.Inside:
                        tickStart += ltq.ᜍ() == AxisPosition.Top ? ltq.ᜑ() : -ltq.ᜑ();
                        break;
                    case TickMark.Outside:
                        tickStart += ltq.ᜍ() == AxisPosition.Bottom ? ltq.ᜑ() : -ltq.ᜑ();
                        break;
                }

                // Draws at index 0, at every tick when ltq.ᜁ() is 0, and otherwise at every ᜁ()-th
                // tick; ᜁ 3 marks ticks 0, 3, 6.
                if (index == 0 ||
                    ltq.ᜁ() == 0 ||
                    index % ltq.ᜁ() == 0)
                {
                    ᜀ(
                        new PointF(point.X, tickStart),
                        new PointF(point.X, tickEnd),
                        ltq.ᜅ()
                        );
                }
            }

            // When lue exists and lts is true, LayoutAxisLabels built lue from ltq, so these
            // labels are left out. Otherwise every GetXLabelInterval()-th tick gets a label.
            if ((lue == null || !lts) &&
                index % GetXLabelInterval() == 0)
            {
                ᜁ(tick, false);
            }
        }

        ltt.ᜂ();
        return group;
    }

    protected override ShapeGroup CreateYAxisTicks()
    {
        PointF axisStart = MapToPoint(ltq.ᜬ().ᜄ(), ltr.ᜬ().ᜋ());
        PointF axisEnd = MapToPoint(ltq.ᜬ().ᜄ(), ltr.ᜬ().ᜈ());

        ShapeGroup group = new ShapeGroup();
        ltt.ᜀ(group);

        ᜀ(axisStart, axisEnd, ltr.ᜅ());

        for (int index = 0; index < ltr.ᜬ().ᜇ().Length; index++)
        {
            ChartElement tick = ltr.ᜬ().ᜇ()[index];
            if (!tick.ᜃ())
            {
                continue;
            }

            PointF point = MapToPoint(ltq.ᜬ().ᜄ(), tick.ᜀ());

            if (ltr.lxc() != TickMark.None)
            {
                float tickStart = point.X;
                float tickEnd = point.X;

                // Same rule as the X axis turned sideways: Inside goes right at Left, Outside goes
                // right at Right. Unlike the X axis, every visible Y tick gets a mark.
                switch (ltr.lxc())
                {
                    case TickMark.Cross:
                        tickStart += ltr.ᜑ();
                        tickEnd -= ltr.ᜑ();
                        break;
                    case TickMark.Inside:
                        tickStart += ltr.ᜍ() == AxisPosition.Left ? ltr.ᜑ() : -ltr.ᜑ();
                        break;
                    case TickMark.Outside:
                        tickStart += ltr.ᜍ() == AxisPosition.Right ? ltr.ᜑ() : -ltr.ᜑ();
                        break;
                }

                ᜀ(
                    new PointF(tickStart, point.Y),
                    new PointF(tickEnd, point.Y),
                    ltr.ᜅ()
                    );
            }

            // Y labels are drawn whether or not lue exists.
            if (index % GetYLabelInterval() == 0)
            {
                ᜁ(tick, true);
            }
        }

        ltt.ᜂ();
        return group;
    }

    /// <summary>
    /// A label sits at its own value along its axis and at ᜆ of the other axis range across it. Y
    /// labels are capped by GetYLabelMaxWidth() and X labels by lub from FitXAxisLabels. The shape
    /// is moved to the computed position and then added through ltt.ᜅ().
    /// </summary>
    protected override void DrawSeriesLabel(ChartElement label, bool isYAxis)
    {
        float x = isYAxis ? ltq.ᜬ().ᜆ() : label.ᜀ();
        float y = isYAxis ? label.ᜀ() : ltr.ᜬ().ᜆ();
        Axis axis = isYAxis ? ltr : ltq;
        PointF anchor = MapToPoint(x, y);

        float maxWidth = isYAxis ? GetYLabelMaxWidth() : lub;
        LabelStyle text = label.ᜀ(maxWidth, axis.lxh(), axis.ᜅ(), ltt);

        PointF position = isYAxis
            ? PositionYLabel(axis, text, anchor)
            : PositionXLabel(axis, text, anchor);

        text.ᜃ().ᜀ().ᜀ(position.X, position.Y);
        ltt.ᜅ().ᜁ((ShapeElement)text.ᜃ());
    }

    protected override void DrawPlotArea()
    {
        if (lue == null)
        {
            return;
        }

        // These sizes match the ones passed to lue.ᜂ in LayoutAxisLabels.
        float width = lts ? ltm : 0f;
        float height = lts ? ltn : 0f;
        ShapeGroup group = lue.ᜁ(width, height);

        // With ltv the top is ltp up from ltu.Height, otherwise lue's own ᜅ() up. The left edge is
        // ltm minus lue.ᜆ(), or 0 when neither ltv nor lts is set.
        float top = ltv
            ? ltu.Height - ltp
            : ltu.Height - lue.ᜅ();
        float left = ltm - lue.ᜆ();

        if (!ltv && !lts)
        {
            left = 0f;
        }

        group.ᜀ(new TextProperties());
        group.ᜀ().ᜀ(left, top);
        ltt.ᜅ().ᜁ((ShapeElement)group);
    }

    /// <summary>
    /// Centres the label vertically on the anchor and removes the half-step Y offset. When ᜮ() is
    /// true the label ends ltr.ᜆ() left of the anchor, otherwise it starts that far right. Example:
    /// anchor (50,200), label 30 by 10, gap 4 and no offset give (16,195).
    /// </summary>
    private PointF PositionYLabel(Axis axis, LabelStyle text, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;

        y += -GetYOffset() - text.ᜂ().Height / 2f;

        x += axis.ᜮ()
            ? -(text.ᜂ().Width + ltr.ᜆ())
            : ltr.ᜆ();

        return new PointF(x, y);
    }

    /// <summary>
    /// When ᜮ() is true the label goes ltq.ᜆ() below the anchor, otherwise its height plus that gap
    /// above. The angle range check uses ᜂ() in degrees; the shift uses the sine of ᜃ(). Between 0
    /// and 90, or between -90 and 0, one edge is aligned at the anchor, with the side set by ᜮ().
    /// Any other angle, 0 included, centres the label on the anchor.
    /// </summary>
    private PointF PositionXLabel(Axis axis, LabelStyle text, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;

        y += axis.ᜮ()
            ? ltq.ᜆ()
            : -(text.ᜂ().Height + ltq.ᜆ());

        double angle = ltq.lxh().ᜁ().ᜃ().ᜂ();
        double radians = ltq.lxh().ᜁ().ᜃ().ᜃ();
        float lineHeight = LayoutUtils.ᜀ(ltq.lxh(), ltt, false);
        float shift = (float)(lineHeight / 2f * Math.Sin(radians));

        if (angle > 0d && angle < 90d)
        {
            x += axis.ᜮ()
                ? GetXOffset() + shift
                : GetXOffset() - text.ᜂ().Width + shift;
        }
        else if (angle < 0d && angle > -90d)
        {
            x += axis.ᜮ()
                ? GetXOffset() - text.ᜂ().Width + shift
                : GetXOffset() + shift;
        }
        else
        {
            x += GetXOffset() - text.ᜂ().Width / 2f;
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// gapWidth and overlap are percentages of one bar. Example: spacing 120, 3 bars, gap 150 and
    /// overlap 0 give 120/4.5 ≈ 26.7; overlap 50 gives 120/3.5 ≈ 34.3.
    /// </summary>
    internal float ComputeBarWidth(
        int clusterCount,
        int gapWidth,
        int overlap
        )
    {
        float spacing = lts ? GetTickSpacing() : GetYTickSpacing();

        return spacing /
            (clusterCount +
                gapWidth / 100f -
                    overlap / 100f * (clusterCount - 1));
    }

    /// <summary>
    /// ApplyVerticalLayout can widen ltm and ltn through AdjustMarginsForLabelOverhang, so it runs
    /// after the horizontal margins are set. LayoutAxisLabels then adds to ltp and
    /// AdjustForAxisCrossing can shrink margins. EnsureMinimumMargins runs last, so no margin ends
    /// below ᜰ() or ltz().
    /// </summary>
    protected override void LayoutChart()
    {
        ApplyHorizontalLayout();
        ApplyVerticalLayout();
        LayoutAxisLabels();
        AdjustForAxisCrossing();
        EnsureMinimumMargins();
    }

    /// <summary>
    /// When an axis ᜏ() is set, the margin on the side given by ᜮ() is scaled by ComputeMargin. The
    /// offset is the other axis's distance from its crossing value to the matching end.
    /// </summary>
    private void AdjustForAxisCrossing()
    {
        if (ltq.ᜏ())
        {
            if (ltq.ᜮ())
            {
                ltp = ComputeMargin(
                    ltp,
                    ltu.Height,
                    GetYCrossOffset(),
                    ltr.ᜬ().ᜅ(),
                    ltz()
                    );
            }
            else
            {
                lto = ComputeMargin(
                    lto,
                    ltu.Height,
                    GetYRemaining(),
                    ltr.ᜬ().ᜅ(),
                    ltz()
                    );
            }
        }

        if (ltr.ᜏ())
        {
            if (ltr.ᜮ())
            {
                ltm = ComputeMargin(
                    ltm,
                    ltu.Width,
                    GetXCrossOffset(),
                    ltq.ᜬ().ᜅ(),
                    GetLabelOverhang(true)
                    );
            }
            else
            {
                ltn = ComputeMargin(
                    ltn,
                    ltu.Width,
                    GetXRemaining(),
                    ltq.ᜬ().ᜅ(),
                    GetLabelOverhang(false)
                    );
            }
        }
    }

    private void EnsureMinimumMargins()
    {
        EnsureMinimumHorizontalMargins();
        EnsureMinimumVerticalMargins();
    }

    private void EnsureMinimumHorizontalMargins()
    {
        ltm = Math.Max(ltm, ᜰ());
        ltn = Math.Max(ltn, ᜰ());
    }

    private void EnsureMinimumVerticalMargins()
    {
        lto = Math.Max(lto, ltz());
        ltp = Math.Max(ltp, ltz());
    }

    /// <summary>
    /// Returns fallback when margin is no larger a share of extent than offset is of range;
    /// otherwise it shrinks margin by the offset share. Example: margin 40 and extent 400 (0.1)
    /// against 20 of 100 (0.2) give fallback; against 5 of 100 they give 0.95*40 = 38.
    /// </summary>
    private static float ComputeMargin(float margin, float extent, float offset, float range, float fallback)
    {
        float marginRatio = margin / extent;
        float offsetRatio = offset / range;

        if (marginRatio <= offsetRatio)
        {
            return fallback;
        }

        return (1.0f - offsetRatio) * margin;
    }

    protected virtual void ApplyHorizontalLayout()
    {
        // Unless ltr.lwz() or ltr.ᜀ() is true, the Y label width plus gap ltr.ᜆ() goes on the side
        // chosen by ᜮ(), and the other side gets ᜰ().
        if (!ltr.lwz() && !ltr.ᜀ())
        {
            float labelsWidth = GetYLabelsWidth() + ltr.ᜆ();

            ltm = ltr.ᜮ() ? labelsWidth : ᜰ();
            ltn = ltr.ᜮ() ? ᜰ() : labelsWidth;
        }

        EnsureMinimumHorizontalMargins();
    }

    protected virtual void ApplyVerticalLayout()
    {
        if (ltq.lwz() || ltq.ᜀ())
        {
            return;
        }

        // FitXAxisLabels must run first because it sets lub and may rotate the labels being
        // measured here.
        FitXAxisLabels();
        SizeF labelsSize = MeasureXLabels(lub);
        float labelsHeight = labelsSize.Height + ltq.ᜆ();

        lto = ltq.ᜮ() ? ltz() : labelsHeight;
        ltp = ltq.ᜮ() ? labelsHeight : ltz();
    }

    private void LayoutAxisLabels()
    {
        // Without lud.ᜈ().ᜂ(), lue is not built, and DrawPlotArea then returns early.
        if (lud.ᜈ().ᜂ() == null)
        {
            return;
        }

        Axis axis = lts ? ltq : ltr;
        lue = new AxisLabelRenderer(lud.ᜈ(), axis, ltt, ltu, ltv);

        // With lts, lue sets the left margin and the bottom margin and resets the top to ltz().
        // Otherwise lue's height plus ltq.ᜆ() is added to the bottom margin set so far.
        if (lts)
        {
            ltm = Math.Max(ltm, lue.ᜆ());
        }

        float width = lts ? ltm : 0f;
        float height = lts ? ltn : 0f;
        lue.ᜂ(width, height);

        if (lts)
        {
            lto = ltz();
            ltp = lue.ᜅ();
            return;
        }

        ltp += lue.ᜅ() + ltq.ᜆ();
    }

    /// <summary>
    /// Tries each step in turn. It keeps the full width if the widest label fits one category slot,
    /// or caps the width at the slot if the wrapped labels fit. Otherwise it restores the width and
    /// rotates to -45. If a line is still at least as tall as the slot is wide, it rotates to -90
    /// and restores the margins from before the -45 overhang change. When AngleUtil.ᜀ rejects the
    /// current rotation, no fitting is done and width is capped at the smaller of ᜯ() and lty().
    /// </summary>
    private void FitXAxisLabels()
    {
        lub = ᜯ();

        if (!AngleUtil.ᜀ(ltq.lxh().ᜁ().ᜃ().ᜂ()))
        {
            lub = Math.Min(ᜯ(), lty());
            return;
        }

        float slotWidth = GetCategoryWidth();
        SizeF fullSize = MeasureXLabels(lub);

        if (fullSize.Width <= slotWidth)
        {
            AdjustMarginsForLabelOverhang();
            return;
        }

        lub = slotWidth;
        SizeF wrappedSize = MeasureXLabels(lub);

        if (wrappedSize.Width <= slotWidth)
        {
            AdjustMarginsForLabelOverhang();
            return;
        }

        lub = ᜯ();

        if (ltv)
        {
            float space = ltq.ᜮ()
                ? ltt.ᜃ().Height - ltu.Bottom
                : ltu.Top;
            // Half-diagonal w/√2 of the widest label, e.g. 100 gives ≈70.7. With ltv, rotation is
            // skipped when the space outside ltu is smaller.
            float diagonal = (float)Math.Sqrt(fullSize.Width * fullSize.Width / 2f);

            if (space < diagonal)
            {
                return;
            }
        }

        if (fullSize.Width >= slotWidth)
        {
            ltq.lxh().ᜁ().ᜀ(new TextRotation(AngleConverter.ᜁ(-45d)));
        }

        float leftMargin = ltm;
        float rightMargin = ltn;
        AdjustMarginsForLabelOverhang();
        slotWidth = GetCategoryWidth();
        float lineHeight = LayoutUtils.ᜀ(ltq.lxh(), ltt, false);

        if (lineHeight >= slotWidth)
        {
            ltq.lxh().ᜁ().ᜀ(new TextRotation(AngleConverter.ᜁ(-90d)));
            ltm = leftMargin;
            ltn = rightMargin;
        }
    }

    /// <summary>
    /// Overhang is recomputed after each widening from tick spacing and label sizes, so the loop
    /// repeats until both margins cover it.
    /// </summary>
    private void AdjustMarginsForLabelOverhang()
    {
        float left = GetLabelOverhang(true);
        float right = GetLabelOverhang(false);

        while (ltm < left || ltn < right)
        {
            ltm = Math.Max(ltm, left);
            ltn = Math.Max(ltn, right);
            left = GetLabelOverhang(true);
            right = GetLabelOverhang(false);
        }
    }

    private float GetCategoryWidth()
    {
        // Example: ᜌ 10 with interval 3 gives round(3.33) = 3 slots; with interval 1 it gives 9.
        int count = GetXLabelInterval() > 1
            ? (int)Math.Round((double)ltq.ᜬ().ᜌ() / (double)GetXLabelInterval())
            : ltq.ᜬ().ᜌ() - 1;

        if (ltv)
        {
            return ltu.Width / count;
        }

        return ᜯ() / count;
    }

    /// <summary>
    /// Width and height are separate maximums and may come from different labels.
    /// </summary>
    private SizeF MeasureXLabels(float maxWidth)
    {
        float width = 0f;
        float height = 0f;

        ChartElement[] labels = ltq.ᜬ().ᜇ();

        for (int index = 0; index < labels.Length; index++)
        {
            ChartElement label = labels[index];
            LabelStyle text = label.ᜀ(maxWidth, ltq.lxh(), ltq.ᜅ(), ltt);

            width = Math.Max(text.ᜂ().Width, width);
            height = Math.Max(text.ᜂ().Height, height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Measures how far the edge label reaches past the plot side. ᜣ() swaps which end is measured.
    /// For a rotated label only one side overhangs, chosen by the angle sign and ᜮ(). When ᜨ() is
    /// set, half a tick spacing is taken off, or all of an unrotated label's half-width.
    /// </summary>
    private float GetLabelOverhang(bool isLeft)
    {
        if (ltq.lwz() || ltq.ᜀ())
        {
            return 0f;
        }

        bool fromFirst = isLeft ? !ltq.ᜣ() : ltq.ᜣ();
        SizeF labelSize = MeasureEdgeLabel(fromFirst);
        double angle = ltq.lxh().ᜁ().ᜃ().ᜂ();

        if (angle > 0d && angle < 90d)
        {
            if (ltq.ᜮ() == isLeft)
            {
                return 0f;
            }

            return ltq.ᜨ()
                ? labelSize.Width - GetTickSpacing() / 2f
                : labelSize.Width;
        }

        if (angle < 0d && angle > -90d)
        {
            if (ltq.ᜮ() != isLeft)
            {
                return 0f;
            }

            return ltq.ᜨ()
                ? labelSize.Width - GetTickSpacing() / 2f
                : labelSize.Width;
        }

        return ltq.ᜨ()
            ? 0f
            : labelSize.Width / 2f;
    }

    /// <summary>
    /// Walks inward from the chosen end past labels whose ᜉ() is 0, then measures the one it stops
    /// on at width lub.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool fromFirst)
    {
        int index = fromFirst ? 0 : ltq.ᜬ().ᜇ().Length - 1;
        ChartElement label = ltq.ᜬ().ᜇ()[index];

        if (fromFirst)
        {
            while (label.ᜉ() == 0 && index < ltq.ᜬ().ᜇ().Length)
            {
                label = ltq.ᜬ().ᜇ()[index++];
            }
        }
        else
        {
            while (label.ᜉ() == 0 && index >= 0)
            {
                label = ltq.ᜬ().ᜇ()[index--];
            }
        }

        LabelStyle text = label.ᜀ(lub, ltq.lxh(), ltq.ᜅ(), ltt);
        return text.ᜂ().Size;
    }

    private SizeF MeasureLabels(ChartElement[] labels, Axis axis)
    {
        float width = 0f;
        float height = 0f;

        for (int index = 0; index < labels.Length; index++)
        {
            // Each label is capped by GetYLabelMaxWidth() rather than lub.
            LabelStyle text = labels[index].ᜀ(GetYLabelMaxWidth(), axis.lxh(), axis.ᜅ(), ltt);

            width = Math.Max(width, text.ᜂ().Width);
            height = Math.Max(height, text.ᜂ().Height);
        }

        return new SizeF(width, height);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    private float GetYLabelMaxWidth()
    {
        // Without ltv the limit is ltt.ᜈ(). With ltv it is the space beside ltu on the label side,
        // and the left side also gets ᜰ().
        if (!ltv)
        {
            return ltt.ᜈ();
        }

        if (ltr.ᜮ())
        {
            return ltu.Left + ᜰ();
        }

        return ltt.ᜃ().Width - ltu.Right;
    }

    private float GetYScale()
    {
        return lty() / ltr.ᜬ().ᜅ();
    }

    private float GetXScale()
    {
        return ᜯ() / ltq.ᜬ().ᜅ();
    }

    private float GetYCrossOffset()
    {
        // Distance in value units from the crossing value ᜄ to the range end, measured from ᜈ when
        // reversed and from ᜋ otherwise. Example: range 0 to 100 with ᜄ 20 gives 20, or 80 when
        // reversed.
        float offset = ltr.ᜣ()
            ? ltr.ᜬ().ᜈ() - ltr.ᜬ().ᜄ()
            : ltr.ᜬ().ᜄ() - ltr.ᜬ().ᜋ();

        return Math.Abs(offset);
    }

    private float GetYRemaining()
    {
        return ltr.ᜬ().ᜅ() - GetYCrossOffset();
    }

    private float GetXCrossOffset()
    {
        float offset = ltq.ᜣ()
            ? ltq.ᜬ().ᜈ() - ltq.ᜬ().ᜄ()
            : ltq.ᜬ().ᜄ() - ltq.ᜬ().ᜋ();

        return Math.Abs(offset);
    }

    private float GetXRemaining()
    {
        return ltq.ᜬ().ᜅ() - GetXCrossOffset();
    }

    private float GetYLabelsWidth()
    {
        return GetYLabelsSize().Width;
    }

    private float GetYTickSpacing()
    {
        // Extent over the gaps between ticks; 5 ticks over 400 give 100.
        return lty() / (ltr.ᜬ().ᜇ().Length - 1);
    }

    private float GetYMajorSpacing()
    {
        return lty() / (ltr.ᜬ().ᜌ() - 1);
    }

    private int GetYLabelInterval()
    {
        return LayoutUtils.ᜀ(GetYMajorSpacing(), ltr.lxh(), ltt);
    }

    protected float GetTickSpacing()
    {
        return ᜯ() / (ltq.ᜬ().ᜇ().Length - 1);
    }

    private float GetXMajorSpacing()
    {
        return ᜯ() / (ltq.ᜬ().ᜌ() - 1);
    }

    private int GetXLabelInterval()
    {
        // A positive ltq.ᜯ() is used directly; otherwise the interval is computed from the major
        // spacing and the label format.
        if (ltq.ᜯ() <= 0)
        {
            return LayoutUtils.ᜀ(GetXMajorSpacing(), ltq.lxh(), ltt);
        }

        return ltq.ᜯ();
    }

    private float GetXOffset()
    {
        if (!ltq.ᜨ())
        {
            return 0f;
        }

        // Example: ᜯ() 400 with 5 ticks gives 50.
        return GetTickSpacing() / 2f;
    }

    private float GetYOffset()
    {
        if (!ltr.ᜨ())
        {
            return 0f;
        }

        return GetYTickSpacing() / 2f;
    }

    private SizeF GetYLabelsSize()
    {
        // A measured size of zero by zero also reads as empty, so it is measured again on each
        // call.
        if (lua.IsEmpty)
        {
            lua = MeasureLabels(ltr.ᜬ().ᜇ(), ltr);
        }

        return lua;
    }
}
