using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents a renderer for cartesian plane.
/// </summary>
internal class sprᬁ : sprὸ
{
    #region Ctors

    /// <summary>
    /// Initializes a new instance of the <see cref="sprᬁ"/> class.
    /// </summary>
    internal sprᬁ(sprṌ primary, sprṌ secondary, sprᯇ parentPlot,
        RectangleF plotArea, bool rotateGraphics)
        : base(primary, secondary, parentPlot, plotArea)
    {
        ᜂ(rotateGraphics);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets a type of the chart.
    /// Always returns a DmlChartPlaneType.Cartesian.
    /// </summary>
    public override DmlChartPlaneType __n956e6de7a9f35b6174829277()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Gets the vertical distance per unit of the primary axis.
    /// </summary>
    private float PrimaryFactor
    {
        get { return ᜤ() / kpy.gre(); }
    }

    /// <summary>
    /// Gets the horizontal distance per unit of the secondary axis.
    /// </summary>
    private float SecondaryFactor
    {
        get { return ᜢ() / kpr.gre(); }
    }

    /// <summary>
    /// Gets the distance between the origin and the start of the primary axis.
    /// </summary>
    private float PrimaryOffset
    {
        get
        {
            float offset;
            if (kpy.grh())
                offset = kpy.grf() - kpy.ᜆ();
            else
                offset = kpy.ᜆ() - kpy.ᜋ();

            // Only the distance matters, whichever way the axis runs.
            return Math.Abs(offset);
        }
    }

    /// <summary>
    /// Gets the remaining range of the primary axis beyond its offset.
    /// </summary>
    private float PrimaryRemainder
    {
        get { return kpy.gre() - PrimaryOffset; }
    }

    /// <summary>
    /// Gets the distance between the origin and the start of the secondary axis.
    /// </summary>
    private float SecondaryOffset
    {
        get
        {
            float offset;
            // A reversed axis measures its offset from the far end.
            if (kpr.grh())
                offset = kpr.grf() - kpr.ᜆ();
            else
                offset = kpr.ᜆ() - kpr.ᜋ();

            return Math.Abs(offset);
        }
    }

    /// <summary>
    /// Gets the remaining range of the secondary axis beyond its offset.
    /// </summary>
    private float SecondaryRemainder
    {
        get { return kpr.gre() - SecondaryOffset; }
    }

    /// <summary>
    /// Gets whether the secondary labels are too wide and have to be rotated.
    /// </summary>
    private bool RotateSecondaryLabels
    {
        // Labels rotate when the widest one is wider than the space between two labelled ticks.
        // With an interval of 20 and an order of 2 that space is 40, so a label 45 wide causes
        // rotation.
        get { return SecondaryLabelWidth > SecondaryInterval * SecondaryOrder; }
    }

    /// <summary>
    /// Gets the widest label of the primary axis.
    /// </summary>
    private float PrimaryLabelWidth
    {
        get { return PrimaryAxisSize.Width; }
    }

    /// <summary>
    /// Gets the widest label of the secondary axis.
    /// </summary>
    private float SecondaryLabelWidth
    {
        get { return SecondaryAxisSize.Width; }
    }

    /// <summary>
    /// Gets the height taken by the secondary labels.
    /// </summary>
    private float SecondaryLabelHeight
    {
        get
        {
            if (!RotateSecondaryLabels)
                return SecondaryAxisSize.Height;

            return GetLabelPadding(SecondaryAxisSize);
        }
    }

    /// <summary>
    /// Gets the distance between two primary ticks.
    /// </summary>
    private float ScaleFactor
    {
        get { return ᜤ() / (kpy.grd().Length - 1); }
    }

    /// <summary>
    /// Gets the step between labelled primary ticks.
    /// </summary>
    private int PrimaryOrder
    {
        get { return sprᾫ.ᜀ(ScaleFactor, kpy.grb(), kpt); }
    }

    /// <summary>
    /// Gets the distance between two secondary ticks.
    /// </summary>
    private float SecondaryInterval
    {
        get { return ᜢ() / (kpr.grd().Length - 1); }
    }

    /// <summary>
    /// Gets the step between labelled secondary ticks.
    /// </summary>
    private int SecondaryOrder
    {
        get { return sprᾫ.ᜀ(SecondaryInterval, kpr.grb(), kpt); }
    }

    /// <summary>
    /// Gets the vertical shift of category values.
    /// </summary>
    private float YCategoryShift
    {
        get
        {
            if (!kpy.ᜪ())
                return 0f;

            // Category values are centred half a tick interval from the tick.
            return ScaleFactor / 2f;
        }
    }

    /// <summary>
    /// Gets the horizontal shift of category values.
    /// </summary>
    private float XCategoryShift
    {
        get
        {
            if (!kpr.ᜪ())
                return 0f;

            return SecondaryInterval / 2f;
        }
    }

    /// <summary>
    /// Gets the size of the primary axis.
    /// </summary>
    private SizeF PrimaryAxisSize
    {
        get
        {
            // SizeF.Empty marks a size not yet measured. The label sizes are measured once and
            // then reused, but a measured size of zero is not cached and is measured again on each
            // read.
            if (primaryAxisSize == SizeF.Empty)
                primaryAxisSize = CalculateAxisSize(
                    kpy.grd(), kpy);
            return primaryAxisSize;
        }
    }

    /// <summary>
    /// Gets the size of the secondary axis.
    /// </summary>
    private SizeF SecondaryAxisSize
    {
        get
        {
            if (secondaryAxisSize == SizeF.Empty)
                secondaryAxisSize = CalculateAxisSize(kpr.grd(), kpr);
            return secondaryAxisSize;
        }
    }

    #endregion // Properties

    #region Methods

    /// <summary>
    /// Gets the point where both axes cross.
    /// </summary>
    public override PointF __n7e6de8310002e8a3b1672ab1()
    {
        return this.ParsePointInternal(kpr.ᜆ(), kpy.ᜆ());
    }

    /// <summary>
    /// Scales the a <see cref="PointF"/> to the primary and secondary axes.
    /// </summary>
    /// <param name="x">The first value.</param>
    /// <param name="y">The second value.</param>
    /// <returns>
    /// A <see cref="PointF"/> that represents the scaled values using
    /// both axes.
    /// </returns>
    public override PointF ᜍ(float x, float y)
    {
        // The kpz flag decides which input value lies along the horizontal axis.
        float horizontal = kpz ? x : y;
        float vertical = kpz ? y : x;

        PointF scaled = this.ParsePointInternal(horizontal, vertical);

        // Category values sit halfway between ticks. The Y shift is subtracted because screen y
        // grows downward.
        return new PointF(
            scaled.X + XCategoryShift,
            scaled.Y - YCategoryShift);
    }

    #region Private parsing methods

    /// <summary>
    /// Parses a logical <see cref="PointF"/> to a rendercoordinate.
    /// </summary>
    /// <param name="x">The logical horizontal coordinate.</param>
    /// <param name="y">The logical vertical coordinate.</param>
    /// <returns>A <see cref="PointF"/> representing the logical point.</returns>
    private PointF ParsePointInternal(float x, float y)
    {
        // Values are made relative to each axis's start before they are scaled.
        x -= kpr.ᜋ();
        y -= kpy.ᜋ();

        // A reversed axis counts from the far edge. Screen y grows downward, so an unreversed
        // primary value is subtracted from the height. With height 200, factor 2 and y 30, top is
        // 140 before the margin is added.
        float left = kpr.grh()
            ? ᜢ() - x * SecondaryFactor
            : x * SecondaryFactor;
        // The left and top margins move the point from plot space into drawing space.
        left += kqf;

        float top = kpy.grh()
            ? y * PrimaryFactor
            : ᜤ() - y * PrimaryFactor;
        top += kqi;

        return new PointF(left, top);
    }

    #endregion // //Private parsing methods

    #region OnRender-methods

    /// <summary>
    /// Renders the minor and major secondary gridlines.
    /// </summary>
    protected override void ᜃ()
    {
        PointF start = ParsePointInternal(kpr.ᜆ(), kpy.ᜋ()),
            end = ParsePointInternal(kpr.ᜆ(), kpy.grf());

        //Gridlines.
        if (kpr.ᜩ() != null)
            OnRenderGridlines(kpr, start, end, true, false);
        if (kpr.gqw() != null)
            OnRenderGridlines(kpr, start, end, true, true);
    }

    /// <summary>
    /// Renders the minor and major primary gridlines.
    /// </summary>
    protected override void ᜁ()
    {
        PointF start = ParsePointInternal(kpr.ᜋ(), kpy.ᜆ()),
            end = ParsePointInternal(kpr.grf(), kpy.ᜆ());

        //Gridlines.
        if (kpy.ᜩ() != null)
            OnRenderGridlines(kpy, start, end, false, false);
        if (kpy.gqw() != null)
            OnRenderGridlines(kpy, start, end, false, true);
    }

    /// <summary>
    /// Renders one gridline for every major or minor tick of an axis.
    /// </summary>
    private void OnRenderGridlines(sprṌ axis, PointF start, PointF end, bool vertical, bool majorTicks)
    {
        iy[] ticks = majorTicks ? axis.grd() : axis.ᜥ();
        sprᱝ lineFormat = majorTicks ? axis.gqw() : axis.ᜩ();

        for (int i = 0; i < ticks.Length; i++)
        {
            iy tick = ticks[i];
            // The tick value is passed as both coordinates. Only the coordinate matching the
            // gridline direction is used below.
            PointF tickPoint = ParsePointInternal(tick.ᜀ(), tick.ᜀ());

            PointF lineStart = vertical
                ? new PointF(tickPoint.X, start.Y)
                : new PointF(start.X, tickPoint.Y);
            PointF lineEnd = vertical
                ? new PointF(tickPoint.X, end.Y)
                : new PointF(end.X, tickPoint.Y);

            this.ᜀ(lineStart, lineEnd, lineFormat, majorTicks);
        }
    }

    /// <summary>
    /// Renders the secondary axis line, tickmarks and labels.
    /// </summary>
    protected override void ᜀ()
    {
        PointF start = ParsePointInternal(kpr.ᜋ(), kpy.ᜆ()),
            end = ParsePointInternal(kpr.grf(), kpy.ᜆ());
        this.ᜀ(start, end, kpr.ᜊ());

        for (int i = 0; i < kpr.grd().Length; i++)
        {
            iy tick = kpr.grd()[i];
            PointF secondary = ParsePointInternal(tick.ᜀ(), kpy.ᜆ());

            // Tick marks point away from the plot, upward when the axis sits at the top.
            float tickEnd = kpr.ᜬ() == AxisPosition.Top
                ? secondary.Y - kps
                : secondary.Y + kps;

            PointF tickStart = new PointF(secondary.X, tickEnd);
            this.ᜀ(tickStart, secondary, kpr.ᜊ());

            // Only every SecondaryOrder-th tick gets a label, counting from the first tick. Tick
            // marks are still drawn for all ticks.
            if (i % SecondaryOrder == 0)
                ᜁ(tick, false);
        }
    }

    /// <summary>
    /// Renders the primary axis line, tickmarks and labels.
    /// </summary>
    protected override void ᜄ()
    {
        PointF start = ParsePointInternal(kpr.ᜆ(), kpy.ᜋ()),
            end = ParsePointInternal(kpr.ᜆ(), kpy.grf());
        this.ᜀ(start, end, kpy.ᜊ());

        for (int i = 0; i < kpy.grd().Length; i++)
        {
            iy tick = kpy.grd()[i];
            PointF primary = ParsePointInternal(kpr.ᜆ(), tick.ᜀ());

            // Tick marks point outward, to the left when the axis sits on the left.
            float tickEnd = kpy.ᜬ() == AxisPosition.Left
                ? primary.X - kqa
                : primary.X + kqa;

            PointF tickStart = new PointF(tickEnd, primary.Y);
            this.ᜀ(tickStart, primary, kpy.ᜊ());

            // Only every PrimaryOrder-th tick gets a label, counting from the first tick.
            if (i % PrimaryOrder == 0)
                ᜁ(tick, true);
        }
    }

    /// <summary>
    /// Renders the label of a tick, rotated when the secondary labels are crowded.
    /// </summary>
    protected override void ᜀ(iy tick, bool primary)
    {
        float x = primary ? kpr.ᜐ() : tick.ᜀ();
        float y = primary ? tick.ᜀ() : kpy.ᜐ();
        sprṌ axis = primary ? kpy : kpr;

        PointF location = ParsePointInternal(x, y);
        ti label = tick.ᜀ(kpt.ᜆ(), axis.grb(), axis.ᜊ(), kpt);

        float top = location.Y;
        float left = location.X;

        if (primary)
        {
            // The primary label is centred vertically on its tick. The axis side decides whether
            // it lies right of the anchor or fully to its left.
            top += -YCategoryShift - label.ᜁ().Height / 2f;
            left += !axis.ᜮ()
                ? kpv
                : -(label.ᜁ().Width + kpv);
        }
        else
        {
            // Secondary labels sit above the anchor or below it, depending on the axis side, with
            // a gap of kpu.
            top += !axis.ᜮ()
                ? -(label.ᜁ().Height + kpu)
                : kpu;

            // Unrotated labels are centred on the tick. Rotated labels are aligned by one edge so
            // the turn can pivot at the corner near the axis.
            if (!RotateSecondaryLabels)
                left += XCategoryShift - label.ᜁ().Width / 2f;
            else
                left += !axis.ᜮ()
                    ? XCategoryShift
                    : XCategoryShift - label.ᜁ().Width;
        }

        PointF drawingLocation = new PointF(left, top);
        label.ᜀ().ᜀ().ᜀ(drawingLocation.X, drawingLocation.Y);

        sprឧ group = new sprឧ();
        group.ᜁ((sprᯩ)label.ᜀ());

        if (!primary && RotateSecondaryLabels)
        {
            // The pivot is the label corner nearest the tick, so the rotated text hangs from its
            // tick.
            float pivotX = axis.ᜮ()
                ? drawingLocation.X + label.ᜁ().Width
                : drawingLocation.X;
            float pivotY = axis.ᜮ()
                ? drawingLocation.Y
                : drawingLocation.Y + label.ᜁ().Height;

            group.ᜀ(new spr៦());
            // The group is turned by −45 degrees around the pivot, not around the label centre.
            group.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
        }

        kpt.ᜄ().ᜁ((sprᯩ)group);
    }

    /// <summary>
    /// Gets the interval for the given number of major and minor units.
    /// </summary>
    internal float GetEnlargedInterval(int major, int minor)
    {
        float interval = kpz ? SecondaryInterval : ScaleFactor;

        // The minor count is taken as hundredths of a major unit. For major 2 and minor 5 the
        // divisor is 2.05, so an interval of 50 gives about 24.39.
        return interval / (major + minor / 100f);
    }

    #endregion // OnRender-methods

    #region PrimaryAxisMargin override methods

    /// <summary>
    /// Calculates the margins of the plot area.
    /// </summary>
    protected override void ᜂ()
    {
        // Ranges are applied last because they rework the margins the label passes produce.
        EnsureLateralMargins();
        EnsureVerticalMargins();
        ApplyMarginRanges();
    }

    /// <summary>
    /// Adjusts the margins to the ranges of the axes.
    /// </summary>
    private void ApplyMarginRanges()
    {
        #region Apply additional margin- ranges

        if (kpr.grg())
        {
            if (!kpr.ᜮ())
                kqi = GetRangeMargin(kqi, kqb.Height, PrimaryRemainder, kpy.gre(), kpx);
            else
                kqd = GetRangeMargin(kqd, kqb.Height, PrimaryOffset, kpy.gre(), kpx);
        }

        if (kpy.grg())
        {
            if (!kpy.ᜮ())
                kqh = GetRangeMargin(kqh, kqb.Width, SecondaryRemainder, kpr.gre(), GetLabelOverhang(false));
            else
                kqf = GetRangeMargin(kqf, kqb.Width, SecondaryOffset, kpr.gre(), GetLabelOverhang(true));
        }

        #endregion

        // The reserves are applied after the range adjustments, so no margin ends up smaller than
        // kpw or kpx.
        EnsureMinimumMargins();
    }

    /// <summary>
    /// Keeps every margin at least at its reserve.
    /// </summary>
    private void EnsureMinimumMargins()
    {
        kqf = Math.Max(kqf, kpw);
        kqh = Math.Max(kqh, kpw);
        kqi = Math.Max(kqi, kpx);
        kqd = Math.Max(kqd, kpx);
    }
    #endregion // PrimaryAxisMargin override methods

    #region Private methods (margin)

    /// <summary>
    /// Gets radio between additional margins
    /// </summary>
    private static float GetRangeMargin(float margin, float size,
        float range, float axisRange, float fallback)
    {
        // This compares the share of the plot size the margin already takes with the share of the
        // axis range. For margin 40 and size 400, actual is 0.1. For range 30 of axisRange 100,
        // ratio is 0.3, so the fallback is returned. With margin 200, actual is 0.5, which exceeds
        // 0.3, so the result is 0.7 × 200 = 140.
        float actual = margin / size;
        float ratio = range / axisRange;

        if (actual <= ratio)
            return fallback;

        // The margin keeps only the share of itself not covered by the range ratio.
        return (1f - ratio) * margin;
    }

    /// <summary>
    /// Calculates the top and bottom margins from the secondary labels.
    /// </summary>
    private void EnsureVerticalMargins()
    {
        // An axis checked by these two calls gets no label room, and its margins are left as they
        // were.
        if (kpr.gqu() || kpr.ᜄ())
            return;

        float secondaryHeight = SecondaryLabelHeight + kpu;
        // Label room goes on the side the secondary labels occupy. The opposite side keeps only
        // the reserve kpx.
        kqi = kpr.ᜮ() ? kpx : secondaryHeight;
        kqd = kpr.ᜮ() ? secondaryHeight : kpx;
    }

    /// <summary>
    /// Calculates the left and right margins from the primary labels
    /// and the overhang of the secondary labels.
    /// </summary>
    private void EnsureLateralMargins()
    {
        if (!kpy.gqu() && !kpy.ᜄ())
        {
            // The primary labels take their width plus the gap kpv on their own side. The other
            // side keeps the reserve kpw.
            float primaryWidth = PrimaryLabelWidth + kpv;
            kqf = kpy.ᜮ() ? primaryWidth : kpw;
            kqh = kpy.ᜮ() ? kpw : primaryWidth;
        }

        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);

        // Each pass measures the overhangs again, because the rotation decision behind them is
        // recomputed from the current tick interval. The loop stops only when a pass finds both
        // margins covering freshly measured overhangs.
        while (kqf < leftOverhang || kqh < rightOverhang)
        {
            kqf = Math.Max(kqf, leftOverhang);
            kqh = Math.Max(kqh, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// Gets how far the outer secondary label reaches beyond the plot area.
    /// </summary>
    private float GetLabelOverhang(bool left)
    {
        // When the secondary axis is hidden or skipped, no label overhangs.
        if (kpr.gqu() || kpr.ᜄ())
            return 0f;

        // On a reversed axis the first tick lies at the right edge, so the left side measures from
        // the end.
        bool fromStart = left ? !kpr.grh() : kpr.grh();
        SizeF labelSize = MeasureEdgeLabel(fromStart);

        // An unrotated centred label reaches half its width past the edge tick. Category labels
        // sit half an interval inside the edge and do not reach past it.
        if (!RotateSecondaryLabels)
            return kpr.ᜪ() ? 0f : labelSize.Width / 2f;

        float padding = GetLabelPadding(labelSize);

        // Rotated labels overhang only on the side they lean toward.
        if (kpr.ᜮ() != left)
            return 0f;

        // For category axes the half-interval inset already absorbs part of the overhang.
        return kpr.ᜪ() ? padding - SecondaryInterval / 2f : padding;
    }

    /// <summary>
    /// Calculates the size of the outer label of the secondary (horizontal) axis.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        int index = fromStart ? 0 : kpr.grd().Length - 1;
        iy tick = kpr.grd()[index];

        if (fromStart)
        {
            // Ticks whose value from ᜈ() is zero are skipped while searching for the outer label.
            // The post-increment reads the current index before advancing it.
            while (tick.ᜈ() == 0 && index < kpr.grd().Length)
                tick = kpr.grd()[index++];
        }
        else
        {
            // This mirrors the loop above, walking back from the last tick.
            while (tick.ᜈ() == 0 && index >= 0)
                tick = kpr.grd()[index--];
        }

        ti label = tick.ᜀ(kpt.ᜆ(), kpr.grb(), kpr.ᜊ(), kpt);

        return label.ᜁ().Size;
    }

    /// <summary>
    /// Calculates the size of the largest label of an axis.
    /// </summary>
    private SizeF CalculateAxisSize(iy[] ticks, sprṌ axis)
    {
        float width = 0f, height = 0f;
        ti label;

        // Width and height are maximised separately, so the result may be larger than any single
        // label.
        for (int i = 0; i < ticks.Length; i++)
        {
            label = ticks[i].ᜀ(kpt.ᜆ(), axis.grb(), axis.ᜊ(), kpt);

            width = Math.Max(width, label.ᜁ().Width);
            height = Math.Max(height, label.ᜁ().Height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Gets the label padding for a specific angle.
    /// </summary>
    private static float GetLabelPadding(SizeF labelSize)
    {
        // A label tilted by 45 degrees spans w·cos45 + h·sin45 along either axis. Each square root
        // of v²/2 is v/√2, so a 20×10 label gives 14.14 + 7.07 = 21.21.
        float x = (float)Math.Sqrt(labelSize.Width * labelSize.Width / 2f);
        float y = (float)Math.Sqrt(labelSize.Height * labelSize.Height / 2f);

        return x + y;
    }

    #endregion // Private methods

    #endregion // Methods

    #region Fields

    private SizeF secondaryAxisSize = SizeF.Empty;
    private SizeF primaryAxisSize = SizeF.Empty;

    #endregion // Fields
}
