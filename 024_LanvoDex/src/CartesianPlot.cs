/*
 * Maps values on the two axes, lsz for x and lta for y, to pixel positions, and from those
 * positions builds gridlines, axis lines with tick marks, positioned labels and the plot label
 * block. ConvertToPlot is the single mapping that every drawing and layout method goes through,
 * and it adds the margins lsv (x) and lsx (y). UpdateLayout must run before drawing, because it
 * sets those margins (lsv, lsw, lsx, lsy) and the cached label wrap width ltk in a fixed order.
 * The axis-shape builders open a shape group with ltc.ᜀ, add the line and labels, then close it
 * with ltc.ᜂ.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlot : ChartPlane
{
    /// <summary>
    /// Both coordinates come from the ᜄ() value of each axis's ᜬ(), so the result is the pixel
    /// where the two axes meet.
    /// </summary>
    public override PointF GetOriginPoint()
    {
        return ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜄ());
    }

    /// <summary>
    /// When ltb is false the two inputs are swapped before mapping. The result is then moved right
    /// by the horizontal half step and up by the vertical half step, and each half step is 0 unless
    /// its axis's ᜨ() is true.
    /// </summary>
    public override PointF ApplyOffset(float A_0, float A_1)
    {
        float loc_1;
        float loc_2;
        if (ltb)
        {
            loc_1 = A_0;
            loc_2 = A_1;
        }
        else
        {
            loc_1 = A_1;
            loc_2 = A_0;
        }
        PointF loc_3 = ConvertToPlot(loc_1, loc_2);
        return new PointF(loc_3.X + GetHorizontalHalfStep(), loc_3.Y - GetVerticalHalfStep());
    }

    /// <summary>
    /// Example: with ᜋ() = 0, A_0 = 3, ᜯ() = 400 and lsz.ᜬ().ᜅ() = 4, the scale is 100 and x = 300
    /// + lsv. If lsz.ᜣ() is true, x = 400 - 300 + lsv = 100 + lsv.
    /// </summary>
    protected PointF ConvertToPlot(float A_0, float A_1)
    {
        // Shifting by ᜋ() makes an axis's ᜋ() value land at pixel offset 0 before scaling.
        A_0 -= lsz.ᜬ().ᜋ();
        A_1 -= lta.ᜬ().ᜋ();
        float loc_1;
        float loc_2;
        if (lsz.ᜣ())
        {
            loc_1 = ᜯ() - A_0 * GetHorizontalScale();
        }
        else
        {
            loc_1 = A_0 * GetHorizontalScale();
        }
        loc_1 += lsv;
        // Pixel y grows downward. So in the normal case larger values are subtracted from lth()
        // and sit higher, and a true lta.ᜣ() makes y grow with the value instead.
        if (lta.ᜣ())
        {
            loc_2 = A_1 * GetVerticalScale();
        }
        else
        {
            loc_2 = lth() - A_1 * GetVerticalScale();
        }
        loc_2 += lsx;
        return new PointF(loc_1, loc_2);
    }

    /// <summary>
    /// Both endpoints share the x of lsz's ᜄ() and span lta from ᜋ() to ᜈ(). DrawGridSegment keeps
    /// only their Y values and draws vertical lines at each lsz entry's x.
    /// </summary>
    protected override void DrawPrimaryGridlines()
    {
        PointF loc_1 = ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜋ());
        PointF loc_2 = ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜈ());
        if (lsz.ᜧ() != null) {
            DrawGridSegment(lsz, loc_1, loc_2, true, false);
        }
        if (lsz.lwk() != null) {
            DrawGridSegment(lsz, loc_1, loc_2, true, true);
        }
    }

    /// <summary>
    /// This mirrors the primary method: the endpoints span lsz horizontally at lta's ᜄ(), and one
    /// horizontal line is drawn per lta entry.
    /// </summary>
    protected override void DrawSecondaryGridlines()
    {
        PointF loc_1 = ConvertToPlot(lsz.ᜬ().ᜋ(), lta.ᜬ().ᜄ());
        PointF loc_2 = ConvertToPlot(lsz.ᜬ().ᜈ(), lta.ᜬ().ᜄ());
        if (lta.ᜧ() != null) {
            DrawGridSegment(lta, loc_1, loc_2, false, false);
        }
        if (lta.lwk() != null) {
            DrawGridSegment(lta, loc_1, loc_2, false, true);
        }
    }

    /// <summary>
    /// A_4 chooses between the ᜇ()/lwk() pair and the ᜊ()/ᜧ() pair. A_3 chooses whether a line
    /// takes its X from the entry (vertical) or its Y (horizontal), and the other coordinate always
    /// comes from A_1 and A_2.
    /// </summary>
    protected virtual void DrawGridSegment(AxisOwner A_0, PointF A_1, PointF A_2, bool A_3, bool A_4)
    {
        ChartDataPoint[] loc_5 = A_4 ? A_0.ᜬ().ᜇ() : A_0.ᜬ().ᜊ();
        ChartSeriesCollection loc_7 = A_4 ? A_0.lwk() : A_0.ᜧ();
        foreach (var tick in loc_5)
        {
            // The entry's value goes into both arguments so that the line can take either X or Y
            // from the same call, and the unused coordinate is discarded.
            var loc_6 = ConvertToPlot(tick.ᜀ(), tick.ᜀ());
            var loc_10 = A_3 ? new PointF(loc_6.X, A_1.Y) : new PointF(A_1.X, loc_6.Y);
            var loc_11 = A_3 ? new PointF(loc_6.X, A_2.Y) : new PointF(A_2.X, loc_6.Y);
            ᜀ(loc_10, loc_11, loc_7, A_4);
        }
    }

    /// <summary>
    /// The axis line runs along lta's ᜄ() from lsz's ᜋ() to ᜈ(). Each entry whose ᜃ() is true may
    /// get a tick and a label.
    /// </summary>
    protected override ChartShapeGroup BuildPrimaryAxisShapes()
    {
        PointF loc_1 = ConvertToPlot(lsz.ᜬ().ᜋ(), lta.ᜬ().ᜄ());
        PointF loc_2 = ConvertToPlot(lsz.ᜬ().ᜈ(), lta.ᜬ().ᜄ());
        var loc_4 = new ChartShapeGroup();
        ltc.ᜀ(loc_4);
        this.ᜀ(loc_1, loc_2, lsz.ᜅ());
        for (int loc_3 = 0; loc_3 < lsz.ᜬ().ᜇ().Length; loc_3++)
        {
            var loc_24 = lsz.ᜬ().ᜇ()[loc_3];
            if (!loc_24.ᜃ())
                continue;
            PointF loc_5 = ConvertToPlot(loc_24.ᜀ(), lta.ᜬ().ᜄ());
            // A Cross tick extends ᜑ() both ways. Inside and Outside extend only one end, and
            // which way depends on whether ᜍ() is Top or Bottom. Any other value leaves a
            // zero-length tick.
            if (lsz.lwl() != TickMark.None)
            {
                float loc_6 = loc_5.Y;
                float loc_7 = loc_5.Y;
                switch (lsz.lwl())
                {
                    case TickMark.Cross:
                        loc_6 += lsz.ᜑ();
                        loc_7 -= lsz.ᜑ();
                        break;
                    case TickMark.Inside:
                        loc_6 += lsz.ᜍ() == AxisPosition.Top ? lsz.ᜑ() : -lsz.ᜑ();
                        break;
                    case TickMark.Outside:
                        loc_6 += lsz.ᜍ() == AxisPosition.Bottom ? lsz.ᜑ() : -lsz.ᜑ();
                        break;
                }
                // An entry gets a tick when its index is 0, when ᜁ() is 0, or when the index is a
                // multiple of ᜁ(). The zero test comes first, so the modulo never divides by zero.
                // Example: with ᜁ() = 3, indices 0, 3 and 6 get ticks.
                if (loc_3 == 0 || lsz.ᜁ() == 0 || loc_3 % lsz.ᜁ() == 0)
                    this.ᜀ(new PointF(loc_5.X, loc_6), new PointF(loc_5.X, loc_7), lsz.ᜅ());
            }
            // When ltn exists and ltb is true, these labels are left out, so only the plot label
            // block shows text along this axis.
            if (ltn != null && ltb)
                continue;
            if (loc_3 % GetCategoryLabelInterval() != 0)
                continue;
            ᜁ(loc_24, false);
        }
        // ltc.ᜂ() closes the group that was opened with ltc.ᜀ(loc_4), so the line, ticks and
        // labels all end up in loc_4.
        ltc.ᜂ();
        return loc_4;
    }

    /// <summary>
    /// This mirrors BuildPrimaryAxisShapes for lta, with the tick directions chosen by Left or
    /// Right. Every visible entry gets a tick here, because there is no ᜁ() spacing filter.
    /// </summary>
    protected override ChartShapeGroup BuildSecondaryAxisShapes()
    {
        PointF loc_1 = ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜋ());
        PointF loc_2 = ConvertToPlot(lsz.ᜬ().ᜄ(), lta.ᜬ().ᜈ());
        var loc_4 = new ChartShapeGroup();
        ltc.ᜀ(loc_4);
        this.ᜀ(loc_1, loc_2, lta.ᜅ());
        for (int loc_3 = 0; loc_3 < lta.ᜬ().ᜇ().Length; loc_3++)
        {
            var loc_24 = lta.ᜬ().ᜇ()[loc_3];
            if (!loc_24.ᜃ())
                continue;
            PointF loc_5 = ConvertToPlot(lsz.ᜬ().ᜄ(), loc_24.ᜀ());
            if (lta.lwl() != TickMark.None)
            {
                float loc_6 = loc_5.X;
                float loc_7 = loc_5.X;
                switch (lta.lwl())
                {
                    case TickMark.Cross:
                        loc_6 += lta.ᜑ();
                        loc_7 -= lta.ᜑ();
                        break;
                    case TickMark.Inside:
                        loc_6 += lta.ᜍ() == AxisPosition.Left ? 
                            lta.ᜑ() : -lta.ᜑ();
                        break;
                    case TickMark.Outside:
                        loc_6 += lta.ᜍ() == AxisPosition.Right ?
                            lta.ᜑ() : -lta.ᜑ();
                        break;
                }
                this.ᜀ(new PointF(loc_6, loc_5.Y),
                    new PointF(loc_7, loc_5.Y), lta.ᜅ());
            }
            if (loc_3 % GetValueLabelInterval() != 0)
                continue;
            ᜁ(loc_24, true);
        }
        ltc.ᜂ();
        return loc_4;
    }

    /// <summary>
    /// A value label (A_1 true) sits at lsz's ᜆ() position and wraps to GetLabelWrapWidth. A
    /// category label sits at lta's ᜆ() position and wraps to ltk, the width set by
    /// FitCategoryLabels.
    /// </summary>
    protected override void LayoutElement(ChartDataPoint A_0, bool A_1)
    {
        float loc_6 = A_1 ? lsz.ᜬ().ᜆ() : A_0.ᜀ();
        float loc_7 = A_1 ? A_0.ᜀ() : lta.ᜬ().ᜆ();
        AxisOwner loc_4 = A_1 ? lta : lsz;
        PointF loc_1 = ConvertToPlot(loc_6, loc_7);
        float loc_5 = A_1 ? GetLabelWrapWidth() : ltk;
        TextLabel loc_3 = A_0.ᜀ(loc_5, loc_4.lwq(), loc_4.ᜅ(), ltc);
        PointF loc_2 = A_1 ? PlaceValueLabel(loc_4, loc_3, loc_1) : PlaceCategoryLabel(loc_4, loc_3, loc_1);
        loc_3.ᜃ().ᜀ().ᜀ(loc_2.X, loc_2.Y);
        ltc.ᜅ().ᜁ((ChartLayer)loc_3.ᜃ());
    }

    /// <summary>
    /// The plot label block is moved to the bottom, either lsy above ltd's bottom or its own ᜅ()
    /// height above it, and is shifted left of lsv by ltn.ᜆ(). When both lte and ltb are false it
    /// starts at x = 0.
    /// </summary>
    protected override void LayoutTitle()
    {
        if (ltn == null)
            return;
        float loc_1 = ltb ? lsv : 0;
        float loc_2 = ltb ? lsw : 0;
        ChartShapeGroup loc_3 = ltn.ᜁ(loc_1, loc_2);
        float loc_4 = lte ? ltd.Height - lsy : ltd.Height - ltn.ᜅ();
        float loc_5 = lsv - ltn.ᜆ();
        if (!lte && !ltb)
        {
            loc_5 = 0;
        }
        loc_3.ᜀ(new Matrix2());
        loc_3.ᜀ().ᜀ(loc_5, loc_4);
        ltc.ᜅ().ᜁ((ChartLayer)loc_3);
    }

    /// <summary>
    /// The label is centred vertically on the point, raised by the half step. It sits to the left
    /// of the point, by its width plus lta's ᜆ() gap, when ᜮ() is true, and otherwise to the right
    /// by the gap.
    /// </summary>
    private PointF PlaceValueLabel(AxisOwner A_0, TextLabel A_1, PointF A_2)
    {
        float loc_1 = A_2.X;
        float loc_2 = A_2.Y;
        loc_2 += -GetVerticalHalfStep() - A_1.ᜂ().Height / 2;
        loc_1 += A_0.ᜮ() ? -(A_1.ᜂ().Width + lta.ᜆ()) : lta.ᜆ();
        return new PointF(loc_1, loc_2);
    }

    /// <summary>
    /// The label goes below the point when ᜮ() is true and above it otherwise. Its horizontal
    /// anchor depends on the sign of the angle read from lsz.lwq(). Positive and negative angles
    /// below 90 hang the label to opposite sides, adding half the measured extent times Math.Sin of
    /// the second angle value, and any other angle centres the label.
    /// </summary>
    private PointF PlaceCategoryLabel(AxisOwner A_0, TextLabel A_1, PointF A_2)
    {
        float loc_1 = A_2.X;
        float loc_2 = A_2.Y;
        loc_2 += A_0.ᜮ() ? lsz.ᜆ() : -(A_1.ᜂ().Height + lsz.ᜆ());
        double loc_3 = lsz.lwq().ᜁ().ᜃ().ᜂ();
        double loc_4 = lsz.lwq().ᜁ().ᜃ().ᜃ();
        var loc_5 = ChartMath.ᜀ(lsz.lwq(), ltc, false);
        var loc_6 = (float)(loc_5 / 2 * Math.Sin(loc_4));
        if (loc_3 > 0 && loc_3 < 90)
        {
            loc_1 += A_0.ᜮ() ? GetHorizontalHalfStep() + loc_6 : GetHorizontalHalfStep() - A_1.ᜂ().Width + loc_6;
        }
        else if (loc_3 < 0 && loc_3 > -90)
        {
            loc_1 += A_0.ᜮ() ? GetHorizontalHalfStep() - A_1.ᜂ().Width + loc_6 : GetHorizontalHalfStep() + loc_6;
        }
        else
        {
            loc_1 += GetHorizontalHalfStep() - A_1.ᜂ().Width / 2;
        }
        return new PointF(loc_1, loc_2);
    }

    /// <summary>
    /// Example: a step of 60 with A_0 = 2, A_1 = 150 and A_2 = 0 gives 60 / 3.5 ≈ 17.1. With A_0 =
    /// 2, A_1 = 0 and A_2 = 100 it gives 60 / 1 = 60. The step is GetStepSize when ltb is true and
    /// GetValueStep otherwise.
    /// </summary>
    internal float ComputeBarWidth(int A_0, int A_1, int A_2)
    {
        return (ltb ? GetStepSize() : GetValueStep())
               / (A_0 + A_1 / 100f - A_2 / 100f * (A_0 - 1));
    }

    /// <summary>
    /// The order matters: value-label margins come first, then category-label margins (which also
    /// fix ltk), then the plot label block, which adds to or replaces lsv, lsx and lsy, and finally
    /// the crossing adjustment and the minimum clamps.
    /// </summary>
    protected override void UpdateLayout()
    {
        ComputeInnerExtents();
        LayoutAxisLabels();
        LayoutPlotLabels();
        AdjustMarginsForCrossing();
        ClampMargins();
    }

    /// <summary>
    /// This applies only to an axis whose ᜏ() is true. It rescales the margin on the side chosen by
    /// ᜮ(), using the share of the other axis's range returned by the origin offset or remainder.
    /// </summary>
    private void AdjustMarginsForCrossing()
    {
        if (lsz.ᜏ())
        {
            if (lsz.ᜮ())
            {
                lsy = ScaleMargin(lsy, ltd.Height, GetValueOriginOffset(), lta.ᜬ().ᜅ(), lti());
            }
            else
            {
                lsx = ScaleMargin(lsx, ltd.Height, GetValueOriginRemainder(), lta.ᜬ().ᜅ(), lti());
            }
        }
        if (lta.ᜏ())
        {
            if (lta.ᜮ())
            {
                lsv = ScaleMargin(lsv, ltd.Width, GetCategoryOriginOffset(), lsz.ᜬ().ᜅ(), GetCategoryLabelOverhang(true));
            }
            else
            {
                lsw = ScaleMargin(lsw, ltd.Width, GetCategoryOriginRemainder(), lsz.ᜬ().ᜅ(), GetCategoryLabelOverhang(false));
            }
        }
    }

    private void ClampMargins()
    {
        ClampHorizontalMargins();
        ClampVerticalMargins();
    }

    private void ClampHorizontalMargins()
    {
        lsv = Math.Max(lsv, ᜰ());
        lsw = Math.Max(lsw, ᜰ());
    }

    private void ClampVerticalMargins()
    {
        lsx = Math.Max(lsx, lti());
        lsy = Math.Max(lsy, lti());
    }

    /// <summary>
    /// The margin's share of the total (A_0/A_1) is compared with A_2/A_3. Example: A_0 = 50, A_1 =
    /// 200 (0.25) against A_2 = 1, A_3 = 10 (0.1) gives 0.9 × 50 = 45. When the margin's share is
    /// not larger, A_4 is returned instead.
    /// </summary>
    private static float ScaleMargin(float A_0,
                           float A_1,
                           float A_2,
                           float A_3,
                           float A_4)
    {
        float loc_1 = A_0/A_1;
        float loc_2 = A_2/A_3;
        return loc_1 > loc_2 ? (1 - loc_2)*A_0 : A_4;
    }

    /// <summary>
    /// Unless lta.lwi() or lta.ᜀ() is true, one side gets the value label width plus the ᜆ() gap
    /// and the other gets ᜰ(). Which side is which depends on lta.ᜮ().
    /// </summary>
    protected virtual void ComputeInnerExtents()
    {
        if (!lta.lwi() && !lta.ᜀ())
        {
            var loc_1 = GetValueLabelWidth() + lta.ᜆ();
            lsv = lta.ᜮ() ? loc_1 : ᜰ();
            lsw = lta.ᜮ() ? ᜰ() : loc_1;
        }
        ClampHorizontalMargins();
    }

    /// <summary>
    /// FitCategoryLabels runs before measuring, because it sets ltk and possibly a rotation, and
    /// both change the height measured here.
    /// </summary>
    protected virtual void LayoutAxisLabels()
    {
        if (lsz.lwi() || lsz.ᜀ())
            return;
        FitCategoryLabels();
        var loc_2 = MeasureCategoryLabels(ltk);
        var loc_1 = loc_2.Height + lsz.ᜆ();
        lsx = lsz.ᜮ() ? lti() : loc_1;
        lsy = lsz.ᜮ() ? loc_1 : lti();
    }

    /// <summary>
    /// With ltb true the block's ᜆ() widens lsv, lsx is reset to lti() and lsy becomes the block
    /// height. Otherwise the block height plus lsz's gap is added on top of the existing lsy.
    /// </summary>
    private void LayoutPlotLabels()
    {
        if (ltm.ᜈ().ᜂ() == null)
            return;
        AxisOwner loc_5 = ltb ? lsz : lta;
        ltn = new PlotLabelLayout(ltm.ᜈ(), loc_5, ltc, ltd, lte);
        if (ltb)
        {
            lsv = Math.Max(lsv, ltn.ᜆ());
        }
        float loc_3 = ltb ? lsv : 0;
        float loc_2 = ltb ? lsw : 0;
        ltn.ᜂ(loc_3, loc_2);
        if (!ltb)
        {
            lsy += ltn.ᜅ() + lsz.ᜆ();
        }
        else
        {
            lsx = lti();
            lsy = ltn.ᜅ();
        }
    }

    /// <summary>
    /// The wrap width starts at ᜯ(). If the widest label is wider than a slot, the method first
    /// tries wrapping to the slot width. When that still does not fit, it rotates the labels to
    /// -45, and then to -90 if the rotated extent is still at least the slot width. In the -90 case
    /// it restores lsv and lsw to their values before the -45 overhang update.
    /// </summary>
    private void FitCategoryLabels()
    {
        ltk = ᜯ();
        // For angles that AngleMath.ᜀ rejects, no fitting is done, and the wrap width is just the
        // smaller of ᜯ() and lth().
        if (!AngleMath.ᜀ(lsz.lwq().ᜁ().ᜃ().ᜂ()))
        {
            ltk = Math.Min(ᜯ(), lth());
            return;
        }
        float loc_1 = GetCategorySlotWidth();
        SizeF loc_2 = MeasureCategoryLabels(ltk);
        if (loc_2.Width <= loc_1)
        {
            UpdateCategoryOverhang();
            return;
        }
        ltk = loc_1;
        SizeF loc_9 = MeasureCategoryLabels(ltk);
        if (loc_9.Width <= loc_1)
        {
            UpdateCategoryOverhang();
            return;
        }
        ltk = ᜯ();
        if (lte)
        {
            float loc_8 = lsz.ᜮ() ? ltc.ᜃ().Height - ltd.Bottom : ltd.Top;
            // This is the width times the sine of 45 degrees. Example: a 100-wide label needs
            // about 70.7 of space, and when less is available the labels are left unrotated and
            // unwrapped.
            float loc_7 = (float)Math.Sqrt(loc_2.Width * loc_2.Width / 2f);
            if (loc_8 < loc_7)
                return;
        }
        if (loc_2.Width >= loc_1)
        {
            lsz.lwq().ᜁ().ᜀ(new Rotation(AngleConverter.ᜁ(-45)));
        }
        var loc_3 = lsv;
        var loc_4 = lsw;
        UpdateCategoryOverhang();
        loc_1 = GetCategorySlotWidth();
        var loc_5 = ChartMath.ᜀ(lsz.lwq(), ltc, false);
        if (loc_5 >= loc_1)
        {
            lsz.lwq().ᜁ().ᜀ(new Rotation(AngleConverter.ᜁ(-90)));
            lsv = loc_3;
            lsw = loc_4;
        }
    }

    /// <summary>
    /// This loops because the overhangs are recomputed after each widening, and they use
    /// GetStepSize, which may change with the margins. The margins only grow, and the loop ends
    /// once both of them cover their overhangs.
    /// </summary>
    private void UpdateCategoryOverhang()
    {
        float loc_1 = GetCategoryLabelOverhang(true);
        float loc_2 = GetCategoryLabelOverhang(false);
        while (lsv < loc_1 || lsw < loc_2)
        {
            lsv = Math.Max(lsv, loc_1);
            lsw = Math.Max(lsw, loc_2);
            loc_1 = GetCategoryLabelOverhang(true);
            loc_2 = GetCategoryLabelOverhang(false);
        }
    }

    /// <summary>
    /// Example: with ᜌ() = 12 and a label interval of 3 there are 4 slots, so a width of 400 gives
    /// 100. With an interval of 1 there are 11 slots.
    /// </summary>
    private float GetCategorySlotWidth()
    {
        int loc_1;
        if (GetCategoryLabelInterval() > 1)
        {
            loc_1 = (int) Math.Round(lsz.ᜬ().ᜌ()/(double) GetCategoryLabelInterval());
        }
        else
        {
            loc_1 = lsz.ᜬ().ᜌ() - 1;
        }
        return lte ? ltd.Width / loc_1 : ᜯ() / loc_1;
    }

    private SizeF MeasureCategoryLabels(float A_0)
    {
        float loc_1 = 0;
        float loc_2 = 0;
        ChartDataPoint[] loc_3 = lsz.ᜬ().ᜇ();
        for (int loc_4 = 0; loc_4 < loc_3.Length; loc_4++)
        {
            TextLabel loc_6 = loc_3[loc_4].ᜀ(A_0, lsz.lwq(),
                                             lsz.ᜅ(), ltc);
            loc_1 = Math.Max(loc_6.ᜂ().Width, loc_1);
            loc_2 = Math.Max(loc_6.ᜂ().Height, loc_2);
        }
        return new SizeF(loc_1, loc_2);
    }

    /// <summary>
    /// This returns how far the first label (A_0 true) or the last label extends past the plot
    /// edge. A positive angle below 90 overhangs only on the side where A_0 differs from ᜮ(), and a
    /// negative angle overhangs on the opposite side. When ᜨ() is true, half a step is subtracted
    /// because the labels are then centred between ticks.
    /// </summary>
    private float GetCategoryLabelOverhang(bool A_0)
    {
        if (lsz.lwi() || lsz.ᜀ())
            return 0;
        // When lsz.ᜣ() is true the axis runs in reverse, so the label at the left edge comes from
        // the other end of the array.
        SizeF loc_1 = GetEdgeLabelSize(A_0 ? !lsz.ᜣ() : lsz.ᜣ());
        double loc_2 = lsz.lwq().ᜁ().ᜃ().ᜂ();
        if (loc_2 > 0 && loc_2 < 90)
        {
            if (lsz.ᜮ() == A_0)
            {
                return 0;
            }
            return lsz.ᜨ() ? loc_1.Width - GetStepSize() / 2 : loc_1.Width;
        }
        if (loc_2 < 0 && loc_2 > -90)
        {
            if (lsz.ᜮ() != A_0)
            {
                return 0;
            }
            return lsz.ᜨ() ? loc_1.Width - GetStepSize() / 2 : loc_1.Width;
        }
        return lsz.ᜨ() ? 0 : loc_1.Width / 2;
    }

    /// <summary>
    /// This walks inward from the first or last entry while ᜉ() is 0, with bounds checks that stop
    /// the walk. If every entry has ᜉ() equal to 0, the walk stops at the far end of the array.
    /// </summary>
    private SizeF GetEdgeLabelSize(bool A_0)
    {
        int loc_1 = A_0 ? 0 : lsz.ᜬ().ᜇ().Length - 1;
        ChartDataPoint loc_4 = lsz.ᜬ().ᜇ()[loc_1];
        while (loc_4.ᜉ() == 0)
        {
            if (A_0)
            {
                if (loc_1 >= lsz.ᜬ().ᜇ().Length)
                    break;
                loc_4 = lsz.ᜬ().ᜇ()[loc_1++];
            }
            else
            {
                if (loc_1 < 0)
                    break;
                loc_4 = lsz.ᜬ().ᜇ()[loc_1--];
            }
        }
        TextLabel loc_8 = loc_4.ᜀ(ltk, lsz.lwq(), lsz.ᜅ(), ltc);
        return loc_8.ᜂ().Size;
    }

    private SizeF MeasureLabels(ChartDataPoint[] A_0, AxisOwner A_1)
    {
        float loc_1 = 0;
        float loc_2 = 0;
        for (int loc_3 = 0; loc_3 < A_0.Length; loc_3++)
        {
            TextLabel loc_4 = A_0[loc_3].ᜀ(GetLabelWrapWidth(), A_1.lwq(), 
                                                         A_1.ᜅ(), ltc);
            loc_1 = Math.Max(loc_1, loc_4.ᜂ().Width);
            loc_2 = Math.Max(loc_2, loc_4.ᜂ().Height);
        }
        return new SizeF(loc_1, loc_2);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Without lte, the wrap width comes from ltc. With lte, it is the room beside ltd on the
    /// value-label side: ltd.Left plus ᜰ() on the left, or the space to the right of ltd.Right.
    /// </summary>
    private float GetLabelWrapWidth()
    {
        if (!lte)
        {
            return ltc.ᜈ();
        }
        if (lta.ᜮ())
        {
            return ltd.Left + ᜰ();
        }
        return ltc.ᜃ().Width - ltd.Right;
    }

    private float GetVerticalScale()
    {
        return lth() / lta.ᜬ().ᜅ();
    }

    private float GetHorizontalScale()
    {
        return ᜯ() / lsz.ᜬ().ᜅ();
    }

    /// <summary>
    /// This is the distance from lta's ᜄ() to the end that maps to pixel 0. Example: with a range
    /// of 0–100 and ᜄ() = 20, it is 20, or 80 when ᜣ() is true. GetValueOriginRemainder returns the
    /// rest of ᜅ().
    /// </summary>
    private float GetValueOriginOffset()
    {
        float loc_1;
        if (lta.ᜣ())
        {
            loc_1 = lta.ᜬ().ᜈ() - lta.ᜬ().ᜄ();
        }
        else
        {
            loc_1 = lta.ᜬ().ᜄ() - lta.ᜬ().ᜋ();
        }
        return Math.Abs(loc_1);
    }

    private float GetValueOriginRemainder()
    {
        return lta.ᜬ().ᜅ() - GetValueOriginOffset();
    }

    private float GetCategoryOriginOffset()
    {
        float loc_1;
        if (lsz.ᜣ())
        {
            loc_1 = lsz.ᜬ().ᜈ() - lsz.ᜬ().ᜄ();
        }
        else
        {
            loc_1 = lsz.ᜬ().ᜄ() - lsz.ᜬ().ᜋ();
        }
        return Math.Abs(loc_1);
    }

    private float GetCategoryOriginRemainder()
    {
        return lsz.ᜬ().ᜅ() - GetCategoryOriginOffset();
    }

    private float GetValueLabelWidth()
    {
        return GetValueLabelSize().Width;
    }

    /// <summary>
    /// This divides by the number of gaps between the ᜇ() entries. GetValueSpacing does the same
    /// using ᜌ().
    /// </summary>
    private float GetValueStep()
    {
        return lth() / (lta.ᜬ().ᜇ().Length - 1);
    }

    private float GetValueSpacing()
    {
        return lth() / (lta.ᜬ().ᜌ() - 1);
    }

    private int GetValueLabelInterval()
    {
        return ChartMath.ᜀ(GetValueSpacing(), lta.lwq(), ltc);
    }

    protected float GetStepSize()
    {
        return ᜯ() / (lsz.ᜬ().ᜇ().Length - 1);
    }

    private float GetCategorySpacing()
    {
        return ᜯ() / (lsz.ᜬ().ᜌ() - 1);
    }

    /// <summary>
    /// A positive ᜯ() on lsz is used as the interval directly. Otherwise the interval is computed
    /// from the spacing between entries and the label settings.
    /// </summary>
    private int GetCategoryLabelInterval()
    {
        if (lsz.ᜯ() <= 0)
        {
            return ChartMath.ᜀ(GetCategorySpacing(), lsz.lwq(), ltc);
        }
        return lsz.ᜯ();
    }

    /// <summary>
    /// The half step is non-zero only when ᜨ() is true, which places labels and offsets in the
    /// middle between two adjacent entries instead of on them.
    /// </summary>
    private float GetHorizontalHalfStep()
    {
        if (!lsz.ᜨ())
        {
            return 0;
        }
        return GetStepSize() / 2;
    }

    private float GetVerticalHalfStep()
    {
        if (!lta.ᜨ())
        {
            return 0;
        }
        return GetValueStep() / 2;
    }

    /// <summary>
    /// The size is measured once and cached in ltj. A measured size whose width and height are both
    /// zero counts as empty, so in that case it is measured again on every call.
    /// </summary>
    private SizeF GetValueLabelSize()
    {
        if (ltj.IsEmpty)
        {
            ltj = MeasureLabels(lta.ᜬ().ᜇ(), lta);
        }
        return ltj;
    }
}
