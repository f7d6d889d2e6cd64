/*
 * Maps pairs of data values to pixel positions inside a rectangular plot area and uses that
 * mapping to draw gridlines, axis lines, tick marks and tick labels for a two-axis chart.
 * LayoutPlane sets the four margin fields, and ValueToPoint adds the left and top ones (kup, kus)
 * to every position it returns, so drawing positions depend on layout having run first. Margins
 * are sized from label measurements, which are cached per axis on first use. X labels switch to a
 * 45-degree slant when they would not fit their share of category width, which changes both where
 * they are placed and how much space is reserved for them.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianChartPlane : pw
{
    internal CartesianChartPlane(sprὍ xAxis, sprὍ yAxis, sprᣣ context, RectangleF bounds, bool layoutOption) : base(xAxis, yAxis, context, bounds)
    {
        // SizeF.Empty marks a label size as not yet measured. IsEmpty is true only for 0 by 0, so
        // an axis whose labels measure 0 by 0 is measured again on every call.
        cachedLabelSizeX = SizeF.Empty;
        cachedLabelSizeY = SizeF.Empty;
        base.ᜂ(layoutOption);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Pixels per data unit: the plot height divided by the axis span, e.g. 200 px over a span of
    /// 50 gives 4 px per unit.
    /// </summary>
    private float GetYUnitLength()
    {
        return base.ᜤ() / base.kuj.gte();
    }

    private float GetXUnitLength()
    {
        return base.ᜢ() / base.kuc.gte();
    }

    /// <summary>
    /// Distance in data units from the crossing value ᜆ() to ᜋ(), or to gtf() when gth() reverses
    /// the axis; e.g. ᜋ() 0 and crossing 20 give 20.
    /// </summary>
    private float GetYOriginExtent()
    {
        if (base.kuj.gth())
        {
            return Math.Abs(base.kuj.gtf() - base.kuj.ᜆ());
        }
        return Math.Abs(base.kuj.ᜆ() - base.kuj.ᜋ());
    }

    /// <summary>
    /// The span left beyond the crossing value, e.g. a span of 100 with an origin extent of 20
    /// leaves 80.
    /// </summary>
    private float GetYRemainingExtent()
    {
        return base.kuj.gte() - this.GetYOriginExtent();
    }

    private float GetXOriginExtent()
    {
        if (base.kuc.gth())
        {
            return Math.Abs(base.kuc.gtf() - base.kuc.ᜆ());
        }
        return Math.Abs(base.kuc.ᜆ() - base.kuc.ᜋ());
    }

    private float GetXRemainingExtent()
    {
        return base.kuc.gte() - this.GetXOriginExtent();
    }

    /// <summary>
    /// Labels slant when the widest one exceeds the room of the ticks it must cover, e.g. width 60
    /// against category width 25 times interval 2 (50) slants.
    /// </summary>
    private bool IsXLabelRotated()
    {
        return this.GetXLabelWidth() > this.GetXCategoryWidth() * this.GetXLabelInterval();
    }

    private float GetYLabelWidth()
    {
        return this.GetYLabelSize().Width;
    }

    private float GetXLabelWidth()
    {
        return this.GetXLabelSize().Width;
    }

    private float GetXLabelHeight()
    {
        if (!this.IsXLabelRotated())
        {
            return this.GetXLabelSize().Height;
        }
        return GetRotatedHeight(this.GetXLabelSize());
    }

    /// <summary>
    /// Spacing between adjacent ticks: the height is split into one fewer gaps than there are
    /// ticks, e.g. 200 px with 5 ticks gives 50.
    /// </summary>
    private float GetYCategoryHeight()
    {
        return base.ᜤ() / (base.kuj.gtd().Length - 1);
    }

    private int GetYLabelInterval()
    {
        return sprៃ.ᜀ(this.GetYCategoryHeight(), base.kuj.gtb(), base.kue);
    }

    private float GetXCategoryWidth()
    {
        return base.ᜢ() / (base.kuc.gtd().Length - 1);
    }

    /// <summary>
    /// The result is used as the step between labelled ticks in DrawXTicks and as a factor in
    /// IsXLabelRotated.
    /// </summary>
    private int GetXLabelInterval()
    {
        return sprៃ.ᜀ(this.GetXCategoryWidth(), base.kuc.gtb(), base.kue);
    }

    /// <summary>
    /// When ᜪ() is set, points shift by half a category so they sit midway between ticks, e.g. 25
    /// px spacing gives 12.5.
    /// </summary>
    private float GetXCategoryOffset()
    {
        if (!base.kuc.ᜪ())
        {
            return 0f;
        }
        return this.GetXCategoryWidth() / 2f;
    }

    private float GetYCategoryOffset()
    {
        if (!base.kuj.ᜪ())
        {
            return 0f;
        }
        return this.GetYCategoryHeight() / 2f;
    }

    /// <summary>
    /// The cached size holds the widest and the tallest label independently, so its width and
    /// height may come from different labels.
    /// </summary>
    private SizeF GetXLabelSize()
    {
        if (this.cachedLabelSizeX.IsEmpty)
        {
            this.cachedLabelSizeX = this.MeasureLabels(base.kuc.gtd(), base.kuc);
        }
        return this.cachedLabelSizeX;
    }

    private SizeF GetYLabelSize()
    {
        if (this.cachedLabelSizeY.IsEmpty)
        {
            this.cachedLabelSizeY = this.MeasureLabels(base.kuj.gtd(), base.kuj);
        }
        return this.cachedLabelSizeY;
    }

    public override PointF GetOrigin()
    {
        return this.ValueToPoint(base.kuc.ᜆ(), base.kuj.ᜆ());
    }

    /// <summary>
    /// kuk chooses which argument is the X value. The category offsets move the point right and up,
    /// since screen Y shrinks upward.
    /// </summary>
    public override PointF TransformPoint(float first, float second)
    {
        float xValue = base.kuk ? first : second;
        float yValue = base.kuk ? second : first;
        PointF p = this.ValueToPoint(xValue, yValue);
        return new PointF(p.X + this.GetXCategoryOffset(), p.Y - this.GetYCategoryOffset());
    }

    private PointF ValueToPoint(float xValue, float yValue)
    {
        xValue -= base.kuc.ᜋ();
        yValue -= base.kuj.ᜋ();
        // Reversed X measures back from the right edge ᜢ(); unreversed Y measures up from the
        // bottom ᜤ(). Example: minimum 0, value 10, 4 px per unit and ᜤ() 200 give x 40 and y 160
        // before margins.
        float x = base.kuc.gth() ? base.ᜢ() - xValue * this.GetXUnitLength() : xValue * this.GetXUnitLength();
        x += base.kup;
        float y = base.kuj.gth() ? yValue * this.GetYUnitLength() : base.ᜤ() - yValue * this.GetYUnitLength();
        y += base.kus;
        return new PointF(x, y);
    }

    /// <summary>
    /// Draws vertical gridlines at X ticks, spanning Y from ᜋ() to gtf(). Minor lines are drawn
    /// first, so major lines come later in the drawing order.
    /// </summary>
    protected override void DrawXAxis()
    {
        PointF start = this.ValueToPoint(base.kuc.ᜆ(), base.kuj.ᜋ());
        PointF end = this.ValueToPoint(base.kuc.ᜆ(), base.kuj.gtf());
        if (base.kuc.ᜩ() != null)
        {
            this.DrawGridLines(base.kuc, start, end, true, false);
        }
        if (base.kuc.gsw() != null)
        {
            this.DrawGridLines(base.kuc, start, end, true, true);
        }
    }

    protected override void DrawYAxis()
    {
        PointF start = this.ValueToPoint(base.kuc.ᜋ(), base.kuj.ᜆ());
        PointF end = this.ValueToPoint(base.kuc.gtf(), base.kuj.ᜆ());
        if (base.kuj.ᜩ() != null)
        {
            this.DrawGridLines(base.kuj, start, end, false, false);
        }
        if (base.kuj.gsw() != null)
        {
            this.DrawGridLines(base.kuj, start, end, false, true);
        }
    }

    private void DrawGridLines(sprὍ axis, PointF start, PointF end, bool vertical, bool major)
    {
        sprṘ[] ticks = major ? axis.gtd() : axis.ᜥ();
        sprṞ lineFormat = major ? axis.gsw() : axis.ᜩ();
        for (int index = 0; index < ticks.Length; index++)
        {
            sprṘ tick = ticks[index];
            // The tick value is passed as both coordinates. Only X is kept for vertical lines and
            // only Y for horizontal ones, so the other coordinate has no effect.
            PointF point = this.ValueToPoint(tick.ᜀ(), tick.ᜀ());
            PointF from = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF to = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            this.ᜀ(from, to, lineFormat, major);
        }
    }

    /// <summary>
    /// Draws the axis line at the Y crossing value, then a mark of length kud at each major tick,
    /// pointing up when the axis position is Top and down otherwise.
    /// </summary>
    protected override void DrawXTicks()
    {
        PointF start = this.ValueToPoint(base.kuc.ᜋ(), base.kuj.ᜆ());
        PointF end = this.ValueToPoint(base.kuc.gtf(), base.kuj.ᜆ());
        this.ᜀ(start, end, base.kuc.ᜊ());
        for (int index = 0; index < base.kuc.gtd().Length; index++)
        {
            sprṘ tick = base.kuc.gtd()[index];
            PointF point = this.ValueToPoint(tick.ᜀ(), base.kuj.ᜆ());
            float tickEnd = base.kuc.ᜬ() == AxisPosition.Top ? point.Y - base.kud : point.Y + base.kud;
            PointF outer = new PointF(point.X, tickEnd);
            this.ᜀ(outer, point, base.kuc.ᜊ());
            // Index 0 is always labelled; with an interval of 3, labels go on ticks 0, 3, 6 and so
            // on.
            if (index % this.GetXLabelInterval() == 0)
            {
                this.ᜁ(tick, false);
            }
        }
    }

    /// <summary>
    /// Mirrors DrawXTicks: marks of length kul point left when the axis position is Left.
    /// </summary>
    protected override void DrawYTicks()
    {
        PointF start = this.ValueToPoint(base.kuc.ᜆ(), base.kuj.ᜋ());
        PointF end = this.ValueToPoint(base.kuc.ᜆ(), base.kuj.gtf());
        this.ᜀ(start, end, base.kuj.ᜊ());
        for (int index = 0; index < base.kuj.gtd().Length; index++)
        {
            sprṘ tick = base.kuj.gtd()[index];
            PointF point = this.ValueToPoint(base.kuc.ᜆ(), tick.ᜀ());
            float tickEnd = base.kuj.ᜬ() == AxisPosition.Left ? point.X - base.kul : point.X + base.kul;
            PointF outer = new PointF(tickEnd, point.Y);
            this.ᜀ(outer, point, base.kuj.ᜊ());
            if (index % this.GetYLabelInterval() == 0)
            {
                this.ᜁ(tick, true);
            }
        }
    }

    protected override void DrawTickLabel(sprṘ tick, bool isYAxis)
    {
        // Labels are anchored at ᜐ() on the opposite axis and then offset by their own size and
        // the gap fields.
        float xValue = isYAxis ? base.kuc.ᜐ() : tick.ᜀ();
        float yValue = isYAxis ? tick.ᜀ() : base.kuj.ᜐ();
        sprὍ axis = isYAxis ? base.kuj : base.kuc;
        PointF anchor = this.ValueToPoint(xValue, yValue);
        LabelLayout layout = tick.ᜀ(base.kue.ᜆ(), axis.gtb(), axis.ᜊ(), base.kue);
        float top = anchor.Y;
        float left = anchor.X;
        if (isYAxis)
        {
            // Y labels are centred vertically on the tick. They sit kug to the right of the
            // anchor, or entirely to its left plus kug when ᜮ() is set.
            top += -this.GetYCategoryOffset() - layout.ᜁ().Height / 2f;
            left += !axis.ᜮ() ? base.kug : -(layout.ᜁ().Width + base.kug);
        }
        else
        {
            // X labels sit above the anchor by their height plus kuf, or kuf below it when ᜮ() is
            // set. Unrotated labels are centred, e.g. width 40 at tick x 100 with no offset gives
            // left 80. Rotated labels instead start or end at the tick.
            top += !axis.ᜮ() ? -(layout.ᜁ().Height + base.kuf) : base.kuf;
            if (!this.IsXLabelRotated())
            {
                left += this.GetXCategoryOffset() - layout.ᜁ().Width / 2f;
            }
            else
            {
                left += !axis.ᜮ() ? this.GetXCategoryOffset() : this.GetXCategoryOffset() - layout.ᜁ().Width;
            }
        }
        PointF position = new PointF(left, top);
        layout.ᜀ().ᜀ().ᜀ(position.X, position.Y);
        spr᪵ group = new spr᪵();
        group.ᜁ((RenderItem)layout.ᜀ());
        // Only slanted X labels get a rotation, applied to the wrapping group so the label turns
        // -45 degrees about the pivot.
        if (!isYAxis && this.IsXLabelRotated())
        {
            // Pivot is the corner nearest the axis line: top-right when the flag is set,
            // bottom-left otherwise.
            float pivotX = axis.ᜮ() ? position.X + layout.ᜁ().Width : position.X;
            float pivotY = axis.ᜮ() ? position.Y : position.Y + layout.ᜁ().Height;
            group.ᜀ(new ColorPaint());
            group.ᜀ().ᜀ(-45f, new PointF(pivotX, pivotY));
        }
        base.kue.ᜄ().ᜁ((RenderItem)group);
    }

    /// <summary>
    /// Category size divided by the count plus a percentage share, e.g. 50 px, count 3 and 50
    /// percent give 50 / 3.5 ≈ 14.3.
    /// </summary>
    internal float ComputeRatio(int count, int percent)
    {
        float size = base.kuk ? this.GetXCategoryWidth() : this.GetYCategoryHeight();
        return size / (count + percent / 100f);
    }

    /// <summary>
    /// Y margins come first: they set the left and right margins and widen them to cover X label
    /// overhang. X margins then set top and bottom, and AdjustMargins may replace margins before
    /// clamping them to the minimums.
    /// </summary>
    protected override void LayoutPlane()
    {
        this.LayoutYAxisMargins();
        this.LayoutXAxisMargins();
        this.AdjustMargins();
    }

    private void AdjustMargins()
    {
        // When gtg() is set, the margin on the label side is recomputed from the share of the
        // other axis span on that side of the crossing value.
        if (base.kuc.gtg())
        {
            if (!base.kuc.ᜮ())
            {
                base.kus = ComputeMargin(base.kus, base.kum.Height, this.GetYRemainingExtent(), base.kuj.gte(), base.kui);
            }
            else
            {
                base.kuo = ComputeMargin(base.kuo, base.kum.Height, this.GetYOriginExtent(), base.kuj.gte(), base.kui);
            }
        }
        if (base.kuj.gtg())
        {
            if (!base.kuj.ᜮ())
            {
                base.kur = ComputeMargin(base.kur, base.kum.Width, this.GetXRemainingExtent(), base.kuc.gte(), this.GetLabelOverhang(false));
            }
            else
            {
                base.kup = ComputeMargin(base.kup, base.kum.Width, this.GetXOriginExtent(), base.kuc.gte(), this.GetLabelOverhang(true));
            }
        }
        this.ClampMargins();
    }

    private void ClampMargins()
    {
        base.kup = Math.Max(base.kup, base.kuh);
        base.kur = Math.Max(base.kur, base.kuh);
        base.kus = Math.Max(base.kus, base.kui);
        base.kuo = Math.Max(base.kuo, base.kui);
    }

    /// <summary>
    /// Example: margin 40 of total 200 is 0.2, extent 10 of range 100 is 0.1; 0.2 exceeds 0.1, so
    /// the result is 0.9 × 40 = 36. A margin of 10 (0.05) returns fallback.
    /// </summary>
    private static float ComputeMargin(float margin, float total, float extent, float range, float fallback)
    {
        float marginRatio = margin / total;
        float rangeRatio = extent / range;
        // A NaN ratio makes this comparison false, so the scaled branch is taken.
        if (!(marginRatio <= rangeRatio))
        {
            return (1f - rangeRatio) * margin;
        }
        return fallback;
    }

    private void LayoutXAxisMargins()
    {
        // Same condition under which GetLabelOverhang returns zero.
        if (base.kuc.gsu() || base.kuc.ᜄ())
        {
            return;
        }
        // Reserved space is the label height, slanted if needed, plus the gap kuf, on the side ᜮ()
        // selects; the other side gets the minimum kui.
        float labelSpace = this.GetXLabelHeight() + base.kuf;
        base.kus = base.kuc.ᜮ() ? base.kui : labelSpace;
        base.kuo = base.kuc.ᜮ() ? labelSpace : base.kui;
    }

    private void LayoutYAxisMargins()
    {
        if (!base.kuj.gsu() && !base.kuj.ᜄ())
        {
            float labelSpace = this.GetYLabelWidth() + base.kug;
            base.kup = base.kuj.ᜮ() ? labelSpace : base.kuh;
            base.kur = base.kuj.ᜮ() ? base.kuh : labelSpace;
        }
        float leftOverhang = this.GetLabelOverhang(true);
        float rightOverhang = this.GetLabelOverhang(false);
        // Repeats until both margins cover the overhangs measured after the latest widening.
        // Margins only grow here.
        while (base.kup < leftOverhang || base.kur < rightOverhang)
        {
            base.kup = Math.Max(base.kup, leftOverhang);
            base.kur = Math.Max(base.kur, rightOverhang);
            leftOverhang = this.GetLabelOverhang(true);
            rightOverhang = this.GetLabelOverhang(false);
        }
    }

    private float GetLabelOverhang(bool leftSide)
    {
        if (base.kuc.gsu() || base.kuc.ᜄ())
        {
            return 0f;
        }
        // The left side uses the first tick unless gth() reverses the axis.
        bool fromStart = leftSide ? !base.kuc.gth() : base.kuc.gth();
        SizeF labelSize = this.MeasureEdgeLabel(fromStart);
        // Centred labels stick out half their width past the edge, or not at all when points are
        // shifted half a category.
        if (!this.IsXLabelRotated())
        {
            if (base.kuc.ᜪ())
            {
                return 0f;
            }
            return labelSize.Width / 2f;
        }
        // A slanted label extends only toward the side ᜮ() matches, by its 45-degree projection,
        // less half a category when shifted. E.g. 49.5 with category width 25 gives 37.
        float rotatedWidth = GetRotatedHeight(labelSize);
        if (base.kuc.ᜮ() != leftSide)
        {
            return 0f;
        }
        if (base.kuc.ᜪ())
        {
            return rotatedWidth - this.GetXCategoryWidth() / 2f;
        }
        return rotatedWidth;
    }

    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        int index = fromStart ? 0 : base.kuc.gtd().Length - 1;
        sprṘ tick = base.kuc.gtd()[index];
        if (fromStart)
        {
            // The post-increment makes the first pass re-read the starting tick. If every tick has
            // ᜈ() zero, the walk ends on the tick at the opposite end. The backward loop behaves
            // the same way.
            while (tick.ᜈ() == 0 && index < base.kuc.gtd().Length)
            {
                tick = base.kuc.gtd()[index++];
            }
        }
        else
        {
            while (tick.ᜈ() == 0 && index >= 0)
            {
                tick = base.kuc.gtd()[index--];
            }
        }
        LabelLayout layout = tick.ᜀ(base.kue.ᜆ(), base.kuc.gtb(), base.kuc.ᜊ(), base.kue);
        return layout.ᜁ().Size;
    }

    private SizeF MeasureLabels(sprṘ[] ticks, sprὍ axis)
    {
        float width = 0f;
        float height = 0f;
        for (int index = 0; index < ticks.Length; index++)
        {
            LabelLayout layout = ticks[index].ᜀ(base.kue.ᜆ(), axis.gtb(), axis.ᜊ(), base.kue);
            width = Math.Max(width, layout.ᜁ().Width);
            height = Math.Max(height, layout.ᜁ().Height);
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// A w by h box turned 45 degrees has a square bounding box of side (w + h)/√2, so the same
    /// value serves as width in GetLabelOverhang. E.g. 60 by 10 gives 42.43 + 7.07 ≈ 49.5.
    /// </summary>
    private static float GetRotatedHeight(SizeF size)
    {
        float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return widthPart + heightPart;
    }
}
