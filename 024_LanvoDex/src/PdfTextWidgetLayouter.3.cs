internal partial class PdfTextWidgetLayouter : GridLayouterBase 
{
    public PdfTextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget) : base(widget)
    {
    }

    /// <summary>
    /// Returns null rather than throwing when the element held by the base, read through jcl(), is
    /// not a PdfTextWidget.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.Graphics.PdfTextWidget Widget()
    {
        return jcl() as LanvoDex.Graphics.PdfTextWidget;
    }

    /// <summary>
    /// Runs one pass per page. The begin event may adjust bounds or cancel, LayoutOnPage draws what
    /// fits, and the end event may cancel or supply the next page; the loop then continues with the
    /// leftover text until the state is marked done or something cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }

        // Layout uses a Clone of the widget's format, held in jhb, because ApplyFirstLineIndent
        // rewrites FirstLineIndent between pages; jhb is null when the widget has no format.
        jhb = Widget().StringFormat != null ? (LanvoDex.Graphics.PdfStringFormat)Widget().StringFormat.Clone() : null;
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        string text = Widget().Value;
        // Seeded with the start page and the full text, so a cancel in the very first begin event
        // still yields a result naming that page with all text left over.
        PageLayoutState state = default(PageLayoutState);
        state.jhe = page;
        state.jhh = text;

        while (true)
        {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;

            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // If a later begin event cancels, state still holds the previous page's result, and
            // that is what gets returned.
            if (state.jhg || cancel)
            {
                break;
            }

            bounds = jcl(param);
            text = state.jhh;
            // A NextPage from the end-event handler wins; otherwise jco(page) supplies the page.
            page = endArgs != null && endArgs.NextPage != null ? endArgs.NextPage : jco(page);
        }

        return GetLayoutResult(state);
    }

    private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(PageLayoutState state)
    {
        return new LanvoDex.Graphics.PdfTextLayoutResult(state.jhe, state.jhf, state.jhh, state.jhi);
    }

    private PageLayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }

        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }

        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        }

        PageLayoutState state = default(PageLayoutState);
        state.jhh = text;
        state.jhe = page;
        bounds = GetPaginateBounds(page, bounds);

        // A non-positive height with a start Y below the client area leaves a negative height,
        // e.g. client height 800 and Y 820 give -20. The text then moves to jco(page) at the top
        // margin, keeping that height; XPS-converted pages skip this.
        if (bounds.Height < 0 && !page.IsConvertFromXps)
        {
            page = jco(page);
            LanvoDex.Graphics.PdfMargins margins = page.Section.PageSettings.Margins;
            state.jhe = page;
            bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult result = layouter.cba(text, Widget().Font, jhb, bounds, page.GetClientSize().Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        // With FitElement, text that does not all fit on the start page is not drawn there. For
        // example, 10 lines where only 6 fit leave a remainder, so the whole text goes to the next
        // page, where it may be split.
        bool fitOnStartPage = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement
            && object.ReferenceEquals(page, param.Page);
        bool skipDrawing = fitOnStartPage && !finished;
        bool draw = !skipDrawing && !result.Empty;

        if (draw)
        {
            LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
            canvas.bsw(result, Widget().Font, Widget().Pen, Widget().apt(), bounds, jhb);
            LanvoDex.Graphics.LineInfo lastLine = result.Lines[result.LineCount - 1];
            // jhi is computed for the last line index of this page's layout.
            state.jhi = canvas.bsw(result.LineCount - 1, result, Widget().Font, bounds, jhb);
            state.jhf = GetTextPageBounds(page, bounds, result);
            state.jhh = result.Remainder;
            // The next page's first-line indent depends on bit 1 of the last line's LineType: when
            // it is set, the widget's indent is kept; when it is clear, the indent is 0.
            ApplyFirstLineIndent(lastLine);
        }

        bool stop;

        // An empty layout ends the loop, except for FitElement on the start page, where the
        // element gets another try on the next page.
        if (!result.Empty)
        {
            stop = false;
        }
        else
        {
            stop = param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement
                || !object.ReferenceEquals(page, param.Page);
        }

        // OnePage layout stops after this page even when text remains.
        state.jhg = finished || stop || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        return state;
    }

    /// <summary>
    /// A positive height is kept; otherwise the height runs to the bottom of the canvas client
    /// area, e.g. client height 700 and Y 100 give 600.
    /// </summary>
    private System.Drawing.RectangleF GetPaginateBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        else
        {
            var clientSize = page.Canvas.ClientSize;
            bounds.Height = bounds.Height > 0 ? bounds.Height : clientSize.Height - bounds.Y;
            return bounds;
        }
    }

    /// <summary>
    /// Width is the requested width, or the text's actual width when that is not positive, and
    /// height is always the actual text height. X and Y come from canvas.bsw only for a
    /// non-positive width or height, and btb's vertical shift is then added to Y.
    /// </summary>
    private System.Drawing.RectangleF GetTextPageBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult result)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        if (result == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }

        System.Drawing.SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width > 0 ? bounds.Width : size.Width;
        float height = size.Height;
        System.Drawing.RectangleF shifted = page.Canvas.bsw(size, bounds.X, bounds.Y, jhb);

        if (bounds.Width <= 0)
        {
            x = shifted.X;
        }

        if (bounds.Height <= 0)
        {
            y = shifted.Y;
        }

        float verticalShift = page.Canvas.btb(size.Height, bounds.Height, jhb);
        y = y + verticalShift;

        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns null when the widget does not raise the event, which Layout treats as no cancel and
    /// no next page.
    /// </summary>
    private LanvoDex.Graphics.EndTextPageLayoutEventArgs OnEndPageLayout(PageLayoutState state)
    {
        LanvoDex.Graphics.PdfTextLayoutResult result = null;
        LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;

        if (Widget().RaiseEndPageLayout)
        {
            result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
            Widget().bgz(args);
        }

        return args;
    }

    /// <summary>
    /// Handlers may replace the bounds, which are written back through ref only when the event is
    /// raised.
    /// </summary>
    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        LanvoDex.Graphics.BeginPageLayoutEventArgs args = null;
        bool cancel = false;

        if (Widget().RaiseBeginPageLayout)
        {
            args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Widget().bgz(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }

        return cancel;
    }

    /// <summary>
    /// Does nothing when the widget had no StringFormat, since jhb is then null.
    /// </summary>
    private void ApplyFirstLineIndent(LanvoDex.Graphics.LineInfo line)
    {
        if (jhb != null)
        {
            jhb.FirstLineIndent = ((int)line.LineType & 1) > 0 ? Widget().StringFormat.FirstLineIndent : 0;
        }
    }
}
