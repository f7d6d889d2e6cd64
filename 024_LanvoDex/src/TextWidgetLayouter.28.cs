internal partial class TextWidgetLayouter : LayouterBase
{
    public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget) : 
        base(widget)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Graphics.PdfTextWidget TextWidget()
    {
        // Returns null when jba() is not a PdfTextWidget.
        return jba() as LanvoDex.Graphics.PdfTextWidget;
    }

    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        // Lays the text out page by page. Each pass may be cancelled or have its bounds changed by
        // the begin event, or be stopped by the end event's Cancel. Each pass carries the unplaced
        // remainder in state.jfv on to the next page.
        if (param == null)
        {
            throw new System.ArgumentNullException("param");
        }
        // Layout works on the Clone result rather than the widget's StringFormat, because
        // ApplyFirstLineIndent writes FirstLineIndent into jfp.
        jfp = TextWidget().StringFormat != null
               ? (LanvoDex.Graphics.PdfStringFormat) TextWidget().StringFormat.Clone()
               : null;
        var currPage = param.Page;

        LanvoDex.Graphics.EndTextPageLayoutEventArgs args;
        System.Drawing.RectangleF bounds = param.Bounds;
        LayoutState state;
        var section = TextWidget().Value;
        bool endLayout;
        LanvoDex.Graphics.PdfTextLayoutResult result = null;
        // If the first begin event cancels, this initial state, with the start page and the full
        // text, becomes the result.
        state = new LayoutState();
        state.jfs = currPage;
        state.jfv = section;
        while (true)
        {
            endLayout = OnBeginPageLayout(currPage, ref bounds);
            args = null;
            if (!endLayout)
            {
                state = LayoutOnPage(section, currPage, bounds, param);
                args = OnEndPageLayout(state);
                endLayout = args != null && args.Cancel;
            }
            // state.jfu is set by LayoutOnPage when all text is placed, when nothing more can be
            // placed, or when the layout is OnePage.
            if (state.jfu || endLayout)
            {
                break;
            }
            bounds = jba(param);
            section = state.jfv;
            // A NextPage set by an end-event handler overrides the page from jbd.
            currPage = args == null || args.NextPage == null ? jbd(currPage) : args.NextPage;
        }

        result = GetLayoutResult(state);
        return result;
    }

    private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        var result = new LanvoDex.Graphics.PdfTextLayoutResult(state.jfs,
                                               state.jft, state.jfv, state.jfw);
        return result;
    }

    private LayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase currentPage, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }
        if (currentPage == null)
        {
            throw new System.ArgumentNullException("currentPage");
        }
        if (param == null)
        {
            throw new System.ArgumentNullException("param");
        }

        LanvoDex.Graphics.PdfStringLayouter layouter;
        LanvoDex.Graphics.PdfStringLayoutResult stringResult;
        bool empty;
        bool finished;
        LayoutState state;
        state = new LayoutState();
        state.jfv = text;
        state.jfs = currentPage;
        // After GetPaintBounds a negative height means Y lies beyond the client area. Unless the
        // page comes from XPS, layout moves to the jbd page and resets Y to that page's top
        // margin.
        bounds = GetPaintBounds(currentPage, bounds);
        if (bounds.Height < 0 && !currentPage.IsConvertFromXps)
        {
            currentPage = jbd(currentPage);
            LanvoDex.Graphics.PdfMargins margins
                   = currentPage.Section.PageSettings.Margins;
            state.jfs = currentPage;
            bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        // Gets layout results.
        layouter = new LanvoDex.Graphics.PdfStringLayouter();
        stringResult = layouter.caz(
                text, TextWidget().Font, jfp, bounds, currentPage.GetClientSize().Height);
        // No remainder means all the text fit in these bounds.
        empty = stringResult.Remainder == null ||
                stringResult.Remainder.Length == 0;
        // Under FitElement, text that does not fit completely is not drawn on the starting page.
        // Nothing is drawn when the string result is empty.
        if (!(
                param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement && currentPage == param.Page && !empty
                )
                && !stringResult.Empty)
        {
            LanvoDex.Graphics.PdfCanvas canvas;
            LanvoDex.Graphics.LineInfo line;
            // Draws the lines to the PDF canvas.
            canvas = currentPage.Canvas;
            canvas.btd(stringResult, TextWidget().Font, TextWidget().Pen,
                                   TextWidget().aqd(), bounds, jfp);
            // Measures metrics.
            line = stringResult.Lines[stringResult.LineCount - 1];
            state.jfw = canvas.btd(stringResult.LineCount - 1, stringResult,
                                      TextWidget().Font, bounds, jfp);
            state.jft = GetTextPageBounds(currentPage, bounds, stringResult);
            state.jfv = stringResult.Remainder;
            ApplyFirstLineIndent(line);
        }

        // An empty result ends layout, except on the starting page under FitElement, where the
        // loop can retry on the next page.
        finished = stringResult.Empty && (
                (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement)
                    ||
                (param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement && !(currentPage == param.Page))
            );
        state.jfu = empty || finished || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        return state;
    }

    private System.Drawing.RectangleF GetPaintBounds(LanvoDex.PdfPageBase currentPage, System.Drawing.RectangleF bounds)
    {
        if (currentPage == null)
        {
            throw new System.ArgumentNullException("currentPage");
        }

        System.Drawing.SizeF clientSize = currentPage.Canvas.ClientSize;
        // A height of zero or less becomes the remaining client height: a client height of 800 and
        // a Y of 100 give 700.
        bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private System.Drawing.RectangleF GetTextPageBounds(LanvoDex.PdfPageBase currentPage, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult stringResult)
    {
        if (currentPage == null)
        {
            throw new System.ArgumentNullException("currentPage");
        }
        if (stringResult == null)
        {
            throw new System.ArgumentNullException("stringResult");
        }

        System.Drawing.RectangleF shiftedBounds;
        float posX, posY, width;
        System.Drawing.SizeF size = stringResult.ActualSize;
        float height;
        posX = bounds.X;
        posY = bounds.Y;
        // Width falls back to the measured width when the bounds give none. X and Y come from the
        // canvas btd result when the width or height is zero or less, and Y is then moved by the
        // bti value.
        width = bounds.Width > 0 ? bounds.Width : size.Width;
        height = size.Height;
        shiftedBounds = currentPage.Canvas.btd(size, bounds.X, bounds.Y, jfp);
        if (bounds.Width <= 0) posX = shiftedBounds.X;
        if (bounds.Height <= 0) posY = shiftedBounds.Y;
        var lineGap = currentPage.Canvas.bti(size.Height, bounds.Height, jfp);
        posY += lineGap;
        var res = new System.Drawing.RectangleF(posX, posY, width, height);
        return res;
    }

    private LanvoDex.Graphics.EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state)
    {
        LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;
        // Returns null when the event is not raised; Layout treats null as not cancelled with no
        // NextPage.
        if (TextWidget().RaiseEndPageLayout)
        {
            var result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
            TextWidget().bhq(args);
        }
        return args;
    }

    private bool OnBeginPageLayout(LanvoDex.PdfPageBase currentPage, ref System.Drawing.RectangleF bounds)
    {
        bool cancel = false;
        // A handler can cancel the page and can replace the bounds through the ref parameter.
        if (TextWidget().RaiseBeginPageLayout)
        {
            var args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, currentPage);
            TextWidget().bhq(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void ApplyFirstLineIndent(LanvoDex.Graphics.LineInfo lineInfo)
    {
        if (jfp != null)
        {
            // When bit 1 of LineType is set, the widget's FirstLineIndent is used, otherwise 0: a
            // LineType of 3 gives 3 & 1 = 1, so the indent applies.
            jfp.FirstLineIndent = (((int)lineInfo.LineType & 1) > 0
                                    ? TextWidget().StringFormat.FirstLineIndent : 0);
        }
    }
}
