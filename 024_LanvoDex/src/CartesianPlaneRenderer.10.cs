/*
 * Maps axis values onto a rectangular plot area and lays out and draws the two axes, their
 * gridlines, tick marks and labels. ToPlanePoint is the one conversion from axis values to plot
 * coordinates, and every drawing and layout method goes through it. It reads the margins pvl and
 * pvo, which UpdateLayout sets in three steps: size margins from the labels, shrink them where an
 * axis crosses inside the plot, then clamp them to minimums. Label sizes are measured on first use
 * and cached in two fields that the constructor resets to empty.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class CartesianPlaneRenderer : ChartPlaneRendererBase
{
    /// <summary>
    /// Largest label width and height, each taken independently; empty means not yet measured, so a
    /// zero result is measured again on the next read.
    /// </summary>
    private SizeF maxHorizontalLabelSize;
    private SizeF maxVerticalLabelSize;

    internal CartesianPlaneRenderer(ChartAxis firstAxis, ChartAxis secondAxis, ChartPlaneContext context, RectangleF bounds, bool flag)
        : base(firstAxis, secondAxis, context, bounds)
    {
        maxHorizontalLabelSize = SizeF.Empty;
        maxVerticalLabelSize = SizeF.Empty;
        ᜂ(flag);
    }

    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Cartesian;
        }
    }

    /// <summary>
    /// Plot units per axis unit: ᜤ() divided by pvf.kpf(); ToPlanePoint multiplies value offsets by
    /// this.
    /// </summary>
    private float VerticalScale
    {
        get { return ᜤ() / pvf.kpf(); }
    }

    private float HorizontalScale
    {
        get { return ᜢ() / puy.kpf(); }
    }

    /// <summary>
    /// Distance along pvf on one side of ᜆ(): up to kpg() when kpi() is set, otherwise down to ᜋ().
    /// Math.Abs keeps it non-negative; e.g. ᜋ()=0, ᜆ()=20, kpi() false gives 20.
    /// </summary>
    private float VerticalSpanBeforeCross
    {
        get
        {
            float span;
            if (pvf.kpi())
                span = pvf.kpg() - pvf.ᜆ();
            else
                span = pvf.ᜆ() - pvf.ᜋ();
            return Math.Abs(span);
        }
    }

    /// <summary>
    /// What remains of the axis range, e.g. kpf()=100 with 20 before gives 80.
    /// </summary>
    private float VerticalSpanAfterCross
    {
        get { return pvf.kpf() - VerticalSpanBeforeCross; }
    }

    private float HorizontalSpanBeforeCross
    {
        get
        {
            float span;
            if (puy.kpi())
                span = puy.kpg() - puy.ᜆ();
            else
                span = puy.ᜆ() - puy.ᜋ();
            return Math.Abs(span);
        }
    }

    private float HorizontalSpanAfterCross
    {
        get { return puy.kpf() - HorizontalSpanBeforeCross; }
    }

    /// <summary>
    /// Labels rotate when the widest one is wider than the gap between drawn labels, e.g. interval
    /// 30 and step 2 rotate any label wider than 60.
    /// </summary>
    private bool AreHorizontalLabelsRotated
    {
        get { return MaxHorizontalLabelWidth > HorizontalLabelInterval * HorizontalLabelStep; }
    }

    private float MaxVerticalLabelWidth
    {
        get { return MaxVerticalLabelSize.Width; }
    }

    private float MaxHorizontalLabelWidth
    {
        get { return MaxHorizontalLabelSize.Width; }
    }

    private float HorizontalLabelsHeight
    {
        get
        {
            if (!AreHorizontalLabelsRotated)
                return MaxHorizontalLabelSize.Height;
            // Height the -45 degree rotation in LayoutLabel takes up.
            return RotatedExtent(MaxHorizontalLabelSize);
        }
    }

    /// <summary>
    /// Plot distance between adjacent labels, e.g. ᜤ()=200 with 5 labels gives 50.
    /// </summary>
    private float VerticalLabelInterval
    {
        // Fewer than two labels keep the divisor at one.
        get { return ᜤ() / Math.Max(pvf.kpe().Length - 1, 1); }
    }

    /// <summary>
    /// DrawSecondaryAxis draws only every n-th label, with n taken from this.
    /// </summary>
    private int VerticalLabelStep
    {
        get { return AxisLabelCalculator.ᜀ(VerticalLabelInterval, pvf.kpc(), pva); }
    }

    private float HorizontalLabelInterval
    {
        get { return ᜢ() / Math.Max(puy.kpe().Length - 1, 1); }
    }

    private int HorizontalLabelStep
    {
        get { return AxisLabelCalculator.ᜀ(HorizontalLabelInterval, puy.kpc(), pva); }
    }

    /// <summary>
    /// Half an interval when puy.ᜪ() is set, so points and labels sit between label positions
    /// rather than on them.
    /// </summary>
    private float HorizontalOffset
    {
        get
        {
            if (!puy.ᜪ())
                return 0f;
            return HorizontalLabelInterval / 2f;
        }
    }

    private float VerticalOffset
    {
        get
        {
            if (!pvf.ᜪ())
                return 0f;
            return VerticalLabelInterval / 2f;
        }
    }

    private SizeF MaxHorizontalLabelSize
    {
        get
        {
            if (maxHorizontalLabelSize.IsEmpty)
                maxHorizontalLabelSize = MeasureMaxLabelSize(puy.kpe(), puy);
            return maxHorizontalLabelSize;
        }
    }

    private SizeF MaxVerticalLabelSize
    {
        get
        {
            if (maxVerticalLabelSize.IsEmpty)
                maxVerticalLabelSize = MeasureMaxLabelSize(pvf.kpe(), pvf);
            return maxVerticalLabelSize;
        }
    }

    public override PointF Origin()
    {
        return ToPlanePoint(puy.ᜆ(), pvf.ᜆ());
    }

    /// <summary>
    /// pvg swaps which argument is horizontal; the vertical offset is subtracted because larger
    /// values sit higher on screen.
    /// </summary>
    public override PointF OffsetPoint(float first, float second)
    {
        float horizontal = pvg ? first : second;
        float vertical = pvg ? second : first;
        PointF point = ToPlanePoint(horizontal, vertical);
        return new PointF(point.X + HorizontalOffset, point.Y - VerticalOffset);
    }

    /// <summary>
    /// Trace with puy.ᜋ()=0, kpf()=10, ᜢ()=200, pvl=30: value 2 gives 2*20+30=70, or 200-40+30=190
    /// when kpi() is set. Vertically the flip is the other way round, so by default larger values
    /// get smaller y.
    /// </summary>
    private PointF ToPlanePoint(float horizontal, float vertical)
    {
        horizontal -= puy.ᜋ();
        vertical -= pvf.ᜋ();

        float x;
        if (puy.kpi())
            x = ᜢ() - horizontal * HorizontalScale;
        else
            x = horizontal * HorizontalScale;
        x += pvl;

        float y;
        if (pvf.kpi())
            y = vertical * VerticalScale;
        else
            y = ᜤ() - vertical * VerticalScale;
        y += pvo;

        return new PointF(x, y);
    }

    /// <summary>
    /// Vertical lines run from pvf.ᜋ() to pvf.kpg() at each puy value; the ᜩ set is drawn before
    /// the kox set.
    /// </summary>
    protected override void DrawPrimaryGridlines()
    {
        PointF from = ToPlanePoint(puy.ᜆ(), pvf.ᜋ());
        PointF to = ToPlanePoint(puy.ᜆ(), pvf.kpg());
        if (puy.ᜩ() != null)
            DrawGridlines(puy, from, to, true, false);
        if (puy.kox() != null)
            DrawGridlines(puy, from, to, true, true);
    }

    protected override void DrawSecondaryGridlines()
    {
        PointF from = ToPlanePoint(puy.ᜋ(), pvf.ᜆ());
        PointF to = ToPlanePoint(puy.kpg(), pvf.ᜆ());
        if (pvf.ᜩ() != null)
            DrawGridlines(pvf, from, to, false, false);
        if (pvf.kox() != null)
            DrawGridlines(pvf, from, to, false, true);
    }

    private void DrawGridlines(ChartAxis axis, PointF from, PointF to, bool vertical, bool major)
    {
        AxisLabel[] values = major ? axis.kpe() : axis.ᜥ();
        AxisGuide guide = major ? axis.kox() : axis.ᜩ();

        for (int i = 0; i < values.Length; i++)
        {
            AxisLabel value = values[i];
            // The same value goes in both coordinates; a vertical line uses only X and a
            // horizontal one only Y.
            PointF point = ToPlanePoint(value.ᜀ(), value.ᜀ());
            PointF start = vertical ? new PointF(point.X, from.Y) : new PointF(from.X, point.Y);
            PointF end = vertical ? new PointF(point.X, to.Y) : new PointF(to.X, point.Y);
            ᜀ(start, end, guide, major);
        }
    }

    protected override void DrawPrimaryAxis()
    {
        PointF start = ToPlanePoint(puy.ᜋ(), pvf.ᜆ());
        PointF end = ToPlanePoint(puy.kpg(), pvf.ᜆ());
        ᜀ(start, end, puy.ᜊ());

        for (int i = 0; i < puy.kpe().Length; i++)
        {
            AxisLabel label = puy.kpe()[i];
            PointF onAxis = ToPlanePoint(label.ᜀ(), pvf.ᜆ());
            // Tick extends puz away from the axis, upward when the axis sits at Top, otherwise
            // downward.
            float tickY = puy.ᜬ() == AxisPosition.Top ? onAxis.Y - puz : onAxis.Y + puz;
            PointF outer = new PointF(onAxis.X, tickY);
            ᜀ(outer, onAxis, puy.ᜊ());
            // Index 0 is always labelled; later labels only at multiples of the step.
            if (i % HorizontalLabelStep == 0)
                ᜁ(label, false);
        }
    }

    protected override void DrawSecondaryAxis()
    {
        PointF start = ToPlanePoint(puy.ᜆ(), pvf.ᜋ());
        PointF end = ToPlanePoint(puy.ᜆ(), pvf.kpg());
        ᜀ(start, end, pvf.ᜊ());

        for (int i = 0; i < pvf.kpe().Length; i++)
        {
            AxisLabel label = pvf.kpe()[i];
            PointF onAxis = ToPlanePoint(puy.ᜆ(), label.ᜀ());
            // Tick extends pvh to the left when the axis sits at Left, otherwise to the right.
            float tickX = pvf.ᜬ() == AxisPosition.Left ? onAxis.X - pvh : onAxis.X + pvh;
            PointF outer = new PointF(tickX, onAxis.Y);
            ᜀ(outer, onAxis, pvf.ᜊ());
            if (i % VerticalLabelStep == 0)
                ᜁ(label, true);
        }
    }

    /// <summary>
    /// Anchors the label at its value on its own axis and the other axis's ᜐ() value, then shifts
    /// it off the axis line.
    /// </summary>
    protected override void LayoutLabel(AxisLabel label, bool isVerticalAxis)
    {
        float horizontal = isVerticalAxis ? puy.ᜐ() : label.ᜀ();
        float vertical = isVerticalAxis ? label.ᜀ() : pvf.ᜐ();
        ChartAxis axis = isVerticalAxis ? pvf : puy;

        PointF anchor = ToPlanePoint(horizontal, vertical);
        sprẳ shape = label.ᜀ(pva.ᜆ(), axis.kpc(), axis.ᜊ(), pva);
        float top = anchor.Y;
        float left = anchor.X;

        if (isVerticalAxis)
        {
            // Centred vertically on its tick; with ᜮ() set it goes left by its width plus pvc,
            // else right by pvc.
            top += -VerticalOffset - shape.ᜁ().Height / 2f;
            left += axis.ᜮ() ? -(shape.ᜁ().Width + pvc) : pvc;
        }
        else
        {
            // Below the axis by pvb when ᜮ() is set, otherwise above by its height plus pvb.
            top += axis.ᜮ() ? pvb : -(shape.ᜁ().Height + pvb);
            if (!AreHorizontalLabelsRotated)
                left += HorizontalOffset - shape.ᜁ().Width / 2f;
            else
                left += axis.ᜮ() ? HorizontalOffset - shape.ᜁ().Width : HorizontalOffset;
        }

        PointF position = new PointF(left, top);
        shape.ᜀ().ᜀ().ᜀ(position.X, position.Y);
        ChartShapeGroup group = new ChartShapeGroup();
        group.ᜁ((ChartShape)shape.ᜀ());

        // Rotation pivots on the top-right corner when ᜮ() is set, else on the bottom-left corner.
        if (!isVerticalAxis && AreHorizontalLabelsRotated)
        {
            float pivotX = axis.ᜮ() ? position.X + shape.ᜁ().Width : position.X;
            float pivotY = axis.ᜮ() ? position.Y : position.Y + shape.ᜁ().Height;
            group.ᜀ(new ShapeOutline());
            group.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
        }

        pva.ᜄ().ᜁ((ChartShape)group);
    }

    /// <summary>
    /// E.g. interval 50, count 2, percent 50 gives 50 / 2.5 = 20.
    /// </summary>
    internal float ComputeRatio(int count, int percent)
    {
        float interval = pvg ? HorizontalLabelInterval : VerticalLabelInterval;
        return interval / (count + percent / 100f);
    }

    /// <summary>
    /// The crossing adjustment and the minimum clamp work on margins the first two steps just set.
    /// </summary>
    protected override void UpdateLayout()
    {
        LayoutHorizontalMargins();
        LayoutVerticalMargins();
        AdjustMarginsForCrossing();
    }

    private void AdjustMarginsForCrossing()
    {
        // When an axis crosses inside the plot, only the margin on the side ᜮ() selects is
        // refitted.
        if (puy.kph())
        {
            if (puy.ᜮ())
                pvk = FitMargin(pvk, pvi.Height, VerticalSpanBeforeCross, pvf.kpf(), pve);
            else
                pvo = FitMargin(pvo, pvi.Height, VerticalSpanAfterCross, pvf.kpf(), pve);
        }

        if (pvf.kph())
        {
            if (pvf.ᜮ())
                pvl = FitMargin(pvl, pvi.Width, HorizontalSpanBeforeCross, puy.kpf(), MeasureEdgeOverflow(true));
            else
                pvn = FitMargin(pvn, pvi.Width, HorizontalSpanAfterCross, puy.kpf(), MeasureEdgeOverflow(false));
        }

        EnsureMinimumMargins();
    }

    /// <summary>
    /// Horizontal margins never fall below pvd, vertical ones never below pve.
    /// </summary>
    private void EnsureMinimumMargins()
    {
        pvl = Math.Max(pvl, pvd);
        pvn = Math.Max(pvn, pvd);
        pvo = Math.Max(pvo, pve);
        pvk = Math.Max(pvk, pve);
    }

    /// <summary>
    /// Keeps the margin only if it takes more of the extent than the span takes of the range. E.g.
    /// 40/400=0.1 against 30/100=0.3 returns the minimum; 80/200=0.4 against 0.3 returns 0.7*80=56.
    /// </summary>
    private static float FitMargin(float margin, float extent, float span, float range, float minimum)
    {
        float marginRatio = margin / extent;
        float spanRatio = span / range;
        if (marginRatio <= spanRatio)
            return minimum;
        return (1f - spanRatio) * margin;
    }

    /// <summary>
    /// When puy.kov() or ᜄ() is set, pvo and pvk keep their previous values.
    /// </summary>
    private void LayoutVerticalMargins()
    {
        if (puy.kov() || puy.ᜄ())
            return;

        float labelsSpace = HorizontalLabelsHeight + pvb;
        pvo = puy.ᜮ() ? pve : labelsSpace;
        pvk = puy.ᜮ() ? labelsSpace : pve;
    }

    private void LayoutHorizontalMargins()
    {
        if (!pvf.kov() && !pvf.ᜄ())
        {
            float labelsSpace = MaxVerticalLabelWidth + pvc;
            pvl = pvf.ᜮ() ? labelsSpace : pvd;
            pvn = pvf.ᜮ() ? pvd : labelsSpace;
        }

        // Overflow is measured again after each widening, since the measurement may change with
        // the margins; the loop ends once both margins cover the latest values.
        float leftOverflow = MeasureEdgeOverflow(true);
        float rightOverflow = MeasureEdgeOverflow(false);
        while (pvl < leftOverflow || pvn < rightOverflow)
        {
            pvl = Math.Max(pvl, leftOverflow);
            pvn = Math.Max(pvn, rightOverflow);
            leftOverflow = MeasureEdgeOverflow(true);
            rightOverflow = MeasureEdgeOverflow(false);
        }
    }

    /// <summary>
    /// How far the outermost horizontal label reaches past the plot edge. Unrotated labels overhang
    /// by half their width unless shifted half an interval inward. Rotated labels overhang only on
    /// the side puy.ᜮ() matches, e.g. a 40x10 label gives about 35.36.
    /// </summary>
    private float MeasureEdgeOverflow(bool leftEdge)
    {
        if (puy.kov() || puy.ᜄ())
            return 0f;

        // The left edge uses the first label unless the axis is reversed.
        bool fromStart = leftEdge ? !puy.kpi() : puy.kpi();
        SizeF size = MeasureEdgeLabel(fromStart);

        if (!AreHorizontalLabelsRotated)
        {
            if (puy.ᜪ())
                return 0f;
            return size.Width / 2f;
        }

        float extent = RotatedExtent(size);
        if (puy.ᜮ() != leftEdge)
            return 0f;
        if (puy.ᜪ())
            return extent - HorizontalLabelInterval / 2f;
        return extent;
    }

    /// <summary>
    /// Walks inward from the chosen end past labels whose ᜈ() is zero before measuring.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        int index = fromStart ? 0 : puy.kpe().Length - 1;
        AxisLabel label = puy.kpe()[index];

        if (fromStart)
        {
            while ((int)label.ᜈ() == 0 && index < puy.kpe().Length)
                label = puy.kpe()[index++];
        }
        else
        {
            while ((int)label.ᜈ() == 0 && index >= 0)
                label = puy.kpe()[index--];
        }

        sprẳ shape = label.ᜀ(pva.ᜆ(), puy.kpc(), puy.ᜊ(), pva);
        return shape.ᜁ().Size;
    }

    /// <summary>
    /// Width and height may come from different labels; an empty array gives 0x0.
    /// </summary>
    private SizeF MeasureMaxLabelSize(AxisLabel[] labels, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            sprẳ shape = labels[i].ᜀ(pva.ᜆ(), axis.kpc(), axis.ᜊ(), pva);
            width = Math.Max(width, shape.ᜁ().Width);
            height = Math.Max(height, shape.ᜁ().Height);
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Each side times cos 45°, summed: the extent of a box rotated 45 degrees, e.g. 40x10 gives
    /// 28.28+7.07=35.36.
    /// </summary>
    private static float RotatedExtent(SizeF size)
    {
        float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return widthPart + heightPart;
    }
}
