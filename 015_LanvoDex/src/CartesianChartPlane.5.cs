/*
 * Maps data coordinates onto a rectangular plot area and places axis lines, ticks, grid lines and
 * labels around it. MapToPlot is the core transform, and nearly every other method positions
 * points through it. Label sizes are measured once and cached; those sizes decide label rotation
 * and label step, and they feed the margin calculations. UpdateLayout fixes the margins in a set
 * order: first from the jvj labels into jvp and jvr, then from the jvc labels into jvs and jvo,
 * and last the crossing adjustment and minimum clamps. Each step therefore sees the margins
 * written by the one before it.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianChartPlane : sprḫ
{
    internal CartesianChartPlane(AxisModel categoryAxis, AxisModel valueAxis, ChartContext context, System.Drawing.RectangleF bounds, bool layout) : base(categoryAxis, valueAxis, context, bounds)
    {
        // SizeF.Empty marks a size as not measured yet, so the first call to CategoryLabelSize or
        // ValueLabelSize measures the labels. If every label measures zero, the result is Empty
        // again and measuring repeats on each call.
        cachedCategoryLabelSize = System.Drawing.SizeF.Empty;
        cachedValueLabelSize = System.Drawing.SizeF.Empty;
        // Both caches are cleared before this call, so anything it reads finds them unmeasured.
        ᜂ(layout);
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Pixels per axis unit. For example, ᜤ() = 200 and gct() = 50 give 4, which MapToPlot uses to
    /// scale y.
    /// </summary>
    private float ValueAxisScale()
    {
        return ᜤ() / jvj.gct();
    }

    private float CategoryAxisScale()
    {
        return ᜢ() / jvc.gct();
    }

    /// <summary>
    /// With ᜋ() = 0, gcu() = 100 and ᜆ() = 25, the result is 25 when gcw() is false and 75 when it
    /// is true; Abs keeps it non-negative either way.
    /// </summary>
    private float ValueCrossDistance()
    {
        float distance;
        if (!jvj.gcw())
        {
            distance = jvj.ᜆ() - jvj.ᜋ();
        }
        else
        {
            distance = jvj.gcu() - jvj.ᜆ();
        }

        return System.Math.Abs(distance);
    }

    /// <summary>
    /// What is left of gct() after the cross distance: with gct() = 100 and a cross distance of 25
    /// this gives 75.
    /// </summary>
    private float ValueRemainingDistance()
    {
        return jvj.gct() - ValueCrossDistance();
    }

    private float CategoryCrossDistance()
    {
        float distance;
        if (!jvc.gcw())
        {
            distance = jvc.ᜋ() - jvc.ᜆ();
        }
        else
        {
            distance = jvc.gcu() - jvc.ᜆ();
        }

        return System.Math.Abs(distance);
    }

    private float CategoryRemainingDistance()
    {
        return jvc.gct() - CategoryCrossDistance();
    }

    /// <summary>
    /// Labels are rotated when the widest label is wider than the space between drawn labels. For
    /// example, width 60 against spacing 20 × step 2 = 40 means they rotate.
    /// </summary>
    private bool CategoryLabelsRotated()
    {
        return CategoryLabelWidth() > CategoryLabelSpacing() * CategoryLabelStep();
    }

    private float ValueLabelWidth()
    {
        return ValueLabelSize().Width;
    }

    private float CategoryLabelWidth()
    {
        return CategoryLabelSize().Width;
    }

    /// <summary>
    /// A rotated label takes up the height of its 45° bounding extent rather than its plain height.
    /// </summary>
    private float CategoryLabelHeight()
    {
        if (!CategoryLabelsRotated())
        {
            return CategoryLabelSize().Height;
        }

        return RotatedExtent(CategoryLabelSize());
    }

    /// <summary>
    /// Divides the plot extent into gaps between labels. With exactly one label the divisor is
    /// zero, and float division then gives infinity (or NaN when the extent is also zero).
    /// </summary>
    private float ValueLabelSpacing()
    {
        return ᜤ() / (jvj.gcs().Length - 1);
    }

    /// <summary>
    /// The returned step is used as a modulus in RenderJGridLines, so only every step-th label gets
    /// text.
    /// </summary>
    private int ValueLabelStep()
    {
        return SeriesMath.ᜀ(ValueLabelSpacing(), jvj.gcq(), jve);
    }

    private float CategoryLabelSpacing()
    {
        return ᜢ() / (jvc.gcs().Length - 1);
    }

    private int CategoryLabelStep()
    {
        return SeriesMath.ᜀ(CategoryLabelSpacing(), jvc.gcq(), jve);
    }

    /// <summary>
    /// When jvc.ᜪ() is set, points move to the middle of their slot. For example, a spacing of 40
    /// gives an offset of 20.
    /// </summary>
    private float CategoryLabelOffset()
    {
        if (!jvc.ᜪ())
        {
            return 0.0F;
        }

        return CategoryLabelSpacing() / 2.0F;
    }

    private float ValueLabelOffset()
    {
        if (!jvj.ᜪ())
        {
            return 0.0F;
        }

        return ValueLabelSpacing() / 2.0F;
    }

    /// <summary>
    /// Measured lazily on first use; later calls reuse the cached size until the field is Empty
    /// again.
    /// </summary>
    private System.Drawing.SizeF CategoryLabelSize()
    {
        if (cachedCategoryLabelSize.IsEmpty)
        {
            cachedCategoryLabelSize = MeasureLabels(jvc.gcs(), jvc);
        }

        return cachedCategoryLabelSize;
    }

    private System.Drawing.SizeF ValueLabelSize()
    {
        if (cachedValueLabelSize.IsEmpty)
        {
            cachedValueLabelSize = MeasureLabels(jvj.gcs(), jvj);
        }

        return cachedValueLabelSize;
    }

    public override System.Drawing.PointF OriginPoint()
    {
        return MapToPlot(jvc.ᜆ(), jvj.ᜆ());
    }

    /// <summary>
    /// jvk decides which argument is the jvc coordinate. When it is false, second goes to jvc and
    /// first to jvj; when it is true they swap.
    /// </summary>
    public override System.Drawing.PointF TransformPoint(float first, float second)
    {
        float categoryValue;
        if (!jvk)
        {
            categoryValue = second;
        }
        else
        {
            categoryValue = first;
        }

        float valueValue;
        if (jvk)
        {
            valueValue = second;
        }
        else
        {
            valueValue = first;
        }

        System.Drawing.PointF point = MapToPlot(categoryValue, valueValue);
        // The x offset moves right and the y offset is subtracted, so a half-slot shift on jvj
        // moves the point up the screen.
        return new System.Drawing.PointF(point.X + CategoryLabelOffset(), point.Y - ValueLabelOffset());
    }

    /// <summary>
    /// Trace for x: ᜋ() = 0, ᜢ() = 300 and gct() = 10 give a scale of 30, so value 4 maps to x =
    /// 120 (or 300 − 120 = 180 when gcw() is set). Trace for y: ᜤ() = 200, gct() = 100 and value 25
    /// give y = 200 − 50 = 150, because screen y grows downward; with gcw() set, y = 50. The
    /// offsets jvp and jvs are added last.
    /// </summary>
    private System.Drawing.PointF MapToPlot(float categoryValue, float valueValue)
    {
        categoryValue -= jvc.ᜋ();
        valueValue -= jvj.ᜋ();
        float x;
        if (!jvc.gcw())
        {
            x = categoryValue * CategoryAxisScale();
        }
        else
        {
            x = ᜢ() - categoryValue * CategoryAxisScale();
        }

        x += jvp;
        float y;
        if (!jvj.gcw())
        {
            y = ᜤ() - valueValue * ValueAxisScale();
        }
        else
        {
            y = valueValue * ValueAxisScale();
        }

        y += jvs;
        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// Despite the name, this only draws grid lines across jvj's full range at jvc.ᜆ(). Only the y
    /// values of start and end are used, because vertical is true. Minor lines (ᜩ style) are drawn
    /// before major ones (gcl style), and each kind is drawn only when its style is non-null.
    /// </summary>
    protected override void LayoutCAxisLabels()
    {
        System.Drawing.PointF start = MapToPlot(jvc.ᜆ(), jvj.ᜋ());
        System.Drawing.PointF end = MapToPlot(jvc.ᜆ(), jvj.gcu());

        if (jvc.ᜩ() != null)
        {
            DrawGridLines(jvc, start, end, true, false);
        }

        if (jvc.gcl() != null)
        {
            DrawGridLines(jvc, start, end, true, true);
        }
    }

    /// <summary>
    /// Mirror of LayoutCAxisLabels: the lines span jvc's range at jvj.ᜆ(), and only the x values
    /// are used.
    /// </summary>
    protected override void LayoutJAxisLabels()
    {
        System.Drawing.PointF start = MapToPlot(jvc.ᜋ(), jvj.ᜆ());
        System.Drawing.PointF end = MapToPlot(jvc.gcu(), jvj.ᜆ());

        if (jvj.ᜩ() != null)
        {
            DrawGridLines(jvj, start, end, false, false);
        }

        if (jvj.gcl() != null)
        {
            DrawGridLines(jvj, start, end, false, true);
        }
    }

    /// <summary>
    /// Major lines take the gcs() labels with the gcl() style; minor lines take the ᜥ() labels with
    /// the ᜩ() style. label.ᜀ() is mapped on both axes, but only the coordinate that matches the
    /// line's direction is kept.
    /// </summary>
    private void DrawGridLines(AxisModel axis, System.Drawing.PointF start,
         System.Drawing.PointF end, bool vertical, bool major)
    {
        AxisLabel[] labels;
        if (major)
        {
            labels = axis.gcs();
        }
        else
        {
            labels = axis.ᜥ();
        }

        sprứ lineStyle;
        if (major)
        {
            lineStyle = axis.gcl();
        }
        else
        {
            lineStyle = axis.ᜩ();
        }

        for (int index = 0; index < labels.Length; index++)
        {
            AxisLabel label = labels[index];
            System.Drawing.PointF position = MapToPlot(label.ᜀ(), label.ᜀ());
            System.Drawing.PointF lineStart;
            if (vertical)
            {
                lineStart = new System.Drawing.PointF(position.X, start.Y);
            }
            else
            {
                lineStart = new System.Drawing.PointF(start.X, position.Y);
            }

            System.Drawing.PointF lineEnd;
            if (vertical)
            {
                lineEnd = new System.Drawing.PointF(position.X, end.Y);
            }
            else
            {
                lineEnd = new System.Drawing.PointF(end.X, position.Y);
            }

            this.ᜀ(lineStart, lineEnd, lineStyle, major);
        }
    }

    /// <summary>
    /// Draws the jvc axis line at jvj.ᜆ(), then one tick of length jvd per gcs() label. Ticks point
    /// up when ᜬ() is Top and down otherwise. Every label gets a tick, but only labels whose index
    /// is a multiple of CategoryLabelStep get text.
    /// </summary>
    protected override void RenderCGridLines()
    {
        System.Drawing.PointF start = MapToPlot(jvc.ᜋ(), jvj.ᜆ());
        System.Drawing.PointF end = MapToPlot(jvc.gcu(), jvj.ᜆ());
        this.ᜀ(start, end, jvc.ᜊ());
        for (int index = 0; index < jvc.gcs().Length; index++)
        {
            AxisLabel label = jvc.gcs()[index];
            System.Drawing.PointF tickBase = MapToPlot(label.ᜀ(), jvj.ᜆ());
            float tickEndY;
            if (jvc.ᜬ() == AxisPosition.Top)
            {
                tickEndY = tickBase.Y - jvd;
            }
            else
            {
                tickEndY = tickBase.Y + jvd;
            }

            System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickBase.X, tickEndY);
            this.ᜀ(tickEnd, tickBase, jvc.ᜊ());
            if (index % CategoryLabelStep() != 0)
            {
                continue;
            }

            ᜁ(label, false);
        }
    }

    /// <summary>
    /// Same pattern for jvj. Ticks of length jvl point left when ᜬ() is Left and right otherwise,
    /// and ValueLabelStep thins out the text.
    /// </summary>
    protected override void RenderJGridLines()
    {
        System.Drawing.PointF start = MapToPlot(jvc.ᜆ(), jvj.ᜋ());
        System.Drawing.PointF end = MapToPlot(jvc.ᜆ(), jvj.gcu());
        this.ᜀ(start, end, jvj.ᜊ());
        for (int index = 0; index < jvj.gcs().Length; index++)
        {
            AxisLabel label = jvj.gcs()[index];
            System.Drawing.PointF tickBase = MapToPlot(jvc.ᜆ(), label.ᜀ());
            float tickEndX;
            if (jvj.ᜬ() == AxisPosition.Left)
            {
                tickEndX = tickBase.X - jvl;
            }
            else
            {
                tickEndX = tickBase.X + jvl;
            }

            System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickEndX, tickBase.Y);
            this.ᜀ(tickEnd, tickBase, jvj.ᜊ());
            if (index % ValueLabelStep() != 0)
            {
                continue;
            }

            ᜁ(label, true);
        }
    }

    /// <summary>
    /// The anchor uses the label's own coordinate on its axis and the other axis's ᜐ() value for
    /// the second coordinate.
    /// </summary>
    protected override void RenderLabel(AxisLabel label, bool isValueAxis)
    {
        float categoryValue;
        if (!isValueAxis)
        {
            categoryValue = label.ᜀ();
        }
        else
        {
            categoryValue = jvc.ᜐ();
        }

        float valueValue;
        if (isValueAxis)
        {
            valueValue = label.ᜀ();
        }
        else
        {
            valueValue = jvj.ᜐ();
        }

        AxisModel axis;
        if (isValueAxis)
        {
            axis = jvj;
        }
        else
        {
            axis = jvc;
        }

        System.Drawing.PointF anchor = MapToPlot(categoryValue, valueValue);
        LayoutItem item = label.ᜀ(jve.ᜆ(), axis.gcq(), axis.ᜊ(), jve);
        float y = anchor.Y;
        float x = anchor.X;
        // jvj labels are centred vertically on the point after the half-slot shift. They sit jvg
        // to the right of the anchor, or, when ᜮ() is set, to its left by their width plus jvg.
        if (isValueAxis)
        {
            y += -ValueLabelOffset() - item.ᜁ().Height / 2.0F;
            if (!axis.ᜮ())
            {
                x += jvg;
            }
            else
            {
                x += -(item.ᜁ().Width + jvg);
            }
        }
        else
        {
            // jvc labels sit above the anchor by their height plus jvf, or jvf below it when ᜮ()
            // is set. Unrotated labels are centred horizontally. Rotated labels have their left
            // edge at the anchor, or their right edge when ᜮ() is set, so the rotation pivot lands
            // on the anchor.
            if (!axis.ᜮ())
            {
                y += -(item.ᜁ().Height + jvf);
            }
            else
            {
                y += jvf;
            }

            if (CategoryLabelsRotated())
            {
                if (!axis.ᜮ())
                {
                    x += CategoryLabelOffset();
                }
                else
                {
                    x += CategoryLabelOffset() - item.ᜁ().Width;
                }
            }
            else
            {
                x += CategoryLabelOffset() - item.ᜁ().Width / 2.0F;
            }
        }

        System.Drawing.PointF position = new System.Drawing.PointF(x, y);
        // The label's position must be set before it is wrapped in the PageStyle that is added to
        // jve.ᜄ().
        item.ᜀ().ᜀ().ᜀ(position.X, position.Y);
        PageStyle style = new PageStyle();
        style.ᜁ((DrawingElement)item.ᜀ());
        // Rotated labels turn −45° about a corner next to the axis: the bottom-left (X, Y+Height)
        // when ᜮ() is false, and the top-right (X+Width, Y) when it is true.
        if (!isValueAxis && CategoryLabelsRotated())
        {
            float pivotX;
            if (!axis.ᜮ())
            {
                pivotX = position.X;
            }
            else
            {
                pivotX = position.X + item.ᜁ().Width;
            }

            float pivotY;
            if (axis.ᜮ())
            {
                pivotY = position.Y;
            }
            else
            {
                pivotY = position.Y + item.ᜁ().Height;
            }

            style.ᜀ(new RotationTransform());
            style.ᜀ().ᜀ(-45.0F, new System.Drawing.PointF(pivotX, pivotY));
        }

        jve.ᜄ().ᜁ((DrawingElement)style);
    }

    /// <summary>
    /// For example, spacing 40 with whole = 1 and percent = 50 gives 40 / 1.5 ≈ 26.7. If both are
    /// zero, the divisor is zero.
    /// </summary>
    internal float ComputeScaleFactor(int whole, int percent)
    {
        float spacing;
        if (!jvk)
        {
            spacing = ValueLabelSpacing();
        }
        else
        {
            spacing = CategoryLabelSpacing();
        }

        return spacing / (whole + percent / 100.0F);
    }

    /// <summary>
    /// The order matters: the crossing adjustment reads the margins that the two layout steps just
    /// wrote.
    /// </summary>
    protected override void UpdateLayout()
    {
        LayoutValueAxisMargins();
        LayoutCategoryAxisMargins();
        AdjustForCrossingAxes();
    }

    /// <summary>
    /// When jvc.gcv() is set, jvo or jvs is recalculated from jvj's cross distances with jvi as the
    /// fallback. When jvj.gcv() is set, jvp or jvr is recalculated from jvc's distances with the
    /// label overhang as the fallback.
    /// </summary>
    private void AdjustForCrossingAxes()
    {
        if (jvc.gcv())
        {
            if (jvc.ᜮ())
            {
                System.Drawing.RectangleF bounds = jvm;
                jvo = ComputeCrossingMargin(jvo, bounds.Height, ValueCrossDistance(), jvj.gct(), jvi);
            }
            else
            {
                System.Drawing.RectangleF bounds = jvm;
                jvs = ComputeCrossingMargin(jvs, bounds.Height, ValueRemainingDistance(), jvj.gct(), jvi);
            }
        }

        if (jvj.gcv())
        {
            if (jvj.ᜮ())
            {
                System.Drawing.RectangleF bounds = jvm;
                jvp = ComputeCrossingMargin(jvp, bounds.Width, CategoryCrossDistance(), jvc.gct(), ComputeLabelOverhang(true));
            }
            else
            {
                System.Drawing.RectangleF bounds = jvm;
                jvr = ComputeCrossingMargin(jvr, bounds.Width, CategoryRemainingDistance(), jvc.gct(), ComputeLabelOverhang(false));
            }
        }

        EnforceMinimumMargins();
    }

    /// <summary>
    /// Left and right margins never drop below jvh, and top and bottom margins never drop below
    /// jvi.
    /// </summary>
    private void EnforceMinimumMargins()
    {
        jvp = System.Math.Max(jvp, jvh);
        jvr = System.Math.Max(jvr, jvh);
        jvs = System.Math.Max(jvs, jvi);
        jvo = System.Math.Max(jvo, jvi);
    }

    /// <summary>
    /// Example: a margin of 50 over an extent of 500 is 0.1, and a cross distance of 25 over a
    /// range of 100 is 0.25. Since 0.1 is not greater, the fallback is returned. With a margin of
    /// 200 the ratio is 0.4, which is greater, so the result is 0.75 × 200 = 150.
    /// </summary>
    private static float ComputeCrossingMargin(float margin, float extent, float crossDistance, float range, float fallback)
    {
        float marginRatio = margin / extent;
        float crossRatio = crossDistance / range;
        if (marginRatio > crossRatio)
        {
            return (1.0F - crossRatio) * margin;
        }

        return fallback;
    }

    /// <summary>
    /// Runs only when jvc.gcj() and jvc.ᜄ() are both false. The label height plus jvf goes into jvo
    /// when ᜮ() is set and into jvs otherwise; the other margin gets jvi.
    /// </summary>
    private void LayoutCategoryAxisMargins()
    {
        if (!jvc.gcj() && !jvc.ᜄ())
        {
            float height = CategoryLabelHeight() + jvf;
            jvs = (jvc.ᜮ() ? (jvi) : height);
            jvo = (jvc.ᜮ() ? height : jvi);
        }
    }

    /// <summary>
    /// The widest jvj label plus jvg goes into jvp when ᜮ() is set and into jvr otherwise; the
    /// other margin gets jvh. The loop then raises jvp and jvr to cover the jvc edge-label
    /// overhangs, reading the overhangs again after each raise. It ends once both margins cover
    /// them.
    /// </summary>
    private void LayoutValueAxisMargins()
    {
        if (!jvj.gcj() && !jvj.ᜄ())
        {
            float width = ValueLabelWidth() + jvg;
            jvp = ((jvj.ᜮ()) ? width : jvh);
            jvr = ((jvj.ᜮ()) ? jvh : width);
        }

        float leftOverhang = ComputeLabelOverhang(true);
        float rightOverhang = ComputeLabelOverhang(false);
        while (jvp < leftOverhang || jvr < rightOverhang)
        {
            jvp = System.Math.Max(jvp, leftOverhang);
            jvr = System.Math.Max(jvr, rightOverhang);
            leftOverhang = ComputeLabelOverhang(true);
            rightOverhang = ComputeLabelOverhang(false);
        }
    }

    /// <summary>
    /// Returns zero when jvc.gcj() or jvc.ᜄ() is set. The left side measures the first label unless
    /// gcw() is set, and the right side measures the opposite end. An unrotated label overhangs by
    /// half its width, or by nothing when labels are mid-slot. A rotated label overhangs only on
    /// the side that matches ᜮ(), and a mid-slot shift reduces it: for example, an extent of 50 and
    /// a spacing of 40 give 30.
    /// </summary>
    private float ComputeLabelOverhang(bool isLeft)
    {
        if (jvc.gcj() || jvc.ᜄ())
        {
            return 0.0F;
        }

        bool fromStart;
        if (isLeft)
        {
            fromStart = !jvc.gcw();
        }
        else
        {
            fromStart = jvc.gcw();
        }

        System.Drawing.SizeF size = GetEdgeLabelSize(fromStart);
        if (!CategoryLabelsRotated())
        {
            if (jvc.ᜪ())
            {
                return 0.0F;
            }

            return size.Width / 2.0F;
        }

        float extent = RotatedExtent(size);
        if (jvc.ᜮ() != isLeft)
        {
            return 0.0F;
        }

        if (jvc.ᜪ())
        {
            return extent - CategoryLabelSpacing() / 2.0F;
        }

        return extent;
    }

    /// <summary>
    /// Walks inward from the chosen end, skipping labels whose ᜈ() is 0. It stops at the far end
    /// even if that label is also 0, and it needs at least one label.
    /// </summary>
    private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
    {
        AxisLabel[] labels = jvc.gcs();
        int step = fromStart ? 1 : -1;
        int index = fromStart ? 0 : labels.Length - 1;
        AxisLabel label = labels[index];
        while ((int)label.ᜈ() == 0 && index + step >= 0 && index + step < labels.Length)
        {
            index += step;
            label = labels[index];
        }

        LayoutItem item = label.ᜀ(jve.ᜆ(), jvc.gcq(), jvc.ᜊ(), jve);
        System.Drawing.RectangleF bounds = item.ᜁ();
        return bounds.Size;
    }

    /// <summary>
    /// Width and height are each the maximum over all labels, so they can come from different
    /// labels. An empty array yields 0 × 0.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(AxisLabel[] labels, AxisModel axis)
    {
        float width = 0.0F;
        float height = 0.0F;
        for (int index = 0; index < labels.Length; index++)
        {
            LayoutItem item = labels[index].ᜀ(jve.ᜆ(), axis.gcq(), axis.ᜊ(),
                                               jve);
            width = System.Math.Max(width, item.ᜁ().Width);
            height = System.Math.Max(height, item.ᜁ().Height);
        }

        return new System.Drawing.SizeF(width, height);
    }

    /// <summary>
    /// The extent of a box rotated 45° is w/√2 + h/√2. For example, 60 × 20 gives about 42.43 +
    /// 14.14 = 56.57.
    /// </summary>
    private static float RotatedExtent(System.Drawing.SizeF size)
    {
        float widthPart = (float)System.Math.Sqrt((size.Width * size.Width) / 2.0F);
        float heightPart = (float)System.Math.Sqrt((size.Height * size.Height) / 2.0F);
        return widthPart + heightPart;
    }
}
