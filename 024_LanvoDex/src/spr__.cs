/*
 * Lays out and draws a Cartesian chart plane from two axes: jlq values become x and jlx values
 * become y through ToPlotPoint, which scales by axis range and adds the jmd and jmg margins. The
 * ᜂ() pass fills the four margin fields every plotted point depends on, so it has to run before
 * drawing. It sizes those margins from measured tick labels, which are cached in nvv and nvw. The
 * drawing methods then emit gridlines, axis lines, tick marks and labels. Labels on jlq turn by
 * -45 degrees when the widest one is wider than the space between shown labels.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class sprᤷ : sprᡖ {
    internal sprᤷ(bgc firstAxis, bgc secondAxis, baq context, RectangleF bounds, bool option)
        : base(firstAxis, secondAxis, context, bounds) {
        // Empty sizes mark the label caches as unmeasured, so the first call to
        // HorizontalLabelSize or VerticalLabelSize measures all ticks.
        nvv = SizeF.Empty;
        nvw = SizeF.Empty;
        ᜂ(option);
    }

    public override DmlChartPlaneType __n956e6de7a9f35b6174829277() {
        return DmlChartPlaneType.Cartesian;
    }

    private float VerticalScale() {
        // Pixels per axis unit; for example ᜤ() of 100 over jlx.suo() of 50 gives 2.
        return ᜤ() / jlx.suo();
    }

    private float HorizontalScale() {
        return ᜢ() / jlq.suo();
    }

    private float VerticalOriginOffset() {
        // Distance in axis units from the near end of jlx to its crossing value ᜆ(): with ᜋ() 0,
        // sup() 10 and ᜆ() 3 it is 3, or 10 - 3 = 7 when sur() is set; Math.Abs keeps it
        // non-negative whatever the order.
        float offset;
        if (!jlx.sur()) {
            offset = jlx.ᜆ() - jlx.ᜋ();
        } else {
            offset = jlx.sup() - jlx.ᜆ();
        }

        return Math.Abs(offset);
    }

    private float VerticalRemainder() {
        // The rest of the range beyond the crossing point, used by FitMarginsToArea for the
        // opposite margin.
        return jlx.suo() - VerticalOriginOffset();
    }

    private float HorizontalOriginOffset() {
        float offset;
        if (!jlq.sur()) {
            offset = jlq.ᜆ() - jlq.ᜋ();
        } else {
            offset = jlq.sup() - jlq.ᜆ();
        }

        return Math.Abs(offset);
    }

    private float HorizontalRemainder() {
        return jlq.suo() - HorizontalOriginOffset();
    }

    private bool HorizontalLabelsOverlap() {
        // True when even the widest label cannot fit in the span between two shown labels, e.g. a
        // 60-wide label against spacing 50 and step 1; this switches horizontal labels to the
        // 45-degree layout for height, overhang and placement.
        return MaxHorizontalLabelWidth() > HorizontalTickSpacing() * HorizontalLabelStep();
    }

    private float MaxVerticalLabelWidth() {
        return VerticalLabelSize().Width;
    }

    private float MaxHorizontalLabelWidth() {
        return HorizontalLabelSize().Width;
    }

    private float HorizontalLabelHeight() {
        if (!HorizontalLabelsOverlap()) {
            return HorizontalLabelSize().Height;
        }

        return RotatedExtent(HorizontalLabelSize());
    }

    private float VerticalTickSpacing() {
        // Distance between neighbouring major ticks; with ᜤ() 200 and five ticks it is 200 / 4 =
        // 50.
        return ᜤ() / (jlx.sum().Length - 1);
    }

    private int VerticalLabelStep() {
        // Only every n-th tick gets a label, with n taken from sprᠼ.ᜀ given the spacing and the
        // axis's suk().
        return sprᠼ.ᜀ(VerticalTickSpacing(), jlx.suk(), jls);
    }

    private float HorizontalTickSpacing() {
        return ᜢ() / (jlq.sum().Length - 1);
    }

    private int HorizontalLabelStep() {
        return sprᠼ.ᜀ(HorizontalTickSpacing(), jlq.suk(), jls);
    }

    private float HorizontalHalfSpacing() {
        // Half a tick gap when ᜪ() is set, used to move points and labels to the middle between
        // ticks; zero otherwise.
        return !jlq.ᜪ() ? 0 : HorizontalTickSpacing() / 2f;
    }

    private float VerticalHalfSpacing() {
        return !jlx.ᜪ() ? 0 : VerticalTickSpacing() / 2f;
    }

    private SizeF HorizontalLabelSize() {
        // Measured once and reused; a measurement of 0 by 0 stays empty and is taken again on the
        // next call.
        if (nvv.IsEmpty) {
            nvv = MeasureLabels(jlq.sum(), jlq);
        }

        return nvv;
    }

    private SizeF VerticalLabelSize() {
        if (nvw.IsEmpty) {
            nvw = MeasureLabels(jlx.sum(), jlx);
        }

        return nvw;
    }

    public override PointF __n7e6de8310002e8a3b1672ab1() {
        return ToPlotPoint(jlq.ᜆ(), jlx.ᜆ());
    }

    public override PointF ᜇ(float first, float second) {
        // jly decides which argument is the horizontal value; the result is then moved by half a
        // tick gap toward larger x and smaller y, so it falls between ticks when ᜪ() is set.
        var horizontalValue = jly ? first : second;
        var verticalValue = jly ? second : first;
        var point = ToPlotPoint(horizontalValue, verticalValue);
        return new PointF(point.X + HorizontalHalfSpacing(), point.Y - VerticalHalfSpacing());
    }

    private PointF ToPlotPoint(float horizontalValue, float verticalValue) {
        // Values are taken relative to ᜋ(), so ᜋ() lands on the plot edge, and sur() makes the
        // mapping start from the far end. Example: ᜋ() 0, scale 20, value 3 gives x = 60, or ᜢ() -
        // 60 when sur() is set; on jlx a value of 10 at scale 2 with ᜤ() 100 gives y = 80, so
        // larger values get smaller y unless sur() is set.
        horizontalValue -= jlq.ᜋ();
        verticalValue -= jlx.ᜋ();
        float x;
        if (jlq.sur()) {
            x = ᜢ() - horizontalValue * HorizontalScale();
        } else {
            x = horizontalValue * HorizontalScale();
        }

        // Margins are added last, so changing them moves every point without rescaling.
        x += jmd;
        float y;
        if (jlx.sur()) {
            y = verticalValue * VerticalScale();
        } else {
            y = ᜤ() - verticalValue * VerticalScale();
        }

        y += jmg;
        return new PointF(x, y);
    }

    protected override void ᜃ() {
        // Vertical lines span from jlx.ᜋ() to jlx.sup(); only the y of these two points is used.
        // Minor lines (ᜩ format, ᜥ ticks) are issued before major ones.
        var start = ToPlotPoint(jlq.ᜆ(), jlx.ᜋ());
        var end = ToPlotPoint(jlq.ᜆ(), jlx.sup());
        if (jlq.ᜩ() != null) {
            DrawGridLines(jlq, start, end, true, false);
        }

        if (jlq.suf() != null) {
            DrawGridLines(jlq, start, end, true, true);
        }
    }

    protected override void ᜁ() {
        var start = ToPlotPoint(jlq.ᜋ(), jlx.ᜆ());
        var end = ToPlotPoint(jlq.sup(), jlx.ᜆ());
        if (jlx.ᜩ() != null) {
            DrawGridLines(jlx, start, end, false, false);
        }

        if (jlx.suf() != null) {
            DrawGridLines(jlx, start, end, false, true);
        }
    }

    private void DrawGridLines(bgc axis, PointF start, PointF end, bool vertical, bool major) {
        var ticks = major ? axis.sum() : axis.ᜥ();
        var lineFormat = major ? axis.suf() : axis.ᜩ();
        foreach (var tick in ticks) {
            // The tick value is passed for both coordinates; only X is kept for vertical lines and
            // only Y for horizontal ones.
            var point = ToPlotPoint(tick.ᜀ(), tick.ᜀ());
            var lineStart = vertical
                ? new PointF(point.X, start.Y)
                : new PointF(start.X, point.Y);
            var lineEnd = vertical
                ? new PointF(point.X, end.Y)
                : new PointF(end.X, point.Y);
            ᜀ(lineStart, lineEnd, lineFormat, major);
        }
    }

    protected override void ᜀ() {
        // Axis line runs at jlx's crossing value, then each major tick gets a mark of length jlr,
        // pointing toward smaller y when the axis sits at Top.
        var start = ToPlotPoint(jlq.ᜋ(), jlx.ᜆ());
        var end = ToPlotPoint(jlq.sup(), jlx.ᜆ());
        ᜀ(start, end, jlq.ᜊ());
        for (var index = 0; index < jlq.sum().Length; index++) {
            var tick = jlq.sum()[index];
            var tickPoint = ToPlotPoint(tick.ᜀ(), jlx.ᜆ());
            float tickEndY;
            if (jlq.ᜬ() == AxisPosition.Top) {
                tickEndY = tickPoint.Y - jlr;
            } else {
                tickEndY = tickPoint.Y + jlr;
            }

            var tickEnd = new PointF(
                tickPoint.X,
                tickEndY);
            ᜀ(
                tickEnd,
                tickPoint,
                jlq.ᜊ());
            // Labels go only on indices that are multiples of the step, so index 0 always gets
            // one; a step of 3 labels 0, 3, 6.
            if (index % HorizontalLabelStep() == 0) {
                ᜁ(tick, false);
            }
        }
    }

    protected override void ᜄ() {
        var start = ToPlotPoint(jlq.ᜆ(), jlx.ᜋ());
        var end = ToPlotPoint(jlq.ᜆ(), jlx.sup());
        ᜀ(start, end, jlx.ᜊ());
        for (var index = 0; index < jlx.sum().Length; index++) {
            var tick = jlx.sum()[index];
            var tickPoint = ToPlotPoint(jlq.ᜆ(), tick.ᜀ());
            float tickEndX;
            if (jlx.ᜬ() == AxisPosition.Left) {
                tickEndX = tickPoint.X - jlz;
            } else {
                tickEndX = tickPoint.X + jlz;
            }

            var tickEnd = new PointF(
                tickEndX,
                tickPoint.Y);
            ᜀ(
                tickEnd,
                tickPoint,
                jlx.ᜊ());
            if (index % VerticalLabelStep() == 0) {
                ᜁ(tick, true);
            }
        }
    }

    protected override void ᜀ(ff tick, bool isVertical) {
        // Labels anchor at the other axis's ᜐ() value, not at the plot edge.
        var horizontalValue = isVertical ? jlq.ᜐ() : tick.ᜀ();
        var verticalValue = isVertical ? tick.ᜀ() : jlx.ᜐ();
        var axis = isVertical ? jlx : jlq;

        var anchor = ToPlotPoint(horizontalValue, verticalValue);
        var label = tick.ᜀ(jls.ᜆ(), axis.suk(), axis.ᜊ(), jls);
        var y = anchor.Y;
        var x = anchor.X;
        if (isVertical) {
            // Vertical labels are centred on their tick, raised by half a tick gap, and placed jlu
            // toward larger x or, when ᜮ() is set, their width plus jlu toward smaller x.
            var shift = -VerticalHalfSpacing();
            y += shift - label.ᜁ().Height / 2f;
            float horizontalShift;
            if (!axis.ᜮ()) {
                horizontalShift = jlu;
            } else {
                horizontalShift = -(label.ᜁ().Width + jlu);
            }

            x += horizontalShift;
        } else {
            float verticalShift;
            // Horizontal labels go jlt past the anchor when ᜮ() is set, otherwise their own height
            // plus jlt toward smaller y.
            if (!axis.ᜮ()) {
                verticalShift = -(label.ᜁ().Height + jlt);
            } else {
                verticalShift = jlt;
            }

            y += verticalShift;
            // Unrotated labels are centred on the tick; overlapping ones start at the tick, or end
            // at it when ᜮ() is set, matching the pivot corner used below.
            if (!HorizontalLabelsOverlap()) {
                var halfSpacing = HorizontalHalfSpacing();
                x += halfSpacing - label.ᜁ().Width / 2f;
            } else {
                float horizontalShift;
                if (!axis.ᜮ()) {
                    horizontalShift = HorizontalHalfSpacing();
                } else {
                    var halfSpacing = HorizontalHalfSpacing();
                    horizontalShift = halfSpacing - label.ᜁ().Width;
                }

                x += horizontalShift;
            }
        }

        var position = new PointF(
            x,
            y);
        // label.ᜀ() is moved to the computed position before it is wrapped in a group, so the
        // rotation below applies to the placed label.
        label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
        var group = new sprᲕ();
        group.ᜁ((sprᣅ) label.ᜀ());
        if (!isVertical && HorizontalLabelsOverlap()) {
            // Pivot is the label's top-right corner when ᜮ() is set and its bottom-left corner
            // otherwise. The group turns by -45 degrees about it.
            var pivotX = axis.ᜮ() ? position.X + label.ᜁ().Width : position.X;
            var pivotY = axis.ᜮ() ? position.Y : position.Y + label.ᜁ().Height;
            group.ᜀ(new xo());
            group.ᜀ().ᜀ(-45f, new PointF(
                pivotX,
                pivotY));
        }

        jls.ᜄ().ᜁ((sprᣅ) group);
    }

    internal float ᜀ(int units, int hundredths) {
        // Tick gap divided by a count given as units plus hundredths: spacing 50 with 2 and 50
        // gives 50 / 2.5 = 20.
        var spacing = jly ? HorizontalTickSpacing() : VerticalTickSpacing();
        return spacing / (units + hundredths / 100f);
    }

    protected override void ᜂ() {
        // FitMarginsToArea reads the margins the first two calls set and then applies the floors,
        // so it must run last.
        CalculateSideMargins();
        CalculateTopBottomMargins();
        FitMarginsToArea();
    }

    private void FitMarginsToArea() {
        // When suq() is set, the margin on jlq's label side is recomputed against the plot height
        // from the share of the jlx range on that side of the crossing point; jlx.suq() does the
        // same for the side margins.
        if (jlq.suq()) {
            if (jlq.ᜮ()) {
                jmc = ComputeMargin(
                    jmc,
                    jma.Height,
                    VerticalOriginOffset(),
                    jlx.suo(),
                    jlw);
            } else {
                jmg = ComputeMargin(
                    jmg,
                    jma.Height,
                    VerticalRemainder(),
                    jlx.suo(),
                    jlw);
            }
        }

        if (jlx.suq()) {
            if (jlx.ᜮ()) {
                jmd = ComputeMargin(
                    jmd,
                    jma.Width,
                    HorizontalOriginOffset(),
                    jlq.suo(),
                    GetHorizontalOverhang(true));
            } else {
                jmf = ComputeMargin(
                    jmf,
                    jma.Width,
                    HorizontalRemainder(),
                    jlq.suo(),
                    GetHorizontalOverhang(false));
            }
        }

        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins() {
        // Floors: jlv for the margins added on x, jlw for those on y.
        jmd = Math.Max(jmd, jlv);
        jmf = Math.Max(jmf, jlv);
        jmg = Math.Max(jmg, jlw);
        jmc = Math.Max(jmc, jlw);
    }

    private static float ComputeMargin(
        float margin,
        float extent,
        float part,
        float range,
        float fallback) {
        // Returns the margin times one minus the part's share when the margin's share of the
        // extent exceeds the part's share of the range, otherwise fallback. Example: margin 90
        // over extent 300 is 0.3 against part 2 over range 10 at 0.2, giving 0.8 × 90 = 72; a
        // margin of 60 gives 0.2, not above 0.2, so fallback is returned. A NaN ratio takes the
        // first branch.
        var marginRatio = margin / extent;
        var partRatio = part / range;
        if (!(marginRatio <= partRatio)) {
            return (1 - partRatio) * margin;
        }

        return fallback;
    }

    private void CalculateTopBottomMargins() {
        // No label room when sud() or ᜄ() holds; the margins then keep their current values.
        if (jlq.sud() || jlq.ᜄ()) {
            return;
        }

        // The label room goes to jmg, which is added to y, when labels sit toward smaller y (ᜮ()
        // clear), otherwise to jmc; the other side gets jlw.
        var margin = HorizontalLabelHeight() + jlt;
        jmg = jlq.ᜮ() ? jlw : margin;
        jmc = jlq.ᜮ() ? margin : jlw;
    }

    private void CalculateSideMargins() {
        if (!jlx.sud() && !jlx.ᜄ()) {
            // Vertical labels at smaller x (ᜮ() set) need room in jmd, the x offset; otherwise in
            // jmf.
            var margin = MaxVerticalLabelWidth() + jlu;
            jmd = jlx.ᜮ() ? margin : jlv;
            jmf = jlx.ᜮ() ? jlv : margin;
        }

        var startOverhang = GetHorizontalOverhang(true);
        var endOverhang = GetHorizontalOverhang(false);
        // Margins grow to cover labels sticking out past the first and last tick; overhangs are
        // measured again after each change, and the loop ends once neither margin is smaller than
        // them.
        while (jmd < startOverhang || jmf < endOverhang) {
            jmd = Math.Max(jmd, startOverhang);
            jmf = Math.Max(jmf, endOverhang);
            startOverhang = GetHorizontalOverhang(true);
            endOverhang = GetHorizontalOverhang(false);
        }
    }

    private float GetHorizontalOverhang(bool atStart) {
        if (jlq.sud() || jlq.ᜄ()) {
            return 0f;
        }

        // sur() swaps which end of the tick list lies at the start side.
        var fromStart = atStart ? !jlq.sur() : jlq.sur();
        var edgeSize = GetEdgeLabelSize(fromStart);
        // Centred labels stick out by half their width, unless ᜪ() moves them half a tick gap
        // inward. Rotated labels stick out only on the side given by ᜮ(), by their projected
        // extent, less half a gap when ᜪ() is set.
        if (!HorizontalLabelsOverlap()) {
            if (jlq.ᜪ()) {
                return 0f;
            }

            return edgeSize.Width / 2f;
        }

        var extent = RotatedExtent(edgeSize);
        if (atStart != jlq.ᜮ()) {
            return 0f;
        }

        if (jlq.ᜪ()) {
            return extent - HorizontalTickSpacing() / 2f;
        }

        return extent;
    }

    private SizeF GetEdgeLabelSize(bool fromStart) {
        var index = fromStart
            ? 0
            : jlq.sum().Length - 1;
        ff tick = jlq.sum()[index];
        if (fromStart) {
            // Walks inward past ticks whose ᜈ() truncates to zero, so the size comes from the
            // first tick where it does not.
            while ((int) tick.ᜈ() == 0 && index < jlq.sum().Length) {
                tick = jlq.sum()[index++];
            }
        } else {
            while ((int) tick.ᜈ() == 0 && index >= 0) {
                tick = jlq.sum()[index--];
            }
        }

        var label = tick.ᜀ(jls.ᜆ(), jlq.suk(), jlq.ᜊ(), jls);
        return label.ᜁ().Size;
    }

    private SizeF MeasureLabels(ff[] ticks, bgc axis) {
        // Widest width and tallest height are kept separately, so the result may combine two
        // different labels.
        float width = 0;
        float height = 0;
        for (var index = 0; index < ticks.Length; index++) {
            var label = ticks[index].ᜀ(jls.ᜆ(), axis.suk(), axis.ᜊ(), jls);
            width = Math.Max(width, label.ᜁ().Width);
            height = Math.Max(height, label.ᜁ().Height);
        }

        return new SizeF(width, height);
    }

    private static float RotatedExtent(SizeF size) {
        // Horizontal span of a box turned 45 degrees, (w + h) / √2; a 40 by 10 label gives about
        // 28.28 + 7.07 = 35.36.
        var widthPart = (float) Math.Sqrt(size.Width * size.Width / 2);
        var heightPart = (float) Math.Sqrt(size.Height * size.Height / 2);
        return widthPart + heightPart;
    }
}
