/*
 * Breaks a list of layout spans into lines no wider than a given measure and returns one
 * LineLayout per line. Layout calls Initialize once and then runs a loop. Each pass calls
 * ConsumeLineBreak, then FillLine, then SkipSpaces, and then AddLine. These steps share the
 * spanIndex and currentWidth cursor, so each one continues where the one before it stopped.
 * AddLine records the span range from lineStartIndex up to spanIndex and then resets the width for
 * the next line.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class LineLayouter : ContextHost
{
  /// <summary>
  /// Every LineLayout gets this value unchanged; it is null when the parameterless constructor is
  /// used.
  /// </summary>
  protected readonly IRouter layoutContext;
  protected double currentWidth;
  protected int spanIndex;
  protected double maxWidth;
  protected System.Collections.ArrayList lines;
  protected System.Collections.ArrayList spans;
  /// <summary>
  /// This is the index of the first span of the line being built; AddLine pairs it with spanIndex
  /// to bound that line.
  /// </summary>
  protected int lineStartIndex;

  public LineLayouter()
    : this((IRouter) null)
  {
  }

  public LineLayouter(IRouter wrapText)
  {
    this.layoutContext = wrapText;
  }

  public System.Collections.ArrayList Layout(
    System.Collections.ArrayList spans,
    LayoutMeasure width)
  {
    // Initialize creates a new result list, so each call returns its own list of lines.
    this.Initialize(spans);
    // The loop always ends because ConsumeLineBreak consumes at least one span whenever spans
    // remain.
    while (this.spanIndex < this.spans.Count)
    {
      // The limit is read again for every line rather than once per call.
      this.maxWidth = width.__n5feceb66ffc86f38d952786c();
      // Short-circuiting keeps FillLine from running after a line break. SkipSpaces runs only when
      // FillLine stopped on overflow or at the end. For example, with a limit of 10 and spans
      // word(4), space(1), word(6), the first line takes spans 0–1 (width 5), and word(6) starts
      // the second line.
      if (!this.ConsumeLineBreak() && !this.FillLine())
        this.SkipSpaces();
      this.AddLine();
    }
    return this.lines;
  }

  protected virtual void Initialize(System.Collections.ArrayList lineSpans)
  {
    this.lines = new System.Collections.ArrayList();
    this.spans = lineSpans;
    this.lineStartIndex = 0;
    this.spanIndex = 0;
    this.currentWidth = 0.0;
  }

  private void AddLine()
  {
    LineSpan lineSpan = new LineSpan(this.spans);
    lineSpan.ahfs(this.lineStartIndex);
    lineSpan.ahfw(this.spanIndex);
    this.lines.Add((object) new LineLayout(this.maxWidth, lineSpan, this.layoutContext, (ContextHost) this));
    // The next line starts where this one ended, so no span is skipped or repeated.
    this.lineStartIndex = this.spanIndex;
    this.currentWidth = 0.0;
  }

  /// <summary>
  /// Leading spaces are consumed and their widths added. The method returns true only when it
  /// consumes a BreakLine before reaching any other span.
  /// </summary>
  protected virtual bool ConsumeLineBreak()
  {
    while (this.spanIndex < this.spans.Count)
    {
      LayoutSpan span = (LayoutSpan) this.spans[this.spanIndex];
      this.currentWidth += span.__ne7f6c011776e8db7cd330b54();
      if (span.__n670671cd97404156226e5079() == BasicLayoutSpanType.BreakLine)
      {
        ++this.spanIndex;
        return true;
      }
      if (span.__n670671cd97404156226e5079() != BasicLayoutSpanType.Space)
      {
        // The first non-space span is taken whatever its width, so a span wider than the limit
        // still gets a line of its own.
        ++this.spanIndex;
        return false;
      }
      ++this.spanIndex;
    }
    return false;
  }

  /// <summary>
  /// Returns true only when a BreakLine ends the line; it returns false on overflow or when the
  /// spans run out.
  /// </summary>
  protected virtual bool FillLine()
  {
    while (this.spanIndex < this.spans.Count)
    {
      LayoutSpan span = (LayoutSpan) this.spans[this.spanIndex];
      if (span.__n670671cd97404156226e5079() == BasicLayoutSpanType.BreakLine)
      {
        ++this.spanIndex;
        return true;
      }
      // A span that would overflow is left unconsumed and starts the next line.
      if (this.ExceedsWidth(span.__ne7f6c011776e8db7cd330b54()))
        return false;
      this.currentWidth += span.__ne7f6c011776e8db7cd330b54();
      ++this.spanIndex;
    }
    return false;
  }

  /// <summary>
  /// Trailing spaces go to the finished line, so the next line does not start with them.
  /// </summary>
  protected virtual void SkipSpaces()
  {
    while (this.spanIndex < this.spans.Count)
    {
      LayoutSpan span = (LayoutSpan) this.spans[this.spanIndex];
      if (span.__n670671cd97404156226e5079() != BasicLayoutSpanType.Space)
        return;
      this.currentWidth += span.__ne7f6c011776e8db7cd330b54();
      ++this.spanIndex;
    }
  }

  /// <summary>
  /// The test is strictly greater-than, so a span that fills the line exactly still fits.
  /// </summary>
  protected virtual bool ExceedsWidth(double width) => this.currentWidth + width > this.maxWidth;
}
