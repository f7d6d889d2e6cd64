/*
 * Maps chart data coordinates onto a rectangle and draws a two-axis plane's gridlines, axis lines,
 * tick marks and tick labels. Transform is the core mapping. It subtracts each axis's szr(),
 * scales by aehv()/aehc.szp() or aehw()/aehj.szp(), flips direction by szw(), and then adds the
 * offsets aehr and aehu. The margin pass (__n19581e27de7ced00ff1ce50b) writes aehr, aeht, aehu and
 * aehp from measured label sizes, and Transform reads them. Category labels rotate by -45 degrees
 * when the widest one is wider than the spacing times the label interval, which changes both
 * margins and label placement.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlane : PlaneRenderer {
    internal CartesianPlane(Axis categoryAxis, Axis valueAxis, RenderContext context, RectangleF bounds, bool swapped) : base(categoryAxis, valueAxis, context, bounds) {
        // Empty marks the size caches as unset, so the first call to CategoryLabelSize or
        // ValueLabelSize measures and later calls reuse that result. A measured 0x0 size stays
        // Empty and is measured again on every call.
        cachedCategoryLabelSize = SizeF.Empty;
        cachedValueLabelSize = SizeF.Empty;
        aehy(swapped);
    }

    public override DmlChartPlaneType __n86e50149658661312a9e0b35() {
        return DmlChartPlaneType.Cartesian;
    }

    private float VerticalScale() {
        // Gives drawing units per data unit, which Transform multiplies offsets by. For example,
        // aehw() = 200 and szp() = 50 gives 4.
        return aehw() / aehj.szp();
    }

    private float HorizontalScale() {
        return aehv() / aehc.szp();
    }

    private float ValueCrossingOffset() {
        // Measures from aehj.szs() to szq() when szw() is true, and to szr() otherwise. For
        // example, with szr 0, szq 100 and szs 20, this gives 20 when szw() is false and 80 when
        // it is true.
        float offset = aehj.szw() ? aehj.szq() - aehj.szs() : aehj.szs() - aehj.szr();
        return Math.Abs(offset);
    }

    private float ValueCrossingRemainder() {
        return aehj.szp() - ValueCrossingOffset();
    }

    private float CategoryCrossingOffset() {
        float offset = aehc.szw() ? aehc.szq() - aehc.szs() : aehc.szs() - aehc.szr();
        return Math.Abs(offset);
    }

    private float CategoryCrossingRemainder() {
        return aehc.szp() - CategoryCrossingOffset();
    }

    private bool CategoryLabelsRotated() {
        // For example, a widest label of 60 with spacing 25 and interval 2 gives 60 > 50, so the
        // labels rotate.
        return CategoryLabelWidth() > CategoryTickSpacing() * CategoryLabelInterval();
    }

    private float ValueLabelWidth() {
        return ValueLabelSize().Width;
    }

    private float CategoryLabelWidth() {
        return CategoryLabelSize().Width;
    }

    private float CategoryLabelHeight() {
        if (!CategoryLabelsRotated()) {
            return CategoryLabelSize().Height;
        }
        return RotatedExtent(CategoryLabelSize());
    }

    private float ValueTickSpacing() {
        // Divides by the number of gaps, which is one less than the tick count, so 5 ticks over
        // 200 units are 50 apart.
        return aehw() / (aehj.szn().Length - 1);
    }

    private int ValueLabelInterval() {
        return MathHelper.afsi(ValueTickSpacing(), aehj.szi(), aehe);
    }

    private float CategoryTickSpacing() {
        return aehv() / (aehc.szn().Length - 1);
    }

    private int CategoryLabelInterval() {
        return MathHelper.afsi(CategoryTickSpacing(), aehc.szi(), aehe);
    }

    private float CategoryHalfSpacing() {
        // When szm() is true, points are shifted to the middle of a band. When it is false, they
        // sit on the ticks.
        if (!aehc.szm()) {
            return 0f;
        }
        return CategoryTickSpacing() / 2f;
    }

    private float ValueHalfSpacing() {
        if (!aehj.szm()) {
            return 0f;
        }
        return ValueTickSpacing() / 2f;
    }

    private SizeF CategoryLabelSize() {
        if (cachedCategoryLabelSize.IsEmpty) {
            cachedCategoryLabelSize = MeasureLargestLabel(aehc.szn(), aehc);
        }
        return cachedCategoryLabelSize;
    }

    private SizeF ValueLabelSize() {
        if (cachedValueLabelSize.IsEmpty) {
            cachedValueLabelSize = MeasureLargestLabel(aehj.szn(), aehj);
        }
        return cachedValueLabelSize;
    }

    public override PointF __n7a61b53701befdae0eeeffae() {
        return Transform(aehc.szs(), aehj.szs());
    }

    public override PointF __n4e07408562bedb8b60ce05c1(float first, float second) {
        // aehk decides which argument is horizontal. When it is false, the two arguments trade
        // places before mapping.
        float horizontal = aehk ? first : second;
        float vertical = aehk ? second : first;
        PointF point = Transform(horizontal, vertical);
        // Adds half a band to X. It subtracts from Y because smaller Y is higher in drawing space.
        return new PointF(point.X + CategoryHalfSpacing(), point.Y - ValueHalfSpacing());
    }

    private PointF Transform(float horizontal, float vertical) {
        horizontal -= aehc.szr();
        vertical -= aehj.szr();
        // For example, szr() 0, scale 4 and horizontal 10 give 40. When szw() is true, the result
        // is aehv() - 40, mirroring the axis.
        float x = aehc.szw() ? aehv() - horizontal * HorizontalScale() : horizontal * HorizontalScale();
        x += aehr;
        // By default Y is flipped, because larger values must sit higher, meaning at a smaller Y.
        // When szw() is true, Y is left unflipped.
        float y = aehj.szw() ? vertical * VerticalScale() : aehw() - vertical * VerticalScale();
        y += aehu;
        return new PointF(x, y);
    }

    protected override void __n4a44dc15364204a80fe80e90() {
        // Category gridlines span the value axis from szr() to szq() at the category position
        // szs(). Minor lines (syv) are drawn first, then major lines (syt).
        PointF start = Transform(aehc.szs(), aehj.szr());
        PointF end = Transform(aehc.szs(), aehj.szq());
        if (aehc.syv() != null) {
            DrawGridLines(aehc, start, end, true, false);
        }
        if (aehc.syt() != null) {
            DrawGridLines(aehc, start, end, true, true);
        }
    }

    protected override void __n4e07408562bedb8b60ce05c1() {
        PointF start = Transform(aehc.szr(), aehj.szs());
        PointF end = Transform(aehc.szq(), aehj.szs());
        if (aehj.syv() != null) {
            DrawGridLines(aehj, start, end, false, false);
        }
        if (aehj.syt() != null) {
            DrawGridLines(aehj, start, end, false, true);
        }
    }

    private void DrawGridLines(Axis axis, PointF start, PointF end, bool vertical, bool major) {
        // Major lines use the szn() ticks with the syt() format, and minor lines use the szo()
        // ticks with the syv() format.
        Tick[] ticks = major ? axis.szn() : axis.szo();
        AxisLabelSet lineFormat = major ? axis.syt() : axis.syv();
        for (int index = 0; index < ticks.Length; index++) {
            Tick tick = ticks[index];
            // The tick value is fed to both coordinates. Vertical lines keep only X and horizontal
            // lines keep only Y, so the other result is discarded.
            PointF position = Transform(tick.__n5feceb66ffc86f38d952786c(), tick.__n5feceb66ffc86f38d952786c());
            PointF from = vertical ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
            PointF to = vertical ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
            __nd4735e3a265e16eee03f5971(from, to, lineFormat, major);
        }
    }

    protected override void amjq() {
        PointF start = Transform(aehc.szr(), aehj.szs());
        PointF end = Transform(aehc.szq(), aehj.szs());
        __nd4735e3a265e16eee03f5971(start, end, aehc.sze());
        for (int index = 0; index < aehc.szn().Length; index++) {
            Tick tick = aehc.szn()[index];
            PointF tickPoint = Transform(tick.__n5feceb66ffc86f38d952786c(), aehj.szs());
            // Tick marks of length aehd point up when the axis is at the Top and down in every
            // other case.
            float tickEndY = aehc.syg() == AxisPosition.Top ? tickPoint.Y - aehd : tickPoint.Y + aehd;
            PointF tickEnd = new PointF(tickPoint.X, tickEndY);
            __nd4735e3a265e16eee03f5971(tickEnd, tickPoint, aehc.sze());
            // Only ticks whose index is a multiple of the label interval get a label, so crowded
            // labels are thinned.
            if (index % CategoryLabelInterval() == 0) {
                aehx(tick, false);
            }
        }
    }

    protected override void __n4fc82b26aecb47d2868c4efb() {
        PointF start = Transform(aehc.szs(), aehj.szr());
        PointF end = Transform(aehc.szs(), aehj.szq());
        __nd4735e3a265e16eee03f5971(start, end, aehj.sze());
        for (int index = 0; index < aehj.szn().Length; index++) {
            Tick tick = aehj.szn()[index];
            PointF tickPoint = Transform(aehc.szs(), tick.__n5feceb66ffc86f38d952786c());
            // Value tick marks of length aehl point left when the axis is at the Left and right in
            // every other case.
            float tickEndX = aehj.syg() == AxisPosition.Left ? tickPoint.X - aehl : tickPoint.X + aehl;
            PointF tickEnd = new PointF(tickEndX, tickPoint.Y);
            __nd4735e3a265e16eee03f5971(tickEnd, tickPoint, aehj.sze());
            if (index % ValueLabelInterval() == 0) {
                aehx(tick, true);
            }
        }
    }

    protected override void amjq(Tick tick, bool valueAxis) {
        float horizontal = valueAxis ? aehc.szt() : tick.__n5feceb66ffc86f38d952786c();
        float vertical = valueAxis ? tick.__n5feceb66ffc86f38d952786c() : aehj.szt();
        Axis axis = valueAxis ? aehj : aehc;
        PointF anchor = Transform(horizontal, vertical);
        // The anchor uses the other axis's szt() instead of szs(), so labels follow that position
        // rather than the axis line.
        TextElement text = tick.__n5feceb66ffc86f38d952786c(aehe.aeiw(), axis.szi(), axis.sze(), aehe);
        float y = anchor.Y;
        float x = anchor.X;
        if (valueAxis) {
            // Value labels are centred vertically on the shifted tick. They sit to the left,
            // spaced by aehg, when szu() is true, and to the right otherwise.
            y += -ValueHalfSpacing() - text.ajsd().Height / 2f;
            x += axis.szu() ? -(text.ajsd().Width + aehg) : aehg;
        } else {
            // Category labels go below the anchor when szu() is true, and fully above it
            // otherwise.
            y += axis.szu() ? aehf : -(text.ajsd().Height + aehf);
            if (CategoryLabelsRotated()) {
                x += axis.szu() ? CategoryHalfSpacing() - text.ajsd().Width : CategoryHalfSpacing();
            } else {
                x += CategoryHalfSpacing() - text.ajsd().Width / 2f;
            }
        }
        PointF position = new PointF(x, y);
        text.ajsc().__nd4735e3a265e16eee03f5971().ahuy(position.X, position.Y);
        ChartLabel label = new ChartLabel();
        label.iaz(text.ajsc());
        if (!valueAxis && CategoryLabelsRotated()) {
            // The rotation pivot is the label's top-right corner when szu() is true and its
            // bottom-left corner otherwise, so the tilted text hangs away from the axis.
            float pivotX = axis.szu() ? position.X + text.ajsd().Width : position.X;
            float pivotY = axis.szu() ? position.Y : position.Y + text.ajsd().Height;
            label.afle(new PointTransform());
            label.__nd4735e3a265e16eee03f5971().ahuy(-45f, new PointF(pivotX, pivotY));
        }
        aehe.aeip().iaz(label);
    }

    internal float amjq(int count, int gapPercent) {
        float spacing = aehk ? CategoryTickSpacing() : ValueTickSpacing();
        // Splits one tick spacing among count items plus the gap as a fraction of an item. For
        // example, spacing 60, count 2 and gap 50 give 60 / 2.5 = 24.
        return spacing / (count + gapPercent / 100f);
    }

    protected override void __n19581e27de7ced00ff1ce50b() {
        // The value pass runs first because it sets aehr and aeht and widens them for category
        // label overhang. The crossing adjustment then needs all four margins, and minimums are
        // applied last.
        MeasureValueAxisMargins();
        MeasureCategoryAxisMargins();
        AdjustMarginsForCrossing();
    }

    private void AdjustMarginsForCrossing() {
        if (aehc.szv()) {
            if (aehc.szu()) {
                // When the axes cross, the margin on the label side is rescaled by where the
                // crossing falls along the other axis.
                aehp = AdjustMargin(aehp, aehm.Height, ValueCrossingOffset(), aehj.szp(), aehi);
            } else {
                aehu = AdjustMargin(aehu, aehm.Height, ValueCrossingRemainder(), aehj.szp(), aehi);
            }
        }
        if (aehj.szv()) {
            if (aehj.szu()) {
                aehr = AdjustMargin(aehr, aehm.Width, CategoryCrossingOffset(), aehc.szp(), CategoryLabelOverhang(true));
            } else {
                aeht = AdjustMargin(aeht, aehm.Width, CategoryCrossingRemainder(), aehc.szp(), CategoryLabelOverhang(false));
            }
        }
        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins() {
        // Horizontal margins are floored at aehh and vertical margins at aehi.
        aehr = Math.Max(aehr, aehh);
        aeht = Math.Max(aeht, aehh);
        aehu = Math.Max(aehu, aehi);
        aehp = Math.Max(aehp, aehi);
    }

    private static float AdjustMargin(float margin, float length, float offset, float span, float fallback) {
        float marginRatio = margin / length;
        float spanRatio = offset / span;
        // Keeps the margin scaled by (1 - spanRatio) only when its share of length exceeds
        // offset/span. Otherwise it returns fallback. For example, with margin 30, length 300,
        // offset 5 and span 100, 0.1 > 0.05 gives 28.5. With offset 20, the fallback is returned.
        // A NaN ratio also takes the scaling branch.
        if (!(marginRatio <= spanRatio)) {
            return (1f - spanRatio) * margin;
        }
        return fallback;
    }

    private void MeasureCategoryAxisMargins() {
        // When syo() or syf() is true, category margins keep their earlier values.
        if (aehc.syo() || aehc.syf()) {
            return;
        }
        float labelMargin = CategoryLabelHeight() + aehf;
        aehu = aehc.szu() ? aehi : labelMargin;
        aehp = aehc.szu() ? labelMargin : aehi;
    }

    private void MeasureValueAxisMargins() {
        if (!aehj.syo() && !aehj.syf()) {
            float labelMargin = ValueLabelWidth() + aehg;
            aehr = aehj.szu() ? labelMargin : aehh;
            aeht = aehj.szu() ? aehh : labelMargin;
        }
        float leftOverhang = CategoryLabelOverhang(true);
        float rightOverhang = CategoryLabelOverhang(false);
        // Overhangs are recomputed after each widening in case the new margins change them. The
        // loop stops only once both margins cover them.
        while (aehr < leftOverhang || aeht < rightOverhang) {
            aehr = Math.Max(aehr, leftOverhang);
            aeht = Math.Max(aeht, rightOverhang);
            leftOverhang = CategoryLabelOverhang(true);
            rightOverhang = CategoryLabelOverhang(false);
        }
    }

    private float CategoryLabelOverhang(bool leftSide) {
        if (aehc.syo() || aehc.syf()) {
            return 0f;
        }
        // The left edge uses the first tick unless szw() mirrors the axis, in which case the last
        // tick is used.
        bool fromStart = leftSide ? !aehc.szw() : aehc.szw();
        SizeF labelSize = MeasureEdgeCategoryLabel(fromStart);
        if (!CategoryLabelsRotated()) {
            // When labels are centred in bands, they do not reach past the plot edge. Unrotated
            // tick-centred labels overhang by half their width.
            if (aehc.szm()) {
                return 0f;
            }
            return labelSize.Width / 2f;
        }
        float rotatedWidth = RotatedExtent(labelSize);
        // A rotated label leans toward one side only, the side matching szu(), so the other side
        // has no overhang.
        if (leftSide != aehc.szu()) {
            return 0f;
        }
        if (aehc.szm()) {
            return rotatedWidth - CategoryTickSpacing() / 2f;
        }
        return rotatedWidth;
    }

    private SizeF MeasureEdgeCategoryLabel(bool fromStart) {
        // Scans inward from the chosen end, past ticks whose uon() is 0, to find the label that is
        // actually at the edge.
        int index = fromStart ? 0 : aehc.szn().Length - 1;
        Tick tick = aehc.szn()[index];
        if (fromStart) {
            while (tick.uon() == 0 && index < aehc.szn().Length) {
                tick = aehc.szn()[index++];
            }
        } else {
            while (tick.uon() == 0 && index >= 0) {
                tick = aehc.szn()[index--];
            }
        }
        TextElement text = tick.__n5feceb66ffc86f38d952786c(aehe.aeiw(), aehc.szi(), aehc.sze(), aehe);
        return text.ajsd().Size;
    }

    private SizeF MeasureLargestLabel(Tick[] ticks, Axis axis) {
        // Width and height are maximised separately, so the result can combine two different
        // labels.
        float width = 0f;
        float height = 0f;
        for (int index = 0; index < ticks.Length; index++) {
            TextElement text = ticks[index].__n5feceb66ffc86f38d952786c(aehe.aeiw(), axis.szi(), axis.sze(), aehe);
            width = Math.Max(width, text.ajsd().Width);
            height = Math.Max(height, text.ajsd().Height);
        }
        return new SizeF(width, height);
    }

    private static float RotatedExtent(SizeF size) {
        // Each side projected at 45 degrees is side/√2. For example, a 60 by 14 label gives 42.43
        // + 9.90 = 52.33.
        float widthPart = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
        float heightPart = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
        return widthPart + heightPart;
    }
}
