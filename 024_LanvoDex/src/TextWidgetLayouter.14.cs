internal partial class TextWidgetLayouter : GridLayouterBase {
    public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget) : base(widget) {
    }

    /// <summary>
    /// The cast uses as, so if jnf() returns any other type this is null, and later member accesses
    /// on Widget throw.
    /// </summary>
    public LanvoDex.Graphics.PdfTextWidget Widget {
        get {
            return jnf() as LanvoDex.Graphics.PdfTextWidget;
        }
    }

    /// <summary>
    /// Lays the text out one page per pass: the begin event, layout of the remaining text, then the
    /// end event, until a page reports completion or a handler cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        // SetFirstLineIndent writes to jrv, so jrv holds the result of Clone() rather than
        // Widget.StringFormat itself, and the widget's own format is not touched.
        jrv = Widget.StringFormat != null ? (LanvoDex.Graphics.PdfStringFormat)Widget.StringFormat.Clone() : null;
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        string text = Widget.Value;
        // The state starts with the first page and the full text, so if the first begin event is
        // cancelled, the result reports no drawing and the whole text as the remainder.
        PageLayoutState state = new PageLayoutState();
        state.jry = page;
        state.jsb = text;
        while (true) {
            // A begin handler can move the bounds through ref. When it cancels, the state from the
            // previous pass is returned unchanged.
            bool cancel = OnBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
            if (!cancel) {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (state.jsa || cancel) {
                break;
            }
            // Only the first page uses the caller's bounds; every later page takes its bounds from
            // jnf(param).
            bounds = jnf(param);
            text = state.jsb;
            // A NextPage supplied by the end handler takes priority over jni(page).
            if (endArgs != null && endArgs.NextPage != null) {
                page = endArgs.NextPage;
            } else {
                page = jni(page);
            }
        }
        return GetLayoutResult(state);
    }

    private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(PageLayoutState state) {
        return new LanvoDex.Graphics.PdfTextLayoutResult(state.jry, state.jrz, state.jsb, state.jsc);
    }

    private PageLayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (text == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));
        }
        PageLayoutState state = new PageLayoutState();
        state.jsb = text;
        state.jry = page;
        // A height of zero or less means the layout runs to the bottom of the client area. For
        // example, Y 100 on a client height of 800 gives a height of 700.
        bounds = GetPaginateBounds(page, bounds);
        // The height is still negative only when Y lies below the client area. In that case the
        // layout moves to jni's page and restarts at its top margin, keeping X, width and height.
        if (bounds.Height < 0f && !page.IsConvertFromXps) {
            page = jni(page);
            LanvoDex.Graphics.PdfMargins margins = page.Section.PageSettings.Margins;
            state.jry = page;
            bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        System.Drawing.SizeF clientSize = page.GetClientSize();
        LanvoDex.Graphics.PdfStringLayoutResult result = layouter.cjv(text, Widget.Font, jrv, bounds, clientSize.Height);
        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        bool fitElement = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement;
        bool samePage = object.ReferenceEquals(page, param.Page);
        // Under FitElement, text that cannot fit completely on the starting page is not drawn. jsb
        // then keeps the whole text, and jsa stays false unless the layout type is OnePage, so the
        // next pass retries the whole text on another page.
        bool skipDraw = fitElement && samePage && !finished;
        if (!skipDraw && !result.Empty) {
            LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
            canvas.ceb(result, Widget.Font, Widget.Pen, Widget.arm(), bounds, jrv);
            LanvoDex.Graphics.LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.jsc = canvas.ceb(result.LineCount - 1, result, Widget.Font, bounds, jrv);
            state.jrz = GetTextBounds(page, bounds, result);
            state.jsb = result.Remainder;
            // Sets jrv's first-line indent for the next page from bit 0 of the last drawn line's
            // LineType.
            SetFirstLineIndent(lastLine);
        }
        // An empty result ends the layout, except under FitElement on the starting page, where the
        // text moves to the next page instead.
        bool nothingFits = result.Empty && (!fitElement || !samePage);
        state.jsa = finished || nothingFits || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        return state;
    }

    private System.Drawing.RectangleF GetPaginateBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds) {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        // A height of zero or less is replaced by the distance from bounds.Y to the bottom of the
        // canvas client area.
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private System.Drawing.RectangleF GetTextBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult result) {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        if (result == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        System.Drawing.SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // When the given width or height is zero or less, the measured width and the
        // canvas-computed X or Y are used instead. The Y then also receives the ceg offset
        // computed from the text height and the bounds height.
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;
        System.Drawing.RectangleF location = page.Canvas.ceb(size, bounds.X, bounds.Y, jrv);
        if (bounds.Width <= 0f) {
            x = location.X;
        }
        if (bounds.Height <= 0f) {
            y = location.Y;
        }
        y += page.Canvas.ceg(size.Height, bounds.Height, jrv);
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns null when RaiseEndPageLayout is off. Layout treats null as no cancellation and falls
    /// back to jni for the next page.
    /// </summary>
    private LanvoDex.Graphics.EndTextPageLayoutEventArgs OnEndPageLayout(PageLayoutState state) {
        LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;
        if (Widget.RaiseEndPageLayout) {
            LanvoDex.Graphics.PdfTextLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
            Widget.bso(args);
        }
        return args;
    }

    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds) {
        bool cancel = false;
        if (Widget.RaiseBeginPageLayout) {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Widget.bso(args);
            cancel = args.Cancel;
            // Whatever Bounds the handler leaves in the args replaces the caller's bounds, even
            // when the handler cancels.
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void SetFirstLineIndent(LanvoDex.Graphics.LineInfo line) {
        if (jrv != null) {
            jrv.FirstLineIndent = ((int)line.LineType & 1) > 0 ? Widget.StringFormat.FirstLineIndent : 0f;
        }
    }
}
