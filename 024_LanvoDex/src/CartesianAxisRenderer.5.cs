/*
 * Maps axis values to pixel positions in a rectangular plot area and draws a Cartesian chart's two
 * axes: gridlines, axis lines, tick marks, labels and an optional axis title. UpdateLayout runs
 * first and settles the plot margins ufp, ufq, ufr and ufs. It also stores the label wrap width
 * ugh, the label rotation and the cached value-label size ugg. The gridline, tick and label
 * methods then send every value through ToChartPoint, which reads those margins and the extents
 * ugc() and ugd(). So any margin change made after layout moves everything drawn later. uft always
 * feeds the horizontal coordinate and ufu the vertical one.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianAxisRenderer : ChartRendererBase {
    public override PointF ResolveOriginPoint() {
        // The origin is where the two axes cross: uft's crossing value rfj() horizontally and
        // ufu's rfj() vertically.
        return this.ToChartPoint(uft.ulz().rfj(), ufu.ulz().rfj());
    }

    /// <summary>
    /// Which argument becomes horizontal depends on ufv. When it is clear, (first 2, second 5) maps
    /// through ToChartPoint(5, 2); when it is set, the same call maps through ToChartPoint(2, 5).
    /// The result is then moved right by the category offset and up by the value offset, so points
    /// sit mid-band when umd() is set.
    /// </summary>
    public override PointF __n4e07408562bedb8b60ce05c1(float first, float second) {
        float categoryValue, seriesValue;
        float swapped = ((!base.ufv) ? first : second);
        if (!base.ufv)
        {
            categoryValue = second;
        }
        else
        {
            categoryValue = first;
        }
        float x = categoryValue;
        seriesValue = swapped;
        PointF pointF = this.ToChartPoint(x, seriesValue);
        return new PointF(pointF.X + this.GetCategoryOffset(), pointF.Y - this.GetValueOffset());
    }

    /// <summary>
    /// Each value is first made relative to its axis start rfg() and then scaled by pixels per
    /// unit. For example, with rfg 0, rfe 100, ugc 400 and x 25, left is 100, or 300 when umh()
    /// mirrors the axis; the margin ufp is added afterwards. Screen y grows downward, so the
    /// unmirrored vertical case subtracts from ugd() to put larger values higher.
    /// </summary>
    protected PointF ToChartPoint(float x, float y) {
        x -= this.uft.ulz().rfg();
        y -= this.ufu.ulz().rfg();
        float left = ((!this.uft.umh()) ? (x * this.GetHorizontalScale()) : (this.ugc() - x * this.GetHorizontalScale()));
        left += base.ufp;
        float top = ((!this.ufu.umh()) ? (this.ugd() - y * this.GetVerticalScale()) : (y * this.GetVerticalScale()));
        top += base.ufr;
        return new PointF(left, top);
    }

    protected override void DrawPrimaryGridLines() {
        // Lines at uft's ticks span ufu's full range from rfg() to rff() and are drawn vertically.
        // The ulk() style is drawn first and the ulh() style second, so the latter paints over the
        // former where they overlap.
        PointF pointF = this.ToChartPoint(this.uft.ulz().rfj(), this.ufu.ulz().rfg());
        PointF pointF2 = this.ToChartPoint(this.uft.ulz().rfj(), this.ufu.ulz().rff());
        if (this.uft.ulk() != null) {
            this.DrawAxisSegment(this.uft, pointF, pointF2, true, false);
        }
        if (this.uft.ulh() != null) {
            this.DrawAxisSegment(this.uft, pointF, pointF2, true, true);
        }
    }

    protected override void DrawSecondaryGridLines() {
        // Same as DrawPrimaryGridLines but for ufu: lines run across uft's range from rfg() to
        // rff() at each ufu tick and are drawn horizontally.
        PointF pointF = this.ToChartPoint(this.uft.ulz().rfg(), this.ufu.ulz().rfj());
        PointF pointF2 = this.ToChartPoint(this.uft.ulz().rff(), this.ufu.ulz().rfj());
        if (this.ufu.ulk() != null) {
            this.DrawAxisSegment(this.ufu, pointF, pointF2, false, false);
        }
        if (this.ufu.ulh() != null) {
            this.DrawAxisSegment(this.ufu, pointF, pointF2, false, true);
        }
    }

    protected virtual void DrawAxisSegment(AxisBase axis, PointF start, PointF end, bool vertical, bool major) {
        // The major flag picks both the tick set and the line style: rfc() with ulh() for major,
        // rfd() with ulk() for minor.
        AxisTick[] ticks = ((!major) ? axis.ulz().rfd() : axis.ulz().rfc());
        SeriesData lineStyle = ((!major) ? axis.ulk() : axis.ulh());
        foreach (AxisTick tick in ticks) {
            // The tick value is mapped as both coordinates; only the component across the line
            // direction is kept, and the other end comes from start and end.
            PointF pointF = this.ToChartPoint(tick.wfw(), tick.wfw());
            PointF from = ((!vertical) ? new PointF(start.X, pointF.Y) : new PointF(pointF.X, start.Y));
            PointF to = ((!vertical) ? new PointF(end.X, pointF.Y) : new PointF(pointF.X, end.Y));
            this.__nd4735e3a265e16eee03f5971(from, to, lineStyle, major);
        }
    }

    /// <summary>
    /// The axis line is drawn along ufu's crossing value. Each tick is then mapped to that same
    /// line and gets a mark and possibly a label. All drawing sits between agzu(element) and
    /// ahae(), and the element is returned to the caller.
    /// </summary>
    protected override AxisElement BuildPrimaryTickMarks() {
        PointF point = this.ToChartPoint(this.uft.ulz().rfg(), this.ufu.ulz().rfj());
        PointF point2 = this.ToChartPoint(this.uft.ulz().rff(), this.ufu.ulz().rfj());
        AxisElement element = new AxisElement();
        this.ufw.agzu(element);
        this.__nd4735e3a265e16eee03f5971(point, point2, this.uft.ulq());
        for (int i = 0; i < this.uft.ulz().rfc().Length; i++)
        {
            AxisTick tick = this.uft.ulz().rfc()[i];
            // Ticks whose flag is false get neither a mark nor a label, but they still count
            // toward the index i used for thinning.
            if (!tick.__nef2d127de37b942baad06145())
            {
                continue;
            }
            PointF pointF = this.ToChartPoint(tick.wfw(), this.ufu.ulz().rfj());
            if (this.uft.ulj() != TickMark.None)
            {
                float tickStart = pointF.Y;
                float tickEnd = pointF.Y;
                // Cross extends umm() pixels both ways. Inside and Outside move only one end, and
                // umf() decides the direction. For example, with umm 5, Outside and Bottom, the
                // mark runs from y to y+5, which is downward on screen.
                switch (this.uft.ulj())
                {
                    case TickMark.Cross:
                        tickStart += this.uft.umm();
                        tickEnd -= this.uft.umm();
                        break;
                    case TickMark.Inside:
                        tickStart += ((this.uft.umf() == AxisPosition.Top) ? this.uft.umm() : (-this.uft.umm()));
                        break;
                    case TickMark.Outside:
                        tickStart += ((this.uft.umf() == AxisPosition.Bottom) ? this.uft.umm() : (-this.uft.umm()));
                        break;
                }
                // With uli() at 0 every tick gets a mark. With uli() at 3 only ticks 0, 3, 6 and
                // so on do, and the first tick always does.
                if (i == 0 || this.uft.uli() == 0 || i % this.uft.uli() == 0)
                {
                    this.__nd4735e3a265e16eee03f5971(new PointF(pointF.X, tickStart), new PointF(pointF.X, tickEnd), this.uft.ulq());
                }
            }
            // Category labels follow their own interval. They are left out only when a title
            // exists and ufv is set at the same time.
            if ((this.ugk == null || !this.ufv) && i % this.GetCategoryLabelInterval() == 0)
            {
                this.__n4e07408562bedb8b60ce05c1(tick, false);
            }
        }
        this.ufw.ahae();
        return element;
    }

    /// <summary>
    /// Mirror of BuildPrimaryTickMarks for ufu: the axis line runs along uft's crossing value and
    /// the marks are horizontal. Marks are not thinned by uli(), and labels follow
    /// GetValueLabelInterval.
    /// </summary>
    protected override AxisElement BuildSecondaryTickMarks() {
        PointF point = this.ToChartPoint(this.uft.ulz().rfj(), this.ufu.ulz().rfg());
        PointF point2 = this.ToChartPoint(this.uft.ulz().rfj(), this.ufu.ulz().rff());
        AxisElement element = new AxisElement();
        this.ufw.agzu(element);
        this.__nd4735e3a265e16eee03f5971(point, point2, this.ufu.ulq());
        for (int i = 0; i < this.ufu.ulz().rfc().Length; i++)
        {
            AxisTick tick = this.ufu.ulz().rfc()[i];
            if (!tick.__nef2d127de37b942baad06145())
            {
                continue;
            }
            PointF pointF = this.ToChartPoint(this.uft.ulz().rfj(), tick.wfw());
            if (this.ufu.ulj() != TickMark.None)
            {
                float tickStart = pointF.X;
                float tickEnd = pointF.X;
                switch (this.ufu.ulj())
                {
                    case TickMark.Cross:
                        tickStart += this.ufu.umm();
                        tickEnd -= this.ufu.umm();
                        break;
                    case TickMark.Inside:
                        // Here the directions are Left and Right. With umm 4, Inside and Left, the
                        // mark runs from x+4 back to x.
                        tickStart += ((this.ufu.umf() == AxisPosition.Left) ? this.ufu.umm() : (-this.ufu.umm()));
                        break;
                    case TickMark.Outside:
                        tickStart += ((this.ufu.umf() == AxisPosition.Right) ? this.ufu.umm() : (-this.ufu.umm()));
                        break;
                }
                this.__nd4735e3a265e16eee03f5971(new PointF(tickStart, pointF.Y), new PointF(tickEnd, pointF.Y), this.ufu.ulq());
            }
            if (i % this.GetValueLabelInterval() == 0)
            {
                this.__n4e07408562bedb8b60ce05c1(tick, true);
            }
        }
        this.ufw.ahae();
        return element;
    }

    protected override void DrawLabel(AxisTick tick, bool isValueAxis) {
        // A category label is anchored at its tick horizontally and at ufu's rfk() vertically; a
        // value label is the reverse. The wrap width is ugh for category labels, as settled by
        // FitCategoryLabels, and the side-area width for value labels.
        float x = ((!isValueAxis) ? tick.wfw() : this.uft.ulz().rfk());
        float y = ((!isValueAxis) ? this.ufu.ulz().rfk() : tick.wfw());
        AxisBase axis = ((!isValueAxis) ? this.uft : this.ufu);
        PointF anchor = this.ToChartPoint(x, y);
        float maxWidth = ((!isValueAxis) ? this.ugh : this.GetLabelAreaWidth());
        AxisLabel label = tick.wfw(maxWidth, axis.ulv(), axis.ulq(), this.ufw);
        PointF position = ((!isValueAxis) ? this.GetCategoryLabelPosition(axis, label, anchor) : this.GetValueLabelPosition(axis, label, anchor));
        // The computed position is applied through akvm and the label element is added through
        // ilz.
        label.amvm().__nd4735e3a265e16eee03f5971().akvm(position.X, position.Y);
        this.ufw.agzv().ilz((ChartElement)label.amvm());
    }

    protected override void ArrangeLabels() {
        // Without a title, set up by CreateAxisTitle, nothing is arranged.
        if (this.ugk == null)
        {
            return;
        }
        float left = ((!base.ufv) ? 0f : this.ufp);
        float top = ((!base.ufv) ? 0f : this.ufq);
        AxisElement title = this.ugk.ohc(left, top);
        // The title's y is measured up from the bottom of ufx, by ohf() or, when ufy is set, by
        // the bottom margin ufs. Its x sits ohe() left of the left margin, or at 0 when neither
        // ufy nor ufv is set.
        float y = ((!base.ufy) ? (this.ufx.Height - this.ugk.ohf()) : (this.ufx.Height - this.ufs));
        float x = this.ufp - this.ugk.ohe();
        if (!base.ufy && !base.ufv)
        {
            x = 0f;
        }
        // The transform is replaced before the translation, so the title's placement is set only
        // by the akvm call that follows.
        title.aifh(new AffineMatrix());
        title.__nd4735e3a265e16eee03f5971().akvm(x, y);
        this.ufw.agzv().ilz((ChartElement)title);
    }

    private PointF GetValueLabelPosition(AxisBase axis, AxisLabel label, PointF anchor) {
        float x = anchor.X;
        float y = anchor.Y;
        // The label is centred vertically on its tick and then raised by the value offset,
        // matching the shift applied to plotted points.
        y += (0f - this.GetValueOffset()) - label.amvn().Height / 2f;
        // When ume() is clear, the label starts umn() to the right of the anchor. When it is set,
        // the label ends umn() to the left of it, because its own width is subtracted as well.
        float shift = ((!axis.ume()) ? this.ufu.umn() : ((0f - label.amvn().Width) - this.ufu.umn()));
        x = x + shift;
        return new PointF(x, y);
    }

    private PointF GetCategoryLabelPosition(AxisBase axis, AxisLabel label, PointF anchor) {
        float x = anchor.X;
        float y = anchor.Y;
        // When ume() is clear, the label is lifted by its full height plus umn(). When it is set,
        // it is pushed down by umn().
        if (!axis.ume()) {
            y += (0f - label.amvn().Height) - this.uft.umn();
        }
        else
        {
            y += this.uft.umn();
        }

        double rotation = this.uft.ulv().aqbw().addc().aojr();
        double angle = this.uft.ulv().aqbw().addc().aojq();
        // offset is half of the label measure from aims, times the sine of the angle from aojq().
        // It is added to the two tilted cases only.
        float offset = (float)(ChartMath.aims(this.uft.ulv(), this.ufw, false) / 2.0 * Math.Sin(angle));
        // For rotation strictly between 0 and 90 degrees, or between 0 and -90, the label is
        // aligned by one edge, and which edge depends on ume(). Any other rotation centres the
        // label: a 40-pixel-wide label with no category offset starts 20 pixels left of the
        // anchor.
        if (rotation > 0.0 && rotation < 90.0)
        {
            x = ((!axis.ume()) ? (x + (this.GetCategoryOffset() - label.amvn().Width + offset)) : (x + (this.GetCategoryOffset() + offset)));
        }
        else if (rotation < 0.0 && rotation > -90.0)
        {
            x = ((!axis.ume()) ? (x + (this.GetCategoryOffset() + offset)) : (x + (this.GetCategoryOffset() - label.amvn().Width + offset)));
        }
        else
        {
            x += this.GetCategoryOffset() - label.amvn().Width / 2f;
        }
        return new PointF(x, y);
    }

    internal float ComputeNiceStep(int count, int gapPercent, int overlapPercent) {
        // The band is divided among count items plus a gap, less the overlap between neighbours.
        // For example, a 60-pixel band with count 2, gap 150 and overlap 0 gives 60 / (2 + 1.5),
        // about 17.14. When ufv is set the band is the category width; otherwise it is the value
        // tick spacing.
        return ((!this.ufv) ? this.GetValueTickSpacing() : this.GetCategoryWidth()) / ((float)count + (float)gapPercent / 100f - (float)overlapPercent / 100f * (float)(count - 1));
    }

    protected override void UpdateLayout() {
        // The order matters. Horizontal label margins come first and vertical label margins
        // second. The title can then enlarge either, and the crossing adjustment works on the
        // result. The minimum clamps run last, so no margin ends below ugf() or uge().
        this.UpdateAxisPositions();
        this.UpdateTitleSpace();
        this.CreateAxisTitle();
        this.AdjustForCrossingAxes();
        this.EnsureMinimumMargins();
    }

    private void AdjustForCrossingAxes() {
        // When umg() is set for an axis, one margin on the opposite direction is refitted from
        // where the crossing point lies within the other axis's range. ume() picks whether the top
        // or bottom margin, or the right or left margin, is refitted.
        if (this.uft.umg()) {
            if (!this.uft.ume()) {
                this.ufr = FitMargin(this.ufr, this.ufx.Height, this.GetValueRemainingSpan(), this.ufu.ulz().rfe(), this.uge());
            }
            else {
                this.ufs = FitMargin(this.ufs, this.ufx.Height, this.GetValueCrossSpan(), this.ufu.ulz().rfe(), this.uge());
            }
        }

        if (this.ufu.umg()) {
            if (!this.ufu.ume()) {
                this.ufq = FitMargin(this.ufq, this.ufx.Width, this.GetCategoryRemainingSpan(), this.uft.ulz().rfe(), this.GetLabelOverhang(false));
            }
            else {
                this.ufp = FitMargin(this.ufp, this.ufx.Width, this.GetCategoryCrossSpan(), this.uft.ulz().rfe(), this.GetLabelOverhang(true));
            }
        }
    }

    private void EnsureMinimumMargins() {
        this.EnsureHorizontalMargins();
        this.EnsureVerticalMargins();
    }

    private void EnsureHorizontalMargins() {
        this.ufp = Math.Max(this.ufp, this.ugf());
        this.ufq = Math.Max(this.ufq, this.ugf());
    }

    private void EnsureVerticalMargins() {
        this.ufr = Math.Max(this.ufr, this.uge());
        this.ufs = Math.Max(this.ufs, this.uge());
    }

    private static float FitMargin(float margin, float total, float span, float range, float fallback) {
        // For example, margin 50 and total 200 give a ratio of 0.25, and span 20 over range 100
        // gives 0.2. The first branch then returns 0.8 * 50 = 40. With margin 10 the ratio is
        // 0.05, so fallback is returned. A NaN ratio fails the comparison and takes the first
        // branch.
        float ratio = margin / total;
        float spanRatio = span / range;
        if (!(ratio <= spanRatio)) {
            return (1f - spanRatio) * margin;
        }
        return fallback;
    }

    protected virtual void UpdateAxisPositions() {
        // Unless uld() or ukt() is set, the widest value label plus the gap umn() is reserved on
        // one side and ugf() on the other, with ume() choosing the side. The clamp after the if
        // applies in every case.
        if (!this.ufu.uld() && !this.ufu.ukt()) {
            float width = this.GetValueLabelsWidth() + this.ufu.umn();
            this.ufp = ((!this.ufu.ume()) ? this.ugf() : width);
            this.ufq = ((!this.ufu.ume()) ? width : this.ugf());
        }
        this.EnsureHorizontalMargins();
    }

    protected virtual void UpdateTitleSpace() {
        if (!this.uft.uld()) {
            if (!this.uft.ukt()) {
                // Label fitting runs before measuring, because it sets the wrap width ugh and may
                // rotate the labels, which changes their height.
                this.FitCategoryLabels();
                float height = this.MeasureCategoryLabels(this.ugh).Height;
                float space = height + this.uft.umn();
                // The label height plus umn() goes to the top margin when ume() is clear, or to
                // the bottom margin when it is set. The other side gets uge().
                this.ufr = ((!this.uft.ume()) ? space : this.uge());
                this.ufs = ((!this.uft.ume()) ? this.uge() : space);
            }
        }
    }

    private void CreateAxisTitle() {
        // A title is built only when aqbo() is non-null. Otherwise ugk stays as it was, and
        // ArrangeLabels does nothing if it is null.
        if (this.ugj.ahbb().aqbo() == null)
        {
            return;
        }
        AxisBase axis = ((!base.ufv) ? this.ufu : this.uft);
        this.ugk = new AxisTitle(this.ugj.ahbb(), axis, base.ufw, base.ufx, base.ufy);
        if (base.ufv)
        {
            this.ufp = Math.Max(this.ufp, this.ugk.ohe());
        }
        float left = ((!base.ufv) ? 0f : this.ufp);
        float top = ((!base.ufv) ? 0f : this.ufq);
        this.ugk.ohb(left, top);
        // Without ufv, the title's height and gap are added to the bottom margin. With ufv, the
        // top margin is reset to uge() and the bottom margin becomes the title height alone.
        if (!base.ufv)
        {
            this.ufs += this.ugk.ohf() + this.uft.umn();
        }
        else
        {
            this.ufr = this.uge();
            this.ufs = this.ugk.ohf();
        }
    }

    private void FitCategoryLabels() {
        // Labels are tried at full width, then wrapped to the tick spacing, then rotated to -45
        // degrees, and finally to -90. If ajfc rejects the current rotation, the width is capped
        // at the smaller plot extent and no further fitting happens.
        this.ugh = this.ugc();
        if (!AngleHelper.ajfc(this.uft.ulv().aqbw().addc().aojr())) {
            this.ugh = Math.Min(this.ugc(), this.ugd());
            return;
        }

        float spacing = this.GetTickSpacing();
        SizeF fullSize = this.MeasureCategoryLabels(this.ugh);
        if (fullSize.Width <= spacing) {
            this.AdjustForLabelOverhang();
            return;
        }

        this.ugh = spacing;
        SizeF wrappedSize = this.MeasureCategoryLabels(this.ugh);
        if (wrappedSize.Width <= spacing) {
            this.AdjustForLabelOverhang();
            return;
        }

        this.ugh = this.ugc();
        if (base.ufy) {
            float available = ((!this.uft.ume()) ? base.ufx.Top : (base.ufw.agzz().Height - base.ufx.Bottom));
            // w / sqrt(2) is the vertical reach of a label of width w turned 45 degrees: a
            // 100-pixel label needs about 70.7 pixels. If ufx leaves less room on the label side,
            // the labels stay unrotated at full width.
            float diagonal = (float)Math.Sqrt((double)(fullSize.Width * fullSize.Width / 2f));
            if (available < diagonal) {
                return;
            }
        }

        if (fullSize.Width >= spacing) {
            this.uft.ulv().aqbw().adcs(new RotationTransform(AngleConverter.alkz(-45.0)));
        }
        // The margins are saved before the -45 overhang widens them. They are put back if the
        // labels go to -90, where that overhang no longer applies.
        float savedLeft = this.ufp;
        float savedRight = this.ufq;
        this.AdjustForLabelOverhang();
        spacing = this.GetTickSpacing();
        float labelWidth = ChartMath.aims(this.uft.ulv(), this.ufw, false);
        if (labelWidth >= spacing) {
            this.uft.ulv().aqbw().adcs(new RotationTransform(AngleConverter.alkz(-90.0)));
            this.ufp = savedLeft;
            this.ufq = savedRight;
        }
    }

    private void AdjustForLabelOverhang() {
        float left = this.GetLabelOverhang(true);
        float right = this.GetLabelOverhang(false);
        // The overhang is recomputed after every widening, and the loop continues until both
        // margins cover it.
        while (this.ufp < left || this.ufq < right) {
            this.ufp = Math.Max(this.ufp, left);
            this.ufq = Math.Max(this.ufq, right);
            left = this.GetLabelOverhang(true);
            right = this.GetLabelOverhang(false);
        }
    }

    private float GetTickSpacing() {
        // This is the number of gaps between shown labels. With rfi 12 and interval 3 it is
        // round(12 / 3) = 4; with an interval of 1 it is rfi() - 1.
        int count = ((this.GetCategoryLabelInterval() > 1) ? ((int)Math.Round((double)this.uft.ulz().rfi() / (double)this.GetCategoryLabelInterval())) : (this.uft.ulz().rfi() - 1));
        if (base.ufy) {
            return base.ufx.Width / count;
        }
        return this.ugc() / count;
    }

    private SizeF MeasureCategoryLabels(float maxWidth) {
        // Widest and tallest sizes are taken separately, so they may come from different labels.
        float width = 0f;
        float height = 0f;
        AxisTick[] array = this.uft.ulz().rfc();
        for (int i = 0; i < array.Length; i++)
        {
            AxisTick tick = array[i];
            AxisLabel label = tick.wfw(maxWidth, this.uft.ulv(), this.uft.ulq(), this.ufw);
            RectangleF rectangleF = label.amvn();
            width = Math.Max(rectangleF.Width, width);
            RectangleF rectangleF2 = label.amvn();
            height = Math.Max(rectangleF2.Height, height);
        }
        return new SizeF(width, height);
    }

    private float GetLabelOverhang(bool leftSide) {
        if (this.uft.uld() || this.uft.ukt())
        {
            return 0f;
        }
        // The label at the left edge is the first tick, or the last when umh() mirrors the axis.
        bool first = ((!leftSide) ? this.uft.umh() : (!this.uft.umh()));
        float width = this.MeasureEdgeLabel(first).Width;
        double rotation = this.uft.ulv().aqbw().addc().aojr();
        // A label tilted between 0 and 90 degrees overhangs only one side, chosen by ume(); the
        // other side returns 0. When umd() centres labels in their bands, half a category width is
        // already inside the plot and is subtracted.
        if (rotation > 0.0 && rotation < 90.0)
        {
            if (this.uft.ume() ? leftSide : !leftSide)
            {
                return 0f;
            }
            return this.uft.umd() ? (width - this.GetCategoryWidth() / 2f) : width;
        }
        if (rotation < 0.0 && rotation > -90.0)
        {
            if (this.uft.ume() ? !leftSide : leftSide)
            {
                return 0f;
            }
            return this.uft.umd() ? (width - this.GetCategoryWidth() / 2f) : width;
        }
        // An untilted label sticks out by half its width beyond an edge tick, or by nothing when
        // umd() centres it in its band.
        return this.uft.umd() ? 0f : (width / 2f);
    }

    private SizeF MeasureEdgeLabel(bool first) {
        // Starting at the first or the last tick, the scan moves inward past ticks whose wfu() is
        // 0, and the label of the tick it stops on is measured.
        int index = ((!first) ? (this.uft.ulz().rfc().Length - 1) : 0);
        AxisTick tick = this.uft.ulz().rfc()[index];
        if (first) {
            while (tick.wfu() == 0 && index < this.uft.ulz().rfc().Length)
            {
                tick = this.uft.ulz().rfc()[index++];
            }
        }
        else
        {
            while (tick.wfu() == 0 && index >= 0)
            {
                tick = this.uft.ulz().rfc()[index--];
            }
        }
        AxisLabel label = tick.wfw(this.ugh, this.uft.ulv(), this.uft.ulq(), this.ufw);
        RectangleF rectangleF = label.amvn();
        return rectangleF.Size;
    }

    private SizeF MeasureLabels(AxisTick[] ticks, AxisBase axis) {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < ticks.Length; i++) {
            AxisTick tick = ticks[i];
            AxisLabel label = tick.wfw(this.GetLabelAreaWidth(), axis.ulv(), axis.ulq(), this.ufw);
            RectangleF rectangleF = label.amvn();
            width = Math.Max(width, rectangleF.Width);
            RectangleF rectangleF2 = label.amvn();
            height = Math.Max(height, rectangleF2.Height);
        }
        return new SizeF(width, height);
    }

    public override DmlChartPlaneType __n0e17daca5f3e175f448bacac() {
        return DmlChartPlaneType.Cartesian;
    }

    private float GetLabelAreaWidth() {
        // Without ufy the width comes from ahac(). With ufy it is the space beside ufx on the
        // value-label side: to its left plus ugf() when ume() is set, or to the right of it
        // otherwise.
        if (!this.ufy) {
            return this.ufw.ahac();
        }
        if (this.ufu.ume()) {
            RectangleF rectangleF = this.ufx;
            return rectangleF.Left + this.ugf();
        }
        SizeF sizeF = this.ufw.agzz();
        RectangleF bounds = this.ufx;
        return sizeF.Width - bounds.Right;
    }

    private float GetVerticalScale() {
        // Pixels per unit along ufu: plot height over the value range rfe().
        return this.ugd() / this.ufu.ulz().rfe();
    }

    private float GetHorizontalScale() {
        // Pixels per unit along uft: plot width over the category range rfe().
        return this.ugc() / this.uft.ulz().rfe();
    }

    private float GetValueCrossSpan() {
        // This is the distance in axis units from the crossing value to the axis start, or to its
        // end when umh() is set. With rfg 0, rff 100 and rfj 30 it is 30 unmirrored and 70
        // mirrored.
        return Math.Abs((!this.ufu.umh()) ? (this.ufu.ulz().rfj() - this.ufu.ulz().rfg()) : (this.ufu.ulz().rff() - this.ufu.ulz().rfj()));
    }

    private float GetValueRemainingSpan() {
        return this.ufu.ulz().rfe() - this.GetValueCrossSpan();
    }

    private float GetCategoryCrossSpan() {
        return Math.Abs((!this.uft.umh()) ? (this.uft.ulz().rfj() - this.uft.ulz().rfg()) : (this.uft.ulz().rff() - this.uft.ulz().rfj()));
    }

    private float GetCategoryRemainingSpan() {
        return this.uft.ulz().rfe() - this.GetCategoryCrossSpan();
    }

    private float GetValueLabelsWidth() {
        return this.GetValueLabelsSize().Width;
    }

    private float GetValueTickSpacing() {
        // This is the plot height divided by the number of gaps between value ticks; a single tick
        // keeps the divisor at 1.
        return this.ugd() / (float)Math.Max(this.ufu.ulz().rfc().Length - 1, 1);
    }

    private float GetValueLabelSpacing() {
        // Unlike GetValueTickSpacing, this spacing divides by rfi() - 1.
        return this.ugd() / (float)(this.ufu.ulz().rfi() - 1);
    }

    private int GetValueLabelInterval() {
        // aims turns the available spacing and ulv() into how many ticks apart value labels must
        // be.
        return ChartMath.aims(this.GetValueLabelSpacing(), this.ufu.ulv(), this.ufw);
    }

    protected float GetCategoryWidth() {
        // With ugc 400 and five ticks, each category is 100 pixels wide. With one tick or none,
        // the divisor stays 1.
        return this.ugc() / (float)Math.Max(this.uft.ulz().rfc().Length - 1, 1);
    }

    private float GetCategoryLabelSpacing() {
        return this.ugc() / (float)(this.uft.ulz().rfi() - 1);
    }

    private int GetCategoryLabelInterval() {
        // A positive ulu() is used as the label interval directly; zero or less means it is
        // computed from the spacing.
        if (this.uft.ulu() <= 0) {
            return ChartMath.aims(this.GetCategoryLabelSpacing(), this.uft.ulv(), this.ufw);
        }
        return this.uft.ulu();
    }

    private float GetCategoryOffset() {
        // For example, a 100-pixel category gives an offset of 50 when umd() is set, and 0
        // otherwise.
        if (!this.uft.umd()) {
            return 0f;
        }
        return this.GetCategoryWidth() / 2f;
    }

    private float GetValueOffset() {
        if (!this.ufu.umd()) {
            return 0f;
        }
        return this.GetValueTickSpacing() / 2f;
    }

    private SizeF GetValueLabelsSize() {
        // The value-label size is measured once and kept in ugg. It is measured again only while
        // ugg is still empty.
        if (this.ugg.IsEmpty) {
            this.ugg = this.MeasureLabels(this.ufu.ulz().rfc(), this.ufu);
        }
        return this.ugg;
    }
}
