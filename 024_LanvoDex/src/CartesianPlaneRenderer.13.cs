/*
 * Lays out and draws a two-axis chart plane, mapping axis values to pixel points inside the plot
 * bounds. The ordinate axis pvo is mapped onto X and the abscissa axis pvv onto Y, each scaled by
 * its own unit length and shifted by the left margin pwb and top margin pwe. LayoutPlane first
 * reserves margin space for tick labels, then balances the margins against where the axes cross,
 * and then enforces minimum margins. Measurement helpers read the widest and tallest labels once
 * and cache them, and they decide whether ordinate labels are drawn rotated by 45 degrees. The
 * drawing overrides then use ValueToPoint to place gridlines, axis lines, tick marks and labels.
 */
using System;

using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal partial class CartesianPlaneRenderer : arc
{

    internal CartesianPlaneRenderer(wf primaryAxis, wf secondaryAxis, arf context, RectangleF bounds, bool layout)
        : base(primaryAxis, secondaryAxis, context, bounds)
    {

        // Both caches start empty, so the first call to OrdinateLabelSize or AbscissaLabelSize
        // measures the labels. They are set before ᜂ(layout) runs.
        this.cachedOrdinateLabelSize = SizeF.Empty;
        this.cachedAbscissaLabelSize = SizeF.Empty;

        this.ᜂ(layout);

    }



    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }



    /// <summary>
    /// Pixels per axis unit: the pixel length divided by kpu(). For example, 200 pixels over a kpu
    /// of 50 gives 4 pixels per unit.
    /// </summary>
    private float AbscissaUnitLength() { return this.ᜤ() / this.pvv.kpu(); }
    private float OrdinateUnitLength() { return this.ᜢ() / this.pvo.kpu(); }



    private float AbscissaLeadingSpan()
    {
        // When kpx() is set this is the distance from ᜆ to kpv, otherwise from ᜋ to ᜆ. The
        // trailing span is whatever remains of kpu.
        return Math.Abs(this.pvv.kpx() ? (this.pvv.kpv() - this.pvv.ᜆ()) : this.pvv.ᜆ() - this.pvv.ᜋ());
    }

    private float AbscissaTrailingSpan() { return this.pvv.kpu() - this.AbscissaLeadingSpan(); }



    private float OrdinateLeadingSpan()
    {
        return Math.Abs(this.pvo.kpx() ? (this.pvo.kpv() - this.pvo.ᜆ()) : this.pvo.ᜆ() - this.pvo.ᜋ());
    }

    private float OrdinateTrailingSpan() { return this.pvo.kpu() - this.OrdinateLeadingSpan(); }



    private bool OrdinateLabelsRotated()
    {
        // Rotation is chosen when the widest label cannot fit in the space between the labels that
        // are actually drawn. That space is the tick spacing times the label step.
        return this.OrdinateLabelWidth() > this.OrdinateTickSpacing() * this.OrdinateLabelStep();
    }



    private float AbscissaLabelWidth() { return this.AbscissaLabelSize().Width; }

    private float OrdinateLabelWidth() { return this.OrdinateLabelSize().Width; }



    private float OrdinateLabelHeight()
    {

        if (this.OrdinateLabelsRotated())
            return RotatedExtent(this.OrdinateLabelSize());

        return this.OrdinateLabelSize().Height;

    }



    private float AbscissaTickSpacing()
    {
        // Fewer than two ticks keep the divisor at one.
        return this.ᜤ() / Math.Max(this.pvv.kpt().Length - 1, 1);
    }

    private int AbscissaLabelStep()
    {
        return aua.ᜀ(this.AbscissaTickSpacing(), this.pvv.kpr(), this.pvq);
    }



    private float OrdinateTickSpacing()
    {
        return this.ᜢ() / Math.Max(this.pvo.kpt().Length - 1, 1);
    }

    private int OrdinateLabelStep()
    {
        return aua.ᜀ(this.OrdinateTickSpacing(), this.pvo.kpr(), this.pvq);
    }



    private float OrdinateCategoryOffset()
    {
        // When ᜪ() is set, points sit halfway between ticks rather than on them.
        return this.pvo.ᜪ() ? this.OrdinateTickSpacing() / 2f : 0f;
    }



    private float AbscissaCategoryOffset()
    {
        return this.pvv.ᜪ() ? this.AbscissaTickSpacing() / 2f : 0f;
    }



    private SizeF OrdinateLabelSize()
    {

        // IsEmpty is also true for a measured size of zero by zero, so in that case the labels are
        // measured again on every call.
        if (this.cachedOrdinateLabelSize.IsEmpty)
            this.cachedOrdinateLabelSize = this.MeasureLabels(this.pvo.kpt(), this.pvo);

        return this.cachedOrdinateLabelSize;

    }

    private SizeF AbscissaLabelSize()
    {

        if (this.cachedAbscissaLabelSize.IsEmpty)
            this.cachedAbscissaLabelSize = this.MeasureLabels(this.pvv.kpt(), this.pvv);

        return this.cachedAbscissaLabelSize;

    }



    public override PointF OriginPoint()
    {
        return this.ValueToPoint(this.pvo.ᜆ(), this.pvv.ᜆ());
    }



    public override PointF OffsetPoint(float first, float second)
    {

        // When pvw is set the two inputs are swapped. The result is then shifted by the half-tick
        // category offsets.
        float iX = this.pvw ? first : second;
        float iY = this.pvw ? second : first;

        PointF loc = this.ValueToPoint(iX, iY);

        return new PointF(loc.X + this.OrdinateCategoryOffset(), loc.Y - this.AbscissaCategoryOffset());

    }



    private PointF ValueToPoint(float ordinateValue, float abscissaValue)
    {

        // Values are taken relative to ᜋ before scaling. Abscissa values grow upward on screen
        // unless kpx() is set, and ordinate values grow rightward unless kpx() is set.
        ordinateValue -= this.pvo.ᜋ();
        abscissaValue -= this.pvv.ᜋ();

        float iX = this.pvo.kpx() ? (this.ᜢ() - ordinateValue * this.OrdinateUnitLength()) : ordinateValue * this.OrdinateUnitLength();
        // For example, with ᜤ of 200, 4 pixels per unit and a value 10 above ᜋ, a non-reversed
        // axis gives 200 - 40 = 160 before pwe is added.
        float iY = this.pvv.kpx() ? (abscissaValue * this.AbscissaUnitLength()) : (this.ᜤ() - abscissaValue * this.AbscissaUnitLength());

        iX += this.pwb;
        iY += this.pwe;

        return new PointF(iX, iY);

    }


    protected override void DrawOrdinateGridlines()
    {

        // The gridlines span the full abscissa range at the ordinate crossing value. Minor lines
        // are drawn first, then major lines, and only when the matching line style is present.
        PointF origin = this.ValueToPoint(this.pvo.ᜆ(), this.pvv.ᜋ()), end = this.ValueToPoint(this.pvo.ᜆ(), this.pvv.kpv());

        if (this.pvo.ᜩ() != null)
            this.DrawGridlines(this.pvo, origin, end, true, false);

        if (this.pvo.kpm() != null)
            this.DrawGridlines(this.pvo, origin, end, true, true);

    }

    protected override void DrawAbscissaGridlines()
    {

        PointF origin = this.ValueToPoint(this.pvo.ᜋ(), this.pvv.ᜆ()), end = this.ValueToPoint(this.pvo.kpv(), this.pvv.ᜆ());

        if (this.pvv.ᜩ() != null)
            this.DrawGridlines(this.pvv, origin, end, false, false);

        if (this.pvv.kpm() != null)
            this.DrawGridlines(this.pvv, origin, end, false, true);

    }



    private void DrawGridlines(wf axis, PointF axisStart, PointF axisEnd, bool isOrdinate, bool isMajor)
    {

        zn[] ticks = isMajor ? axis.kpt() : axis.ᜥ();

        acm line = isMajor ? axis.kpm() : axis.ᜩ();


        foreach (zn c in ticks)
        {

            // Only one coordinate of the mapped point is used, depending on the axis.
            PointF point = this.ValueToPoint(c.ᜀ(), c.ᜀ());

            PointF start = isOrdinate ? new PointF(point.X, axisStart.Y) : new PointF(axisStart.X, point.Y);
            PointF end = isOrdinate ? new PointF(point.X, axisEnd.Y) : new PointF(axisEnd.X, point.Y);

            this.ᜀ(start, end, line, isMajor);

        }
    }



    protected override void DrawOrdinateLabels()
    {

        PointF start = this.ValueToPoint(this.pvo.ᜋ(), this.pvv.ᜆ()), end = this.ValueToPoint(this.pvo.kpv(), this.pvv.ᜆ());

        this.ᜀ(start, end, this.pvo.ᜊ());

        for (int i = 0; i < this.pvo.kpt().Length; i++)
        {

            zn tick = this.pvo.kpt()[i];
            PointF point = this.ValueToPoint(tick.ᜀ(), this.pvv.ᜆ());

            // Tick marks have length pvp and point up for a top-positioned axis, down otherwise.
            float tickY = this.pvo.ᜬ() == AxisPosition.Top ? point.Y - this.pvp : point.Y + this.pvp;

            this.ᜀ(new PointF(point.X, tickY), point, this.pvo.ᜊ());

            // Only every OrdinateLabelStep-th tick, counting from the first, gets a text label.
            if (i % this.OrdinateLabelStep() == 0)
                this.ᜁ(tick, false);

        }

    }



    protected override void DrawAbscissaLabels()
    {

        PointF start = this.ValueToPoint(this.pvo.ᜆ(), this.pvv.ᜋ()), end = this.ValueToPoint(this.pvo.ᜆ(), this.pvv.kpv());

        this.ᜀ(start, end, this.pvv.ᜊ());

        for (int i = 0; i < this.pvv.kpt().Length; i++)
        {

            zn tick = this.pvv.kpt()[i];
            PointF point = this.ValueToPoint(this.pvo.ᜆ(), tick.ᜀ());

            // Abscissa tick marks have length pvx and extend left or right depending on the axis
            // position.
            float tickX = this.pvv.ᜬ() == AxisPosition.Left ? point.X - this.pvx : point.X + this.pvx;

            this.ᜀ(new PointF(tickX, point.Y), point, this.pvv.ᜊ());

            if (i % this.AbscissaLabelStep() == 0)
                this.ᜁ(tick, true);

        }

    }



    protected override void DrawSeriesLabel(zn label, bool isAbscissa)
    {

        float x, y;

        PointF p0;
        wf axis;

        sprẫ text;

        float xOff, yOff;


        // The fixed coordinate comes from the other axis's ᜐ value, so the label sits on that axis
        // line.
        x = isAbscissa ? this.pvo.ᜐ() : label.ᜀ();
        y = isAbscissa ? label.ᜀ() : this.pvv.ᜐ();

        axis = isAbscissa ? this.pvv : this.pvo;

        p0 = this.ValueToPoint(x, y);

        text = label.ᜀ(this.pvq.ᜆ(), axis.kpr(), axis.ᜊ(), this.pvq);

        yOff = p0.Y;
        xOff = p0.X;


        if (isAbscissa)
        {
            // Abscissa labels are vertically centred on their point and placed left of the axis by
            // width plus pvs, or right of it by pvs, depending on ᜮ.
            yOff += -this.AbscissaCategoryOffset() - text.ᜁ().Height / 2f;
            xOff += axis.ᜮ() ? -(text.ᜁ().Width + this.pvs) : this.pvs;
        }
        else
        {
            yOff += axis.ᜮ() ? this.pvr : -(text.ᜁ().Height + this.pvr);

            // Unrotated ordinate labels are centred on the tick. Rotated ones are aligned by their
            // right or left edge so the -45 degree turn pivots at the corner nearest the tick.
            if (!this.OrdinateLabelsRotated())
                xOff += this.OrdinateCategoryOffset() - text.ᜁ().Width / 2f;
            else
                xOff += axis.ᜮ() ? this.OrdinateCategoryOffset() - text.ᜁ().Width : this.OrdinateCategoryOffset();
        }



        PointF position = new PointF(xOff, yOff);

        text.ᜀ().ᜀ().ᜀ(position.X, position.Y);



        ats group = new ats();

        group.ᜁ((sprᢷ)text.ᜀ());


        if (!isAbscissa && this.OrdinateLabelsRotated())
        {

            // The pivot is the corner of the text box touching the tick, matching the alignment
            // chosen above.
            float pivotX = axis.ᜮ() ? position.X + text.ᜁ().Width : position.X;
            float pivotY = axis.ᜮ() ? position.Y : position.Y + text.ᜁ().Height;

            group.ᜀ(new axg());
            group.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));

        }


        this.pvq.ᜄ().ᜁ((sprᢷ)group);

    }



    internal float ScaleFactor(int count, int gapPercent)
    {
        // Divides one tick slot among count items plus a gap given in percent of an item. For
        // example, a spacing of 60 with count 2 and gap 150 gives 60 / 3.5, about 17.14.
        return (this.pvw ? this.OrdinateTickSpacing() : this.AbscissaTickSpacing()) / (count + (float)gapPercent / 100f);
    }



    protected override void LayoutPlane()
    {
        // Order matters: the reserve steps set the margins that BalanceMargins then reads, and the
        // minimums are applied last.
        this.ReserveAbscissaLabelSpace();
        this.ReserveOrdinateLabelSpace();
        this.BalanceMargins();
    }

    private void BalanceMargins()
    {

        // When kpw() is set, the margin on the side chosen by ᜮ is scaled to the share of the
        // opposite axis that lies beyond the crossing point.
        if (this.pvo.kpw())
        {
            if (this.pvo.ᜮ())
                this.pwa = ScaleMargin(this.pwa, this.pvy.Height, this.AbscissaLeadingSpan(), this.pvv.kpu(), this.pvu);
            else
                this.pwe = ScaleMargin(this.pwe, this.pvy.Height, this.AbscissaTrailingSpan(), this.pvv.kpu(), this.pvu);
        }

        if (this.pvv.kpw())
        {
            if (this.pvv.ᜮ())
                this.pwb = ScaleMargin(this.pwb, this.pvy.Width, this.OrdinateLeadingSpan(), this.pvo.kpu(), this.OrdinateOverhang(true));
            else
                this.pwd = ScaleMargin(this.pwd, this.pvy.Width, this.OrdinateTrailingSpan(), this.pvo.kpu(), this.OrdinateOverhang(false));
        }

        this.ApplyMinimumMargins();

    }



    private void ApplyMinimumMargins()
    {
        // Horizontal margins are floored at pvt and vertical margins at pvu.
        this.pwb = Math.Max(this.pwb, this.pvt);
        this.pwd = Math.Max(this.pwd, this.pvt);
        this.pwe = Math.Max(this.pwe, this.pvu);
        this.pwa = Math.Max(this.pwa, this.pvu);
    }



    private static float ScaleMargin(float margin, float extent, float span, float range, float fallback)
    {

        float marginRatio = margin / extent;
        float spanRatio = span / range;

        // The negated comparison also takes this branch when a ratio is NaN. For example, margin
        // 40 over extent 400 is 0.1. A span of 1 over 20 is 0.05, giving 0.95 × 40 = 38, while a
        // span of 5 over 20 is 0.25 and returns the fallback.
        if (!(marginRatio <= spanRatio))
            return (1f - spanRatio) * margin;

        return fallback;

    }



    private void ReserveOrdinateLabelSpace()
    {
        // Label space is skipped when ᜄ() or kpk() is set. Otherwise the label side gets the label
        // height plus pvr and the other side gets pvu.
        if (!this.pvo.ᜄ() && !this.pvo.kpk())
        {
            float docky = this.OrdinateLabelHeight() + this.pvr;
            this.pwe = this.pvo.ᜮ() ? this.pvu : docky;
            this.pwa = this.pvo.ᜮ() ? docky : this.pvu;
        }

    }


    private void ReserveAbscissaLabelSpace()
    {
        if (!this.pvv.ᜄ() && !this.pvv.kpk())
        {

            float dockx = this.AbscissaLabelWidth() + this.pvs;
            this.pwb = this.pvv.ᜮ() ? dockx : this.pvt;
            this.pwd = this.pvv.ᜮ() ? this.pvt : dockx;

        }

        // Overhang is recomputed after each widening, and the loop stops once both margins cover
        // it.
        float leading = this.OrdinateOverhang(true), trailing = this.OrdinateOverhang(false);

        while (this.pwb < leading || this.pwd < trailing)
        {

            this.pwb = Math.Max(this.pwb, leading);
            this.pwd = Math.Max(this.pwd, trailing);

            leading = this.OrdinateOverhang(true);
            trailing = this.OrdinateOverhang(false);

        }
    }



    private float OrdinateOverhang(bool leading)
    {

        if (this.pvo.kpk() || this.pvo.ᜄ())
            return 0f;

        // The leading edge uses the first tick unless the axis is reversed by kpx.
        SizeF size = this.EdgeLabelSize(leading ? !this.pvo.kpx() : this.pvo.kpx());

        if (!this.OrdinateLabelsRotated())
            return this.pvo.ᜪ() ? 0f : size.Width / 2f;

        float extent = RotatedExtent(size);
        bool onSide = leading ? this.pvo.ᜮ() : !this.pvo.ᜮ();

        // A rotated label only spills on the side given by ᜮ. A between-tick label already has
        // half a tick of room.
        if (!onSide)
            return 0f;

        return this.pvo.ᜪ() ? extent - this.OrdinateTickSpacing() / 2f : extent;

    }



    private SizeF EdgeLabelSize(bool fromStart)
    {

        zn[] labels = this.pvo.kpt();
        int index = fromStart ? 0 : labels.Length - 1;
        zn label = labels[index];

        if (fromStart)
        {
            // Ticks whose ᜈ() is zero are skipped inward, stopping at the far end of the array.
            // The array must hold at least one tick.
            while (label.ᜈ() == 0 && index < labels.Length - 1)
                label = labels[++index];
        }
        else
        {
            while (label.ᜈ() == 0 && index > 0)
                label = labels[--index];
        }

        sprẫ text = label.ᜀ(this.pvq.ᜆ(), this.pvo.kpr(), this.pvo.ᜊ(), this.pvq);

        return text.ᜁ().Size;

    }



    private SizeF MeasureLabels(zn[] labels, wf axis)
    {

        float height = 0f, width = 0f;
        int i;

        for (i = 0; i < labels.Length; i++)
        {
            sprẫ axisTextMetric = labels[i].ᜀ(pvq.ᜆ(), axis.kpr(), axis.ᜊ(), pvq);

            // Width and height are maximised separately, so they may come from different labels.
            // An empty array yields zero by zero.
            width = Math.Max(width, axisTextMetric.ᜁ().Width);
            height = Math.Max(height, axisTextMetric.ᜁ().Height);
        }

        return new SizeF(width, height);

    }



    private static float RotatedExtent(SizeF size)
    {

        // These are the projections of each side at 45 degrees. For example, a 40 × 10 label gives
        // 28.28 + 7.07 = 35.36.
        float width = (float)Math.Sqrt((double)((size.Width * size.Width) / 2));
        float height = (float)Math.Sqrt((double)((size.Height * size.Height) / 2));

        return width + height;

    }

}
