/*
 * Lays out one line of text spans. The constructor builds lineItems from the spans through
 * TrimNonWordSpans. CalculateMetrics then totals word and space widths over lineItems and takes
 * peak metrics over all spans. Align offsets each line item for left, center or right alignment,
 * or stretches the spaces to justify, and stores the start in Width. BuildLayout gathers the line
 * items into a PageObject and applies a transform at Width and Baseline, with CompareWithTolerance
 * treating values closer than a tolerance as equal.
 */
using System;

internal class LineLayout : LayoutBase2
{
    private readonly double maxWidth;

    private readonly LineSpan spans;

    private readonly IRouter router;

    private readonly ContextHost context;

    /// <summary>
    /// The sum over lineItems of the __ne7f6c011776e8db7cd330b54 values of Space spans; wordWidth
    /// does the same for Word spans, and Align and Justify read both.
    /// </summary>
    private double spaceWidth;

    private LineSpan lineItems;

    private double wordWidth;

    private bool isHidden;

    private bool isLastLine;

    private readonly PeakValues metrics = new PeakValues();

    private double baseline;

    private double width;

    public LineLayout(double maxWidth, LineSpan spans) : this(maxWidth, spans, null, null)
    {
    }

    public LineLayout(double maxWidth, LineSpan spans, IRouter router, ContextHost context)
    {
        this.router = router;
        this.context = context;
        this.spans = spans;
        this.maxWidth = maxWidth;
        // Trimming runs first because CalculateMetrics sums widths over lineItems, which
        // TrimNonWordSpans assigns.
        this.TrimNonWordSpans();
        this.CalculateMetrics();
    }

    public LineSpan LineItems
    {
        get { return this.lineItems; }
    }

    internal LineSpan Spans
    {
        get { return this.spans; }
    }

    public bool IsHidden
    {
        get { return this.isHidden; }
        set { this.isHidden = value; }
    }

    public MetricsBox Metrics
    {
        get { return this.metrics; }
    }

    public bool IsLastLine
    {
        get { return this.isLastLine; }
        set { this.isLastLine = value; }
    }

    public double Baseline
    {
        get { return this.baseline; }
        set { this.baseline = value; }
    }

