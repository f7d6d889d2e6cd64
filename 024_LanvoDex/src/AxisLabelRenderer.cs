/*
 * Lays out and draws the axis lines, grid lines, tick marks and tick labels of a cartesian chart
 * plane pair, with adzu as the category plane and aeab as the value plane. ValueToPoint is the
 * single mapping from a (category, value) pair to a drawing point: each range is scaled to the
 * plot extent, flipped when szo() is set, and shifted by the aeaj and aeam margins. LayoutElements
 * sets those margins, so it has to run before anything that maps points. Label sizes are measured
 * lazily and cached in altw and altx. Category labels turn -45 degrees when the widest one does
 * not fit the room between shown labels.
 */
using System;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class AxisLabelRenderer : ChartElementRenderer
{
    internal AxisLabelRenderer(ChartPlane categoryPlane, ChartPlane valuePlane, ChartContext2 context, RectangleF bounds, bool option) : 
            base(categoryPlane, valuePlane, context, bounds)
    {
        // Empty marks both label-size caches as not yet measured, so the first size request
        // triggers MeasureLabels.
        altw = SizeF.Empty;
        altx = SizeF.Empty;
        aeaq(option);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Drawing units per data unit along the value axis. For example, a 200-unit extent over a
    /// range of 50 gives 4.
    /// </summary>
    private float GetValueScale()
    {
        return aeao() / aeab.szh();
    }

    private float GetCategoryScale()
    {
        return aean() / adzu.szh();
    }

    /// <summary>
    /// Distance from the crossing point szk() to the range end that is not its origin, which is
    /// szi() when the plane is flipped and szj() otherwise.
    /// </summary>
    private float GetValueCrossDistance()
    {
        if (aeab.szo())
        {
            return Math.Abs(aeab.szi() - aeab.szk());
        }
        return Math.Abs(aeab.szk() - aeab.szj());
    }

    private float GetValueRemainingRange()
    {
        return aeab.szh() - GetValueCrossDistance();
    }

    private float GetCategoryCrossDistance()
    {
        if (adzu.szo())
        {
            return Math.Abs(adzu.szi() - adzu.szk());
        }
        return Math.Abs(adzu.szk() - adzu.szj());
    }

    private float GetCategoryRemainingRange()
    {
        return adzu.szh() - GetCategoryCrossDistance();
    }

    /// <summary>
    /// Rotation is needed when the widest label does not fit the space between two shown labels.
    /// For example, width 60, spacing 25 and interval 2 gives 60 &gt; 50, so the labels rotate.
    /// </summary>
    private bool AreCategoryLabelsRotated()
    {
        return GetMaxCategoryLabelWidth() > GetCategorySpacing() * GetCategoryLabelInterval();
    }

    private float GetMaxValueLabelWidth()
    {
        return GetValueLabelSize().Width;
    }

    private float GetMaxCategoryLabelWidth()
    {
        return GetCategoryLabelSize().Width;
    }

    /// <summary>
    /// A rotated label takes the height of its 45 degree bounding extent rather than its plain text
    /// height.
    /// </summary>
    private float GetCategoryLabelHeight()
    {
        if (AreCategoryLabelsRotated())
        {
            return GetRotatedExtent(GetCategoryLabelSize());
        }
        return GetCategoryLabelSize().Height;
    }

    private float GetValueSpacing()
    {
        // Spacing between adjacent labels along the value extent. N labels span N-1 gaps, so 5
        // labels over 200 give 50. A single label counts as one gap.
        return aeao() / (float)Math.Max(aeab.szf().Length - 1, 1);
    }

    private int GetValueLabelInterval()
    {
        return IntervalCalculator.aflh(GetValueSpacing(), aeab.sza(), adzw);
    }

    private float GetCategorySpacing()
    {
        return aean() / (float)Math.Max(adzu.szf().Length - 1, 1);
    }

    private int GetCategoryLabelInterval()
    {
        return IntervalCalculator.aflh(GetCategorySpacing(), adzu.sza(), adzw);
    }

    /// <summary>
    /// A half-spacing shift when sze() is set, which puts points midway between ticks instead of on
    /// them.
    /// </summary>
    private float GetCategoryOffset()
    {
        if (!adzu.sze())
        {
            return 0f;
        }
        return GetCategorySpacing() / 2f;
    }

    private float GetValueOffset()
    {
        if (!aeab.sze())
        {
            return 0f;
        }
        return GetValueSpacing() / 2f;
    }

    /// <summary>
    /// A measured size of exactly zero by zero leaves the cache empty, so that case is measured
    /// again on every call.
    /// </summary>
    private SizeF GetCategoryLabelSize()
    {
        if (altw.IsEmpty)
        {
            altw = MeasureLabels(adzu.szf(), adzu);
        }
        return altw;
    }

    private SizeF GetValueLabelSize()
    {
        if (altx.IsEmpty)
        {
            altx = MeasureLabels(aeab.szf(), aeab);
        }
        return altx;
    }

    public override PointF GetOriginPoint()
    {
        return ValueToPoint(adzu.szk(), aeab.szk());
    }

    /// <summary>
    /// aeac decides which argument is the category coordinate. The result gets the same
    /// half-spacing offsets as the labels, moved right along X and up along Y.
    /// </summary>
    public override PointF __n4e07408562bedb8b60ce05c1(float first, float second)
    {
        float categoryValue = aeac ? first : second;
        float value = aeac ? second : first;
        PointF point = ValueToPoint(categoryValue, value);
        return new PointF(point.X + GetCategoryOffset(), point.Y - GetValueOffset());
    }

    /// <summary>
    /// Both coordinates are first made relative to the range start szj(). Y grows downward, so the
    /// value axis is inverted unless szo() is set, and the category axis is inverted only when
    /// szo() is set.
    /// </summary>
    private PointF ValueToPoint(float categoryValue, float value)
    {
        categoryValue -= adzu.szj();
        value -= aeab.szj();

        float x;
        if (adzu.szo())
        {
            x = aean() - categoryValue * GetCategoryScale();
        }
        else
        {
            x = categoryValue * GetCategoryScale();
        }
        x += aeaj;

        float y;
        if (aeab.szo())
        {
            y = value * GetValueScale();
        }
        else
        {
            y = aeao() - value * GetValueScale();
        }
        y += aeam;

        return new PointF(x, y);
    }

    /// <summary>
    /// Grid lines for the category plane run across the whole value range at the category crossing
    /// point. Minor lines (syn) are drawn before major lines (syl), so the major lines end up on
    /// top.
    /// </summary>
    protected override void DrawAxisLines()
    {
        PointF pointF = ValueToPoint(adzu.szk(), aeab.szj());
        PointF pointF2 = ValueToPoint(adzu.szk(), aeab.szi());
        if (adzu.syn() != null)
        {
            DrawGridLines(adzu, pointF, pointF2, true, false);
        }
        if (adzu.syl() != null)
        {
            DrawGridLines(adzu, pointF, pointF2, true, true);
        }
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        PointF pointF = ValueToPoint(adzu.szj(), aeab.szk());
        PointF pointF2 = ValueToPoint(adzu.szi(), aeab.szk());
        if (aeab.syn() != null)
        {
            DrawGridLines(aeab, pointF, pointF2, false, false);
        }
        if (aeab.syl() != null)
        {
            DrawGridLines(aeab, pointF, pointF2, false, true);
        }
    }

    /// <summary>
    /// Major lines use the szf() items and minor lines use szg(). Only one coordinate of each
    /// mapped point is used, X for vertical lines and Y for horizontal ones, so the line spans from
    /// start to end on the other axis.
    /// </summary>
    private void DrawGridLines(ChartPlane plane, PointF start, PointF end, bool vertical, bool major)
    {
        LabelItem2[] items = major ? plane.szf() : plane.szg();
        LabelStyle style = major ? plane.syl() : plane.syn();
        for (int i = 0; i < items.Length; i++)
        {
            LabelItem2 item = items[i];
            PointF pointF = ValueToPoint(item.__n5feceb66ffc86f38d952786c(), item.__n5feceb66ffc86f38d952786c());
            PointF lineStart = vertical ? new PointF(pointF.X, start.Y) : new PointF(start.X, pointF.Y);
            PointF lineEnd = vertical ? new PointF(pointF.X, end.Y) : new PointF(end.X, pointF.Y);
            __nd4735e3a265e16eee03f5971(lineStart, lineEnd, style, major);
        }
    }

    /// <summary>
    /// Draws the axis line along the value crossing, then one tick of length adzv per item,
    /// pointing up for a top axis and down otherwise. Only every GetCategoryLabelInterval()-th item
    /// gets a label, starting from index 0.
    /// </summary>
    protected override void DrawCategoryTicks()
    {
        PointF pointF = ValueToPoint(adzu.szj(), aeab.szk());
        PointF pointF2 = ValueToPoint(adzu.szi(), aeab.szk());
        __nd4735e3a265e16eee03f5971(pointF, pointF2, adzu.syw());
        for (int i = 0; i < adzu.szf().Length; i++)
        {
            LabelItem2 item = adzu.szf()[i];
            PointF tickPoint = ValueToPoint(item.__n5feceb66ffc86f38d952786c(), aeab.szk());
            float tickEnd;
            if (adzu.sxy() == AxisPosition.Top)
            {
                tickEnd = tickPoint.Y - adzv;
            }
            else
            {
                tickEnd = tickPoint.Y + adzv;
            }
            PointF tickStart = new PointF(tickPoint.X, tickEnd);
            __nd4735e3a265e16eee03f5971(tickStart, tickPoint, adzu.syw());
            if (i % GetCategoryLabelInterval() == 0)
            {
                aeap(item, false);
            }
        }
    }

    /// <summary>
    /// Mirror of the category ticks. Ticks of length aead point left for a left axis and right
    /// otherwise, and a label is drawn every GetValueLabelInterval()-th item.
    /// </summary>
    protected override void DrawValueTicks()
    {
        PointF pointF = ValueToPoint(adzu.szk(), aeab.szj());
        PointF pointF2 = ValueToPoint(adzu.szk(), aeab.szi());
        __nd4735e3a265e16eee03f5971(pointF, pointF2, aeab.syw());
        for (int i = 0; i < aeab.szf().Length; i++)
        {
            LabelItem2 item = aeab.szf()[i];
            PointF tickPoint = ValueToPoint(adzu.szk(), item.__n5feceb66ffc86f38d952786c());
            float tickEnd;
            if (aeab.sxy() == AxisPosition.Left)
            {
                tickEnd = tickPoint.X - aead;
            }
            else
            {
                tickEnd = tickPoint.X + aead;
            }
            PointF tickStart = new PointF(tickEnd, tickPoint.Y);
            __nd4735e3a265e16eee03f5971(tickStart, tickPoint, aeab.syw());
            if (i % GetValueLabelInterval() == 0)
            {
                aeap(item, true);
            }
        }
    }

    /// <summary>
    /// The label anchors at its own coordinate on its plane and at the other plane's szl()
    /// position.
    /// </summary>
    protected override void DrawLabelText(LabelItem2 label, bool isValueLabel)
    {
        float categoryValue = isValueLabel ? adzu.szl() : label.__n5feceb66ffc86f38d952786c();
        float value = isValueLabel ? label.__n5feceb66ffc86f38d952786c() : aeab.szl();
        ChartPlane plane = isValueLabel ? aeab : adzu;

        PointF anchor = ValueToPoint(categoryValue, value);
        TextLayout layout = label.__n5feceb66ffc86f38d952786c(adzw.aebo(), plane.sza(), plane.syw(), adzw);
        float top = anchor.Y;
        float left = anchor.X;

        // Value labels are centred vertically on the tick. They sit adzy to the right of it, or
        // end adzy to its left when szm() is set.
        if (isValueLabel)
        {
            top += -GetValueOffset() - layout.ajgg().Height / 2f;
            if (!plane.szm())
            {
                left += adzy;
            }
            else
            {
                left += -(layout.ajgg().Width + adzy);
            }
        }
        else
        {
            // Category labels sit above the anchor by their height plus the adzx gap, or adzx
            // below it when szm() is set. Unrotated labels are centred horizontally.
            if (!plane.szm())
            {
                top += -(layout.ajgg().Height + adzx);
            }
            else
            {
                top += adzx;
            }

            if (!AreCategoryLabelsRotated())
            {
                left += GetCategoryOffset() - layout.ajgg().Width / 2f;
            }
            else if (!plane.szm())
            {
                left += GetCategoryOffset();
            }
            else
            {
                left += GetCategoryOffset() - layout.ajgg().Width;
            }
        }

        PointF location = new PointF(left, top);
        layout.ajgf().__nd4735e3a265e16eee03f5971().ahkv(location.X, location.Y);
        LabelItem item = new LabelItem();
        item.ibj((ChartElement)layout.ajgf());

        if (!isValueLabel && AreCategoryLabelsRotated())
        {
            // The pivot is the corner next to the axis: bottom-left normally, top-right when szm()
            // is set. This keeps the -45 degree turn from crossing the axis line.
            float pivotX = plane.szm() ? location.X + layout.ajgg().Width : location.X;
            float pivotY = plane.szm() ? location.Y : location.Y + layout.ajgg().Height;
            item.afed(new LabelPlacement());
            item.__nd4735e3a265e16eee03f5971().ahkv(-45f, new PointF(pivotX, pivotY));
        }

        adzw.aebh().ibj((ChartElement)item);
    }

    /// <summary>
    /// Spacing divided by a count plus a percentage. For example, spacing 50 with whole 1 and
    /// percent 50 gives 50 / 1.5 = 33.3.
    /// </summary>
    internal float ComputeLabelScale(int whole, int percent)
    {
        float spacing = aeac ? GetCategorySpacing() : GetValueSpacing();
        return spacing / ((float)whole + (float)percent / 100f);
    }

    /// <summary>
    /// The order matters: both label margins must exist before FitMarginsToPlotArea compares them
    /// against the plot extent.
    /// </summary>
    protected override void LayoutElements()
    {
        LayoutValueLabelMargins();
        LayoutCategoryLabelMargins();
        FitMarginsToPlotArea();
    }

    /// <summary>
    /// Each plane whose szn() is set trims the margin on its label side to fit the plot area. The
    /// floors are applied last, so trimming can never push a margin below adzz or aeaa.
    /// </summary>
    private void FitMarginsToPlotArea()
    {
        if (adzu.szn())
        {
            if (adzu.szm())
            {
                aeah = ComputeMargin(aeah, aeae.Height, GetValueCrossDistance(), aeab.szh(), aeaa);
            }
            else
            {
                aeam = ComputeMargin(aeam, aeae.Height, GetValueRemainingRange(), aeab.szh(), aeaa);
            }
        }
        if (aeab.szn())
        {
            if (aeab.szm())
            {
                aeaj = ComputeMargin(aeaj, aeae.Width, GetCategoryCrossDistance(), adzu.szh(), GetLabelOverhang(true));
            }
            else
            {
                aeal = ComputeMargin(aeal, aeae.Width, GetCategoryRemainingRange(), adzu.szh(), GetLabelOverhang(false));
            }
        }
        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        aeaj = Math.Max(aeaj, adzz);
        aeal = Math.Max(aeal, adzz);
        aeam = Math.Max(aeam, aeaa);
        aeah = Math.Max(aeah, aeaa);
    }

    /// <summary>
    /// The fallback is kept when the margin's share of the extent is at most the range share.
    /// Otherwise the margin is reduced: margin 90 of 300 gives 0.3, and against 2 of 10, which is
    /// 0.2, it becomes 0.8 * 90 = 72.
    /// </summary>
    private static float ComputeMargin(float margin, float extent, float range, float totalRange, float fallback)
    {
        float num = margin / extent;
        float num2 = range / totalRange;
        if (!(num <= num2))
        {
            return (1f - num2) * margin;
        }
        return fallback;
    }

    /// <summary>
    /// A category plane flagged by syg() or sxx() leaves the top and bottom margins as they are.
    /// Otherwise the label band goes to the bottom, or to the top when szm() is set, and the
    /// opposite side gets aeaa.
    /// </summary>
    private void LayoutCategoryLabelMargins()
    {
        if (adzu.syg() || adzu.sxx())
        {
            return;
        }
        float labelHeight = GetCategoryLabelHeight() + adzx;
        aeam = adzu.szm() ? aeaa : labelHeight;
        aeah = adzu.szm() ? labelHeight : aeaa;
    }

    /// <summary>
    /// After the value label width is reserved, the side margins grow until each covers the
    /// overhang of the edge category label. The overhang is measured again on every pass, and the
    /// loop stops once neither margin is smaller than its overhang.
    /// </summary>
    private void LayoutValueLabelMargins()
    {
        if (!aeab.syg() && !aeab.sxx())
        {
            float labelWidth = GetMaxValueLabelWidth() + adzy;
            aeaj = aeab.szm() ? labelWidth : adzz;
            aeal = aeab.szm() ? adzz : labelWidth;
        }

        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);
        while (aeaj < leftOverhang || aeal < rightOverhang)
        {
            aeaj = Math.Max(aeaj, leftOverhang);
            aeal = Math.Max(aeal, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// atStart is XOR-ed with szo(), so a flipped axis reads its start overhang from the last
    /// label. A rotated label overhangs only on the side that matches szm(). With sze() set, half a
    /// spacing of that overhang is already inside the plot.
    /// </summary>
    private float GetLabelOverhang(bool atStart)
    {
        if (adzu.syg() || adzu.sxx())
        {
            return 0f;
        }

        bool fromFirst = atStart ? !adzu.szo() : adzu.szo();
        SizeF size = GetEdgeLabelSize(fromFirst);

        if (AreCategoryLabelsRotated())
        {
            float extent = GetRotatedExtent(size);
            if (atStart != adzu.szm())
            {
                return 0f;
            }
            if (adzu.sze())
            {
                return extent - GetCategorySpacing() / 2f;
            }
            return extent;
        }

        if (adzu.sze())
        {
            return 0f;
        }
        return size.Width / 2f;
    }

    /// <summary>
    /// Steps inward past labels whose unt() is zero, from the first or the last label, and measures
    /// the first one found.
    /// </summary>
    private SizeF GetEdgeLabelSize(bool fromFirst)
    {
        int index = fromFirst ? 0 : adzu.szf().Length - 1;
        LabelItem2 label = adzu.szf()[index];
        if (fromFirst)
        {
            while ((int)label.unt() == 0 && index < adzu.szf().Length)
            {
                label = adzu.szf()[index++];
            }
        }
        else
        {
            while ((int)label.unt() == 0 && index >= 0)
            {
                label = adzu.szf()[index--];
            }
        }
        TextLayout layout = label.__n5feceb66ffc86f38d952786c(adzw.aebo(), adzu.sza(), adzu.syw(), adzw);
        return layout.ajgg().Size;
    }

    /// <summary>
    /// The widest width and the tallest height are taken independently, so the result may be larger
    /// than any single label.
    /// </summary>
    private SizeF MeasureLabels(LabelItem2[] labels, ChartPlane plane)
    {
        float num = 0f;
        float num2 = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            TextLayout layout = labels[i].__n5feceb66ffc86f38d952786c(adzw.aebo(), plane.sza(), plane.syw(), adzw);
            num = Math.Max(num, layout.ajgg().Width);
            num2 = Math.Max(num2, layout.ajgg().Height);
        }
        return new SizeF(num, num2);
    }

    /// <summary>
    /// The extent of a box turned 45 degrees is (width + height) / sqrt 2. For example, 10 by 4
    /// gives 7.07 + 2.83 = 9.90.
    /// </summary>
    private static float GetRotatedExtent(SizeF size)
    {
        float num = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float num2 = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return num + num2;
    }
}
