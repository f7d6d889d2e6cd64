/*
 * Splits a flat list of layout spans into LineLayout entries, one line at a time. Each line places
 * its first non-space span whether or not it fits, then adds spans until one would go past the
 * width limit or a break-line span is reached. When a line ends on overflow or at the end of the
 * list, the spaces that follow are absorbed into that line. The cursor, the line start and the
 * running width are shared between the steps, and AddLine resets them for the next line.
 */
#region Using Directives
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
#endregion


internal class LineBreaker : IListTransform
{

    /// <summary>
    /// Total width of the spans placed on the current line. It goes back to 0 in Reset and after
    /// each AddLine.
    /// </summary>
    protected double CurrentWidth;

    /// <summary>
    /// 下一个没有放的Span的index
    /// </summary>
    protected int Cursor;

    /// <summary>
    /// 有宽度限制 block宽度 
    /// </summary>
    protected double MaxWidth;

    /// <summary>
    /// 存放每一行的span
    /// </summary>
    protected ArrayList Lines;

    /// <summary>
    /// 需要换行的Span集合
    /// </summary>
    protected ArrayList Spans;

    /// <summary>
    /// 每一行的起始位置
    /// </summary>
    protected int LineStart;

    /// <summary>
    /// Each pass consumes at least one span in SkipSpace, so the loop always ends. Example with
    /// MaxWidth 10 and spans word(4), space(1), word(6): line one takes word and space (width 5),
    /// because 5+6 &gt; 10, and line two takes the last word.
    /// </summary>
    public ArrayList Transform(ArrayList spans, LayoutBounds bounds)
    {
        Reset(spans);

        while (Cursor < Spans.Count)
        {
            // The width limit is reloaded from bounds.Start at the start of every line.
            MaxWidth = bounds.Start;
            // The line ends at once when SkipSpace or AdvanceToBreak consumes a break. Otherwise
            // the line stopped on overflow or at the end of the list, so the trailing spaces are
            // taken before the line is closed.
            if (!SkipSpace() && !AdvanceToBreak())
            {
                SkipLeadingSpaces();
            }
            AddLine();
        }

        return Lines;
    }

    /// <summary>
    /// Clears all state, so one instance can transform several span lists one after another.
    /// </summary>
    protected virtual void Reset(ArrayList spans)
    {
        Lines = new ArrayList();
        Spans = spans;
        LineStart = 0;
        Cursor = 0;
        CurrentWidth = 0;
    }

    /// <summary>
    /// 打一行
    /// </summary>
    private void AddLine()
    {
        // The line covers the spans from LineStart up to, but not including, Cursor. That range
        // then becomes the start of the next line.
        SpanRange range = new SpanRange(Spans);
        range.SetFirst(LineStart);
        range.SetEnd(Cursor);
        LineLayout phyLine = new LineLayout(MaxWidth, range);
        Lines.Add(phyLine);
        LineStart = Cursor;
        CurrentWidth = 0;
    }

    /// <summary>
    /// 如果是Space，需要跳过，去看后面是否有Span遇到了换行符
    /// </summary>
    protected virtual bool SkipSpace()
    {
        // Counts leading spaces and the first other span toward the width even if that span is too
        // wide. This means a line always gets at least one span. Returns true only when a
        // break-line span is consumed.
        LayoutSpan span;
        while (Cursor < Spans.Count)
        {
            span = (LayoutSpan)Spans[Cursor];
            CurrentWidth += span.SpanWidth();
            if (span.SpanType() == BasicLayoutSpanType.BreakLine)
            {
                Cursor++;
                return true;
            }

            Cursor++;
            if (span.SpanType() != BasicLayoutSpanType.Space)
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// 换行
    /// </summary>
    protected virtual bool AdvanceToBreak()
    {
        // Adds spans while they fit. A break-line span is consumed and ends the line with true. A
        // span that would overflow is left unconsumed for the next line, and false is returned.
        while (Cursor < Spans.Count)
        {
            LayoutSpan span = (LayoutSpan)Spans[Cursor];
            if (span.SpanType() == BasicLayoutSpanType.BreakLine)
            {
                Cursor++;
                return true;
            }

            if (Fits(span.SpanWidth()))
            {
                return false;
            }

            CurrentWidth += span.SpanWidth();
            Cursor++;
        }

        return false;
    }

    /// <summary>
    /// Consumes consecutive spaces, so a new line never starts with a space after an overflow.
    /// </summary>
    protected virtual void SkipLeadingSpaces()
    {
        while (Cursor < Spans.Count)
        {
            LayoutSpan span = (LayoutSpan)Spans[Cursor];
            if (span.SpanType() == BasicLayoutSpanType.Space)
            {
                CurrentWidth += span.SpanWidth();
                Cursor++;
                continue;
            }
            break;
        }
    }

    /// <summary>
    /// 如果此行加入这个span后长度会超过width 返回true
    /// </summary>
    protected virtual bool Fits(double width)
    {

        // Returns true when the span would overflow. The test is strict, so a span that exactly
        // reaches MaxWidth still fits: 6 + 4 against a limit of 10 fits.
        return CurrentWidth + width > MaxWidth;
    }
}