    public double Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    public void Align(LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment, double start, double end)
    {
        // BuildLayout later passes Width as the first akpo argument, so this start value becomes
        // the line's horizontal offset.
        this.Width = start;
        double available = end - start;
        double used = this.spaceWidth + this.wordWidth;
        switch (alignment)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Left:
                this.PositionSpans(0.0);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Center:
                // Example: with start 0, end 200 and used 150, the offset is 25 here and 50 for
                // Right.
                this.PositionSpans((available - used) / 2.0);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Right:
                this.PositionSpans(available - used);
                return;
            case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Justified:
                this.Justify(available);
                return;
            default:
                throw new ArgumentOutOfRangeException("alignment");
        }
    }

    private void Justify(double available)
    {
        // Only Space spans are scaled, so that words plus stretched spaces fill available: with
        // available 100, wordWidth 80 and spaceWidth 10, spaceScale is 2 and the spaces total 20.
        double spaceScale = (available - this.wordWidth) / this.spaceWidth;
        double position = 0.0;
        for (int i = 0; i < this.lineItems.ahfx(); i++)
        {
            LayoutSpan span = (LayoutSpan)this.lineItems.ahfv(i);
            span.__ne7f6c011776e8db7cd330b54((span.__n670671cd97404156226e5079() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space) ? (span.__ne7f6c011776e8db7cd330b54() * spaceScale) : span.__ne7f6c011776e8db7cd330b54());
            span.__nef2d127de37b942baad06145(position);
            position += span.__n2c624232cdd221771294dfbb();
        }
    }

    public IElement BuildLayout()
    {
        PageObject element = new PageObject();
        for (int i = 0; i < this.lineItems.ahfx(); i++)
        {
            LayoutSpan span = (LayoutSpan)this.lineItems.ahfv(i);
            element.iho(span.__n19581e27de7ced00ff1ce50b());
        }
        element.SetTarget(new TransformMatrix());
        // When the context is a WordWrapper, the router is a RectangleShape and Baseline lies
        // within 0.005 of zero, the vertical value comes from the shape's first entry instead of
        // Baseline.
        if (this.context is WordWrapper && this.router is RectangleShape && CompareWithTolerance(this.Baseline, 0.0, 0.005) == 0)
        {
            float offset = (float)(this.router as RectangleShape).Target.__n4e07408562bedb8b60ce05c1()[0].__n7902699be42c8a8e46fbbb45();
            // Example: an offset of 12 and a Metrics.First of 9 give 21 as the second akpo
            // argument; an offset below 0.005 falls through to Baseline.
            if (CompareWithTolerance((double)offset, 0.0, 0.005) > 0)
            {
                element.GetTarget().akpo((float)this.Width, offset + (float)this.Metrics.First);
                return element;
            }
        }
        element.GetTarget().akpo((float)this.Width, (float)this.Baseline);
        return element;
    }

    private void CalculateMetrics()
    {
        this.spaceWidth = 0.0;
        this.wordWidth = 0.0;
        this.metrics.Reset();
        for (int i = 0; i < this.lineItems.ahfx(); i++)
        {
            LayoutSpan span = (LayoutSpan)this.lineItems.ahfv(i);
            switch (span.__n670671cd97404156226e5079())
            {
                case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word:
                    this.wordWidth += span.__ne7f6c011776e8db7cd330b54();
                    break;
                case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space:
                    this.spaceWidth += span.__ne7f6c011776e8db7cd330b54();
                    break;
                // BreakLine spans add to neither total, and any type not listed throws.
                case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.BreakLine:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        // Peaks are merged over spans rather than lineItems, so spans trimmed from the front still
        // count toward Metrics.
        for (int i = 0; i < this.spans.ahfx(); i++)
        {
            LayoutSpan span = (LayoutSpan)this.spans.ahfv(i);
            this.metrics.MergeMax(span.__n7902699be42c8a8e46fbbb45());
        }
    }

    /// <summary>
    /// Each span is placed at the running position, which starts at the alignment offset and grows
    /// by each span's __n2c624232cdd221771294dfbb value.
    /// </summary>
    private void PositionSpans(double position)
    {
        for (int i = 0; i < this.lineItems.ahfx(); i++)
        {
            LayoutSpan span = (LayoutSpan)this.lineItems.ahfv(i);
            span.__nef2d127de37b942baad06145(position);
            span.__ne7f6c011776e8db7cd330b54(span.__ne7f6c011776e8db7cd330b54());
            position += span.__n2c624232cdd221771294dfbb();
        }
    }

    private void TrimNonWordSpans()
    {
        this.lineItems = this.spans.ahfz();
        // Returns at the first span that ahfu() reports as Word; otherwise it calls ahfu(1) and
        // checks again while ahft() holds.
        while (this.LineItems.ahft())
        {
            LayoutSpan span = (LayoutSpan)this.lineItems.ahfu();
            if (span.__n670671cd97404156226e5079() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word)
            {
                return;
            }
            this.lineItems.ahfu(1);
        }
    }

    public static sbyte CompareWithTolerance(float value, float other, float tolerance)
    {
        // The test is a strict less-than: (0.004, 0, 0.005) returns 0, but (0.005, 0, 0.005)
        // returns 1.
        if (Math.Abs(value - other) < tolerance)
        {
            return 0;
        }
        if (value > other)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// The double overload keeps the same rule; BuildLayout calls it with a tolerance of 0.005.
    /// </summary>
    public static sbyte CompareWithTolerance(double value, double other, double tolerance)
    {
        if (Math.Abs(value - other) < tolerance)
        {
            return 0;
        }
        if (value > other)
        {
            return 1;
        }
        return -1;
    }
}
