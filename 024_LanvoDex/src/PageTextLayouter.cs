/*
 * Lays out a text widget's string across as many PDF pages as it needs. LayoutPage runs one pass
 * per page. An optional begin event may cancel the pass or move its bounds, and LayoutOnPage draws
 * what fits and returns the leftover text. An optional end event may then cancel or supply the
 * next page, and the remainder feeds the next pass. The cloned format in kgf is shared across
 * passes, and its first-line indent is reset after each page.
 */
using System;
using System.Drawing;
using Spire.License;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class PageTextLayouter : LayoutWidgetBase
{
    public PageTextLayouter(PdfTextWidget widget)
        : base(widget)
    {
    }

    public PdfTextWidget TextWidget
    {
        get { return (object)LayoutWidget as PdfTextWidget; }
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        // Works on a clone because ApplyFirstLineIndent edits kgf between pages; a null
        // StringFormat leaves kgf null and skips that step.
        kgf = TextWidget.StringFormat != null
            ? (PdfStringFormat)TextWidget.StringFormat.Clone()
            : null;

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = TextWidget.Value;
        // Seeded with the start page and full text so a cancel in the first begin event still
        // yields a result.
        ca state = default(ca);
        state.kgi = page;
        state.kgl = text;

        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // LayoutOnPage sets kgk when no further page is needed; a cancel from either event
            // also ends the loop with the latest state.
            if (state.kgk || cancel)
            {
                return GetLayoutResult(state);
            }

            // Later pages use GetLayoutBounds, not the caller's bounds, and a NextPage from an
            // end-event handler takes precedence over a fresh page.
            bounds = GetLayoutBounds(param);
            text = state.kgl;
            page = endArgs != null && endArgs.NextPage != null
                ? endArgs.NextPage
                : GetNewPage(page);
        }
    }

    private PdfTextLayoutResult GetLayoutResult(ca state)
    {
        PdfTextLayoutResult pdfTextLayoutResult = new PdfTextLayoutResult(state.kgi, state.kgj, state.kgl, state.kgm);

        return pdfTextLayoutResult;
    }

    private ca LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        if (param == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }

        ca state = default(ca);
        state.kgl = text;
        state.kgi = page;
        // A non-positive height becomes the rest of the page: for example, Y = 50 on an 800-high
        // client area gives height 750.
        bounds = CheckCorrectBounds(page, bounds);

        // Bounds starting below the client area stay negative after correction, so the text moves
        // to a new page whose Y is the top margin.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = GetNewPage(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.kgi = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.atga(text, TextWidget.Font, kgf, bounds, page.GetClientSize().Height);

        // With FitElement, text that does not fully fit on the first page is not drawn there, and
        // kgl keeps the whole text for the next page.
        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        bool fitElement = param.Format.Break == PdfLayoutBreakType.FitElement;
        bool retryOnNextPage = fitElement && page == param.Page && !finished;

        if (!retryOnNextPage && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.asya(result, TextWidget.Font, TextWidget.Pen, TextWidget.egp(), bounds, kgf);
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.kgm = canvas.asya(result.LineCount - 1, result, TextWidget.Font, bounds, kgf);
            state.kgj = GetTextBounds(page, bounds, result);
            state.kgl = result.Remainder;
            ApplyFirstLineIndent(lastLine);
        }

        // An empty result ends layout unless FitElement is still on the first page, where the text
        // gets one more try on a new page.
        bool stop;
        if (!result.Empty)
        {
            stop = false;
        }
        else if (!fitElement)
        {
            stop = true;
        }
        else
        {
            stop = page != param.Page;
        }

        // OnePage layout always stops after this pass, even with text left over.
        state.kgk = finished || stop || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }

        SizeF clientSize = page.Canvas.ClientSize;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        if (result == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Width falls back to the measured width when the bounds give none; height is always the
        // measured height.
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF textBounds = page.Canvas.asya(size, bounds.X, bounds.Y, kgf);

        if (bounds.Width <= 0f)
        {
            x = textBounds.X;
        }

        if (bounds.Height <= 0f)
        {
            y = textBounds.Y;
        }

        y += page.Canvas.asxv(size.Height, bounds.Height, kgf);
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs OnEndPageLayout(ca state)
    {
        EndTextPageLayoutEventArgs args = null;

        // Args are built only when the widget asks for the end event, and a null return means no
        // cancel and no replacement page.
        if (TextWidget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult pdfTextLayoutResult = GetLayoutResult(state);
            args = new EndTextPageLayoutEventArgs(pdfTextLayoutResult);
            TextWidget.bjq((EndPageLayoutEventArgs)args);
        }

        return args;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;

        if (TextWidget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            TextWidget.bjq(args);
            cancel = args.Cancel;
            // Handler changes to the bounds flow back to LayoutPage through the ref parameter.
            bounds = args.Bounds;
        }

        return cancel;
    }

    private void ApplyFirstLineIndent(LineInfo line)
    {
        if (kgf == null)
        {
            return;
        }

        // Keeps the widget's indent only when the last drawn line ended in a new-line break, so a
        // paragraph continuing on the next page starts unindented.
        kgf.FirstLineIndent = (line.LineType & LineType.NewLineBreak) > 0 ? TextWidget.StringFormat.FirstLineIndent : 0f;
    }
}
