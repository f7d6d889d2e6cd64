/*
 * Lays out styled text as lines. SetWidth splits the context into spans, has a layout from the
 * provider break them against a width measure, and stores the resulting lines. ApplyAll then hands
 * each line to a renderer with its offset and alignment, and Fill gathers the shapes of non-empty
 * lines. SetWidth must run first: before it, Lines is null and Items is empty, so drawing and
 * filling produce nothing.
 */
using System;

class TextLineLayout : IStyleTarget
{
    private readonly EvalInput context;
    private readonly IResultProvider layoutProvider;
    private System.Collections.ArrayList lineTokens;
    private System.Collections.ArrayList lineTokenGroups = new System.Collections.ArrayList();

    public TextLineLayout(EvalInput context,
        IResultProvider layoutProvider)
    {
        this.context = context;
        this.layoutProvider = layoutProvider;
    }

    public System.Collections.ArrayList Lines
    {
        get { return lineTokens; }
    }

    public System.Collections.ArrayList Items
    {
        get { return lineTokenGroups; }
    }

    /// <summary>
    /// Each call rebuilds both the spans and the broken lines, replacing the earlier results.
    /// </summary>
    public void SetWidth(Double lineWidth)
    {
        LayoutSpanBuilder tokenizer = new LayoutSpanBuilder();
        lineTokens = tokenizer.BuildSpans(Context);

        LayoutBase composer = layoutProvider.Acquire();
        ITextWidth measure = new TextWidth(Context.GetStyle(), lineWidth);
        // The measure carries both the style and the target width, which is what decides where
        // lines break.
        lineTokenGroups = composer.BreakLines(lineTokens, measure);
    }

    public void Apply(LineRenderer renderer)
    {
        ApplyAll(renderer, false);
    }

    public void ApplyAll(LineRenderer renderer, Boolean forMeasuring)
    {
        for (int i = 0; i < lineTokenGroups.Count; i++)
        {
            TextLine tg = (TextLine)lineTokenGroups[i];
            Double xOffset = GetLineOffset(i);
            renderer.DrawLine(tg, Context.GetStyle().GetFont(),
                xOffset, Context.GetStyle().GetColor(),
                GetLineAlignment(i), forMeasuring);
        }
    }

    /// <summary>
    /// The first line gets margin plus indent only when the indent is non-negative; a negative
    /// indent puts it at 0. With margin 10 and indent 5 the first line starts at 15 and the rest at
    /// 10.
    /// </summary>
    private Double GetLineOffset(Int32 lineIndex)
    {
        if (lineIndex == 0)
        {
            if (Context.GetStyle().GetIndent() >= 0)
            {
                return Context.GetStyle().GetMargin() + Context.GetStyle().GetIndent();
            }
            return 0;
        }
        return Context.GetStyle().GetMargin();
    }

    private LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment GetLineAlignment(Int32 lineIndex)
    {
        // The last line of justified text is drawn left-aligned instead of being stretched.
        if (lineIndex == lineTokenGroups.Count - 1
            && Context.GetStyle().GetAlignment() == LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Justified)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Left;
        }
        return Context.GetStyle().GetAlignment();
    }

    public ContentElement Fill()
    {
        ShapeGroup2 rect = new ShapeGroup2();
        foreach (TextLine token in lineTokenGroups)
        {
            // Empty lines are skipped, so they add no shape to the group.
            if (!token.IsEmpty())
            {
                rect.Add(token.GetShape());
            }
        }

        return rect;
    }

    public EvalInput Context
    {
        get { return context; }
    }

    EvalInput IStyleTarget.Context
    {
        get { return this.Context; }
    }

}
