/*
 * Lays out one line of text from a collection of spans. The constructor copies the source spans
 * and removes non-word spans from the top of the copy. It then totals the word and space widths of
 * the remaining spans and gathers line metrics from every source span. Align then sets each span's
 * X for the chosen alignment, and BuildElement wraps the span elements in a group translated to
 * the line's X and Y.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextLineLayout : LayoutBase
{
  private readonly double maxWidth;
  private readonly SpanCollection sourceSpans;
  private readonly LayoutContext2 context;
  private readonly LayoutNode node;
  /// <summary>
  /// Totals of Space and Word span widths over the trimmed spans only, recomputed by Measure.
  /// </summary>
  private double spaceWidth;
  private SpanCollection spans;
  private double wordWidth;
  private bool isFirstLine;
  private bool isLastLine;
  private double y;
  private double x;
  /// <summary>
  /// Filled from every source span, so trimmed trailing spans still count toward the line's bounds.
  /// </summary>
  private readonly LineMetricsAccumulator metrics = new LineMetricsAccumulator();

  public TextLineLayout(
    double maxWidth,
    SpanCollection sourceSpans)
    : this(maxWidth, sourceSpans, (LayoutContext2) null, (LayoutNode) null)
  {
  }

  public TextLineLayout(
    double maxWidth,
    SpanCollection sourceSpans,
    LayoutContext2 context,
    LayoutNode node)
  {
    this.context = context;
    this.node = node;
    this.sourceSpans = sourceSpans;
    this.maxWidth = maxWidth;
    // Must precede Measure, because Measure reads spans, which is only assigned here.
    this.TrimTrailingSpans();
    this.Measure();
  }

  public SpanCollection Spans
  {
    get
    {
      return this.spans;
    }
  }

  internal SpanCollection SourceSpans
  {
    get
    {
      return this.sourceSpans;
    }
  }

  public bool IsFirstLine
  {
    get
    {
      return this.isFirstLine;
    }
    set
    {
      this.isFirstLine = value;
    }
  }

  public void Align(
    TextAlignment alignment,
    double left,
    double right)
  {
    // Span X values are set relative to the line, and the line itself starts at left.
    this.X = left;
    double available = right - left;
    // Example: left 10, right 110, words 60, spaces 20 gives available 100 and used 80, so Center
    // shifts spans by 10 and Right by 20.
    double used = this.spaceWidth + this.wordWidth;
    switch (alignment)
    {
      case TextAlignment.Left:
        this.Offset(0.0);
        break;
      case TextAlignment.Center:
        this.Offset((available - used) / 2.0);
        break;
      case TextAlignment.Right:
        this.Offset(available - used);
        break;
      case TextAlignment.Justified:
        this.Justify(available);
        break;
      default:
        throw new ArgumentOutOfRangeException();
    }
  }

  private void Justify(double width)
  {
    // Stretch factor for every space. Example: width 100, words 70, spaces 10 gives factor 3, so
    // the spaces grow to 30 in total and the line fills 100.
    double num1 = (width - this.wordWidth) / this.spaceWidth;
    double num2 = 0.0;
    for (int index = 0; index < this.spans.Count; ++index)
    {
      LayoutSpan span = (LayoutSpan) this.spans.ItemAt(index);
      span.Width = span.SpanType == BasicLayoutSpanType.Space ? span.Width * num1 : span.Width;
      span.X = num2;
      // X accumulates each span's Advance after its width is changed, so scaled spaces push later
      // words right.
      num2 += span.Advance;
    }
  }

  public ChildElement BuildElement()
  {
    VisualElement local1 = new VisualElement();
    for (int index = 0; index < this.spans.Count; ++index)
    {
      LayoutSpan local2 = (LayoutSpan) this.spans.ItemAt(index);
      local1.AddChild((ChildElement) local2.BuildElement());
    }
    local1.Parent = new ElementGroup();
    // Applies only when the node is a PageLayoutHost, the context is a TextBlock2 and Y is within
    // 0.005 of zero.
    if ((object) this.node is PageLayoutHost && (object) this.context is TextBlock2 && Compare(this.Y, 0.0, 0.005) == 0)
    {
      float top = (float) ((object) this.context as TextBlock2).Layout.Lines[0].Bottom;
      // If that first line's bottom is above zero, the line is placed there, offset by its own
      // Metrics.Top, instead of at Y.
      if (Compare((double) top, 0.0, 0.005) > 0)
      {
        local1.Parent.Translate((float) this.X, top + (float) this.Metrics.Top);
        return local1;
      }
    }
    local1.Parent.Translate((float) this.X, (float) this.Y);
    return local1;
  }

  public IBounds Metrics
  {
    get
    {
      return this.metrics;
    }
  }

  public bool IsLastLine
  {
    get
    {
      return this.isLastLine;
    }
    set
    {
      this.isLastLine = value;
    }
  }

  public double Y
  {
    get
    {
      return this.y;
    }
    set
    {
      this.y = value;
    }
  }

  public double X
  {
    get
    {
      return this.x;
    }
    set
    {
      this.x = value;
    }
  }

  private void Measure()
  {
    this.spaceWidth = 0.0;
    this.wordWidth = 0.0;
    // Resetting first keeps a repeated Measure from adding the same spans twice.
    this.metrics.Reset();
    for (int index = 0; index < this.spans.Count; ++index)
    {
      LayoutSpan nullableSpan = (LayoutSpan) this.spans.ItemAt(index);
      switch (nullableSpan.SpanType)
      {
        case BasicLayoutSpanType.Word:
          this.wordWidth += nullableSpan.Width;
          continue;
        case BasicLayoutSpanType.Space:
          this.spaceWidth += nullableSpan.Width;
          continue;
        // Break spans add no width, and any other span type throws.
        case BasicLayoutSpanType.BreakLine:
          continue;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }
    for (int index = 0; index < this.sourceSpans.Count; ++index)
    {
      LayoutSpan nullableSpan = (LayoutSpan) this.sourceSpans.ItemAt(index);
      this.metrics.Add(nullableSpan.Metrics);
    }
  }

  private void Justify()
  {
    // Same scaling as Justify(width), but measured against the constructor's maxWidth.
    double local1 = (this.maxWidth - this.wordWidth) / this.spaceWidth;
    double local2 = 0.0;
    for (int index = 0; index < this.spans.Count; ++index)
    {
      LayoutSpan nullableSpan = (LayoutSpan) this.spans.ItemAt(index);
      nullableSpan.Width = nullableSpan.SpanType == BasicLayoutSpanType.Space ? nullableSpan.Width * local1 : nullableSpan.Width;
      nullableSpan.X = local2;
      local2 += nullableSpan.Advance;
    }
  }

  private void Offset(double position)
  {
    for (int index = 0; index < this.spans.Count; ++index)
    {
      LayoutSpan nullableSpan = (LayoutSpan) this.spans.ItemAt(index);
      nullableSpan.X = position;
      nullableSpan.Width = nullableSpan.Width;
      position += nullableSpan.Advance;
    }
  }

  private void TrimTrailingSpans()
  {
    // Trimming pops from this copy, so sourceSpans keeps its trailing spans for the metrics pass.
    this.spans = this.sourceSpans.Clone();
    // Stops at the first word span, so a line of only spaces or breaks ends with no spans.
    while (this.Spans.HasItems())
    {
      LayoutSpan nullableSpan = (LayoutSpan) this.spans.Peek();
      if (nullableSpan.SpanType == BasicLayoutSpanType.Word)
        break;
      this.spans.Pop(1);
    }
  }

  public static sbyte Compare(
    float a,
    float b,
    float tolerance)
  {
    // Values closer than the tolerance count as equal. Example: a 0.003, b 0, tolerance 0.005
    // returns 0, while a 0.01 returns 1.
    if ((double) Math.Abs(a - b) < (double) tolerance)
      return 0;
    return (double) a > (double) b ? (sbyte) 1 : (sbyte) -1;
  }

  public static sbyte Compare(
    double a,
    double b,
    double tolerance)
  {
    if (Math.Abs(a - b) < tolerance)
      return 0;
    return a > b ? (sbyte) 1 : (sbyte) -1;
  }
}
