/*
 * Lays out and draws a chart plane with two axes. RenderLayout first sizes the offsets kwy, kwz,
 * kxa and kxb from label measurements, an optional data table and axis crossing. The drawing
 * methods then map values through ScalePoint, which scales by plot extent over axis range and adds
 * kwy and kxa. kxc gives horizontal positions and kxd vertical ones, while kxe swaps inputs in
 * TransformPoint and picks the axis the data table follows. Tick marks and labels are bracketed by
 * kxf.ᜀ(group) and kxf.ᜂ(), and the label width kxn and rotation chosen during layout are read
 * again when labels are drawn.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartPlaneBase {
    /// <summary>
    /// Maps the ᜄ() value of both axes through ScalePoint, with no kxe swap and no half-step
    /// offsets, unlike TransformPoint.
    /// </summary>
    public override PointF ComputeOrigin() => ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜄ());

    /// <summary>
    /// When kxe is false the two inputs trade places, so first becomes the vertical value. The
    /// result then moves right by half a category step and up by half a value step when the axes
    /// ask for it. Example: with kxe true, scaled point (100, 200), category offset 15 and value
    /// offset 10, the result is (115, 190).
    /// </summary>
    public override PointF TransformPoint(float first, float second) {
        float x = kxe ? first : second;
        float y = kxe ? second : first;
        PointF scaled = ScalePoint(x, y);
        return new PointF(scaled.X + GetCategoryOffset(), scaled.Y - GetValueOffset());
    }

    /// <summary>
    /// Subtracts each axis's ᜋ() value, multiplies by pixels per unit and mirrors when ᜣ() is set.
    /// Example: ᜋ() of 2, x of 6 and scale 10 give 40, then kwy of 30 gives 70. If kxc.ᜣ() is set
    /// and ᜯ() is 200, the result is 200 - 40 + 30 = 190 instead. Vertical values mirror the other
    /// way: y grows downward from kxk() unless kxd.ᜣ() is set.
    /// </summary>
    protected PointF ScalePoint(float x, float y) {
        x -= kxc.ᜬ().ᜋ();
        y -= kxd.ᜬ().ᜋ();

        float left;
        if (kxc.ᜣ()) {
            left = ᜯ() - (x * GetHorizontalScale());
        } else {
            left = x * GetHorizontalScale();
        }

        left += kwy;

        float top;
        if (kxd.ᜣ()) {
            top = y * GetVerticalScale();
        } else {
            top = kxk() - y * GetVerticalScale();
        }

        top += kxa;
        return new PointF(left, top);
    }

    /// <summary>
    /// The lines for kxc span the vertical range from kxd's ᜋ() to ᜈ(). DrawAxisLine reads only the
    /// Y of start and end for this axis, so the fixed x is ignored. The ᜧ() format goes through the
    /// isMajor false branch and laq() through the true branch, each only when present.
    /// </summary>
    protected override void LayoutAxisLines() {
        PointF start = ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜋ());
        PointF end = ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜈ());

        if (kxc.ᜧ() != null) {
            DrawAxisLine(kxc, start, end, true, false);
        }
        if (kxc.laq() != null) {
            DrawAxisLine(kxc, start, end, true, true);
        }
    }

    /// <summary>
    /// This is the counterpart for kxd: only the X of start and end is read, giving horizontal
    /// lines across kxc's ᜋ()..ᜈ() range.
    /// </summary>
    protected override void LayoutValueAxisLines() {
        PointF start = ScalePoint(kxc.ᜬ().ᜋ(), kxd.ᜬ().ᜄ());
        PointF end = ScalePoint(kxc.ᜬ().ᜈ(), kxd.ᜬ().ᜄ());

        if (kxd.ᜧ() != null) {
            DrawAxisLine(kxd, start, end, false, false);
        }
        if (kxd.laq() != null) {
            DrawAxisLine(kxd, start, end, false, true);
        }
    }

    /// <summary>
    /// isMajor picks both the point set and the line format: ᜇ() with laq(), or ᜊ() with ᜧ(). The
    /// caller passes the matching flag for whichever format it found non-null.
    /// </summary>
    protected virtual void DrawAxisLine(
                                 AxisModel axis,
                                 PointF start,
                                 PointF end,
                                 bool isCategoryAxis,
                                 bool isMajor
                            ) {
        ChartPoint[] points = null;
        PlotSegment lineFormat = null;

        if (isMajor) {
            points = axis.ᜬ().ᜇ();
            lineFormat = axis.laq();
        }
        else {
            points = axis.ᜬ().ᜊ();
            lineFormat = axis.ᜧ();
        }

        foreach (var point in points) {
            // The same value is passed for both coordinates because only one of them is kept
            // below. A category axis uses location.X and a value axis uses location.Y.
            PointF location = ScalePoint(point.ᜀ(), point.ᜀ());
            PointF lineStart;
            PointF lineEnd;

            if (isCategoryAxis) {
                lineStart = new PointF(location.X, start.Y);
                lineEnd = new PointF(location.X, end.Y);
            }
            else {
                lineStart = new PointF(start.X, location.Y);
                lineEnd = new PointF(end.X, location.Y);
            }

            ᜀ(lineStart, lineEnd, lineFormat, isMajor);
        }
    }

    /// <summary>
    /// Draws the kxc axis line from kxd's ᜄ() position, then draws one tick and possibly one label
    /// per point whose ᜃ() is true. The tick is thinned by kxc.ᜁ() and the label by
    /// GetCategoryLabelInterval.
    /// </summary>
    protected override AxisLabel BuildAxisTickMarks() {
        PointF start = ScalePoint(kxc.ᜬ().ᜋ(), kxd.ᜬ().ᜄ());
        PointF end = ScalePoint(kxc.ᜬ().ᜈ(), kxd.ᜬ().ᜄ());
        AxisLabel group = new AxisLabel();
        kxf.ᜀ(group);
        ᜀ(start, end, kxc.ᜅ());

        for (int index = 0; index < kxc.ᜬ().ᜇ().Length; ++index) {
            ChartPoint point = kxc.ᜬ().ᜇ()[index];

            if (!point.ᜃ()) {
                continue;
            }

            PointF location = ScalePoint(point.ᜀ(), kxd.ᜬ().ᜄ());

            if (kxc.lar() != TickMark.None) {
                float from = location.Y;
                float to = location.Y;

                // Cross extends both ways by ᜑ(), while Inside and Outside move only the from end,
                // with a sign taken from ᜍ(). Example: Outside at Bottom with y 300 and ᜑ() 5
                // gives a tick from 305 to 300.
                switch (kxc.lar()) {
                case TickMark.Cross:
                    from += kxc.ᜑ();
                    to -= kxc.ᜑ();
                    break;
                case TickMark.Inside:
                    from += (kxc.ᜍ() == AxisPosition.Top) ? kxc.ᜑ() : -kxc.ᜑ();
                    break;
                case TickMark.None:
                    break;

                case TickMark.Outside:
                    from += (kxc.ᜍ() == AxisPosition.Bottom) ? kxc.ᜑ() : -kxc.ᜑ();
                    break;
                }

                // Index 0 always gets a tick. The kxc.ᜁ() == 0 test comes first so the modulo
                // never divides by zero.
                if (index == 0 || kxc.ᜁ() == 0 ||
                    index % kxc.ᜁ() == 0) {
                    ᜀ(new PointF(location.X, from), new PointF(location.X, to), kxc.ᜅ());
                }
            }

            // When a data table exists and kxe is set, the category labels are not drawn here.
            if (kxq != null && kxe) {
                continue;
            }

            if (index % GetCategoryLabelInterval() != 0) {
                continue;
            }

            ᜁ(point, false);
        }

        kxf.ᜂ();
        return group;
    }

    /// <summary>
    /// Mirrors BuildAxisTickMarks for kxd with horizontal ticks that move along X. Unlike that
    /// method, it has no ᜁ() thinning, so every point whose ᜃ() is true gets a tick.
    /// </summary>
    protected override AxisLabel BuildValueTickMarks() {
        PointF start = ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜋ());
        PointF end = ScalePoint(kxc.ᜬ().ᜄ(), kxd.ᜬ().ᜈ());
        AxisLabel group = new AxisLabel();
        kxf.ᜀ(group);
        ᜀ(start, end, kxd.ᜅ());

        for (int index = 0; index < kxd.ᜬ().ᜇ().Length; ++index) {
            ChartPoint point = kxd.ᜬ().ᜇ()[index];

            if (!point.ᜃ()) {
                continue;
            }

            PointF location = ScalePoint(kxc.ᜬ().ᜄ(), point.ᜀ());

            if (kxd.lar() != TickMark.None) {
                float from = location.X;
                float to = location.X;

                switch (kxd.lar()) {
                case TickMark.Cross:
                    from += kxd.ᜑ();
                    to -= kxd.ᜑ();
                    break;

                case TickMark.Inside:
                    from += (kxd.ᜍ() == AxisPosition.Left) ? kxd.ᜑ() : -kxd.ᜑ();
                    break;

                case TickMark.None:
                    break;

                case TickMark.Outside:
                    from += (kxd.ᜍ() == AxisPosition.Right) ? kxd.ᜑ() : -kxd.ᜑ();
                    break;
                }

                ᜀ(new PointF(from, location.Y), new PointF(to, location.Y), kxd.ᜅ());
            }

            if (index % GetValueLabelInterval() != 0) {
                continue;
            }

            ᜁ(point, true);
        }

        kxf.ᜂ();
        return group;
    }

    /// <summary>
    /// A value label anchors at kxc's ᜆ() position and a category label at kxd's ᜆ() position. The
    /// label is built with the width cap for its axis, with kxn coming from FitCategoryLabels, then
    /// placed by moving its transform and added to kxf.ᜅ().
    /// </summary>
    protected override void DrawSeriesLabel(ChartPoint point, bool isValueAxis) {
        float x, y;
        AxisModel axis;

        if (isValueAxis) {
            x = kxc.ᜬ().ᜆ();
            y = point.ᜀ();
            axis = kxd;
        }
        else {
            x = point.ᜀ();
            y = kxd.ᜬ().ᜆ();
            axis = kxc;
        }

        PointF anchor = ScalePoint(x, y);
        float maxWidth = isValueAxis ? GetValueLabelMaxWidth() : kxn;
        sprỚ label = point.ᜀ(maxWidth, axis.law(), axis.ᜅ(), kxf);

        PointF location;
        if (isValueAxis) {
            location = GetValueLabelLocation(axis, label, anchor);
        }
        else {
            location = GetCategoryLabelLocation(axis, label, anchor);
        }

        label.ᜃ().ᜀ().ᜀ(location.X, location.Y);
        kxf.ᜅ().ᜁ(label.ᜃ());
    }

    /// <summary>
    /// Does nothing unless MeasureDataTable created kxq, so it depends on RenderLayout having run
    /// first. The table is shifted down by the plot height less either kxb or the table's own ᜅ().
    /// It is shifted sideways by kwy minus kxq.ᜆ(), except when both kxh and kxe are false.
    /// </summary>
    protected override void LayoutPlotArea() {
        if (kxq == null) {
            return;
        }

        float left = kxe ? kwy : 0f;
        float right = kxe ? kwz : 0f;
        AxisLabel table = kxq.ᜁ(left, right);
        float offsetY, offsetX;

        if (kxh) {
            RectangleF bounds = kxg;
            offsetY = bounds.Height - kxb;
        }
        else {
            RectangleF bounds = kxg;
            offsetY = bounds.Height - kxq.ᜅ();
        }

        offsetX = kwy - kxq.ᜆ();
        if (!kxh && !kxe) {
            offsetX = 0f;
        }

        table.ᜀ(new TransformMatrix());
        table.ᜀ().ᜀ(offsetX, offsetY);

        kxf.ᜅ().ᜁ(table);
    }

    /// <summary>
    /// Centres the label vertically on the anchor and also lifts it by the half-step value offset.
    /// It then puts the label left of the anchor by its width plus kxd.ᜆ() when kxd.ᜮ() is set, or
    /// right of it by kxd.ᜆ() otherwise.
    /// </summary>
    private PointF GetValueLabelLocation(AxisModel axis, sprỚ label, PointF anchor) {
        float x = anchor.X;
        float y = anchor.Y;
        y += -GetValueOffset() - (label.ᜂ().Height / 2);

        if (axis.ᜮ()) {
            x += -(label.ᜂ().Width + kxd.ᜆ());
        }
        else {
            x += kxd.ᜆ();
        }
        return new PointF(x, y);
    }

    /// <summary>
    /// Sets the vertical gap above or below the anchor from kxc.ᜆ(), depending on ᜮ(). It then
    /// aligns horizontally by the rotation angle.
    /// </summary>
    private PointF GetCategoryLabelLocation(AxisModel axis, sprỚ label, PointF anchor) {
        float x = anchor.X;
        float y = anchor.Y;

        if (!axis.ᜮ()) {
            y += -(label.ᜂ().Height + kxc.ᜆ());
        }
        else {
            y += kxc.ᜆ();
        }

        double angle = kxc.law().ᜁ().ᜃ().ᜂ();
        double radians = kxc.law().ᜁ().ᜃ().ᜃ();

        float diagonal = ChartMath.ᜀ(kxc.law(), kxf, false);
        // Half the rotated label extent times the sine of the angle gives the sideways shift. The
        // shift keeps a tilted label's corner near its tick.
        float offsetX = (float)((diagonal / 2) * Math.Sin(radians));

        // For an angle between 0 and 90 the label's right edge meets the anchor on one side, and
        // for -90 to 0 the left edge does, with ᜮ() flipping which case is which. Any other angle,
        // including 0, centres the label by subtracting half its width.
        if (angle > 0 && angle < 90) {
            if (!axis.ᜮ()) {
                x += GetCategoryOffset() - label.ᜂ().Width + offsetX;
            }
            else {
                x += GetCategoryOffset() + offsetX;
            }
        }
        else if (angle < 0 && angle > -90) {
            if (!axis.ᜮ()) {
                x += GetCategoryOffset() + offsetX;
            }
            else {
                x += GetCategoryOffset() - label.ᜂ().Width + offsetX;
            }
        }
        else {
            x += GetCategoryOffset() - label.ᜂ().Width / 2;
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// The divisor counts the slots in one step as count plus the gap fraction, less the overlap
    /// shared between neighbours. Example: count 3, gapWidth 150 and overlap 50 give 3 + 1.5 - 0.5
    /// * 2 = 3.5, so a step of 70 yields 20. kxe chooses whether the category or the value step is
    /// divided.
    /// </summary>
    internal float ComputeScale(int count, int gapWidth, int overlap) {
        if (kxe) {
            return GetCategoryStep() / (count + (gapWidth / 100f) - ((overlap / 100f) * (count - 1)));
        }
        else {
            return GetValueStep() / (count + (gapWidth / 100f) - ((overlap / 100f) * (count - 1)));
        }
    }

    /// <summary>
    /// The order matters. Value labels set kwy and kwz first, because category fitting measures
    /// slots and overhangs against them. The data table then reads and overwrites margins, crossing
    /// may shrink them, and the final pass restores the minimum floors.
    /// </summary>
    protected override void RenderLayout() {
        MeasureAxisLabels();
        MeasurePlotMargins();
        MeasureDataTable();
        AdjustForCrossing();
        ApplyMinimumMargins();
    }

    /// <summary>
    /// When an axis has ᜏ() set, the margin on the side chosen by ᜮ() is recomputed with
    /// ComputeCrossMargin. The crossing distance on the other axis is taken either from its near
    /// end or as the remainder of its range.
    /// </summary>
    private void AdjustForCrossing() {
        if (kxc.ᜏ()) {
            RectangleF bounds = kxg;
            if (kxc.ᜮ()) {
                kxb = ComputeCrossMargin(
                            kxb, bounds.Height, GetValueCrossOffset(),
                            kxd.ᜬ().ᜅ(), kxl()
                       );
            }
            else {
                kxa = ComputeCrossMargin(
                            kxa, bounds.Height, GetValueCrossRemainder(),
                            kxd.ᜬ().ᜅ(), kxl()
                       );
            }
        }

        if (kxd.ᜏ()) {
            RectangleF bounds = kxg;
            if (kxd.ᜮ()) {
                kwy = ComputeCrossMargin(
                            kwy, bounds.Width, GetCategoryCrossOffset(),
                            kxc.ᜬ().ᜅ(), GetCategoryLabelOverhang(true)
                       );
            }
            else {
                kwz = ComputeCrossMargin(
                            kwz, bounds.Width, GetCategoryCrossRemainder(),
                            kxc.ᜬ().ᜅ(), GetCategoryLabelOverhang(false)
                       );
            }
        }
    }

    private void ApplyMinimumMargins() {
        ApplyMinimumHorizontalMargins();
        ApplyMinimumVerticalMargins();
    }

    private void ApplyMinimumHorizontalMargins() {
        kwy = Math.Max(kwy, ᜰ());
        kwz = Math.Max(kwz, ᜰ());
    }

    private void ApplyMinimumVerticalMargins() {
        kxa = Math.Max(kxa, kxl());
        kxb = Math.Max(kxb, kxl());
    }

    /// <summary>
    /// Compares the margin's share of the length with the offset's share of the range. Example:
    /// margin 80 over 400 is 0.2, offset 10 over 100 is 0.1, so the result is 0.9 * 80 = 72. With
    /// margin 40, 0.1 is not above 0.2, so fallback is returned.
    /// </summary>
    private static float ComputeCrossMargin(
                              float margin,
                              float length,
                              float offset,
                              float range,
                              float fallback
                          ) {
        float marginRatio = margin / length;
        float offsetRatio = offset / range;

        if (marginRatio > offsetRatio) {
            return (1 - offsetRatio) * margin;
        }
        return fallback;
    }

    /// <summary>
    /// When kxd has neither lao() nor ᜀ() set, the label width plus gap goes on the side ᜮ()
    /// selects, and ᜰ() goes on the other side.
    /// </summary>
    protected virtual void MeasureAxisLabels() {
        if (!kxd.lao() && !kxd.ᜀ()) {
            float width = GetValueLabelWidth() + kxd.ᜆ();
            kwy = (kxd.ᜮ() ? width : ᜰ());
            kwz = (kxd.ᜮ() ? ᜰ() : width);
        }

        ApplyMinimumHorizontalMargins();
    }

    /// <summary>
    /// Runs FitCategoryLabels first, because it fixes kxn and may rotate the labels before their
    /// height is measured. The measured height plus gap then sets kxb when kxc.ᜮ() is set, or kxa
    /// otherwise, with kxl() on the opposite side.
    /// </summary>
    protected virtual void MeasurePlotMargins() {
        if (kxc.lao() || kxc.ᜀ()) {
            return;
        }

        FitCategoryLabels();
        SizeF size = MeasureCategoryLabels(kxn);
        float height = size.Height + kxc.ᜆ();

        kxa = kxc.ᜮ() ? kxl() : height;
        kxb = kxc.ᜮ() ? height : kxl();
    }

    /// <summary>
    /// kxq is created only when kxp.ᜈ().ᜂ() is non-null. With kxe set, kwy is widened to the
    /// table's ᜆ(), kxa is reset to kxl() and kxb becomes the table height. Without kxe, kxb grows
    /// by the table height plus the kxc gap.
    /// </summary>
    private void MeasureDataTable() {
        if (kxp.ᜈ().ᜂ() == null) {
            return;
        }

        AxisModel axis = kxe ? kxc : kxd;
        kxq = new sprᶩ(kxp.ᜈ(), axis, kxf, kxg, kxh);

        if (kxe) {
            kwy = Math.Max(kwy, kxq.ᜆ());
        }

        float left = kxe ? kwy : 0f;
        float right = kxe ? kwz : 0f;
        kxq.ᜂ(left, right);

        if (kxe) {
            kxa = kxl();

            kxb = kxq.ᜅ();
        }
        else {
            kxb += kxq.ᜅ() + kxc.ᜆ();
        }
    }

    /// <summary>
    /// Tries, in order: labels at full width, labels wrapped to the slot width, a -45 rotation,
    /// then -90. It stops at the first that fits. The first step returns early with kxn capped at
    /// the smaller of ᜯ() and kxk() when AngleConverter.ᜀ rejects the current angle.
    /// </summary>
    private void FitCategoryLabels() {
        kxn = ᜯ();

        if (!AngleConverter.ᜀ(kxc.law().ᜁ().ᜃ().ᜂ())) {
            kxn = Math.Min(ᜯ(), kxk());
            return;
        }

        float slotWidth = GetCategorySlotWidth();
        SizeF size = MeasureCategoryLabels(kxn);

        if (size.Width <= slotWidth) {
            FitHorizontalMargins();
            return;
        }

        kxn = slotWidth;
        SizeF wrapped = MeasureCategoryLabels(kxn);

        if (wrapped.Width <= slotWidth) {
            FitHorizontalMargins();
            return;
        }

        kxn = ᜯ();

        // The diagonal is the width divided by the square root of two. Example: a width of 100
        // needs about 70.7 of free space, or the labels are left unrotated.
        if (kxh) {
            float space;
            if (kxc.ᜮ()) {
                space = kxf.ᜃ().Height - kxg.Bottom;
            }
            else {
                space = kxg.Top;
            }

            float diagonal = (float)Math.Sqrt(
                                     (double)(size.Width * size.Width / 2f)
                                    );

            if (space < diagonal) {
                return;
            }
        }

        if (size.Width >= slotWidth) {
            kxc.law().ᜁ().ᜀ(new Measure(sprὂ.ᜁ(-45d)));
        }

        // kwy and kwz are saved before the -45 margins are fitted. If -90 is then chosen, they are
        // restored and the growth made for the tilted labels is discarded.
        float left = kwy;
        float right = kwz;
        FitHorizontalMargins();
        slotWidth = GetCategorySlotWidth();
        float rotatedWidth = ChartMath.ᜀ(kxc.law(), kxf, false);

        if (rotatedWidth >= slotWidth) {
            kxc.law().ᜁ().ᜀ(new Measure(sprὂ.ᜁ(-90d)));
            kwy = left;
            kwz = right;
        }
    }

    /// <summary>
    /// The overhangs are measured again after each growth, and the loop ends only when both margins
    /// reach the latest values.
    /// </summary>
    private void FitHorizontalMargins() {
        float start = GetCategoryLabelOverhang(true);
        float end = GetCategoryLabelOverhang(false);

        while ((kwy < start) || (kwz < end)) {
            kwy = Math.Max(kwy, start);
            kwz = Math.Max(kwz, end);

            start = GetCategoryLabelOverhang(true);
            end = GetCategoryLabelOverhang(false);
        }
    }

    /// <summary>
    /// Example: ᜌ() of 10 with interval 3 gives round(3.33) = 3 slots. With interval 1 it gives 10
    /// - 1 = 9 slots, so a width of 450 gives 50 per slot. kxh chooses kxg.Width or ᜯ() as the
    /// width divided.
    /// </summary>
    private float GetCategorySlotWidth() {
        int slots;

        if (GetCategoryLabelInterval() > 1) {
            slots = (int)Math.Round(
                               (double)kxc.ᜬ().ᜌ() / (double)GetCategoryLabelInterval()
                              );
        }
        else {
            slots = kxc.ᜬ().ᜌ() - 1;
        }

        if (kxh) {
            return kxg.Width / slots;
        }
        else {
            return ᜯ() / slots;
        }
    }

    /// <summary>
    /// Returns the widest width and tallest height across all kxc points, taken separately, so the
    /// size may belong to no single label.
    /// </summary>
    private SizeF MeasureCategoryLabels(float maxWidth) {
        float width = 0f, height = 0f;
        ChartPoint[] points = kxc.ᜬ().ᜇ();
        for (int i = 0; i < points.Length; i++) {
            ChartPoint point = points[i];
            sprỚ label = point.ᜀ(maxWidth, kxc.law(), kxc.ᜅ(), kxf);

            RectangleF bounds = label.ᜂ();
            width = Math.Max(bounds.Width, width);

            bounds = label.ᜂ();
            height = Math.Max(bounds.Height, height);
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Returns how far the first or last label reaches past the plot edge, and ᜣ() swaps which end
    /// is measured. A tilted label hangs over only one side, and ᜨ() subtracts the half step by
    /// which labels sit inward. An untilted label overhangs by half its width, matching the
    /// centring in GetCategoryLabelLocation, or by nothing with ᜨ().
    /// </summary>
    private float GetCategoryLabelOverhang(bool isStart) {
        if (kxc.lao() || kxc.ᜀ()) {
            return 0f;
        }

        bool fromStart;

        if (isStart) {
            fromStart = !kxc.ᜣ();
        }
        else {
            fromStart = kxc.ᜣ();
        }

        SizeF size = MeasureEdgeLabel(fromStart);
        double angle = kxc.law().ᜁ().ᜃ().ᜂ();
        if ((angle > 0) && (angle < 90)) {
            if (isStart == kxc.ᜮ()) {
                return 0f;
            }
            else if (kxc.ᜨ()) {
                return size.Width - (GetCategoryStep() / 2);
            }
            else {
                return size.Width;
            }
        }
        if ((angle < 0) && (angle > -90)) {
            if (isStart != kxc.ᜮ()) {
                return 0f;
            }
            else if (kxc.ᜨ()) {
                return size.Width - (GetCategoryStep() / 2);
            }
            else {
                return size.Width;
            }
        }
        if (kxc.ᜨ()) {
            return 0f;
        }
        else {
            return size.Width / 2;
        }
    }

    /// <summary>
    /// Walks inward from the chosen end past points whose ᜉ() is 0, then measures that point's
    /// label at width kxn.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool fromStart) {
        int index;
        ChartPoint point;

        if (fromStart) {
            index = 0;
            point = kxc.ᜬ().ᜇ()[index];

            while (point.ᜉ() == 0 && index < kxc.ᜬ().ᜇ().Length) {
                point = kxc.ᜬ().ᜇ()[index++];
            }
        }
        else {
            index = kxc.ᜬ().ᜇ().Length - 1;
            point = kxc.ᜬ().ᜇ()[index];

            while (point.ᜉ() == 0 && index >= 0) {
                point = kxc.ᜬ().ᜇ()[index--];
            }
        }

        sprỚ label = point.ᜀ(kxn, kxc.law(), kxc.ᜅ(), kxf);
        RectangleF bounds = label.ᜂ();
        return bounds.Size;
    }

    /// <summary>
    /// Like MeasureCategoryLabels, but capped by GetValueLabelMaxWidth and using the given axis's
    /// settings.
    /// </summary>
    private SizeF MeasureLabels(ChartPoint[] points, AxisModel axis) {
        float width = 0f;
        float height = 0f;

        for (int index = 0; index < points.Length; ++index) {
            sprỚ label = points[index].ᜀ(GetValueLabelMaxWidth(), axis.law(), axis.ᜅ(), kxf);

            float currentWidth = width;
            RectangleF bounds = label.ᜂ();
            width = Math.Max(currentWidth, bounds.Width);

            float currentHeight = height;
            RectangleF labelBounds = label.ᜂ();
            height = Math.Max(currentHeight, labelBounds.Height);
        }

        return new SizeF(width, height);
    }

    public override DmlChartPlaneType PlaneType() =>
    DmlChartPlaneType.Cartesian;

    /// <summary>
    /// Without kxh the cap comes from kxf.ᜈ(). With kxh it is the room outside kxg on the label's
    /// side: kxg.Left plus ᜰ(), or the page width minus kxg.Right.
    /// </summary>
    private float GetValueLabelMaxWidth() {
        if (!kxh) {
            return kxf.ᜈ();
        }

        RectangleF bounds = kxg;
        if (kxd.ᜮ()) {
            return bounds.Left + ᜰ();
        }

        SizeF pageSize = kxf.ᜃ();
        return pageSize.Width - bounds.Right;
    }

    /// <summary>
    /// Pixels per unit, for example a kxk() of 300 over an ᜅ() range of 60 gives 5.
    /// </summary>
    private float GetVerticalScale() => kxk() / kxd.ᜬ().ᜅ();

    private float GetHorizontalScale() => ᜯ() / kxc.ᜬ().ᜅ();

    /// <summary>
    /// Distance from kxd's ᜄ() to the ᜈ() end when ᜣ() is set, or to the ᜋ() end otherwise. The
    /// remainder method below takes the rest of ᜅ().
    /// </summary>
    private float GetValueCrossOffset() {
        if (kxd.ᜣ()) {
            return Math.Abs(
                            kxd.ᜬ().ᜈ() - kxd.ᜬ().ᜄ()
                           );
        }
        else {
            return Math.Abs(
                            kxd.ᜬ().ᜄ() - kxd.ᜬ().ᜋ()
                           );
        }
    }

    private float GetValueCrossRemainder() => kxd.ᜬ().ᜅ() - GetValueCrossOffset();

    private float GetCategoryCrossOffset() {
        if (kxc.ᜣ()) {
            return Math.Abs(
                            kxc.ᜬ().ᜈ() - kxc.ᜬ().ᜄ()
                           );
        }
        else {
            return Math.Abs(
                            kxc.ᜬ().ᜄ() - kxc.ᜬ().ᜋ()
                           );
        }
    }

    private float GetCategoryCrossRemainder() => kxc.ᜬ().ᜅ() - GetCategoryCrossOffset();

    private float GetValueLabelWidth() => GetValueLabelSize().Width;

    /// <summary>
    /// Fewer than two points keep the divisor at one.
    /// </summary>
    private float GetValueStep() =>
    kxk() / Math.Max(kxd.ᜬ().ᜇ().Length - 1, 1);

    /// <summary>
    /// Unlike GetValueStep, this divides by the ᜌ() count less one without any lower bound.
    /// </summary>
    private float GetValueMajorStep() => kxk() / (kxd.ᜬ().ᜌ() - 1);

    private int GetValueLabelInterval() =>
    ChartMath.ᜀ(GetValueMajorStep(), kxd.law(), kxf);

    /// <summary>
    /// Example: a ᜯ() of 400 with 5 points gives 100 between neighbouring categories.
    /// </summary>
    protected float GetCategoryStep() =>
    ᜯ() / Math.Max(kxc.ᜬ().ᜇ().Length - 1, 1);

    private float GetCategoryMajorStep() => ᜯ() / (kxc.ᜬ().ᜌ() - 1);

    /// <summary>
    /// A positive kxc.ᜯ() overrides the interval; otherwise ChartMath.ᜀ derives it from the major
    /// step and label settings.
    /// </summary>
    private int GetCategoryLabelInterval() {
        if (kxc.ᜯ() > 0)
            return kxc.ᜯ();

        return ChartMath.ᜀ(GetCategoryMajorStep(), kxc.law(), kxf);
    }

    /// <summary>
    /// Half a category step is added to positions when kxc.ᜨ() is set, and the same half step is
    /// subtracted in GetCategoryLabelOverhang.
    /// </summary>
    private float GetCategoryOffset() {
        if (!kxc.ᜨ()) {
            return 0f;
        }
        else {
            return GetCategoryStep() / 2;
        }
    }

    private float GetValueOffset() {
        if (!kxd.ᜨ()) {
            return 0f;
        }
        else {
            return GetValueStep() / 2;
        }
    }

    /// <summary>
    /// The measured size is cached in kxm. A size of zero width and height counts as IsEmpty, so it
    /// is measured again on every call.
    /// </summary>
    private SizeF GetValueLabelSize() {
        if (kxm.IsEmpty) {
            kxm = MeasureLabels(kxd.ᜬ().ᜇ(), kxd);
        }

        return kxm;
    }
}
