/// <summary>
/// Maps pairs of axis values onto a rectangular plot area and draws the axis lines, tick marks,
/// grid lines and tick labels for a two-axis Cartesian chart, with mdp driving horizontal positions
/// and mdw driving vertical ones. Layout reserves margins in a fixed order: room for value labels,
/// then room for category labels, then changes for axes that cross inside the range, then minimum
/// margins. ToPlanePoint does every value-to-pixel conversion and adds the left margin mec and the
/// top margin mef. Label sizes are measured once and cached in two fields, which several spacing
/// and rotation checks read.
/// </summary>
internal class CartesianPlaneRenderer : BaseChartPlane {
    private System.Drawing.SizeF categoryLabelSize;
    private System.Drawing.SizeF valueLabelSize;

    internal CartesianPlaneRenderer(ChartAxis firstAxis, ChartAxis secondAxis, sprួ context, System.Drawing.RectangleF bounds, bool layoutOption) : base(firstAxis, secondAxis, context, bounds)
    {
        // Both label-size caches start empty, so the first read of MaxCategoryLabelSize or
        // MaxValueLabelSize measures the labels.
        categoryLabelSize = System.Drawing.SizeF.Empty;
        valueLabelSize = System.Drawing.SizeF.Empty;
        ᜂ(layoutOption);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float VerticalScale()
    {
        return ᜤ() / mdw.ict();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float HorizontalScale()
    {
        return ᜠ() / mdp.ict();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float VerticalCrossDistance()
    {
        if (mdw.icw()) {
            return System.Math.Abs(mdw.icu() - mdw.ᜆ());
        }
        return System.Math.Abs(mdw.ᜆ() - mdw.ᜋ());
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float VerticalCrossRemainder()
    {
        return mdw.ict() - VerticalCrossDistance();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float HorizontalCrossDistance()
    {
        if (mdp.icw()) {
            return System.Math.Abs(mdp.icu() - mdp.ᜆ());
        }
        return System.Math.Abs(mdp.ᜆ() - mdp.ᜋ());
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float HorizontalCrossRemainder()
    {
        return mdp.ict() - HorizontalCrossDistance();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private bool IsCategoryLabelRotated()
    {
        // Labels are rotated when the widest one does not fit in the space between two labelled
        // ticks. For example, a width of 60 with a spacing of 25 and a step of 2 gives 60 > 50, so
        // the labels are rotated.
        return CategoryLabelWidth() > CategoryTickSpacing() * CategoryLabelStep();
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float ValueLabelWidth()
    {
        return MaxValueLabelSize().Width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float CategoryLabelWidth()
    {
        return MaxCategoryLabelSize().Width;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float CategoryLabelHeight()
    {
        // A rotated label takes the height of its 45-degree projection, not its plain height.
        if (IsCategoryLabelRotated()) {
            return RotatedHeight(MaxCategoryLabelSize());
        }
        return MaxCategoryLabelSize().Height;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float ValueTickSpacing()
    {
        // Divides by the tick count minus one. Fewer than two ticks keep the divisor at one.
        return ᜤ() / System.Math.Max(mdw.ics().Length - 1, 1);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private int ValueLabelStep()
    {
        return ChartMath.ᜀ(ValueTickSpacing(), mdw.icq(), mdr);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float CategoryTickSpacing()
    {
        // Same as the value spacing.
        return ᜠ() / System.Math.Max(mdp.ics().Length - 1, 1);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private int CategoryLabelStep()
    {
        return ChartMath.ᜀ(CategoryTickSpacing(), mdp.icq(), mdr);
    }
    /// <summary>
    /// When ᜪ() is set, points and category labels move half a tick spacing to the right.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private float CategoryOffset()
    {
        if (!mdp.ᜪ()) {
            return 0f;
        }
        return CategoryTickSpacing() / 2f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private float ValueOffset()
    {
        if (!mdw.ᜪ()) {
            return 0f;
        }
        return ValueTickSpacing() / 2f;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private System.Drawing.SizeF MaxCategoryLabelSize()
    {
        // An empty tick list measures as zero, which IsEmpty treats as unset, so the labels are
        // measured again on every call.
        if (categoryLabelSize.IsEmpty) {
            categoryLabelSize = this.MeasureLabels(mdp.ics(), mdp);
        }
        return categoryLabelSize;
    }
    [System.Runtime.CompilerServices.SpecialName]
    private System.Drawing.SizeF MaxValueLabelSize()
    {
        if (valueLabelSize.IsEmpty) {
            valueLabelSize = this.MeasureLabels(mdw.ics(), mdw);
        }
        return valueLabelSize;
    }
    public override System.Drawing.PointF Origin()
    {
        return this.ToPlanePoint(mdp.ᜆ(), mdw.ᜆ());
    }
    public override System.Drawing.PointF TransformPoint(float first, float second)
    {
        // When mdx is set, the first argument is horizontal; otherwise the two arguments swap
        // axes.
        float horizontal;
        if (mdx) {
            horizontal = first;
        } else {
            horizontal = second;
        }
        float vertical;
        if (mdx) {
            vertical = second;
        } else {
            vertical = first;
        }
        System.Drawing.PointF point = this.ToPlanePoint(horizontal, vertical);
        // Offsets move the point right by half a category spacing and up by half a value spacing
        // when the matching ᜪ() flag is set.
        return new System.Drawing.PointF(point.X + CategoryOffset(), point.Y - ValueOffset());
    }
    /// <summary>
    /// Converts axis values to pixels. The value is first made relative to ᜋ() and then scaled. x
    /// runs right unless mdp.icw() reverses it, and y runs up the screen unless mdw.icw() reverses
    /// it. Take ᜋ()=0, a value of 5, a scale of 10 and mec=20 with no reversal: x is 5*10+20=70.
    /// </summary>
    private System.Drawing.PointF ToPlanePoint(float horizontalValue, float verticalValue)
    {
        horizontalValue -= mdp.ᜋ();
        verticalValue -= mdw.ᜋ();
        float x;
        if (mdp.icw()) {
            x = ᜠ() - horizontalValue * HorizontalScale();
        } else {
            x = horizontalValue * HorizontalScale();
        }
        x += mec;
        float y;
        if (mdw.icw()) {
            y = verticalValue * VerticalScale();
        } else {
            y = ᜤ() - verticalValue * VerticalScale();
        }
        y += mef;
        return new System.Drawing.PointF(x, y);
    }
    /// <summary>
    /// Grid lines for the horizontal axis are vertical lines that span the full vertical range from
    /// ᜋ() to icu(). Minor lines are drawn before major ones.
    /// </summary>
    protected override void DrawPrimaryAxis()
    {
        System.Drawing.PointF start = this.ToPlanePoint(mdp.ᜆ(), mdw.ᜋ());
        System.Drawing.PointF end = this.ToPlanePoint(mdp.ᜆ(), mdw.icu());
        if (mdp.ᜩ() != null) {
            this.DrawGridLines(mdp, start, end, true, false);
        }
        if (mdp.icl() != null) {
            this.DrawGridLines(mdp, start, end, true, true);
        }
    }
    protected override void DrawSecondaryAxis()
    {
        System.Drawing.PointF start = this.ToPlanePoint(mdp.ᜋ(), mdw.ᜆ());
        System.Drawing.PointF end = this.ToPlanePoint(mdp.icu(), mdw.ᜆ());
        if (mdw.ᜩ() != null) {
            this.DrawGridLines(mdw, start, end, false, false);
        }
        if (mdw.icl() != null) {
            this.DrawGridLines(mdw, start, end, false, true);
        }
    }
    /// <summary>
    /// Each tick value is passed as both coordinates because only one of them is used: X for
    /// vertical lines and Y for horizontal lines. The other end points come from start and end.
    /// </summary>
    private void DrawGridLines(ChartAxis axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool major)
    {
        spr᤺[] ticks;
        if (major) {
            ticks = axis.ics();
        } else {
            ticks = axis.ᜥ();
        }
        AxisLine line;
        if (major) {
            line = axis.icl();
        } else {
            line = axis.ᜩ();
        }
        for (int index = 0; index < ticks.Length; index++) {
            spr᤺ tick = ticks[index];
            System.Drawing.PointF position = this.ToPlanePoint(tick.ᜀ(), tick.ᜀ());
            System.Drawing.PointF lineStart;
            System.Drawing.PointF lineEnd;
            if (vertical) {
                lineStart = new System.Drawing.PointF(position.X, start.Y);
                lineEnd = new System.Drawing.PointF(position.X, end.Y);
            } else {
                lineStart = new System.Drawing.PointF(start.X, position.Y);
                lineEnd = new System.Drawing.PointF(end.X, position.Y);
            }
            this.ᜀ(lineStart, lineEnd, line, major);
        }
    }
    protected override void DrawCategoryTicks()
    {
        // The category axis line is drawn at the vertical crossing value mdw.ᜆ().
        System.Drawing.PointF axisStart = this.ToPlanePoint(mdp.ᜋ(), mdw.ᜆ());
        System.Drawing.PointF axisEnd = this.ToPlanePoint(mdp.icu(), mdw.ᜆ());
        this.ᜀ(axisStart, axisEnd, mdp.ᜊ());
        for (int index = 0; index < mdp.ics().Length; index++) {
            spr᤺ tick = mdp.ics()[index];
            System.Drawing.PointF position = this.ToPlanePoint(tick.ᜀ(), mdw.ᜆ());
            float tickEndY;
            // Tick marks extend mdq pixels upward for a top axis and downward for any other
            // position.
            if (mdp.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top) {
                tickEndY = position.Y - mdq;
            }
            else {
                tickEndY = position.Y + mdq;
            }
            System.Drawing.PointF tickEnd = new System.Drawing.PointF(position.X, tickEndY);
            this.ᜀ(tickEnd, position, mdp.ᜊ());
            // Only every CategoryLabelStep-th tick gets a label, starting with the first, so
            // labels that do not fit are thinned out.
            if (index % CategoryLabelStep() == 0) {
                ᜁ(tick, false);
            }
        }
    }
    protected override void DrawValueTicks()
    {
        // The value axis line is drawn at the horizontal crossing value mdp.ᜆ().
        System.Drawing.PointF axisStart = this.ToPlanePoint(mdp.ᜆ(), mdw.ᜋ());
        System.Drawing.PointF axisEnd = this.ToPlanePoint(mdp.ᜆ(), mdw.icu());
        this.ᜀ(axisStart, axisEnd, mdw.ᜊ());
        for (int index = 0; index < mdw.ics().Length; index++) {
            spr᤺ tick = mdw.ics()[index];
            System.Drawing.PointF position = this.ToPlanePoint(mdp.ᜆ(), tick.ᜀ());
            float tickEndX;
            // Tick marks extend mdy pixels to the left for a left axis and to the right for any
            // other position.
            if (mdw.ᜬ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) {
                tickEndX = position.X - mdy;
            } else {
                tickEndX = position.X + mdy;
            }
            System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickEndX, position.Y);
            this.ᜀ(tickEnd, position, mdw.ᜊ());
            if (index % ValueLabelStep() == 0) {
                ᜁ(tick, true);
            }
        }
    }
    /// <summary>
    /// Places one tick label. Value labels are anchored at mdp.ᜐ() and category labels at mdw.ᜐ().
    /// The label then moves off the anchor toward the side that the axis's ᜮ() flag selects.
    /// </summary>
    protected override void DrawSeriesLabel(spr᤺ tick, bool isValueLabel)
    {
        float horizontal;
        if (isValueLabel) {
            horizontal = mdp.ᜐ();
        } else {
            horizontal = tick.ᜀ();
        }
        float vertical;
        if (isValueLabel) {
            vertical = tick.ᜀ();
        } else {
            vertical = mdw.ᜐ();
        }
        ChartAxis axis;
        if (isValueLabel) {
            axis = mdw;
        } else {
            axis = mdp;
        }
        System.Drawing.PointF anchor = this.ToPlanePoint(horizontal, vertical);
        TextBlock text = tick.ᜀ(mdr.ᜆ(), axis.icq(), axis.ᜊ(), mdr);
        float y = anchor.Y;
        float x = anchor.X;
        if (isValueLabel) {
            // Value labels are centred vertically on the tick after the same half-spacing shift
            // that TransformPoint applies. They sit mdt pixels to the right of the anchor, or mdt
            // pixels to the left of it when ᜮ() is set.
            y += -ValueOffset() - text.ᜁ().Height / 2f;
            if (!axis.ᜮ()) {
                x += mdt;
            } else {
                x += -(text.ᜁ().Width + mdt);
            }
        } else {
            // Category labels sit mds pixels above the anchor, or mds pixels below it when ᜮ() is
            // set.
            if (!axis.ᜮ()) {
                y += -(text.ᜁ().Height + mds);
            } else {
                y += mds;
            }
            if (IsCategoryLabelRotated()) {
                if (!axis.ᜮ()) {
                    x += CategoryOffset();
                } else {
                    x += CategoryOffset() - text.ᜁ().Width;
                }
            } else {
                // Unrotated category labels are centred on the tick. Rotated labels are aligned by
                // one edge so they can turn about that corner.
                x += CategoryOffset() - text.ᜁ().Width / 2f;
            }
        }
        System.Drawing.PointF location = new System.Drawing.PointF(x, y);
        text.ᜀ().ᜀ().ᜀ(location.X, location.Y);
        GraphicGroup group = new GraphicGroup();
        group.ᜁ((DrawCommand)text.ᜀ());
        if (!isValueLabel && IsCategoryLabelRotated()) {
            float pivotX;
            if (axis.ᜮ()) {
                pivotX = location.X + text.ᜁ().Width;
            } else {
                pivotX = location.X;
            }
            float pivotY;
            if (!axis.ᜮ()) {
                pivotY = location.Y + text.ᜁ().Height;
            } else {
                pivotY = location.Y;
            }
            // The pivot is the anchor corner. With the flag set it is the top-right corner, so
            // the text swings away from the axis.
            group.ᜀ(new RotateTransform());
            group.ᜀ().ᜀ(-45f, new System.Drawing.PointF(pivotX, pivotY));
        }
        mdr.ᜄ().ᜁ((DrawCommand)group);
    }
    /// <summary>
    /// Divides the spacing of the axis chosen by mdx by the division count plus the gap as a
    /// fraction. For example, a spacing of 60 with 2 divisions and a gap of 150 gives 60/3.5, about
    /// 17.14.
    /// </summary>
    internal float ComputeScale(int divisions, int gapPercent)
    {
        float spacing;
        if (mdx) {
            spacing = CategoryTickSpacing();
        } else {
            spacing = ValueTickSpacing();
        }
        return spacing / (divisions + gapPercent / 100f);
    }
    protected override void Layout()
    {
        // The order matters: AdjustMarginsForCrossing reads the margins set by the two reserve
        // steps, and it finishes by applying the minimums.
        ReserveValueLabelSpace();
        ReserveCategoryLabelSpace();
        AdjustMarginsForCrossing();
    }
    private void AdjustMarginsForCrossing()
    {
        // An axis that crosses inside the range moves its labels away from the edge, so the edge
        // margin may shrink in proportion to where the crossing falls.
        if (mdp.icv()) {
            if (mdp.ᜮ()) {
                meb = ComputeCrossMargin(meb, mdz.Height, VerticalCrossDistance(), mdw.ict(), mdv);
            }
            else {
                mef = ComputeCrossMargin(mef, mdz.Height, VerticalCrossRemainder(), mdw.ict(), mdv);
            }
        }
        if (mdw.icv()) {
            if (mdw.ᜮ()) {
                // On the horizontal sides, the minimum is the overhang of the edge category label
                // rather than mdu.
                mec = ComputeCrossMargin(mec, mdz.Width, HorizontalCrossDistance(), mdp.ict(), GetLabelOverhang(true));
            }
            else {
                mee = ComputeCrossMargin(mee, mdz.Width, HorizontalCrossRemainder(), mdp.ict(), GetLabelOverhang(false));
            }
        }
        EnsureMinimumMargins();
    }
    /// <summary>
    /// mdu is the lower bound for the left and right margins, and mdv is the lower bound for the
    /// top and bottom margins.
    /// </summary>
    private void EnsureMinimumMargins()
    {
        mec = System.Math.Max(mec, mdu);
        mee = System.Math.Max(mee, mdu);
        mef = System.Math.Max(mef, mdv);
        meb = System.Math.Max(meb, mdv);
    }
    /// <summary>
    /// If the margin fills no larger a share of the length than the crossing fills of the range,
    /// only the minimum is kept. Otherwise the margin is scaled down. For example, 80/400=0.2 is
    /// greater than 10/100=0.1, so the result is 0.9*80=72; with 40/400=0.1 the result is the
    /// minimum.
    /// </summary>
    private static float ComputeCrossMargin(float margin, float length, float crossDistance, float range, float minimum)
    {
        float marginRatio = margin / length;
        float crossRatio = crossDistance / range;
        if (marginRatio <= crossRatio) {
            return minimum;
        }
        return (1f - crossRatio) * margin;
    }
    private void ReserveCategoryLabelSpace()
    {
        // Space is reserved only when neither icj() nor ᜄ() is set. The side opposite the labels
        // gets the minimum mdv.
        if (!mdp.icj() && !mdp.ᜄ()) {
            float space = CategoryLabelHeight() + mds;
            mef = mdp.ᜮ() ? mdv : space;
            meb = mdp.ᜮ() ? space : mdv;
        }
    }
    private void ReserveValueLabelSpace()
    {
        if (!mdw.icj() && !mdw.ᜄ()) {
            float space = ValueLabelWidth() + mdt;
            mec = mdw.ᜮ() ? space : mdu;
            mee = mdw.ᜮ() ? mdu : space;
        }
        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);
        // Margins grow to cover the overhang of the edge category labels. The overhangs are read
        // again after each widening, and the loop ends once both margins cover them.
        while (mec < leftOverhang || mee < rightOverhang) {
            mec = System.Math.Max(mec, leftOverhang);
            mee = System.Math.Max(mee, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }
    /// <summary>
    /// Returns how far the edge category label extends past the plot on one side. The left side
    /// uses the first tick unless mdp.icw() reverses the axis.
    /// </summary>
    private float GetLabelOverhang(bool leftSide)
    {
        if (mdp.icj() || mdp.ᜄ()) {
            return 0f;
        }
        bool fromStart;
        if (leftSide) {
            fromStart = !mdp.icw();
        }
        else {
            fromStart = mdp.icw();
        }
        System.Drawing.SizeF size = this.GetEdgeLabelSize(fromStart);
        if (IsCategoryLabelRotated()) {
            float rotatedHeight = RotatedHeight(size);
            // A rotated label leans to one side only, so only the side that matches ᜮ() needs
            // room.
            if (leftSide != mdp.ᜮ()) {
                return 0f;
            }
            if (mdp.ᜪ()) {
                return rotatedHeight - CategoryTickSpacing() / 2f;
            }
            return rotatedHeight;
        }
        if (mdp.ᜪ()) {
            return 0f;
        }
        // An unrotated label is centred on its edge tick, so half of its width hangs outside. With
        // the ᜪ() offset, it returns 0 instead.
        return size.Width / 2f;
    }
    private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
    {
        int index;
        if (fromStart) {
            index = 0;
        } else {
            index = mdp.ics().Length - 1;
        }
        spr᤺ tick = mdp.ics()[index];
        // Steps inward past ticks whose ᜈ() is zero until it reaches one to measure.
        while ((int)tick.ᜈ() == 0) {
            if (fromStart) {
                if (index >= mdp.ics().Length) {
                    break;
                }
                tick = mdp.ics()[index++];
            }
            else {
                if (index < 0) {
                    break;
                }
                tick = mdp.ics()[index--];
            }
        }
        TextBlock text = tick.ᜀ(mdr.ᜆ(), mdp.icq(), mdp.ᜊ(), mdr);
        System.Drawing.RectangleF bounds = text.ᜁ();
        return bounds.Size;
    }
    /// <summary>
    /// The widest and tallest labels are taken separately, so the result can combine sizes from two
    /// different labels.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(spr᤺[] ticks, ChartAxis axis)
    {
        float maxWidth = 0f;
        float maxHeight = 0f;
        for (int index = 0; index < ticks.Length; index++) {
            TextBlock text = ticks[index].ᜀ(mdr.ᜆ(), axis.icq(), axis.ᜊ(), mdr);
            float currentWidth = maxWidth;
            System.Drawing.RectangleF widthBounds = text.ᜁ();
            maxWidth = System.Math.Max(currentWidth, widthBounds.Width);
            float currentHeight = maxHeight;
            System.Drawing.RectangleF heightBounds = text.ᜁ();
            maxHeight = System.Math.Max(currentHeight, heightBounds.Height);
        }
        return new System.Drawing.SizeF(maxWidth, maxHeight);
    }
    /// <summary>
    /// Gives the vertical extent of a box turned 45 degrees, which is w/√2 + h/√2. For a 40 by 10
    /// label, that is about 28.28 + 7.07 = 35.36.
    /// </summary>
    private static float RotatedHeight(System.Drawing.SizeF size)
    {
        float widthPart = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
        float heightPart = (float)System.Math.Sqrt((double)(size.Height * size.Height / 2f));
        return widthPart + heightPart;
    }
}
