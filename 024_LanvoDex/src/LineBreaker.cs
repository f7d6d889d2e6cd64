/// <summary>
/// Splits a list of layout spans into lines and returns them as LineBox objects, each given a
/// maximum width that is read anew for every line. The public method resets the cursor fields, then
/// for each line runs AppendWord, FillLine and TrimTrailingSpaces, and AddLine records the span
/// range they covered. These steps share spanIndex, lineStartIndex and currentWidth, so they must
/// run in this order.
/// </summary>
internal class LineBreaker : IListMerger
{
    protected readonly IFontSource context;

    protected double currentWidth;

    protected int spanIndex;

    protected double maxWidth;

    protected System.Collections.ArrayList lines;

    protected System.Collections.ArrayList spans;

    protected int lineStartIndex;

    public LineBreaker()
        : this(null)
    {
    }

    public LineBreaker(IFontSource context)
    {
        this.context = context;
    }

    /// <summary>
    /// Returns an empty list for an empty span list. Each pass consumes at least one span, because
    /// AppendWord always advances while spans remain, so the loop ends.
    /// </summary>
    public System.Collections.ArrayList __n5feceb66ffc86f38d952786c(System.Collections.ArrayList spans, IScalarSource widthSource)
    {
        Reset(spans);
        while (spanIndex < this.spans.Count)
        {
            maxWidth = widthSource.__n5feceb66ffc86f38d952786c();
            // Spaces are trimmed only after FillLine stops on an overflow, so the next line does
            // not begin with them.
            if (!AppendWord() && !FillLine())
            {
                TrimTrailingSpaces();
            }

            AddLine();
        }

        return lines;
    }

    protected virtual void Reset(System.Collections.ArrayList spans)
    {
        lines = new System.Collections.ArrayList();
        this.spans = spans;
        lineStartIndex = 0;
        spanIndex = 0;
        currentWidth = 0;
    }

    private void AddLine()
    {
        LineRange range = new LineRange(spans);
        range.ahxp(lineStartIndex);
        range.ahxm(spanIndex);
        LineBox line = new LineBox(maxWidth, range, context, this);
        lines.Add(line);
        // The next line starts exactly where this one ended, and currentWidth starts from zero
        // again.
        lineStartIndex = spanIndex;
        currentWidth = 0;
    }

    protected virtual bool AppendWord()
    {
        while (spanIndex < spans.Count)
        {
            LayoutBase span = (LayoutBase)spans[spanIndex];
            // Width is added before the type check, so leading spaces count toward the line.
            currentWidth += span.__ne7f6c011776e8db7cd330b54();
            if (span.__nd029fa3a95e174a19934857f() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.BreakLine)
            {
                spanIndex++;
                return true;
            }

            spanIndex++;
            if (span.__nd029fa3a95e174a19934857f() != LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space)
            {
                // The first non-space span is placed even if it is too wide, so a 15-wide word on
                // a 10-wide line still gets a line of its own.
                return false;
            }
        }

        return false;
    }

    protected virtual bool FillLine()
    {
        while (spanIndex < spans.Count)
        {
            LayoutBase span = (LayoutBase)spans[spanIndex];
            if (span.__nd029fa3a95e174a19934857f() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.BreakLine)
            {
                spanIndex++;
                return true;
            }

            // The overflowing span is not consumed and starts the next line; with currentWidth 8
            // and maxWidth 10, a 3-wide span overflows but a 2-wide span fits exactly.
            if (WouldOverflow(span.__ne7f6c011776e8db7cd330b54()))
            {
                return false;
            }

            currentWidth += span.__ne7f6c011776e8db7cd330b54();
            spanIndex++;
        }

        return false;
    }

    protected virtual void TrimTrailingSpaces()
    {
        while (spanIndex < spans.Count)
        {
            LayoutBase span = (LayoutBase)spans[spanIndex];
            if (span.__nd029fa3a95e174a19934857f() != LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space)
            {
                return;
            }

            currentWidth += span.__ne7f6c011776e8db7cd330b54();
            spanIndex++;
        }
    }

    protected virtual bool WouldOverflow(double width)
    {
        return currentWidth + width > maxWidth;
    }
}
