internal partial class PageLayoutWidget : GridLayoutBase {
    public PageLayoutWidget(LanvoDex.Graphics.PdfTextWidget widget) : base(widget) { }

    /// <summary>
    /// Returns null if the wrapped element is not a PdfTextWidget, because the cast uses "as".
    /// </summary>
    public LanvoDex.Graphics.PdfTextWidget GetWidget() {
        return GetElement() as LanvoDex.Graphics.PdfTextWidget;
    }

    /// <summary>
    /// Lays out the widget text page by page. Each pass raises the begin event, which can cancel
    /// the pass or move the bounds. It then lays out the remaining text on the current page and
    /// raises the end event. The loop stops when the page state reports End or a handler cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutElement(LanvoDex.Graphics.PdfLayoutParams param) {
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        // The format is cloned because ApplyLineIndent rewrites FirstLineIndent between pages, and
        // the widget's own StringFormat must stay untouched.
        format = GetWidget().StringFormat != null ? (LanvoDex.Graphics.PdfStringFormat)GetWidget().StringFormat.Clone() : null;
        LanvoDex.PdfPageBase page = param.Page;
        System.Drawing.RectangleF bounds = param.Bounds;
        string text = GetWidget().Value;
        // If the first begin event cancels, this initial state is what gets returned: the start
        // page and the whole, unlaid text.
        PageLayoutState state = new PageLayoutState();
        state.Page = page;
        state.Remainder = text;

        while (true) {
            bool cancel = RaiseBeginPageLayout(page, ref bounds);
            LanvoDex.Graphics.EndTextPageLayoutEventArgs endArgs = null;
            if (!cancel) {
                state = LayoutOnPage(text, page, bounds, param);
                endArgs = RaiseEndPageLayout(state);
                // A null endArgs means the end event was not raised, so it counts as no cancel.
                cancel = endArgs != null ? endArgs.Cancel : false;
            }

            if (state.End || cancel) {
                break;
            }

            // Only the first page uses the caller's bounds; every later page takes its bounds from
            // GetPaginateBounds.
            bounds = GetPaginateBounds(param);
            text = state.Remainder;
            // A page chosen by the end-event handler takes precedence over the default next page.
            if (endArgs != null && endArgs.NextPage != null) {
                page = endArgs.NextPage;
            } else {
                page = GetNextPage(page);
            }
        }

