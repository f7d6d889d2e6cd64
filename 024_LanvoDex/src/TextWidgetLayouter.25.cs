/*
 * Lays out a text widget's string over as many pages as it needs. Layout runs one pass per page:
 * it raises the begin-page event, whose handler may cancel or change the bounds, and calls
 * LayoutOnPage to measure and draw what fits. It then raises the end-page event, whose handler may
 * cancel or choose the next page, and carries the unplaced remainder forward. The format field is
 * shared state: it is set once per Layout call and then rewritten by CheckFormat after each drawn
 * page, so the next page is laid out with the adjusted indent.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : ListLayoutBase
{
    public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
    {
    }

    public PdfTextWidget TextWidget
    {
        get
        {
            return Element as PdfTextWidget;
        }
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        // CheckFormat later rewrites FirstLineIndent on this field, while the widget's own
        // StringFormat stays the source of the original indent value.
        this.format = TextWidget.StringFormat == null ? null : (PdfStringFormat)TextWidget.StringFormat.Clone();

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string remainder = TextWidget.Value;

        LayoutState state = new LayoutState();
        state.Page = page;
        state.Remainder = remainder;

        // If the begin event cancels on the first pass, state still holds the whole text as
        // remainder with Finished false, and the loop ends on the cancel.
        while (true)
        {
            bool canceled = RaiseBeforePageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs end = null;

            if (!canceled)
            {
                state = LayoutOnPage(remainder, page, bounds, param);
                end = RaisePageLayouted(state);
                canceled = end != null && end.Cancel;
            }

            if (state.Finished || canceled)
                break;

            bounds = GetPaginateBounds(param);
            remainder = state.Remainder;

            // A page chosen by the end-event handler takes precedence over the default following
            // page.
            if (end == null || end.NextPage == null)
                page = GetNextPage(page);
            else
                page = end.NextPage;
        }

        return GetLayoutResult(state);
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
    }

    private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("text");
        if (page == null)
            throw new ArgumentNullException("page");
        if (param == null)
            throw new ArgumentNullException("param");

        LayoutState state = new LayoutState();
        state.Remainder = text;
        state.Page = page;

        bounds = CheckBounds(page, bounds);

        // After CheckBounds, a negative height means bounds.Y lies below the client area; for
        // example, with a client height of 800, Y 850 and height 0, the height becomes -50, so
        // layout moves to the next page at its top margin.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = GetNextPage(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.Layout(text, TextWidget.Font, format, bounds, page.GetClientSize().Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        bool fit = param.Format.Break == PdfLayoutBreakType.FitElement;

        // With FitElement, text that does not fit completely on the starting page is not drawn
        // there at all, so the whole text is retried on the next page.
        bool skipDrawing = fit && page == param.Page && !finished;

        if (!skipDrawing && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;

            canvas.DrawStringLayoutResult(result, TextWidget.Font, TextWidget.Pen, TextWidget.GetBrush(), bounds, format);
            // This last line is read before the remainder moves on, so CheckFormat can pick the
            // indent for the next page's layout.
            LineInfo info = result.Lines[result.LineCount - 1];
            state.LastLineBounds = canvas.DrawStringLayoutResult(result.LineCount - 1, result, TextWidget.Font, bounds, format);
            state.Bounds = GetTextPageBounds(page, bounds, result);
            state.Remainder = result.Remainder;

            CheckFormat(info);
        }

        // An empty result ends layout, except under FitElement on the starting page, where the
        // next page is still tried.
        bool stop = result.Empty && (!fit || page != param.Page);

        // OnePage layout always finishes after this single page, whatever remains.
        state.Finished = finished || stop || param.Format.Layout == PdfLayoutType.OnePage;

        return state;
    }

    private RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("page");

        SizeF size = page.Canvas.ClientSize;
        // A height of zero or less stands for "down to the bottom of the client area".
        bounds.Height = bounds.Height > 0f ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextPageBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        if (result == null)
            throw new ArgumentNullException("result");

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // An unset width falls back to the measured text width, and an unset position is taken
        // from the canvas's alignment correction below.
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;

        RectangleF checkedBounds = page.Canvas.CheckCorrectLayoutRectangle(size, bounds.X, bounds.Y, format);

        if (bounds.Width <= 0f)
            x = checkedBounds.X;

        if (bounds.Height <= 0f)
            y = checkedBounds.Y;

        // This shift moves the reported top to match vertical alignment within the given height.
        float shift = page.Canvas.GetTextVerticalAlignShift(size.Height, bounds.Height, format);
        y += shift;

        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs RaisePageLayouted(LayoutState state)
    {
        EndTextPageLayoutEventArgs end = null;

        // When the flag is off, null is returned, which Layout treats as no cancel and the default
        // next page.
        if (TextWidget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetLayoutResult(state);
            end = new EndTextPageLayoutEventArgs(result);
            TextWidget.OnEndPageLayout(end);
        }

        return end;
    }

    private bool RaiseBeforePageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;

        if (TextWidget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            TextWidget.OnBeginPageLayout(args);
            cancel = args.Cancel;
            // The handler's bounds are written back through ref, so its changes apply to this
            // page.
            bounds = args.Bounds;
        }

        return cancel;
    }

    private void CheckFormat(LineInfo info)
    {
        if (format != null)
        {
            // The indent is kept only when the last drawn line carries the StartParagraph flag;
            // otherwise it is set to zero.
            format.FirstLineIndent = ((int)info.LineType & (int)StringLineType.StartParagraph) > 0 ? TextWidget.StringFormat.FirstLineIndent : 0f;
        }
    }
}
