/*
 * Lays out a text widget's string over one or more pages, drawing as much as fits on each. The
 * main layout method loops page by page: a begin event may cancel or change the bounds,
 * LayoutOnPage fits and draws text, an end event may cancel or supply the next page, and the
 * leftover text is carried forward. The cloned textFormat field is shared between pages, and
 * AcceptTextFormating resets its first-line indent after each page. The loop ends when
 * LayoutOnPage marks the last page or a handler cancels.
 */
using LanvoDex.Graphics;
using System;
using System.Drawing;
using LanvoDex;

internal partial class TextWidgetLayouter : GridLayoutBase
{
    public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PdfTextWidget Widget()
    {
        return fuq() as PdfTextWidget;
    }

    protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(PdfLayoutParams param)
    {
        if (param == null)
            throw new ArgumentNullException("");

        // A clone is taken because AcceptTextFormating changes the first-line indent between
        // pages, which must not alter the widget's own format.
        textFormat = Widget().StringFormat != null
            ? (PdfStringFormat)Widget().StringFormat.Clone()
            : null;

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;

        string text = Widget().Value;

        // Seeding the state means that if the first page is cancelled, the result still reports
        // the starting page and the whole text as the remainder.
        LayoutState state = default(LayoutState);
        state.Page2 = page;
        state.Remainder = text;

        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            EndTextPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null ? endArgs.Cancel : false;
            }

            // The remaining steps prepare the next pass: bounds come from fuq(param), and the text
            // becomes whatever did not fit.
            if (state.IsLastPage || cancel)
                break;

            bounds = fuq(param);
            text = state.Remainder;

            // A page supplied by the end-event handler takes priority over the one produced by
            // fut.
            page = endArgs != null && endArgs.NextPage != null
                ? endArgs.NextPage
                : fut(page);
        }

        return GetLayoutResult(state);
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfTextLayoutResult(state.Page2,
                                        state.Bounds2,
                                        state.Remainder,
                                        state.Result);
    }

    private LayoutState LayoutOnPage(string text,
        PdfPageBase page,
        RectangleF bounds,
        PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException("");
        if (page == null)
            throw new ArgumentNullException("");
        if (param == null)
            throw new ArgumentNullException("");

        LayoutState result = default(LayoutState);
        result.Remainder = text;
        result.Page2 = page;

        // A zero or negative height means the area extends to the bottom of the client area.
        bounds = GetClientBounds(page, bounds);

        // A negative height after GetClientBounds means the start Y lies below the client area.
        // The text then moves to a new page, with Y reset to that page's top margin.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            PdfNewPage newPage = fut(page);
            PdfMargins margins = newPage.Section.PageSettings.Margins;
            page = newPage;
            result.Page2 = page;
            bounds = new RectangleF(bounds.X,
                                    margins.Top,
                                    bounds.Width,
                                    bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        SizeF clientSize = page.GetClientSize();
        PdfStringLayoutResult layoutResult = layouter.ajuw(text, Widget().Font,
                textFormat, bounds,
                clientSize.Height);

        bool noRemainder = layoutResult.Remainder == null
            || layoutResult.Remainder.Length == 0;

        // With FitElement, text that does not fully fit on the starting page is not drawn there,
        // so the whole element moves to a later page.
        bool fitFailed = param.Format.Break == PdfLayoutBreakType.FitElement
            && page == param.Page
            && !noRemainder;

        if (!fitFailed && !layoutResult.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.ajon(layoutResult, Widget().Font, Widget().Pen,
                    Widget().bhh(),
                    bounds, textFormat);

            // The last line is kept so that AcceptTextFormating can tell whether the next page
            // begins a new paragraph.
            LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];

            result.Result = canvas.ajon(layoutResult.LineCount - 1, layoutResult,
                    Widget().Font, bounds, textFormat);
            result.Bounds2 = GetActualTextBounds(page, bounds, layoutResult);
            result.Remainder = layoutResult.Remainder;

            AcceptTextFormating(lastLine);
        }

        // When nothing fits on the starting page under FitElement, this is false, so the text is
        // retried on the next page instead of ending the layout.
        bool nothingFits = layoutResult.Empty
            && (param.Format.Break != PdfLayoutBreakType.FitElement
                || page != param.Page);

        // OnePage layout always stops after the first page, even when text remains.
        result.IsLastPage = noRemainder
            || nothingFits
            || param.Format.Layout == PdfLayoutType.OnePage;

        return result;
    }

    private void AcceptTextFormating(LineInfo line)
    {
        if (textFormat == null)
            return;
        // If the last line ended at an explicit line break, the next page starts a new paragraph
        // and keeps the widget's indent. Otherwise it continues a wrapped paragraph with no
        // indent.
        textFormat.FirstLineIndent = (line.LineType
            & LineType.NewLineBreak) > 0
            ? Widget().StringFormat.FirstLineIndent
            : 0f;
    }

    private RectangleF GetClientBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException("");

        SizeF clientSize = page.Canvas.ClientSize;
        // Example: Y = 100 with height 0 on a client area 700 tall gives a height of 600.
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetActualTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
    {
        if (page == null)
            throw new ArgumentNullException("");
        if (layoutResult == null)
            throw new ArgumentNullException("");

        SizeF textSize = layoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;

        // An unset width falls back to the measured text width. The height is always the measured
        // height.
        float width = bounds.Width > 0f ? bounds.Width : textSize.Width;
        float height = textSize.Height;

        RectangleF textActualBounds = page.Canvas.ajon(textSize, bounds.X, bounds.Y, textFormat);

        // For an unset width or height, the position the canvas computes from the format is used
        // in place of the given coordinate.
        if (bounds.Width <= 0f)
            x = textActualBounds.X;

        if (bounds.Height <= 0f)
            y = textActualBounds.Y;

        // Adds the vertical offset the canvas derives from the text height, the bounds height and
        // the format.
        float shift = page.Canvas.ajos(textSize.Height, bounds.Height, textFormat);
        y += shift;

        return new RectangleF(x, y, width, height);
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;

        if (Widget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args =
                new BeginPageLayoutEventArgs(bounds, page);

            // The handler may cancel the page or replace the bounds, and both are read back
            // through the ref parameter.
            Widget().bqm(args);

            cancel = args.Cancel;
            bounds = args.Bounds;
        }

        return cancel;
    }

    private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        // When end events are off this stays null, so the caller sees no cancel and falls back to
        // fut for the next page.
        EndTextPageLayoutEventArgs eventArgs = null;
        if (Widget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult layoutResult = GetLayoutResult(state);
            eventArgs = new EndTextPageLayoutEventArgs(layoutResult);

            Widget().bqm(eventArgs);
        }
        return eventArgs;
    }
}
