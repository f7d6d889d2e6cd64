/*
 * Lays out a text widget's string across PDF pages. LayoutElement works one page at a time: it
 * raises the begin-page event, whose handler may cancel or replace the bounds. It then calls
 * LayoutOnPage to measure the text and hand the fitting lines to the page canvas, and raises the
 * end-page event. The unplaced remainder is carried to the next page until the text is finished or
 * a handler cancels. The field kad holds a copy of the widget's string format that is shared by
 * drawing, bounds calculation and first-line-indent updates.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : GridLayoutBase
{
    public TextWidgetLayouter(PdfTextWidget widget) : base(widget)
    {
    }

    public PdfTextWidget GetWidget()
    {
        return jvn() as PdfTextWidget;
    }

    protected override PdfLayoutResult LayoutElement(PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("", 15));
        }
        // Working on a clone means the FirstLineIndent changes made between pages land on kad
        // rather than on the widget's own StringFormat.
        kad = GetWidget().StringFormat == null ? null : ((PdfStringFormat) GetWidget().StringFormat.Clone());
        PdfPageBase page = param.Page;
        RectangleF bounds = param.Bounds;
        string text = GetWidget().Value;
        // Seeding the state with the start page and the full text means a cancel from the very
        // first begin event still yields a result naming that page and the untouched text.
        LayoutState state = default(LayoutState);
        state.kag = page;
        state.kaj = text;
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
            // state.kai is set by LayoutOnPage when the text is done or no further page should be
            // tried.
            if (state.kai || cancel)
            {
                break;
            }
            // Every page after the first takes its bounds from jvn(param) rather than the caller's
            // original bounds.
            bounds = jvn(param);
            text = state.kaj;
            // A handler of the end event can choose the next page through NextPage; otherwise jvq
            // supplies the page after the current one.
            if (endArgs == null || endArgs.NextPage == null)
            {
                page = jvq(page);
            }
            else
            {
                page = endArgs.NextPage;
            }
        }
        return GetLayoutResult(state);
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        return new PdfTextLayoutResult(state.kag, state.kah, state.kaj, state.kak);
    }

    private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("", 15));
        }
        if (page == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("", 15));
        }
        if (param == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("", 15));
        }
        LayoutState state = default(LayoutState);
        state.kaj = text;
        state.kag = page;
        // A negative height after CheckBounds means the start Y lies below the page's client area.
        // Unless the page came from XPS, layout then moves to the next page at its top margin,
        // keeping X, width and height.
        bounds = CheckBounds(page, bounds);
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = jvq(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.kag = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.cmh(text, GetWidget().Font, kad, bounds, page.GetClientSize().Height);
        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        // Under FitElement, text that does not fit completely on the starting page is not placed
        // there at all, so the whole text is retried on the next page.
        bool fitFails = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !finished;
        if (!fitFails && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.cfx(result, GetWidget().Font, GetWidget().Pen, GetWidget().atd(), bounds, kad);
            // The last placed line decides, through ApplyFirstLineIndent, whether the next page's
            // first line is indented.
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.kak = canvas.cfx(result.LineCount - 1, result, GetWidget().Font, bounds, kad);
            state.kah = GetLayoutBounds(page, bounds, result);
            state.kaj = result.Remainder;
            ApplyFirstLineIndent(lastLine);
        }
        // With FitElement, an empty result on a later page ends layout; otherwise the unchanged
        // text would be retried page after page.
        bool emptyOnNewPage = result.Empty && param.Format.Break == PdfLayoutBreakType.FitElement && page != param.Page;
        // OnePage layout always stops after a single page, even if a remainder is left.
        state.kai = finished || emptyOnNewPage || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private System.Drawing.RectangleF CheckBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("", 4));
        }
        SizeF size = page.Canvas.ClientSize;
        // A non-positive height means "to the bottom of the page". For example, Y = 100 on an
        // 800-high client area gives a height of 700.
        bounds.Height = bounds.Height > 0f ? bounds.Height : size.Height - bounds.Y;
        return bounds;
    }

    private System.Drawing.RectangleF GetLayoutBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("", 8));
        }
        if (result == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.b("", 8));
        }
        SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Unset width or height falls back to the measured size, and the origin is taken from the
        // canvas-aligned rectangle.
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;
        RectangleF aligned = page.Canvas.cfx(size, bounds.X, bounds.Y, kad);
        if (bounds.Width <= 0f)
        {
            x = aligned.X;
        }
        if (bounds.Height <= 0f)
        {
            y = aligned.Y;
        }
        // The Y offset from canvas.cgc depends on the measured height, the available height and
        // kad.
        y += page.Canvas.cgc(size.Height, bounds.Height, kad);
        return new RectangleF(x, y, width, height);
    }

    private EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        // Returns null when end events are disabled; the caller treats null as "no cancel, default
        // next page".
        EndTextPageLayoutEventArgs args = null;
        if (GetWidget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = GetLayoutResult(state);
            args = new EndTextPageLayoutEventArgs(result);
            GetWidget().btw((EndPageLayoutEventArgs) args);
        }
        return args;
    }

    private bool OnBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (GetWidget().RaiseBeginPageLayout)
        {
            // The handler can rewrite Bounds, and the new value is passed back through ref into
            // LayoutElement's loop.
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            GetWidget().btw(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void ApplyFirstLineIndent(LineInfo line)
    {
        if (kad != null)
        {
            // Bit 0 of the line type decides the indent. When it is set, the next page's first
            // line gets the widget's FirstLineIndent; otherwise it gets 0.
            kad.FirstLineIndent = ((int) line.LineType & 1) > 0 ? GetWidget().StringFormat.FirstLineIndent : 0f;
        }
    }
}
