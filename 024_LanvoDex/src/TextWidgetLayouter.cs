internal partial class TextWidgetLayouter : LayoutProcessor
{
    public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget)
        : base(widget)
    {
    }

    /// <summary>
    /// Yields null when the layout widget is not a PdfTextWidget, because the result comes from an
    /// "as" cast.
    /// </summary>
    public LanvoDex.Graphics.PdfTextWidget Widget
    {
        get
        {
            return GetLayoutWidget() as LanvoDex.Graphics.PdfTextWidget;
        }
    }

    /// <summary>
    /// Lays the text out one page at a time. Each pass raises the begin event, draws what fits, and
    /// raises the end event. It stops when the page state is marked done or a handler cancels.
    /// Otherwise the remainder is carried onto the next page.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutText(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("slG3ntYpdzr685oSpjrfajucpyiQK4Bdxy7C", 8));
        }
        // kmb is the format that UpdateFirstLineIndent changes between pages. It is taken from
        // Clone rather than from the widget's own StringFormat.
        this.kmb = Widget.StringFormat != null
            ? (LanvoDex.Graphics.PdfStringFormat)Widget.StringFormat.Clone()
            : null;
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        string text = Widget.Value;
        // Seeding the page and the full text means that a cancel at the first begin event still
        // returns the start page with all the text as remainder.
        LayoutState state = default(LayoutState);
        state.kme = page;
        state.kmh = text;
        while (true)
        {
            // The begin handler can replace the bounds through the ref argument.
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = RaiseEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            // When a later begin event cancels, the state returned is the one from the previous
            // page.
            if (state.kmg || cancel)
            {
                break;
            }
            // Only the first page uses the caller's bounds. Every later page takes its bounds from
            // GetPaginatedBounds.
            bounds = GetPaginatedBounds(param);
            text = state.kmh;
            // A NextPage chosen by the end handler takes precedence over adding a page with
            // LayoutPages.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = LayoutPages(page);
            }
        }
        return GetLayoutResult(state);
    }

    private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(LayoutState state)
    {
        return new LanvoDex.Graphics.PdfTextLayoutResult(state.kme, state.kmf, state.kmh, state.kmi);
    }

    private LayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("slG3ntYpdzr685oSpjrfajucpyiQK4Bdxy7C", 13));
        }
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("slG3ntYpdzr685oSpjrfajucpyiQK4Bdxy7C", 13));
        }
        if (param == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("slG3ntYpdzr685oSpjrfajucpyiQK4Bdxy7C", 13));
        }
        LayoutState state = default(LayoutState);
        state.kmh = text;
        state.kme = page;
        // If Y lies past the client height, the height comes out negative. For example, Y 850 on
        // an 800-high client gives -50, and the layout then moves to the top margin of a new page
        // unless the page was converted from XPS.
        bounds = CheckBounds(page, bounds);
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = LayoutPages(page);
            LanvoDex.Graphics.PdfMargins margins = page.Section.PageSettings.Margins;
            state.kme = page;
            bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // The client height of the page is passed along with the bounds.
        LanvoDex.Graphics.PdfStringLayoutResult layoutResult = layouter.axdd(text, Widget.Font, kmb, bounds, page.GetClientSize().Height);

        bool finished = layoutResult.Remainder == null || layoutResult.Remainder.Length == 0;
        bool fitElement = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
        bool onSamePage = object.ReferenceEquals(page, param.Page);
        // With FitElement on the starting page, text that does not fit entirely is not drawn
        // there. The whole text stays as the remainder and is tried again on the next page.
        bool skipDrawing = fitElement && onSamePage && !finished;

        if (!skipDrawing && !layoutResult.Empty)
        {
            LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
            canvas.awwx(layoutResult, Widget.Font, Widget.Pen, Widget.edu(), bounds, kmb);
            LanvoDex.Graphics.LineInfo lastLine = layoutResult.Lines[layoutResult.LineCount - 1];
            state.kmi = canvas.awwx(layoutResult.LineCount - 1, layoutResult, Widget.Font, bounds, kmb);
            state.kmf = GetTextBounds(page, bounds, layoutResult);
            state.kmh = layoutResult.Remainder;
            // The line indent for the next page depends on the type of the last line drawn here.
            UpdateFirstLineIndent(lastLine);
        }

        // An empty result ends the layout, because otherwise pages would keep being added. The
        // exception is FitElement on the starting page, where the next page is still tried.
        bool nothingFits = layoutResult.Empty && (!fitElement || !onSamePage);
        // OnePage layout always stops after this page, even when text remains.
        state.kmg = finished || nothingFits || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        return state;
    }

    private System.Drawing.RectangleF CheckBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("slG3ntYpdzr685oSpjrfajucpyiQK4Bdxy7C", 15));
        }
        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        // A zero or negative height is replaced by the space left below Y. For example, a client
        // height of 800 and Y of 700 give 100.
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private System.Drawing.RectangleF GetTextBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult layoutResult)
    {
        if (page == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("slG3ntYpdzr685oSpjrfajucpyiQK4Bdxy7C", 7));
        }
        if (layoutResult == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("slG3ntYpdzr685oSpjrfajucpyiQK4Bdxy7C", 7));
        }
        // When the given width is zero or less, the actual text width is used and x is taken from
        // the canvas position. y is then shifted by awws according to the actual height against
        // the bounds height.
        System.Drawing.SizeF actualSize = layoutResult.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width > 0f ? bounds.Width : actualSize.Width;
        float height = actualSize.Height;
        System.Drawing.RectangleF textBounds = page.Canvas.awwx(actualSize, bounds.X, bounds.Y, kmb);
        if (bounds.Width <= 0f)
        {
            x = textBounds.X;
        }
        if (bounds.Height <= 0f)
        {
            y = textBounds.Y;
        }
        y += page.Canvas.awws(actualSize.Height, bounds.Height, kmb);
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns null when the widget does not raise end events. The caller treats null as no cancel
    /// and no chosen next page.
    /// </summary>
    private LanvoDex.Graphics.EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;
        if (Widget.RaiseEndPageLayout)
        {
            LanvoDex.Graphics.PdfTextLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
            Widget.atd(args);
        }
        return args;
    }

    /// <summary>
    /// Returns false and leaves the bounds unchanged when the widget does not raise begin events.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds)
    {
        bool cancel = false;
        if (Widget.RaiseBeginPageLayout)
        {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Widget.atd(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void UpdateFirstLineIndent(LanvoDex.Graphics.LineInfo line)
    {
        if (this.kmb != null)
        {
            // When bit 0 of LineType is set, the widget's FirstLineIndent is restored; otherwise
            // the indent is 0. A LineType of 3 restores it, while 2 clears it.
            this.kmb.FirstLineIndent = (((int)line.LineType & 1) != 0) ? Widget.StringFormat.FirstLineIndent : 0f;
        }
    }
}
