/*
 * Lays a text widget's string across one or more PDF pages. LayoutElement runs one pass per page:
 * a begin handler may change or cancel the bounds, LayoutPage measures and draws what fits, an end
 * handler may cancel or pick the next page, and the unplaced remainder moves to the next page.
 * Each pass records the page, drawn bounds, remainder and a last-line value in a LayoutState. The
 * layouter keeps the widget's format clone in jgv, and UpdateFirstLineIndent adjusts its
 * first-line indent between pages.
 */
using System;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;

internal partial class PdfTextLayouter : GridLayouterBase
{
    public PdfTextLayouter(PdfTextWidget A_0)
        : base(A_0)
    {
    }

    public PdfTextWidget TextWidget()
    {
        return this.jcg() as PdfTextWidget;
    }

    protected override PdfLayoutResult LayoutElement(PdfLayoutParams A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        // jgv is reset on every LayoutElement call, so indent changes made on earlier pages do not
        // carry into a new run.
        if (this.TextWidget().StringFormat != null)
            this.jgv = (PdfStringFormat)this.TextWidget().StringFormat.Clone();
        else
            this.jgv = null;

        PdfPageBase page = A_0.Page;
        RectangleF rect = A_0.Bounds;
        string text = this.TextWidget().Value;
        LayoutState state = default(LayoutState);
        state.jgy = page;
        state.jhb = text;

        // Ends when LayoutPage sets jha (finished) or a handler cancels; if the begin handler
        // cancels on the first pass, the result holds only the page and the full text.
        while (true)
        {
            bool cancel = this.RaiseBeginPageLayout(page, ref rect);
            EndTextPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = this.LayoutPage(text, page, rect, A_0);
                args = this.RaiseEndPageLayout(state);
                cancel = args != null && args.Cancel;
            }

            if (state.jha || cancel)
            {
                break;
            }

            // Pages after the first use bounds from jcg(A_0), not the caller's rect.
            rect = this.jcg(A_0);
            text = state.jhb;
            // A NextPage set by the end handler overrides the default from jcj.
            if (args != null && args.NextPage != null)
            {
                page = args.NextPage;
            }
            else
            {
                page = this.jcj(page);
            }
        }

        PdfTextLayoutResult result = this.GetLayoutResult(state);
        return result;
    }

    private PdfTextLayoutResult GetLayoutResult(LayoutState args)
    {
        PdfTextLayoutResult result;
        result = new PdfTextLayoutResult(args.jgy, args.jgz, args.jhb, args.jhc);

        return result;
    }

    private LayoutState LayoutPage(string text, PdfPageBase page, RectangleF rect, PdfLayoutParams param)
    {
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

        LayoutState state = default(LayoutState);
        state.jhb = text;
        state.jgy = page;
        // A non-positive height becomes the space left below rect.Y: client height 800, Y 100,
        // height 0 gives 700.
        rect = this.GetPaginateBounds(page, rect);

        // A negative height means the start lies below the client area, so layout moves to the
        // next page at its section's top margin, except for pages converted from XPS.
        if (rect.Height < 0f && !page.IsConvertFromXps)
        {
            page = this.jcj(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.jgy = page;
            rect = new RectangleF(rect.X, margins.Top, rect.Width, rect.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        SizeF clientSize = page.GetClientSize();
        PdfStringLayoutResult layoutResult = layouter.cap(text, this.TextWidget().Font, this.jgv, rect, clientSize.Height);

        // Complete means no remainder text is left.
        bool complete = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
        // With FitElement, text that does not fully fit on the starting page is not drawn there,
        // so it can move whole to the next page.
        bool doesNotFit = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page && !complete;

        if (!doesNotFit && !layoutResult.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.bry(layoutResult, this.TextWidget().Font, this.TextWidget().Pen, this.TextWidget().apo(), rect, this.jgv);
            // The last line is kept so the next page's first-line indent can be set from how this
            // page ended.
            LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
            state.jhc = canvas.bry(layoutResult.LineCount - 1, layoutResult, this.TextWidget().Font, rect, this.jgv);
            state.jgz = this.GetLayoutBounds(page, rect, layoutResult);
            state.jhb = layoutResult.Remainder;
            this.UpdateFirstLineIndent(lastLine);
        }

        // An empty layout finishes the run, except under FitElement on the starting page, where it
        // moves on to the next page.
        bool emptyPage = layoutResult.Empty
            && (param.Format.Break != PdfLayoutBreakType.FitElement || page != param.Page);

        if (complete || emptyPage)
        {
            state.jha = true;
        }
        else
        {
            // Text left over still stops after this page when the layout type is OnePage.
            state.jha = param.Format.Layout == PdfLayoutType.OnePage;
        }
        return state;
    }

    private RectangleF GetPaginateBounds(PdfPageBase A_0, RectangleF A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        SizeF clientSize = A_0.Canvas.ClientSize;
        A_1.Height = A_1.Height > 0f ? A_1.Height : clientSize.Height - A_1.Y;
        return A_1;
    }

    private RectangleF GetLayoutBounds(PdfPageBase A_0, RectangleF A_1, PdfStringLayoutResult A_2)
    {
        SizeF _u_e119;
        float x;
        float A_;
        float x_f8dd;
        float height;
        RectangleF _u_387e;
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }
        if (A_2 == null)
        {
            throw new ArgumentNullException("");
        }

        _u_e119 = A_2.ActualSize;
        x = A_1.X;
        A_ = A_1.Y;
        // A non-positive requested width falls back to the measured text width.
        if (A_1.Width > 0f)
        {
            x_f8dd = A_1.Width;
        }
        else
        {
            x_f8dd = _u_e119.Width;
        }
        height = _u_e119.Height;
        // When width or height was not given, the origin comes from this canvas-computed rectangle
        // instead of the requested one.
        _u_387e = A_0.Canvas.bry(_u_e119, A_1.X, A_1.Y, this.jgv);

        if (A_1.Width <= 0f)
        {
            x = _u_387e.X;
        }
        if (A_1.Height <= 0f)
        {
            A_ = _u_387e.Y;
        }
        // Y is shifted by an offset computed from measured height, requested height and the
        // format.
        float num4 = A_0.Canvas.bsd(_u_e119.Height, A_1.Height, this.jgv);
        A_ += num4;
        RectangleF result = new RectangleF(x, A_, x_f8dd, height);
        return result;
    }

    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs args = null;
        // Without the flag this returns null, which LayoutElement treats as not cancelled and no
        // NextPage.
        if (this.TextWidget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = this.GetLayoutResult(state);
            args = new EndTextPageLayoutEventArgs(result);
            this.TextWidget().bgp(args);
        }
        return args;
    }

    private bool RaiseBeginPageLayout(PdfPageBase A_0, ref RectangleF A_1)
    {
        bool flag = false;
        if (this.TextWidget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(A_1, A_0);
            this.TextWidget().bgp(args);
            flag = args.Cancel;
            // Bounds changed by the handler are copied back through ref to the caller.
            A_1 = args.Bounds;
        }
        return flag;
    }

    private void UpdateFirstLineIndent(LineInfo A_0)
    {
        if (this.jgv != null)
        {
            // The next page's first line gets the widget's indent only when this page's last line
            // ended with a NewLineBreak; otherwise it gets 0.
            this.jgv.FirstLineIndent = (A_0.LineType & LineType.NewLineBreak) != 0
                ? this.TextWidget().StringFormat.FirstLineIndent
                : 0f;
        }
    }
}
