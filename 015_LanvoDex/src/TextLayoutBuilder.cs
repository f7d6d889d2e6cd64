/*
 * Turns a source's inlines into an ordered list of layout entries. Each text host is split into
 * runs, and neighbouring runs are merged into word or space spans. Each line-break inline adds a
 * separate break entry. The results field is replaced on each Tokenize call and shared by the
 * private helpers, so the builder serves one call at a time.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class TextLayoutBuilder
{
    private ArrayList results;

    public ArrayList Tokenize(IFontSource source)
    {
        results = new ArrayList();
        foreach (Inline inline in source.GetInlines())
        {
            if (inline is TextLayoutHost)
            {
                LayoutText((TextLayoutHost)inline);
            }
            else if (inline is LineBreakInline)
            {
                BreakLine();
            }
        }
        return results;
    }

    private void BreakLine()
    {
        results.Add(new LayoutItem());
    }

    private void LayoutText(TextLayoutHost host)
    {
        BasicLayoutSpan previousSpan = null;
        if (results.Count > 0)
        {
            // Text can continue the last span of an earlier host, so text split across hosts still
            // joins one span.
            previousSpan = (BasicLayoutSpan)results[results.Count - 1];
        }
        foreach (LayoutRun run in TextSplitter.Split(host))
        {
            if (StartsNewSpan(run, previousSpan))
            {
                previousSpan = AddNewTextSpan(run);
            }
            ((LayoutSpan)previousSpan).Append(run);
        }
    }

    private LayoutSpan AddNewTextSpan(LayoutRun run)
    {
        LayoutSpan span = null;
        switch (run.Type)
        {
            case TextTokenType.Word:
                span = new WordSpanProvider();
                break;
            case TextTokenType.Space:
            case TextTokenType.SpecialSymbols:
                span = new SpaceSpanLayout();
                break;
            default:
                // Any other run type is rejected.
                throw new ArgumentOutOfRangeException();
        }
        results.Add(span);
        return span;
    }

    /// <summary>
    /// For example, the runs Word, Word, Space, Word give a word span, a space span and a word
    /// span.
    /// </summary>
    private Boolean StartsNewSpan(LayoutRun run, BasicLayoutSpan span)
    {
        //if there is no span in the results list,
        //create a new textspan
        if (span == null)
        {
            return true;
        }
        // A new span is always started after a break entry.
        if (span.SpanType == BasicLayoutSpanType.BreakLine)
        {
            return true;
        }
        // A word span takes only word runs. A space span takes only space runs, and spans of other
        // types take any run.
        if (span.SpanType == BasicLayoutSpanType.Word && run.Type != TextTokenType.Word)
        {
            return true;
        }
        if (span.SpanType != BasicLayoutSpanType.Space)
        {
            return false;
        }
        return run.Type != TextTokenType.Space;
    }
}
