/*
 * Turns a collection's content blocks into an ordered list of layout spans. Line-break blocks each
 * add one standalone span, labeled items are split by TextTokenizer into tokens, and any other
 * block is ignored. Consecutive tokens are grouped into one span container while NeedsNewSpan
 * allows it. Grouping looks at the last span in the shared list, so it can carry on across
 * adjacent labeled items.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

class LayoutTokenizer
{
    ArrayList spans;
    public ArrayList BuildSpans(ElementCollectionBase A_0)
    {
        // The list is replaced on every call, so the helper methods only work during a BuildSpans
        // call.
        spans = new ArrayList();
        IDataSource[] arrBlocks = A_0.ContentBlocks();
        for (int i = 0; i < arrBlocks.Length; i++)
        {
            IDataSource cur = arrBlocks[i];
            if (cur is LineBreakToken)
            {
                AddLineBreak();
            }
            else if (cur is ILabeledItem)
            {
                AddTokens((ILabeledItem)cur);
            }
        }
        return spans;
    }

    void AddLineBreak()
    {
        spans.Add(new LayoutSpan());
    }

    void AddTokens(ILabeledItem A_0)
    {
        ILayoutSpan prevSpan = null;

        // Starting from the list's last span lets the first token of this item join a span left by
        // the previous one.
        if (spans.Count > 0)
            prevSpan = (ILayoutSpan)spans[spans.Count - 1];

        foreach (IScalable token in TextTokenizer.Tokenize(A_0))
        {
            // A token joins the current span only when NeedsNewSpan returns false. Otherwise
            // CreateSpan appends a fresh container, which then takes the following tokens.
            if (!NeedsNewSpan(token, prevSpan))
            {
                ((LayoutSpanContainer)prevSpan).Add(token);
            }
            else
            {
                prevSpan = CreateSpan(token);
            }
        }
    }

    private bool NeedsNewSpan(IScalable A_0, ILayoutSpan A_1)
    {
        if (null != A_1)
        {
            if (BasicLayoutSpanType.BreakLine == A_1.SpanType)
            {
                return true;
            }
            else if (BasicLayoutSpanType.Word == A_1.SpanType && TextTokenType.Word != A_0.TokenType())
            {
                return true;
            }
            else if (BasicLayoutSpanType.Space == A_1.SpanType && TextTokenType.Space != A_0.TokenType())
            {
                return true;
            }

            return false;
        }

        // With no previous span, as for the first token on an empty list, a new span is always
        // started.
        return true;
    }

    private LayoutSpanContainer CreateSpan(IScalable A_0)
    {
        LayoutSpanContainer span = null;
        switch (A_0.TokenType())
        {
            case TextTokenType.Word:
                {
                    span = new WordSpan();
                    break;
                }

            case TextTokenType.Space:
                {
                    span = new SpaceSpan();
                    break;
                }

            case TextTokenType.SpecialSymbols:
                {
                    span = new SpaceSpan();
                    break;
                }

            default:
                throw new ArgumentOutOfRangeException();
        }

        spans.Add(span);

        return span;
    }
}
