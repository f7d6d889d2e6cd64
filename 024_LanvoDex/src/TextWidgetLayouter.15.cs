internal partial class TextWidgetLayouter : ElementLayouter {
    public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget): base( widget) {
    }

    public LanvoDex.Graphics.PdfTextWidget Widget() {
        return jkh() as LanvoDex.Graphics.PdfTextWidget;
    }

    /// <summary>
    /// Runs a per-page loop: raise the begin event, lay out and draw on the current page, raise the
    /// end event, then continue with the unfinished remainder on another page until LayoutOnPage
    /// reports done or a handler cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        // A clone goes into jox so that ApplyFirstLineIndent can change its indent between pages
        // without altering Widget().StringFormat; jox stays null when the widget has no format.
        LanvoDex.Graphics.PdfStringFormat format = null;
        if (Widget().StringFormat != null) {
            format = (LanvoDex.Graphics.PdfStringFormat)Widget().StringFormat.Clone();
        }
        jox = format;

        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        string text = Widget().Value;
        // Seeded with the first page and the full text, so a cancel at the very first begin event
        // still yields a result with all text left over.
        LayoutState state = default(LayoutState);
        state.jpa = page;
        state.jpd = text;

        while (true) {
            bool cancel = OnBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
            if (!cancel) {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = OnEndPageLayout(state);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // The last computed state is returned on cancel, not discarded.
            if (state.jpc || cancel) {
                break;
            }

            // Bounds for later pages come from jkh(param), replacing whatever the begin handler
            // set.
            bounds = jkh(param);
            text = state.jpd;
            if (endArgs != null && endArgs.NextPage != null) {
                page = endArgs.NextPage;
            } else {
                page = jkk(page);
            }
        }

        return GetLayoutResult(state);
    }

    private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(LayoutState state) {
        LanvoDex.Graphics.PdfTextLayoutResult result = new LanvoDex.Graphics.PdfTextLayoutResult(state.jpa, state.jpb, state.jpd, state.jpe);
        return result;
    }

    /// <summary>
    /// Draws as much of text as fits in bounds on one page and reports the remainder, the drawn
    /// bounds and whether layout is finished.
    /// </summary>
    private LayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (text == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        LayoutState state = default(LayoutState);
        state.jpd = text;
        state.jpa = page;
        bounds = FitBoundsToPage(page, bounds);

        // Height is still negative when bounds.Y lies below the client area, e.g. client height
        // 800, Y 820 and height 0 give -20. Unless the page came from XPS, layout moves to jkk's
        // page and starts at its top margin.
        if (bounds.Height < 0f && !page.IsConvertFromXps) {
            page = jkk(page);
            LanvoDex.Graphics.PdfMargins margins = page.Section.PageSettings.Margins;
            state.jpa = page;
            bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult result = layouter.cka(text, Widget().Font, jox, bounds, page.GetClientSize().Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        // With FitElement, text that does not fully fit on the starting page is not drawn there,
        // so the whole text is retried on the next page.
        bool skipDraw = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement && (object)page == (object)param.Page && !finished;

        if (!skipDraw && !result.Empty) {
            LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
            canvas.cdz(result, Widget().Font, Widget().Pen, Widget().ase(), bounds, jox);
            LanvoDex.Graphics.LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.jpe = canvas.cdz(result.LineCount - 1, result, Widget().Font, bounds, jox);
            state.jpb = GetTextBounds(page, bounds, result);
            // Only when something was drawn does jpd shrink to the remainder; otherwise it keeps
            // the full text.
            state.jpd = result.Remainder;
            ApplyFirstLineIndent(lastLine);
        }

        // An empty result ends layout, except during that FitElement retry on the starting page.
        bool emptyResult = result.Empty && (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement || (object)page != (object)param.Page);
        // OnePage layout stops after one page even if text remains.
        state.jpc = finished || emptyResult || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        return state;
    }

    /// <summary>
    /// A positive height is kept; otherwise it runs from bounds.Y to the bottom of the client area,
    /// e.g. client height 800 and Y 100 give 700.
    /// </summary>
    private System.Drawing.RectangleF FitBoundsToPage(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds) {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    /// <summary>
    /// Width is bounds.Width when positive, else the measured width; height is always the measured
    /// height.
    /// </summary>
    private System.Drawing.RectangleF GetTextBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult result) {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
        if (result == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }

        System.Drawing.SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;
        System.Drawing.RectangleF shiftedBounds = page.Canvas.cdz(size, bounds.X, bounds.Y, jox);

        // Without a fixed width or height, that coordinate comes from canvas.cdz, given the
        // measured size and format.
        if (bounds.Width <= 0f) {
            x = shiftedBounds.X;
        }
        if (bounds.Height <= 0f) {
            y = shiftedBounds.Y;
        }

        float verticalShift = page.Canvas.cee(size.Height, bounds.Height, jox);
        y += verticalShift;
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns null unless the widget raises this event, so the loop then neither cancels nor takes
    /// a handler's next page.
    /// </summary>
    private LanvoDex.Graphics.EndTextPageLayoutEventArgs OnEndPageLayout(LayoutState state) {
        LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;
        if (Widget().RaiseEndPageLayout) {
            LanvoDex.Graphics.PdfTextLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
            Widget().bsh((LanvoDex.Graphics.EndPageLayoutEventArgs)args);
        }
        return args;
    }

    private bool OnBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds) {
        bool cancel = false;
        if (Widget().RaiseBeginPageLayout) {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            Widget().bsh(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void ApplyFirstLineIndent(LanvoDex.Graphics.LineInfo lineInfo) {
        if (jox == null) {
            return;
        }

        // If bit value 1 of the last drawn line's LineType is set, the next page starts with the
        // widget's own FirstLineIndent; otherwise with none.
        jox.FirstLineIndent = ((int)lineInfo.LineType & 1) > 0 ? Widget().StringFormat.FirstLineIndent : 0f;
    }
}
