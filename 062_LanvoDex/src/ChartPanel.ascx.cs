/*
 * Lays out and draws a Cartesian chart plane on top of its base class, using koi for horizontal
 * placement and kop for vertical placement. ToPlanePoint turns a pair of axis values into a point
 * inside the plane, and every drawing step goes through it: gridlines, axis lines, tick marks and
 * tick labels. The margin pass works in a fixed order. It reserves room for vertical labels, then
 * for horizontal labels, then shrinks margins where an axis crosses inside the plot, and finally
 * clamps each margin to its floor. Label sizes are measured once and cached in the two size
 * fields.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlane : sprὸ
{
    /// <summary>
    /// Holds the largest horizontal-axis label size, or SizeF.Empty until the first read. If every
    /// label measures zero, the sizes are measured again on each read.
    /// </summary>
    private SizeF horizontalLabelSize;
    private SizeF verticalLabelSize;

    internal CartesianPlane(sprṌ firstAxis, sprṌ secondAxis, sprᯇ chart, RectangleF bounds, bool swapped)
        : base(firstAxis, secondAxis, chart, bounds)
    {
        horizontalLabelSize = SizeF.Empty;
        verticalLabelSize = SizeF.Empty;
        ᜂ(swapped);
    }

    public override DmlChartPlaneType __n956e6de7a9f35b6174829277()
    {
        return DmlChartPlaneType.Cartesian;
    }

    private float VerticalUnitLength
    {
        // Gives the length covered by one unit of kop. For example, if ᜤ() is 300 and kop.gpn() is
        // 6, one unit is 50.
        get { return ᜤ() / kop.gpn(); }
    }

    private float HorizontalUnitLength
    {
        get { return ᜢ() / koi.gpn(); }
    }

    private float VerticalCrossDistance
    {
        get
        {
            // Measures, along kop, how far the crossing value kop.ᜆ() lies from the end that
            // kop.gpq() selects. Abs keeps the result non-negative.
            float distance = kop.gpq() ? kop.gpo() - kop.ᜆ() : kop.ᜆ() - kop.ᜋ();
            return Math.Abs(distance);
        }
    }

    private float VerticalCrossRemainder
    {
        get { return kop.gpn() - VerticalCrossDistance; }
    }

    private float HorizontalCrossDistance
    {
        get
        {
            float distance = koi.gpq() ? koi.gpo() - koi.ᜆ() : koi.ᜆ() - koi.ᜋ();
            return Math.Abs(distance);
        }
    }

    private float HorizontalCrossRemainder
    {
        get { return koi.gpn() - HorizontalCrossDistance; }
    }

    private bool HorizontalLabelsRotated
    {
        // Rotation is chosen when the widest label is wider than the space its interval gives it.
        // For example, a width of 60 against a spacing of 20 times an interval of 2 (40) rotates
        // the labels.
        get { return HorizontalLabelMaxWidth > HorizontalTickSpacing * HorizontalLabelInterval; }
    }

    private float VerticalLabelMaxWidth
    {
        get { return VerticalLabelMaxSize.Width; }
    }

    private float HorizontalLabelMaxWidth
    {
        get { return HorizontalLabelMaxSize.Width; }
    }

    private float HorizontalLabelBandHeight
    {
        get
        {
            if (!HorizontalLabelsRotated)
            {
                return HorizontalLabelMaxSize.Height;
            }
            // Rotated labels need the height of their 45-degree bounding box rather than their own
            // height.
            return GetRotatedExtent(HorizontalLabelMaxSize);
        }
    }

    private float VerticalTickSpacing
    {
        // Ticks split the length evenly, so 5 ticks give 4 gaps.
        get { return ᜤ() / (kop.gpm().Length - 1); }
    }

    private int VerticalLabelInterval
    {
        get { return sprᾫ.ᜀ(VerticalTickSpacing, kop.gpk(), kok); }
    }

    private float HorizontalTickSpacing
    {
        get { return ᜢ() / (koi.gpm().Length - 1); }
    }

    private int HorizontalLabelInterval
    {
        get { return sprᾫ.ᜀ(HorizontalTickSpacing, koi.gpk(), kok); }
    }

    private float HorizontalBetweenOffset
    {
        get
        {
            if (!koi.ᜪ())
            {
                return 0f;
            }
            // When koi.ᜪ() holds, points and labels move half a tick gap so they sit between ticks
            // rather than on them.
            return HorizontalTickSpacing / 2f;
        }
    }

    private float VerticalBetweenOffset
    {
        get
        {
            if (!kop.ᜪ())
            {
                return 0f;
            }
            return VerticalTickSpacing / 2f;
        }
    }

    private SizeF HorizontalLabelMaxSize
    {
        get
        {
            if (horizontalLabelSize.IsEmpty)
            {
                horizontalLabelSize = MeasureLargestLabel(koi.gpm(), koi);
            }
            return horizontalLabelSize;
        }
    }

    private SizeF VerticalLabelMaxSize
    {
        get
        {
            if (verticalLabelSize.IsEmpty)
            {
                verticalLabelSize = MeasureLargestLabel(kop.gpm(), kop);
            }
            return verticalLabelSize;
        }
    }

    public override PointF __n7e6de8310002e8a3b1672ab1()
    {
        return ToPlanePoint(koi.ᜆ(), kop.ᜆ());
    }

    /// <summary>
    /// koq decides which input becomes x. The result is then shifted by the between offsets: right
    /// by the horizontal one and up by the vertical one.
    /// </summary>
    public override PointF ᜍ(float first, float second)
    {
        float x = koq ? first : second;
        float y = koq ? second : first;
        PointF point = ToPlanePoint(x, y);
        return new PointF(point.X + HorizontalBetweenOffset, point.Y - VerticalBetweenOffset);
    }

    /// <summary>
    /// Both values are first made relative to the axis start, ᜋ(). When gpq() is false, larger x
    /// moves right, while larger y gets a smaller Y and so sits higher. The kow and koz offsets
    /// then move the point into place. For example, an x of 5 from a start of 0 at 10 per unit
    /// gives 50 + kow, or ᜢ() − 50 + kow when reversed.
    /// </summary>
    private PointF ToPlanePoint(float xValue, float yValue)
    {
        xValue -= koi.ᜋ();
        yValue -= kop.ᜋ();
        float x = koi.gpq() ? ᜢ() - xValue * HorizontalUnitLength : xValue * HorizontalUnitLength;
        x += kow;
        float y = kop.gpq() ? yValue * VerticalUnitLength : ᜤ() - yValue * VerticalUnitLength;
        y += koz;
        return new PointF(x, y);
    }

    protected override void ᜃ()
    {
        PointF start = ToPlanePoint(koi.ᜆ(), kop.ᜋ());
        PointF end = ToPlanePoint(koi.ᜆ(), kop.gpo());
        // Lines for the minor set, ᜩ, are drawn before the major set, gpf, so major lines are
        // drawn after minor ones.
        if (koi.ᜩ() != null)
        {
            DrawGridlines(koi, start, end, true, false);
        }
        if (koi.gpf() != null)
        {
            DrawGridlines(koi, start, end, true, true);
        }
    }

    protected override void ᜁ()
    {
        PointF start = ToPlanePoint(koi.ᜋ(), kop.ᜆ());
        PointF end = ToPlanePoint(koi.gpo(), kop.ᜆ());
        if (kop.ᜩ() != null)
        {
            DrawGridlines(kop, start, end, false, false);
        }
        if (kop.gpf() != null)
        {
            DrawGridlines(kop, start, end, false, true);
        }
    }

    private void DrawGridlines(sprṌ axis, PointF start, PointF end, bool vertical, bool major)
    {
        // Only one coordinate of each mapped tick is used: X for vertical lines, Y for horizontal
        // ones. The other coordinate comes from start and end, so every line spans the whole
        // plane.
        ja[] ticks = major ? axis.gpm() : axis.ᜥ();
        sprᱝ lineFormat = major ? axis.gpf() : axis.ᜩ();
        for (int index = 0; index < ticks.Length; index++)
        {
            ja tick = ticks[index];
            PointF position = ToPlanePoint(tick.ᜀ(), tick.ᜀ());
            PointF lineStart = vertical ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
            PointF lineEnd = vertical ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
            this.ᜀ(lineStart, lineEnd, lineFormat, major);
        }
    }

    protected override void ᜀ()
    {
        PointF start = ToPlanePoint(koi.ᜋ(), kop.ᜆ());
        PointF end = ToPlanePoint(koi.gpo(), kop.ᜆ());
        // Draws the horizontal axis line at the vertical crossing value kop.ᜆ(). Each tick mark
        // then extends koj upward when the axis is at the top, and downward otherwise.
        this.ᜀ(start, end, koi.ᜊ());
        for (int index = 0; index < koi.gpm().Length; index++)
        {
            ja tick = koi.gpm()[index];
            PointF position = ToPlanePoint(tick.ᜀ(), kop.ᜆ());
            float markY = koi.ᜬ() == AxisPosition.Top ? position.Y - koj : position.Y + koj;
            this.ᜀ(new PointF(position.X, markY), position, koi.ᜊ());
            // Labels are drawn only on every interval-th tick, and index 0 always gets one. For
            // example, an interval of 3 labels ticks 0, 3 and 6.
            if (index % HorizontalLabelInterval == 0)
            {
                ᜁ(tick, false);
            }
        }
    }

    protected override void ᜄ()
    {
        PointF start = ToPlanePoint(koi.ᜆ(), kop.ᜋ());
        PointF end = ToPlanePoint(koi.ᜆ(), kop.gpo());
        this.ᜀ(start, end, kop.ᜊ());
        for (int index = 0; index < kop.gpm().Length; index++)
        {
            ja tick = kop.gpm()[index];
            PointF position = ToPlanePoint(koi.ᜆ(), tick.ᜀ());
            float markX = kop.ᜬ() == AxisPosition.Left ? position.X - kor : position.X + kor;
            this.ᜀ(new PointF(markX, position.Y), position, kop.ᜊ());
            if (index % VerticalLabelInterval == 0)
            {
                ᜁ(tick, true);
            }
        }
    }

    protected override void ᜀ(ja tick, bool verticalAxis)
    {
        // The label's cross coordinate comes from the other axis's ᜐ() rather than from its
        // crossing value.
        float xValue = verticalAxis ? koi.ᜐ() : tick.ᜀ();
        float yValue = verticalAxis ? tick.ᜀ() : kop.ᜐ();
        sprṌ axis = verticalAxis ? kop : koi;
        PointF position = ToPlanePoint(xValue, yValue);
        ti label = tick.ᜀ(kok.ᜆ(), axis.gpk(), axis.ᜊ(), kok);
        float top = position.Y;
        float left = position.X;
        if (verticalAxis)
        {
            // A vertical label is centred on its tick, less the between offset. It is placed a gap
            // of kom to the left when axis.ᜮ() holds, and to the right otherwise.
            top += -VerticalBetweenOffset - label.ᜁ().Height / 2f;
            left += axis.ᜮ() ? -(label.ᜁ().Width + kom) : kom;
        }
        else
        {
            // A horizontal label goes a gap of kol below the position when axis.ᜮ() holds, and
            // above it otherwise. Unrotated labels are centred on the tick. Rotated labels are
            // anchored by their right edge when axis.ᜮ() holds, and by their left edge otherwise.
            top += axis.ᜮ() ? kol : -(label.ᜁ().Height + kol);
            if (!HorizontalLabelsRotated)
            {
                left += HorizontalBetweenOffset - label.ᜁ().Width / 2f;
            }
            else
            {
                left += axis.ᜮ() ? HorizontalBetweenOffset - label.ᜁ().Width : HorizontalBetweenOffset;
            }
        }
        PointF location = new PointF(left, top);
        label.ᜀ().ᜀ().ᜀ(location.X, location.Y);
        sprឧ group = new sprឧ();
        group.ᜁ((sprᯩ)label.ᜀ());
        // A rotated label turns −45 degrees about the corner nearest the axis. That is the
        // top-right corner when axis.ᜮ() holds, and the bottom-left corner otherwise. The label's
        // wrapper group is what gets added to kok.ᜄ().
        if (!verticalAxis && HorizontalLabelsRotated)
        {
            float pivotX = axis.ᜮ() ? location.X + label.ᜁ().Width : location.X;
            float pivotY = axis.ᜮ() ? location.Y : location.Y + label.ᜁ().Height;
            group.ᜀ(new spr៦());
            group.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
        }
        kok.ᜄ().ᜁ((sprᯩ)group);
    }

    internal float GetSeriesWidth(int seriesCount, int gapWidth)
    {
        float spacing = koq ? HorizontalTickSpacing : VerticalTickSpacing;
        // Splits one tick gap among the series plus the gap, where the gap is given as a
        // percentage of one width. For example, a spacing of 60, 2 series and a gap of 150 give 60
        // / 3.5 ≈ 17.14.
        return spacing / (seriesCount + gapWidth / 100f);
    }

    protected override void ᜂ()
    {
        CalculateVerticalAxisMargins();
        CalculateHorizontalAxisMargins();
        AdjustMarginsForCrossing();
    }

    private void AdjustMarginsForCrossing()
    {
        // When an axis crosses inside the plot, the margin on its label side is shrunk by how far
        // in the crossing lies. The vertical pair uses the minimum koo, and the horizontal pair
        // uses the edge-label overhang.
        if (koi.gpp())
        {
            if (koi.ᜮ())
            {
                kou = ShrinkMargin(kou, kos.Height, VerticalCrossDistance, kop.gpn(), koo);
            }
            else
            {
                koz = ShrinkMargin(koz, kos.Height, VerticalCrossRemainder, kop.gpn(), koo);
            }
        }
        if (kop.gpp())
        {
            if (kop.ᜮ())
            {
                kow = ShrinkMargin(kow, kos.Width, HorizontalCrossDistance, koi.gpn(), GetLabelOverhang(true));
            }
            else
            {
                koy = ShrinkMargin(koy, kos.Width, HorizontalCrossRemainder, koi.gpn(), GetLabelOverhang(false));
            }
        }
        ClampMargins();
    }

    private void ClampMargins()
    {
        kow = Math.Max(kow, kon);
        koy = Math.Max(koy, kon);
        koz = Math.Max(koz, koo);
        kou = Math.Max(kou, koo);
    }

    private static float ShrinkMargin(float margin, float size, float distance, float range, float minimum)
    {
        // The margin is compared as a share of the plane size, and the crossing distance as a
        // share of the axis range. For example, a margin of 50 of 400 (0.125) against a distance
        // of 3 of 10 (0.3) falls back to the minimum. A distance of 1 (0.1) instead gives 0.9 × 50
        // = 45.
        float marginRatio = margin / size;
        float distanceRatio = distance / range;
        if (marginRatio <= distanceRatio)
        {
            return minimum;
        }
        return (1f - distanceRatio) * margin;
    }

    private void CalculateHorizontalAxisMargins()
    {
        // When either condition holds on koi, no horizontal label band is reserved and the
        // existing values of koz and kou stay.
        if (koi.gpd() || koi.ᜄ())
        {
            return;
        }
        float labelMargin = HorizontalLabelBandHeight + kol;
        // The label band goes to kou when koi.ᜮ() holds, matching labels drawn below the axis, and
        // to koz otherwise. The other side gets koo.
        koz = koi.ᜮ() ? koo : labelMargin;
        kou = koi.ᜮ() ? labelMargin : koo;
    }

    private void CalculateVerticalAxisMargins()
    {
        if (!kop.gpd() && !kop.ᜄ())
        {
            float labelMargin = VerticalLabelMaxWidth + kom;
            kow = kop.ᜮ() ? labelMargin : kon;
            koy = kop.ᜮ() ? kon : labelMargin;
        }
        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);
        // Left and right margins are raised until they cover the overhang of the outermost
        // horizontal labels. The overhang is measured again after each raise, and the loop ends
        // once both margins cover it.
        while (kow < leftOverhang || koy < rightOverhang)
        {
            kow = Math.Max(kow, leftOverhang);
            koy = Math.Max(koy, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    private float GetLabelOverhang(bool leftSide)
    {
        if (koi.gpd() || koi.ᜄ())
        {
            return 0f;
        }
        // The left side uses the first tick unless koi.gpq() reverses the axis.
        bool fromStart = leftSide ? !koi.gpq() : koi.gpq();
        SizeF edgeLabelSize = MeasureEdgeLabel(fromStart);
        if (!HorizontalLabelsRotated)
        {
            // Unrotated labels centred on the outermost tick stick out by half their width.
            // Between-tick placement keeps them inside.
            return koi.ᜪ() ? 0f : edgeLabelSize.Width / 2f;
        }
        float rotatedExtent = GetRotatedExtent(edgeLabelSize);
        // Rotated labels extend only toward the side selected by koi.ᜮ(). With between placement,
        // half a tick gap is already inside the plane.
        if (koi.ᜮ() != leftSide)
        {
            return 0f;
        }
        return koi.ᜪ() ? rotatedExtent - HorizontalTickSpacing / 2f : rotatedExtent;
    }

    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        int index = fromStart ? 0 : koi.gpm().Length - 1;
        ja tick = koi.gpm()[index];
        if (fromStart)
        {
            // Walks inward past ticks whose ᜈ() truncates to zero, measuring the first tick that
            // remains.
            while ((int)tick.ᜈ() == 0 && index < koi.gpm().Length)
            {
                tick = koi.gpm()[index++];
            }
        }
        else
        {
            while ((int)tick.ᜈ() == 0 && index >= 0)
            {
                tick = koi.gpm()[index--];
            }
        }
        ti label = tick.ᜀ(kok.ᜆ(), koi.gpk(), koi.ᜊ(), kok);
        RectangleF bounds = label.ᜁ();
        return bounds.Size;
    }

    private SizeF MeasureLargestLabel(ja[] ticks, sprṌ axis)
    {
        float width = 0f;
        float height = 0f;
        for (int index = 0; index < ticks.Length; index++)
        {
            ti label = ticks[index].ᜀ(kok.ᜆ(), axis.gpk(), axis.ᜊ(), kok);
            width = Math.Max(width, label.ᜁ().Width);
            height = Math.Max(height, label.ᜁ().Height);
        }
        return new SizeF(width, height);
    }

    private static float GetRotatedExtent(SizeF size)
    {
        // Gives the extent of a box turned 45 degrees, which is w/√2 + h/√2. For example, 40 by 10
        // gives about 28.28 + 7.07 = 35.36.
        float widthPart = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
        float heightPart = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
        return widthPart + heightPart;
    }
}
