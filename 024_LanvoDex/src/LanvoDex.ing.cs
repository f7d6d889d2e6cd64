internal partial class TextWidgetLayouter : ElementLayouter
{
    public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget)
        : base(widget)
    {
    }

    public LanvoDex.Graphics.PdfTextWidget Widget() { return jai() as LanvoDex.Graphics.PdfTextWidget; }

    /// <summary>
    /// Runs one pass per page until a pass reports IsFinal or a handler cancels, then builds the
    /// result from the last state; if the begin handler cancels before any layout, the result
    /// carries the starting page, the untouched text and default bounds.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutContent(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));

        // layoutFormat is rebuilt from the widget's format on every call, so indent changes made
        // by UpdateFirstLineIndent on an earlier run do not carry over.
        if (Widget().StringFormat != null)
            layoutFormat = (LanvoDex.Graphics.PdfStringFormat)Widget().StringFormat.Clone();
        else
            layoutFormat = null;

        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        string text = Widget().Value;
        TextWidgetLayouter.LayoutState state = default(TextWidgetLayouter.LayoutState);
        state.Page2 = page;
        state.Remainder = text;

        while (true)
        {
            // The begin handler may replace the bounds through the ref argument or cancel; a
            // cancel skips layout on this page and ends the loop.
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            if (state.IsFinal || cancel)
                break;

            // Pages after the first take their bounds from jai(param) rather than from the
            // caller's bounds, and continue with the text the previous page left over.
            bounds = jai(param);
            text = state.Remainder;

            // A page supplied by the end handler takes priority over the one jal would return.
            if (endArgs != null && endArgs.NextPage != null)
                page = endArgs.NextPage;
            else
                page = jal(page);
        }

        return GetLayoutResult(state);
    }

    private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(TextWidgetLayouter.LayoutState state)
    {
        LanvoDex.Graphics.PdfTextLayoutResult result = new LanvoDex.Graphics.PdfTextLayoutResult(state.Page2, state.Bounds2, state.Remainder, state.ResultBounds);
        return result;
    }

    /// <summary>
    /// Lays out as much text as fits in the bounds on one page, draws it when allowed, and reports
    /// the leftover text and whether the outer loop should stop.
    /// </summary>
    private TextWidgetLayouter.LayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (text == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (page == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (param == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 19));

        TextWidgetLayouter.LayoutState state = default(TextWidgetLayouter.LayoutState);
        state.Remainder = text;
        state.Page2 = page;
        bounds = CheckCorrectBounds(page, bounds);

        // A start Y below the client area leaves a negative height after CheckCorrectBounds; the
        // text then goes to the page from jal, starting at that section's top margin.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = jal(page);
            LanvoDex.Graphics.PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page2 = page;
            bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult result = layouter.cap(text, Widget().Font, layoutFormat, bounds, page.GetClientSize().Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        bool fitElement = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
        // With FitElement, text that overflows the starting page is not drawn there, so the whole
        // element moves on. For example, if half the text fits on the first page, nothing is
        // drawn, Remainder stays the full text and IsFinal stays false unless the layout type is
        // OnePage.
        bool skipDraw = fitElement && page == param.Page && !finished;
        bool draw = !skipDraw && !result.Empty;

        if (draw)
        {
            LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
            canvas.brw(result, Widget().Font, Widget().Pen, Widget().aov(), bounds, layoutFormat);
            LanvoDex.Graphics.LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.ResultBounds = canvas.brw(result.LineCount - 1, result, Widget().Font, bounds, layoutFormat);
            state.Bounds2 = GetTextPageBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            // This must run after drawing, because it changes the indent used by the next page's
            // first line.
            UpdateFirstLineIndent(lastLine);
        }

        // An empty result ends the layout, except under FitElement on the starting page, where the
        // loop tries another page.
        bool moveToNext;
        if (!result.Empty)
            moveToNext = false;
        else if (!fitElement)
            moveToNext = true;
        else
            moveToNext = page != param.Page;

        state.IsFinal = finished || moveToNext || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        return state;
    }

    /// <summary>
    /// A height of zero or less is replaced by the space left below Y, so a client height of 800
    /// and a Y of 100 give a height of 700.
    /// </summary>
    private System.Drawing.RectangleF CheckCorrectBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds)
    {
        if (page == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));

        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private System.Drawing.RectangleF GetTextPageBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult result)
    {
        if (page == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        if (result == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));

        System.Drawing.SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Without a set width, the measured text width is used, and the canvas call supplies X or
        // Y for the axes that have no size.
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;
        System.Drawing.RectangleF textBounds = page.Canvas.brw(size, bounds.X, bounds.Y, layoutFormat);

        if (bounds.Width <= 0f)
            x = textBounds.X;
        if (bounds.Height <= 0f)
            y = textBounds.Y;

        // The vertical shift comes from comparing the text height with the box height under
        // layoutFormat.
        float shift = page.Canvas.bsb(size.Height, bounds.Height, layoutFormat);
        y += shift;
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Builds the event args only when the widget asks for end-of-page events, so a null return
    /// means no handler ran and neither NextPage nor Cancel applies.
    /// </summary>
    private LanvoDex.Graphics.EndTextPageLayoutEventArgs RaiseEndPageLayout(TextWidgetLayouter.LayoutState state)
    {
        LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;

        if (Widget().RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfTextLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
            Widget().bgj(args);
        }

        return args;
    }

    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        bool cancel = false;

        if (Widget().RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Widget().bgj(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }

        return cancel;
    }

    private void UpdateFirstLineIndent(LanvoDex.Graphics.LineInfo lineInfo)
    {
        if (layoutFormat == null)
            return;

        // If the lowest bit of the last line's LineType is set, the next page's first line gets
        // the widget's own indent; otherwise it gets no indent. StringFormat is not null here,
        // because layoutFormat is only set when it was cloned from it.
        layoutFormat.FirstLineIndent = ((int)lineInfo.LineType & 1) > 0 ? Widget().StringFormat.FirstLineIndent : 0f;
    }
}
internal class ToNumberInstruction : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // Replaces the top value with its gtg conversion, so the stack depth does not change.
        stack.Push(gtg(stack.Pop()));
    }
}
internal class ConditionalInstruction : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // The operands were pushed as condition, then-branch, else-branch, so they come off in
        // reverse. A condition that is not a bool makes the cast throw.
        object elseBranch = stack.Pop();
        object thenBranch = stack.Pop();
        object condition = stack.Pop();

        if ((bool)condition)
        {
            ((StackOperation)thenBranch).__n3fdba35f04dc8c462986c992(stack);
            return;
        }

        ((StackOperation)elseBranch).__n3fdba35f04dc8c462986c992(stack);
    }
}
internal class NotEqualInstruction : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // Equals is called on the value that was on top, which throws if that value is null.
        stack.Push(!stack.Pop().Equals(stack.Pop()));
    }
}
internal class LessOrEqualInstruction : OperationBase, IOperation
{
    public override void __n5feceb66ffc86f38d952786c(System.Collections.Generic.Stack<object> stack)
    {
        // The right operand is on top. For example, with 3 pushed before 5, the test is 3 <= 5 and
        // true is pushed.
        double right = gtg(stack.Pop());
        double left = gtg(stack.Pop());
        stack.Push(left <= right);
    }
}
internal class LoopInstruction : ByteSource
{
    public LoopInstruction(DecodeContext context)
        : base(context)
    {
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        // mjj() is called again on every pass of the loop condition, so the count can change while
        // the loop runs.
        for (int i = 0; i < Limits.mjj(); i++)
        {
            Trace.akva();
        }
    }
}
