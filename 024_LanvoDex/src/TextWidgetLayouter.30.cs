/*
 * Lays out a text widget's string over one or more pages and draws it on each page's canvas. Each
 * pass of the main loop raises an optional begin-page event, which can cancel the pass or replace
 * the bounds. It then lays out and draws whatever fits on the current page and raises an optional
 * end-page event. The leftover text then carries on to the next page. LayoutState carries the
 * page, the drawn bounds, the remaining text and the done flag between passes. The cloned format
 * in gkj is shared across pages so that its first-line indent can change from one page to the
 * next.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : ElementLayouter
{
    public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
    {
        
    }
    public PdfTextWidget Widget() { return base.gft() as PdfTextWidget; }
    protected override PdfLayoutResult __n5feceb66ffc86f38d952786c(PdfLayoutParams layoutParams)
    {
        PdfPageBase page;
        RectangleF bounds;
        string text;
        LayoutState state;
        bool cancel;
        EndTextPageLayoutEventArgs eventArgs;



        PdfTextLayoutResult result;



        if (layoutParams == null) throw new ArgumentNullException("A_0");



        // The format is cloned so that SetLineIndent can change FirstLineIndent between pages
        // without altering the widget's own format. gkj stays null when the widget has no format.
        if (this.Widget().StringFormat != null)
            this.gkj = (PdfStringFormat)(this.Widget().StringFormat.Clone());
        else
            this.gkj = null;



        page = layoutParams.Page;
        bounds = layoutParams.Bounds;
        text = this.Widget().Value;
        result = null;
        state = new LayoutState();
        state.gkm = page;
        state.gkp = text;

        // If the first begin event cancels, the initial state is reported: the starting page and
        // the full text as remainder.
        while (true)
        {
            cancel = this.OnBeginPageLayout(page, ref bounds);

            eventArgs = null;

            if (cancel == false)
            {
                state = this.LayoutOnPage(text, page, bounds, layoutParams);
                eventArgs = this.OnEndPageLayout(state);
                cancel = (eventArgs != null) ? eventArgs.Cancel : false;
            }

            if (state.gko || cancel)
                break;

            // Pages after the first take their bounds from gft(layoutParams), not from the
            // caller's bounds.
            bounds = this.gft(layoutParams);
            text = state.gkp;
            // An end-event handler can choose the next page; otherwise gfw supplies the page that
            // follows.
            page = (eventArgs != null && eventArgs.NextPage != null) ? eventArgs.NextPage : this.gfw(page);
        }



        result = this.GetLayoutResult(state);



        return result;
    }
    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        PdfTextLayoutResult result = new PdfTextLayoutResult(state.gkm, state.gkn, state.gkp, state.gkq);



        return result;
    }
    private LayoutState LayoutOnPage(String text, PdfPageBase page, RectangleF bounds, PdfLayoutParams layoutParams)
    {
        if (text == null) throw new ArgumentNullException("text");
        if (page == null) throw new ArgumentNullException("page");
        if (layoutParams == null) throw new ArgumentNullException("layoutParams");



        LayoutState result = new LayoutState();
        result.gkp = text;
        result.gkm = page;



        bounds = this.CheckCorrectBounds(page, bounds);

        // Height is still negative when Y lies below the client area, for example Y 900 on a page
        // 800 high gives -100. In that case the layout moves to the next page and starts at that
        // page's top margin.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = this.gfw(page);

            PdfMargins margins = page.Section.PageSettings.Margins;
            result.gkm = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }



        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult layoutResult = layouter.amia(text, this.Widget().Font, this.gkj, bounds, page.GetClientSize().Height);
        bool finished;
        bool keepTogether;
        bool draw;
        bool stop;

        finished = (layoutResult.Remainder == null || layoutResult.Remainder.Length == 0);
        // With FitElement on the starting page, text that does not fit entirely is not drawn at
        // all, so it all moves to the next page.
        keepTogether = (layoutParams.Format.Break == PdfLayoutBreakType.FitElement && (object)page == (object)layoutParams.Page && !finished);
        draw = keepTogether ? false : !layoutResult.Empty;

        if (draw)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.amcm(layoutResult, this.Widget().Font, this.Widget().Pen, this.Widget().blr(), bounds, this.gkj);



            // The last drawn line decides the first-line indent used for the text continued on the
            // next page.
            LineInfo lineInfo = layoutResult.Lines[layoutResult.LineCount - 1];
            result.gkq = canvas.amcm(layoutResult.LineCount - 1, layoutResult, this.Widget().Font, bounds, this.gkj);
            result.gkn = this.GetTextPageBounds(page, bounds, layoutResult);
            result.gkp = layoutResult.Remainder;
            this.SetLineIndent(lineInfo);
        }



        // An empty layout stops at once unless the break type is FitElement. With FitElement it
        // gets one retry on a fresh page and stops only once past the starting page.
        if (!layoutResult.Empty)
            stop = false;
        else if (layoutParams.Format.Break != PdfLayoutBreakType.FitElement)
            stop = true;
        else
            stop = (object)page != (object)layoutParams.Page;



        // OnePage layout ends after the first page even when text remains.
        result.gko = finished || stop || layoutParams.Format.Layout == PdfLayoutType.OnePage;



        return result;
    }
    private RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null) throw new ArgumentNullException("page");



        SizeF s = page.Canvas.ClientSize;

        // A height that is not positive means "to the bottom of the client area": a client height
        // of 800 with Y 100 gives 700.
        bounds.Height = bounds.Height > 0 ? bounds.Height : (s.Height - bounds.Y);



        return bounds;
    }
    private RectangleF GetTextPageBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult layoutResult)
    {
        if (page == null) throw new ArgumentNullException("page");
        if (layoutResult == null) throw new ArgumentNullException("layoutResult");



        SizeF s;
        float x, y, w, h;
        RectangleF shifted;



        s = layoutResult.ActualSize;
        x = bounds.X;
        y = bounds.Y;



        // A width that is not positive falls back to the measured text width. In that case, and
        // when the height is not positive, the position comes from the shifted rectangle returned
        // by canvas.amcm.
        w = bounds.Width > 0 ? bounds.Width : s.Width;
        h = s.Height;
        shifted = page.Canvas.amcm(s, bounds.X, bounds.Y, this.gkj);

        if (bounds.Width <= 0)
            x = shifted.X;
        if (bounds.Height <= 0)
            y = shifted.Y;

        // An extra vertical offset from amcr, based on the text height and the bounds height, is
        // added to Y.
        y += page.Canvas.amcr(s.Height, bounds.Height, this.gkj);



        return new RectangleF(x, y, w, h);
    }
    private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs eventArgs;



        if (this.Widget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult r = this.GetLayoutResult(state);
            eventArgs = new EndTextPageLayoutEventArgs(r);
            this.Widget().but(eventArgs);
        }
        else



            eventArgs = null;



        return eventArgs;
    }
    private Boolean OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        Boolean cancel;
        BeginPageLayoutEventArgs eventArgs;



        if (this.Widget().RaiseBeginPageLayout)
        {
            eventArgs = new BeginPageLayoutEventArgs(bounds, page);



            this.Widget().but(eventArgs);



            cancel = eventArgs.Cancel;
            // The handler's bounds flow back to the caller through the ref parameter.
            bounds = eventArgs.Bounds;
        }
        else



            cancel = false;



        return cancel;
    }
    private void SetLineIndent(LineInfo lineInfo)
    {
        // The full indent is restored only when the last line ended in a new-line break; text that
        // continues mid-paragraph starts at zero indent.
        if (this.gkj != null)
            this.gkj.FirstLineIndent = ((lineInfo.LineType & LineType.NewLineBreak) > 0) ? this.Widget().StringFormat.FirstLineIndent : 0;
    }
}