        return GetLayoutResult(state);
    }

    private LanvoDex.Graphics.PdfTextLayoutResult GetLayoutResult(PageLayoutState state) {
        return new LanvoDex.Graphics.PdfTextLayoutResult(state.Page, state.Bounds, state.Remainder, state.LastLineBounds);
    }

    private PageLayoutState LayoutOnPage(string text, LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfLayoutParams param) {
        if (text == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
        if (param == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }

        // Starts with the full text as the remainder, so a page where nothing is drawn carries all
        // of the text forward.
        PageLayoutState state = new PageLayoutState();
        state.Remainder = text;
        state.Page = page;
        bounds = CheckCorrectBounds(page, bounds);

        // A negative height here means Y lies below the client area. Layout then restarts at the
        // next page's top margin, keeping X, width and height.
        if (bounds.Height < 0f && !page.IsConvertFromXps) {
            page = GetNextPage(page);
            LanvoDex.Graphics.PdfMargins margins = page.Section.PageSettings.Margins;
            state.Page = page;
            bounds = new System.Drawing.RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        System.Drawing.SizeF clientSize = page.GetClientSize();
        // The page's client height is passed to the layouter as the limit for this page.
        LanvoDex.Graphics.PdfStringLayoutResult result = layouter.Layout(text, GetWidget().Font, format, bounds, clientSize.Height);

        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        // Under FitElement, text that overflows the starting page is not drawn there at all. For
        // example, a paragraph that is too long for page one leaves draw false and the full text
        // as the remainder, so it starts again on the next page.
        bool notFitting = param.Format.Break == LanvoDex.Graphics.PdfLayoutBreakType.FitElement && (object)page == (object)param.Page && !finished;
        bool draw = !notFitting && !result.Empty;

        if (draw) {
            LanvoDex.Graphics.PdfCanvas canvas = page.Canvas;
            canvas.DrawStringLayoutResult(result, GetWidget().Font, GetWidget().Pen, GetWidget().GetBrush(), bounds, format);
            // The last drawn line supplies both the reported last-line bounds and the indent rule
            // for the next page.
            LanvoDex.Graphics.LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.LastLineBounds = canvas.GetLineBounds(result.LineCount - 1, result, GetWidget().Font, bounds, format);
            state.Bounds = GetLayoutBounds(page, bounds, result);
            state.Remainder = result.Remainder;
            ApplyLineIndent(lastLine);
        }

        bool stop;
        // A non-empty result never stops the loop by itself. An empty result stops it unless the
        // break type is FitElement and this is still the starting page, in which case layout moves
        // on to try the next page.
        if (!result.Empty) {
            stop = false;
        } else if (param.Format.Break != LanvoDex.Graphics.PdfLayoutBreakType.FitElement) {
            stop = true;
        } else {
            stop = (object)page != (object)param.Page;
        }

        // OnePage layout ends after this page even when text remains.
        state.End = finished || stop || param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        return state;
    }

    /// <summary>
    /// Replaces a zero or negative height with the space left below Y. For example, a client height
    /// of 800 and Y of 100 give a height of 700.
    /// </summary>
    private System.Drawing.RectangleF CheckCorrectBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds) {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        System.Drawing.SizeF clientSize = page.Canvas.ClientSize;
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    /// <summary>
    /// Builds the reported rectangle from the measured text size. A non-positive bounds width takes
    /// both the measured width and the canvas-corrected X. A non-positive height takes the
    /// corrected Y. Y is then moved by the canvas's vertical text shift.
    /// </summary>
    private System.Drawing.RectangleF GetLayoutBounds(LanvoDex.PdfPageBase page, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfStringLayoutResult result) {
        if (page == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }
        if (result == null) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
        }

        System.Drawing.SizeF size = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width > 0f ? bounds.Width : size.Width;
        float height = size.Height;
        System.Drawing.RectangleF corrected = page.Canvas.CheckCorrectLayoutRectangle(size, bounds.X, bounds.Y, format);

        if (bounds.Width <= 0f) {
            x = corrected.X;
        }
        if (bounds.Height <= 0f) {
            y = corrected.Y;
        }

        float shift = page.Canvas.GetTextVerticalShift(size.Height, bounds.Height, format);
        y += shift;
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns null when the widget does not request end events; the caller reads that as not
    /// cancelled.
    /// </summary>
    private LanvoDex.Graphics.EndTextPageLayoutEventArgs RaiseEndPageLayout(PageLayoutState state) {
        LanvoDex.Graphics.EndTextPageLayoutEventArgs args = null;
        if (GetWidget().RaiseEndPageLayout) {
            LanvoDex.Graphics.PdfTextLayoutResult result = GetLayoutResult(state);
            args = new LanvoDex.Graphics.EndTextPageLayoutEventArgs(result);
            GetWidget().OnPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// The handler may replace the bounds through the ref parameter, and those bounds are used for
    /// this page's layout.
    /// </summary>
    private bool RaiseBeginPageLayout(LanvoDex.PdfPageBase page, ref System.Drawing.RectangleF bounds) {
        bool cancel = false;
        if (GetWidget().RaiseBeginPageLayout) {
            LanvoDex.Graphics.BeginPageLayoutEventArgs args = new LanvoDex.Graphics.BeginPageLayoutEventArgs(bounds, page);
            GetWidget().OnPageLayout(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void ApplyLineIndent(LanvoDex.Graphics.LineInfo line) {
        // The next page's first line gets the widget's indent only when the last drawn line is
        // flagged as a paragraph's first line; otherwise the indent is 0.
        if (format != null) {
            format.FirstLineIndent = (line.LineType & LanvoDex.Graphics.LineType.FirstParagraphLine) > 0 ? GetWidget().StringFormat.FirstLineIndent : 0f;
        }
    }
}
