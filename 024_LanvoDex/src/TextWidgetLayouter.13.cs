/*
 * Lays out a text widget's string over one or more PDF pages, page by page. A begin event may
 * adjust the bounds or cancel. LayoutOnPage then draws what fits and returns a LayoutState, and an
 * end event may cancel or name the next page. The loop carries the remainder forward until a state
 * marks layout finished or an event cancels. The cloned stringFormat is shared across pages and
 * has its first-line indent reset after each drawn page.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal class TextWidgetLayouter : ElementLayouter
{
    private PdfStringFormat stringFormat;

    public TextWidgetLayouter(PdfTextWidget widget)
        : base(widget)
    {
    }

    public PdfTextWidget Widget
    {
        get { return jlc() as PdfTextWidget; }
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new ArgumentNullException();
        }

        if (Widget.StringFormat != null)
        {
            // The copy's FirstLineIndent is changed between pages, so the widget's own format
            // stays untouched.
            stringFormat = (PdfStringFormat)Widget.StringFormat.Clone();
        }
        else
        {
            stringFormat = null;
        }

        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = Widget.Value;

        // The state starts with the whole text as remainder, so a cancel from the first begin
        // event returns a result reporting nothing laid out.
        LayoutState state = new LayoutState();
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
                cancel = endArgs != null && endArgs.Cancel;
            }

            // A cancel on a later page returns the previous page's state, since state is replaced
            // only when a page is laid out.
            if (state.OnePageLayout || cancel)
            {
                break;
            }

            // Bounds are recomputed from param for each new page, so a begin handler's change
            // applies to one page only.
            bounds = jlc(param);
            text = state.Remainder;

            // A NextPage set by an end-event handler takes precedence over the page jlf gives.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = jlf(page);
            }
        }

        return GetLayoutResult(state);
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfTextLayoutResult(state.Page2, state.Bounds2, state.Remainder, state.Area);
    }

    private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new ArgumentNullException();
        }

        if (page == null)
        {
            throw new ArgumentNullException();
        }

        if (param == null)
        {
            throw new ArgumentNullException();
        }

        LayoutState state = new LayoutState();
        state.Remainder = text;
        state.Page2 = page;

        bounds = CheckCorrectBounds(page, bounds);

        // A still-negative height means Y lies below the client area. Layout moves to the next
        // page at its top margin, keeping X, width and height.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = jlf(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page2 = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        SizeF clientSize = page.GetClientSize();
        PdfStringLayoutResult result = layouter.cke(text, Widget.Font, stringFormat, bounds, clientSize.Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        // FitElement forbids splitting on the starting page. If the text overflows there, nothing
        // is drawn, the remainder stays the whole text, and the loop retries on the next page.
        bool cannotFit = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !finished;
        bool canDraw = !cannotFit && !result.Empty;

        if (canDraw)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.cec(result, Widget.Font, Widget.Pen, Widget.aro(), bounds, stringFormat);
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.Area = canvas.cec(result.LineCount - 1, result, Widget.Font, bounds, stringFormat);
            state.Bounds2 = GetLayoutBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            // The next page gets the widget's indent only when the last drawn line carries the
            // FirstLine flag; otherwise it gets none.
            ApplyFirstLineIndent(lastLine);
        }

        // An empty result ends layout, except under FitElement on the starting page, where the
        // loop goes on to another page.
        bool nothingLaidOut = result.Empty
            && (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);

        state.OnePageLayout = finished || nothingLaidOut || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF CheckCorrectBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new ArgumentNullException();
        }

        SizeF clientSize = page.Canvas.ClientSize;
        // A zero or negative height becomes the space left below Y: Y 50 on a client height of 800
        // gives 750.
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetLayoutBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new ArgumentNullException();
        }

        if (result == null)
        {
            throw new ArgumentNullException();
        }

        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Width falls back to the measured width when unset, and an unset width or height takes X
        // or Y from the canvas's placement of the measured size.
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;

        RectangleF textBounds = page.Canvas.cec(size, bounds.X, bounds.Y, stringFormat);

        if (bounds.Width <= 0f)
        {
            x = textBounds.X;
        }

        if (bounds.Height <= 0f)
        {
            y = textBounds.Y;
        }

        float shift = page.Canvas.ceh(size.Height, bounds.Height, stringFormat);
        y += shift;

        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs args = null;

        // Returns null when end events are off, which the caller treats as no cancel and no page
        // override.
        if (Widget.RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetLayoutResult(state);
            args = new EndTextPageLayoutEventArgs(result);
            Widget.bsn((EndPageLayoutEventArgs)args);
        }

        return args;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;

        if (Widget.RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            Widget.bsn(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }

        return cancel;
    }

    private void ApplyFirstLineIndent(LineInfo line)
    {
        if (stringFormat == null)
        {
            return;
        }

        if ((line.LineType & LineType.FirstLine) != 0)
        {
            stringFormat.FirstLineIndent = Widget.StringFormat.FirstLineIndent;
        }
        else
        {
            stringFormat.FirstLineIndent = 0f;
        }
    }

    internal struct LayoutState
    {
        public PdfPageBase Page2;
        public RectangleF Bounds2;
        public bool OnePageLayout;
        public string Remainder;
        public RectangleF Area;
    }
}
