/*
 * Lays out and draws a two-dimensional Cartesian chart plane, with kyl as the horizontal axis and
 * kys as the vertical one. ToPlotPoint is the single mapping from axis values to drawing
 * coordinates, and the grid lines, axis lines, tick marks and label anchors all go through it.
 * Label sizes are measured lazily and cached, and they decide whether horizontal labels are
 * rotated, which labels are skipped and how large the margins kyy, kza, kzb and kyx become. ᜂ()
 * sets those margins in a fixed order: vertical labels, then horizontal labels, then crossing
 * adjustments and clamping.
 */
using System;
using System.Drawing;
internal class spr᯦ : sprᵣ
{
    /// <summary>
    /// Widest width and tallest height over the horizontal-axis labels. SizeF.Empty means not yet
    /// measured, so labels that all measure 0 by 0 are measured again on every call.
    /// </summary>
    private SizeF horizontalLabelSize;
    private SizeF verticalLabelSize;
    internal spr᯦(sprḖ firstAxis, sprḖ secondAxis, sprᦏ owner, RectangleF bounds, bool option) : base(firstAxis, secondAxis, owner, bounds)
    {
        // Both caches start as Empty, which marks them unmeasured before ᜂ(option) runs.
        horizontalLabelSize = SizeF.Empty;
        verticalLabelSize = SizeF.Empty;
        ᜂ(option);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType __n956e6de7a9f35b6174829277()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }
    /// <summary>
    /// Drawing units per axis unit: the vertical extent ᜤ() divided by kys.hbm(). For example, 300
    /// / 6 gives 50.
    /// </summary>
    private float GetVerticalScale()
    {
        return ᜤ() / kys.hbm();
    }
    private float GetHorizontalScale()
    {
        return ᜢ() / kyl.hbm();
    }
    /// <summary>
    /// Distance in axis units from the starting end of kys to its crossing value ᜆ(). That end is
    /// hbn() when hbp() is set and ᜋ() otherwise, and Math.Abs keeps the result non-negative either
    /// way.
    /// </summary>
    private float GetVerticalCrossOffset()
    {
        float val;
        if (kys.hbp())
        {
            val = kys.hbn() - kys.ᜆ();
        }
        else
        {
            val = kys.ᜆ() - kys.ᜋ();
        }
        return Math.Abs(val);
    }
    /// <summary>
    /// The rest of the axis range beyond the crossing point; the offset and this remainder always
    /// sum to kys.hbm().
    /// </summary>
    private float GetVerticalCrossRemainder()
    {
        return kys.hbm() - GetVerticalCrossOffset();
    }
    private float GetHorizontalCrossOffset()
    {
        float val;
        if (kyl.hbp())
        {
            val = kyl.hbn() - kyl.ᜆ();
        }
        else
        {
            val = kyl.ᜆ() - kyl.ᜋ();
        }
        return Math.Abs(val);
    }
    private float GetHorizontalCrossRemainder()
    {
        return kyl.hbm() - GetHorizontalCrossOffset();
    }
    /// <summary>
    /// Rotation happens when the widest label exceeds the space between drawn labels. With a width
    /// of 80, a step of 50 and an interval of 1, 80 &gt; 50, so labels are rotated. With an
    /// interval of 2, 80 &lt; 100, so they are not.
    /// </summary>
    private bool IsHorizontalLabelRotated()
    {
        return GetHorizontalLabelWidth() > GetHorizontalLabelStep() * GetHorizontalLabelInterval();
    }
    private float GetVerticalLabelWidth()
    {
        return GetVerticalLabelSize().Width;
    }
    private float GetHorizontalLabelWidth()
    {
        return GetHorizontalLabelSize().Width;
    }
    /// <summary>
    /// A rotated label takes its 45-degree projected extent instead of its plain height.
    /// </summary>
    private float GetHorizontalLabelExtent()
    {
        if (IsHorizontalLabelRotated())
        {
            return GetRotatedExtent(GetHorizontalLabelSize());
        }
        return GetHorizontalLabelSize().Height;
    }
    /// <summary>
    /// Spacing between adjacent labels. For example, 300 / (7 - 1) = 50.
    /// </summary>
    private float GetVerticalLabelStep()
    {
        return ᜤ() / (kys.hbl().Length - 1);
    }
    /// <summary>
    /// Labels are drawn only at indices divisible by this interval from sprᤤ.ᜀ.
    /// </summary>
    private int GetVerticalLabelInterval()
    {
        return sprᤤ.ᜀ(GetVerticalLabelStep(), kys.hbj(), kyn);
    }
    private float GetHorizontalLabelStep()
    {
        return ᜢ() / (kyl.hbl().Length - 1);
    }
    private int GetHorizontalLabelInterval()
    {
        return sprᤤ.ᜀ(GetHorizontalLabelStep(), kyl.hbj(), kyn);
    }
    /// <summary>
    /// When kyl.ᜪ() is set, points and labels move by half a step so they sit between ticks rather
    /// than on them.
    /// </summary>
    private float GetHorizontalHalfStep()
    {
        if (kyl.ᜪ())
        {
            return GetHorizontalLabelStep() / 2f;
        }
        return 0f;
    }
    private float GetVerticalHalfStep()
    {
        if (kys.ᜪ())
        {
            return GetVerticalLabelStep() / 2f;
        }
        return 0f;
    }
    private SizeF GetHorizontalLabelSize()
    {
        if (horizontalLabelSize.IsEmpty)
        {
            horizontalLabelSize = MeasureLabels(kyl.hbl(), kyl);
        }
        return horizontalLabelSize;
    }
    private SizeF GetVerticalLabelSize()
    {
        if (verticalLabelSize.IsEmpty)
        {
            verticalLabelSize = MeasureLabels(kys.hbl(), kys);
        }
        return verticalLabelSize;
    }
    /// <summary>
    /// The point where the two axes cross, found by mapping both crossing values.
    /// </summary>
    public override PointF __n7e6de8310002e8a3b1672ab1()
    {
        return ToPlotPoint(kyl.ᜆ(), kys.ᜆ());
    }
    /// <summary>
    /// kyt decides which argument is the horizontal value. The half-step shifts are then added to X
    /// and subtracted from Y, because Y grows downward.
    /// </summary>
    public override PointF ᜇ(float first, float second)
    {
        float horizontal;
        if (kyt)
        {
            horizontal = first;
        }
        else
        {
            horizontal = second;
        }
        float vertical;
        if (kyt)
        {
            vertical = second;
        }
        else
        {
            vertical = first;
        }
        PointF pointF = ToPlotPoint(horizontal, vertical);
        return new PointF(pointF.X + GetHorizontalHalfStep(), pointF.Y - GetVerticalHalfStep());
    }
    /// <summary>
    /// Subtracts each axis minimum, scales, and mirrors when needed. Example: with kyl.ᜋ() = 0, a
    /// scale of 20, ᜢ() = 200 and kyy = 30, a value of 4 gives 80 + 30 = 110. If kyl.hbp() is set,
    /// it gives 200 - 80 + 30 = 150. Y is flipped from ᜤ() unless kys.hbp() is set, because screen
    /// Y grows downward.
    /// </summary>
    private PointF ToPlotPoint(float horizontal, float vertical)
    {
        horizontal -= kyl.ᜋ();
        vertical -= kys.ᜋ();
        float x;
        if (kyl.hbp())
        {
            x = ᜢ() - horizontal * GetHorizontalScale();
        }
        else
        {
            x = horizontal * GetHorizontalScale();
        }
        x += kyy;
        float y;
        if (kys.hbp())
        {
            y = vertical * GetVerticalScale();
        }
        else
        {
            y = ᜤ() - vertical * GetVerticalScale();
        }
        y += kzb;
        return new PointF(x, y);
    }
    /// <summary>
    /// Vertical grid lines at kyl's label positions, spanning the full kys range. Minor lines are
    /// issued before major ones.
    /// </summary>
    protected override void ᜃ()
    {
        PointF start = ToPlotPoint(kyl.ᜆ(), kys.ᜋ());
        PointF end = ToPlotPoint(kyl.ᜆ(), kys.hbn());
        if (kyl.ᜩ() != null)
        {
            DrawGridLines(kyl, start, end, true, false);
        }
        if (kyl.hbe() != null)
        {
            DrawGridLines(kyl, start, end, true, true);
        }
    }
    protected override void ᜁ()
    {
        PointF start = ToPlotPoint(kyl.ᜋ(), kys.ᜆ());
        PointF end = ToPlotPoint(kyl.hbn(), kys.ᜆ());
        if (kys.ᜩ() != null)
        {
            DrawGridLines(kys, start, end, false, false);
        }
        if (kys.hbe() != null)
        {
            DrawGridLines(kys, start, end, false, true);
        }
    }
    /// <summary>
    /// Takes only X (for vertical lines) or only Y (for horizontal lines) from each mapped label.
    /// The other coordinate comes from start and end, so passing the label value twice is harmless.
    /// </summary>
    private void DrawGridLines(sprḖ axis, PointF start, PointF end, bool vertical, bool major)
    {
        pg[] labels;
        if (major)
        {
            labels = axis.hbl();
        }
        else
        {
            labels = axis.ᜥ();
        }
        rm format;
        if (major)
        {
            format = axis.hbe();
        }
        else
        {
            format = axis.ᜩ();
        }
        for (int i = 0; i < labels.Length; i++)
        {
            pg label = labels[i];
            PointF point = ToPlotPoint(label.ᜀ(), label.ᜀ());
            PointF lineStart;
            if (vertical)
            {
                lineStart = new PointF(point.X, start.Y);
            }
            else
            {
                lineStart = new PointF(start.X, point.Y);
            }
            PointF lineEnd;
            if (vertical)
            {
                lineEnd = new PointF(point.X, end.Y);
            }
            else
            {
                lineEnd = new PointF(end.X, point.Y);
            }
            this.ᜀ(lineStart, lineEnd, format, major);
        }
    }
    /// <summary>
    /// Draws the horizontal axis line at kys's crossing value. Each tick has length kym and points
    /// up when the axis position is Top and down otherwise.
    /// </summary>
    protected override void ᜀ()
    {
        PointF start = ToPlotPoint(kyl.ᜋ(), kys.ᜆ());
        PointF end = ToPlotPoint(kyl.hbn(), kys.ᜆ());
        this.ᜀ(start, end, kyl.ᜊ());
        for (int i = 0; i < kyl.hbl().Length; i++)
        {
            pg label = kyl.hbl()[i];
            PointF tickEnd = ToPlotPoint(label.ᜀ(), kys.ᜆ());
            float tickY;
            if (kyl.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
            {
                tickY = tickEnd.Y - kym;
            }
            else
            {
                tickY = tickEnd.Y + kym;
            }
            PointF tickStart = new PointF(tickEnd.X, tickY);
            this.ᜀ(tickStart, tickEnd, kyl.ᜊ());
            // Every label gets a tick, but only every interval-th label gets text.
            if (i % GetHorizontalLabelInterval() == 0)
            {
                ᜁ(label, false);
            }
        }
    }
    /// <summary>
    /// Vertical axis line at kyl's crossing value, with ticks of length kyu that extend left for
    /// AxisPosition.Left and right otherwise.
    /// </summary>
    protected override void ᜄ()
    {
        PointF start = ToPlotPoint(kyl.ᜆ(), kys.ᜋ());
        PointF end = ToPlotPoint(kyl.ᜆ(), kys.hbn());
        this.ᜀ(start, end, kys.ᜊ());
        for (int i = 0; i < kys.hbl().Length; i++)
        {
            pg label = kys.hbl()[i];
            PointF tickEnd = ToPlotPoint(kyl.ᜆ(), label.ᜀ());
            float tickX;
            if (kys.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
            {
                tickX = tickEnd.X - kyu;
            }
            else
            {
                tickX = tickEnd.X + kyu;
            }
            PointF tickStart = new PointF(tickX, tickEnd.Y);
            this.ᜀ(tickStart, tickEnd, kys.ᜊ());
            if (i % GetVerticalLabelInterval() == 0)
            {
                ᜁ(label, true);
            }
        }
    }
    /// <summary>
    /// Positions one label's text, anchored at its value on its own axis and at the other axis's
    /// ᜐ() value.
    /// </summary>
    protected override void ᜀ(pg label, bool isVertical)
    {
        float horizontal;
        if (isVertical)
        {
            horizontal = kyl.ᜐ();
        }
        else
        {
            horizontal = label.ᜀ();
        }
        float vertical;
        if (isVertical)
        {
            vertical = label.ᜀ();
        }
        else
        {
            vertical = kys.ᜐ();
        }
        sprḖ axis;
        if (isVertical)
        {
            axis = kys;
        }
        else
        {
            axis = kyl;
        }
        PointF anchor = ToPlotPoint(horizontal, vertical);
        sprᶵ text = label.ᜀ(kyn.ᜆ(), axis.hbj(), axis.ᜊ(), kyn);
        float y = anchor.Y;
        float x = anchor.X;
        if (isVertical)
        {
            // Vertical labels are centred on their value minus the half step. They go left of the
            // anchor by their width plus kyp when ᜮ() is set, and right by kyp otherwise.
            y += -GetVerticalHalfStep() - text.ᜁ().Height / 2f;
            if (axis.ᜮ())
            {
                x += -(text.ᜁ().Width + kyp);
            }
            else
            {
                x += kyp;
            }
        }
        else
        {
            // Horizontal labels go kyo below the anchor when ᜮ() is set, and above it by their
            // height plus kyo otherwise. This matches the margin that ApplyHorizontalLabelMargins
            // reserves.
            if (axis.ᜮ())
            {
                y += kyo;
            }
            else
            {
                y += -(text.ᜁ().Height + kyo);
            }
            // Unrotated labels are centred. Rotated labels are right-aligned when ᜮ() is set and
            // left-aligned otherwise, so the rotation pivot lands at the anchor.
            if (!IsHorizontalLabelRotated())
            {
                x += GetHorizontalHalfStep() - text.ᜁ().Width / 2f;
            }
            else if (axis.ᜮ())
            {
                x += GetHorizontalHalfStep() - text.ᜁ().Width;
            }
            else
            {
                x += GetHorizontalHalfStep();
            }
        }
        PointF position = new PointF(x, y);
        text.ᜀ().ᜀ().ᜀ(position.X, position.Y);
        sprᯬ shape = new sprᯬ();
        shape.ᜁ((cj)text.ᜀ());
        if (!isVertical && IsHorizontalLabelRotated())
        {
            // The pivot is the label corner nearest the axis. Rotating by -45 degrees around it
            // keeps that corner next to its tick.
            float pivotX;
            if (axis.ᜮ())
            {
                pivotX = position.X + text.ᜁ().Width;
            }
            else
            {
                pivotX = position.X;
            }
            float pivotY;
            if (!axis.ᜮ())
            {
                pivotY = position.Y + text.ᜁ().Height;
            }
            else
            {
                pivotY = position.Y;
            }
            shape.ᜀ(new sprἝ());
            shape.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
        }
        kyn.ᜄ().ᜁ((cj)shape);
    }
    /// <summary>
    /// Divides the current label step by count plus percent as a fraction. For example, 50 / (3 +
    /// 150 / 100f) = 50 / 4.5 ≈ 11.1. kyt chooses the horizontal step over the vertical one.
    /// </summary>
    internal float ᜀ(int count, int percent)
    {
        float step;
        if (kyt)
        {
            step = GetHorizontalLabelStep();
        }
        else
        {
            step = GetVerticalLabelStep();
        }
        return step / (count + percent / 100f);
    }
    /// <summary>
    /// The order matters here. Crossing adjustment scales margins that the two label passes set
    /// first, and the overhang loop in the vertical pass reads horizontal label sizes.
    /// </summary>
    protected override void ᜂ()
    {
        ApplyVerticalLabelMargins();
        ApplyHorizontalLabelMargins();
        AdjustMarginsForCrossing();
    }
    /// <summary>
    /// When an axis crosses inside the plot, only the share of a margin that lies outside the
    /// crossing point is kept.
    /// </summary>
    private void AdjustMarginsForCrossing()
    {
        if (kyl.hbo())
        {
            if (kyl.ᜮ())
            {
                kyx = ScaleMargin(kyx, kyv.Height, GetVerticalCrossOffset(), kys.hbm(), kyr);
            }
            else
            {
                kzb = ScaleMargin(kzb, kyv.Height, GetVerticalCrossRemainder(), kys.hbm(), kyr);
            }
        }
        if (kys.hbo())
        {
            if (kys.ᜮ())
            {
                kyy = ScaleMargin(kyy, kyv.Width, GetHorizontalCrossOffset(), kyl.hbm(), GetLabelOverhang(true));
            }
            else
            {
                kza = ScaleMargin(kza, kyv.Width, GetHorizontalCrossRemainder(), kyl.hbm(), GetLabelOverhang(false));
            }
        }
        ClampMargins();
    }
    /// <summary>
    /// Lower bounds: kyq for kyy and kza, and kyr for kzb and kyx.
    /// </summary>
    private void ClampMargins()
    {
        kyy = Math.Max(kyy, kyq);
        kza = Math.Max(kza, kyq);
        kzb = Math.Max(kzb, kyr);
        kyx = Math.Max(kyx, kyr);
    }
    /// <summary>
    /// If the margin's share of the size exceeds part / whole, the margin shrinks to (1 - share) ×
    /// margin. Otherwise fallback is used. Example: margin 40, size 400 (ratio 0.1), part 0.5 of 10
    /// (share 0.05) returns 38. The same margin with part 2 returns fallback. A NaN ratio fails the
    /// &lt;= test and also shrinks.
    /// </summary>
    private static float ScaleMargin(float margin, float size, float part, float whole, float fallback)
    {
        float ratio = margin / size;
        float share = part / whole;
        // The negated comparison also sends NaN ratios, such as 0 / 0, to the shrink branch.
        if (!(ratio <= share))
        {
            return (1f - share) * margin;
        }
        return fallback;
    }
    /// <summary>
    /// Skipped when kyl.hbc() or kyl.ᜄ() is set. Otherwise the label extent plus kyo goes to kyx
    /// (below the plot) when ᜮ() is set, or to kzb (above it) otherwise, and the other side gets
    /// kyr.
    /// </summary>
    private void ApplyHorizontalLabelMargins()
    {
        if (!kyl.hbc() && !kyl.ᜄ())
        {
            float num = GetHorizontalLabelExtent() + kyo;
            if (kyl.ᜮ())
            {
                kzb = kyr;
            }
            else
            {
                kzb = num;
            }
            if (kyl.ᜮ())
            {
                kyx = num;
            }
            else
            {
                kyx = kyr;
            }
        }
    }
    /// <summary>
    /// The widest vertical label plus kyp becomes kyy (left) when ᜮ() is set, or kza (right)
    /// otherwise, and the other side gets kyq.
    /// </summary>
    private void ApplyVerticalLabelMargins()
    {
        if (!kys.hbc() && !kys.ᜄ())
        {
            float num = GetVerticalLabelWidth() + kyp;
            if (kys.ᜮ())
            {
                kyy = num;
            }
            else
            {
                kyy = kyq;
            }
            if (kys.ᜮ())
            {
                kza = kyq;
            }
            else
            {
                kza = num;
            }
        }
        float num2 = GetLabelOverhang(true);
        float num3 = GetLabelOverhang(false);
        // Edge horizontal labels may stick out past the plot sides, so kyy and kza are raised to
        // cover them. The overhangs are then measured again from the label step, and the loop ends
        // once both margins already cover them.
        while (kyy < num2 || kza < num3)
        {
            kyy = Math.Max(kyy, num2);
            kza = Math.Max(kza, num3);
            num2 = GetLabelOverhang(true);
            num3 = GetLabelOverhang(false);
        }
    }
    /// <summary>
    /// The part of the first or last horizontal label that extends beyond the plot edge. fromStart
    /// picks the label at that screen side, allowing for a reversed axis.
    /// </summary>
    private float GetLabelOverhang(bool leading)
    {
        if (kyl.hbc() || kyl.ᜄ())
        {
            return 0f;
        }
        bool fromStart;
        if (leading)
        {
            fromStart = !kyl.hbp();
        }
        else
        {
            fromStart = kyl.hbp();
        }
        SizeF sizeF = GetEdgeLabelSize(fromStart);
        if (IsHorizontalLabelRotated())
        {
            float result = GetRotatedExtent(sizeF);
            // Rotated labels lean only toward the side that ᜮ() selects, so the other side has no
            // overhang. With ᜪ() set, half a step of the overhang already falls inside the plot.
            if (kyl.ᜮ() != leading)
            {
                return 0f;
            }
            if (kyl.ᜪ())
            {
                return result - GetHorizontalLabelStep() / 2f;
            }
            return result;
        }
        // Centred labels between ticks stay inside. Otherwise half the label sticks out; for
        // example, a width of 60 gives 30.
        if (kyl.ᜪ())
        {
            return 0f;
        }
        return sizeF.Width / 2f;
    }
    /// <summary>
    /// Walks inward from the chosen end past labels whose ᜈ() is 0, then measures the label it
    /// stops on.
    /// </summary>
    private SizeF GetEdgeLabelSize(bool fromStart)
    {
        int index;
        if (fromStart)
        {
            index = 0;
        }
        else
        {
            index = kyl.hbl().Length - 1;
        }
        pg label = kyl.hbl()[index];
        if (fromStart)
        {
            while (label.ᜈ() == 0 && index < kyl.hbl().Length)
            {
                label = kyl.hbl()[index++];
            }
        }
        else
        {
            while (label.ᜈ() == 0 && index >= 0)
            {
                label = kyl.hbl()[index--];
            }
        }
        sprᶵ text = label.ᜀ(kyn.ᜆ(), kyl.hbj(), kyl.ᜊ(), kyn);
        RectangleF rectangleF = text.ᜁ();
        return rectangleF.Size;
    }
    /// <summary>
    /// Width and height maxima are tracked separately, so they can come from different labels.
    /// </summary>
    private SizeF MeasureLabels(pg[] labels, sprḖ axis)
    {
        float num = 0f;
        float num2 = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            sprᶵ text = labels[i].ᜀ(kyn.ᜆ(), axis.hbj(), axis.ᜊ(), kyn);
            num = Math.Max(num, text.ᜁ().Width);
            num2 = Math.Max(num2, text.ᜁ().Height);
        }
        return new SizeF(num, num2);
    }
    /// <summary>
    /// Bounding extent of a box turned 45 degrees: (w + h) / √2. For example, 40 by 10 gives 28.28
    /// + 7.07 ≈ 35.36.
    /// </summary>
    private static float GetRotatedExtent(SizeF size)
    {
        float num = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
        float num2 = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
        return num + num2;
    }
}
