/*
 * Lays out a text widget's value across one or more PDF pages. Layout loops per page: it raises
 * the begin event, which may cancel or change the bounds, then lays out and draws the text in
 * LayoutOnPage, then raises the end event, which may cancel or name the next page. It then
 * continues with the leftover text on the following page. The layoutFormat field carries state
 * between pages, because UpdateFirstLineIndent rewrites its first-line indent after each page is
 * drawn.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : ElementLayouter
{
    public TextWidgetLayouter(PdfTextWidget element) : base(element)
    {
    }

    [SpecialName]
    public PdfTextWidget Widget()
    {
        return base.jfe() as PdfTextWidget;
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        PdfPageBase page;
        RectangleF bounds;
        string text;
        LayoutState state;
        bool canceled;
        EndTextPageLayoutEventArgs endArgs;
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        // layoutFormat is the format used for every page; when the widget has no format it stays
        // null, and UpdateFirstLineIndent then changes nothing.
        if (this.Widget().StringFormat != null)
        {
            this.layoutFormat = (PdfStringFormat)this.Widget().StringFormat.Clone();
        }
        else
        {
            this.layoutFormat = null;
        }
        page = param.Page;
        bounds = param.Bounds;
        text = this.Widget().Value;
        // Seeding the state means that a cancel from the very first begin event still yields a
        // result naming the start page, with the whole text as remainder.
        state = default(LayoutState);
        state.Page2 = page;
        state.Remainder = text;
        while (true)
        {
            canceled = this.RaiseBeginPageLayout(page, ref bounds);
            endArgs = null;
            if (!canceled)
            {
                state = this.LayoutOnPage(text, page, bounds, param);
                endArgs = this.RaiseEndPageLayout(state);
                canceled = endArgs != null && endArgs.Cancel;
            }
            if (state.OnePageLayout || canceled)
            {
                break;
            }
            // Pages after the first take their bounds from base.jfe(param) rather than from
            // param.Bounds.
            bounds = base.jfe(param);
            text = state.Remainder;
            // A handler of the end event can choose the next page; otherwise base.jfh supplies it.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = base.jfh(page);
            }
        }
        return this.GetLayoutResult(state);
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfTextLayoutResult(state.Page2, state.Area, state.Remainder, state.LastLineBounds);
    }

    private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        LayoutState state;
        PdfStringLayoutResult result;
        bool noRemainder;
        bool fitOnSamePage;
        bool skipDrawing;
        bool pageFinished;
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        if (param == null)
        {
            throw new ArgumentNullException("");
        }
        state = default(LayoutState);
        state.Remainder = text;
        state.Page2 = page;
        bounds = this.CheckBounds(page, bounds);
        // When the start Y lies below the client height, CheckBounds yields a negative height, and
        // the text moves to the next page at its top margin, except for pages converted from XPS.
        if (bounds.Height < 0.0f && !page.IsConvertFromXps)
        {
            page = base.jfh(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page2 = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfFontBase font = this.Widget().Font;
        SizeF clientSize = page.GetClientSize();
        result = layouter.ccg(text, font, this.layoutFormat, bounds, clientSize.Height);
        // Text counts as fully placed when Remainder is null or empty.
        noRemainder = (result.Remainder == null) || (result.Remainder.Length == 0);
        // With FitElement on the original page, text that does not all fit is not drawn at all, so
        // state keeps the full text as remainder for the next page.
        fitOnSamePage = (param.Format.Break == PdfLayoutBreakType.FitElement) && (page == param.Page);
        skipDrawing = fitOnSamePage && !noRemainder;
        if (!skipDrawing && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.btx(result, this.Widget().Font, this.Widget().Pen, this.Widget().apz(), bounds, this.layoutFormat);
            // Only the last line's type is kept, because it decides the indent of the first line
            // on the next page.
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.LastLineBounds = canvas.btx(result.LineCount - 1, result, this.Widget().Font, bounds, this.layoutFormat);
            state.Area = this.GetTextBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            this.UpdateFirstLineIndent(lastLine);
        }
        // An empty result ends layout, unless FitElement is set and this is still the original
        // page, in which case the next page is tried.
        if (!result.Empty)
        {
            pageFinished = false;
        }
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
        {
            pageFinished = true;
        }
        else
        {
            pageFinished = page != param.Page;
        }
        // Layout stops when nothing remains, when the page is finished, or when the layout type is
        // OnePage.
        state.OnePageLayout = noRemainder || pageFinished || (param.Format.Layout == PdfLayoutType.OnePage);
        return state;
    }

    private RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
    {
        SizeF clientSize;
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        clientSize = page.Canvas.ClientSize;
        // A non-positive height becomes the client height left below Y; for example, a client
        // height of 800 with Y of 100 and Height of 0 gives 700.
        bounds.Height = (bounds.Height > 0.0f) ? bounds.Height : (clientSize.Height - bounds.Y);
        return bounds;
    }

    private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        float x;
        float y;
        float width;
        float height;
        RectangleF alignedBounds;
        float offset;
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        if (result == null)
        {
            throw new ArgumentNullException("");
        }
        SizeF size = result.ActualSize;
        x = bounds.X;
        y = bounds.Y;
        // A non-positive width falls back to the measured text width, and the x position is then
        // taken from the canvas-aligned rectangle.
        width = (bounds.Width > 0.0f) ? bounds.Width : size.Width;
        height = size.Height;
        alignedBounds = page.Canvas.btx(size, bounds.X, bounds.Y, this.layoutFormat);
        if (bounds.Width <= 0.0f)
        {
            x = alignedBounds.X;
        }
        if (bounds.Height <= 0.0f)
        {
            y = alignedBounds.Y;
        }
        // A vertical offset from buc, based on the text height and the bounds height, is added to
        // y.
        offset = page.Canvas.buc(size.Height, bounds.Height, this.layoutFormat);
        y += offset;
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        PdfTextLayoutResult result;
        EndTextPageLayoutEventArgs args;
        // No event arguments are built unless the widget asks for the event; Layout reads a null
        // result as not canceled.
        if (!this.Widget().RaiseEndPageLayout)
        {
            args = null;
        }
        else
        {
            result = this.GetLayoutResult(state);
            args = new EndTextPageLayoutEventArgs(result);
            this.Widget().bir((EndPageLayoutEventArgs)args);
        }
        return args;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool canceled;
        BeginPageLayoutEventArgs args;
        if (!this.Widget().RaiseBeginPageLayout)
        {
            canceled = false;
        }
        else
        {
            args = new BeginPageLayoutEventArgs(bounds, page);
            this.Widget().bir(args);
            canceled = args.Cancel;
            // The handler may replace the bounds, and the change reaches Layout through the ref
            // parameter.
            bounds = args.Bounds;
        }
        return canceled;
    }

    private void UpdateFirstLineIndent(LineInfo line)
    {
        if (this.layoutFormat != null)
        {
            // If bit 1 of the line type is set, the widget's own indent is restored; otherwise the
            // indent is 0. StringFormat is non-null here, because layoutFormat is only set when it
            // is.
            this.layoutFormat.FirstLineIndent = (((int)line.LineType & 1) > 0) ? this.Widget().StringFormat.FirstLineIndent : 0.0f;
        }
    }
}
