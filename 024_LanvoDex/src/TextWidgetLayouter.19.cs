/*
 * Lays a text widget's string out across as many PDF pages as it needs. LayoutText runs a page
 * loop. An optional begin event can cancel or change the bounds, then LayoutOnPage measures and
 * draws what fits. An optional end event can cancel or supply the next page, and the remainder
 * carries onto a further page. The field jnp holds a working copy of the widget's string format,
 * which ApplyFirstLineIndent adjusts between pages. The loop stops when LayoutOnPage marks the
 * state done or a handler cancels.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;

internal partial class TextWidgetLayouter : LayouterBase
{
    public TextWidgetLayouter(PdfTextWidget widget)
        : base(widget)
    {
    }

    public PdfTextWidget Widget
    {
        get { return jiz() as PdfTextWidget; }
    }

    protected override PdfLayoutResult LayoutText(PdfLayoutParams layoutParams)
    {
        PdfPageBase page;
        RectangleF bounds;
        String text;
        LayoutState state;
        bool cancel;
        EndTextPageLayoutEventArgs endArgs;
        PdfTextLayoutResult result;
        if (layoutParams == null)
            throw new ArgumentNullException("layoutParams");
        if (Widget.StringFormat != null)
        {
            // ApplyFirstLineIndent writes FirstLineIndent on jnp, so jnp is taken from a Clone
            // rather than from the widget's own format.
            jnp = (PdfStringFormat)Widget.StringFormat.Clone();
        }
        else
        {
            jnp = null;
        }
        page = layoutParams.Page;
        bounds = layoutParams.Bounds;
        text = Widget.Value;
        result = null;
        // The state starts with the first page and the full text, so BuildResult still has values
        // if the very first begin event cancels.
        state = default(LayoutState);
        state.jns = page;
        state.jnv = text;
        while (true)
        {
            // A begin handler may replace bounds through the ref parameter.
            cancel = OnBeginPageLayout(page, ref bounds);
            endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, layoutParams);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (state.jnu || cancel)
                break;
            // Every page after the first gets its bounds from jiz(layoutParams), not from the
            // bounds used on the previous page.
            bounds = jiz(layoutParams);
            text = state.jnv;
            // A NextPage supplied by the end handler overrides the default next page from jjc.
            if (endArgs == null || endArgs.NextPage == null)
                page = jjc(page);
            else
                page = endArgs.NextPage;
        }
        result = BuildResult(state);
        return result;
    }

    private PdfTextLayoutResult BuildResult(LayoutState state)
    {
        PdfTextLayoutResult result;
        result = new PdfTextLayoutResult(state.jns, state.jnt, state.jnv, state.jnw);
        return result;
    }

    private LayoutState LayoutOnPage(String text, PdfPageBase page, System.Drawing.RectangleF bounds, PdfLayoutParams layoutParams)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (page == null)
            throw new ArgumentNullException("page");
        if (layoutParams == null)
            throw new ArgumentNullException("layoutParams");
        LayoutState result = default(LayoutState);
        result.jnv = text;
        result.jns = page;
        bounds = CheckBounds(page, bounds);
        // After CheckBounds, a negative height means Y lies below the client area, so layout jumps
        // to the following page at its top margin.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = jjc(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            result.jns = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult layoutResult = layouter.cbv(text, Widget.Font, jnp, bounds, page.GetClientSize().Height);
        bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
        // With FitElement, text that overflows the starting page draws nothing there, so the whole
        // element moves to the next page.
        bool waitForFit = layoutParams.Format.Break == PdfLayoutBreakType.FitElement
            && page == layoutParams.Page
            && !finished;
        if (!waitForFit && !layoutResult.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.bvc(layoutResult, Widget.Font, Widget.Pen, Widget.are(), bounds, jnp);
            // LineCount - 1 is valid here because the result is not Empty. The last line decides
            // the indent of the next page's first line.
            LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
            result.jnw = canvas.bvc(layoutResult.LineCount - 1, layoutResult, Widget.Font, bounds, jnp);
            result.jnt = GetNextBounds(page, bounds, layoutResult);
            result.jnv = layoutResult.Remainder;
            ApplyFirstLineIndent(lastLine);
        }
        bool nothingFits;
        // An empty result ends layout, except with FitElement on the starting page. There the
        // element gets one retry on a new page, and an empty retry then ends it.
        if (!layoutResult.Empty)
            nothingFits = false;
        else if (layoutParams.Format.Break != PdfLayoutBreakType.FitElement)
            nothingFits = true;
        else
            nothingFits = page != layoutParams.Page;
        // OnePage layout always stops after a single page, even with text left over.
        result.jnu = finished || nothingFits || layoutParams.Format.Layout == PdfLayoutType.OnePage;
        return result;
    }

    private RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        SizeF pageSize = page.Canvas.ClientSize;
        // A non-positive height becomes the space left below Y: for example, Y 100 on an 800-high
        // client area gives 700.
        bounds.Height = bounds.Height > 0 ? bounds.Height : pageSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetNextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        if (layoutResult == null)
            throw new ArgumentNullException("layoutResult");
        SizeF size = layoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // An unset width falls back to the measured text width. An unset height or width also
        // takes Y or X from the canvas-positioned text bounds.
        float width = bounds.Width > 0 ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF textBounds = page.Canvas.bvc(size, bounds.X, bounds.Y, jnp);
        if (bounds.Width <= 0)
            x = textBounds.X;
        if (bounds.Height <= 0)
            y = textBounds.Y;
        y += page.Canvas.bvh(size.Height, bounds.Height, jnp);
        RectangleF nextBounds = new RectangleF(x, y, width, height);
        return nextBounds;
    }

    private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs result = null;
        // When the flag is off this returns null, which LayoutText treats as no cancel and no
        // substitute page.
        if (Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult layoutResult = BuildResult(state);
            result = new EndTextPageLayoutEventArgs(layoutResult);
            Widget.bja((EndPageLayoutEventArgs)result);
        }
        return result;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.bja(args);
            bool cancel = args.Cancel;
            bounds = args.Bounds;

            return cancel;
        }
        return false;
    }

    private void ApplyFirstLineIndent(LineInfo line)
    {
        if (jnp == null)
            return;
        // If the last line ended at a new-line break, the next page starts a paragraph and gets
        // the widget's indent. Otherwise the paragraph continues, with no indent.
        jnp.FirstLineIndent = (line.LineType & LineType.NewLineBreak) != 0 ? Widget.StringFormat.FirstLineIndent : 0f;
    }
}
