/*
 * Maps data values on two axes to drawing coordinates on a Cartesian plane, and draws that plane's
 * axis lines, ticks, grid lines and tick labels. ToPlanePoint does the core conversion: it
 * subtracts each axis's tbl() value, scales by extent over tbj(), mirrors by tbq(), then adds aejp
 * horizontally and aejs vertically. Every drawing position therefore depends on the margins that
 * LayoutElements computes in three ordered passes. Label sizes are measured once and cached in
 * amlg and amlh.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlaneRenderer : ChartRendererBase
{
    internal CartesianPlaneRenderer(
        ChartAxis firstAxis,
        ChartAxis secondAxis,
        ChartContext context,
        RectangleF layoutRectangle,
        bool flag)
        : base(firstAxis, secondAxis, context, layoutRectangle)
    {
        // Both caches start as SizeF.Empty, the "not yet measured" marker that HorizontalLabelSize
        // and VerticalLabelSize test for, before flag is passed on to aejw.
        amlg = SizeF.Empty;
        amlh = SizeF.Empty;

        aejw(flag);
    }

    public override DmlChartPlaneType GetPlaneType
    {
        get
        {
            return DmlChartPlaneType.Cartesian;
        }
    }

    /// <summary>
    /// Drawing units per data unit vertically; for example, aeju() of 300 over aejh.tbj() of 60
    /// gives 5 per unit.
    /// </summary>
    private float VerticalScale
    {
        get
        {
            return aeju() / aejh.tbj();
        }
    }

    private float HorizontalScale
    {
        get
        {
            return aejt() / aeja.tbj();
        }
    }

    /// <summary>
    /// Absolute distance from aejh.tbm() to the end chosen by tbq(): to tbl() normally, to tbk()
    /// when tbq() is true. With tbl 0, tbk 100 and tbm 30, this gives 30, or 70 when tbq() is true.
    /// </summary>
    private float VerticalCrossDistance
    {
        get
        {
            float distance;
            if (!aejh.tbq())
            {
                distance = aejh.tbm() - aejh.tbl();
            }
            else
            {
                distance = aejh.tbk() - aejh.tbm();
            }
            return Math.Abs(distance);
        }
    }

    /// <summary>
    /// What remains of tbj() beyond the crossing distance, used for the opposite margin in
    /// AdjustMarginsForCrossing.
    /// </summary>
    private float VerticalCrossRemainder
    {
        get
        {
            return aejh.tbj() - VerticalCrossDistance;
        }
    }

    private float HorizontalCrossDistance
    {
        get
        {
            float distance;
            if (!aeja.tbq())
            {
                distance = aeja.tbm() - aeja.tbl();
            }
            else
            {
                distance = aeja.tbk() - aeja.tbm();
            }
            return Math.Abs(distance);
        }
    }

    private float HorizontalCrossRemainder
    {
        get
        {
            return aeja.tbj() - HorizontalCrossDistance;
        }
    }

    /// <summary>
    /// Labels turn when the widest label is wider than the room between drawn labels. For example,
    /// a width of 50 against spacing 20 times interval 2 (40) rotates them.
    /// </summary>
    private bool RotateHorizontalLabels
    {
        get
        {
            return HorizontalLabelWidth > HorizontalTickSpacing * HorizontalLabelInterval;
        }
    }

    private float VerticalLabelWidth
    {
        get
        {
            return VerticalLabelSize.Width;
        }
    }

    private float HorizontalLabelWidth
    {
        get
        {
            return HorizontalLabelSize.Width;
        }
    }

    /// <summary>
    /// Rotated labels need the vertical extent of the 45-degree box rather than their own height.
    /// </summary>
    private float HorizontalLabelHeight
    {
        get
        {
            if (!RotateHorizontalLabels)
            {
                return HorizontalLabelSize.Height;
            }
            return GetRotatedExtent(HorizontalLabelSize);
        }
    }

    private float VerticalTickSpacing
    {
        get
        {
            // Spacing between adjacent ticks is extent over the number of gaps; Math.Max keeps one
            // tick or none from dividing by zero. Five ticks over 200 gives 50.
            return aeju() / Math.Max(aejh.tbh().Length - 1, 1);
        }
    }

    private int VerticalLabelInterval
    {
        get
        {
            // DrawVerticalAxis labels only ticks whose index is a multiple of this interval.
            return ChartMath.afuf(VerticalTickSpacing, aejh.tbc(), aejc);
        }
    }

    private float HorizontalTickSpacing
    {
        get
        {
            return aejt() / Math.Max(aeja.tbh().Length - 1, 1);
        }
    }

    private int HorizontalLabelInterval
    {
        get
        {
            return ChartMath.afuf(HorizontalTickSpacing, aeja.tbc(), aejc);
        }
    }

    private float HorizontalLabelOffset
    {
        get
        {
            // When aeja.tbg() is true, mapped points and labels move half a tick spacing so they
            // sit mid-gap instead of on the tick.
            if (!aeja.tbg())
            {
                return 0f;
            }
            return HorizontalTickSpacing / 2f;
        }
    }

    private float VerticalLabelOffset
    {
        get
        {
            if (!aejh.tbg())
            {
                return 0f;
            }
            return VerticalTickSpacing / 2f;
        }
    }

    private SizeF HorizontalLabelSize
    {
        get
        {
            // Measured on first use; a result with zero width and height stays empty and is
            // measured again on the next read.
            if (amlg.IsEmpty)
            {
                amlg = MeasureLabels(aeja.tbh(), aeja);
            }
            return amlg;
        }
    }

    private SizeF VerticalLabelSize
    {
        get
        {
            if (amlh.IsEmpty)
            {
                amlh = MeasureLabels(aejh.tbh(), aejh);
            }
            return amlh;
        }
    }

    public override PointF GetOrigin()
    {
        // The point where the axes cross, each axis taken at its tbm() value.
        return ToPlanePoint(aeja.tbm(), aejh.tbm());
    }

    public override PointF __n4e07408562bedb8b60ce05c1(float x, float y)
    {
        // When aeji is false, the two inputs swap before mapping; the result is then shifted right
        // and up (smaller y) by the label offsets.
        float planeX = aeji ? x : y;
        float planeY = aeji ? y : x;

        PointF point = ToPlanePoint(planeX, planeY);

        return new PointF(point.X + HorizontalLabelOffset,
                          point.Y - VerticalLabelOffset);
    }

    private PointF ToPlanePoint(float x, float y)
    {
        // Values are made relative to each axis's tbl() before scaling. Horizontally, the far end
        // is used only when tbq() is true; vertically, the unreversed case subtracts from aeju()
        // so larger values rise. Example: tbl 0, scale 5, x 10 and aejp 40 gives 90.
        x -= aeja.tbl();
        y -= aejh.tbl();

        float xResult;
        if (aeja.tbq())
        {
            xResult = aejt() - x * HorizontalScale;
        }
        else
        {
            xResult = x * HorizontalScale;
        }
        // Margins are added after mirroring, so they are never scaled or reversed.
        xResult += aejp;

        float yResult;
        if (aejh.tbq())
        {
            yResult = y * VerticalScale;
        }
        else
        {
            yResult = aeju() - y * VerticalScale;
        }
        yResult += aejs;

        return new PointF(xResult, yResult);
    }

    protected override void DrawHorizontalGridLines()
    {
        // These lines run vertically across the vertical range tbl() to tbk(); only the Y values
        // of these endpoints are used.
        PointF pointFrom = ToPlanePoint(aeja.tbm(), aejh.tbl());
        PointF pointTo = ToPlanePoint(aeja.tbm(), aejh.tbk());

        // The tap() format drives the pass with major false and the tan() format the pass with
        // major true; a null format skips its pass.
        if (aeja.tap() != null)
        {
            DrawGridLines(aeja, pointFrom, pointTo, true, false);
        }

        if (aeja.tan() != null)
        {
            DrawGridLines(aeja, pointFrom, pointTo, true, true);
        }
    }

    protected override void __n4e07408562bedb8b60ce05c1()
    {
        PointF pointFrom = ToPlanePoint(aeja.tbl(), aejh.tbm());
        PointF pointTo = ToPlanePoint(aeja.tbk(), aejh.tbm());

        if (aejh.tap() != null)
        {
            DrawGridLines(aejh, pointFrom, pointTo, false, false);
        }

        if (aejh.tan() != null)
        {
            DrawGridLines(aejh, pointFrom, pointTo, false, true);
        }
    }

    private void DrawGridLines(ChartAxis axis, PointF pointFrom, PointF pointTo, bool horizontal, bool major)
    {
        // major selects the tbh() points with the tan() format; otherwise the tbi() points with
        // the tap() format are used.
        DataPoint2[] points = major ? axis.tbh() : axis.tbi();
        DataLabel lineFormat = major ? axis.tan() : axis.tap();

        for (int i = 0; i < points.Length; i++)
        {
            DataPoint2 point = points[i];
            PointF position = ToPlanePoint(point.__n5feceb66ffc86f38d952786c(),
                                           point.__n5feceb66ffc86f38d952786c());

            // Each point is mapped using its value on both coordinates; horizontal decides which
            // mapped coordinate is kept, and the other comes from the span endpoints.
            PointF lineStart = horizontal
                ? new PointF(position.X, pointFrom.Y)
                : new PointF(pointFrom.X, position.Y);

            PointF lineEnd = horizontal
                ? new PointF(position.X, pointTo.Y)
                : new PointF(pointTo.X, position.Y);

            __nd4735e3a265e16eee03f5971(lineStart, lineEnd, lineFormat, major);
        }
    }

    protected override void DrawHorizontalAxis()
    {
        // The axis line lies at the vertical axis's tbm() crossing.
        PointF pointFrom = ToPlanePoint(aeja.tbl(), aejh.tbm());
        PointF pointTo = ToPlanePoint(aeja.tbk(), aejh.tbm());

        __nd4735e3a265e16eee03f5971(pointFrom, pointTo, aeja.tay());

        for (int i = 0; i < aeja.tbh().Length; i++)
        {
            DataPoint2 point = aeja.tbh()[i];
            PointF tickBase = ToPlanePoint(point.__n5feceb66ffc86f38d952786c(), aejh.tbm());

            float tickY;
            // Ticks of length aejb point up when szz() is Top and down otherwise.
            if (aeja.szz() == AxisPosition.Top)
            {
                tickY = tickBase.Y - aejb;
            }
            else
            {
                tickY = tickBase.Y + aejb;
            }

            PointF tickTip = new PointF(tickBase.X, tickY);
            __nd4735e3a265e16eee03f5971(tickTip, tickBase, aeja.tay());

            // Labels go on the first tick and every HorizontalLabelInterval-th tick after it.
            if (i % HorizontalLabelInterval == 0)
            {
                aejv(point, false);
            }
        }
    }

    protected override void DrawVerticalAxis()
    {
        PointF pointFrom = ToPlanePoint(aeja.tbm(), aejh.tbl());
        PointF pointTo = ToPlanePoint(aeja.tbm(), aejh.tbk());

        __nd4735e3a265e16eee03f5971(pointFrom, pointTo, aejh.tay());

        for (int i = 0; i < aejh.tbh().Length; i++)
        {
            DataPoint2 point = aejh.tbh()[i];
            PointF tickBase = ToPlanePoint(aeja.tbm(), point.__n5feceb66ffc86f38d952786c());

            float tickX;
            // Ticks of length aejj point left when szz() is Left and right otherwise.
            if (aejh.szz() == AxisPosition.Left)
            {
                tickX = tickBase.X - aejj;
            }
            else
            {
                tickX = tickBase.X + aejj;
            }

            PointF tickTip = new PointF(tickX, tickBase.Y);
            __nd4735e3a265e16eee03f5971(tickTip, tickBase, aejh.tay());

            if (i % VerticalLabelInterval == 0)
            {
                aejv(point, true);
            }
        }
    }

    protected override void DrawPointLabel(DataPoint2 point, bool vertical)
    {
        // The anchor sits at the other axis's tbn() value and at this point's value along its own
        // axis.
        float x = vertical ? aeja.tbn() : point.__n5feceb66ffc86f38d952786c();
        float y = vertical ? point.__n5feceb66ffc86f38d952786c() : aejh.tbn();
        ChartAxis axis = vertical ? aejh : aeja;

        PointF anchor = ToPlanePoint(x, y);
        TextLayout layout = point.__n5feceb66ffc86f38d952786c(aejc.aeku(), axis.tbc(), axis.tay(), aejc);

        float top = anchor.Y;
        float left = anchor.X;

        if (vertical)
        {
            // Vertical labels are centred on the tick, shifted by any mid-gap offset, and placed
            // aeje to the right of the anchor, or their width plus aeje to the left when tbo() is
            // true.
            top += -VerticalLabelOffset - layout.ajua().Height / 2f;
            left += !axis.tbo() ? aeje : -(layout.ajua().Width + aeje);
        }
        else
        {
            // Horizontal labels sit aejd above the anchor (bottom edge above it) unless tbo() is
            // true, in which case their top is aejd below it.
            top += !axis.tbo() ? -(layout.ajua().Height + aejd) : aejd;

            if (!RotateHorizontalLabels)
            {
                // Unrotated labels are centred horizontally on the tick.
                left += HorizontalLabelOffset - layout.ajua().Width / 2f;
            }
            else
            {
                left += !axis.tbo()
                    ? HorizontalLabelOffset
                    : HorizontalLabelOffset - layout.ajua().Width;
            }
        }

        PointF position = new PointF(left, top);
        // The text is moved to the computed corner before being wrapped in a ChartShape and added
        // through aejc.aekn().
        layout.ajtz().__nd4735e3a265e16eee03f5971().ahws(position.X, position.Y);

        ChartShape shape = new ChartShape();
        shape.ict((IDrawable)layout.ajtz());

        if (!vertical && RotateHorizontalLabels)
        {
            // Rotated labels turn by -45 degrees about their top-right corner when tbo() is true,
            // otherwise about their bottom-left corner.
            float pivotX = axis.tbo() ? position.X + layout.ajua().Width : position.X;
            float pivotY = axis.tbo() ? position.Y : position.Y + layout.ajua().Height;

            shape.afnb(new LabelLayout());
            shape.__nd4735e3a265e16eee03f5971().ahws(-45f, new PointF(pivotX, pivotY));
        }

        aejc.aekn().ict((IDrawable)shape);
    }

    internal float GetScaledStep(int whole, int percent)
    {
        // Divides the tick spacing chosen by aeji by whole plus percent as a fraction. For
        // example, spacing 60, whole 2 and percent 50 gives 60 / 2.5 = 24.
        float spacing = aeji ? HorizontalTickSpacing : VerticalTickSpacing;
        return spacing / (whole + percent / 100f);
    }

    protected override void LayoutElements()
    {
        LayoutVerticalLabels();
        LayoutHorizontalLabels();
        // This pass rewrites the margins the label passes just set, so it must run last.
        AdjustMarginsForCrossing();
    }

    private void AdjustMarginsForCrossing()
    {
        // When aeja.tbp() is true, the margin on the label side (aejn if tbo(), else aejs) is
        // rescaled by how far the crossing lies from that edge. aejh.tbp() does the same for aejp
        // or aejr, using the edge overhang as the minimum.
        if (aeja.tbp())
        {
            if (aeja.tbo())
            {
                aejn = AdjustMargin(aejn, aejk.Height, VerticalCrossDistance, aejh.tbj(), aejg);
            }
            else
            {
                aejs = AdjustMargin(aejs, aejk.Height, VerticalCrossRemainder, aejh.tbj(), aejg);
            }
        }

        if (aejh.tbp())
        {
            if (aejh.tbo())
            {
                aejp = AdjustMargin(aejp, aejk.Width, HorizontalCrossDistance, aeja.tbj(), GetEdgeOverhang(true));
            }
            else
            {
                aejr = AdjustMargin(aejr, aejk.Width, HorizontalCrossRemainder, aeja.tbj(), GetEdgeOverhang(false));
            }
        }

        // AdjustMargin can return less than the floors, so ClampMargins restores them.
        ClampMargins();
    }

    private void ClampMargins()
    {
        // aejp and aejr never drop below aejf, and aejs and aejn never drop below aejg.
        aejp = Math.Max(aejp, aejf);
        aejr = Math.Max(aejr, aejf);
        aejs = Math.Max(aejs, aejg);
        aejn = Math.Max(aejn, aejg);
    }

    private static float AdjustMargin(float margin, float total, float span, float range, float minimum)
    {
        // If the margin's share of total is at most the span's share of range, the minimum is
        // returned; otherwise the margin shrinks by the span ratio. Example: margin 30 of total
        // 300 (0.1) with span 20 of range 100 (0.2) gives minimum. With span 5 of 100 it gives
        // 0.95 times 30, which is 28.5.
        float marginRatio = margin / total;
        float spanRatio = span / range;

        if (marginRatio <= spanRatio)
        {
            return minimum;
        }
        return (1f - spanRatio) * margin;
    }

    private void LayoutHorizontalLabels()
    {
        // Nothing is reserved when aeja.tai() or szy() is true, leaving the margins unchanged.
        if (aeja.tai() || aeja.szy())
        {
            return;
        }

        // Label height plus aejd is reserved on the side tbo() selects, and the opposite side gets
        // aejg.
        float labelSpace = HorizontalLabelHeight + aejd;
        aejs = aeja.tbo() ? aejg : labelSpace;
        aejn = aeja.tbo() ? labelSpace : aejg;
    }

    private void LayoutVerticalLabels()
    {
        // The vertical label width plus aeje goes to aejp when tbo() is true, otherwise to aejr;
        // the other side gets aejf.
        if (!aejh.tai() && !aejh.szy())
        {
            float labelSpace = VerticalLabelWidth + aeje;
            aejp = aejh.tbo() ? labelSpace : aejf;
            aejr = aejh.tbo() ? aejf : labelSpace;
        }

        float leadingOverhang = GetEdgeOverhang(true);
        float trailingOverhang = GetEdgeOverhang(false);

        // Widens aejp and aejr until they cover the overhang of the first and last horizontal
        // labels, recomputing the overhang after each pass.
        while (aejp < leadingOverhang || aejr < trailingOverhang)
        {
            aejp = Math.Max(aejp, leadingOverhang);
            aejr = Math.Max(aejr, trailingOverhang);
            leadingOverhang = GetEdgeOverhang(true);
            trailingOverhang = GetEdgeOverhang(false);
        }
    }

    private float GetEdgeOverhang(bool leading)
    {
        if (aeja.tai() || aeja.szy())
        {
            return 0f;
        }

        // The leading edge measures the first label, unless tbq() reverses the axis and makes it
        // the last.
        bool fromStart = leading ? !aeja.tbq() : aeja.tbq();
        SizeF labelSize = MeasureEdgeLabel(fromStart);

        // Unrotated labels are centred on ticks, so half the edge label's width overhangs, or
        // nothing when tbg() places them mid-gap.
        if (!RotateHorizontalLabels)
        {
            if (aeja.tbg())
            {
                return 0f;
            }
            return labelSize.Width / 2f;
        }

        float extent = GetRotatedExtent(labelSize);

        // Rotated labels extend to one side only, so only the side matching tbo() gets the rotated
        // extent, less half a spacing when labels are mid-gap.
        if (aeja.tbo() != leading)
        {
            return 0f;
        }

        if (aeja.tbg())
        {
            return extent - HorizontalTickSpacing / 2f;
        }
        return extent;
    }

    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        int index = fromStart ? 0 : aeja.tbh().Length - 1;
        DataPoint2 point = aeja.tbh()[index];

        // Moves inward from the chosen end past points whose uqg() is zero, then measures the
        // label of the point reached.
        if (fromStart)
        {
            while ((int)point.uqg() == 0 && index < aeja.tbh().Length)
            {
                point = aeja.tbh()[index++];
            }
        }
        else
        {
            while ((int)point.uqg() == 0 && index >= 0)
            {
                point = aeja.tbh()[index--];
            }
        }

        TextLayout layout = point.__n5feceb66ffc86f38d952786c(aejc.aeku(), aeja.tbc(), aeja.tay(), aejc);
        return layout.ajua().Size;
    }

    private SizeF MeasureLabels(DataPoint2[] points, ChartAxis axis)
    {
        // Width and height are maximised independently, so the result can combine two different
        // labels; an empty array gives SizeF.Empty.
        float maxWidth = 0f;
        float maxHeight = 0f;

        for (int i = 0; i < points.Length; i++)
        {
            TextLayout layout = points[i].__n5feceb66ffc86f38d952786c(aejc.aeku(), axis.tbc(), axis.tay(), aejc);
            maxWidth = Math.Max(maxWidth, layout.ajua().Width);
            maxHeight = Math.Max(maxHeight, layout.ajua().Height);
        }

        return new SizeF(maxWidth, maxHeight);
    }

    private static float GetRotatedExtent(SizeF size)
    {
        // Each side of a box turned 45 degrees contributes its length divided by the square root
        // of 2. A 40 by 10 label gives about 28.3 + 7.1 = 35.4.
        float widthPart = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
        float heightPart = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
        return widthPart + heightPart;
    }
}
