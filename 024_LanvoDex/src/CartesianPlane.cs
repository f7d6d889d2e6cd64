/*
 * Maps axis values to page coordinates for a chart plane with one horizontal axis (lra) and one
 * vertical axis (lrb), and draws grid lines, tick marks and axis labels from that mapping.
 * UpdateLayout must run first: it measures labels and sets the four margins lqw, lqx, lqy and lqz.
 * ConvertToPoint reads those margins, so every drawing method depends on that layout.
 * Category-label fitting can also rotate the horizontal labels or narrow their wrap width lrl.
 * Later measuring and drawing use that changed state.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

class CartesianPlane : ChartPlaneBase
{
    public override PointF GetOriginPoint()
    {
        // Both coordinates come from the same accessor chain ᜬ().ᜄ() on each axis. The vertical
        // grid and tick methods use that chain to pin one coordinate.
        return ConvertToPoint(lra.ᜬ().ᜄ(), lrb.ᜬ().ᜄ());
    }

    public override PointF ToOffsetPoint(float x, float y)
    {
        // When lrc is set, the incoming x and y are swapped before mapping. The result is then
        // moved right and up by half a category step on any axis whose ᜨ() is true.
        PointF point = ConvertToPoint(lrc ? x : y, lrc ? y : x);
        return new PointF(point.X + HorizontalCategoryOffset(), point.Y - VerticalCategoryOffset());
    }

    protected PointF ConvertToPoint(float x, float y)
    {
        // Both values are first shifted by each axis's ᜬ().ᜋ(), so that value maps to the plot
        // edge.
        x -= lra.ᜬ().ᜋ();
        y -= lrb.ᜬ().ᜋ();
        float pointX = lqw;
        if (lra.ᜣ())
        {
            // On a horizontal axis whose ᜣ() is true, values run right to left. Example: lqw 50,
            // ᜯ() 200, range 10, shifted x 4 gives a scale of 20 and a result of 50 + 200 - 80 =
            // 170, where the normal branch gives 130.
            pointX += ᜯ() - x * GetHorizontalScale();
        }
        else
        {
            pointX += x * GetHorizontalScale();
        }
        float pointY = lqy;
        if (lrb.ᜣ())
        {
            // When ᜣ() is true, larger values move down the page from lqy. Otherwise they are
            // measured up from lqy + lri(), the usual upward chart direction.
            pointY += y * GetVerticalScale();
        }
        else
        {
            pointY += lri() - y * GetVerticalScale();
        }
        return new PointF(pointX, pointY);
    }

    protected override void DrawHorizontalGridLines()
    {
        // The grid line spans lrb from ᜬ().ᜋ() to ᜬ().ᜈ(). It is positioned along lra at ᜬ().ᜄ().
        PointF start = ConvertToPoint(lra.ᜬ().ᜄ(), lrb.ᜬ().ᜋ());
        PointF end = ConvertToPoint(lra.ᜬ().ᜄ(), lrb.ᜬ().ᜈ());
        if (lra.ᜧ() != null)
        {
            // Minor lines are drawn before major ones, so major lines land on top where they
            // coincide.
            DrawGridLineSeries(lra, start, end, isHorizontalAxis: true, major: false);
        }
        if (lra.lum() != null)
        {
            DrawGridLineSeries(lra, start, end, isHorizontalAxis: true, major: true);
        }
    }

    protected override void DrawVerticalGridLines()
    {
        PointF start = ConvertToPoint(lra.ᜬ().ᜋ(), lrb.ᜬ().ᜄ());
        PointF end = ConvertToPoint(lra.ᜬ().ᜈ(), lrb.ᜬ().ᜄ());
        if (lrb.ᜧ() != null)
        {
            DrawGridLineSeries(lrb, start, end, isHorizontalAxis: false, major: false);
        }
        if (lrb.lum() != null)
        {
            DrawGridLineSeries(lrb, start, end, isHorizontalAxis: false, major: true);
        }
    }

    protected virtual void DrawGridLineSeries(ChartAxis axis, PointF start, PointF end, bool isHorizontalAxis, bool major)
    {
        DataPoint2[] points = (major ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ());
        AxisGroup gridLines = (major ? axis.lum() : axis.ᜧ());
        foreach (DataPoint2 point in points)
        {
            // Passing the same value twice is enough because only one coordinate of the mapped
            // point is used. X serves for lines on the horizontal axis and Y for the vertical
            // axis.
            PointF location = ConvertToPoint(point.ᜀ(), point.ᜀ());
            PointF from;
            PointF to;
            if (isHorizontalAxis)
            {
                from = new PointF(location.X, start.Y);
                to = new PointF(location.X, end.Y);
            }
            else
            {
                from = new PointF(start.X, location.Y);
                to = new PointF(end.X, location.Y);
            }
            ᜀ(from, to, gridLines, major);
        }
    }

    protected override ShapeGroup2 CreateHorizontalTickMarks()
    {
        PointF start = ConvertToPoint(lra.ᜬ().ᜋ(), lrb.ᜬ().ᜄ());
        PointF end = ConvertToPoint(lra.ᜬ().ᜈ(), lrb.ᜬ().ᜄ());
        ShapeGroup2 group = new ShapeGroup2();
        // The new group is handed to lrd before anything is drawn, and lrd.ᜂ() is called once the
        // loop ends. Every line and label drawn between those calls goes through lrd while it
        // holds this group.
        lrd.ᜀ(group);
        ᜀ(start, end, lra.ᜅ());
        for (int i = 0; i < lra.ᜬ().ᜇ().Length; i++)
        {
            DataPoint2 point = lra.ᜬ().ᜇ()[i];
            // Points whose ᜃ() is false get neither a tick nor a label.
            if (!point.ᜃ())
            {
                continue;
            }
            PointF location = ConvertToPoint(point.ᜀ(), lrb.ᜬ().ᜄ());
            if (lra.lun() != TickMark.None)
            {
                float tickStart = location.Y;
                float tickEnd = location.Y;
                switch (lra.lun())
                {
                    case TickMark.Cross:
                        // Cross ticks extend ᜑ() on both sides of the axis line. Inside and
                        // Outside ticks extend on one side only, and the sign depends on whether
                        // the axis sits at the top or the bottom.
                        tickStart += lra.ᜑ();
                        tickEnd -= lra.ᜑ();
                        break;
                    case TickMark.Inside:
                        tickStart += ((lra.ᜍ() == AxisPosition.Top) ? lra.ᜑ() : (-lra.ᜑ()));
                        break;
                    case TickMark.Outside:
                        tickStart += ((lra.ᜍ() == AxisPosition.Bottom) ? lra.ᜑ() : (-lra.ᜑ()));
                        break;
                }
                // Testing ᜁ() == 0 first avoids a modulo by zero. The first tick is always kept;
                // after that, a tick is drawn only every ᜁ()-th point.
                if (i == 0 || lra.ᜁ() == 0 || i % lra.ᜁ() == 0)
                {
                    ᜀ(new PointF(location.X, tickStart), new PointF(location.X, tickEnd), lra.ᜅ());
                }
            }
            // Labels are skipped here when an AxisLayout exists and lrc is set, because
            // LayoutLabels places them instead. Otherwise only every HorizontalLabelInterval()-th
            // point is labelled.
            if ((lro == null || !lrc) && i % HorizontalLabelInterval() == 0)
            {
                ᜁ(point, false);
            }
        }
        lrd.ᜂ();
        return group;
    }

    protected override ShapeGroup2 CreateVerticalTickMarks()
    {
        PointF start = ConvertToPoint(lra.ᜬ().ᜄ(), lrb.ᜬ().ᜋ());
        PointF end = ConvertToPoint(lra.ᜬ().ᜄ(), lrb.ᜬ().ᜈ());
        ShapeGroup2 group = new ShapeGroup2();
        lrd.ᜀ(group);
        ᜀ(start, end, lrb.ᜅ());
        for (int i = 0; i < lrb.ᜬ().ᜇ().Length; i++)
        {
            DataPoint2 point = lrb.ᜬ().ᜇ()[i];
            if (!point.ᜃ())
            {
                continue;
            }
            PointF location = ConvertToPoint(lra.ᜬ().ᜄ(), point.ᜀ());
            if (lrb.lun() != TickMark.None)
            {
                float tickStart = location.X;
                float tickEnd = location.X;
                switch (lrb.lun())
                {
                    case TickMark.Cross:
                        tickStart += lrb.ᜑ();
                        tickEnd -= lrb.ᜑ();
                        break;
                    case TickMark.Outside:
                        // The sign flips with the axis side: Outside ticks point left unless the
                        // axis is at Right, and Inside ticks point right only when it is at Left.
                        tickStart += ((lrb.ᜍ() != AxisPosition.Right) ? (-lrb.ᜑ()) : lrb.ᜑ());
                        break;
                    case TickMark.Inside:
                        tickStart += ((lrb.ᜍ() == AxisPosition.Left) ? lrb.ᜑ() : (-lrb.ᜑ()));
                        break;
                }
                ᜀ(new PointF(tickStart, location.Y), new PointF(tickEnd, location.Y), lrb.ᜅ());
            }
            // Unlike the horizontal axis, the vertical axis has no AxisLayout check and no ᜁ()
            // spacing for ticks.
            if (i % VerticalLabelInterval() == 0)
            {
                ᜁ(point, true);
            }
        }
        lrd.ᜂ();
        return group;
    }

    protected override void DrawDataLabel(DataPoint2 point, bool isVertical)
    {
        float x;
        float y;
        ChartAxis axis;
        if (isVertical)
        {
            // A vertical-axis label is anchored at the point's value on lrb and at lra.ᜬ().ᜆ()
            // across.
            x = lra.ᜬ().ᜆ();
            y = point.ᜀ();
            axis = lrb;
        }
        else
        {
            x = point.ᜀ();
            y = lrb.ᜬ().ᜆ();
            axis = lra;
        }
        PointF anchor = ConvertToPoint(x, y);
        // Vertical labels wrap at GetLabelMaxWidth(). Horizontal ones wrap at lrl, the width
        // chosen by FitCategoryLabels.
        float maxWidth = (isVertical ? GetLabelMaxWidth() : lrl);
        PlacedShape label = point.ᜀ(maxWidth, axis.lus(), axis.ᜅ(), lrd);
        PointF location = (isVertical ? GetVerticalLabelLocation(axis, label, anchor) : GetHorizontalLabelLocation(axis, label, anchor));
        // The label is moved by translating its content's transform, then added to lrd.ᜅ().
        label.Content().ᜀ().ᜀ(location.X, location.Y);
        lrd.ᜅ().ᜁ((ContentElement)label.Content());
    }

    protected override void LayoutLabels()
    {
        if (lro != null)
        {
            ShapeGroup2 group = lro.ᜁ(lrc ? lqw : 0f, lrc ? lqx : 0f);
            // The group is translated to the bottom strip of lre. With lrf it sits above lqz;
            // otherwise it sits above the layout's own height lro.ᜅ().
            float offsetY = (lrf ? (lre.Height - lqz) : (lre.Height - lro.ᜅ()));
            float offsetX = lqw - lro.ᜆ();
            // With neither lrf nor lrc set, the group is not shifted sideways at all.
            if (!lrf && !lrc)
            {
                offsetX = 0f;
            }
            group.ᜀ(new TransformMatrix3());
            group.ᜀ().ᜀ(offsetX, offsetY);
            lrd.ᜅ().ᜁ((ContentElement)group);
        }
    }

    private PointF GetVerticalLabelLocation(ChartAxis axis, PlacedShape label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        // The label is centred vertically on the anchor and raised by half a category step when
        // the axis has category offsets.
        y += -VerticalCategoryOffset() - label.Bounds().Height / 2f;
        // When ᜮ() is true the label sits left of the anchor, its right edge a gap ᜆ() away.
        // Otherwise it starts ᜆ() to the right.
        x += (axis.ᜮ() ? (0f - (label.Bounds().Width + lrb.ᜆ())) : lrb.ᜆ());
        return new PointF(x, y);
    }

    private PointF GetHorizontalLabelLocation(ChartAxis axis, PlacedShape label, PointF anchor)
    {
        PointF location = new PointF(anchor.X, anchor.Y);
        location.Y += (axis.ᜮ() ? lra.ᜆ() : (0f - (label.Bounds().Height + lra.ᜆ())));
        double rotation = lra.lus().ᜁ().ᜃ().ᜂ();
        double angle = lra.lus().ᜁ().ᜃ().ᜃ();
        float labelHeight = ChartGeometry.ᜀ(lra.lus(), lrd, false);
        // Math.Sin treats angle as radians. The resulting shift moves rotated labels sideways by
        // half the rotated label height projected on that angle.
        float shift = (float)((double)(labelHeight / 2f) * Math.Sin(angle));
        if (rotation > 0.0 && rotation < 90.0)
        {
            // For rotations between 0 and 90 exclusive, the label hangs to one side of the anchor,
            // and ᜮ() chooses which. Negative rotations mirror this. Any other rotation centres
            // the label on the anchor.
            location.X += (axis.ᜮ() ? (HorizontalCategoryOffset() + shift) : (HorizontalCategoryOffset() - label.Bounds().Width + shift));
        }
        else if (rotation < 0.0 && rotation > -90.0)
        {
            location.X += (axis.ᜮ() ? (HorizontalCategoryOffset() - label.Bounds().Width + shift) : (HorizontalCategoryOffset() + shift));
        }
        else
        {
            location.X += (HorizontalCategoryOffset() - label.Bounds().Width / 2f);
        }
        return location;
    }

    internal float CalculateBarWidth(int seriesCount, int gapWidth, int overlap)
    {
        if (lrc)
        {
            // Each bar gets one share of the category step, where the divisor counts series, the
            // gap and the overlap. Example: step 90, 3 series, gap 150, overlap 0 gives 90 / (3 +
            // 1.5 - 0) = 20.
            return GetCategoryStepX() / ((float)seriesCount + (float)gapWidth / 100f - (float)overlap / 100f * (float)(seriesCount - 1));
        }
        return VerticalCategoryStep() / ((float)seriesCount + (float)gapWidth / 100f - (float)overlap / 100f * (float)(seriesCount - 1));
    }

    protected override void UpdateLayout()
    {
        // Order matters here. The vertical measure sets lqw and lqx first, then category fitting
        // may widen them. The axis layout and crossing steps then overwrite or adjust margins, and
        // the minimums are applied last so nothing falls below ᜰ() or lrj().
        MeasureVerticalAxis();
        MeasureHorizontalAxis();
        CreateAxisLayout();
        ApplyCrossingMargins();
        EnsureMinimumMargins();
    }

    private void ApplyCrossingMargins()
    {
        if (lra.ᜏ())
        {
            if (lra.ᜮ())
            {
                // When lra.ᜏ() is true, the margin on the side chosen by ᜮ() is recalculated from
                // where the axis crosses lrb's range.
                lqz = CalculateCrossingMargin(lqz, lre.Height, VerticalCrossDistance(), lrb.ᜬ().ᜅ(), lrj());
            }
            else
            {
                lqy = CalculateCrossingMargin(lqy, lre.Height, VerticalRemainingRange(), lrb.ᜬ().ᜅ(), lrj());
            }
        }
        if (lrb.ᜏ())
        {
            if (lrb.ᜮ())
            {
                lqw = CalculateCrossingMargin(lqw, lre.Width, HorizontalCrossDistance(), lra.ᜬ().ᜅ(), GetLabelOverhang(true));
            }
            else
            {
                lqx = CalculateCrossingMargin(lqx, lre.Width, HorizontalRemainingRange(), lra.ᜬ().ᜅ(), GetLabelOverhang(false));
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
        lqw = Math.Max(lqw, ᜰ());
        lqx = Math.Max(lqx, ᜰ());
    }

    private void EnsureMinimumVerticalMargins()
    {
        lqy = Math.Max(lqy, lrj());
        lqz = Math.Max(lqz, lrj());
    }

    private static float CalculateCrossingMargin(float margin, float size, float distance, float range, float minimum)
    {
        // If the margin's share of the size exceeds the crossing distance's share of the range,
        // the margin is scaled down; otherwise minimum is returned. Example: margin 100 of size
        // 400 (0.25) against distance 2 of range 10 (0.2) gives 0.8 × 100 = 80, while margin 40
        // (0.1) returns minimum.
        float marginRatio = margin / size;
        float rangeRatio = distance / range;
        if (!(marginRatio <= rangeRatio))
        {
            return (1f - rangeRatio) * margin;
        }
        return minimum;
    }

    protected virtual void MeasureVerticalAxis()
    {
        if (!lrb.luk() && !lrb.ᜀ())
        {
            // Label width plus gap ᜆ() goes on the side chosen by ᜮ(), and the other side gets
            // ᜰ(). Neither is touched when lrb.luk() or lrb.ᜀ() is true, but the minimum check
            // still runs.
            float width = VerticalLabelWidth() + lrb.ᜆ();
            lqw = (lrb.ᜮ() ? width : ᜰ());
            lqx = (lrb.ᜮ() ? ᜰ() : width);
        }
        EnsureMinimumHorizontalMargins();
    }

    protected virtual void MeasureHorizontalAxis()
    {
        if (!lra.luk() && !lra.ᜀ())
        {
            // Fitting runs before measuring because it sets lrl and may rotate the labels, and
            // both change the measured height.
            FitCategoryLabels();
            float height = MeasureCategoryLabels(lrl).Height + lra.ᜆ();
            lqy = (lra.ᜮ() ? lrj() : height);
            lqz = (lra.ᜮ() ? height : lrj());
        }
    }

    private void CreateAxisLayout()
    {
        if (lrn.ᜈ().ᜂ() != null)
        {
            ChartAxis axis = (lrc ? lra : lrb);
            lro = new AxisLayout(lrn.ᜈ(), axis, lrd, lre, lrf);
            if (lrc)
            {
                // With lrc, the left margin grows to hold the layout's width, and the vertical
                // margins are reset so lqz equals the layout height. Without lrc, the layout
                // height and gap are added on top of the existing lqz.
                lqw = Math.Max(lqw, lro.ᜆ());
            }
            lro.ᜂ(lrc ? lqw : 0f, lrc ? lqx : 0f);
            if (lrc)
            {
                lqy = lrj();
                lqz = lro.ᜅ();
            }
            else
            {
                lqz += lro.ᜅ() + lra.ᜆ();
            }
        }
    }

    private void FitCategoryLabels()
    {
        lrl = ᜯ();
        // When the rotation value fails MathUtil.ᜀ, wrapping is capped at the smaller of ᜯ() and
        // lri(), and no automatic rotation is tried.
        if (!MathUtil.ᜀ(lra.lus().ᜁ().ᜃ().ᜂ()))
        {
            lrl = Math.Min(ᜯ(), lri());
            return;
        }
        float slotWidth = GetLabelSlotWidth();
        SizeF labelSize = MeasureCategoryLabels(lrl);
        if (labelSize.Width <= slotWidth)
        {
            ExpandMarginsForLabels();
            return;
        }
        lrl = slotWidth;
        // Second attempt: the labels are wrapped to the slot width and re-measured. Third attempt:
        // full width is restored and rotation is tried.
        if (MeasureCategoryLabels(lrl).Width <= slotWidth)
        {
            ExpandMarginsForLabels();
            return;
        }
        lrl = ᜯ();
        if (lrf)
        {
            float available = (lra.ᜮ() ? (lrd.ᜃ().Height - lre.Bottom) : lre.Top);
            // w·√½ is the extent of a label of width w turned by 45. Example: w 100 needs 70.7 of
            // free space beside lre, or rotation is abandoned and the labels stay as they are.
            float diagonal = (float)Math.Sqrt(labelSize.Width * labelSize.Width / 2f);
            if (available < diagonal)
            {
                return;
            }
        }
        if (labelSize.Width >= slotWidth)
        {
            lra.lus().ᜁ().ᜀ(new Angle(UnitConverter.ᜁ(-45d)));
        }
        float leftMargin = lqw;
        float rightMargin = lqx;
        ExpandMarginsForLabels();
        slotWidth = GetLabelSlotWidth();
        float rotatedHeight = ChartGeometry.ᜀ(lra.lus(), lrd, false);
        // If the rotated labels are still too tall for a slot, they are turned to -90. The margins
        // saved before expansion are restored because the overhang measured at the -45 angle no
        // longer applies.
        if (rotatedHeight >= slotWidth)
        {
            lra.lus().ᜁ().ᜀ(new Angle(UnitConverter.ᜁ(-90d)));
            lqw = leftMargin;
            lqx = rightMargin;
        }
    }

    private void ExpandMarginsForLabels()
    {
        float left = GetLabelOverhang(true);
        float right = GetLabelOverhang(false);
        // The overhangs are measured again after each widening. The loop ends only when neither
        // margin is below the latest measurement.
        while (lqw < left || lqx < right)
        {
            lqw = Math.Max(lqw, left);
            lqx = Math.Max(lqx, right);
            left = GetLabelOverhang(true);
            right = GetLabelOverhang(false);
        }
    }

    private float GetLabelSlotWidth()
    {
        // The number of slots is the major count divided by the label interval and rounded.
        // Example: ᜌ() 11 with interval 3 gives 4, while an interval of 1 gives 11 - 1 = 10.
        int slotCount = ((HorizontalLabelInterval() > 1) ? ((int)Math.Round((double)lra.ᜬ().ᜌ() / (double)HorizontalLabelInterval())) : (lra.ᜬ().ᜌ() - 1));
        if (lrf)
        {
            return lre.Width / (float)slotCount;
        }
        return ᜯ() / (float)slotCount;
    }

    private SizeF MeasureCategoryLabels(float maxWidth)
    {
        float width = 0f;
        float height = 0f;
        DataPoint2[] points = lra.ᜬ().ᜇ();
        foreach (DataPoint2 point in points)
        {
            // Width and height are maximised separately, so the result can be larger than any
            // single label; an empty point list gives (0, 0).
            SizeF size = point.ᜀ(maxWidth, lra.lus(), lra.ᜅ(), lrd).Bounds().Size;
            width = Math.Max(size.Width, width);
            height = Math.Max(size.Height, height);
        }
        return new SizeF(width, height);
    }

    private float GetLabelOverhang(bool isStart)
    {
        if (lra.luk() || lra.ᜀ())
        {
            return 0f;
        }
        // ᜣ() swaps which end label belongs to each side, so a reversed axis measures its last
        // label for the start side.
        bool fromStart = (isStart ? (!lra.ᜣ()) : lra.ᜣ());
        SizeF size = MeasureEdgeLabel(fromStart);
        double rotation = lra.lus().ᜁ().ᜃ().ᜂ();
        bool towardsSide = (lra.ᜮ() ? isStart : (!isStart));
        // A label rotated one way overhangs only on the side away from its lean. For such labels,
        // half a category step is subtracted when ᜨ() is true. Unrotated labels overhang by half
        // their width, or not at all when ᜨ() is true.
        if (rotation > 0.0 && rotation < 90.0)
        {
            if (towardsSide)
            {
                return 0f;
            }
            if (lra.ᜨ())
            {
                return size.Width - GetCategoryStepX() / 2f;
            }
            return size.Width;
        }
        if (rotation < 0.0 && rotation > -90.0)
        {
            if (!towardsSide)
            {
                return 0f;
            }
            if (lra.ᜨ())
            {
                return size.Width - GetCategoryStepX() / 2f;
            }
            return size.Width;
        }
        if (lra.ᜨ())
        {
            return 0f;
        }
        return size.Width / 2f;
    }

    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        DataPoint2[] points = lra.ᜬ().ᜇ();
        int index = (fromStart ? 0 : (points.Length - 1));
        DataPoint2 point = points[index];
        if (fromStart)
        {
            // Points whose ᜉ() is 0 are skipped, moving inward from the chosen end.
            while (point.ᜉ() == 0 && index < points.Length)
            {
                point = points[index++];
            }
        }
        else
        {
            while (point.ᜉ() == 0 && index >= 0)
            {
                point = points[index--];
            }
        }
        return point.ᜀ(lrl, lra.lus(), lra.ᜅ(), lrd).Bounds().Size;
    }

    private SizeF MeasureLabels(DataPoint2[] points, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            PlacedShape label = points[i].ᜀ(GetLabelMaxWidth(), axis.lus(), axis.ᜅ(), lrd);
            width = Math.Max(width, label.Bounds().Width);
            height = Math.Max(height, label.Bounds().Height);
        }
        return new SizeF(width, height);
    }

    [SpecialName]
    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    [SpecialName]
    private float GetLabelMaxWidth()
    {
        if (!lrf)
        {
            return lrd.ᜈ();
        }
        if (lrb.ᜮ())
        {
            // With lrf, vertical labels may fill the space outside lre on the axis side: lre.Left
            // plus ᜰ() on one side, or the page width past lre.Right on the other.
            return lre.Left + ᜰ();
        }
        return lrd.ᜃ().Width - lre.Right;
    }

    [SpecialName]
    private float GetVerticalScale()
    {
        // Example: lri() 300 over a range of 6 gives 50 units per value.
        return lri() / lrb.ᜬ().ᜅ();
    }

    [SpecialName]
    private float GetHorizontalScale()
    {
        return ᜯ() / lra.ᜬ().ᜅ();
    }

    [SpecialName]
    private float VerticalCrossDistance()
    {
        // The result is the absolute distance between the two ends selected by ᜣ().
        // VerticalRemainingRange subtracts it from the full range ᜅ().
        return Math.Abs((lrb.ᜣ() ? lrb.ᜬ().ᜈ() : lrb.ᜬ().ᜄ()) - (lrb.ᜣ() ? lrb.ᜬ().ᜄ() : lrb.ᜬ().ᜋ()));
    }

    [SpecialName]
    private float VerticalRemainingRange()
    {
        return lrb.ᜬ().ᜅ() - VerticalCrossDistance();
    }

    [SpecialName]
    private float HorizontalCrossDistance()
    {
        return Math.Abs((lra.ᜣ() ? lra.ᜬ().ᜈ() : lra.ᜬ().ᜄ()) - (lra.ᜣ() ? lra.ᜬ().ᜄ() : lra.ᜬ().ᜋ()));
    }

    [SpecialName]
    private float HorizontalRemainingRange()
    {
        return lra.ᜬ().ᜅ() - HorizontalCrossDistance();
    }

    [SpecialName]
    private float VerticalLabelWidth()
    {
        return VerticalLabelSize().Width;
    }

    [SpecialName]
    private float VerticalCategoryStep()
    {
        // n points bound n - 1 intervals. Example: 5 points over 200 give a step of 50.
        return lri() / (float)(lrb.ᜬ().ᜇ().Length - 1);
    }

    [SpecialName]
    private float VerticalMajorStep()
    {
        return lri() / (float)(lrb.ᜬ().ᜌ() - 1);
    }

    [SpecialName]
    private int VerticalLabelInterval()
    {
        return ChartGeometry.ᜀ(VerticalMajorStep(), lrb.lus(), lrd);
    }

    [SpecialName]
    protected float GetCategoryStepX()
    {
        return ᜯ() / (float)(lra.ᜬ().ᜇ().Length - 1);
    }

    [SpecialName]
    private float HorizontalMajorStep()
    {
        return ᜯ() / (float)(lra.ᜬ().ᜌ() - 1);
    }

    [SpecialName]
    private int HorizontalLabelInterval()
    {
        // A positive lra.ᜯ() is used as the interval. Otherwise ChartGeometry.ᜀ derives it from
        // the major step and the label style.
        if (lra.ᜯ() > 0)
        {
            return lra.ᜯ();
        }
        return ChartGeometry.ᜀ(HorizontalMajorStep(), lra.lus(), lrd);
    }

    [SpecialName]
    private float HorizontalCategoryOffset()
    {
        // When ᜨ() is true, positions move half a step so marks sit between category boundaries.
        // Otherwise there is no offset.
        if (lra.ᜨ())
        {
            return GetCategoryStepX() / 2f;
        }
        return 0f;
    }

    [SpecialName]
    private float VerticalCategoryOffset()
    {
        if (lrb.ᜨ())
        {
            return VerticalCategoryStep() / 2f;
        }
        return 0f;
    }

    [SpecialName]
    private SizeF VerticalLabelSize()
    {
        SizeF result = default(SizeF);
        // The measured size is cached in lrk. A size measured as zero counts as empty, so it is
        // measured again on every call.
        if (lrk.IsEmpty)
        {
            lrk = MeasureLabels(lrb.ᜬ().ᜇ(), lrb);
            result = lrk;
        }
        else
        {
            result = new SizeF(lrk.Width, lrk.Height);
        }
        return result;
    }
}
