/// <summary>
/// Lays out and draws a two-axis chart plane. It sizes the margins around the plot from measured
/// axis labels, turns data coordinates into drawing positions, and draws axis lines, ticks,
/// gridlines and tick labels. MapToPlane does every conversion. It subtracts each axis's sow(),
/// scales by plot size over sou(), flips an axis whose spb() is set, and adds the margins adnp and
/// adns. LayoutPlane must run before drawing, since the margins it sets feed every later MapToPlane
/// call. Label sizes are measured once and cached, with an empty size meaning not yet measured.
/// </summary>
internal class CartesianPlaneRenderer : ChartPlane
{
    /// <summary>
    /// Widest and tallest adna label, filled on first use by GetCategoryLabelSize. A measured 0×0
    /// size also reads as empty, so it is measured again on the next call.
    /// </summary>
    private System.Drawing.SizeF categoryLabelSize;
    private System.Drawing.SizeF valueLabelSize;

    internal CartesianPlaneRenderer(ChartAxis categoryAxis, ChartAxis valueAxis, ChartContext context, System.Drawing.RectangleF bounds, bool isTransposed)
        : base(categoryAxis, valueAxis, context, bounds)
    {
        categoryLabelSize = System.Drawing.SizeF.Empty;
        valueLabelSize = System.Drawing.SizeF.Empty;
        adnw(isTransposed);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
        }
    }
    /// <summary>
    /// Drawing units per axis unit. For example, adnu() of 300 over an adnh.sou() range of 60 gives
    /// 5 per unit.
    /// </summary>
    private float GetVerticalScale()
    {
        return (adnu() / adnh.sou());
    }
    private float GetHorizontalScale()
    {
        return (adnt() / adna.sou());
    }
    /// <summary>
    /// Distance from the axis start to its crossing value sox(). It is measured from sow() normally
    /// and from sov() when spb() is set; Abs keeps it non-negative. For example, sow() 0 and sox()
    /// 20 give 20.
    /// </summary>
    private float GetVerticalCrossOffset()
    {
        float d = default(float);
        if (!adnh.spb())
        {
            d = adnh.sox() - adnh.sow();
        }
        else
        {
            d = adnh.sov() - adnh.sox();
        }
        return System.Math.Abs(d);
    }
    /// <summary>
    /// Part of the range on the far side of the crossing: a sou() of 60 minus an offset of 20
    /// leaves 40.
    /// </summary>
    private float GetVerticalRemainder()
    {
        return adnh.sou() - GetVerticalCrossOffset();
    }
    private float GetHorizontalCrossOffset()
    {
        float d = default(float);
        if (!adna.spb())
        {
            d = adna.sox() - adna.sow();
        }
        else
        {
            d = adna.sov() - adna.sox();
        }
        return System.Math.Abs(d);
    }
    private float GetHorizontalRemainder()
    {
        return adna.sou() - GetHorizontalCrossOffset();
    }
    /// <summary>
    /// Labels rotate once the widest one no longer fits in the space of one label interval. For
    /// example, width 50 against step 20 times interval 2, which is 40, means rotated.
    /// </summary>
    private bool AreCategoryLabelsRotated()
    {
        return (GetCategoryLabelWidth() > GetCategoryStep() * GetCategoryLabelInterval());
    }
    private float GetValueLabelWidth()
    {
        return GetValueLabelSize().Width;
    }
    private float GetCategoryLabelWidth()
    {
        return GetCategoryLabelSize().Width;
    }
    private float GetCategoryLabelHeight()
    {
        if (!AreCategoryLabelsRotated())
        {
            return GetCategoryLabelSize().Height;
        }
        return GetRotatedExtent(GetCategoryLabelSize());
    }
    /// <summary>
    /// Spacing between adjacent labels is the plot extent over the number of gaps. Max(…, 1) keeps
    /// one label or none from dividing by zero or by a negative count. For example, 5 labels over
    /// 300 give 75.
    /// </summary>
    private float GetValueStep()
    {
        return (adnu() / System.Math.Max(adnh.sos().Length - 1, 1));
    }
    private int GetValueLabelInterval()
    {
        return ChartMath.afcb(GetValueStep(), adnh.som(), adnc);
    }
    private float GetCategoryStep()
    {
        return (adnt() / System.Math.Max(adna.sos().Length - 1, 1));
    }
    private int GetCategoryLabelInterval()
    {
        return ChartMath.afcb(GetCategoryStep(), adna.som(), adnc);
    }
    /// <summary>
    /// The half-step applies only when sor() is set, moving points and labels to sit between ticks
    /// instead of on them.
    /// </summary>
    private float GetCategoryHalfStep()
    {
        if (!adna.sor())
        {
            return 0.0F;
        }
        return (GetCategoryStep() / 2.0F);
    }
    private float GetValueHalfStep()
    {
        if (!adnh.sor())
        {
            return 0.0F;
        }
        return (GetValueStep() / 2.0F);
    }
    private System.Drawing.SizeF GetCategoryLabelSize()
    {
        if ((categoryLabelSize.IsEmpty))
        {
            categoryLabelSize = MeasureLabels(adna.sos(), adna);
        }
        return categoryLabelSize;
    }
    private System.Drawing.SizeF GetValueLabelSize()
    {
        if ((valueLabelSize.IsEmpty))
        {
            valueLabelSize = MeasureLabels(adnh.sos(), adnh);
        }
        return valueLabelSize;
    }
    /// <summary>
    /// Position where both axes cross, at their sox() values.
    /// </summary>
    public override System.Drawing.PointF Origin()
    {
        return MapToPlane(adna.sox(), adnh.sox());
    }
    /// <summary>
    /// When adni is false, second is read as the adna coordinate and first as the adnh coordinate;
    /// when adni is set, the roles swap.
    /// </summary>
    public override System.Drawing.PointF TransformPoint(float first, float second)
    {
        float a = default(float);
        float f = default(float);
        if (!adni)
        {
            f = second;
        }
        else
        {
            f = first;
        }
        a = f;
        float d = default(float);
        if (!adni)
        {
            d = first;
        }
        else
        {
            d = second;
        }
        float h = d;
        System.Drawing.PointF g = MapToPlane(a, h);
        // Shifts right by the adna half-step and up by the adnh half-step. Subtracting from Y
        // moves up, because MapToPlane puts larger unflipped values at smaller Y.
        return new System.Drawing.PointF((g.X + GetCategoryHalfStep()), (g.Y - GetValueHalfStep()));
    }
    private System.Drawing.PointF MapToPlane(float categoryValue, float valueValue)
    {
        float f = default(float);
        float h = default(float);
        // Both inputs become offsets from their axis start sow(), so sow() maps to the plot edge.
        categoryValue = (categoryValue - adna.sow());
        valueValue = (valueValue - adnh.sow());
        // With spb() set, X runs leftward from adnt(); otherwise it grows from 0.
        if ((adna.spb()))
        {
            f = (adnt() - (categoryValue * GetHorizontalScale()));
        }
        else
        {
            f = (categoryValue * GetHorizontalScale());
        }
        // adnp is added to every X, so it acts as the left margin.
        f = (f + adnp);
        // Unflipped values are subtracted from adnu() so larger values sit higher. For example,
        // sow() 0, 5 per unit, adnu() 300 and value 20 give 300 − 100 = 200, before adns.
        if ((adnh.spb()))
        {
            h = (valueValue * GetVerticalScale());
        }
        else
        {
            h = (adnu() - (valueValue * GetVerticalScale()));
        }
        float e = 0;
        e = (h + adns);
        return new System.Drawing.PointF(f, e);
    }
    /// <summary>
    /// Draws lines across the adnh range at each adna tick. Minor lines (snz()) go first, then
    /// major lines (snx()), so major lines paint over minor ones.
    /// </summary>
    protected override void DrawHorizontalAxisLabels()
    {
        System.Drawing.PointF a = MapToPlane(adna.sox(), adnh.sow());
        System.Drawing.PointF d = MapToPlane(adna.sox(), adnh.sov());
        if ((adna.snz() != null))
        {
            DrawAxisGridLines(adna, a, d, true, false);
        }
        if ((adna.snx() != null))
        {
            DrawAxisGridLines(adna, a, d, true, true);
        }
    }

    protected override void DrawVerticalAxisLabels()
    {
        System.Drawing.PointF a = MapToPlane(adna.sow(), adnh.sox());
        System.Drawing.PointF d = MapToPlane(adna.sov(), adnh.sox());
        if ((adnh.snz() != null))
        {
            DrawAxisGridLines(adnh, a, d, false, false);
        }
        if ((adnh.snx() != null))
        {
            DrawAxisGridLines(adnh, a, d, false, true);
        }
    }
    /// <summary>
    /// Major lines use sos() points with the snx() style; minor lines use sot() with snz(). The
    /// point value is passed as both coordinates, but only X is kept for vertical lines and only Y
    /// otherwise.
    /// </summary>
    private void DrawAxisGridLines(ChartAxis axis, System.Drawing.PointF lineStart, System.Drawing.PointF lineEnd, bool isVertical, bool isMajor)
    {
        ChartDataPoint[] a = default(ChartDataPoint[]);
        if ((isMajor))
        {
            a = axis.sos();
        }
        else
        {
            a = axis.sot();
        }
        ChartLineStyle g = default(ChartLineStyle);
        if ((isMajor))
        {
            g = axis.snx();
        }
        else
        {
            g = axis.snz();
        }
        ChartDataPoint[] c = a;
        for (int d = 0; d < c.Length; d++)
        {
            ChartDataPoint f = c[d];
            System.Drawing.PointF h = MapToPlane(f.__n5feceb66ffc86f38d952786c(), f.__n5feceb66ffc86f38d952786c());
            System.Drawing.PointF start;
            System.Drawing.PointF end;
            if ((isVertical))
            {
                start = new System.Drawing.PointF(h.X, lineStart.Y);
                end = new System.Drawing.PointF(h.X, lineEnd.Y);
            }
            else
            {
                start = new System.Drawing.PointF(lineStart.X, h.Y);
                end = new System.Drawing.PointF(lineEnd.X, h.Y);
            }
            __n5feceb66ffc86f38d952786c(start, end, g, isMajor);
        }
    }
    /// <summary>
    /// Draws the adna axis line at adnh's crossing. Each adna label then gets a tick of length
    /// adnb, upward when snk() is Top and downward otherwise. A label is drawn on every
    /// GetCategoryLabelInterval()-th tick, so an interval of 3 labels ticks 0, 3, 6.
    /// </summary>
    protected override void DrawHorizontalGridLines()
    {
        System.Drawing.PointF a = MapToPlane(adna.sow(), adnh.sox());
        System.Drawing.PointF b = MapToPlane(adna.sov(), adnh.sox());
        __n5feceb66ffc86f38d952786c(a, b, adna.soi());
        for (int c = 0; c < adna.sos().Length; c++)
        {
            ChartDataPoint d = adna.sos()[c];
            System.Drawing.PointF e = MapToPlane(d.__n5feceb66ffc86f38d952786c(), adnh.sox());
            float l = default(float);
            if ((adna.snk() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top))
            {
                l = e.Y - adnb;
            }
            else
            {
                l = e.Y + adnb;
            }
            System.Drawing.PointF f = new System.Drawing.PointF(e.X, l);
            __n5feceb66ffc86f38d952786c(f, e, adna.soi());
            if ((c % GetCategoryLabelInterval() == 0))
            {
                adnv(d, false);
            }
        }
    }
    /// <summary>
    /// Draws the adnh axis line at adna's crossing, with ticks of length adnj pointing left when
    /// snk() is Left and right otherwise. Labels follow GetValueLabelInterval().
    /// </summary>
    protected override void DrawVerticalGridLines()
    {
        System.Drawing.PointF a = MapToPlane(adna.sox(), adnh.sow());
        System.Drawing.PointF b = MapToPlane(adna.sox(), adnh.sov());
        __n5feceb66ffc86f38d952786c(a, b, adnh.soi());
        for (int c = 0; c < adnh.sos().Length; c++)
        {
            ChartDataPoint d = adnh.sos()[c];
            System.Drawing.PointF e = MapToPlane(adna.sox(), d.__n5feceb66ffc86f38d952786c());
            float m = default(float);
            if ((adnh.snk() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left))
            {
                m = e.X - adnj;
            }
            else
            {
                m = e.X + adnj;
            }
            System.Drawing.PointF f = new System.Drawing.PointF(m, e.Y);
            __n5feceb66ffc86f38d952786c(f, e, adnh.soi());
            if ((c % GetValueLabelInterval() == 0))
            {
                adnv(d, true);
            }
        }
    }
    /// <summary>
    /// Places one tick label. An adna label sits at adnh.soy(), and an adnh label at adna.soy().
    /// </summary>
    protected override void DrawGridLine(ChartDataPoint point, bool isValueAxis)
    {
        float a = default(float);
        float f = default(float);
        if (!isValueAxis)
        {
            a = point.__n5feceb66ffc86f38d952786c();
            f = adnh.soy();
        }
        else
        {
            a = adna.soy();
            f = point.__n5feceb66ffc86f38d952786c();
        }
        ChartAxis d = default(ChartAxis);
        if (!isValueAxis)
        {
            d = adna;
        }
        else
        {
            d = adnh;
        }
        System.Drawing.PointF g = MapToPlane(a, f);
        ChartTextLayout e = point.__n5feceb66ffc86f38d952786c(adnc.adou(), d.som(), d.soi(), adnc);
        float h = default(float);
        h = g.Y;
        float i = default(float);
        i = g.X;
        if (!isValueAxis)
        {
            // When soz() is false, an adna label is lifted by its height plus adnd, so it sits
            // above the line. Otherwise it drops by adnd, below the line.
            h = h + (!d.soz() ? -(e.aiwe().Height + adnd) : adnd);
            if ((AreCategoryLabelsRotated()))
            {
                // A rotated label's left edge starts at the tick plus the half-step, or its right
                // edge ends there when soz() is set. Unrotated labels are centred on that point.
                i = i + (!d.soz() ? GetCategoryHalfStep() : GetCategoryHalfStep() - e.aiwe().Width);
            }
            else
            {
                i = i + (GetCategoryHalfStep() - e.aiwe().Width / 2.0F);
            }
        }
        else
        {
            // An adnh label is centred vertically on its tick. It sits adne to the right when
            // soz() is false, or its full width plus adne to the left when soz() is set.
            h = h + (-GetValueHalfStep() - e.aiwe().Height / 2.0F);
            i = i + (!d.soz() ? adne : -(e.aiwe().Width + adne));
        }
        System.Drawing.PointF p = new System.Drawing.PointF(i, h);
        e.aiwd().aeux().ahbp(p.X, p.Y);
        ElementNode3 s = new ElementNode3();
        s.hvx((ChartDrawingElement)e.aiwd());
        // Rotated labels turn −45 degrees about a corner. The pivot is the right edge when soz()
        // is set and the left edge otherwise, and the bottom when soz() is false and the top
        // otherwise.
        if (!isValueAxis && AreCategoryLabelsRotated())
        {
            float l = default(float);
            if ((d.soz()))
            {
                l = p.X + e.aiwe().Width;
            }
            else
            {
                l = p.X;
            }
            float t = default(float);
            if (!(d.soz()))
            {
                t = p.Y + e.aiwe().Height;
            }
            else
            {
                t = p.Y;
            }
            s.Style = new ChartTransform();
            s.Style.ahbp(-45.0F, new System.Drawing.PointF(l, t));
        }
        adnc.adon().hvx((ChartDrawingElement)s);
    }
    /// <summary>
    /// Divides the step by whole plus percent/100, using the adnh step when adni is false. For
    /// example, step 60 with whole 2 and percent 50 gives 60 / 2.5 = 24.
    /// </summary>
    internal float ComputeScale(int whole, int percent)
    {
        float d = default(float);
        if (!adni)
        {
            d = GetValueStep();
        }
        else
        {
            d = GetCategoryStep();
        }
        return d / (whole + (percent / 100.0F));
    }
    /// <summary>
    /// Value margins come first because they include the overflow of adna edge labels. Fitting to
    /// the crossing comes last, since it reads the margins both earlier steps set.
    /// </summary>
    protected override void LayoutPlane()
    {
        LayoutValueMargins();
        LayoutCategoryMargins();
        FitMarginsToCrossing();
    }
    /// <summary>
    /// Only for an axis whose spa() is set, the margin on its label side is rescaled by FitMargin.
    /// Afterwards ApplyMinimumMargins raises the horizontal margins to at least adnf and the
    /// vertical ones to at least adng.
    /// </summary>
    private void FitMarginsToCrossing()
    {
        if ((adna.spa()))
        {
            if ((adna.soz()))
            {
                adnn = FitMargin(adnn, adnk.Height, GetVerticalCrossOffset(), adnh.sou(), adng);
            }
            else
            {
                adns = FitMargin(adns, adnk.Height, GetVerticalRemainder(), adnh.sou(), adng);
            }
        }
        if ((adnh.spa()))
        {
            if ((adnh.soz()))
            {
                adnp = FitMargin(adnp, adnk.Width, GetHorizontalCrossOffset(), adna.sou(), GetLabelOverflow(true));
            }
            else
            {
                adnr = FitMargin(adnr, adnk.Width, GetHorizontalRemainder(), adna.sou(), GetLabelOverflow(false));
            }
        }
        ApplyMinimumMargins();
    }
    private void ApplyMinimumMargins()
    {
        adnp = System.Math.Max(adnp, adnf);
        adnr = System.Math.Max(adnr, adnf);
        adns = System.Math.Max(adns, adng);
        adnn = System.Math.Max(adnn, adng);
    }
    /// <summary>
    /// Compares the margin's share of the extent with the crossing offset's share of the range. For
    /// example, margin 40 of 400 is 0.1, which is at most 20/60 ≈ 0.333, so the fallback is
    /// returned. Margin 200 of 400 is 0.5, which is larger, so the result is (1 − 0.333) × 200 ≈
    /// 133.3.
    /// </summary>
    private static float FitMargin(float margin, float extent, float offset, float range, float fallback)
    {
        float a = (margin / extent);
        float b = (offset / range);
        if (!(a <= b))
        {
            return ((1.0F - b) * margin);
        }
        return fallback;
    }
    /// <summary>
    /// Runs only when sns() and snj() are both false. Label height plus the gap adnd goes to adns
    /// (the top) when soz() is false and to adnn otherwise; the other side gets adng.
    /// </summary>
    private void LayoutCategoryMargins()
    {
        float a = 0.0F;
        if (!adna.sns())
        {
            if (!adna.snj())
            {
                a = GetCategoryLabelHeight() + adnd;
                adns = (adna.soz() ? adng : a);
                adnn = (adna.soz() ? a : adng);
            }
        }
    }
    /// <summary>
    /// Value-label width plus adne goes to adnp (the left) when soz() is set and to adnr otherwise.
    /// </summary>
    private void LayoutValueMargins()
    {
        float a = default(float);
        float b = default(float);
        float c = default(float);
        if (!adnh.sns())
        {
            if (!adnh.snj())
            {
                a = GetValueLabelWidth() + adne;
                adnp = (adnh.soz() ? a : adnf);
                adnr = (adnh.soz() ? adnf : a);
            }
        }
        b = GetLabelOverflow(true);
        c = GetLabelOverflow(false);
        // Raises each side margin to at least the overflow of the adna edge labels, then
        // recomputes the overflow. The loop exits after a pass that raises neither margin.
        while ((adnp < b || adnr < c))
        {
            adnp = System.Math.Max(adnp, b);
            adnr = System.Math.Max(adnr, c);
            b = GetLabelOverflow(true);
            c = GetLabelOverflow(false);
        }
    }
    /// <summary>
    /// Returns how far the first or last adna label reaches past the plot edge. When spb() is set,
    /// the start side reads the last label.
    /// </summary>
    private float GetLabelOverflow(bool atStart)
    {
        if (adna.sns())
        {
            return 0.0F;
        }
        if (adna.snj())
        {
            return 0.0F;
        }
        bool a = false;
        if ((atStart))
        {
            a = !adna.spb();
        }
        else
        {
            a = adna.spb();
        }
        System.Drawing.SizeF b = GetEdgeLabelSize(a);
        // An unrotated label overflows by half its width, for example 20 for a width of 40. The
        // overflow is 0 when sor() is set, because the half-step already moves labels inward.
        if (!AreCategoryLabelsRotated())
        {
            if (adna.sor())
            {
                return 0.0F;
            }
            return b.Width / 2.0F;
        }
        // A rotated label overflows only on the side where atStart equals soz(). With sor() set,
        // half a step is subtracted from that overflow.
        float c = GetRotatedExtent(b);
        if (atStart != adna.soz())
        {
            return 0.0F;
        }
        if (adna.sor())
        {
            return c - GetCategoryStep() / 2.0F;
        }
        return c;
    }
    /// <summary>
    /// Starts at the first or last adna label and walks inward past entries whose udh() is 0.
    /// </summary>
    private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
    {
        int b = default(int);
        if ((fromStart))
        {
            b = 0;
        }
        else
        {
            b = adna.sos().Length - 1;
        }
        int c = b;
        ChartDataPoint a = adna.sos()[c];
        if ((fromStart))
        {
            while ((a.udh() == 0 && c < adna.sos().Length))
            {
                a = adna.sos()[c++];
            }
        }
        else
        {
            while ((a.udh() == 0 && c >= 0))
            {
                a = adna.sos()[c--];
            }
        }
        ChartTextLayout e = a.__n5feceb66ffc86f38d952786c(adnc.adou(), adna.som(), adna.soi(), adnc);
        System.Drawing.RectangleF d = e.aiwe();
        return d.Size;
    }
    /// <summary>
    /// Width and height are maximised separately, so the result may combine two different labels.
    /// An empty array yields 0×0.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(ChartDataPoint[] points, ChartAxis axis)
    {
        float a = 0.0F;
        float b = 0.0F;
        int c = 0;
        while ((c < points.Length))
        {
            ChartTextLayout d = points[c].__n5feceb66ffc86f38d952786c(adnc.adou(), axis.som(), axis.soi(), adnc);
            a = System.Math.Max(a, d.aiwe().Width);
            b = System.Math.Max(b, d.aiwe().Height);
            c++;
        }
        return new System.Drawing.SizeF(a, b);
    }
    /// <summary>
    /// Each side of a box turned 45 degrees adds its length over √2. For example, a 40×10 box gives
    /// 28.28 + 7.07 ≈ 35.36.
    /// </summary>
    private static float GetRotatedExtent(System.Drawing.SizeF size)
    {
        float a = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2.0F));
        float b = (float)System.Math.Sqrt((double)(size.Height * size.Height / 2.0F));
        return (a + b);
    }
}
